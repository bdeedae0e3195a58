/*
 * Builds the visual block for one time slot: a header with its start and end time, then one
 * selectable group per booking option index. Each group lists every service in the slot with its
 * team member and offers a SELECT button. Groups are formed column-wise: group i takes the i-th
 * booking option of every TimeSlotOption, and the number of groups is counted from the first
 * option. Pressing SELECT collects the matching booking options into SelectedTimeSlotOptions and
 * raises TimeSlotSelected with that list.
 */
using System;
using System.Collections.Generic;
using MiriVan.Controls;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Views.PopUps
{
    public class TimeSlotView : StackLayout
    {
        /// <summary>
        /// Display data for one row of a group: image source, team member name, formatted price
        /// (empty to hide it) and service name.
        /// </summary>
        public class TimeSlotOptionViewModel
        {
            public string TmImage { get; set; }
            public string TmName { get; set; }
            public string Price { get; set; }
            public string Service { get; set; }
        }

        /// <summary>
        /// One row of a group: a 40-unit circular image in column 0, the service and team member
        /// text in the star column, and an optional price in the auto column.
        /// </summary>
        public class TimeSlotOptionView : Grid
        {
            public TimeSlotOptionView(TimeSlotOptionViewModel data)
            {
                ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition { Width = 40 },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                };

                // The circle's background depends on App.AccountCode: transparent for "nva001" and
                // "mbb001", the button colour for "tay002", the primary colour for "zig001", and
                // the text-on-background colour otherwise. The image shows "LOGO_SQ" while loading
                // or when the source fails.
                Children.Add(new PancakeView
                {
                    HeightRequest =40,
                    WidthRequest = 40,
                    BackgroundColor = App.AccountCode == "nva001" || App.AccountCode == "mbb001"
                        ? Color.Transparent
                        : (App.AccountCode == "tay002" ? AppConstants.GetColors().Button : (App.AccountCode == "zig001" ? AppConstants.GetColors().Primary : AppConstants.GetColors().TextOnBackground)),
                    CornerRadius = 20,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Content = new CircleImage
                    {
                        HeightRequest =40,
                        WidthRequest = 40,
                        Source = data.TmImage,
                        ErrorPlaceholder = "LOGO_SQ",
                        LoadingPlaceholder = "LOGO_SQ",
                        Aspect = Aspect.AspectFill,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        OverlayColor = Color.Transparent
                    }
                }, 0, 0);



                Children.Add(new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 10,
                    Children = {
						new Label{
							Text = data.Service,
							LineBreakMode = LineBreakMode.TailTruncation,
							FontSize = AppConstants.GetLabelFontSizes().Medium,
							TextColor = AppConstants.GetColors().TextOnBackground
						},
						new Label{
							Text = "with " + data.TmName,
							Margin = new Thickness(10,0,0,0),
							FontSize = AppConstants.GetLabelFontSizes().Medium,
							TextColor = AppConstants.GetColors().TextOnBackground,
                            FontFamily = AppConstants.GetFonts().Italic
						}
					}
                }, 1, 0);

                // The price column is added only for a non-empty price, so callers pass an empty
                // string to leave that column empty.
                if (!string.IsNullOrEmpty(data.Price))
                {
                    Children.Add(new Label
                    {
                        Text = $"{AppConstants.GetCurrency()} {data.Price}",
                        LineBreakMode = LineBreakMode.TailTruncation,
                        FontSize = AppConstants.GetLabelFontSizes().Medium,
                        FontFamily = AppConstants.GetFonts().Bold,
                        TextColor = AppConstants.GetColors().TextOnBackground
                    }, 2, 0);
                }
            }
        }

        /// <summary>
        /// Raised with a null sender and the selected options when a group's SELECT button is
        /// pressed.
        /// </summary>
        public EventHandler<List<SelectedTimeSlotOptions>> TimeSlotSelected;

        public TimeSlotView(TimeSlot slot)
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.StartAndExpand;
            // A 10%-alpha tint of the text colour sets the slot apart from its group panels, which
            // use the plain background colour.
            BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.1);
            Padding = 5;

            Children.Add(new Label
            {
                Text = $"{slot.FormattedStartTime} - {slot.FormattedEndTime}",
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = AppConstants.GetLabelFontSizes().Large,
                TextColor = AppConstants.GetColors().TextOnBackground
            });

            // The slot must have at least one option, and each option needs at least this many
            // booking options, because every index below is read from every option.
            var grpCount = slot.TimeSlotOptions[0].BookingOptions.Count;
            for (var i = 0; i < grpCount; i++)
            {
                var bookingOptionIDs = new List<string>();
                var optionHolder = new StackLayout
                {
                    BackgroundColor = AppConstants.GetColors().Background,
                    Padding = 5
                };
                // Running sum of the i-th prices over all services. For example, two services
                // priced 20 and 15 in this group give a total of 35, shown as "Total: <currency>
                // 35.00".
                double total = 0;
                foreach (var opt in slot.TimeSlotOptions)
                {
                    bookingOptionIDs.Add(opt.BookingOptions[i].BookingOptionID);
                    total = total + opt.BookingOptions[i].Price;
                    // Per-row prices appear only when the slot has more than one service. With a
                    // single service the row price would equal the total, so an empty string is
                    // passed and the price is hidden.
                    optionHolder.Children.Add(new TimeSlotOptionView(new TimeSlotOptionViewModel
                    {
                        Price = slot.TimeSlotOptions.Count > 1 ? opt.BookingOptions[i].Price.ToString("F") : "",
                        Service = opt.ServiceName,
                        TmName = opt.BookingOptions[i].TeamMemberName,
                        TmImage = opt.BookingOptions[i].TeamMemberImageSrc
                    }));
                }

                var pickBtnContainer = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = {
						new Label
						{
							// With several services, the sum gets a "Total:" prefix; with one
							// service, only the currency and amount appear. "F" is fixed-point
							// format in the current culture.
							Text = slot.TimeSlotOptions.Count > 1 ? "Total: " + $"{AppConstants.GetCurrency()} {total.ToString("F")}" : $"{AppConstants.GetCurrency()} {total.ToString("F")}",
							LineBreakMode = LineBreakMode.TailTruncation,
							FontSize = AppConstants.GetLabelFontSizes().Large,
							TextColor = AppConstants.GetColors().TextOnBackground,
							VerticalTextAlignment = TextAlignment.End,
							VerticalOptions = LayoutOptions.EndAndExpand
						}
					}
                };

                var pickBtn = new PancakeButton
                {
                    WidthRequest = 100,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    BackgroundColor = AppConstants.GetColors().Button,
                    Text = "SELECT",
                    ContentColor = AppConstants.GetColors().TextOnButton,
                    CornerRadius = 5,
                    Padding = 7
                };

                // The handler captures this iteration's bookingOptionIDs list, so each button
                // selects only its own group.
                pickBtn.Clicked += (s, e) =>
                {
                    //go through all the slot options and add the appropriate slot to the selected slot list, then pass all the slots on at the end
                    var selectedSlots = new List<SelectedTimeSlotOptions>();
                    foreach (var opt in slot.TimeSlotOptions)
                    {
                        foreach (var dat in opt.BookingOptions)
                            foreach (var iteam in bookingOptionIDs)
                            {
                                // Every booking option of every service is compared against the
                                // group's IDs, and a match is added once per equal ID. ServiceID
                                // and the start and end times come from the owning TimeSlotOption;
                                // the other fields come from the booking option.
                                if (dat.BookingOptionID == iteam)
                                {
                                    selectedSlots.Add(new SelectedTimeSlotOptions
                                    {
                                        Price = dat.Price,
                                        ServiceID = opt.ServiceID,
                                        TeamMemberID = dat.TeamMemberID,
                                        StartTimeString = opt.FormattedStartTime,
                                        EndTimeString = opt.FormattedEndTime,
                                        RoomID = dat.RoomID
                                    });
                                }
                            }
                    }

                    TimeSlotSelected?.Invoke(null, selectedSlots);
                };

                pickBtnContainer.Children.Add(pickBtn);
                optionHolder.Children.Add(pickBtnContainer);

                // Group panels are appended below the header in order of booking option index.
                Children.Add(optionHolder);
            }
        }
    }
}
