/*
 * Builds the action area at the bottom of the basket page and wires each button to its handler.
 * SetBottomStk reads the basket type and appointment state, the login status and the deposit data
 * from ViewModel.Base, then clears and refills BottomStk in one pass. It creates every button
 * through GetBottomButton and finishes by calling SetLoading(false), which puts ViewGrid back in
 * place of the spinner. Success runs after a finished booking: it clears the basket, refreshes the
 * client, and shows a popup whose two choices decide where navigation ends up.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using MiriVan.Views.PopUps;
using MiriVan.ViewModels;
using MiriVan.Models;
using MiriVan.Controls;

using System.Threading.Tasks;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;
using System.Linq;

using Rg.Plugins.Popup.Pages;
using MiriVan.Services;

namespace MiriVan.Views
{
    public partial class BasketPage : BasePage
    {
        /// <summary>
        /// Swaps the scroll content between a centred spinner and ViewGrid, and shows or hides the
        /// buttons to match. ViewGrid is only detached, never rebuilt, so whatever it held before
        /// loading is shown again afterwards.
        /// </summary>
        void SetLoading(bool loading)
        {
            if (loading)
            {
                MainScroll.Content = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = {
                        new ActivityIndicator
                        {
                            Color = Services.Constants.AppConstants.GetColors().TextOnBackground, 
                            Scale = 2, 
                            IsEnabled = true, 
                            IsRunning = true,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand
                        }
                    }
                };
                // Hides the buttons while the spinner shows, so none of their handlers can start
                // during loading.
                BottomStk.IsVisible = false;
            } else
            {
                // Reattaches the existing ViewGrid. It must still be a live reference here, or the
                // page comes back empty.
                MainScroll.Content = ViewGrid;
                BottomStk.IsVisible = true;
            }
        }
            
        /// <summary>
        /// Rebuilds the bottom stack from scratch on every call, so it can run again after any
        /// basket change without leaving duplicate buttons. The branches are tried in order and
        /// only the first match adds content. For appointments, the cll001 login check wins over
        /// the date check. For other accounts, a basket with no date shows "select a date" even
        /// when logged out, and the login prompt only appears once a date is chosen. A logged-in
        /// appointment basket that is neither NoDate nor AllSet gets no buttons.
        /// </summary>
        void SetBottomStk()
        {
            BottomStk.Children.Clear();
            BottomStk.IsVisible = true;
            if (ViewModel.Base.Basket.Data.Type == Basket_Type.Appointment)
            {
                // For account code cll001, a logged-out user is asked to log in or register before
                // any date or payment buttons appear.
                if (App.AccountCode == "cll001" && !ViewModel.Base.Client.IsLoggedIn)
                {
                    BottomStk.Children.Add(new Label
                    {
                        Text = "To continue please",
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Services.Constants.AppConstants.GetColors().TextOnBackground,
                        FontFamily = Services.Constants.AppConstants.GetFonts().Regular,
                        FontSize = Services.Constants.AppConstants.GetLabelFontSizes().Medium
                    });
                    BottomStk.Children.Add(GetBottomButton(BottomButtonType.LogIn));
                    BottomStk.Children.Add(new Label
                    {
                        Text = "or",
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Services.Constants.AppConstants.GetColors().TextOnBackground,
                        FontFamily = Services.Constants.AppConstants.GetFonts().Regular,
                        FontSize = Services.Constants.AppConstants.GetLabelFontSizes().Medium
                    });
                    BottomStk.Children.Add(GetBottomButton(BottomButtonType.Register));
                }
                else if (ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.NoDate)
                {
                    //set services.
                    var servList = new List<APIService>();
                    // Collects upgrade services offered by the booked items. Each one is shown
                    // once and only if it is not already booked. Example: two items both list
                    // upgrade ID X and no item has ServiceID X, so X is added once. If some item
                    // already has ServiceID X, X is skipped.
                    foreach (var appt in ViewModel.Base.Basket.Data.Appointments.ApptItems)
                    {
                        if (appt.UpgradeServiceIDs != null && appt.UpgradeServiceIDs.Count > 0)
                        {
                            foreach (string id in appt.UpgradeServiceIDs)
                            {
                                APIService tempServ = ViewModel.Base.GetServiceForID(id);
                                // A service whose Service name is empty is skipped. A blank name
                                // would give a button reading "add  from ...".
                                if (!string.IsNullOrEmpty(tempServ.Service))
                                {
                                    bool alreadyAdded = false;
                                    foreach (APIService alreadyExist in servList)
                                    {
                                        // The check uses the == operator on APIService, so whether
                                        // two lookups of the same ID count as duplicates depends
                                        // on how that type compares.
                                        if (alreadyExist == tempServ)
                                        {
                                            alreadyAdded = true;
                                            break;
                                        }
                                    }
                                    if (!alreadyAdded)
                                    {
                                        bool alreadyBooked = false;
                                        // Compares against every booked item, not just the one
                                        // offering the upgrade, so an upgrade booked elsewhere in
                                        // the basket is not offered again.
                                        foreach (var item in ViewModel.Base.Basket.Data.Appointments.ApptItems)
                                        {
                                            if (item.ServiceID == tempServ.ServiceId)
                                            {
                                                alreadyBooked = true;
                                                break;
                                            }
                                        }
                                        if (!alreadyBooked)
                                        {
                                            servList.Add(tempServ);
                                        }
                                    }
                                }

                            }
                        }
                    }
                    // The upgrade group and its divider are added only when at least one upgrade
                    // survives the filtering. Otherwise the date button stands alone.
                    if (servList.Count > 0)
                    {
                        StackLayout upgradeStk = new StackLayout
                        {
                            Margin = new Thickness(0, 20, 0, 0),
                            Orientation = StackOrientation.Vertical,
                            Spacing = 10
                        };
                        foreach (APIService ser in servList)
                        {
                            PancakeButton temp = GetBottomButton(BottomButtonType.Upgrade);
                            // -1 clears the height request so the button sizes to its text, which
                            // may wrap for long service names.
                            temp.HeightRequest = -1;
                            // Example: a service "Gloss" priced 12.5 reads "add Gloss from "
                            // followed by the currency symbol and "12.50", since the "F" format
                            // gives two decimals.
                            temp.Text = $"add {ser.Service} from {Services.Constants.AppConstants.GetCurrency()}{ser.Price.ToString("F")}";
                            // Stores the service ID on the button itself, so it travels with the
                            // sender passed to Upgrade_Clicked. All upgrade buttons share that one
                            // handler.
                            temp.AutomationId = ser.ServiceId;
                            upgradeStk.Children.Add(temp);

                        }
                        BottomStk.Children.Add(upgradeStk);
                        BottomStk.Children.Add(new BoxView
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            HeightRequest = 1,
                            BackgroundColor = Services.Constants.AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.3)
                        });
                    }

                    // The date button always comes after any upgrades, so it stays last in the
                    // stack.
                    BottomStk.Children.Add(GetBottomButton(BottomButtonType.NoDate));
                }

                else if (ViewModel.Base.Client.IsLoggedIn == false)
                {
                    BottomStk.Children.Add(new Label
                    {
                        Text = "To continue please",
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Services.Constants.AppConstants.GetColors().TextOnBackground,
                        FontFamily = Services.Constants.AppConstants.GetFonts().Regular,
                        FontSize = Services.Constants.AppConstants.GetLabelFontSizes().Medium
                    });
                    BottomStk.Children.Add(GetBottomButton(BottomButtonType.LogIn));
                    BottomStk.Children.Add(new Label 
                    { 
                        Text = "or", 
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Services.Constants.AppConstants.GetColors().TextOnBackground,
                        FontFamily = Services.Constants.AppConstants.GetFonts().Regular,
                        FontSize = Services.Constants.AppConstants.GetLabelFontSizes().Medium
                    });
                    BottomStk.Children.Add(GetBottomButton(BottomButtonType.Register));
                }
                else if (ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AllSet)
                {

                    // The setup flow takes precedence: it shows only the card-capture button, and
                    // rescheduling and payment options are not offered.
                    if (ViewModel.Base.Basket.Data.Appointments.DepositData.IsSetupFlow)
                    {
                        BottomStk.Children.Add(GetBottomButton(BottomButtonType.CardCapture));

                    }
                    //if it is a reschedule, add "Reschedule" button
                    else if (!string.IsNullOrEmpty(ViewModel.Base.Basket.Data.Appointments.RescheduleID))
                    {
                        BottomStk.Children.Add(GetBottomButton(BottomButtonType.Reschedule));
                    }
                    else
                    {
                        // Payment buttons depend on DepositAmount and FullAmount. Deposit 10 and
                        // full 50 shows pay deposit, a divider, then pay in full. Deposit 50 and
                        // full 50 shows only pay in full. Deposit 0 and full 50 shows complete
                        // booking, a divider, then pay in full. Deposit 0 and full 0 shows only
                        // complete booking.
                        if (ViewModel.Base.Basket.Data.Appointments.DepositData.DepositAmount == 0)
                        {
                            BottomStk.Children.Add(GetBottomButton(BottomButtonType.Complete));
                        }

                        else if (ViewModel.Base.Basket.Data.Appointments.DepositData.FullAmount != ViewModel.Base.Basket.Data.Appointments.DepositData.DepositAmount)
                        {
                            var depbtn = GetBottomButton(BottomButtonType.PayDeposit);
                            // The deposit button gets its amount here, because GetBottomButton
                            // leaves PayDeposit without text.
                            depbtn.Text = $"Pay deposit {ViewModel.Base.Basket.Data.Appointments.DepositData.FormattedDeposit}";
                            BottomStk.Children.Add(depbtn);
                        }

                        if (ViewModel.Base.Basket.Data.Appointments.DepositData.FullAmount > 0)
                        {
                            // A divider is added only if something is already above it, so the
                            // stack never starts with a separator line.
                            if (BottomStk.Children.Count > 0)
                            {
                                BottomStk.Children.Add(new BoxView
                                {
                                    HeightRequest = 1,
                                    BackgroundColor = Services.Constants.AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.2),
                                    HorizontalOptions = LayoutOptions.FillAndExpand
                                });
                            }


                            var btnFull = GetBottomButton(BottomButtonType.PayFull);
                            btnFull.Text = $"Pay in full {ViewModel.Base.Basket.Data.Appointments.DepositData.FormattedFullAmount}";
                            BottomStk.Children.Add(btnFull);
                        }

                        // The BottomButtonType.Klarna button needs four things: salon payments
                        // enabled, that option enabled for the salon, the basket flag set, and a
                        // full amount strictly above 30. A full amount of exactly 30 hides it.
                        if (
                            ViewModel.Base.CoreData.HomeSalon.Salon.EnablePayment &&
                            ViewModel.Base.CoreData.HomeSalon.Salon.KlarnaPayments && 
                            ViewModel.Base.Basket.Data.Appointments.DepositData.ShowKlarnaButton && 
                            ViewModel.Base.Basket.Data.Appointments.DepositData.FullAmount > 30
                            )
                        {
                            if (BottomStk.Children.Count > 0)
                            {
                                BottomStk.Children.Add(new BoxView
                                {
                                    HeightRequest = 1,
                                    BackgroundColor = Services.Constants.AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.2),
                                    HorizontalOptions = LayoutOptions.FillAndExpand
                                });
                            }
                            var btnKlarna = GetBottomButton(BottomButtonType.Klarna);
                            // This button shows only the KLARNABTN image. The text is cleared and
                            // the spacing set to zero so no empty label pushes the image off
                            // centre.
                            btnKlarna.Text = "";
                            btnKlarna.ImgSource = "KLARNABTN";
                            btnKlarna.ImageSize = 150;
                            btnKlarna.Spacing = 0;
                            // The cast fails at runtime if the KlarnaColor resource is missing
                            // from the application resources or is not a Color.
                            btnKlarna.BackgroundColor = (Color)Application.Current.Resources["KlarnaColor"];
                            BottomStk.Children.Add(btnKlarna);
                        }
                    }
                }
            }
            else if (ViewModel.Base.Basket.Data.Type == Basket_Type.Sundries)
            {
                // Sundries baskets use the same login-or-register prompt as appointments, but
                // without the account-code condition.
                if (!ViewModel.Base.Client.IsLoggedIn)
                {
                    BottomStk.Children.Add(new Label
                    {
                        Text = "To continue please",
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Services.Constants.AppConstants.GetColors().TextOnBackground,
                        FontFamily = Services.Constants.AppConstants.GetFonts().Regular,
                        FontSize = Services.Constants.AppConstants.GetLabelFontSizes().Medium
                    });
                    BottomStk.Children.Add(GetBottomButton(BottomButtonType.LogIn));
                    BottomStk.Children.Add(new Label
                    {
                        Text = "or",
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Services.Constants.AppConstants.GetColors().TextOnBackground,
                        FontFamily = Services.Constants.AppConstants.GetFonts().Regular,
                        FontSize = Services.Constants.AppConstants.GetLabelFontSizes().Medium
                    });
                    BottomStk.Children.Add(GetBottomButton(BottomButtonType.Register));
                }
                else
                {
                    // A positive total leads to payment. A total of zero or less places the order
                    // directly with no payment step.
                    if (ViewModel.Base.Basket.Data.Sundries.SundriesTotal.Total > 0)
                    {
                        var btnPay = GetBottomButton(BottomButtonType.PaySundries);
                        btnPay.Text = $"Pay {ViewModel.Base.Basket.Data.Sundries.SundriesTotal.FormattedTotal}";
                        BottomStk.Children.Add(btnPay);
                    }
                    else
                    {
                        var btnOrder = GetBottomButton(BottomButtonType.OrderSundries);
                        btnOrder.Text = "Place order";
                        BottomStk.Children.Add(btnOrder);
                    }
                }
            }
            else if (App.AccountCode == "reg001")
            {
                BottomStk.Children.Add(GetBottomButton(BottomButtonType.BookNow));
            }

            // SetLoading(false) below sets visibility again and restores ViewGrid, so the page
            // leaves its loading state whichever branch ran.
            BottomStk.IsVisible = true;
            SetLoading(false);
        }


        /// <summary>
        /// Returns a fresh button with shared styling and a click handler chosen by type. Each call
        /// makes a new instance, so SetBottomStk can add several of the same type, as it does for
        /// upgrades. PayDeposit, PayFull, Klarna, Upgrade and PaySundries get no text here, and
        /// callers must set it.
        /// </summary>
        PancakeButton GetBottomButton(BottomButtonType type)
        {
            var button = new PancakeButton
            {
                Padding = new Thickness(12),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                ContentColor = Services.Constants.AppConstants.GetColors().TextOnButton,
                BackgroundColor = Services.Constants.AppConstants.GetColors().Button,
                CornerRadius = new CornerRadius(5),
                ShadowType = PancakeButton.PanckakeButtonShadowType.None,
                IsBGButton = false,
                Margin = 0
            };
            // Account leo001 gets outlined buttons: transparent fill with a one-unit inside border
            // in the TextOnPrimary colour.
            if (App.AccountCode == "leo001")
            {
                // Runs on every size change. Any height request above 36 is set to 40, so a caller
                // that sets a larger request ends up with 40. A request of -1, as upgrade buttons
                // use, stays untouched.
                button.SizeChanged += (sender, args) =>
                {
                    if (button.HeightRequest > 36)
                    {
                        button.HeightRequest = 40; 
                    }
                };
                button.BackgroundColor = Color.Transparent;
                button.Border = new Xamarin.Forms.PancakeView.Border { Color = Services.Constants.AppConstants.GetColors().TextOnPrimary, DrawingStyle = Xamarin.Forms.PancakeView.BorderDrawingStyle.Inside, Thickness = 1 };
            }
            switch (type)
            {
                case BottomButtonType.NoDate:
                    button.Text = "select a date";
                    button.Clicked += (sender, args) =>
                    {
                        ChooseTimeSlot();
                    };
                    break;
                // Nothing in SetBottomStk asks for HasDate. It is reachable only through other
                // callers of this method.
                case BottomButtonType.HasDate:
                    button.Text = "change date";
                    button.Clicked += (sender, args) =>
                    {
                        ChangeAppointmentTime(sender, args);
                    };
                    break;
                case BottomButtonType.BookNow:
                    button.Text = "book now";
                    button.Clicked += (sender, args) =>
                    {
                        BookNow();
                    };
                    break;
                case BottomButtonType.LogIn:
                    button.Text = "log in";
                    button.Clicked += async (sender, args) =>
                    {
                        LogIn();
                    };
                    break;
                case BottomButtonType.Register:
                    button.Text = "register";
                    button.Clicked += async (sender, args) =>
                    {
                        Register();
                    };
                    break;
                // Complete and Reschedule share Handle_Clicked and differ only in their label, so
                // that handler must tell the two apart from the basket state, not from the button.
                case BottomButtonType.Complete:
                    button.Text = "complete booking";
                    button.Clicked += async (sender, args) =>
                    {
                        Handle_Clicked(sender, args);
                    };
                    break;
                case BottomButtonType.Reschedule:
                    button.Text = "reschedule booking";
                    button.Clicked += async (sender, args) =>
                    {
                        Handle_Clicked(sender, args);
                    }; 
                    break;
                case BottomButtonType.PayDeposit:
                    button.Clicked += async (sender, args) =>
                    {
                        Handle_Clicked_1(sender, args);
                    };
                    break;
                case BottomButtonType.CardCapture:
                    button.Text = "reserve by card";
                    button.Clicked += async (sender, args) =>
                    {
                        Handle_Clicked_2(sender, args);
                    };
                    break;
                case BottomButtonType.PayFull:
                    button.Clicked += async (sender, args) =>
                    {
                        ProceedButtonClicked(sender, args);
                    };
                    break;
                case BottomButtonType.Klarna:
                    // klarna
                    button.Clicked += async (sender, args) =>
                    {
                        Klarna_Button_Clicked(sender, args);
                    };
                    break;
                case BottomButtonType.Upgrade:
                    // This compares against the exact string "reg", not "reg001", so upgrade
                    // buttons use the Primary colour only for an account code equal to "reg".
                    if (App.AccountCode == "reg")
                    {
                        button.BackgroundColor = Services.Constants.AppConstants.GetColors().Primary;
                    }
                    // The handler receives the button as sender, and the button's AutomationId
                    // carries the upgrade's service ID.
                    button.Clicked += async (sender, args) =>
                    {
                        Upgrade_Clicked(sender, args);
                    };
                    break;
                case BottomButtonType.PaySundries:
                    button.Clicked += async (sender, args) =>
                    {
                        SundriesProceedButtonClicked(sender, args);
                    };
                    break;
                case BottomButtonType.OrderSundries:
                    button.Clicked += async (sender, args) =>
                    {
                        OrderSundries();
                    };
                    break;
                // Any type without a case gets a labelled button with no click handler, so tapping
                // it does nothing.
                default:
                    button.Text = "default";
                    break;
            }
            return button;
        }

        /// <summary>
        /// Shows the closing popup after a booking and sets up where each choice navigates. The
        /// basket is reset and the client refreshed before the popup appears, so both are done
        /// whichever option the user picks.
        /// </summary>
        private async Task Success ( string msg = "") {
            // An empty or null message is replaced by a default chosen by account code. Appending
            // to an empty string here has the same effect as assigning it.
            if (string.IsNullOrEmpty(msg))
            {
                msg += App.AccountCode == "hab002" ? "Thank you for visiting ELM & STONE, we hope you had a great experience! Please leave a review!" :"Thank you for your booking!" ;

            }
            // For account hab002 the confirm choice is a review prompt. For all other accounts it
            // leads to the bookings list. The cancel text is "Ok" in both cases.
            ConfirmPopUp popup = new ConfirmPopUp(msg, App.AccountCode == "hab002" ? "Leave a review" : "Go to my bookings", "Ok");
            popup.Confirmed += async (object sender, EventArgs e) =>
            {
                if (App.AccountCode == "hab002")
                {
                    // Returns to the root page first, so the app is on its home screen when the
                    // user comes back from the external review page.
                    await Navigation.PopToRootAsync();

                    string link = "";
                    // The review address depends on whether the home salon's name contains the
                    // given word, compared in lower case. A null salon name would throw here.
                    if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("esher"))
                    {
                        link = "https://reviews.example/elm-and-stone-esher";
                    }
                    else
                    {
                        link = "https://reviews.example/elm-and-stone";
                    }

                    await Launcher.OpenAsync(link);
                }
                else
                {
                    // pop all he pages
                    while (Navigation.NavigationStack.Count > 2)
                    {
                        // Removes the page just below the current one until only the root and the
                        // current page remain. Example: [Root, Services, Basket] becomes [Root,
                        // Basket].
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                    }

                    // Puts the bookings page between the root and the current page, then pops the
                    // current one. Continuing the example, [Root, Basket] becomes [Root,
                    // MyBookings, Basket], then [Root, MyBookings], so back navigation from the
                    // bookings list goes to the root.
                    Navigation.InsertPageBefore(new MyBookingsPage(ViewModel.Base), Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                    await Navigation.PopAsync();
                }

            };
            popup.Cancelled += async (object sender, EventArgs e) =>
            {
                // Choosing "Ok" skips the bookings page and returns straight to the root.
                await Navigation.PopToRootAsync();
            };
            // The basket is cleared to type NONE before the popup is shown, so a later
            // SetBottomStk on this page would take the no-basket branch.
            ViewModel.Base.Basket.Data.ResetBasketData(Basket_Type.NONE);
            // Awaited before the popup is pushed, so the client data is refreshed by the time the
            // user can choose to view their bookings.
            await ViewModel.Base.SetClient();
            await PopupNavigation.Instance.PushAsync(popup);
        }
    
        
    }
}
