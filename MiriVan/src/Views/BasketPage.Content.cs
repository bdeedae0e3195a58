/*
 * Rebuilds the basket screen's MainGrid from scratch using the view model's basket. It clears the
 * grid, then adds views one at a time, placing each in the row given by the grid's current child
 * count, so later views land below earlier ones. An appointment basket gets a row for each
 * service, then optional subtotal and promotion rows and a total; once a date is chosen it also
 * gets the date, the time range, a booking button, and, for logged-in clients, promo, notes and
 * booking-message cards. A sundries basket gets a counter row for each item and a total. Colours,
 * images and wording vary with App.AccountCode, and each populated branch ends by calling
 * SetBottomStk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using MiriVan.Controls;
using MiriVan.Models;
using MiriVan.Services;

namespace MiriVan.Views
{
    public partial class BasketPage : BasePage
    {
        /// <summary>
        /// Discards all earlier children and row definitions, so it can run again after any basket
        /// change without duplicating views. The basket type chooses the section: appointments,
        /// sundries, or, for one account code, an empty-basket message. Any other case leaves the
        /// grid empty and does not call SetBottomStk.
        /// </summary>
        void DisplayContent()
        {
            // The loading state is switched on before any layout work starts; nothing in this
            // method switches it back off.
            SetLoading(true);

            // The title shows an amount only when all three conditions hold: the basket holds
            // appointments, it is fully set, and its full amount is positive. A full amount of 0,
            // or any sundries basket, gets the plain title.
            if(ViewModel.Base.Basket.Data.Type == Basket_Type.Appointment && ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AllSet && ViewModel.Base.Basket.Data.Appointments.DepositData.FullAmount > 0)
            {
                TitleLbl.Text = $"Your basket ({ViewModel.Base.Basket.Data.Appointments.DepositData.FormattedFullAmount})";
            }
            else
            {
                TitleLbl.Text = $"Your basket";
            }

            // The colour, font and label-size sets are read once into short locals and reused by
            // most views below. A few views further down read them again directly from
            // AppConstants.
            var c = MiriVan.Services.Constants.AppConstants.GetColors();
            var f = MiriVan.Services.Constants.AppConstants.GetFonts();
            var l = MiriVan.Services.Constants.AppConstants.GetLabelFontSizes();

            // Both collections must be cleared because each child's row index comes from the child
            // count. Leftover children or rows from an earlier call would push every new view
            // further down.
            MainGrid.Children.Clear();
            MainGrid.RowDefinitions.Clear();

            // For a multi-site salon, the salon name goes in row 0. Because the grid was just
            // cleared, the later placements at Children.Count start from row 1 and fall below it.
            if(ViewModel.Base.CoreData.HomeSalon.IsMultiSite)
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                MainGrid.Children.Add(new Label
                {
                    Text = ViewModel.Base.CoreData.HomeSalon.Salon.Name,
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                    FontFamily = f.Bold,
                    TextColor = c.TextOnBackground,
                    FontSize = l.Large,
                    Margin = new Thickness(0, 0, 0, 5)
                }, 0, 0);
            }

            // The appointment branch builds, in order: an optional prompt, the service rows, the
            // optional subtotal and promotion rows, the total, and then the date-dependent
            // sections.
            if(ViewModel.Base.Basket.Data.Type == Basket_Type.Appointment)
            {
                // This auto row is added for every appointment basket, but only the NoDate state
                // puts a prompt in it; in other states the auto-height row stays empty.
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // With no date chosen, a centred prompt and a thin divider at 30% alpha come
                // before the first service row.
                if(ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.NoDate)
                {
                    MainGrid.Children.Add(new Label
                    {
                        Text = "Please select a date",
                        VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                        HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                        FontFamily = f.Bold,
                        FontSize = l.Medium,
                        TextColor = c.TextOnBackground
                    }, 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });


                    MainGrid.Children.Add(new BoxView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        HeightRequest = 1,
                        BackgroundColor = c.TextOnBackground.MultiplyAlpha(0.3)
                    }, 0, MainGrid.Children.Count);
                }

                // This running sum covers only the items whose service resolves. For example,
                // shown items priced 20 and 15.5 give 35.5. Later it may be reduced by the
                // automatic discount before the total is shown.
                double subTotalPrice = 0;

                // Items whose service cannot be found are collected here and removed only after
                // the loop. Removing them during the loop would change the collection that the
                // foreach is walking.
                List<Basket_AppoointmentItem> tobeRemoved = new List<Basket_AppoointmentItem>();

                foreach(var item in ViewModel.Base.Basket.Data.Appointments.ApptItems)
                {
                    // A service whose ServiceId is empty counts as not found. Its item gets no
                    // row, adds nothing to the subtotal, and is queued for removal.
                    var service = ViewModel.Base.GetServiceForID(item.ServiceID);
                    if(!string.IsNullOrEmpty(service.ServiceId))
                    {
                        // A team member ID of "0" stands for no particular stylist and maps to
                        // AnyTeamMember; any other ID is looked up.
                        var teamMember = item.TeamMemberID == "0" ? ViewModel.Base.AnyTeamMember :
                            ViewModel.Base.GetTeamMemberForID(item.TeamMemberID);

                        // Each service row is a three-by-two grid. A 40-wide avatar column spans
                        // both rows. A star column holds the service name above the stylist line,
                        // and an auto column holds the price above the remove icon.
                        var rowGrid = new Grid
                        {
                            ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition { Width = 40 },
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = GridLength.Auto }
                        },
                            RowDefinitions = new RowDefinitionCollection
                        {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Star }
                        }
                        };

                        // When there is no stylist photo, a round 40×40 backing goes behind the
                        // placeholder logo; a CornerRadius of 20, half of 40, makes it a circle.
                        // Its colour is chosen per account code: transparent, Button or Primary
                        // for the listed codes, and TextOnBackground for all others.
                        if(teamMember.TeamMemberID == "0" || !teamMember.HasImage)
                        {
                            rowGrid.Children.Add(new PancakeView
                            {
                                HeightRequest = 40,
                                WidthRequest = 40,
                                BackgroundColor = App.AccountCode == "nva001" || App.AccountCode == "mbb001" ? Xamarin.Forms.Color.Transparent :
                                    (App.AccountCode == "tay002" || App.AccountCode == "olo001") ? c.Button :
                                    (
                                        App.AccountCode == "zig001" || App.AccountCode == "ech002" || App.AccountCode == "sal008" || App.AccountCode == "fdh001") ? c.Primary :
                                        c.TextOnBackground,
                                CornerRadius = 20,
                                VerticalOptions = LayoutOptions.StartAndExpand
                            }, 0, 0);
                            // The backing is Children[0] because rowGrid was created empty just
                            // above. Spanning both rows gives it the same cell as the avatar added
                            // next.
                            Grid.SetRowSpan(rowGrid.Children[0], 2);
                        }

                        // The avatar is added after the backing, so it draws on top of it. It
                        // shows the stylist's image or the LOGO_SQ placeholder. The overlay tints
                        // only the placeholder case, and only for a few account codes; otherwise
                        // it is transparent.
                        rowGrid.Children.Add(new Controls.CircleImage
                        {
                            HeightRequest = 40,
                            WidthRequest = 40,
                            Source = teamMember.HasImage ? teamMember.Imageurl : "LOGO_SQ",
                            Aspect = Aspect.AspectFill,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            OverlayColor = (
            (teamMember.TeamMemberID == "0" ||
            !teamMember.HasImage) &&
            (App.AccountCode == "tay002" || App.AccountCode == "olo001")
            ) ? c.Background :
            ((teamMember.TeamMemberID == "0" || !teamMember.HasImage) && App.AccountCode == "dem001") ? c.Button :
            Xamarin.Forms.Color.Transparent
                        }, 0, 0);

                        // The avatar is always the last child at this point, whether or not the
                        // backing was added. Indexing by Count - 1 therefore covers both cases.
                        Grid.SetRowSpan(rowGrid.Children[rowGrid.Children.Count - 1], 2);

                        rowGrid.Children.Add(new Label
                        {
                            Text = service.Service,
                            LineBreakMode = LineBreakMode.WordWrap,
                            FontSize = App.AccountCode == "vgl001" ? l.Medium + 3 : l.Medium,
                            TextColor = c.TextOnBackground
                        }, 1, 0);

                        // The price gets a "From " prefix only when no date is chosen and the
                        // salon setting FromPriceEnabledOnline is on. Otherwise it shows
                        // FormattedPrice alone.
                        rowGrid.Children.Add(new Label
                        {
                            Text = ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.NoDate && ViewModel.Base.CoreData.Settings.FromPriceEnabledOnline ?
                                "From " + item.FormattedPrice : item.FormattedPrice,
                            HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End,
                            Margin = 0,
                            LineBreakMode = LineBreakMode.WordWrap,
                            FontSize = App.AccountCode == "vgl001" ? l.Medium + 3 : l.Medium,
                            FontFamily = App.AccountCode == "vgl001" ? f.Bold : f.Regular,
                            TextColor = c.TextOnBackground
                        }, 2, 0);


                        // A new recognizer is made per row so the handler captures this row's
                        // item and service.
                        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                        tapGestureRecognizer.Tapped += (object s, EventArgs e) =>
                        {
                            // Since C# 5, a foreach variable is fresh on each pass. Each handler
                            // therefore removes the item and service of its own row, not the last
                            // one in the loop.
                            OnRemoveSerTapped(item, service);
                        };

                        // The remove icon sits in column 2, row 1, below the price, and carries
                        // the tap recognizer built above. One account code uses a different image
                        // and another a different tint and margin.
                        rowGrid.Children.Add(new TintedImage
                        {
                            Source = App.AccountCode == "vgl001" ? "close_crc_vgl" : "close_crc",
                            Colour = App.AccountCode == "leo001" ? c.TextOnPrimary :
                                c.TextOnBackground,
                            HeightRequest = 25,
                            WidthRequest = 25,
                            Margin = App.AccountCode == "leo001" ? new Thickness(4, 0, 4, 4) :
                                new Thickness(4),
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            GestureRecognizers = {
                                tapGestureRecognizer }
                        }, 2, 1);

                        // The stylist line shows the team member's first name, except for one
                        // account code, which shows the nickname. For unassigned items, this uses
                        // whatever names AnyTeamMember holds.
                        rowGrid.Children.Add(new Label
                        {
                            Text = $"with {(App.AccountCode == "reg001" ? teamMember.NickName : teamMember.FirstName)}",
                            Margin = new Thickness(10, 0, 0, 0),
                            FontSize = App.AccountCode == "vgl001" ? l.Medium + 3 : l.Medium,
                            FontFamily = f.Italic,
                            TextColor = c.TextOnBackground
                        }, 1, 1);

                        // Each item other than the first gets an inset divider row above its
                        // service row, so no divider sits above the first service.
                        if(item != ViewModel.Base.Basket.Data.Appointments.ApptItems[0])
                        {
                            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                            MainGrid.Children.Add(new BoxView
                            {
                                HorizontalOptions = LayoutOptions.Fill,
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                HeightRequest = 1,
                                BackgroundColor = c.TextOnBackground.MultiplyAlpha(0.3),
                                Margin = new Thickness(5, 0)
                            }, 0, MainGrid.Children.Count);
                        }

                        // The service row takes the next auto row, below any divider added just
                        // before it.
                        MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                        MainGrid.Children.Add(rowGrid, 0, MainGrid.Children.Count);

                        // Only items whose rows are shown reach the subtotal, so the total matches
                        // the visible rows.
                        subTotalPrice += item.Price;
                    }
                    else
                    {
                        tobeRemoved.Add(item);
                    }
                }

                // Each queued item is removed through the basket, after the loop has finished
                // walking ApptItems.
                if(tobeRemoved.Count > 0)
                {
                    foreach(var item in tobeRemoved)
                        ViewModel.Base.Basket.Remove(item);
                }

                // The subtotal and promotion rows appear only when the basket is fully set and the
                // automatic discount is positive. The discount is then subtracted, so the Total
                // shows the net amount. For example, items of 40 and a discount of 5 show Subtotal
                // 40.00, promotion -5.00 and Total 35.00.
                if(ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AllSet && ViewModel.Base.Basket.Data.Appointments.DepositData.AutoDiscount > 0)
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    MainGrid.Children.Add(new BoxView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        HeightRequest = 1,
                        BackgroundColor = c.TextOnBackground.MultiplyAlpha(0.3)
                    }, 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    var discount = ViewModel.Base.Basket.Data.Appointments.DepositData.AutoDiscount;
                    var subTotalRow = new Grid
                    {
                        Margin = new Thickness(0, 7),
                        ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                    };

                    subTotalRow.Children.Add(new Label
                    {
                        Text = $"Subtotal: ",
                        VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                        HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                        FontSize = l.Large,
                        FontFamily = f.Bold,
                        TextColor = c.TextOnBackground
                    }, 0, 0);

                    // Inside this block the state is always AllSet, so the "From " branch of this
                    // condition cannot be taken here. The "F" format writes fixed-point with the
                    // current culture's default number of decimals.
                    subTotalRow.Children.Add(new Label
                    {
                        Text = (ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.NoDate && ViewModel.Base.CoreData.Settings.FromPriceEnabledOnline) ?
                        "From " + MiriVan.Services.Constants.AppConstants.GetCurrency() + subTotalPrice.ToString("F") :
                        MiriVan.Services.Constants.AppConstants.GetCurrency() + subTotalPrice.ToString("F"),
                        VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                        HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End,
                        FontSize = l.Large,
                        FontFamily = f.Bold,
                        TextColor = c.TextOnBackground
                    });

                    MainGrid.Children.Add(subTotalRow, 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    var discountRow = new Grid
                    {
                        Margin = new Thickness(0, 7),
                        ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = GridLength.Auto }
                        }
                    };

                    discountRow.Children.Add(new Label
                    {
                        Text = $"Applied promotion: ",
                        VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                        HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                        FontSize = l.Large,
                        FontFamily = f.Bold,
                        TextColor = c.TextOnBackground
                    }, 0, 0);

                    // The discount is shown as a minus sign, then the currency, then the amount in
                    // "F" format, so a discount of 5 reads as minus currency 5.00 where the
                    // culture uses two decimals.
                    discountRow.Children.Add(new Label
                    {
                        Text = "-" + MiriVan.Services.Constants.AppConstants.GetCurrency() + discount.ToString("F"),
                        VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                        FontSize = l.Large,
                        HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End,
                        FontFamily = f.Bold,
                        TextColor = c.TextOnBackground
                    });
                    MainGrid.Children.Add(discountRow, 0, MainGrid.Children.Count);

                    // From here on, subTotalPrice holds the net amount, which both the Total row
                    // and the points message below use.
                    subTotalPrice -= discount;
                }

                // The total row is built for every appointment basket, whatever its state, and it
                // follows its own divider.
                var totalRow = new Grid
                {
                    Margin = new Thickness(0, 15),
                    ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = GridLength.Auto }
                        }
                };

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                MainGrid.Children.Add(new BoxView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HeightRequest = 1,
                    BackgroundColor = c.TextOnBackground.MultiplyAlpha(0.3)
                }, 0, MainGrid.Children.Count);

                totalRow.Children.Add(new Label
                {
                    Text = $"Total: ",
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                    FontSize = l.Large,
                    FontFamily = f.Bold,
                    TextColor = c.TextOnBackground
                }, 0, 0);

                // Unlike the item prices, this "From " prefix does not check
                // FromPriceEnabledOnline. Any NoDate basket gets it, except for one account code
                // that always shows the plain amount.
                totalRow.Children.Add(new Label
                {
                    Text = (ViewModel.Base.Basket.Data.Appointments.State != Basket_AppointmentState.NoDate || App.AccountCode == "sbr002") ?
                    MiriVan.Services.Constants.AppConstants.GetCurrency() + subTotalPrice.ToString("F") :
                    "From " + MiriVan.Services.Constants.AppConstants.GetCurrency() + subTotalPrice.ToString("F"),
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                    FontSize = l.Large,
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End,
                    FontFamily = f.Bold,
                    TextColor = c.TextOnBackground
                });


                // For account codes starting with "hob", a second row under the total promises
                // points equal to the net total. The "0.##" format drops trailing zeros, so 35.50
                // reads 35.5 and 35.00 reads 35.
                if(App.AccountCode.StartsWith("hob"))
                {
                    totalRow.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    var lbl = new Label
                    {
                        Text = $"Completing the booking will get you {subTotalPrice.ToString("0.##")} points!",
                        VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                        HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                        FontSize = l.Large,
                        FontFamily = f.Italic,
                        TextColor = c.TextOnBackground
                    };

                    // The points message goes into row 1, column 0 of the total row, under the
                    // "Total: " label.
                    totalRow.Children.Add(lbl, 0, 1);
                    Grid.SetColumnSpan(lbl, 1);
                }


                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                MainGrid.Children.Add(totalRow, 0, MainGrid.Children.Count);

                // The date, the time range, the booking button and the logged-in sections appear
                // only in the NoDeposit or AllSet state. A NoDate basket stops at the total.
                if(ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.NoDeposit || ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AllSet)
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    MainGrid.Children.Add(new BoxView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        HeightRequest = 1,
                        BackgroundColor = c.TextOnBackground.MultiplyAlpha(0.3)
                    }, 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    // The "d MMMM yyyy" pattern gives a day without a leading zero, the full month
                    // name in the current culture, and a four-digit year.
                    MainGrid.Children.Add(new Label
                    {
                        Text = ViewModel.Base.Basket.Data.Appointments.SelectedDate.ToString("d MMMM yyyy"),
                        VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                        HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                        FontSize = l.Large,
                        FontFamily = f.Bold,
                        TextColor = c.TextOnBackground,
                        Margin = new Thickness(0, 7, 0, 5)
                    }, 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    // The range runs from the start of the first item in ApptItems to the end of
                    // the last one, so it spans the booking in list order.
                    MainGrid.Children.Add(new Label
                    {
                        Text = ViewModel.Base.Basket.Data.Appointments.ApptItems[0].StartTimeString + " - " +
                            ViewModel.Base.Basket.Data.Appointments.ApptItems.Last().EndTimeString,
                        VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                        HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                        FontSize = l.Large,
                        FontFamily = f.Bold,
                        TextColor = c.TextOnBackground,
                        Margin = new Thickness(0, 5, 0, 10)
                    }, 0, MainGrid.Children.Count);


                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });


                    // The bottom button of the HasDate type comes right after the time range, with
                    // 20 units of margin above and below.
                    var bottomBtn = GetBottomButton(BottomButtonType.HasDate);
                    bottomBtn.Margin = new Thickness(0, 20);
                    MainGrid.Children.Add(bottomBtn, 0, MainGrid.Children.Count);

                    // The promo card and the notes card are added only for a logged-in client;
                    // guests see the booking button as the last view.
                    if(ViewModel.Base.Client.IsLoggedIn)
                    {
                        // Promos
                        if(App.AccountCode != "smh003")
                        {
                            // Every account code except one gets the promo section: a divider
                            // followed by a card holding the entry and the Apply button.
                            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                            MainGrid.Children.Add(new BoxView
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                HeightRequest = 1,
                                BackgroundColor = c.TextOnBackground.MultiplyAlpha(0.3)
                            }, 0, MainGrid.Children.Count);


                            // Entry.Text binds two-way by default, so typed text reaches
                            // ViewModel.Promo, which the Apply handler reads.
                            Entry promo = new Entry
                            {
                                Placeholder = "Promo code",
                                FontSize = l.Medium,
                                FontFamily = f.Regular,
                                TextColor = c.TextOnBackground,
                                BackgroundColor = c.Background,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                BindingContext = ViewModel
                            };

                            // This sets BindingContext again to the same ViewModel the initializer
                            // already set, before the Promo binding is attached.
                            promo.BindingContext = ViewModel;
                            promo.SetBinding(Entry.TextProperty, "Promo");

                            PancakeButton getPromo = new PancakeButton
                            {
                                Text = "Apply",
                                WidthRequest = 75,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                CornerRadius = 5,
                                BackgroundColor = MiriVan.Services.Constants.AppConstants.GetColors().Button,
                                ContentColor = MiriVan.Services.Constants.AppConstants.GetColors().TextOnButton
                            };

                            // For one account code, the Apply button becomes transparent with a
                            // one-unit inside border in TextOnPrimary.
                            if(App.AccountCode == "leo001")
                            {
                                getPromo.BackgroundColor = Xamarin.Forms.Color.Transparent;
                                getPromo.Border = new Border
                                {
                                    Color = c.TextOnPrimary,
                                    DrawingStyle = BorderDrawingStyle.Inside,
                                    Thickness = 1
                                };
                            }


                            // Does nothing if Promo is empty; otherwise it awaits
                            // GetDepositAmount(true). On success, a non-empty message gives a
                            // popup naming the basket's Promocode, and an empty message gives an
                            // invalid-code popup. On failure with a message, DisplayMessage shows
                            // that message and no popup follows. On failure without a message,
                            // nothing is shown.
                            getPromo.Clicked += async (s, e) =>
                            {
                                if(!string.IsNullOrEmpty(ViewModel.Promo))
                                {
                                    var r = await ViewModel.GetDepositAmount(true);
                                    string alertMsg = "";

                                    if(r.Success)
                                    {
                                        if(!string.IsNullOrEmpty(r.Message))
                                        {
                                            alertMsg = $"Promotion {ViewModel.Base.Basket.Data.Appointments.Promocode} has been applied successfully.";
                                        }
                                        else
                                        {
                                            alertMsg = $"Invalid promo code.";
                                        }
                                    }
                                    else if(!string.IsNullOrEmpty(r.Message))
                                    {
                                        await DisplayMessage(r.Message);
                                    }

                                    if(!string.IsNullOrEmpty(alertMsg))
                                    {
                                        // The alert is pushed through the Rg.Plugins.Popup
                                        // navigation service and awaited, with a single Ok button.
                                        PopUps.AlertPopup alertPopup = new PopUps.AlertPopup(alertMsg, "Ok");

                                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance
                                       .PushAsync(alertPopup);
                                    }
                                }
                            };

                            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                            // The promo card is a rounded panel at 10% alpha. It stacks a caption
                            // above a horizontal row, where the entry fills the space and the
                            // 75-wide Apply button sits at the end.
                            MainGrid.Children.Add(new PancakeView
                            {
                                BackgroundColor = c.TextOnBackground.MultiplyAlpha(0.1),
                                CornerRadius = new CornerRadius(5),
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                Padding = new Thickness(15),
                                Content = new StackLayout
                                {
                                    Orientation = Xamarin.Forms.StackOrientation.Vertical,
                                    Spacing = 3,
                                    Children = { new Label
                                {
                                    Text = "Promo code",
                                    FontSize = l.Medium,
                                    TextColor = c.TextOnBackground,
                                    FontFamily = f.Regular
                                },
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Horizontal,
                                                Spacing = 10,
                                                Padding = 0,
                                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                                Children = {
                                                    promo,
                                                    getPromo
                                                }
                                            }
                                }
                                }
                            }, 0, MainGrid.Children.Count);
                        }

                        // Booking notes
                        MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        // Unlike the promo section, the notes section appears for every logged-in
                        // client, whatever the account code.
                        MainGrid.Children.Add(new BoxView
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            HeightRequest = 1,
                            BackgroundColor = c.TextOnBackground.MultiplyAlpha(0.3)
                        }, 0, MainGrid.Children.Count);

                        // Like the promo entry, this binds Text two-way by default, here to
                        // ViewModel.Memo, so notes typed here are held on the view model.
                        Entry memo = new Entry
                        {
                            Placeholder = "Optional",
                            FontFamily = f.Regular,
                            TextColor = c.TextOnBackground,
                            BackgroundColor = c.Background,
                            FontSize = l.Medium,
                            BindingContext = ViewModel
                        };

                        memo.BindingContext = ViewModel;
                        memo.SetBinding(Entry.TextProperty, "Memo");

                        MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        // The notes card uses the same rounded, 10% alpha panel style as the promo
                        // card, with a caption above the memo entry.
                        MainGrid.Children.Add(new PancakeView
                        {
                            BackgroundColor = c.TextOnBackground.MultiplyAlpha(0.1),
                            CornerRadius = new CornerRadius(5),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            Padding = new Thickness(15),
                            Content = new StackLayout
                            {
                                Orientation = Xamarin.Forms.StackOrientation.Vertical,
                                Spacing = 3,
                                Children =
                             {
                                new Label
                                {
                                    Text = "Notes for the salon",
                                    TextColor = c.TextOnBackground,
                                    FontFamily = f.Regular,
                                    FontSize = l.Medium
                                },
                                 memo
                             }
                            }
                        }, 0, MainGrid.Children.Count);


                        // The booking-message card appears only when all three hold: the main page
                        // uses the tiles layout, the formatted salon message is non-empty, and
                        // CoreDataService reports it as new.
                        if(App.mainPageType == App.MainPageType.TILES)
                        {
                            var bookingMessage = CoreDataService.FormatBookingMessage(ViewModel.Base.CoreData.HomeSalon.Salon.OnlineBookingsBookingScreenMessage);
                            var newBookingMessage = CoreDataService.IsNewBookingMessage(bookingMessage);
                            if(newBookingMessage && !string.IsNullOrEmpty(bookingMessage))
                            {
                                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                                MainGrid.Children.Add(new BoxView
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    VerticalOptions = LayoutOptions.StartAndExpand,
                                    HeightRequest = 1,
                                    BackgroundColor = c.TextOnBackground.MultiplyAlpha(0.3)
                                }, 0, MainGrid.Children.Count);

                                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                                // This smaller 15×15 close icon gets the same per-account tint as
                                // the service-row remove icons.
                                var closeImage = new TintedImage
                                {
                                    Source = "close_crc",
                                    Colour = App.AccountCode == "leo001" ? c.TextOnPrimary :
                                        c.TextOnBackground,
                                    HeightRequest = 15,
                                    WidthRequest = 15,
                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                    VerticalOptions = LayoutOptions.StartAndExpand
                                };
                                // The card puts the HTML message in the star column and the close
                                // icon in the auto column, with 20 units of margin below.
                                var messageView = new PancakeView
                                {
                                    Content = new Grid
                                    {
                                        ColumnSpacing = 10,
                                        Margin = 10,
                                        ColumnDefinitions = new ColumnDefinitionCollection
                                        {
                                            new ColumnDefinition { Width = GridLength.Star },
                                            new ColumnDefinition { Width = GridLength.Auto }
                                        },
                                        Children = {
                                                { new ExpandableLabel {
                                                    Text = bookingMessage,
                                                    TextColor = c.TextOnBackground,
                                                    TextFontSize = l.Medium,
                                                    ButtonTextColor = c.Button,
                                                    DefaultButtonTitle =  "Read more",
                                                    ExpandedButtonTitle = "Collapse",
                                                    TextType = TextType.Html
                                                }, 0, 0 },

                                                { closeImage, 1, 0 }
                                            }
                                    },
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    VerticalOptions = LayoutOptions.StartAndExpand,
                                    BackgroundColor = c.TextOnBackground.MultiplyAlpha(0.1),
                                    CornerRadius = new CornerRadius(5),
                                    Padding = 0,
                                    Margin = new Thickness(0, 0, 0, 20)
                                };

                                TapGestureRecognizer btn = new TapGestureRecognizer();
                                // Closing saves the message text through LocalStorageService and
                                // hides the card. Hiding leaves the grid's children and row
                                // indices unchanged, so no other view moves to a different row.
                                btn.Tapped += (s, e) =>
                                {
                                    LocalStorageService.BookingMessage.Save(bookingMessage);
                                    messageView.IsVisible = false;
                                };
                                closeImage.GestureRecognizers.Add(btn);
                                MainGrid.Children.Add(messageView, 0, MainGrid.Children.Count);
                            }
                        }

                    }
                }

                // Appointment content ends here; SetBottomStk runs after every state of an
                // appointment basket.
                SetBottomStk();
            }
            else if(ViewModel.Base.Basket.Data.Type == Basket_Type.Sundries)
            {
                // The sundries branch adds a centred header, whose wording depends on the account
                // code, then one row and one divider per item, then a total.
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                MainGrid.Children.Add(new Label
                {
                    Text = App.AccountCode == "gam002" ? "CAFE 67" : "Refreshments",
                    TextColor = c.TextOnBackground,
                    FontFamily = f.Bold,
                    FontSize = l.Medium,
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center
                }, 0, MainGrid.Children.Count);

                foreach(var sundriesBasketItem in ViewModel.Base.Basket.Data.Sundries.Sundries)
                {
                    // Each item row is a two-column grid. Column 0, with width 0, holds the image,
                    // and column 1 holds the details grid.
                    var r = new Grid()
                    {
                        ColumnSpacing = 0,
                        ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition{ Width = 0 },
                            new ColumnDefinition{ Width = GridLength.Star }
                        }
                    };

                    // The counter starts at the item's quantity; its changes go back to the basket.
                    var sundryCounter = new Counter{
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        Margin = new Thickness( 0, 0, 10, 10 ),
                        Quantity = sundriesBasketItem.Quantity,
                    };
                    // The counter is declared before this lambda, so the handler can pass the
                    // counter itself, the event args and its own item to Counter_QuantityChanged.
                    sundryCounter.QuantityChanged += (s, e) => Counter_QuantityChanged(e, sundryCounter, sundriesBasketItem);


                    r.Children.Add(
                        new Controls.CircleImage
                        {
                            Source = sundriesBasketItem.Image,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            HeightRequest = 50,
                            WidthRequest = 50,
                            Aspect = Aspect.AspectFill,
                            IsCircle = true,
                            Margin = 10
                        }
                    , 0, 0);

                    // The details grid has two auto rows. The first holds the title and the line
                    // total; the second holds the unit price and the quantity counter.
                    r.Children.Add(new Grid
                    {
                        RowSpacing = 10,
                        RowDefinitions = new RowDefinitionCollection
                        {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto }
                        },
                        Children = {
                                            { new Grid
                                                {
                                                    ColumnSpacing = 10,
                                                    ColumnDefinitions = new ColumnDefinitionCollection
                                                    {
                                                        new ColumnDefinition { Width = GridLength.Star },
                                                        new ColumnDefinition { Width = GridLength.Auto }
                                                    },
                                                    Children={
                                                            { new Label
                                                            {
                                                                Text = $"{sundriesBasketItem.Title}",
                                                                Margin = new Thickness(0,10,0,0),
                                                                TextColor = MiriVan.Services.Constants.AppConstants.GetColors().TextOnBackground,
                                                                FontSize = MiriVan.Services.Constants.AppConstants.GetLabelFontSizes().Medium
                                                            }, 0 , 0  },
                                                            { new Label
                                                            {
                                                                Text = sundriesBasketItem.FormattedTotal,
                                                                Margin = new Thickness(0,10,10,0),
                                                                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End,
                                                                TextColor = MiriVan.Services.Constants.AppConstants.GetColors().TextOnBackground,
                                                                FontSize = MiriVan.Services.Constants.AppConstants.GetLabelFontSizes().Medium
                                                            }, 1 , 0  }
                                                        }
                                                }, 0, 0 },



                                            { new Grid
                                                {
                                                     ColumnSpacing = 10,
                                                     ColumnDefinitions = new ColumnDefinitionCollection
                                                    {
                                                        new ColumnDefinition { Width = GridLength.Star },
                                                        new ColumnDefinition { Width = GridLength.Auto }
                                                    },
                                                    Children={
                                                         {
                                                                new Label
                                                                {
                                                                    Text = sundriesBasketItem.FormattedPrice,
                                                                    Margin = new Thickness(0,0,10,10),
                                                                    TextColor = Services.Constants.AppConstants.GetColors().TextOnBackground,
                                                                    FontSize = Services.Constants.AppConstants.GetLabelFontSizes().Small,
                                                                    FontFamily = Services.Constants.AppConstants.GetFonts().Italic,
                                                                   
                                                                }, 0 , 0
                                                          } ,
                                                         {
                                                            sundryCounter, 1, 0 }

                                                }
                                            }, 0 , 1}


                                        }

                    }, 1, 0);

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    MainGrid.Children.Add(r, 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    // A divider follows every item. The one after the last item is 2 high instead
                    // of 1, marking the end of the list before the total.
                    MainGrid.Children.Add(new BoxView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        HeightRequest = sundriesBasketItem == ViewModel.Base.Basket.Data.Sundries.Sundries.Last() ? 2 : 1,
                        BackgroundColor = c.TextOnBackground.MultiplyAlpha(0.5)
                    }, 0, MainGrid.Children.Count);
                }

                // The sundries total row puts an auto-width "Total:" label next to a star column
                // that holds the right-aligned count and amount.
                var totalRow = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = GridLength.Star }
                        },
                    ColumnSpacing = 0
                };

                totalRow.Children.Add(new Label
                {
                    Text = $"Total:",
                    TextColor = c.TextOnBackground,
                    FontSize = l.Medium,
                    FontFamily = f.Bold,
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start
                }, 0, 0);

                // The text joins the basket's formatted item count and formatted total with " - ",
                // both taken from SundriesTotal rather than summed here.
                totalRow.Children.Add(new Label
                {
                    Text = $"{ViewModel.Base.Basket.Data.Sundries.SundriesTotal.FormattedCount} - {ViewModel.Base.Basket.Data.Sundries.SundriesTotal.FormattedTotal}",
                    TextColor = c.TextOnBackground,
                    FontSize = l.Medium,
                    FontFamily = f.Bold,
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End
                }, 1, 0);

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                MainGrid.Children.Add(totalRow, 0, MainGrid.Children.Count);


                SetBottomStk();
            }
            else if(App.AccountCode == "reg001")
            {
                // For this account code, a basket of neither type gets a single star-height row,
                // so the message is centred vertically in the remaining space.
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                MainGrid.Children.Add(new Label
                {
                    Text = $"You haven't booked any services",
                    TextColor = c.TextOnBackground,
                    FontFamily = f.Bold,
                    FontSize = l.Medium,
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center
                }, 0, MainGrid.Children.Count);

                // SetBottomStk also runs for the empty-basket message; the fall-through case with
                // no content does not reach it.
                SetBottomStk();
            }

        }

    }
}
