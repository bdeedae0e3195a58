/*
 * Builds a horizontally scrolling day picker from a CalendarData: one grid of CellView per month,
 * with only the active month's grid shown. It sits between a MonthControlGrid header with previous
 * and next arrows and a message row. A tap flows from CellView.Tapped, which selects the cell, to
 * the constructor's DaySelected handler, which deselects the old cell, sets the message and raises
 * Selected. Arrow taps raise MonthChanged, and ChangeMonth moves ActiveIndex, updates the header
 * and swaps grids through SwitchCells. ChangeDate selects a date from outside, switching month
 * first if needed, and ChangeDay then highlights and scrolls to it. ActiveIndex and SelectedCell
 * are the shared state all of these read and write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiriVan.Models;
using Xamarin.Forms;

namespace MiriVan.Controls {
    public class CalendarView : BaseCalendarView {


        #region DECLARATION
        /// <summary>
        /// Source of the months; the order of CalendarMonths is the order of Cells, so one index
        /// addresses both lists.
        /// </summary>
        private readonly MiriVan.Models.CalendarData Calendar;
        /// <summary>
        /// Index of the shown month in both CalendarMonths and Cells; stays 0 when no month is
        /// flagged IsActive.
        /// </summary>
        private int ActiveIndex;

        private MonthControlGrid MonthControl;

        /// <summary>
        /// Cell currently highlighted; set at construction to the day whose SelectedDate is true,
        /// then replaced on each tap and in ChangeDay.
        /// </summary>
        private CellView SelectedCell;
        /// <summary>
        /// One single-row grid per month, in CalendarMonths order; every child is a CellView, which
        /// ChangeDay relies on when it casts them.
        /// </summary>
        private readonly List<Xamarin.Forms.Grid> Cells;
        /// <summary>
        /// Row 2 wrapper whose first child is the label SetMessage writes to.
        /// </summary>
        private Xamarin.Forms.Grid MessageGrid;
        private SafeScrollView CellsScroll;
        private System.Timers.Timer Timer;
        #endregion


        #region EVENTS
        /// <summary>
        /// Raised with the tapped day's date and a null sender; ChangeDate selects without raising
        /// it.
        /// </summary>
        public EventHandler<DateTime> Selected;
        #endregion




        #region PROCESS


        /// <summary>
        /// All month grids are built up front, so switching month only swaps which grid the scroll
        /// view shows.
        /// </summary>
        public CalendarView(MiriVan.Models.CalendarData calendar) {

            Calendar = calendar;

            foreach (var month in Calendar.CalendarMonths) {
                if (month.IsActive) {
                    // If several months are flagged IsActive, the last one in the list wins.
                    ActiveIndex = Calendar.CalendarMonths.IndexOf(month);
                }
                if (month == Calendar.CalendarMonths[0]) {
                    // Created on the first month so the list exists before the first Cells.Add
                    // below.
                    Cells = new List<Xamarin.Forms.Grid>();
                }
                // Each day adds an 80-wide column, so a 30-day month is 30 × 80 plus 29 × 1
                // spacing = 2429 units wide, which is why it is placed in a horizontal scroll
                // view.
                Xamarin.Forms.Grid cells_grid= new Xamarin.Forms.Grid() {
                    HeightRequest = 80,
                    ColumnSpacing = 1,
                };
                foreach (var day in month.CalendarDays) {
                    cells_grid.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition() {
                        Width = 80
                    });
                    CellView cell = new CellView(day);
                    if (day.SelectedDate) {
                        SelectedCell = cell;
                    }
                    // Runs after CellView.Tapped has already called Select on this cell, so it
                    // deselects only the old cell and then swaps the reference; reversing those
                    // two steps would deselect the new cell instead.
                    cell.DaySelected += (object s, MiriVan.Models.CalendarDay d) => {
                        SelectedCell.Deselect();
                        SelectedCell = cell;
                        var Day = d;
                       
                        // A booking takes priority over closure, so a day that is both booked and
                        // closed shows only the booking message.
                        if (Day.HasAlreadyBooked) {
                            SetMessage("You already have a booking today");
                        } else if (Day.ClosedDay) {
                            SetMessage("Salon is closed");
                        } else {
                           SetMessage("");
                        }
                        this.Selected?.Invoke(null, Day.CalendarDate);
                    };
                    // The column index is the current child count, so the nth day lands in column
                    // n-1, which matches the ColumnDefinition added just above.
                    cells_grid.Children.Add(cell, cells_grid.Children.Count, 0);
                }
                Cells.Add(cells_grid);
            }
            // Runs last because it reads Cells[ActiveIndex], which only exists once the loop has
            // finished.
            SetContent();
        }

        /// <summary>
        /// Lays out three rows: a 40-high month header, an 80-high day strip and an auto-height
        /// message.
        /// </summary>
        private void SetContent() {
            this.BackgroundColor = Colors.Background;
            this.RowSpacing = 1;
            this.RowDefinitions = new Xamarin.Forms.RowDefinitionCollection() {
                new Xamarin.Forms.RowDefinition() {
                    Height = 40
                },
                new Xamarin.Forms.RowDefinition() {
                    Height = 80
                },
                new Xamarin.Forms.RowDefinition(){
                    Height = Xamarin.Forms.GridLength.Auto
                }
            };
            // The position decides which arrows show. With one month it is Only, which hides both.
            // Index 0 gives First and hides the left arrow. The last month gives Last and hides
            // the right arrow. For example, 3 months with ActiveIndex 2 gives Last.
            MonthControlPosition position = MonthControlPosition.Middle;
            if (Calendar.CalendarMonths.Count == 1) {
                position = MonthControlPosition.Only;
            } else if (ActiveIndex == 0) {
                position = MonthControlPosition.First;
            } else if (Calendar.CalendarMonths[ActiveIndex] == Calendar.CalendarMonths.Last()) {
                position = MonthControlPosition.Last;
            }
            this.Children.Add(MonthControl = new MonthControlGrid(Calendar.CalendarMonths[ActiveIndex].MonthName, position), 0, 0);
            // Header arrow taps drive ChangeMonth, which also moves ActiveIndex.
            MonthControl.MonthChanged += async (object s, ChangeMonthType e) => {
                await ChangeMonth(e);
            };
            this.Children.Add(
                this.CellsScroll = new SafeScrollView() {
                    Margin = 0,
                    Padding = 0,
                    HeightRequest = 80,
                    Orientation = Xamarin.Forms.ScrollOrientation.Horizontal,
                    Content = Cells[ActiveIndex]
                },
                0, 1);
            this.Children.Add(
                MessageGrid = new Xamarin.Forms.Grid() {
                    Padding = 5,
                    Children = {
                        new Xamarin.Forms.Label() {
                            // Starts empty, and MessageGrid stays visible until SetMessage first
                            // runs with an empty message.
                            Text = "",
                            HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                            VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                            FontFamily = Fonts.Italic,
                            FontSize = LabelSizes.Medium,
                            TextColor = Colors.TextOnBackground
                        }
                    }
                },
                0, 
                2
            );
        }

        /// <summary>
        /// The month is matched by comparing date.ToString("MMMM") in the current culture with
        /// MonthName. When the date is already selected, no deselect happens and ChangeDay simply
        /// re-selects the same cell.
        /// </summary>
        public async Task ChangeDate(DateTime date) {

            if (SelectedCell.Day.CalendarDate != date) {
                SelectedCell.Deselect();
            }
            if (date.ToString("MMMM") == Calendar.CalendarMonths[ActiveIndex].MonthName) {
                await ChangeDay(date);
            }  else  {
                // Clears the flag on the month being left before searching for the one that holds
                // the date.
                Calendar.CalendarMonths[ActiveIndex].IsActive = false;
                foreach (var month in Calendar.CalendarMonths) {
                    if (date.ToString("MMMM") == month.MonthName) {
                        // The fade runs before ActiveIndex changes, so it fades the grid being
                        // left, not the one being entered.
                        await Cells[ActiveIndex].FadeTo(0, 100, Xamarin.Forms.Easing.Linear);
                        ActiveIndex = Calendar.CalendarMonths.IndexOf(month);
                        // NONE is used because ActiveIndex is already set and the jump may span
                        // several months; NONE refreshes the header and fades in without stepping
                        // the index.
                        await ChangeMonth(ChangeMonthType.NONE);                      
                        await ChangeDay(date);
                    }
                }
            }
        }

        /// <summary>
        /// Selects the first cell in the active grid whose date equals the date given, sets the
        /// message, then scrolls that cell to the centre. If no cell matches, SelectedCell keeps
        /// its old value and the scroll targets it.
        /// </summary>
        private async Task ChangeDay(DateTime date) {

            foreach (CellView cell in Cells[ActiveIndex].Children) {
                if (cell.Day.CalendarDate == date) {
                    cell.Select();
                    SelectedCell = cell;
                    if (SelectedCell.Day.HasAlreadyBooked) {
                        SetMessage("You already have a booking today");
                    } else if (SelectedCell.Day.ClosedDay) {
                        SetMessage("Salon is closed today");
                    } else {
                        SetMessage("");
                    }
                    break;
                }
            }

            // ScrollToAsync needs a laid-out view, so while the scroll view has no height yet,
            // such as right after construction, this polls every 10 ms until layout gives it one.
            if (CellsScroll.Height > 0) {
                await CellsScroll.ScrollToAsync(SelectedCell, Xamarin.Forms.ScrollToPosition.Center, true);
            } else {
                while (CellsScroll.Height <= 0) {
                    await Task.Delay(10);
                }
                await CellsScroll.ScrollToAsync(SelectedCell, Xamarin.Forms.ScrollToPosition.Center, true);
            }
        }

        /// <summary>
        /// Relies on the label being MessageGrid.Children[0]; a null or empty message hides the
        /// grid, and any other text shows it.
        /// </summary>
        private void SetMessage(string message) {
            Xamarin.Forms.Label label = (Xamarin.Forms.Label)MessageGrid.Children[0];
            label.Text = message;
            MessageGrid.IsVisible = !string.IsNullOrEmpty(message);
        }

        /// <summary>
        /// Previous and Next step ActiveIndex by one, recompute the arrow position, update the
        /// header, fade out the neighbour being left and fade in the new grid. For example, with 3
        /// months at index 1, Next moves to index 2, chooses Last and fades Cells[1]. Bounds are
        /// kept by MonthControlGrid, which raises no event past either end.
        /// </summary>
        private async Task ChangeMonth(ChangeMonthType type) {
            switch (type) {
                case ChangeMonthType.Previous:
                    ActiveIndex--;
                    MonthControlPosition position = MonthControlPosition.Middle;
                    // Only is never chosen here; with a single month, the header taps raise
                    // nothing, so Previous and Next never arrive.
                    if (ActiveIndex == 0) {
                        position = MonthControlPosition.First;
                    } else if (Calendar.CalendarMonths[ActiveIndex] == Calendar.CalendarMonths.Last()) {
                        position = MonthControlPosition.Last;
                    }
                    MonthControl.SetMonth(Calendar.CalendarMonths[ActiveIndex].MonthName, position);
                    await Cells[ActiveIndex + 1].FadeTo(0, 100, Xamarin.Forms.Easing.Linear);
                    await SwitchCells();
                    break;
                case ChangeMonthType.Next:
                    ActiveIndex++;
                    MonthControlPosition position2 = MonthControlPosition.Middle;
                    if (ActiveIndex == 0) {
                        position2 = MonthControlPosition.First;
                    } else if (Calendar.CalendarMonths[ActiveIndex] == Calendar.CalendarMonths.Last()) {
                        position2 = MonthControlPosition.Last;
                    }
                    MonthControl.SetMonth(Calendar.CalendarMonths[ActiveIndex].MonthName, position2);
                    await Cells[ActiveIndex - 1].FadeTo(0, 100, Xamarin.Forms.Easing.Linear);
                    await SwitchCells();
                    break;
                // Used by ChangeDate after it has set ActiveIndex and faded the old grid itself,
                // so no fade-out happens here.
                case ChangeMonthType.NONE:
                    MonthControlPosition position3 = MonthControlPosition.Middle;
                    if (ActiveIndex == 0) {
                        position3 = MonthControlPosition.First;
                    } else if (Calendar.CalendarMonths[ActiveIndex] == Calendar.CalendarMonths.Last()) {
                        position3 = MonthControlPosition.Last;
                    }
                    MonthControl.SetMonth(Calendar.CalendarMonths[ActiveIndex].MonthName, position3);
                    await SwitchCells();
                    break;
            }
        }
        /// <summary>
        /// Opacity is zeroed before the grid becomes Content so it does not appear at full opacity
        /// before the 100 ms fade-in. This also resets grids left at 0 by an earlier fade-out.
        /// </summary>
        private async Task SwitchCells() {

            Cells[ActiveIndex].Opacity = 0;
            CellsScroll.Content = Cells[ActiveIndex];
            await Cells[ActiveIndex].FadeTo(1, 100, Xamarin.Forms.Easing.Linear);
        }
        #endregion

        public enum ChangeMonthType {
            NONE,
            Previous,
            Next
        }

        /// <summary>
        /// Drives both the arrow visibility and the tap guards in MonthControlGrid.
        /// </summary>
        public enum MonthControlPosition {
            Middle, 
            First,
            Last,
            Only
        }

        /// <summary>
        /// Header with a 40-wide left arrow, a star-width month name and a 40-wide right arrow.
        /// </summary>
        public class MonthControlGrid : BaseCalendarView {
            private Xamarin.Forms.Label MonthLeftBtn;
            private Xamarin.Forms.Label MonthRightBtn;
            private Xamarin.Forms.Label MonthLabel;
            /// <summary>
            /// Read by both tap handlers at tap time, so SetMonth changes which taps fire without
            /// rebuilding the header.
            /// </summary>
            private MonthControlPosition Position;

            #region EVENTS
            public EventHandler<ChangeMonthType> MonthChanged;
            #endregion

            public MonthControlGrid(string month, MonthControlPosition position) {
                this.Position = position;
                this.ColumnSpacing = 1;
                this.BackgroundColor = Colors.Background;
                this.ColumnDefinitions = new Xamarin.Forms.ColumnDefinitionCollection() {
                    new Xamarin.Forms.ColumnDefinition() {
                        Width = 40
                    },
                    new Xamarin.Forms.ColumnDefinition(){
                        Width = Xamarin.Forms.GridLength.Star
                    },
                    new Xamarin.Forms.ColumnDefinition() {
                        Width = 40
                    }
                };

                Xamarin.Forms.TapGestureRecognizer gestureRecognizer = new Xamarin.Forms.TapGestureRecognizer();
                // The Frame stays tappable even when its arrow label is hidden, so this guard is
                // what stops Previous from firing on the first or only month.
                gestureRecognizer.Tapped += (s, e) => {
                    if (Position != MonthControlPosition.First && Position != MonthControlPosition.Only) {
                        this.MonthChanged?.Invoke(null, ChangeMonthType.Previous);
                    }
                };
                this.Children.Add(new Xamarin.Forms.Frame() {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    BackgroundColor = Colors.TextOnBackground,
                    CornerRadius = 0,
                    Padding = 0,
                    Margin = 0,
                    HasShadow = false,
                    Content = this.MonthLeftBtn = new Xamarin.Forms.Label() {
                        HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                        VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                        IsVisible = !(Position == MonthControlPosition.First || Position == MonthControlPosition.Only),
                        Text = "<",
                        FontFamily = Fonts.Bold,
                        FontSize = LabelSizes.Medium,
                        TextColor = Colors.Background
                    },
                    GestureRecognizers = 
                    {
                        gestureRecognizer
                    }
                }, 0, 0);


                this.Children.Add(
                    new Xamarin.Forms.Grid() {
                        BackgroundColor = Colors.TextOnBackground,
                        Children = { 
                            (this.MonthLabel = new Xamarin.Forms.Label() {
                                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                                Text = month,
                                TextColor = Colors.Background,
                                FontFamily = Fonts.Regular,
                                FontSize = LabelSizes.Medium,
                            })
                        }
                    },
                    1, 
                    0
                );
                Xamarin.Forms.TapGestureRecognizer gestureRecognizer_ = new Xamarin.Forms.TapGestureRecognizer();
                // Mirrors the left guard: Next is suppressed on the last or only month.
                gestureRecognizer_.Tapped += (s, e) => {
                    if (Position != MonthControlPosition.Last && Position != MonthControlPosition.Only) {
                        this.MonthChanged?.Invoke(null, ChangeMonthType.Next);
                    }
                };
                
                this.Children.Add(new Xamarin.Forms.Frame() {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    BackgroundColor = Colors.TextOnBackground,
                    CornerRadius = 0,
                    Padding = 0,
                    Margin = 0,
                    HasShadow= false,
                    Content = MonthRightBtn = new Xamarin.Forms.Label() {
                        HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                        VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                        IsVisible = !(Position == MonthControlPosition.Last || Position == MonthControlPosition.Only),
                        Text = ">",
                        FontFamily = Fonts.Bold,
                        FontSize = LabelSizes.Medium,
                        TextColor = Colors.Background
                    },
                    GestureRecognizers = {
                        gestureRecognizer_
                    }
                },
                2, 
                0);
            }

            /// <summary>
            /// Updates the stored position, the month label and both arrows together; ChangeMonth
            /// calls it on every month switch.
            /// </summary>
            public void SetMonth(string month, MonthControlPosition position) {
                this.Position = position;
                this.MonthLabel.Text = month;
                this.MonthLeftBtn.IsVisible = !(position == MonthControlPosition.First || position == MonthControlPosition.Only);
                this.MonthRightBtn.IsVisible = !(position == MonthControlPosition.Last || position == MonthControlPosition.Only);
            }   
        }


        /// <summary>
        /// A day cell with a 50-high circle holding the day number, over a 30-high band holding the
        /// weekday abbreviation.
        /// </summary>
        public class CellView : BaseCalendarView {
            private Xamarin.Forms.Label DayLabel;
            private Xamarin.Forms.PancakeView.PancakeView DayView;
            public MiriVan.Models.CalendarDay Day;

            /// <summary>
            /// Used for the weekday band, the booked-day border and the number's colour after
            /// deselection.
            /// </summary>
            private Xamarin.Forms.Color ActiveColor;

            #region EVENTS
            public EventHandler<MiriVan.Models.CalendarDay> DaySelected;
            #endregion
            public CellView(MiriVan.Models.CalendarDay day) {
                this.Day = day;
                // Takes the first three letters of the DayOfWeek enum name in upper case, for
                // example Saturday becomes "SAT". Enum names do not depend on culture, so the
                // weekend test below is stable.
                string dayOfWeek = Day.CalendarDate.DayOfWeek.ToString().Substring(0, 3).ToUpper();
                bool isWeekEnd = (dayOfWeek == "SAT" || dayOfWeek == "SUN");
                // Closed or unavailable days get 50% alpha, and this takes priority over weekends,
                // so a closed Saturday is 0.5 rather than 0.8. Other weekend days get 0.8 and
                // weekdays get full alpha.
                this.ActiveColor =  Day.ClosedDay || !Day.IsAvailable ? Colors.TextOnBackground.MultiplyAlpha(0.5) : isWeekEnd ? Colors.TextOnBackground.MultiplyAlpha(0.8) : Colors.TextOnBackground;

              
                this.HeightRequest = 80;
                this.WidthRequest = 50;
                this.RowSpacing = 0;
                this.RowDefinitions = new Xamarin.Forms.RowDefinitionCollection() {
                    new Xamarin.Forms.RowDefinition(){
                        Height = 50
                    },
                    new Xamarin.Forms.RowDefinition()  {
                        Height = 30
                    }
                };

                this.Children.Add(
                    this.DayView = new Xamarin.Forms.PancakeView.PancakeView() {
                        HeightRequest = 34,
                        WidthRequest = 34,
                        HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
                        VerticalOptions= Xamarin.Forms.LayoutOptions.Center,
                        CornerRadius = new Xamarin.Forms.CornerRadius(17),
                        Padding = 0,
                        BackgroundColor = Day.SelectedDate && App.AccountCode == "vgl001" ? Colors.Badge :Day.SelectedDate ? Colors.Button : Xamarin.Forms.Color.Transparent,
                        Border = new Xamarin.Forms.PancakeView.Border() {
                            Color = Day.HasAlreadyBooked ? ActiveColor : Xamarin.Forms.Color.Transparent,
                            DrawingStyle = Day.SelectedDate ? Xamarin.Forms.PancakeView.BorderDrawingStyle.Outside : Xamarin.Forms.PancakeView.BorderDrawingStyle.Inside,
                            Thickness = Day.HasAlreadyBooked ? 2 : 0
                        },
                        Content = this.DayLabel = new StaticSizeLabel() {
                            Text = Day.CalendarDate.Day.ToString(),
                            TextColor = Day.SelectedDate ? Colors.TextOnButton : Colors.TextOnBackground,
                            FontSize = LabelSizes.Large,
                            FontFamily = Day.SelectedDate ? Fonts.Bold : Fonts.Regular,
                            HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                            VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center
                        }
                    },
                    0,
                    0
                );
                this.Children.Add(
                    new Xamarin.Forms.Grid() {
                        BackgroundColor = this.ActiveColor,
                        Children = { 
                            new Xamarin.Forms.Label() {
                                Text = dayOfWeek,
                                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                                TextColor = Colors.Background,
                                FontFamily = Fonts.Regular,
                                FontSize = LabelSizes.Medium
                            }
                        }
                    },
                    0,
                    1
                );


                Xamarin.Forms.TapGestureRecognizer gestureRecognizer = new Xamarin.Forms.TapGestureRecognizer();
                gestureRecognizer.Tapped += async (s, e) => {
                    // Taps on the already selected day are ignored, so DaySelected never fires for
                    // the current selection and CalendarView never deselects the cell it has just
                    // selected.
                    if (!Day.SelectedDate) {
                        await Tapped();
                    }
                };
                this.GestureRecognizers.Add(gestureRecognizer);
                // Applies the selected look once more for the initially selected day; SelectedDate
                // stays true.
                if (Day.SelectedDate) {
                    Select();
                }
            }

            /// <summary>
            /// Pulses the cell horizontally to 1.1 and back, 95 ms each way, about 190 ms in all,
            /// then selects it and only afterwards notifies listeners.
            /// </summary>
            private async Task Tapped() {

                await this.ScaleXTo(1.1, 95, Xamarin.Forms.Easing.CubicInOut);
                await this.ScaleXTo(1.0, 95, Xamarin.Forms.Easing.CubicInOut);

                Select();
                DaySelected?.Invoke(null, Day);
            }

            /// <summary>
            /// Writes SelectedDate back to the shared CalendarDay, which makes later taps on this
            /// cell ignored until Deselect clears it.
            /// </summary>
            public void Select() {
                this.DayView.BackgroundColor = App.AccountCode == "vgl001" ? Colors.Badge : Colors.Button;
                if (Day.HasAlreadyBooked) {
                    this.DayView.Border = new Xamarin.Forms.PancakeView.Border() {
                        Color = this.ActiveColor,
                        Thickness = 2,
                        DrawingStyle = Xamarin.Forms.PancakeView.BorderDrawingStyle.Outside
                    };
                }           
                this.DayLabel.TextColor = Colors.TextOnButton;
                this.Day.SelectedDate = true;
            }

            /// <summary>
            /// Text takes ActiveColor rather than the plain colour used at construction, so after
            /// deselection a closed or weekend day's number is dimmed like its band. Clearing
            /// SelectedDate makes the cell tappable again.
            /// </summary>
            public void Deselect() {
                this.DayView.BackgroundColor = Xamarin.Forms.Color.Transparent;
                if (Day.HasAlreadyBooked) {
                    this.DayView.Border = new Xamarin.Forms.PancakeView.Border() {
                        Color = this.ActiveColor,
                        Thickness = 2,
                        DrawingStyle = Xamarin.Forms.PancakeView.BorderDrawingStyle.Inside
                    };
                }
                this.DayLabel.TextColor = this.ActiveColor;
                this.Day.SelectedDate = false;
            }
        }
    }
}
