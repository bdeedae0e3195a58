/*
 * Builds the home screen from a MainPageData snapshot and switches the page between loading,
 * refreshing, error, salon-selection and content states. The view model raises StateChanged, which
 * SetState handles. On Success with data, SetState queues DataToView on the main thread.
 * DataToView clears MainGrid and appends sections one row at a time: welcome text, a dismissable
 * booking message, booking shortcuts by service and stylist, an online shop card with client
 * recommendations, and gift cards. The State field keeps the last applied state so repeated
 * notifications of the same state are ignored, and any exception during the rebuild, including a
 * non-empty data.Error, becomes the Error state.
 */
using MiriVan.Controls;
using MiriVan.Models;
using MiriVan.Services;
using static MiriVan.Services.Constants;
using MiriVan.ViewModels;
using MiriVan.Views.PopUps;
using FFImageLoading.Forms;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using PancakeView = Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : BasePage {

        /// <summary>
        /// Set by the constructor when the page was opened from a notification. OnAppearing uses it
        /// once to open the bookings page and then clears it, so later appearances do not navigate
        /// again.
        /// </summary>
        private bool FromNotification;
        /// <summary>
        /// Last state applied by SetState. Each incoming state is compared with it, and a match
        /// makes SetState return without touching the UI.
        /// </summary>
        private PageStateType State;

        /// <summary>
        /// Holds the welcome label created by the latest DataToView run in which data.Name was set.
        /// </summary>
        private Label welcomeMessageLabel;

        /// <summary>
        /// Page's view model. It is the BindingContext and the source of StateChanged events, and
        /// it exposes Base, the shared app view model used for the client, bookings, settings and
        /// navigation targets.
        /// </summary>
        private readonly MainPageViewModel ViewModel;

        /// <summary>
        /// Base data marks this page as not a child, with BackToRoot and HideBasket both off.
        /// fromNotification defaults to false for normal launches.
        /// </summary>
        public MainPage(EXAppViewModel basePageViewModel, bool fromNotification = false) : base(new BasePageData() { BasePageViewModel = basePageViewModel, BackToRoot = false, HideBasket = false, IsChild = false }) {

            InitializeComponent();
            FromNotification = fromNotification;

            // The page binds to MainPageViewModel, while HeaderGrid on the next line is pointed at
            // the shared Base view model, so header bindings resolve against the app-wide object
            // instead.
            BindingContext = ViewModel = new MainPageViewModel(basePageViewModel);
            HeaderGrid.BindingContext = ViewModel.Base;

            // Subscribing before the explicit call below means any state the view model raises
            // from here on reaches SetState.
            ViewModel.StateChanged += SetState;

            // Shows the loading indicator until the view model reports a result. Sender is null
            // because the page calls its own handler directly, and the call is ignored if State
            // already equals Loading.
            SetState(null, new MainPageStateChangedArgs { State = PageStateType.Loading });
        }

        protected async override void OnAppearing() {
            base.OnAppearing();

            // The page waits for the view model's appearing work before handling the notification
            // case.
            await ViewModel.OnAppearing();

            // Navigation to the bookings page runs after the view model work, and clearing the
            // flag afterwards makes it a one-time jump.
            if (FromNotification) {
                await Navigation.PushAsync(new MyBookingsPage(ViewModel.Base));
                FromNotification = false;
            }
        }

        /// <summary>
        /// Rebuilds MainGrid from data. Each section goes into a new Auto row at index
        /// MainGrid.Children.Count, the next free row, so sections stack in the order written here
        /// and a skipped section leaves no gap. Example: with a name and a booking message, the
        /// welcome label takes row 0, the message row 1 and the booking card row 2. Most sections
        /// fade in and their fades are awaited, so they appear one after another.
        /// </summary>
        private async Task DataToView(MainPageData data) {
            try {

                // The header is re-enabled at the start of every rebuild, before the error check.
                HeaderGrid.IsEnabled = true;

                // Only children are removed. If a later step fails, sections added up to that
                // point stay in the grid and are hidden by the Error state.
                MainGrid.Children.Clear();

                // A reported error is thrown so it goes through the same catch, and the same Error
                // state, as any exception raised while building views.
                if (!string.IsNullOrEmpty(data.Error)) {
                    throw new Exception(data.Error);
                }

                AppColors colors = AppConstants.GetColors();
                AppFonts fonts = AppConstants.GetFonts();
                LabelFontSizes labelFontSize = AppConstants.GetLabelFontSizes();

                // Welcome text depends on login: a logged-in client sees their first name and
                // data.Name, and anyone else gets a prompt to log in. The whole section is skipped
                // when data.Name is null or empty.
                if (!string.IsNullOrEmpty(data.Name)) {
                    welcomeMessageLabel = new Label {
                        Text = ViewModel.Base.Client.IsLoggedIn ? $"Hi {ViewModel.Base.Client.FirstName}, welcome to {data.Name}!" : "Please log in or register!",
                        TextColor = colors.TextOnBackground,
                        FontFamily = fonts.Bold,
                        FontSize = labelFontSize.Medium,
                        Margin = new Thickness(0, 0, 0, 20),
                        Opacity = 0
                    };

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // Always row 0, because the grid was just cleared and this is the first
                    // section.
                    MainGrid.Children.Add(welcomeMessageLabel, 0, 0);

                    // Starts transparent and fades in over 250 ms, and the await holds later
                    // sections back until it ends.
                    await welcomeMessageLabel.FadeTo(1, 250, Easing.CubicInOut);
                }

                // The booking message is shown as HTML in an expandable label, with a close icon
                // in an Auto-width column beside it.
                if (!string.IsNullOrEmpty(data.BookingMessage)) {
                    PancakeView.PancakeView messageView = new PancakeView.PancakeView();

                    ExpandableLabel expandableLabel = new ExpandableLabel {
                        Text = data.BookingMessage,
                        TextColor = colors.TextOnBackground,
                        TextFontSize = labelFontSize.Medium,
                        ButtonTextColor = colors.Button,
                        DefaultButtonTitle = "Read more",
                        ExpandedButtonTitle = "Collapse",
                        TextType = TextType.Html
                    };
                    TintedImage tintedIcon = new TintedImage {
                        Source = "close_crc",
                        Colour = colors.TextOnBackground,
                        HeightRequest = 15,
                        WidthRequest = 15,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };

                    Grid messageGrid = new Grid {
                        ColumnDefinitions = new ColumnDefinitionCollection {
                            new ColumnDefinition {
                                Width = GridLength.Star
                            },
                            new ColumnDefinition {
                                Width = GridLength.Auto
                            },
                        },
                        ColumnSpacing = 10,
                        Margin = new Thickness(10)
                    };

                    messageGrid.Children.Add(expandableLabel, 0, 0);
                    messageGrid.Children.Add(tintedIcon, 1, 0);

                    // This second assignment replaces the instance created above. The tap handler
                    // below captures the variable, so it hides this instance.
                    messageView = new PancakeView.PancakeView {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        BackgroundColor = colors.TextOnBackground.MultiplyAlpha(.1),
                        CornerRadius = 5,
                        Padding = 0,
                        Margin = new Thickness(0, 0, 0, 20),
                        Content = messageGrid,
                        Opacity = 0
                    };

                    // Closing the message saves its text with LocalStorageService and then hides
                    // the view. Hiding only sets IsVisible, so the Auto row stays in the grid.
                    TapGestureRecognizer tapGesture = new TapGestureRecognizer();
                    tapGesture.Tapped += (s, e) => {
                        LocalStorageService.BookingMessage.Save(data.BookingMessage);
                        messageView.IsVisible = false;
                    };
                    tintedIcon.GestureRecognizers.Add(tapGesture);

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // Row index equals the current child count: 1 after a welcome label, or 0 when
                    // data.Name was empty.
                    MainGrid.Children.Add(messageView, 0, MainGrid.Children.Count);

                    await messageView.FadeTo(1, 250, Easing.CubicInOut);
                }


                // The booking card is built only when there is at least one service category. The
                // stylist list is filled inside the same block, so team members are not shown
                // without categories.
                if (data.ServiceCategories.Count > 0) {
                    Label serviceLabel = new Label {
                        Text = "Book an appointment",
                        TextColor = colors.TextOnBackground,
                        FontSize = labelFontSize.Medium,
                        FontFamily = fonts.Bold
                    };
                    Grid serviceGrid = new Grid {
                        RowDefinitions = new RowDefinitionCollection {
                            new RowDefinition { Height = GridLength.Auto },
                        },
                        Margin = new Thickness(10),
                        RowSpacing = 10,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };
                    serviceGrid.Children.Add(serviceLabel, 0, 0);
                    // The quick rebook row is added only for a logged-in client with past
                    // bookings, and it moves the two collection views down by one row. Without it
                    // they sit at rows 1 and 2, with it at rows 2 and 3.
                    if (ViewModel.Base.Client.IsLoggedIn && ViewModel.Base.ClientBookings.PastBookings.Count > 0) {

                        serviceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                        PancakeButton quickBookButton = new PancakeButton {
                            Text = "Quick rebook",
                            Padding = 7,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Spacing = 20,
                            ContentColor = colors.TextOnButton,
                            BackgroundColor = colors.Button,
                            CornerRadius = 5,
                            ShadowType = PancakeButton.PanckakeButtonShadowType.None,
                            IsBGButton = false
                        };
                        // The rebook result decides navigation: on failure its message is shown as
                        // a toast and the page stays, and on success the basket page opens.
                        quickBookButton.Clicked += async (s, e) => {
                            BoolPlusString response = await ViewModel.Rebook();
                            if (!response.Success) {
                                await ToastPopUpService.Toast(response.Message);
                                return;
                            }
                            await Navigation.PushAsync(new BasketPage(ViewModel.Base));
                        };
                        serviceGrid.Children.Add(quickBookButton, 0, 1);
                    }

                    HorizontalCollectionView servicesCollectionView = new HorizontalCollectionView("Book by service");
                    serviceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    serviceGrid.Children.Add(servicesCollectionView, 0, serviceGrid.Children.Count);

                    HorizontalCollectionView teamCollectionView = new HorizontalCollectionView("Book by stylist");
                    serviceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    serviceGrid.Children.Add(teamCollectionView, 0, serviceGrid.Children.Count);

                    PancakeView.PancakeView serviceView = new PancakeView.PancakeView {
                        BackgroundColor = colors.TextOnBackground.MultiplyAlpha(.1),
                        CornerRadius = 5,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Content = serviceGrid,
                        Margin = new Thickness(0, 0, 0, 20)
                    };

                    // The card goes into MainGrid before its collection views are filled, so the
                    // items below are added to a card that is already on screen. Unlike the other
                    // sections it has no fade-in.
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    MainGrid.Children.Add(serviceView, 0, MainGrid.Children.Count);

                    // Item variables are declared inside the loop body, so each click handler
                    // captures its own category or team member rather than the last one.
                    for (int i = 0; i < data.ServiceCategories.Count; i++) {
                        ServiceCategory service = data.ServiceCategories[i];
                        // Categories without an image pass an empty source to the item view.
                        HorizontalCollectionItemView servicesItem = new HorizontalCollectionItemView(service.CategoryName, service.HasImage ? service.Image : "");
                        servicesItem.Clicked += async (object sender, string e) => {
                            // Here Success = true goes with a category name in Message. The
                            // stylist handler below uses false with a team member ID, so
                            // ServicesPage receives both kinds through the same BoolPlusString
                            // argument.
                            await Navigation.PushAsync(new ServicesPage(ViewModel.Base, new BoolPlusString { Success = true, Message = service.CategoryName }));
                        };
                        // Each add is awaited, so items are inserted one at a time in list order.
                        await servicesCollectionView.AddView(servicesItem);
                    }

                    for (int i = 0; i < data.TeamMembers.Count; i++) {
                        TeamMember teammember = data.TeamMembers[i];
                        HorizontalCollectionItemView teamMemberItem = new HorizontalCollectionItemView(teammember.FirstName, teammember.HasImage ? teammember.Imageurl : "");
                        teamMemberItem.Clicked += async (object sender, string e) => {
                            await Navigation.PushAsync(new ServicesPage(ViewModel.Base, new BoolPlusString { Success = false, Message = teammember.TeamMemberID }));
                        };
                        await teamCollectionView.AddView(teamMemberItem);
                    }
                }


                // The shop card appears when data.HasOnlineShop is true, and its button opens
                // data.OnlineShopLink with the system launcher.
                if (data.HasOnlineShop) {

                    PancakeButton shopButton = new PancakeButton {
                        Text = "Go to shop",
                        Padding = 7,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Spacing = 20,
                        ContentColor = colors.TextOnButton,
                        BackgroundColor = colors.Button,
                        CornerRadius = 5,
                        ShadowType = PancakeButton.PanckakeButtonShadowType.None,
                        IsBGButton = false
                    };
                    shopButton.Clicked += async (s, e) => {
                        await Launcher.OpenAsync(data.OnlineShopLink);
                    };

                    Grid shopGrid = new Grid {
                        RowDefinitions = new RowDefinitionCollection {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto }
                        },
                        Margin = new Thickness(10),
                        RowSpacing = 10,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };
                    // Rows 0 and 1 hold the fixed title and button. Recommendations, when present,
                    // are appended from row 2 down.
                    shopGrid.Children.Add(new Label { Text = "Browse our online shop", TextColor = colors.TextOnBackground, FontSize = labelFontSize.Medium, FontFamily = fonts.Bold }, 0, 0);
                    shopGrid.Children.Add(shopButton, 0, 1);

                    PancakeView.PancakeView shopView = new PancakeView.PancakeView {
                        BackgroundColor = colors.TextOnBackground.MultiplyAlpha(.1),
                        CornerRadius = 5,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Content = shopGrid,
                        Margin = new Thickness(0, 0, 0, 20),
                        Opacity = 0
                    };

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    MainGrid.Children.Add(shopView, 0, MainGrid.Children.Count);
                    // 1000 / 10 gives a 100 ms linear fade. The card becomes visible before
                    // recommendations are appended, so they grow the card in place.
                    await shopView.FadeTo(1, 1000 / 10, Easing.Linear);

                    // Recommendations read data.Client, while the welcome text and quick rebook
                    // read ViewModel.Base.Client.
                    if (data.Client.IsLoggedIn && data.Client.Recommendations.Count > 0) {

                        shopGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        shopGrid.Children.Add(new Label {
                            Text = data.Client.FirstName + " we recommend...",
                            TextColor = colors.TextOnBackground,
                            FontSize = labelFontSize.Medium,
                            FontFamily = fonts.Bold
                        }, 0, shopGrid.Children.Count);

                        // Each recommendation gets its own grid: a header naming the team member
                        // in row 0 and optional notes in row 1, then the product scroller and the
                        // add-to-basket button in the next rows by child count. Example: with
                        // notes the scroller lands in row 2 and the button in row 3, and without
                        // notes in rows 1 and 2.
                        foreach (APIClientRecommendation rec in data.Client.Recommendations) {
                            Grid recGrid = new Grid {
                                Margin = 3,
                                RowSpacing = 10
                            };
                            recGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                            recGrid.Children.Add(new Label {
                                Text = rec.TeamMemberName + " added the following:",
                                TextColor = colors.TextOnBackground,
                                FontSize = labelFontSize.Medium
                            }, 0, 0);
                            if (!string.IsNullOrEmpty(rec.Notes)) {
                                recGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                                recGrid.Children.Add(new Label {
                                    Margin = new Thickness(15, 0, 0, 0),
                                    Text = rec.Notes,
                                    FontFamily = fonts.Italic,
                                    FontSize = labelFontSize.Medium,
                                    TextColor = colors.TextOnBackground
                                }, 0, 1);
                            }

                            // Products are laid out as Auto columns in a single row inside a
                            // horizontal ScrollView, so long lists scroll sideways. The 220 height
                            // leaves room for the 200-high product cards.
                            Grid productsGrid = new Grid {
                                Margin = 5,
                                ColumnSpacing = 10,
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                HeightRequest = 220
                            };
                            ScrollView productsScrollView = new ScrollView {
                                Orientation = ScrollOrientation.Horizontal,
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                Content = productsGrid
                            };
                            recGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                            recGrid.Children.Add(productsScrollView, 0, recGrid.Children.Count);

                            PancakeButton addToBasket = new PancakeButton {
                                Text = "Add to basket",
                                ImgSource = "basket_alt",
                                ImageSize = 20,
                                Padding = 7,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Spacing = 20,
                                ContentColor = colors.TextOnButton,
                                BackgroundColor = colors.Button,
                                CornerRadius = 5,
                                ShadowType = PancakeButton.PanckakeButtonShadowType.Small,
                                IsBGButton = false
                            };
                            // The button opens the shop link instead of changing any local basket,
                            // and the returned task is not awaited.
                            addToBasket.Clicked += (s, e) => {
                                Launcher.OpenAsync(data.OnlineShopLink);
                            };

                            recGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                            recGrid.Children.Add(addToBasket, 0, recGrid.Children.Count);

                            // The recommendation grid is attached to shopGrid before its products
                            // are created, so products fade in inside a block that is already
                            // placed.
                            shopGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                            shopGrid.Children.Add(recGrid, 0, shopGrid.Children.Count);

                            foreach (APIClientRecProduct product in rec.Products) {
                                // Fixed-size card, 150 by 200, holding a 130-square image, the
                                // description and the price. It starts transparent and fades in
                                // once it has been placed.
                                PancakeView.PancakeView productView = new PancakeView.PancakeView {
                                    Opacity = 0,
                                    CornerRadius = 5,
                                    BackgroundColor = colors.Background,
                                    Padding = 10,
                                    Margin = 0,
                                    WidthRequest = 150,
                                    HeightRequest = 200,
                                    VerticalOptions = LayoutOptions.Start,
                                    Content = new StackLayout {
                                        HeightRequest = 180,
                                        Orientation = StackOrientation.Vertical,
                                        Spacing = 5,
                                        Margin = 0,
                                        Padding = 0,
                                        Children = {
                                            new PancakeView.PancakeView {
                                                HeightRequest = 130,
                                                WidthRequest = 130,
                                                CornerRadius = 5,
                                                Padding = 0,
                                                Content = new CachedImage {
                                                    HeightRequest = 130,
                                                    WidthRequest = 130,
                                                    Aspect = Aspect.AspectFill,
                                                    Source = product.MainImage,
                                                    VerticalOptions = LayoutOptions.StartAndExpand
                                                }
                                            },
                                            new Label{
                                                VerticalOptions = LayoutOptions.Start,
                                                Text = product.Description,
                                                LineBreakMode = LineBreakMode.WordWrap,
                                                FontSize = labelFontSize.Medium,
                                                TextColor = colors.TextOnBackground
                                            },
                                            new Label{
                                                 VerticalOptions = LayoutOptions.EndAndExpand,
                                                 VerticalTextAlignment = TextAlignment.End,
                                                 Text = string.Concat(AppConstants.GetCurrency(), product.RRP),
                                                 FontFamily = fonts.Bold,
                                                 FontSize = labelFontSize.Medium,
                                                 TextColor = colors.TextOnBackground
                                            }
                                        }
                                    }
                                };

                                // A tap only plays a press animation, scaling to 96% and back in
                                // two 65 ms steps. It does not navigate or add to the basket.
                                TapGestureRecognizer tapGesture = new TapGestureRecognizer();
                                tapGesture.Tapped += async (s, e) => {
                                    await productView.ScaleTo(0.96, 65, Easing.CubicInOut);
                                    await productView.ScaleTo(1, 65, Easing.CubicInOut);
                                };
                                productView.GestureRecognizers.Add(tapGesture);

                                // Each product takes a new Auto column whose index is the current
                                // child count, so the first product sits in column 0, the second
                                // in column 1, and so on.
                                productsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                                productsGrid.Children.Add(productView, productsGrid.Children.Count, 0);

                                // Each 100 ms fade is awaited in turn, so n products take about n
                                // × 100 ms to appear and hold back every later section.
                                await productView.FadeTo(1, 1000 / 10, Easing.CubicInOut);
                            }
                        }
                    }

                }

                // Gift cards are listed only when the app's gift card setting is not DISABLED and
                // at least one denomination exists.
                if (ViewModel.Base.CoreData.Settings.GiftCardType != GiftCardType.DISABLED && data.SalonGiftCards.Denomination.Count > 0) {
                    Label cardLabel = new Label { Text = "Gift cards", TextColor = colors.TextOnBackground, FontSize = labelFontSize.Medium, FontFamily = fonts.Bold };
                    // This collection view holds the gift card denominations.
                    HorizontalCollectionView teamCollectionView = new HorizontalCollectionView("For you or loved one");
                    Grid contentGrid = new Grid {
                        RowDefinitions = new RowDefinitionCollection {
                            new RowDefinition { Height = GridLength.Auto }
                        },
                        Margin = new Thickness(10),
                        RowSpacing = 10,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };
                    contentGrid.Children.Add(cardLabel, 0, 0);
                    contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    contentGrid.Children.Add(teamCollectionView, 0, contentGrid.Children.Count);
                    contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    PancakeView.PancakeView giftCardView = new PancakeView.PancakeView {
                        BackgroundColor = colors.TextOnBackground.MultiplyAlpha(.1),
                        CornerRadius = 5,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Content = contentGrid,
                        Margin = new Thickness(0, 0, 0, 20)
                    };

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    MainGrid.Children.Add(giftCardView, 0, MainGrid.Children.Count);

                    for (int i = 0; i < data.SalonGiftCards.Denomination.Count; i++) {
                        API_SalonGiftCard giftCard = data.SalonGiftCards.Denomination[i];
                        // The label shows the formatted actual value, and the formatted face value
                        // is put in front when the two differ. Example: a face value of 50 with an
                        // actual value of 40 gives the formatted 50, a slash, then the formatted
                        // 40.
                        string price = giftCard.FormattedActualValue;
                        if (giftCard.ActualValue != giftCard.FaceValue) {
                            price = giftCard.FormattedFaceValue + " / " + price;
                        }
                        // Every item uses the same GiftCardImageLink from settings.
                        HorizontalCollectionItemView giftCardItem = new HorizontalCollectionItemView(price, ViewModel.Base.CoreData.Settings.GiftCardImageLink);
                        giftCardItem.Clicked += async (object sender, string e) => {
                            // giftCard is declared in the loop body, so each item opens
                            // BuySingleItemPage for its own denomination.
                            await Navigation.PushAsync(new BuySingleItemPage(ViewModel.Base, MakePaymentType.GiftCard, giftCard));
                        };
                        await teamCollectionView.AddView(giftCardItem);
                    }
                }

            } catch (Exception e) {
                // Any exception from any section ends the rebuild here and switches the page to
                // Error with its message. Sections already added stay in MainGrid, which the Error
                // state hides.
                SetState(null, new MainPageStateChangedArgs { State = PageStateType.Error, Error = e.Message });
            }
        }

        /// <summary>
        /// Handles StateChanged from the view model as well as the page's own calls. Nothing
        /// happens when args.State equals the current State. A second Success carrying new data
        /// while already in Success therefore does not rebuild the view, so the state has to change
        /// in between.
        /// </summary>
        public void SetState(object sender, MainPageStateChangedArgs args) {
            if (!(args.State == State)) {
                State = args.State;
                switch (State) {
                    // Refreshing hides the indicator and the error but leaves MainGrid as it was,
                    // so the current content stays on screen while the refresh runs.
                    case PageStateType.Refreshing:
                        ServiceIndicator.IsVisible = false;
                        ServiceIndicator.IsRunning = false;
                        ServiceError.IsVisible = false;
                        break;
                    case PageStateType.Loading:
                        // The indicator is cleared and then turned back on, so it ends visible and
                        // running while the content and error are hidden.
                        ServiceIndicator.IsVisible = false;
                        ServiceIndicator.IsRunning = false;
                        MainGrid.IsVisible = false;
                        ServiceError.IsVisible = false;
                        ServiceIndicator.IsVisible = true;
                        ServiceIndicator.IsRunning = true;
                        break;
                    case PageStateType.Error:
                        ServiceIndicator.IsVisible = false;
                        ServiceIndicator.IsRunning = false;
                        MainGrid.IsVisible = false;
                        ServiceError.IsVisible = true;
                        ErrorLabel.Text = args.Error;
                        // Stops the pull-to-refresh spinner so a failed refresh does not keep
                        // spinning.
                        MainRefreshView.IsRefreshing = false;
                        break;
                    case PageStateType.SelectSalon:
                        // The salon choice is pushed as a page, and when it raises Completed the
                        // data is fetched again with forceRefresh. PushAsync is not awaited. State
                        // stays SelectSalon until another state arrives, so a repeated SelectSalon
                        // in the meantime does not push a second page.
                        SelectSalonPage popup = new SelectSalonPage(ViewModel.Base);
                        popup.Completed += async (s, e) => {
                            await ViewModel.GetData(forceRefresh: true);
                        };
                        Navigation.PushAsync(popup);
                        break;
                    case PageStateType.Success:
                        ServiceIndicator.IsVisible = false;
                        ServiceIndicator.IsRunning = false;
                        ServiceError.IsVisible = false;
                        MainGrid.IsVisible = true;
                        // The rebuild is queued on the main thread and not awaited, so SetState
                        // returns and IsRefreshing is cleared before DataToView finishes. A
                        // Success without Data only reveals the existing grid.
                        if (args.Data != null) {
                            Device.BeginInvokeOnMainThread(async () => {
                                await DataToView(args.Data);
                            });
                        }
                        // Set for Success and Error only. In the other states the RefreshView's
                        // IsRefreshing is left as it is.
                        MainRefreshView.IsRefreshing = false;
                        break;
                }
            }
        }
    }
}
