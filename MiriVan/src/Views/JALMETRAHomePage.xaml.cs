/*
 * Home page that lets the user reach a salon in three ways: scan a QR code, open the salon search
 * page, or tap a salon from stored visit history. The scan path and the history tap both set
 * App.AccountCode, fetch a salon token through BSGAPIService, save the token and salon ID to local
 * storage, then push a main page. OnAppearing works out the header's top padding, which is also
 * passed to the search page, and rebuilds the history grid every time the page appears.
 * DrawHistory lays out the rows, and GetSalonView builds each row along with its tap handler.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using MiriVan.Models;
using static MiriVan.Services.LocalStorageService;
using MiriVan.Views;
using MiriVan.Views.PopUps;
using Rg.Plugins.Popup.Services;
using System.Linq;
using ZXing.Net.Mobile.Forms;
using MiriVan.ViewModels;
using MiriVan.Services;
using MiriVan.Services.SiQAPIService;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JALMETRAHomePage : ContentPage
    {
        /// <summary>
        /// Set in OnAppearing to the iOS safe-area top inset, or 10 on other platforms; it stays 0
        /// until the page first appears.
        /// </summary>
        double TopPadding;
        public JALMETRAHomePage()
        {
            InitializeComponent();

            FindSalonsBtn.Clicked += (s, e) =>
            {
                // TopPadding is read when the button is clicked, so the search page gets the value
                // from the most recent OnAppearing.
                Navigation.PushAsync(new JALMETRAFindSalonsPage(TopPadding));
            };

            ScanQRBtn.Clicked += async (s, e) =>
            {
                await ScanClicked();
            };
        }

        /// <summary>
        /// Every failure, including a cancelled scan that returns null, is turned into a message
        /// and shown in a popup from the finally block.
        /// </summary>
        async System.Threading.Tasks.Task ScanClicked()
        {
            string message = "";
            try
            {
                var scanner = new ZXing.Mobile.MobileBarcodeScanner();

                var options = new ZXing.Mobile.MobileBarcodeScanningOptions();
                // Only QR codes are decoded; TryHarder makes the decoder slower but more thorough.
                options.PossibleFormats = new System.Collections.Generic.List<ZXing.BarcodeFormat>() { ZXing.BarcodeFormat.QR_CODE };
                options.TryHarder = true;
                var result = await scanner.Scan(options);

                if (result != null)
                {
                    // Expected text is a six-character account code, a dot, then the salon ID,
                    // e.g. "AB12CD.42" gives qrdata[0] = "AB12CD" and qrdata[1] = "42"; any
                    // further segments are ignored.
                    string[] qrdata = result.Text.Split('.');

                    // Split always returns at least one element, so qrdata[0] is safe to read; the
                    // length check comes before qrdata[1] so that, for example, "AB12CD" with no
                    // dot is rejected instead of indexing past the end.
                    if (string.IsNullOrEmpty(qrdata[0]) || qrdata[0].Length != 6 || qrdata.Length < 2 || string.IsNullOrEmpty(qrdata[1]))
                    {
                        throw new Exception("QR code invalid");
                    }
                    else
                    {
                        // Stored exactly as scanned, whereas the history tap path lowercases the
                        // code.
                        App.AccountCode = qrdata[0];

                        // If this call throws, the catch shows its message and nothing below runs,
                        // but App.AccountCode has already been changed.
                        JALMETRA_SalonTokenID salonIDToken = await BSGAPIService.API_GetSalonTokenID(qrdata[1]);
                        JALMETRA_SalonTokenID_Storage.Save(salonIDToken);



                        SelectedSalonIDStorage.Save(qrdata[1]);
                        // This path always opens MainPage2 with the view-model flag true, whatever
                        // App.mainPageType is.
                        await Navigation.PushAsync(new MainPage2(new EXAppViewModel(true), false));
                    }
                }
                else
                {
                    throw new Exception("Scanning unsuccessful");
                }
            }
            catch (Exception e)
            {
                message = e.Message;
            }
            finally
            {
                // An empty message means the scan succeeded and navigation already happened, so no
                // popup is shown.
                if (!string.IsNullOrEmpty(message))
                {
                    AlertPopup popup = new AlertPopup(message, "Ok");
                    await PopupNavigation.Instance.PushAsync(popup);
                }
            }


        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Safe-area insets are only read on iOS, through the platform-specific API.
                var safeAreas = On<iOS>().SafeAreaInsets();
                TopPadding = safeAreas.Top;
            }
            else
                TopPadding = 10;
            HeaderBar.Padding = new Thickness(0,TopPadding,0, 0);


            // History is reloaded on every appearance, so a visit recorded by a tap shows up
            // updated when the user comes back.
            JALMETRA_SalonHistory salonHistory = JALMETRA_SalonHistory_Storage.Get();
            if (salonHistory.HasHistory)
            {
                InfoStk.IsVisible = false;
                DrawHistory(salonHistory.VisitedSalons);
            }
            else
            {
                InfoStk.IsVisible = true;

            }
        }

        /// <summary>
        /// Rebuilds the grid with a header in row 0, then a 70-high row per salon and a 2-high
        /// separator between salons; for two salons the rows are header, salon A, separator, salon
        /// B.
        /// </summary>
        void DrawHistory(System.Collections.Generic.List<JALMETRA_VisitedSalon> visitedSalons)
        {

            // Both rows and children are cleared so repeated appearances don't stack extra rows.
            History.Children.Clear();
            History.RowDefinitions.Clear();

            History.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            History.Children.Add(new Label
            {

                Text = "Your history",
                TextColor = MiriVan.Services.Constants.AppConstants.GetColors().TextOnBackground,
                FontFamily = MiriVan.Services.Constants.AppConstants.GetFonts().Bold,
                FontSize = MiriVan.Services.Constants.AppConstants.GetLabelFontSizes().Medium
            }, 0, 0);


            foreach (JALMETRA_VisitedSalon salon in visitedSalons)
            {

                History.RowDefinitions.Add(new RowDefinition { Height = 70 });
                // Every row holds exactly one child, so Children.Count before the add equals the
                // next free row index.
                History.Children.Add(GetSalonView(salon), 0, History.Children.Count);

                // Skips the separator after the final entry; Last() is evaluated again on each
                // pass.
                if (salon != visitedSalons.Last())
                {
                    History.RowDefinitions.Add(new RowDefinition { Height = 2 });
                    History.Children.Add(new BoxView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HeightRequest = 2,
                        
                        BackgroundColor = MiriVan.Services.Constants.AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.5)
                    }, 0, History.Children.Count);
                }



            }


        }

        /// <summary>
        /// Builds one history row: a 70×70 rounded image in the first column, and the name and
        /// last-visit text filling the rest; the tap handler captures this salon.
        /// </summary>
        Grid GetSalonView(JALMETRA_VisitedSalon salon)
        {
            TapGestureRecognizer ontapGesture = new TapGestureRecognizer();
            ontapGesture.Tapped += async (sender, e) =>
            {
                // Lowercased here, unlike the QR path, which stores the code unchanged.
                App.AccountCode = salon.AccountCode.ToLower();
                salon.TokenIDObj = await BSGAPIService.API_GetSalonTokenID(salon.SalonID);
                JALMETRA_SalonTokenID_Storage.Save(salon.TokenIDObj);
                SelectedSalonIDStorage.Save(salon.SalonID);
                // LastVisited is updated and the salon re-added to history before navigating, so
                // this row reads "Today" when the list is redrawn.
                salon.LastVisited = System.DateTime.Now;
                JALMETRA_SalonHistory_Storage.Add(salon);

                // If mainPageType is NONE, this empty Page is what gets pushed.
                Xamarin.Forms.Page page = new Xamarin.Forms.Page();
                // The main page layout is picked from App.mainPageType; all three variants get the
                // view-model flag false.
                if (App.mainPageType == App.MainPageType.TILES)
                {
                    page = new MainPage2(new EXAppViewModel(false), false);
                }
                else if (App.mainPageType == App.MainPageType.ORIGINAL)
                {
                    page = new MainPage(new EXAppViewModel(false), false);
                }
                else if (App.mainPageType == App.MainPageType.BOTTOMMENU)
                {
                    page = new MainPage3(new EXAppViewModel(false), false);
                }

                await Navigation.PushAsync(page);
            };


            // The tap recognizer is on the whole row grid, so tapping either the image or the text
            // triggers it.
            Grid salonView = new Grid { HeightRequest = 70, ColumnSpacing = 10, GestureRecognizers = { ontapGesture }, ColumnDefinitions = { new ColumnDefinition { Width = 70 }, new ColumnDefinition { Width = GridLength.Star } } };

            var image = new Xamarin.Forms.PancakeView.PancakeView
            {
                HeightRequest = 70,
                WidthRequest = 70,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = new CornerRadius(5)
            };

            image.Content = new FFImageLoading.Forms.CachedImage
            {
                Source = salon.HasImage ? salon.ImageLink : "SALONPLACEHOLDER",
                LoadingPlaceholder = "SALONPLACEHOLDER",
                ErrorPlaceholder = "SALONPLACEHOLDER",
                WidthRequest = 70,
                HeightRequest = 70,
                Aspect = Aspect.AspectFill,

            };

            salonView.Children.Add(image, 0, 0);


            // Shows "Today" or "Yesterday" by comparing calendar dates; older visits use day
            // without a leading zero, full month name and four-digit year, in the current culture.
            string lastVisited = salon.LastVisited.Date == DateTime.Today ? "Today" : salon.LastVisited.Date == DateTime.Today.AddDays(-1) ? "Yesterday" : salon.LastVisited.ToString("d MMMM yyyy");



            salonView.Children.Add(new StackLayout
            {

                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Children = {
                    new Label
                    {
                        // The name takes the large font; the last-visit label below is pushed to
                        // the bottom of the stack by EndAndExpand.
                        Text=salon.Name,
                        TextColor = MiriVan.Services.Constants.AppConstants.GetColors().TextOnBackground,
                        FontSize = MiriVan.Services.Constants.AppConstants.GetLabelFontSizes().Large,
                        HorizontalTextAlignment = TextAlignment.Start

                    },
                    new Label{
                        Text ="Last visited: " + lastVisited,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        VerticalTextAlignment = TextAlignment.End,
                        TextColor = MiriVan.Services.Constants.AppConstants.GetColors().TextOnBackground,
                        FontFamily = MiriVan.Services.Constants.AppConstants.GetFonts().Italic,
                        FontSize = MiriVan.Services.Constants.AppConstants.GetLabelFontSizes().Small,
                         HorizontalTextAlignment = TextAlignment.Start
                    }
                }

            }, 1, 0);







            // The caller places this grid in a 70-high history row.
            return salonView;

        }

    }
}
