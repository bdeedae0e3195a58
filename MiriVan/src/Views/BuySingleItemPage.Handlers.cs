/*
 * Wires the single-item purchase page's view-model events and login/register buttons, and defines
 * a terms-and-conditions panel driven by its Text. The page handlers only forward event data to
 * the page's Purchasing and AddressesRetrieved methods or push a new page. GCTCView rebuilds its
 * whole Content each time Text changes. Empty text hides it, text starting with "http" becomes a
 * button that opens a web popup, and other text shows inline or, past 100 characters, in a
 * collapsible expander that keeps its open state in a field.
 */
namespace MiriVan.Views
{
	using System;
	using MiriVan.Models;
	using static MiriVan.Services.Constants;
	using MiriVan.Controls;
	using MiriVan.Views.PopUps;
	using Rg.Plugins.Popup.Services;
	using Xamarin.Forms;

	public partial class BuySingleItemPage : BasePage
	{
		private void ViewModel_Purchasing(object s, BuySingleItemActionArgs e)
		{
			Purchasing(e);
		}

		private void ViewModel_AddressesRetrieved(object s, AddressList e)
		{
			AddressesRetrieved(e);
		}

		private async void LoginBtn_Clicked(object s, EventArgs e)
		{
			// Pushes onto the page's own navigation stack, so going back returns to the purchase
			// page.
			await Navigation.PushAsync(new LoginPage(ViewModel.Base, "", ""));
		}

		private async void RegisterBtn_Clicked(object s, EventArgs e)
		{
			await Navigation.PushAsync(new RegisterPage(ViewModel.Base, false, ""));
		}
	}

	public class GCTCView : Xamarin.Forms.PancakeView.PancakeView
	{
		public GCTCView()
		{
			// Runs while Text still holds its empty default, so a new view starts hidden until
			// Text is assigned.
			GetView();
		}

		protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			// Every change to Text discards the previous Content and builds it again from scratch.
			if (propertyName == TextProperty.PropertyName)
			{
				GetView();
			}
		}

	    public string Text
	    {
	        get { return (string)GetValue(TextProperty); }
	        set { SetValue(TextProperty, value); }
	    }

		private bool IsExpanderOpen;
		private readonly string TitleString = "Terms & conditions";

		private void GetView()
		{

			if (string.IsNullOrEmpty(Text))
			{
				IsVisible = false;
				return;
			}

			// Any text beginning with "http", including "https", counts as a link, and the text
			// itself is handed to the popup.
			if (Text.StartsWith("http"))
			{
				var button = new PancakeButton
				{
					Text = TitleString,
					Padding = new Thickness(7),
					BackgroundColor = AppConstants.GetColors().Button,
					ContentColor = AppConstants.GetColors().TextOnBackground,
					CornerRadius = 5
				};

				button.Clicked += async (s, e) => 
				{
					await PopupNavigation.Instance.PushAsync(new WebViewPopUp(this.Text, TitleString, ""));

				};

				Padding = new Thickness(0);
				BackgroundColor = AppConstants.GetColors().Background;
				Content = button;
				IsVisible = true;
			}
			else
			{
				// Padding and tint are set before the length check, so the inline and expander
				// layouts share them.
				Padding = 10;
				BackgroundColor = AppConstants.GetColors().Primary.MultiplyAlpha(0.1);
				CornerRadius = 5;

				// Exactly 100 characters still shows inline, while 101 or more goes to the
				// expander.
				if(Text.Length > 100)
				{
					GetExpander();
					return;
				}

				var fullGrid = new StackLayout()
				{
					Orientation = StackOrientation.Vertical,
					Padding = 0,
					Spacing = 6,

					Children =
					{
						new Label()
						{
							Text = TitleString,
							TextColor = AppConstants.GetColors().TextOnBackground,
							FontFamily = AppConstants.GetFonts().Bold,
							FontSize = AppConstants.GetLabelFontSizes().Medium
						},

						new Label()
						{
							Text = Text,
							TextColor = AppConstants.GetColors().TextOnBackground,
							FontFamily = AppConstants.GetFonts().Regular,
							FontSize = AppConstants.GetLabelFontSizes().Medium
						}

					}
				};

				IsVisible = true;
				Content = fullGrid;
	        }
		}

	    private void GetExpander()
	    {
	        var mainLabel = new Label()
	        {
	            Text = TitleString,
	            TextColor = AppConstants.GetColors().TextOnBackground,
	            FontFamily = AppConstants.GetFonts().Bold,
	            FontSize = AppConstants.GetLabelFontSizes().Medium
	        };

	        var grid = new Grid()
	        {
	            RowDefinitions = new RowDefinitionCollection()
	            {
	                new RowDefinition() { Height = GridLength.Auto },
	                new RowDefinition() { Height = GridLength.Auto },
	                new RowDefinition() { Height = GridLength.Auto }
	            },
	            Children =
	            {
	                mainLabel,
	            }
	        };

			 // When collapsed, the preview is cut at the first space at or after index 100 so that
			 // no word is split, and with no later space cnt stays 100. For example, 150
			 // characters whose first such space is at index 104 show characters 0–103 followed by
			 // "...".
			 string mainText = "";
			 int cnt = 100;
			 if(!IsExpanderOpen)
				{
				for (int i = 100; i < Text.Length; i++)
				{
					if (Text[i] == ' ')
					{
						cnt = i;
						break;
					}

				}

				mainText = Text.Substring(0, cnt) + "...";
				}
				else
				{
					mainText = Text;
				}
			var normalText = new Label()
			{
				Text = mainText,
				TextColor = AppConstants.GetColors().TextOnBackground,
				FontFamily = AppConstants.GetFonts().Regular,
				FontSize = AppConstants.GetLabelFontSizes().Medium
			};
			grid.Children.Add(normalText, 0, 1);
		

			var expandLabel = new Label()
			{
				Text = IsExpanderOpen ? "Read less" : "Read more",
				TextColor = AppConstants.GetColors().TextOnBackground,
				FontFamily = AppConstants.GetFonts().Bold,
				FontSize = AppConstants.GetLabelFontSizes().Medium
			};

			var tapGesture = new TapGestureRecognizer();
			tapGesture.Tapped += (s, e) =>
			{
				// Flipping the flag and calling GetExpander again replaces the whole grid and
				// switches the label between "Read more" and "Read less". The flag is not reset
				// when Text changes, so an open expander stays open for new long text.
				IsExpanderOpen = !IsExpanderOpen;
				GetExpander();

			};


			// Added after the label in the same cell, this transparent box sits on top and catches
			// taps across the whole third row.
			var overlay = new BoxView
			{
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				GestureRecognizers = { tapGesture }
			};

			grid.Children.Add(expandLabel, 0, 2);
			grid.Children.Add(overlay, 0, 2);

	       

			IsVisible = true;
	        Content = grid;

	    }

	    public static readonly BindableProperty TextProperty = BindableProperty.Create(
	        nameof(Text),
	        typeof(string),
	        typeof(GCTCView),
	        ""
	    );
	}
}
