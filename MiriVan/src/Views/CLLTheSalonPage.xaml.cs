/*
 * Shows a salon page whose image grid, ImgStk, is built from App.AccountCode. The grid is rebuilt
 * in OnSizeAllocated each time the width changes, and image sizes come from that width. For
 * "hab002" and the default case, each image grows in from zero height before the next is added.
 * For "hob003", the images show at once, followed by a button that opens the booking portal's
 * subscriptions tab for the view model's home salon.
 */
using System;
using MiriVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using MiriVan.Controls;
using Xamarin.Essentials;
using FFImageLoading.Forms;
using MiriVan.Models;

namespace MiriVan.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CLLTheSalonPage : BasePage
	{
		/// <summary>
		/// This holds the width the grid was last built for, so a size pass at the same width
		/// leaves the grid alone.
		/// </summary>
		double PageWidth;

		List<CachedImage> habimages;
		EXAppViewModel _appViewModel;
		public CLLTheSalonPage(EXAppViewModel appViewModel) : base(new BasePageData { BackToRoot = false, BasePageViewModel = appViewModel, HideBasket = true, IsChild = true })
		{

			InitializeComponent();
			HeaderGrid.BindingContext = _appViewModel = appViewModel;
			if(App.AccountCode == "hab002")
            {

				Title.IsVisible = false;


            }
			


		}
		protected override async void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			if (width != PageWidth)
			{
				PageWidth = width;
				// Rows and children are both cleared, or each rebuild would stack new rows under
				// the old ones.
				ImgStk.Children.Clear();
				ImgStk.RowDefinitions.Clear();
			
				if(App.AccountCode=="hab002")
                {
					Title.Text = "HARE MENU";
					habimages = new List<CachedImage>();
					for (int i = 0; i < 4; i++)
					{
						var num = "HABPRICE" + i;
						// The images are square and 20 units narrower than the page, so a width of
						// 400 gives 380 by 380.
						var image = new CachedImage { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Aspect = Aspect.AspectFill, Source = num, AnchorY = 0, ScaleY = 0, WidthRequest = width - 20, HeightRequest = width - 20 };
						
						ImgStk.RowDefinitions.Add(new RowDefinition { Height = width - 20 });
						// The row index is the current child count, so the four images land in
						// rows 0 to 3.
						ImgStk.Children.Add(image, 0, ImgStk.Children.Count);
						// Awaiting here makes each 250 ms grow-in finish before the next image is
						// added.
						await image.ScaleYTo(1,250);
					}
				}
				
				else if(App.AccountCode == "hob003")
                {

					Title.IsVisible = false;
					Title.Text = "";
					ImgStk.RowSpacing = 0;


					// This gives BDC1 to BDC3 in rows 0 to 2, which leaves row 3 for the button.
					for (int i = 1; i < 4; i++)
					{
						var num = "BDC" + i;
						var image = new CachedImage { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, Aspect = Aspect.AspectFill, Source = num, AnchorY = 0, ScaleY = 1, WidthRequest = width, HeightRequest = width };
						ImgStk.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
						ImgStk.Children.Add(image, 0, i - 1);
					}
					var btn = new Button
					{
						Text = "Choose your subscription here",
						BackgroundColor= Color.Black,
						TextColor = Color.White,
						FontSize = Services.Constants.AppConstants.GetLabelFontSizes().Large,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Margin = new Thickness(0,15),
						CornerRadius=5
					};
                    btn.Clicked += async (s, e) => {
						string url = "https://booking.example/BookingPortal/dist/?salonid=";
						// The salon ID goes into the salonid query value, and the tab is fixed to
						// subscriptions.
						url = url + _appViewModel.CoreData.HomeSalon.Salon.SalonID + "&tab=subscriptions";

						await Launcher.OpenAsync(url);
					};
					ImgStk.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
					ImgStk.Children.Add(btn, 0, 3);
				}
				else {
					ImgStk.RowSpacing = 20;
					// Images "_1" to "_14" fill rows 0 to 13.
					for (int i = 1; i < 15; i++)
					{
						var num = "_"+i;
						var image = new CachedImage { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, Aspect = Aspect.AspectFill, Source = num, AnchorY = 0, ScaleY = 0, WidthRequest = width-20, HeightRequest = width-20 };
						ImgStk.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
						ImgStk.Children.Add(image, 0, i - 1);
						await image.ScaleYTo(1,250);
					}
				
				}


			}
		}
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			
			var ServiceItems = new List<DoubleListItemViewModel>();
		}
		/// <summary>
		/// This builds the same subscriptions URL as the hob003 button.
		/// </summary>
		private async void SubscriptionButton_Clicked(object s, EventArgs e)
		{
			string url = "https://booking.example/BookingPortal/dist/?salonid=";
			url = url + _appViewModel.CoreData.HomeSalon.Salon.SalonID + "&tab=subscriptions";
			await Launcher.OpenAsync(url);
		}
	}
}
