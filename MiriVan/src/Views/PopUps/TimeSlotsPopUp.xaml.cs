/*
 * Shows a popup where the user picks an appointment time for a calendar day, then stores the
 * choice in the basket. The constructor builds a calendar from TimeSlotsViewModel. Picking a date
 * switches the scroll area to a spinner and asks the view model to load that day. The view model's
 * TimeSlotChanged event feeds DisplayContent, which rebuilds TimeSlotGrid and switches the spinner
 * off again. SetLoading swaps MainScroll between the spinner stack and the grid, both reused for
 * the popup's life. Choosing a slot calls Basket.SetAppointmentDate and pops every popup, and
 * disappearing raises Completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiriVan.Controls;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using MiriVan.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views.PopUps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSlotsPopUp : PopupPage
    {
        /// <summary>
        /// Spinner layout built once in the constructor and put into MainScroll.Content each time
        /// SetLoading(true) runs.
        /// </summary>
        readonly StackLayout ActivityStk;
        private TimeSlotsViewModel ViewModel;
        private CalendarView Calendar;
        /// <summary>
        /// Holds either the rendered slots or the no-appointments panel; DisplayContent clears and
        /// refills it on every call.
        /// </summary>
        private Grid TimeSlotGrid;

        /// <summary>
        /// Number of AndroidDay slots already added to the paged list; set to 10 after the first
        /// page and advanced by each Show later click.
        /// </summary>
        int AndroidCounter;
        /// <summary>
        /// Day the Show later handler pages through, kept as a field so the click handler reads the
        /// day most recently shown on the paged path.
        /// </summary>
        TimeSlotDay AndroidDay;
        /// <summary>
        /// Raised with null sender and null args from OnDisappearing.
        /// </summary>
        public EventHandler Completed;

		public TimeSlotsPopUp(
                EXAppViewModel basePageViewModel,
                TimeSlots data
            ) {
			ActivityStk = new StackLayout {
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = {
					new ActivityIndicator {
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						IsEnabled = true,
						IsRunning = true,
						Scale = 2,
						Color   = AppConstants.GetColors().TextOnBackground,
					},
				},
			};

            TimeSlotGrid = new Grid();

            InitializeComponent();

            // The view model must exist before the calendar is built, because CalendarView is
            // constructed from ViewModel.Calendar.
            BindingContext = ViewModel = new TimeSlotsViewModel(
                    basePageViewModel,
                    data
                );

            // setup calendar
            ContentGrid.Children.Add(Calendar = new CalendarView(ViewModel.Calendar), 0, 1);

            // Only the spinner is switched on here; it is switched off when DisplayContent runs
            // through TimeSlotChanged.
            Calendar.Selected += async (s,e) => {
                SetLoading(true);
                await ViewModel.CalendarDateChanged(e);
            };

            ViewModel.TimeSlotChanged += (s,e) => {
                DisplayContent(e);
            };

            // Starts in the loading state so the grid stays hidden until the first DisplayContent
            // call.
            SetLoading(true);
        }

        /// <summary>
        /// Loads slots for the preselected date first, then moves the calendar only when that date
        /// lies well past the first day it shows.
        /// </summary>
        protected async override void OnAppearing() {
            base.OnAppearing();

            await ViewModel.CalendarDateChanged(ViewModel.SelectedDate);

            // Example: if the first cell of the first month is day D and SelectedDate is D+4, then
            // D+3 < D+4 and ChangeDate runs; at D+3 or earlier the calendar stays put.
            var showing_date = ViewModel.Calendar.CalendarMonths[0].CalendarDays[0].CalendarDate.Date;
            if(showing_date.AddDays(3) < ViewModel.SelectedDate) {
                await Calendar.ChangeDate(ViewModel.SelectedDate);
            }
        }

        protected override void OnDisappearing() {
			base.OnDisappearing();
            Completed?.Invoke(null, null);
        }

        /// <summary>
        /// Only swaps what MainScroll shows; TimeSlotGrid keeps its children while hidden.
        /// </summary>
        void SetLoading(bool loading) {
            if(loading) MainScroll.Content = ActivityStk;
            else MainScroll.Content = TimeSlotGrid;
        }

        /// <summary>
        /// Wraps the options from the chosen TimeSlotView with the current SelectedDate, stores
        /// them in the basket, then pops every popup on the stack, this one included.
        /// </summary>
        async void TimeSlotView_TimeSlotSelected(object sender, List<SelectedTimeSlotOptions> eargs) {
            SelectedTimeSlot slot = new SelectedTimeSlot() {
                SelectedDate = ViewModel.SelectedDate,
                Options = eargs,
            };

            ViewModel.Base.Basket.SetAppointmentDate(slot);
            await PopupNavigation.Instance.PopAllAsync(true);
        }

        /// <summary>
        /// Rebuilds TimeSlotGrid in one of three layouts. On Android, a day with more than 10 slots
        /// gets a paged list with a Show later button. Any other available day gets all its slots
        /// in one column with divider lines between them. An unavailable day gets a message, a
        /// find-next button and, when a phone number exists, call buttons.
        /// </summary>
        void DisplayContent(TimeSlotDay data) {
            TimeSlotGrid.Children.Clear();
            if(data.IsAvailable) {
                // The count above 10 guarantees that the first-page loop below can read indices 0
                // to 9.
                if(Device.RuntimePlatform == Device.Android && data.TimeSlots.Count > 10) {
                    AndroidDay = data;

                    // Row 0 holds the inner list that grows with each page; row 1 keeps the Show
                    // later button below it.
                    TimeSlotGrid.RowDefinitions = new RowDefinitionCollection() {
                        new RowDefinition() { Height = GridLength.Star },
                        new RowDefinition() { Height = GridLength.Auto },
                    };
                    TimeSlotGrid.Padding = new Thickness(0, 10);

                    Grid androidGrid = new Grid();
                    TimeSlotGrid.Children.Add(androidGrid, 0, 0);

                    PancakeButton laterBtn = new PancakeButton() {
                        Text = "Show later",
                        BackgroundColor = (App.AccountCode == "leo001") ? Color.Transparent : AppConstants.GetColors().Button,
                        ContentColor = AppConstants.GetColors().TextOnButton,
                        CornerRadius = new CornerRadius(5),
                        Padding = new Thickness(7),
                    };
                    TimeSlotGrid.Children.Add(laterBtn, 0, 1);

                    laterBtn.Clicked += async (s, e) => {
                        SetLoading(true);
                        View lastView = androidGrid.Children.Last();

                        // Example: with 23 slots and AndroidCounter at 10, 13 remain, so loadCount
                        // is 10 and the button stays visible. On the next click 3 remain, so
                        // loadCount is 3 and the button hides because 3 is not above 10.
                        int loadCount = (AndroidDay.TimeSlots.Count - AndroidCounter >= 10) ? 10 : AndroidDay.TimeSlots.Count - AndroidCounter;
                        laterBtn.IsVisible = (AndroidDay.TimeSlots.Count - AndroidCounter > 10);

                        androidGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        // Divider between the previous page and the new one. Each child gets its
                        // own Auto row at the index of the current child count, which keeps rows
                        // and children in step.
                        androidGrid.Children.Add(new BoxView() {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            HeightRequest = 1,
                            BackgroundColor = AppConstants.GetColors().TextOnBackground,
                            Margin = new Thickness(0, 3),
                        }, 0, androidGrid.Children.Count);

                        for (int i = AndroidCounter; i < AndroidCounter + loadCount; i++) {
                            androidGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                            var view = new TimeSlotView(AndroidDay.TimeSlots[i]);
                            // Slots added by paging use an inline handler that does the same work
                            // as TimeSlotView_TimeSlotSelected.
                            view.TimeSlotSelected += async (sender, eargs) => {
                                SelectedTimeSlot slot = new SelectedTimeSlot() {
                                    SelectedDate = ViewModel.SelectedDate,
                                    Options = eargs,
                                };

                                ViewModel.Base.Basket.SetAppointmentDate(slot);
                                await PopupNavigation.Instance.PopAllAsync(true);
                            };
                            androidGrid.Children.Add(view, 0, androidGrid.Children.Count);

                            // No divider after the last slot of this page; the next click adds one
                            // before its own slots.
                            if (i != AndroidCounter + loadCount - 1) {
                                androidGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                                androidGrid.Children.Add(new BoxView() {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    VerticalOptions = LayoutOptions.StartAndExpand,
                                    HeightRequest = 1,
                                    BackgroundColor = AppConstants.GetColors().TextOnBackground,
                                    Margin = new Thickness(0, 3),
                                }, 0, androidGrid.Children.Count);
                            }
                        }

                        // The next click starts reading at this index.
                        AndroidCounter += loadCount;
                        SetLoading(false);

                        // lastView was captured before appending, so it is the previous page's
                        // last entry; scrolling it to the top puts the new slots right below it.
                        await MainScroll.ScrollToAsync(lastView, ScrollToPosition.Start, false);
                    };

                    // First page: slots 0 to 9 with a divider between each pair, 19 children in
                    // all.
                    for (int i = 0; i < 10; i++) {
                        androidGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        var view = new TimeSlotView(AndroidDay.TimeSlots[i]);
                        view.TimeSlotSelected += TimeSlotView_TimeSlotSelected;
                        androidGrid.Children.Add(view, 0, androidGrid.Children.Count);

                        if (i != 9) {
                            androidGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                            androidGrid.Children.Add(new BoxView() {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                HeightRequest = 1,
                                BackgroundColor = AppConstants.GetColors().TextOnBackground,
                                Margin = new Thickness(0, 3),
                            }, 0, androidGrid.Children.Count);
                        }
                    }

                    // Marks the first 10 slots as shown, so the first Show later click starts at
                    // index 10.
                    AndroidCounter = 10;
                } else {
                    // Non-paged path: every slot goes into TimeSlotGrid itself, one Auto row per
                    // child.
                    foreach(var ts in data.TimeSlots) {
                        var view = new TimeSlotView(ts);
                        view.TimeSlotSelected += TimeSlotView_TimeSlotSelected;
                        TimeSlotGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        TimeSlotGrid.Children.Add(view, 0, TimeSlotGrid.Children.Count);
                        // Adds a divider after every slot except the one equal to the list's last
                        // item.
                        if (ts != data.TimeSlots.Last()) {
                            TimeSlotGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                            TimeSlotGrid.Children.Add(new BoxView() {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                HeightRequest = 1,
                                BackgroundColor = AppConstants.GetColors().TextOnBackground,
                                Margin = new Thickness(0, 3),
                            }, 0, TimeSlotGrid.Children.Count);
                        }
                    }
                }
            } else {
                // Unavailable day: message in row 0 and find button in row 1. When the home salon
                // has a phone number, an alternatively label goes in row 2 and call buttons start
                // at row 3.
                TimeSlotGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                TimeSlotGrid.Children.Add(new Label() {
                    Text = "No appointments",
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    Margin = new Thickness(0, 20),
                }, 0, 0);

                TimeSlotGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                PancakeButton findBtn = new PancakeButton() {
                    Text = "Find next available day",
                    BackgroundColor = (App.AccountCode == "leo001") ? Color.Transparent : AppConstants.GetColors().Button,
                    ContentColor = AppConstants.GetColors().TextOnButton,
                    CornerRadius = new CornerRadius(5),
                    Padding = new Thickness(7),
                };

                // For this account code the button text is made smaller, alongside the transparent
                // background set above.
                if(App.AccountCode == "leo001") {
                    findBtn.TextSize = 10;
                }

                // Looks for the next available day starting from data.Day, then moves the calendar
                // to whatever SelectedDate the view model holds afterwards.
                findBtn.Clicked += async (s, e) => {
                    SetLoading(true);
                    await ViewModel.FindNextAvailableDay(data.Day);
                    SetLoading(false);

                    await Calendar.ChangeDate(ViewModel.SelectedDate);
                };
                TimeSlotGrid.Children.Add(findBtn, 0, 1);

                // Call options appear only when the home salon's phone number is neither null nor
                // empty.
                if(!String.IsNullOrEmpty(ViewModel.Base.CoreData.HomeSalon.Salon.PhoneNumber)) {
                    TimeSlotGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    TimeSlotGrid.Children.Add(new Label() {
                        Text = "alternatively",
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Medium,
                        Margin = new Thickness(0 , 10 ),
                    }, 0, 2);

                    TimeSlotGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    // This account code gets two buttons in rows 3 and 4, each dialling a fixed
                    // number literal instead of the salon's stored number.
                    if(App.AccountCode == "ara001") {
                        PancakeButton callBtnLadies = new PancakeButton() {
                            Text = "call ladies salon",
                            BackgroundColor = AppConstants.GetColors().Button,
                            ContentColor = AppConstants.GetColors().TextOnButton,
                            CornerRadius = new CornerRadius(5),
                            Padding = new Thickness(7),
                        };
                        callBtnLadies.Clicked += async (s, e) => {
                            await Launcher.TryOpenAsync(new Uri(String.Format("tel:{0}", "01632960001")));
                        };
                        TimeSlotGrid.Children.Add(callBtnLadies, 0, 3);

                        TimeSlotGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        PancakeButton callBtnGents = new PancakeButton() {
                            Text = "call gents salon",
                            BackgroundColor = AppConstants.GetColors().Button,
                            ContentColor = AppConstants.GetColors().TextOnButton,
                            CornerRadius = new CornerRadius(5),
                            Padding = new Thickness(7),
                        };
                        callBtnGents.Clicked += async (s, e) => {
                            await Launcher.TryOpenAsync(new Uri(String.Format("tel:{0}", "01632960002")));
                        };
                        TimeSlotGrid.Children.Add(callBtnGents, 0, 4);
                    } else {
                        PancakeButton callBtn = new PancakeButton() {
                            Text = "call the salon",
                            BackgroundColor = (App.AccountCode == "leo001") ? Color.Transparent : AppConstants.GetColors().Button,
                            ContentColor = AppConstants.GetColors().TextOnButton,
                            CornerRadius = new CornerRadius(5),
                            Padding = new Thickness(7),
                        };

                        if(App.AccountCode == "leo001") {
                            callBtn.TextSize = 10;
                        }

                        callBtn.Clicked += async (s, e) => {
                            // Spaces are stripped from the stored number before it is placed in a
                            // tel: URI.
                            await Launcher.TryOpenAsync(new Uri(String.Format("tel:{0}", ViewModel.Base.CoreData.HomeSalon.Salon.PhoneNumber.Replace(" ", ""))));
                        };
                        TimeSlotGrid.Children.Add(callBtn, 0, 3);
                    }
                }
            }
            
            // Every branch ends here, hiding the spinner that the calendar selection or the find
            // button switched on.
            SetLoading(false);
        }
    }
}
