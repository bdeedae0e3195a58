/*
 * Builds the header bar shared by app pages and routes its taps to navigation. The constructor
 * takes a BasePageData, picks a view model and shows either a back arrow or a user avatar. It then
 * shows a basket or a home button and applies per-account logo sizing and tint. The back arrow
 * pops one page or returns to the root, the basket opens BasketPage or an empty-basket alert, and
 * the avatar opens an AccountPopUp whose chosen action pushes a page or opens a popup. The same
 * view model is passed to every page and popup opened from here, and OnAppearing refreshes the iOS
 * safe-area padding.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiriVan.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiriVan.ViewModels;
using FFImageLoading;
using MiriVan.Controls;
using Rg.Plugins.Popup.Services;
using MiriVan.Views.PopUps;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using MiriVan.Models;
using Device = Xamarin.Forms.Device;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BasePage : ContentPage
    {
        /// <summary>
        /// When true, the back arrow on a child page pops to the root instead of one level. It is
        /// public and is read when the arrow is tapped, so a later change still takes effect.
        /// </summary>
        public bool BackToRoot = false;
        /// <summary>
        /// When true, tapping the logo does nothing; TapGestureRecognizer_Tapped checks it on each
        /// tap.
        /// </summary>
        public bool DisableLogo = false;
        /// <summary>
        /// The same object as HeaderBar, exposed so code outside this page can reach the header.
        /// </summary>
        public Grid HeaderGrid;
        /// <summary>
        /// Shared with every page and popup this header opens, so changes made there, such as login
        /// or the basket count, are seen here.
        /// </summary>
        EXAppViewModel viewModel;

        /// <summary>
        /// Children of the content grid; pages add their own views here so they sit below the
        /// header.
        /// </summary>
        public IList<View> BasePageContent => ContentGrid.Children;

        public BasePage(BasePageData data)
        {
            InitializeComponent();

            // Falls back to a new view model when none is passed, so the later accesses to
            // viewModel in this class work on an object.
            viewModel = data.BasePageViewModel ?? new EXAppViewModel();
            // Uses the safe-area value already stored on the view model; on iOS, OnAppearing
            // recomputes it once the real insets are known.
            HeaderBar.Padding = new Thickness(0, viewModel.SafeAreaTop, 0, 0);

            BackToRoot = data.BackToRoot;

            HeaderGrid = HeaderBar;

            // On first launch the whole header is disabled, so none of its tap targets respond.
            if (data.FirstLaunch)
            {
                HeaderGrid.IsEnabled = false;
            }

            // Child pages get a back arrow in place of the avatar; other pages get the avatar,
            // which opens the account popup.
            if (data.IsChild)
            {
                var tapGestureRecognizer = new TapGestureRecognizer();

                tapGestureRecognizer.Tapped += async (s, e) =>
                {
                    if(BackToRoot)
                    {
                        await Navigation.PopToRootAsync();
                    }
                    else
                    {
                        await Navigation.PopAsync();
                    }
                };

                BackImage.GestureRecognizers.Add(tapGestureRecognizer);

                UserImage.IsVisible = false;
                BackImage.IsVisible = true;
            }
            else
            {
                var userImageGestureRecognizer = new TapGestureRecognizer();
                userImageGestureRecognizer.Tapped += Button_Clicked;
                UserImage.GestureRecognizers.Add(userImageGestureRecognizer);
                BackImage.IsVisible = false;
            }

            // Exactly one of three header modes applies. The JALMETRA app hides both basket and
            // home. Otherwise the basket shows, unless HideBasket is set, in which case a home
            // button that pops to the root replaces it.
            if (App.IsJALMETRAApp)
            {
                //basket
                Basket.IsVisible = false;
                Home.IsVisible = false;
            }
            else if (!data.HideBasket)
            {
                //basket
                Home.IsVisible = false;

                var basketTapRecognizer = new TapGestureRecognizer();

                basketTapRecognizer.Tapped += async (s, e) =>
                {
                    // Account reg001 may open the basket even when the count is zero; for every
                    // other account an empty basket shows an alert popup instead.
                    if (viewModel.BasketCount > 0 || App.AccountCode == "reg001")
                    {
                        await Navigation.PushAsync(new BasketPage(viewModel));
                    }
                    else
                    {
                        var popup = new AlertPopup(
                            "Your basket is empty",
                            "Ok"
                        );

                        await PopupNavigation.Instance.PushAsync(popup);
                    }
                };

                Basket.GestureRecognizers.Add(basketTapRecognizer);
            }
            else
            {
                // home
                Home.IsVisible = true;

                var homeTapGestureRecognizer = new TapGestureRecognizer();

                homeTapGestureRecognizer.Tapped += async (s, e) => {
                    await Navigation.PopToRootAsync();
                };

                Home.GestureRecognizers.Add(homeTapGestureRecognizer);

                Basket.IsVisible = false;
            }

            // Account leo001 uses a smaller header. A 28-unit avatar frame with corner radius 14,
            // half its size, makes it a circle, and the 26-unit images inside leave a 1-unit ring
            // on each side.
            if (App.AccountCode == "leo001")
            {
                CartImage.Source = "basket_leo";
                CartImage.WidthRequest = 28;
                CartImage.HeightRequest = 28;

                UserImgFrame.HeightRequest = 28;
                UserImgFrame.WidthRequest = 28;
                UserImgFrame.CornerRadius = new CornerRadius(14);

                PlaceholderImg.WidthRequest = 26;
                PlaceholderImg.HeightRequest = 26;

                UserImg.WidthRequest = 26;
                UserImg.HeightRequest = 26;

                UserImg.ErrorPlaceholder = "user_placeholder";

                LogoImg.HeightRequest = 15;

                LogoImg.Margin = new Thickness(15, 12, 17, 20);
                LogoImg.VerticalOptions = LayoutOptions.CenterAndExpand;
            }

            // These accounts get a tinted logo; both ShouldTint and a colour are set.
            if (App.AccountCode == "smh003"|| App.AccountCode == "sak003")
            {
                //white
                LogoImg.Colour = Color.White;
                LogoImg.ShouldTint = true;
            }
            else if (App.AccountCode == "hgl001") {
                LogoImg.ShouldTint = true;
                LogoImg.Colour = Color.FromHex("#7f807f");
            }

            if (App.AccountCode == "tay002") {
                LogoImg.HeightRequest = 30;
            }
            if (App.AccountCode == "tva001") {
                LogoImg.Scale = 1.1;
            }

            if (App.AccountCode == "hab002") {
                LogoImg.WidthRequest = 200;
            }

            // With a background image the content grid is made transparent so the image behind it
            // shows through.
            if (App.HasBgImage)
            {
                ContentGrid.BackgroundColor = Color.Transparent;
                BgImage.IsVisible = true;
            }

            // The direct call below sets the avatar state at once; the subscription updates it
            // when the client is initiated later.
            viewModel.ClientInitiated += ClientChanged;

            ClientChanged(null, null);


        }

        /// <summary>
        /// Shows the real user image only when a client image exists and the client is logged in;
        /// otherwise the placeholder shows, so exactly one of the two is visible.
        /// </summary>
        void ClientChanged(object sender, EventArgs e)
        {
            if (viewModel.HasClientImage && viewModel.Client.IsLoggedIn)
            {
                PlaceholderImg.IsVisible = false;
                UserImg.IsVisible = true;
            }
            else
            {
                UserImg.IsVisible = false;
                PlaceholderImg.IsVisible = true;
            }
        }

        /// <summary>
        /// For accounts ggh001 and wkb001, sets LOGO2 when the home salon name, lower-cased,
        /// contains the keyword, and LOGO otherwise; other accounts keep their logo. Any exception,
        /// such as home salon data not yet loaded, leaves the logo unchanged.
        /// </summary>
        internal void SetAltLogo()
        {
            try
            {
                if (App.AccountCode == "ggh001" && viewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("london"))
                {
                    LogoImg.Source = "LOGO2";
                }
                else if (App.AccountCode == "ggh001" && !viewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("london"))
                {
                    LogoImg.Source = "LOGO";
                }
                else if (App.AccountCode == "wkb001" && viewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("original"))
                {
                    LogoImg.Source = "LOGO2";
                }
                else if (App.AccountCode == "wkb001" && !viewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("original"))
                {
                    LogoImg.Source = "LOGO";
                }
            }
            catch
            {
                return;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // On iOS the header top padding follows the safe-area inset minus 5 and is reassigned
            // only when that value changes; a top inset of 44 gives SafeAreaTop 39 and a padding
            // of 39. On other platforms only the stored value is set, to 10.
            if (Device.RuntimePlatform == "iOS")
            {
                var safeAreaTop = On<iOS>().SafeAreaInsets().Top;
                if (viewModel.SafeAreaTop != safeAreaTop - 5)
                {
                    viewModel.SafeAreaTop = safeAreaTop - 5;
                    HeaderBar.Padding = new Thickness(0, viewModel.SafeAreaTop, 0, 0);
                }
            }
            else
            {
                viewModel.SafeAreaTop = 10;
            }

            // Rechecked each time the page appears, since the home salon may have changed while
            // another page was showing.
            if (App.AccountCode == "ggh001" || App.AccountCode == "wkb001")
            {
                SetAltLogo();
            }
        }

        /// <summary>
        /// Avatar tap handler. It returns without showing anything until settings, home salon and
        /// client data are present. Then it opens the account popup and maps the action it
        /// completes with to navigation.
        /// </summary>
        async void Button_Clicked(object sender, EventArgs eventArgs)
        {
            if (viewModel is null || viewModel.CoreData.Settings is null || viewModel.CoreData.HomeSalon is null || viewModel.Client is null)
            {
                return;
            }

            var popup = new AccountPopUp(viewModel, false);
            popup.Completed += async (s, e) =>
            {
                switch (e)
                {
                    case AccountPopUpActionType.LogIn:
                        await Navigation.PushAsync(new LoginPage(viewModel));
                        break;
                    case AccountPopUpActionType.Register:
                        await Navigation.PushAsync(new RegisterPage(viewModel));
                        break;
                    case AccountPopUpActionType.MyDetails:
                        await Navigation.PushAsync(new MyDetailsPage(viewModel));
                        break;
                    case AccountPopUpActionType.MyBookings:
                        await Navigation.PushAsync(new MyBookingsPage(viewModel));
                        break;
                    case AccountPopUpActionType.MySalon:
                        {
                            // Polls every 100 ms until the popup stack is empty, such as while the
                            // account popup is still closing, so the salon popup is not stacked on
                            // another popup.
                            while (PopupNavigation.Instance.PopupStack.Count > 0)
                            {
                                await Task.Delay(100);
                            }

                            // leo001 always gets the LEO variant whatever popup type is
                            // configured; otherwise the configured type picks ALT or the default
                            // popup.
                            if (App.AccountCode == "leo001" || App.mySalonPopUpType == App.MySalonPopUpType.LEO)
                            {
                                await PopupNavigation.Instance.PushAsync(new LEO_MySalonPopUp(viewModel));
                            }
                            else if(App.mySalonPopUpType == App.MySalonPopUpType.ALT)
                            {
                                await PopupNavigation.Instance.PushAsync(new ALT_MySalonPopUp(viewModel));
                            }
                            else
                            {
                                await PopupNavigation.Instance.PushAsync(new MySalonPopUp(viewModel));
                            }
                        }
                        break;

                    case AccountPopUpActionType.ChangeMySalon:
                        // In the JALMETRA app, changing salon logs out, resets colours and returns
                        // to the root page instead of opening the salon picker.
                        if(App.IsJALMETRAApp)
                        {
                            ClientDataService.LogOut();
                            CoreDataService.ResetColors();
                            await Navigation.PopToRootAsync();
                        }
                        else
                        {
                            var selectSalonPage = new SelectSalonPage(this.viewModel);
                            // Raises the view model's SalonChanged event when the picker
                            // completes, so listeners sharing this view model can refresh.
                            selectSalonPage.Completed += (se, ea) =>
                            {
                                this.viewModel.SalonChanged?.Invoke(null, null);
                            };
                            await Navigation.PushAsync(selectSalonPage);
                        }
                        break;
                    case AccountPopUpActionType.MyGiftCards:
                        await Navigation.PushAsync(new MyGiftCardsPage(viewModel));
                        break;
                    case AccountPopUpActionType.TCs:
                        // Opens the terms link from settings with the system launcher; the start
                        // of the handler has already checked that settings is not null.
                        await Launcher.OpenAsync(viewModel.CoreData.Settings.TermsAndConditionsLink);
                        break;
                    case AccountPopUpActionType.About:
                        await Navigation.PushAsync(new AboutPage(viewModel));
                        break;
                }
            };
            await PopupNavigation.Instance.PushAsync(popup);
        }

        /// <summary>
        /// Logo tap handler, unless DisableLogo is set. It waits for any open popups to close, then
        /// opens the same salon popup variant as the MySalon account action.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (DisableLogo) {
                return;
            }
            while (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await Task.Delay(100);
            }

            if (App.AccountCode == "leo001" || App.mySalonPopUpType == App.MySalonPopUpType.LEO)
            {
                await PopupNavigation.Instance.PushAsync(new LEO_MySalonPopUp(viewModel));
            }
            else if (App.mySalonPopUpType == App.MySalonPopUpType.ALT)
            {
                await PopupNavigation.Instance.PushAsync(new ALT_MySalonPopUp(viewModel));
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new MySalonPopUp(viewModel));
            }
        }
    }
}
