/*
 * Shows a picker listing the locally stored salons and, on a tap, records the chosen salon and
 * returns to the previous page. The list is built only once, on the first appearance. Before the
 * rows are built, the device location is requested so that each salon's distance can be computed
 * and the list sorted nearest first. If no location can be had, the list keeps its stored order,
 * or is sorted by name for one account. Each row's tap handler saves the new salon ID and empties
 * the basket only when the selection actually changes.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MiriVan.Models;
using MiriVan.Services;
using System.Timers;
using MiriVan.ViewModels;
using static MiriVan.Services.Constants;
using Xamarin.Forms;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using PancakeView=Xamarin.Forms.PancakeView.PancakeView;

using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectSalonPage : BasePage
    {
        /// <summary>
        /// Raised with null sender and args every time the page disappears, so subscribers must not
        /// rely on either argument.
        /// </summary>
        public EventHandler Completed;

        /// <summary>
        /// Last allocated page width; the full-width tiles built in DataToView take their size from
        /// it.
        /// </summary>
        private double _Width;
        private double _Height;

        private EXAppViewModel ViewModel { get; set; }

        public SelectSalonPage(EXAppViewModel appViewModel) : base(new BasePageData() { BasePageViewModel = appViewModel, BackToRoot = false, HideBasket = true, IsChild = true })
        {

            InitializeComponent();

            HeaderGrid.BindingContext = ViewModel = appViewModel;

            DisableLogo = true;
        }

        /// <summary>
        /// Guards DataToView so that returning to this page does not rebuild the list or ask for
        /// the location again.
        /// </summary>
        private bool FirstAppear = true;
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (FirstAppear)
            {
                FirstAppear = false;
                await DataToView();
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Only the stored values change here. Tiles already built keep the size they were
            // given, so a later resize does not reflow them.
            if (_Width != width || _Height != height)
            {
                _Width = width;
                _Height = height;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            Completed?.Invoke(null, null);
        }

        async Task DataToView()
        {
            // Clears the children but not the RowDefinitions; every branch below adds one row
            // definition per child it adds.
            SalonsGrid.Children.Clear();

            // Distance is written onto these same salon objects, so the sort below reads values
            // set in this try block.
            var salons = LocalStorageService.APISalonsLiteData.Get().Salons;
            bool orderByDistance = true;
            try
            {
                var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));
                var cancellationTokenSource = new CancellationTokenSource();
                var location = await Geolocation.GetLocationAsync(request, cancellationTokenSource.Token);

                // A null location is thrown into the general catch, so it falls back to unsorted
                // output the same way a platform failure does.
                if (location == null)
                {
                    throw new Exception();
                }

                foreach (var salon in salons)
                {
                    var salonLocation = new Location(salon.GeocodeLatitude, salon.GeocodeLongitude);
                    var userLocation = new Location(location.Latitude, location.Longitude);
                    // Distance is in miles. For example, a user standing exactly at a salon's
                    // coordinates gets 0, so that salon sorts first.
                    salon.Distance = Location.CalculateDistance(userLocation, salonLocation, DistanceUnits.Miles);
                }
            }
            catch (FeatureNotSupportedException)
            {
                orderByDistance = false;
            }
            catch (FeatureNotEnabledException)
            {
                orderByDistance = false;
            }
            catch (PermissionException)
            {
                orderByDistance = false;
            }
            catch (Exception)
            {
                // Any failure, including a timeout after the 10 second request, disables distance
                // ordering and hides the distance labels. If it happens partway through the loop,
                // some salons may already hold a distance, but nothing reads it.
                orderByDistance = false;
            }

            // Distance order takes priority. Name order applies only when there is no location and
            // the account code matches; otherwise the stored order is kept.
            if (orderByDistance)
            {
                salons = salons.OrderBy(x => x.Distance).ToList();
            }
            else if (App.AccountCode == "sak003")
            {
                salons = salons.OrderBy(x => x.Name).ToList();
            }


            foreach (var salon in salons)
            {
                // This account gets large image tiles with no separators; every other account gets
                // compact rows from GetSalonView, separated by thin lines.
                if (App.AccountCode == "fgs001")
                {
                    SalonsGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    var salonTile = new Controls.MainPageTile(new Controls.MainPageTile.MainPageTileData()
                    {
                        HasTitle = true,
                        Width = _Width - 20,
                        Height = (_Width - 20) / 2,
                        Title = salon.Name,
                        ImageSrc = salon.ImageLink,
                        ImgPlaceholder = "LOGO_SQ",
                        IsTileOverlay = false
                    }, false);
                    salonTile.ScaleX = 1;
                    salonTile.ScaleY = 1;
                    salonTile.RotationY = 0;

                    salonTile.Clicked += async (s, e) =>
                    {
                        if (salon.SalonID != LocalStorageService.SelectedSalonIDStorage.Get())
                        {
                            //Salon Changed, change it and remove basket items
                            LocalStorageService.SelectedSalonIDStorage.Save(salon.SalonID);

                            if (ViewModel != null && ViewModel.Basket != null)
                                ViewModel.Basket.RemoveAll();
                        }

                        await Navigation.PopAsync();

                    };
                    // The child count before adding equals the next free row, because each child
                    // fills exactly one row. After two tiles the count is 2, so the third tile
                    // goes to row 2.
                    SalonsGrid.Children.Add(salonTile, 0, SalonsGrid.Children.Count);
                }
                else
                {
                    SalonsGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                    SalonsGrid.Children.Add(GetSalonView(salon, orderByDistance), 0, SalonsGrid.Children.Count);

                    // No separator follows the last salon. With three salons the children go
                    // salon, line, salon, line, salon, in rows 0 to 4.
                    if (salon != salons.Last())
                    {
                        SalonsGrid.RowDefinitions.Add(new RowDefinition() { Height = 2 });
                        SalonsGrid.Children.Add(new BoxView() { HeightRequest = 2, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = AppConstants.GetColors().Primary.MultiplyAlpha(0.4) }, 0, SalonsGrid.Children.Count);
                    }

                }
            }

            // The spinner is hidden only after the whole list is built.
            Loading.IsVisible = false;
            Loading.IsRunning = false;
            SalonsGrid.IsVisible = true;
        }

        /// <summary>
        /// Builds one compact row: a 70 unit rounded image on the left and the name on the right,
        /// with the distance shown below the name when hasDistance is true. Tapping anywhere on the
        /// grid selects the salon.
        /// </summary>
        Grid GetSalonView(APISalonLite salon, bool hasDistance)
        {
            var tgr = new TapGestureRecognizer();
            tgr.Tapped += async (object sender, EventArgs e) =>
            {
                // Same selection rule as the tile handler: the basket is emptied only when the
                // salon differs from the stored one, and the page is popped in either case.
                if (salon.SalonID != LocalStorageService.SelectedSalonIDStorage.Get())
                {
                    //Salon Changed, change it and remove basket items
                    LocalStorageService.SelectedSalonIDStorage.Save(salon.SalonID);

                    if (ViewModel != null && ViewModel.Basket != null)
                        ViewModel.Basket.RemoveAll();
                }

                await Navigation.PopAsync();
            };

            var grid = new Grid()
            {
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition() { Width = 70 },
                    new ColumnDefinition() { Width = GridLength.Star }
                },
                GestureRecognizers = { tgr }
            };

            var placeholder = App.IsJALMETRAApp ? "SALONPLACEHOLDER" : "LOGO_SQ";

            grid.Children.Add(new PancakeView()
            {
                HeightRequest = 70,
                WidthRequest = 70,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = new CornerRadius(5),
                BackgroundColor = !string.IsNullOrEmpty(salon.ImageLink) && !salon.ImageLink.Contains("noimage") ? Xamarin.Forms.Color.Transparent : AppConstants.GetColors().Primary,
                Content = new CachedImage()
                {
                    Source = App.AccountCode == "reg001" ? "MYSALON" : !string.IsNullOrEmpty(salon.ImageLink) && !salon.ImageLink.Contains("noimage") ? salon.ImageLink : placeholder,
                    LoadingPlaceholder = placeholder,
                    ErrorPlaceholder = placeholder,
                    WidthRequest = 70,
                    HeightRequest = 70,
                    Margin = string.IsNullOrEmpty(salon.ImageLink) || salon.ImageLink.Contains("noimage") ? new Thickness(10) : new Thickness(0),
                    Aspect = Aspect.AspectFill,
                }
            }, 0, 0);

            var nameAndDistance = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5),
                Children =
                {
                    new Label()
                    {
                        Text = salon.Name,
                        TextColor = AppConstants.GetColors().TextOnBackground,
                    }
                }
            };

            // Only set when location succeeded, so the distance line never appears when the salons
            // were not measured.
            if (hasDistance)
            {
                nameAndDistance.Children.Add(new Label()
                {
                    Text = salon.DistanceFromUser + " away",
                    VerticalTextAlignment = TextAlignment.End,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Italic,
                    FontSize = AppConstants.GetLabelFontSizes().Small
                });
            }


            grid.Children.Add(nameAndDistance, 1, 0);

            return grid;
        }
    }
}
