/*
 * Shows the user's gift cards as a list of tiles under a total balance, followed by ways to buy
 * more cards. The constructor builds the view model, resets the title and subscribes DisplayData
 * to DataReady. OnAppearing asks the view model to load, and each DataReady clears MainGrid and
 * rebuilds it. Errors passed with the event or held by the model appear briefly in the title
 * through DisplayMessage, which puts the plain title back after five seconds. Rows in MainGrid are
 * addressed by the current child count, so each row definition is added just before its one child.
 */
using MiriVan.Controls;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using MiriVan.ViewModels;
using FFImageLoading.Forms;
using Plugin.Connectivity;
using System;
using System.Linq;
using System.Timers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Views
{
	public partial class MyGiftCardsPage : BasePage
	{
		/// <summary>
		/// Also serves as the page's BindingContext, while HeaderGrid binds to its Base instead.
		/// </summary>
		readonly MyGiftCardsViewModel viewModel;
		public MyGiftCardsPage(EXAppViewModel appViewModel) : base(new BasePageData { BackToRoot = false, BasePageViewModel = appViewModel, HideBasket = false, IsChild = true})
		{
			InitializeComponent();
			this.BindingContext = viewModel = new MyGiftCardsViewModel(appViewModel);
			// With no message this sets the plain title, posted to the main thread.
			DisplayMessage();
			HeaderGrid.BindingContext = viewModel.Base;
			// Each raise of DataReady triggers a full rebuild of MainGrid.
			viewModel.DataReady += DisplayData;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			// The loaded data is not returned here; it arrives later through DataReady.
			await viewModel.OnAppearing();
		}

		/// <summary>
		/// Rebuilds the whole list on every DataReady; MainGrid children and row definitions
		/// are cleared first, so each rebuild starts from an empty grid.
		/// </summary>
		void DisplayData(object sender, string e)
		{
			// Set to false in the catch block, and picks the wording of the buy prompt in finally.
			bool cardsExist = true;
			MainGrid.Children.Clear();
			MainGrid.RowDefinitions.Clear();
			AppColors colors = AppConstants.GetColors();
			AppFonts fonts = AppConstants.GetFonts();
			LabelFontSizes sizes = AppConstants.GetLabelFontSizes();
			try
			{
				// A non-empty event string counts as an error and is sent to the catch block.
				if (!string.IsNullOrEmpty(e))
					throw new Exception(e);

				if (!string.IsNullOrEmpty(viewModel.MyGiftCards.Error))
					throw new Exception(viewModel.MyGiftCards.Error);

				// An empty exception message means the catch shows only the placeholder and leaves
				// the title unchanged.
				if (viewModel.MyGiftCards.MyGiftCardList == null || viewModel.MyGiftCards.MyGiftCardList.Count < 1)
					throw new Exception("");

				// Sums only the cards that have not expired.
				double balance = 0;

				Label balanceLbl = new Label {  HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(15),  TextColor = colors.TextOnBackground, FontSize = sizes.Large };
				MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// The balance label takes row 0, and its text is filled in after the loop once the
				// total is known.
				MainGrid.Children.Add(balanceLbl, 0, 0);

				foreach (MyGiftCard myGiftCard in viewModel.MyGiftCards.MyGiftCardList)
				{
					if (!myGiftCard.IsExpired)
						balance += myGiftCard.Balance;

					// With fewer than three cards the rows are Star-sized and share the height, so
					// two cards get half each; with three or more they size to content and the
					// list can grow.
					var rowHeight = viewModel.MyGiftCards.MyGiftCardList.Count < 3 ? GridLength.Star : GridLength.Auto;
					MainGrid.RowDefinitions.Add(new RowDefinition { Height = rowHeight });
					PancakeView view = GetGiftCardView(myGiftCard);
					TapGestureRecognizer tapGestRec = new TapGestureRecognizer();
					tapGestRec.Tapped += async (s, ea) =>
					{
						// Expired cards are still listed, but tapping one opens nothing.
						if (!myGiftCard.IsExpired)
							await Navigation.PushAsync(new GiftCardViewPage(myGiftCard, viewModel.Base));
					};

					view.GestureRecognizers.Add(tapGestRec);
					// The child count gives the row index: after the balance label it is 1, so the
					// first card goes into row 1, which matches the definition added just above.
					MainGrid.Children.Add(view, 0, MainGrid.Children.Count);
				}

				// The "F" format prints the culture's default number of decimals, so 12.5 shows as
				// 12.50 in most cultures.
				balanceLbl.Text = "Balance: " + AppConstants.GetCurrency() + balance.ToString("F");
			} catch (Exception ex)
			{
				cardsExist = false;
				if (!string.IsNullOrEmpty(ex.Message))
					DisplayMessage(ex.Message);

				// The placeholder row is Star-sized, so it fills the space the cards would have
				// used.
				MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				MainGrid.Children.Add(new Label { Text = "Your gift cards will appear here.", HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = AppConstants.GetColors().TextOnBackground, FontSize = AppConstants.GetLabelFontSizes().Large }, 0, MainGrid.Children.Count);
			}
			finally
			{
				// Only allow buying if gift card options are setup.
				if (viewModel.Base.CoreData.GiftCards.Denomination != null && viewModel.Base.CoreData.GiftCards.Denomination.Count > 0)
				{
					// Runs in finally, so the buy section appears whether or not any cards loaded.
					MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
					Label label = new Label
					{
						Text = cardsExist ? "Buy more gift cards" : "Treat someone you love, or yourself of course, to something to look forward to. ",
						TextColor = colors.TextOnBackground,
						FontSize = sizes.Medium,
						FontFamily = fonts.Bold,
					};

					HorizontalCollectionView giftCardsCollectionView = new HorizontalCollectionView("For you or loved one");

					Grid grid = new Grid
					{
						Margin = new Thickness(10),
						VerticalOptions = LayoutOptions.EndAndExpand,
						RowSpacing = 10,
						RowDefinitions = new RowDefinitionCollection
						{
							new RowDefinition { Height = GridLength.Auto }
						}
					};
					grid.Children.Add(label, 0, 0);
					grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
					grid.Children.Add(giftCardsCollectionView, 0, grid.Children.Count);

					grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

					PancakeView card = new PancakeView()
					{
						BackgroundColor = colors.Primary.MultiplyAlpha(0.1),
						CornerRadius = new CornerRadius(5),
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.EndAndExpand,
						Content = grid,
						Margin = new Thickness(10, 0, 10, 20)
					};

					MainGrid.Children.Add(card, 0, MainGrid.Children.Count);

					// Adds one tappable item per configured denomination.
					for (int i = 0; i < viewModel.Base.CoreData.GiftCards.Denomination.Count; i++)
					{
						API_SalonGiftCard giftCard = viewModel.Base.CoreData.GiftCards.Denomination[i];
						string itemText = giftCard.FormattedActualValue;
						// For a discounted card the face value is shown before the price, so a
						// face of 50 sold at 40 reads as "50 / 40" in formatted currency.
						if (giftCard.ActualValue != giftCard.FaceValue)
						{
							itemText = giftCard.FormattedFaceValue + " / " + itemText;
						}
						HorizontalCollectionItemView giftCardItemView = new HorizontalCollectionItemView(itemText, "GIFTCARD");
						// giftCard is declared inside the loop, so each handler buys its own
						// denomination.
						giftCardItemView.Clicked += async (object s, string args) =>
						{
							await Navigation.PushAsync(new BuySingleItemPage(viewModel.Base, MakePaymentType.GiftCard, giftCard));
						};
						// AddView is queued on the main thread, so the items are added after this
						// method returns, in loop order.
						Device.BeginInvokeOnMainThread(async () =>
						{
							await giftCardsCollectionView.AddView(giftCardItemView);
						});
					}
				}

				// An external purchase button is added only for this one account code.
				if (App.AccountCode == "zen004")
				{
					string link = @"https://giftshop.example/app/";

					MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
					PancakeButton button = new PancakeButton()
					{
						Padding = new Thickness(12),
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Spacing = 0,
						VerticalOptions = LayoutOptions.EndAndExpand,
						ContentColor = AppConstants.GetColors().TextOnButton,
						BackgroundColor = AppConstants.GetColors().Button,
						CornerRadius = new CornerRadius(5),
						ShadowType = PancakeButton.PanckakeButtonShadowType.None,
						IsBGButton = false,
						Margin = new Thickness(15, 10, 15, 30),
						Text = "BUY GIFT CARDS",
					};
					button.Clicked += async (s, eargs) =>
					{
						// Opens the address outside the app through the platform launcher.
						await Launcher.OpenAsync(link);
					};
					MainGrid.Children.Add(button, 0, MainGrid.Children.Count);
				}
			}
		}

		/// <summary>
		/// With a message, the title shows it under the heading, and a timer clears it back to the
		/// plain title.
		/// </summary>
		void DisplayMessage(string message = null)
		{
			if (!string.IsNullOrEmpty(message))
			{
				TitleLbl.Text = $"My gift cards{Environment.NewLine}{Environment.NewLine}{message}";
				Timer timer;
				// A one-shot timer, since AutoReset is false; Elapsed fires on a worker thread,
				// which is why the reset branch posts to the main thread.
				timer = new Timer(5000)
				{
					AutoReset = false,
					Enabled = true
				};
				timer.Elapsed += (object s, ElapsedEventArgs e) =>
				{
					DisplayMessage();
				};
			} 
			else
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					TitleLbl.Text = $"My gift cards";
				});
			}
		}

		/// <summary>
		/// Each tile stacks an image, a tinted overlay and a column of text in the same grid cell,
		/// so the text sits over the picture.
		/// </summary>
		PancakeView GetGiftCardView(MyGiftCard giftCard)
		{
			TapGestureRecognizer tapGestRec = new TapGestureRecognizer();
			tapGestRec.Tapped += async (object sender, EventArgs e) =>
			{

			};
			Grid grid = new Grid()
			{
				Children = { new CachedImage() 
				{
					Source = "GIFTCARD",
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Margin = new Thickness(0),
					Aspect = Aspect.AspectFill,
				}, { new BoxView() 
				{
					// The overlay colour and opacity depend on the account code, at 0.9 alpha on
					// the button colour or 0.6 on the primary colour.
					BackgroundColor = App.AccountCode == "bro001" ? AppConstants.GetColors().Button.MultiplyAlpha(0.9) :AppConstants.GetColors().Primary.MultiplyAlpha(0.6),
					HeightRequest = 150,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				}},
			   {new StackLayout()
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Center,
					Spacing = 20,
					Children =
					{
						new Label
						{
							// An expired card gets an "EXPIRED!" line above its balance.
							Text = giftCard.IsExpired ? "EXPIRED! " + Environment.NewLine + giftCard.FormattedBalance : giftCard.FormattedBalance,
							HorizontalTextAlignment = TextAlignment.Center,
							VerticalTextAlignment = TextAlignment.Center,
							TextColor = App.AccountCode == "bro001" ? AppConstants.GetColors().Primary : AppConstants.GetColors().TextOnPrimary,
							FontFamily = AppConstants.GetFonts().Bold,
						},
						new Label
						{
							Text = "Expires: " + giftCard.ExpiryDate.ToString("dd MMMM yyyy"),
							HorizontalTextAlignment = TextAlignment.Center,
							VerticalTextAlignment = TextAlignment.Center,
							TextColor = App.AccountCode == "bro001" ? AppConstants.GetColors().Primary : AppConstants.GetColors().TextOnPrimary,
							FontFamily = AppConstants.GetFonts().Bold,
							FontSize = AppConstants.GetLabelFontSizes().Small,
						},
						new Label
						{
							Text = string.IsNullOrEmpty(giftCard.TransferredTo) ? giftCard.Notes : "Pending transfer" + Environment.NewLine + giftCard.TransferredTo,
							HorizontalTextAlignment = TextAlignment.Center,
							VerticalTextAlignment = TextAlignment.Center,
							TextColor = App.AccountCode == "bro001" ? AppConstants.GetColors().Primary : AppConstants.GetColors().TextOnPrimary,
							FontFamily = AppConstants.GetFonts().Bold,
							FontSize = AppConstants.GetLabelFontSizes().Small,
						}
					}
				}}
			}
			};

			// The tile asks for 170 units of height and the overlay for 150; an expired card is
			// drawn at half opacity.
			PancakeView item = new PancakeView()
			{
				Margin = new Thickness(15, 15, 15, 0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 170,
				BackgroundColor = AppConstants.GetColors().Primary,
				CornerRadius = new CornerRadius(5),
				Padding = 0,
				Content = grid,
				Opacity = giftCard.IsExpired ? 0.5 : 1,
			};
			item.GestureRecognizers.Add(tapGestRec);

			return item;
		}
	}
}
