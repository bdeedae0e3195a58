using System;
using Xamarin.Forms;
using MiriVan.Controls;
using MiriVan.Models;
using MiriVan.ViewModels;
using Xamarin.Essentials;

namespace MiriVan.Views
{
	public partial class AboutPage : BasePage
	{
		EXAppViewModel ViewModel;
		public AboutPage(EXAppViewModel basePageViewModel)
			: base(new BasePageData { BasePageViewModel = basePageViewModel, IsChild=true, BackToRoot=false, HideBasket=true })
		{
			InitializeComponent ();

            ViewModel = basePageViewModel;
            // Only the header grid gets the view model as binding context; the rest of the page is
            // set in code.
            HeaderGrid.BindingContext = ViewModel;

            // The year is read once, when the page is built.
            CopyLabel.Text = "Contoso Studio Ltd. " + DateTime.Today.Year;


            PrivacyBtn.Clicked += async (sender, e) =>
            {
               await Launcher.OpenAsync("https://app-vendor.example/privacy/");
            };

            TCbtn.Clicked += async (sender, e) =>
            {
                await Launcher.OpenAsync("https://app-vendor.example/terms/");
            };

            if (App.AccountCode == "hab002")
            {
                CopyLabel.IsVisible = false;
                
                // The stack stays empty here until OnSizeAllocated supplies a width to size the
                // images.
                ContentStk.Children.Clear();
                ContentStk.Margin = 0;
                ContentStk.Padding = 0;
                ContentStk.HorizontalOptions = LayoutOptions.FillAndExpand;
                ContentStk.VerticalOptions = LayoutOptions.StartAndExpand;
            }


        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if(App.AccountCode == "hab002")
            {
                // Size allocation can run many times, for example on rotation, so clearing first
                // keeps one scroll view instead of adding another each time.
                ContentStk.Children.Clear();

                ContentStk.WidthRequest = width;
                ContentStk.IsClippedToBounds = false;
                var col = new StackLayout{
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            WidthRequest = width,
                            Padding = new Thickness(10),
                            Margin = 0,
                            Spacing = 0,
                            Orientation = StackOrientation.Vertical,
                            IsClippedToBounds = false,
                        };

                // width - 20 matches the 10-unit padding on each side of col; a page 360 wide
                // gives images 340 wide.
                col.Children.Add(new FFImageLoading.Forms.CachedImage { Source = "HABPRICE1", HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, Aspect = Aspect.AspectFit, WidthRequest = width-20 });
                // AspectFill fills the requested width and may crop the image, unlike the
                // AspectFit used for the other two.
                col.Children.Add(new FFImageLoading.Forms.CachedImage { Source = "HABPRICE2", HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, Aspect = Aspect.AspectFill, WidthRequest = width-20 });
                col.Children.Add(new FFImageLoading.Forms.CachedImage { Source = "HABPRICE3", HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, Aspect = Aspect.AspectFit, WidthRequest = width - 20 });

                ContentStk.Children.Add(new SafeScrollView { Content = col, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, WidthRequest = width, IsClippedToBounds=false });
            }
        }
    }
}
