/*
 * Drives a home page whose look follows the state events raised by its view model. The constructor
 * binds the page and its header to the view model and routes every StateChanged event to SetState.
 * SetState does one of four things: it shows a pulsing logo while loading, shows a retry button
 * and an alert on error, animates the background and builds the button grid on success, or pushes
 * a salon picker. AddButtons lays out rows of buttons from the loaded data, the gift card settings
 * and the login state. GetButton styles each button and attaches a handler that plays a short
 * press animation and then opens a page, popup or link, passing the shared base view model along.
 */
using System;
using System.Threading.Tasks;
using MiriVan.Controls;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using MiriVan.ViewModels;
using MiriVan.Views.PopUps;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage3 : BasePage
    {
        /// <summary>
        /// Set from the constructor argument. OnAppearing uses it to push the bookings page once,
        /// then clears it.
        /// </summary>
        private bool FromNotification = false;

        /// <summary>
        /// Starts as Loading. SetState ignores any event whose state equals this value, so a
        /// Loading event arriving first changes nothing. The loading animation loop reads this
        /// field to know when to stop.
        /// </summary>
        private PageStateType State = PageStateType.Loading;

        /// <summary>
        /// Together with _Height, holds the last size passed to OnSizeAllocated; both are written
        /// only when the size differs.
        /// </summary>
        private double _Width;
        private double _Height;

        /// <summary>
        /// Created once in the constructor and also used as the page's BindingContext. Its Base
        /// object is what every page and popup opened from here receives.
        /// </summary>
        private readonly MainPageViewModel ViewModel;

        /// <summary>
        /// The base page gets the shared view model and a fixed set of flags; what each flag does
        /// is handled by BasePage.
        /// </summary>
        public MainPage3(EXAppViewModel basePageViewModel, bool fromNotification = false) : base(new BasePageData
        {
            BasePageViewModel = basePageViewModel,
            BackToRoot = false,
            HideBasket = false,
            IsChild = false,
            FirstLaunch = true
        })
        {
            // The named XAML elements (HeaderGrid, BGView and others) are assigned here, so this
            // must come before any line that touches them.
            InitializeComponent();

            FromNotification = fromNotification;

            // Because one instance serves both XAML bindings and code-behind, both read and change
            // the same state.
            BindingContext = ViewModel = new MainPageViewModel(basePageViewModel);

            // The header binds to the shared base view model rather than to the page's own model.
            HeaderGrid.BindingContext = ViewModel.Base;

            // From here on, every visual change of the page follows the view model's StateChanged
            // events.
            ViewModel.StateChanged += SetState;

            BGView.BackgroundColor = Color.White;
        }

        /// <summary>
        /// An async void event handler. In the Loading case it stays inside its animation loop
        /// until a later event, running as a separate call, changes State. That call sets the field
        /// first and then rebuilds the view.
        /// </summary>
        private async void SetState(object sender, MainPageStateChangedArgs e)
        {
            // Repeated events for the current state are dropped, so the view is not rebuilt and a
            // second loading loop is not started.
            if (e.State != State)
            {
                State = e.State;
                switch (State)
                {
                    // Collapses the background view vertically and resets the image offset, so a
                    // later Success can animate both back in. The action area is then replaced by
                    // a single retry button.
                    case PageStateType.Error:
                        BGView.ScaleY = 0;
                        BGImage.TranslationY = 0;
                        // For account phs002 the background image is hidden during Error and
                        // Loading and shown again in Success.
                        if (App.AccountCode == ("phs002"))
                        {
                            BGImage.IsVisible = false;
                        }
                        ActionStk.Children.Clear();
                        ActionStk.VerticalOptions = LayoutOptions.CenterAndExpand;

                        var button = new PancakeButton
                        {
                            Padding = new Thickness(12),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Spacing = 0,

                            ContentColor = AppConstants.GetColors().TextOnButton,
                            BackgroundColor = AppConstants.GetColors().Button,
                            CornerRadius = new CornerRadius(5),
                            ShadowType = PancakeButton.PanckakeButtonShadowType.None,
                            IsBGButton = false,
                            Margin = 20,
                            Text = "Try again"
                        };

                        // Hiding the button first stops a second tap while reloading. The reload's
                        // outcome comes back through StateChanged and clears ActionStk again.
                        button.Clicked += new EventHandler(async (object buttonAsSender, EventArgs args) =>
                        {
                            button.IsVisible = false;
                            await ViewModel.GetData("", true);
                        });

                        ActionStk.Children.Add(button);

                        // The alert showing e.Error is pushed after the retry button is in place,
                        // so the button is already there when the alert closes.
                        await PopupNavigation.Instance.PushAsync(new AlertPopup(e.Error, "Ok"), true);
                        break;
                    // Uses the same reset as Error, then shows a pulsing logo in place of the
                    // action area.
                    case PageStateType.Loading:
                        BGView.ScaleY = 0;
                        BGImage.TranslationY = 0;
                        if (App.AccountCode == ("phs002"))
                        {
                            BGImage.IsVisible = false;
                        }
                        ActionStk.Children.Clear();
                        ActionStk.VerticalOptions = LayoutOptions.CenterAndExpand;

                        // The square logo asset is used for three account codes; every other
                        // account gets LOGO.
                        var logoImage = new TintedImage
                        {
                            Source = (App.AccountCode == ("leo001") || App.AccountCode == ("kkh001") || App.AccountCode == ("smh003")) ? "LOGO_SQ" : "LOGO",
                            ShouldTint = true,
                            Aspect = Aspect.AspectFit,
                            HeightRequest = 250,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.CenterAndExpand
                        };

                        // Three account codes skip this line, so their logo keeps its default
                        // Colour even though ShouldTint is true.
                        if (App.AccountCode != ("hai074") && App.AccountCode != ("bla003") && App.AccountCode != ("thg001"))
                        {
                            logoImage.Colour = AppConstants.GetColors().TextOnBackground;
                        }
                        

                        ActionStk.Children.Add(logoImage);

                        // Each pass takes about 2000 ms: 1000 ms shrinking to half size and 1000
                        // ms growing back. State is checked only between passes, so after a change
                        // the current pass finishes before the loop ends.
                        while (State == PageStateType.Loading)
                        {
                            await logoImage.ScaleTo(0.5, 1000, Easing.SinIn);
                            await logoImage.ScaleTo(1, 1000, Easing.SinInOut);
                        }
                        break;
                    // Runs when data has loaded. It restores the phs002 image, rebuilds the
                    // buttons and then animates the background into place.
                    case PageStateType.Success:
                        if (App.AccountCode == ("phs002"))
                        {
                            BGImage.IsVisible = true;
                        }
                        ActionStk.Children.Clear();
                        ActionStk.VerticalOptions = LayoutOptions.CenterAndExpand;
                        // Rebuilds MainGrid from e.Data; ActionStk has just been emptied, which
                        // removes the logo or retry button.
                        AddButtons(e.Data);

                        // The u suffix makes this a uint, the type the animation length parameters
                        // take.
                        var timespan = 750u;

                        // Moves the image up by a quarter of a height. The image's own height is
                        // used for kkh001 and phs002, and BGView's height for other accounts.
                        // Example: a BGView height of 800 gives -200, so the image slides 200
                        // units up.
                        var imageYMove = App.AccountCode == "kkh001" || App.AccountCode == "phs002" ? BGImage.Height / 4 * -1 : BGView.Height / 4 * -1;

                        // Starts both 750 ms animations together and resumes only when both are
                        // done. BGView grows from ScaleY 0, set in Error or Loading, to 1.
                        await Task.WhenAll(
                            Task.Run(async () => { bool result = await BGView.ScaleYTo(1, timespan, Easing.Linear); return result; }),
                            Task.Run(async () => { bool result = await BGImage.TranslateTo(0, imageYMove, timespan, Easing.Linear); return result; })
                        );
                        break;
                    // Opens the salon picker. When it raises Completed, the view model reloads
                    // with the same arguments the retry button uses.
                    case PageStateType.SelectSalon:
                        var selectSal = new SelectSalonPage(ViewModel.Base);

                        selectSal.Completed += new EventHandler(async (object s, EventArgs ea) =>
                        {
                            await ViewModel.GetData("", true);
                        });

                        await Navigation.PushAsync(selectSal);
                        break;
                }
            }
        }

        /// <summary>
        /// The view model's OnAppearing is awaited before the notification check, so the bookings
        /// page is pushed only after that work has finished.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await ViewModel.OnAppearing();

            if (FromNotification)
            {
                await Navigation.PushAsync(new MyBookingsPage(ViewModel.Base));
                // Cleared after the push, so returning to this page does not open the bookings
                // page again.
                FromNotification = false;
            }
        }

        /// <summary>
        /// Only records the new dimensions when they differ from the stored ones; nothing else
        /// happens here.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (_Width != width || _Height != height)
            {
                _Width = width;
                _Height = height;
            }
        }

        /// <summary>
        /// Clears MainGrid's rows and children and refills them top to bottom. Each child goes into
        /// row MainGrid.Children.Count, which is the number of children before the add. Each
        /// RowDefinition is added together with exactly one child, so row indexes and children stay
        /// in step. Example: with a welcome label present, the BOOK NOW row lands in row 2 after
        /// the first-row content in row 1.
        /// </summary>
        private void AddButtons(MainPageData data)
        {
            HeaderGrid.IsEnabled = true;
            MainGrid.RowSpacing = 15;
            MainGrid.Children.Clear();
            MainGrid.RowDefinitions.Clear();
            MainGrid.VerticalOptions = LayoutOptions.EndAndExpand;

            // The welcome label is added only when the data has a name. Its text depends on
            // ViewModel.Base.Client, while the later login buttons read data.Client.
            if (!String.IsNullOrEmpty(data.Name))
            {
                // Placed explicitly at row 0; it is the first child, so this agrees with the
                // Count-based placement used by every later row.
                var welcomeLbl = new Label
                {
                    Text = ViewModel.Base.Client.IsLoggedIn ? "Hi " + ViewModel.Base.Client.FirstName + ", welcome to " + data.Name + "!" : "Please log in or register!",
                    TextColor = AppConstants.GetColors().TextOnPrimary,
                    FontFamily = AppConstants.GetFonts().Bold,
                    FontSize = AppConstants.GetLabelFontSizes().Medium,
                    HorizontalTextAlignment = TextAlignment.Center
                };

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                MainGrid.Children.Add(welcomeLbl, 0, 0);
            }
            
            //FIRST ROW
            if (data.HasOnlineShop == false)
            {
                // Without an online shop, MY SALON and the loyalty button get full-width rows of
                // their own when gift cards are off (GiftCardType 0) or there is more than one
                // denomination. Otherwise they share one row. Example: GiftCardType 2 with one
                // denomination gives the shared row. In this stacked branch only phs002 gets
                // POINTS, while the shared-row branches also give it to smh003.
                if (ViewModel.Base.CoreData.Settings.GiftCardType == 0 || data.SalonGiftCards.Denomination.Count > 1)
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    MainGrid.Children.Add(GetButton(ButtonType.MY_SALON), 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    MainGrid.Children.Add(GetButton(App.AccountCode == "phs002" ? ButtonType.POINTS : ButtonType.LOYALTY), 0, MainGrid.Children.Count);
                }
                else
                {
                    // Two equal star-width columns with 20 units between them, so the two buttons
                    // split the row evenly.
                    var firstRowBtns = new Grid { ColumnSpacing = 20, ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } } };

                    firstRowBtns.Children.Add(GetButton(ButtonType.MY_SALON), 0, 0);
                    firstRowBtns.Children.Add(GetButton(App.AccountCode == "smh003" || App.AccountCode == "phs002" ? ButtonType.POINTS : ButtonType.LOYALTY), 1, 0);

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    MainGrid.Children.Add(firstRowBtns, 0, MainGrid.Children.Count);
                }
            }
            else
            {
                // With an online shop, the first row always puts the two buttons side by side.
                var firstRowBtns = new Grid { ColumnSpacing = 20, ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } } };

                firstRowBtns.Children.Add(GetButton(ButtonType.MY_SALON), 0, 0);
                firstRowBtns.Children.Add(GetButton(App.AccountCode == "smh003" || App.AccountCode == "phs002" ? ButtonType.POINTS : ButtonType.LOYALTY), 1, 0);

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                MainGrid.Children.Add(firstRowBtns, 0, MainGrid.Children.Count);
            }

            //SECOND ROW
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // BOOK NOW always gets its own full-width row, between the first row and the optional
            // third row.
            MainGrid.Children.Add(GetButton(ButtonType.BOOK_NOW), 0, MainGrid.Children.Count);

            //THIRD ROW
            if (data.HasOnlineShop && ViewModel.Base.CoreData.Settings.GiftCardType != 0 && data.SalonGiftCards.Denomination.Count > 0)
            {
                // With both a shop and gift cards on, plus at least one denomination, GIFTCARDS
                // and ONLINE SHOP share a row. Otherwise only the one available gets a row, and
                // with neither there is no third row. GetButton gives a SHOP button with an empty
                // link no text and no Clicked handler.
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var thirdRowBtns = new Grid { ColumnSpacing = 20, ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } } };

                thirdRowBtns.Children.Add(GetButton(ButtonType.GIFTCARDS), 0, 0);
                thirdRowBtns.Children.Add(GetButton(ButtonType.SHOP, data.OnlineShopLink), 1, 0);

                MainGrid.Children.Add(thirdRowBtns, 0, MainGrid.Children.Count);

            }
            else if (data.HasOnlineShop)
            {
                // Shop only: gift cards are off or have no denominations.
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                MainGrid.Children.Add(GetButton(ButtonType.SHOP, data.OnlineShopLink), 0, MainGrid.Children.Count);
            }
            else if (ViewModel.Base.CoreData.Settings.GiftCardType != 0 && data.SalonGiftCards.Denomination.Count > 0)
            {
                // Gift cards only, with at least one denomination and no online shop.
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                MainGrid.Children.Add(GetButton(ButtonType.GIFTCARDS), 0, MainGrid.Children.Count);
            }

            //FOURTH ROW
            if (data.HasOnlineShop == false)
            {
                // Uses the same test as the first row, so the first and fourth rows are both
                // stacked or both paired. Logged-in clients get MY ACCOUNT and MY BOOKINGS; others
                // get LOGIN and REGISTER.
                if (ViewModel.Base.CoreData.Settings.GiftCardType == 0 || data.SalonGiftCards.Denomination.Count > 1)
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    MainGrid.Children.Add(GetButton(data.Client.IsLoggedIn ? ButtonType.MY_ACCOUNT : ButtonType.LOGIN), 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    MainGrid.Children.Add(GetButton(data.Client.IsLoggedIn ? ButtonType.MY_BOOKINGS : ButtonType.REGISTER), 0, MainGrid.Children.Count);
                }
                else
                {
                    // The paired layout, chosen when gift cards are on with zero or one
                    // denomination.
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    var fourthRowBtns = new Grid { ColumnSpacing = 20, ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } } };

                    var x = data.Client.IsLoggedIn ? ButtonType.MY_ACCOUNT : ButtonType.LOGIN;

                    fourthRowBtns.Children.Add(GetButton(x), 0, 0);

                    var y = data.Client.IsLoggedIn ? ButtonType.MY_BOOKINGS : ButtonType.REGISTER;

                    fourthRowBtns.Children.Add(GetButton(y), 1, 0);

                    MainGrid.Children.Add(fourthRowBtns, 0, MainGrid.Children.Count);
                }
            }
            else
            {
                // With an online shop, the account buttons are always paired in one row.
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var fourthRowBtns = new Grid { ColumnSpacing = 20, ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } } };

                var x = data.Client.IsLoggedIn ? ButtonType.MY_ACCOUNT : ButtonType.LOGIN;
                    
                fourthRowBtns.Children.Add(GetButton(x), 0, 0);

                var y = data.Client.IsLoggedIn ? ButtonType.MY_BOOKINGS : ButtonType.REGISTER;

                fourthRowBtns.Children.Add(GetButton(y), 1, 0);

                MainGrid.Children.Add(fourthRowBtns, 0, MainGrid.Children.Count);
            }
        }

        /// <summary>
        /// Selects the text and click behaviour in GetButton. Values with no case in GetButton's
        /// switch produce a styled button with no text and no Clicked handler.
        /// </summary>
        private enum ButtonType
        {
            NONE,
            BOOK_NOW,
            GIFTCARDS,
            SHOP,
            RECOMMENDATIONS,
            MY_SALON,
            LOYALTY,
            REFRESHMENTS,
            MY_ACCOUNT,
            MY_BOOKINGS,
            LOGIN,
            REGISTER,
            OFFERS,
            POINTS,
            MY_ACCOUNT_WST,
            MY_BOOKINGS_WST,
            LOGIN_WST,
            REGISTER_WST,
            MEET_THE_TEAM
        }

        /// <summary>
        /// Applies the shared style: height 60 for phs002 and 45 for other accounts, plus a drop
        /// shadow offset by 3 and 4. Each handled case sets the text and a handler that shrinks the
        /// button to 0.96 and back over two 65 ms steps, about 130 ms in total, before acting.
        /// </summary>
        private PancakeButton GetButton(ButtonType type, string shopLink = "")
        {
            var colors = AppConstants.GetColors();

            var button = new PancakeButton
            {
                CornerRadius = new CornerRadius(2),
                BackgroundColor = colors.Primary,
                ContentColor = colors.Button,
                HeightRequest = App.AccountCode == "phs002" ? 60 : 45,
                AnimateBeforeAction = true,
                Shadow = new DropShadow
                {
                    BlurRadius = 1,
                    Color = Color.Black.MultiplyAlpha(0.6),
                    Offset = new Point
                    {
                        X = 3,
                        Y = 4
                    }
                }
            };

            switch (type)
            {
                case ButtonType.BOOK_NOW:
                    button.Text = "BOOK NOW";
                    button.Clicked += new EventHandler(async (object s, EventArgs e) =>
                    {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);

                        // kkh001 and phs002 open ServicesPage with a BoolPlusString whose Success
                        // is false; all other accounts open BrowseServicesPage.
                        if (App.AccountCode == "kkh001" || App.AccountCode == "phs002")
                        {
                            await Navigation.PushAsync(new ServicesPage(ViewModel.Base, new BoolPlusString { Success = false }));
                        }
                        else
                        {
                            await Navigation.PushAsync(new BrowseServicesPage(ViewModel.Base));
                        }
                    });
                    break;
                case ButtonType.GIFTCARDS:
                    button.Text = "GIFTCARDS";
                    button.Clicked += new EventHandler(async (object s, EventArgs e) =>
                    {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        await Navigation.PushAsync(new BrowseGCPage(ViewModel.Base));

                    });
                    break;
                case ButtonType.SHOP:
                    // The button gets text and a handler only for a non-empty link.
                    // Launcher.OpenAsync, from Xamarin.Essentials, hands the link to the system to
                    // open outside the app.
                    if (!String.IsNullOrEmpty(shopLink))
                    {
                        button.Text = "ONLINE SHOP";
                        button.Clicked += new EventHandler(async (object s, EventArgs e) =>
                        {
                            await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                            await button.ScaleTo(1, 65, Easing.CubicInOut);
                            await Launcher.OpenAsync(shopLink);

                        });
                    }
                    break;
                case ButtonType.MY_BOOKINGS:
                    button.Text = "MY BOOKINGS";
                    button.Clicked += new EventHandler(async (object s, EventArgs e) =>
                    {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        await Navigation.PushAsync(new MyBookingsPage(ViewModel.Base));

                    });
                    break;
                case ButtonType.MY_ACCOUNT:
                    button.Text = "MY ACCOUNT";
                    button.Clicked += new EventHandler(async (object s, EventArgs e) =>
                    {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        await Navigation.PushAsync(new MyDetailsPage(ViewModel.Base));

                    });
                    break;
                case ButtonType.LOGIN:
                    button.Text = "LOGIN";
                    button.Clicked += new EventHandler(async (object s, EventArgs e) =>
                    {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        await Navigation.PushAsync(new LoginPage(ViewModel.Base, null, null));
                    });
                    break;
                case ButtonType.REGISTER:
                    button.Text = "REGISTER";
                    button.Clicked += new EventHandler(async (object s, EventArgs e) =>
                    {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        await Navigation.PushAsync(new RegisterPage(ViewModel.Base, false, ""));
                    });
                    break;
                case ButtonType.MEET_THE_TEAM:
                    button.Text = "MEET THE TEAM";
                    button.Clicked += new EventHandler(async (object s, EventArgs e) =>
                    {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        await Navigation.PushAsync(new MeetTheTeamPage(ViewModel.Base));
                    });
                    break;
                case ButtonType.LOYALTY:
                    button.Text = "LOYALTY";
                    button.Clicked += new EventHandler(async (object s, EventArgs e) =>
                    {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);

                        // Login is checked when the button is tapped, not when it is built. A
                        // guest sees a confirm popup instead, and confirming it pushes LoginPage.
                        if (ViewModel.Base.Client.IsLoggedIn)
                        {
                            await Navigation.PushAsync(new LoyaltyPage(ViewModel.Base, LoyaltyPageType.LOYALTY));
                        }
                        else
                        {
                            var popup = new ConfirmPopUp("You need to be logged in to see our loyalty perks. Would you like to login now?", "Login", "Cancel");
                            popup.Confirmed += new EventHandler(async (object sender, EventArgs ea) =>
                            {
                                await Navigation.PushAsync(new LoginPage(ViewModel.Base, null, null));
                            });
                            await PopupNavigation.Instance.PushAsync(popup, true);
                        }
                    });
                    break;
                case ButtonType.POINTS:
                    button.Text = "POINTS";
                    button.Clicked += new EventHandler(async (object s, EventArgs e) =>
                    {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);

                        if (ViewModel.Base.Client.IsLoggedIn)
                        {
                            // Same flow as LOYALTY, but opens LoyaltyPage in POINTS mode; the
                            // popup text is the same.
                            await Navigation.PushAsync(new LoyaltyPage(ViewModel.Base, LoyaltyPageType.POINTS));
                        }
                        else
                        {
                            var popup = new ConfirmPopUp("You need to be logged in to see our loyalty perks. Would you like to login now?", "Login", "Cancel");
                            popup.Confirmed += new EventHandler(async (object sender, EventArgs ea) =>
                            {
                                await Navigation.PushAsync(new LoginPage(ViewModel.Base, null, null));
                            });
                            await PopupNavigation.Instance.PushAsync(popup, true);
                        }
                    });
                    break;
                case ButtonType.MY_SALON:
                    button.Text = "MY SALON";
                    button.Clicked += new EventHandler(async (object s, EventArgs e) =>
                    {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);

                        // The popup variant is read from App.mySalonPopUpType on each tap, so a
                        // change to it takes effect without rebuilding the buttons.
                        if (App.mySalonPopUpType == App.MySalonPopUpType.ALT)
                        {
                            await PopupNavigation.Instance.PushAsync(new ALT_MySalonPopUp(ViewModel.Base), true);
                        }   
                        else
                        {
                            await PopupNavigation.Instance.PushAsync(new MySalonPopUp(ViewModel.Base), true);
                        }
                    });
                    break;
            }

            // Returned unattached; AddButtons places it directly in MainGrid or inside a
            // two-column row grid.
            return button;
        }
    }
}
