/*
 * Displays a client's bookings and the actions available on each one, redrawing MyBookingsGrid
 * whenever the view model raises StateChanged. SetState draws a spinner for Loading, an error
 * message with a retry button for Error, and for Success passes the ClientBookings data to
 * DataToView on the main thread. DataToView builds Today, Future and Past sections, using
 * GetBookingGrid for each booking, or shows a booking prompt when all three lists are empty.
 * GetActionButton supplies the per-booking buttons; their handlers call the view model, then show
 * popups or push pages. Several texts, colours and buttons vary with App.AccountCode.
 */
using System;
using System.Linq;
using System.Threading;
using MiriVan.Controls;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using MiriVan.ViewModels;
using MiriVan.Views.PopUps;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBookingsPage
    {
        /// <summary>
        /// The last state SetState applied. Any request for this same state is ignored, so a new
        /// Success is only drawn after some other state has been set in between.
        /// </summary>
        PageStateType State;
        /// <summary>
        /// The same instance serves as the page's BindingContext; every button handler reads
        /// ViewModel.Base for salon data and cached bookings.
        /// </summary>
        MyBookingsViewModel ViewModel;

        /// <summary>
        /// Chooses which status label and which action buttons GetBookingGrid adds for a booking.
        /// </summary>
        enum MyBookingType
        {
            NONE,
            Today,
            Future,
            Past

        }

        /// <summary>
        /// The base page is configured as a child page with the basket visible, and it shares the
        /// app-level view model that is also passed to MyBookingsViewModel.
        /// </summary>
        public MyBookingsPage(EXAppViewModel basePageViewModel) : base(new BasePageData()
        {
            IsChild = true,
            BackToRoot = false,
            BasePageViewModel = basePageViewModel,
            HideBasket = false,
        })
        {

            InitializeComponent();
            BindingContext = ViewModel = new MyBookingsViewModel(basePageViewModel);

            // The header binds to the shared base view model rather than to the page's own view
            // model.
            HeaderGrid.BindingContext = ViewModel.Base;

            // The handler is subscribed before the first SetState call, so every later state the
            // view model raises goes through the same drawing path.
            ViewModel.StateChanged += SetState;
            SetState(null, new MyBookingsPageStateChangedEventArgs() { State = PageStateType.Loading });
        }

        /// <summary>
        /// This is async void, as event-style overrides require, so exceptions from
        /// ViewModel.OnAppearing are not returned to the caller. Loading is presumably started from
        /// there, and results come back through StateChanged.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await ViewModel.OnAppearing();


        }

        protected override void OnDisappearing()
        {
            // Resetting to Loading here means that when the page reappears, the next Success
            // differs from State and is redrawn instead of being ignored.
            SetState(null, new MyBookingsPageStateChangedEventArgs() { State = PageStateType.Loading });
            base.OnDisappearing();
        }

        /// <summary>
        /// Ignores any state equal to the current one. Each branch clears MyBookingsGrid before
        /// drawing, except Success, which leaves the clearing to DataToView.
        /// </summary>
        private void SetState(object sender, MyBookingsPageStateChangedEventArgs args)
        {
            if (args.State != State)
            {
                State = args.State;


                switch (State)
                {
                    case PageStateType.Loading:
                        // The spinner replaces all existing content and sits in cell 0,0.
                        // FillAndExpand lets the grid take the whole height so the indicator can
                        // centre vertically.
                        MyBookingsGrid.Children.Clear();

                        MyBookingsGrid.VerticalOptions = LayoutOptions.FillAndExpand;

                        MyBookingsGrid.Children.Add(new ActivityIndicator
                        {
                            Color = AppConstants.GetColors().TextOnBackground,
                            Scale = 2,
                            IsEnabled = true,
                            IsRunning = true,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,

                        }, 0, 0);


                        break;
                    case PageStateType.Error:

                        // The retry button is created before the grid is cleared, and its handler
                        // is wired to reload through the view model.
                        PancakeButton btn = new PancakeButton
                        {
                            Padding = new Thickness(5),
                            BackgroundColor = AppConstants.GetColors().Button,
                            ContentColor = AppConstants.GetColors().TextOnButton,
                            CornerRadius = 5,
                            Text = "try again",

                        };

                        // GetData is called with an empty string and true. Its result comes back
                        // as a new StateChanged event, not through this handler.
                        btn.Clicked += async (ssender, e) => { await ViewModel.GetData("", true); };
                        // Stops the pull-to-refresh spinner, because the refresh ends in an error.
                        MainRefreshView.IsRefreshing = false;

                        MyBookingsGrid.Children.Clear();
                        MyBookingsGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                        MyBookingsGrid.Children.Add(new StackLayout()
                        {
                            Orientation = StackOrientation.Vertical,
                            Spacing = 20,

                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,

                            Children =
                            {
                                new Label()
                                {
                                    // Shows the error text carried in the event args, for example
                                    // the exception message that DataToView passes when its
                                    // drawing fails.
                                    Text = args.Error,
                                    HorizontalTextAlignment = TextAlignment.Center,
                                    TextColor = AppConstants.GetColors().TextOnBackground
                                },
                                btn

                            },

                        }, 0, 0);


                        break;
                    case PageStateType.Success:
                        // When Data is null, the grid keeps whatever was drawn before, such as the
                        // loading spinner, and only the refresh indicator stops.
                        if (args.Data != null)
                        {
                            // Drawing is queued on the UI thread because StateChanged may be
                            // raised from a background continuation.
                            Device.BeginInvokeOnMainThread(() => DataToView(args.Data));
                        }

                        MainRefreshView.IsRefreshing = false;
                        break;

                }
            }
        }


        /// <summary>
        /// Builds the empty-state prompt that DataToView shows only when the Today, Future and Past
        /// lists are all empty.
        /// </summary>
        StackLayout GetNoBookingsStack()
        {
            PancakeButton btn = new PancakeButton
            {
                Padding = new Thickness(7),
                Text = "BOOK NOW",
                BackgroundColor = AppConstants.GetColors().Button,
                ContentColor = AppConstants.GetColors().TextOnButton,
                CornerRadius = 5,
                Margin = new Thickness(0, 50, 0, 0),
            };

            // For this account code, the button becomes a transparent pill: on each size change
            // the corner radius is set to half the height, so a height of 40 gives a radius of 20.
            if (App.AccountCode == "leo001")
            {
                btn.SizeChanged += (s, e) => {btn.CornerRadius = btn.Height / 2;};
                btn.BackgroundColor = Color.Transparent;
                btn.ContentColor = AppConstants.GetColors().TextOnButton;
                btn.TextSize = 10;

            }


            // Inserting ServicesPage below this page and then popping replaces the bookings page
            // in the navigation stack, so going back from services does not return here.
            btn.Clicked += async (s, e) =>
            {
                // A BoolPlusString with Success true and an empty message is passed to
                // ServicesPage.
                Navigation.InsertPageBefore(new ServicesPage(ViewModel.Base, new BoolPlusString { Success = true, Message = "" }), this);
                await Navigation.PopAsync();
            };

            return new StackLayout
            {
                Margin= new Thickness(20,0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,

                Children =
                {
                    new Label
                    {
                        Text = $"Looks like you’re not booked in yet. {Environment.NewLine}Click below to book your next appointment.{Environment.NewLine}We can’t wait to see you.",
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Medium,
                        Margin = new Thickness(10,50,10,0)

                    },
                    btn


                }

            };


        }

        /// <summary>
        /// Lays out sections in MyBookingsGrid, one column and one child per row, so each child's
        /// row index equals Children.Count at the time it is added. NR counts the empty lists among
        /// Today, Future and Past, and decides the dividers and the empty-state prompt.
        /// </summary>
        void DataToView(ClientBookings data)
        {
            try
            {
                int NR = 0;

                // Children and the RowDefinitions on MyBookingsGrid are both cleared, so rows
                // added here start fresh on each refresh.
                MyBookingsGrid.Children.Clear();
                // Clearing RowDefinitions as well stops rows from earlier redraws piling up on the
                // outer grid.
                MyBookingsGrid.RowDefinitions.Clear();

                // StartAndExpand stacks the sections from the top. The Loading and Error states
                // use FillAndExpand instead, to centre their content.
                MyBookingsGrid.VerticalOptions = LayoutOptions.StartAndExpand;

                // The Today section is always placed first, in row 0 of the outer grid, when it
                // exists.
                if (data.TodayBookings.Count > 0)
                {
                    MyBookingsGrid.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});

                    // Each section is a nested grid. Row 0 holds the title, and each booking or
                    // divider gets its own row, added just before it.
                    Grid grid = new Grid
                    {
                        RowSpacing = 0,
                        RowDefinitions =
                        {
                            new RowDefinition {Height = GridLength.Auto}
                        }
                    };

                    // The title is pluralised only for the default wording: two bookings give
                    // "Today's bookings", while the account-specific wording stays "today".
                    string title = $"Today's booking";
                    if (App.AccountCode == "leo001") title = $"today";
                    else if (data.TodayBookings.Count > 1) title = $"{title}s";

                    grid.Children.Add(
                        new Label
                        {
                            Text = title,
                            HorizontalTextAlignment = TextAlignment.Center,
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            FontFamily = AppConstants.GetFonts().Bold,
                            Margin = 20
                        }
                        , 0, 0);


                    foreach (ClientBooking b in data.TodayBookings)
                    {

                        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                        // Row index grid.Children.Count points at the row definition added just
                        // before, since each child fills one row: the first booking goes to row 1,
                        // under the title.
                        grid.Children.Add(GetBookingGrid(b, MyBookingType.Today), 0, grid.Children.Count);
                        // A thin divider is added between consecutive bookings but not after the
                        // last one, so n bookings produce n minus 1 dividers.
                        if (b != data.TodayBookings.Last())
                        {
                            grid.RowDefinitions.Add(new RowDefinition { Height = 2 });
                            grid.Children.Add(
                                new BoxView
                                {
                                    HeightRequest = 1,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Margin = new Thickness(10, 0),
                                    BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.3)
                                }, 0, grid.Children.Count);
                        }
                    }



                    // No divider is needed above Today, because it is the first section.
                    MyBookingsGrid.Children.Add(grid, 0, 0);
                }

                else
                {
                    // The Today list is empty, so NR becomes 1 and the next section skips its top
                    // divider.
                    NR++;
                }

                if (data.FutureBookings.Count > 0)
                {
                    // NR below 1 means Today was drawn, so a heavier divider (height 2, alpha 0.4)
                    // separates it from Upcoming.
                    if (NR < 1)
                    {
                        MyBookingsGrid.RowDefinitions.Add(new RowDefinition { Height = 2 });
                        MyBookingsGrid.Children.Add(
                            new BoxView
                            {
                                HeightRequest = 2,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Margin = new Thickness(10, 0),
                                BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.4)
                            }, 0, MyBookingsGrid.Children.Count);
                    }

                    MyBookingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    Grid grid = new Grid
                    {
                        RowSpacing = 0,
                        RowDefinitions =
                        {
                            new RowDefinition {Height = GridLength.Auto}
                        }
                    };



                    // Unlike the other two titles, this one is never changed by count.
                    string subtitle = $"Upcoming bookings";
                    if (App.AccountCode == "leo001") subtitle = $"upcoming";

                    grid.Children.Add(
                        new Label
                        {
                            Text = subtitle,
                            HorizontalTextAlignment = TextAlignment.Center,
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            FontFamily = AppConstants.GetFonts().Bold,
                            Margin = 20
                        }
                        , 0, 0);

                    foreach (ClientBooking b in data.FutureBookings)
                    {

                        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                        grid.Children.Add(GetBookingGrid(b, MyBookingType.Future), 0, grid.Children.Count);
                        if (b != data.FutureBookings.Last())
                        {
                            grid.RowDefinitions.Add(new RowDefinition { Height = 2 });
                            grid.Children.Add(
                                new BoxView
                                {
                                    HeightRequest = 1,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Margin = new Thickness(10, 0),
                                    BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.3)
                                }, 0, grid.Children.Count);
                        }
                    }

                    // With Today present, Upcoming lands in row 2, after Today in row 0 and the
                    // divider in row 1; otherwise it lands in row 0.
                    MyBookingsGrid.Children.Add(grid, 0, MyBookingsGrid.Children.Count);
                }
                else
                {
                    NR++;
                }

                if (data.PastBookings.Count > 0)
                {
                    // NR below 2 means at least one of Today or Future was drawn, so a divider
                    // goes above Past. For example, Today empty and Future present gives NR 1, so
                    // the divider is added.
                    if (NR < 2)
                    {
                        MyBookingsGrid.RowDefinitions.Add(new RowDefinition { Height = 2 });
                        MyBookingsGrid.Children.Add(
                            new BoxView
                            {
                                HeightRequest = 2,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Margin = new Thickness(10, 0),
                                BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.4)
                            }, 0, MyBookingsGrid.Children.Count);
                    }

                    MyBookingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    Grid grid = new Grid
                    {
                        RowSpacing = 0,
                        RowDefinitions =
                        {
                            new RowDefinition {Height = GridLength.Auto}
                        }
                    };

                    // Pluralised the same way as Today, with a different account-specific wording.
                    string title = $"Past booking";
                    if (App.AccountCode == "leo001") title = $"history";
                    else if (data.PastBookings.Count > 1) title = $"{title}s";
                      grid.Children.Add(
                        new Label
                        {
                            Text = title,
                            HorizontalTextAlignment = TextAlignment.Center,
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            FontFamily = AppConstants.GetFonts().Bold,
                            Margin = 20
                        }
                        , 0, 0);


                    foreach (ClientBooking b in data.PastBookings)
                    {

                        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                        grid.Children.Add(GetBookingGrid(b, MyBookingType.Past), 0, grid.Children.Count);
                        if (b != data.PastBookings.Last())
                        {
                            grid.RowDefinitions.Add(new RowDefinition { Height = 2 });
                            grid.Children.Add(
                                new BoxView
                                {
                                    HeightRequest = 1,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Margin = new Thickness(10, 0),
                                    BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.3)
                                }, 0, grid.Children.Count);
                        }
                    }

                    // Past is placed after whatever sections and dividers are already in the outer
                    // grid.
                    MyBookingsGrid.Children.Add(grid, 0, MyBookingsGrid.Children.Count);
                }
                else
                {
                    NR++;
                }

                // NR reaches 3 only when all three lists are empty. The prompt then becomes the
                // grid's only child, in row 0.
                if (NR > 2)
                {
                    MyBookingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    MyBookingsGrid.Children.Add(GetNoBookingsStack(), 0, MyBookingsGrid.Children.Count);

                }
            }
            catch (Exception e)
            {
                // Any exception while drawing turns the page into Error with the exception
                // message. The current state is Success at this point, so this call is not
                // ignored.
                SetState(null,
                    new MyBookingsPageStateChangedEventArgs() { State = PageStateType.Error, Error = e.Message });
            }
            
        }

        /// <summary>
        /// Builds one booking card. Row 0 holds the date, followed by one row per service line,
        /// then one per sundry, an optional check-in status label, and finally the action buttons
        /// picked for the booking type and account.
        /// </summary>
        Grid GetBookingGrid(ClientBooking booking, MyBookingType type)
        {

            AppColors colors = AppConstants.GetColors();
            AppFonts fonts = AppConstants.GetFonts();
            LabelFontSizes fonSize = AppConstants.GetLabelFontSizes();

            Color textColor = colors.TextOnBackground;
            Grid grid = new Grid { Margin = new Thickness(20,10), RowDefinitions = new RowDefinitionCollection()
            {
                new RowDefinition{Height=GridLength.Auto}
            } };

            // booking.Date is shown as it is formatted by its own ToString; no format string is
            // applied here.
            grid.Children.Add(new Label { Text = $"On {booking.Date}", FontFamily = fonts.Bold, TextColor = textColor, FontSize  = fonSize.Medium },0,0);
            foreach (ClientBookingLine line in booking.Lines)
            {
                StackLayout lineStack = new StackLayout();
                // The alias only shortens the code: stack and lineStack are the same object, so
                // the row added below holds all three labels.
                StackLayout stack = lineStack;
                stack.Margin = new Thickness(0,5);
                stack.Spacing = 5;

                stack.Orientation = StackOrientation.Vertical;

                stack.Children.Add( new Label
                {
                    Text = $"{line.Description}",
                    FontFamily = fonts.Regular, TextColor = textColor,
                    FontSize  = fonSize.Medium,
                });

                stack.Children.Add(new Label
                {
                    Text = $"with {line.TeamMember}",
                    FontFamily = fonts.Italic,
                    Margin = new Thickness(10,0),
                    TextColor = textColor,
                    FontSize  = fonSize.Medium,
                }); 
                
                stack.Children.Add(new Label
                {
                    Text = $"at {line.StartTime} - {line.EndTime}",
                    FontFamily = fonts.Italic,
                    Margin = new Thickness(10,0),
                    TextColor = textColor,
                    FontSize  = fonSize.Medium,
                });

                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.Children.Add(lineStack, 0, grid.Children.Count);
            }
            // Sundries get the same three-label layout as service lines, showing title, quantity
            // and status.
            if (booking.Sundries.Count > 0)
            {
                foreach (API_OrderSundries sundry in booking.Sundries)
                {
                    StackLayout sundryStack = new StackLayout();
                    StackLayout stack = sundryStack;
                    stack.Margin = new Thickness(0,5);
                    stack.Spacing = 5;

                    stack.Orientation = StackOrientation.Vertical;

                    stack.Children.Add( new Label
                    {
                        Text = $"{sundry.Title}",
                        FontFamily = fonts.Regular, TextColor = colors.TextOnBackground,
                        FontSize  = fonSize.Medium,
                    });

                 stack.Children.Add(new Label
                    {
                        Text = $"Quantity: {sundry.Quantity}",
                        FontFamily = fonts.Italic,
                        Margin = new Thickness(10,0),
                        TextColor = textColor,
                        FontSize  = fonSize.Medium,
                    });

                    
                    stack.Children.Add(new Label
                    {
                        Text = $"Status: {sundry.StatusD}",
                        FontFamily = fonts.Italic,
                        Margin = new Thickness(10,0),
                        TextColor = textColor,
                        FontSize  = fonSize.Medium,
                    });



                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.Children.Add(sundryStack, 0, grid.Children.Count);
                }
            }


            // Today's status label is added for every account except the one excluded here. A
            // non-empty OrderID counts as checked in.
            if (type == MyBookingType.Today && App.AccountCode != "hrt001")
            {
                string line = $"";
                if (!String.IsNullOrEmpty(booking.OrderID))
                {
                    line = $"Checked in";
                }
                else
                {
                    // Check-in opens 40 minutes before booking.DateTime. For a 14:00 booking at
                    // 13:10, the label reads "Check in available from 13:20"; from 13:20 onward it
                    // reads "Check in available".
                    if (DateTime.Now < booking.DateTime.AddMinutes(-40))
                        line = $"Not checked in{Environment.NewLine}Check in available from {booking.DateTime.AddMinutes(-40):HH:mm}";
                    else line = $"Check in available";
                }

                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.Children.Add(
                    new Label
                    {
                        Text = line,
                        FontFamily = fonts.Italic,
                        Margin = new Thickness(10),
                        TextColor = colors.Button,
                        HorizontalTextAlignment = TextAlignment.Center
                    }
                    , 0, grid.Children.Count);
            }

            // Future bookings always get manage buttons. Today bookings get them only for the two
            // account codes named here; for the second one, only until one minute before the start
            // time. Because this is an else-if chain, a Today booking that takes this branch never
            // gets the check-in button.
            if (type == MyBookingType.Future || 
                (App.AccountCode == "hab002" && type == MyBookingType.Today) ||
                (App.AccountCode == "vgl001" && type == MyBookingType.Today && DateTime.Now < booking.DateTime.AddMinutes(-1)))
            {
                // The salon setting decides the controls: cancel and reschedule buttons when it is
                // true, otherwise a note and a call-the-salon button.
                if (ViewModel.Base.CoreData.HomeSalon.Salon.IsCancelOnlineBookings)
                {
                    PancakeButton cancelBtn = GetActionButton(ActionButtonType.Cancel, booking, type);
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.Children.Add(cancelBtn, 0, grid.Children.Count);

                    PancakeButton rescheduleBtn = GetActionButton(ActionButtonType.Reschedule, booking, type);
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.Children.Add(rescheduleBtn, 0, grid.Children.Count);
                }
                else
                {
                    grid.RowDefinitions.Add(new RowDefinition{ Height = GridLength.Auto});
                    grid.Children.Add(new Label()
                    {
                        Text = "To manage your booking please",
                        FontFamily = fonts.Regular,
                        Margin = new Thickness(10),
                        TextColor = colors.TextOnBackground,
                        HorizontalTextAlignment = TextAlignment.Center
                    }, 0, grid.Children.Count);

                    PancakeButton callBtn = GetActionButton(ActionButtonType.Call, booking, type);
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.Children.Add(callBtn, 0, grid.Children.Count);
                }
            }
            else if (type == MyBookingType.Past && (string.IsNullOrEmpty(booking.OrderID) || booking.AmountToPay == 0))
            {
                PancakeButton rebookBtn = GetActionButton(ActionButtonType.Rebook, booking, type);
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.Children.Add(rebookBtn, 0, grid.Children.Count);
            }
            else if (App.AccountCode != "hrt001" && type == MyBookingType.Today && String.IsNullOrEmpty(booking.OrderID))
            {
                // Matches the 40-minute window used by the status label above. For a 14:00
                // booking, the check-in button appears once the clock passes 13:20.
                if (DateTime.Now > booking.DateTime.AddMinutes(-40))
                {
                    PancakeButton checkInBtn = GetActionButton(ActionButtonType.CheckIn, booking, type);
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.Children.Add(checkInBtn, 0, grid.Children.Count);
                }
            }

            // The card is returned without a top-level row count of its own; callers place it in a
            // single row of their section grid.
            return grid;

        }
        /// <summary>
        /// NONE has no branch in GetActionButton, so a NONE button would have no text and no click
        /// handler.
        /// </summary>
        enum ActionButtonType
        {
            NONE, CheckIn, Cancel, Rebook, Reschedule, Call
        }
        /// <summary>
        /// Each call returns a new button: base styling first, then text and a click handler chosen
        /// by type. The handler captures booking and bookingType for later use.
        /// </summary>
        PancakeButton GetActionButton(ActionButtonType type, ClientBooking booking, MyBookingType bookingType)
        {
            PancakeButton Button = new PancakeButton
            {
                Padding = new Thickness(5),
                BackgroundColor = AppConstants.GetColors().Button,
                ContentColor = AppConstants.GetColors().TextOnButton,
                CornerRadius = 5,
            };

            if (App.AccountCode == "leo001")
            {
                Button.BackgroundColor = Color.Transparent;
            }

            if (type == ActionButtonType.Cancel)
            {
                Button.Text = "Cancel booking";
                Button.Clicked += async (s, e) =>
                {
                    // For this account, cancelling a Today booking only offers to call the salon.
                    // Confirming the popup opens the phone dialer with spaces removed from the
                    // salon number.
                    if (App.AccountCode == "hab002" && bookingType == MyBookingType.Today)
                    {
                        ConfirmPopUp CP = new ConfirmPopUp(
                            $"As your appointment is within 48 hours you will need to call Front of House to make any amendments on.",
                            $"Call the salon", "Ok");
                        CP.Confirmed += async (sen, arg) => await Launcher.OpenAsync($"tel:{ViewModel.Base.CoreData.HomeSalon.Salon.PhoneNumber.Replace(" ", "")}");
                        await PopupNavigation.Instance.PushAsync(CP);
                    }
                    else
                    {
                        ConfirmPopUp CP = new ConfirmPopUp("Would you like to cancel this booking?", "yes", "no");
                        CP.Confirmed += async (se, ea) =>
                        {
                            // Switching to Loading first also makes sure that a later Success is
                            // accepted by SetState's equality check.
                            SetState(null, new MyBookingsPageStateChangedEventArgs() { State = PageStateType.Loading });
                            BoolPlusString result = await ViewModel.CancelBooking(booking.BookingID);

                            // On success the view model's refresh command reloads the bookings. On
                            // failure the cached ViewModel.Base.ClientBookings are redrawn; the
                            // state was just set to Loading, so this Success is not ignored.
                            if (result.Success) ViewModel.RefreshCommand.Execute(null);
                            else SetState(null, new MyBookingsPageStateChangedEventArgs() { State = PageStateType.Success, Data = ViewModel.Base.ClientBookings });

                            // The result popup is pushed after the refresh or redraw has been
                            // started.
                            AlertPopup ap = new AlertPopup(result.Success ? "Booking cancelled" : result.Message, "Ok");
                            await PopupNavigation.Instance.PushAsync(ap);
                        };
                        await PopupNavigation.Instance.PushAsync(CP);
                    }


                }; 
            }
            else if (type == ActionButtonType.Rebook)
            {
                Button.Text = "Rebook";

                Button.Clicked += async (sender, e) =>
                {
                    // Rebook and Reschedule follow the same pattern: the view model call prepares
                    // the work, a failure shows its message, and a success opens BasketPage on the
                    // shared base view model.
                    BoolPlusString result = await ViewModel.Rebook(booking.BookingID);
                    if (result.Success == false)
                    {
                        await PopupNavigation.Instance.PushAsync(new AlertPopup(result.Message, "Ok"));
                    }
                    else await Navigation.PushAsync(new BasketPage(ViewModel.Base));
                };
            }
            else if (type == ActionButtonType.Reschedule)
            {
                Button.Text = "Reschedule booking";

                Button.Clicked += async (sender, e) =>
                {
                    BoolPlusString result = await ViewModel.Reschedule(booking.BookingID);
                    if (result.Success == false)
                    {
                        await PopupNavigation.Instance.PushAsync(new AlertPopup(result.Message, "Ok"));
                    }
                    else await Navigation.PushAsync(new BasketPage(ViewModel.Base));
                };
            }
            else if (type == ActionButtonType.Call)
            {
                Button.Text = "Call the salon";
                // Spaces are removed from the salon phone number to build the tel: URI, so "01 23
                // 45" becomes "tel:012345".
                Button.Clicked += async (sender, e) => await Launcher.OpenAsync($"tel:{ViewModel.Base.CoreData.HomeSalon.Salon.PhoneNumber.Replace(" ", "")}");
            }
            else if (type == ActionButtonType.CheckIn)
            {
                Button.Text = "Check in";
                Button.Clicked += async (sender, e) =>
                {
                    try
                    {
                        // The request uses high accuracy with a 10-second timeout. The token
                        // source is never cancelled here, so the timeout is what limits the wait.
                        GeolocationRequest request = new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10));
                        CancellationTokenSource cts = new CancellationTokenSource();

                        Location loc = await Geolocation.GetLocationAsync(request, cts.Token);

                        // A null location ends the handler silently, with no popup.
                        if (loc != null)
                        {

                            Location seloc = new Location(ViewModel.Base.CoreData.HomeSalon.Salon.GeocodeLatitude, ViewModel.Base.CoreData.HomeSalon.Salon.GeocodeLongitude);
                            Location oloc = new Location(loc.Latitude, loc.Longitude);

                            // CalculateDistance returns kilometres, and multiplying by 1000 gives
                            // metres: 0.35 km becomes 350, which is inside the 500 m limit.
                            double distance = Location.CalculateDistance(oloc, seloc, DistanceUnits.Kilometers)* 1000;
                            AlertPopup ap;

                            // The account code named here skips the distance limit.
                            if (distance < 500 || App.AccountCode == "fgs001")
                            {
                                // The page switches to Loading before the check-in call; the
                                // bookings reload inside CheckIn sets it back.
                                SetState(null, new MyBookingsPageStateChangedEventArgs() { State = PageStateType.Loading });

                                // The measured distance in metres is passed to the view model
                                // along with the check-in request.
                                BoolPlusString result = await ViewModel.CheckIn(distance);
                                ap = new AlertPopup(result.Success ? $"Successful check in" : result.Message, "Ok");
                                await PopupNavigation.Instance.PushAsync(ap);
                            }
                            else
                            {
                                ap = new AlertPopup($"We cannot check you in, you are too far away.", "Ok");
                                await PopupNavigation.Instance.PushAsync(ap);
                            }
                        }
                    }
                    catch (FeatureNotSupportedException)
                    {
                        AlertPopup ap = new AlertPopup($"Your device does not support this feature, we cannot check you in.", "Ok");
                        await PopupNavigation.Instance.PushAsync(ap);
                    }
                    catch (FeatureNotEnabledException)
                    {
                        AlertPopup ap = new AlertPopup($"The feature is not enabled on your device, we cannot check you in. Please enable it in your settings and try again", "Ok");
                        await PopupNavigation.Instance.PushAsync(ap);
                    }
                    catch (PermissionException)
                    {
                        AlertPopup ap = new AlertPopup($"We need to verify how far you are from the salon to check you in. Please give the app the required permissions in your device's settings and try again", "Ok");
                        await PopupNavigation.Instance.PushAsync(ap);
                    }
                    catch (Exception)
                    {
                        AlertPopup ap = new AlertPopup($"Could not get your location, please try again!", "Ok");
                        await PopupNavigation.Instance.PushAsync(ap);
                    }
                };
            }

            // Runs after every branch, so the lowercasing applies to all button texts for this
            // account; the null-conditional handles NONE buttons, whose text was never set.
            if (App.AccountCode == "leo001")
            {
                Button.Text = Button.Text?.ToLower();
            }

            return Button;
        }
    }
}
