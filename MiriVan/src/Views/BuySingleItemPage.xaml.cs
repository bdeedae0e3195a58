/*
 * Runs the page for buying a single item, such as a gift card, on top of a BuySingleItemViewModel
 * that the constructor creates and binds. The constructor wires the view model's Purchasing and
 * AddressesRetrieved events to page handlers and applies styling that depends on the account code.
 * OnAppearing starts the view model, entry Completed handlers move focus from one form field to
 * the next, and Purchasing either opens a checkout page or reports a validation failure. A
 * successful purchase also rearranges the navigation stack.
 */
using System;

using MiriVan.Controls;
using MiriVan.ViewModels;
using MiriVan.Views.PopUps;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
using MiriVan.Models;
using static MiriVan.Services.Constants;

namespace MiriVan.Views
{
    public partial class BuySingleItemPage : BasePage
    {
        /// <summary>
        /// Makes the email-change warning appear only once per page instance; it is set after the
        /// first popup and nothing here resets it.
        /// </summary>
        bool UsernameFocused = false;

        /// <summary>
        /// The same instance is the page's BindingContext, so the handlers below read and write the
        /// values the form shows through it.
        /// </summary>
        readonly BuySingleItemViewModel ViewModel;

        /// <summary>
        /// For the GiftCard type, item must be an API_SalonGiftCard when the account-styling branch
        /// runs, because that branch casts it directly and a different type would throw
        /// InvalidCastException.
        /// </summary>
        public BuySingleItemPage(EXAppViewModel appViewModel, MakePaymentType type, object item) : base(new BasePageData()
        {
            BackToRoot = false,
            BasePageViewModel = appViewModel,
            HideBasket = false,
            IsChild = true
        })
        {
            InitializeComponent();

            BindingContext = ViewModel = new BuySingleItemViewModel(appViewModel, type, item);
            // The header is bound to the shared app view model (Base) rather than to the item view
            // model, so it shows app-level data.
            HeaderGrid.BindingContext = ViewModel.Base;



            // These subscriptions are never removed here, so the page's handlers stay attached for
            // as long as the view model raises events.
            ViewModel.Purchasing += (s, e) => Purchasing(e);
            ViewModel.AddressesRetrieved += (s, e) => AddressesRetrieved(e);

            // Login and register pages are pushed with the shared Base view model, so account
            // changes made there are visible to this page through Base.
            LoginBtn.Clicked += async (s, e) =>
            {
                await Navigation.PushAsync(new LoginPage(ViewModel.Base, "", ""));
            };

            RegisterBtn.Clicked += async (s, e) =>
            {
                await Navigation.PushAsync(new RegisterPage(ViewModel.Base, false, ""));
            };

            if (App.AccountCode == "leo001" || App.AccountCode == "tay002" || App.AccountCode == "tri003" || App.AccountCode == "sbr002")
            {
                // Accounts running inside the JALMETRA app skip all of the per-account styling below.
                if ( !App.IsJALMETRAApp)
                {
                    if (App.AccountCode == "leo001")
                    {
                        LoginBtn.BackgroundColor = Color.Transparent;
                        LoginBtn.TextSize = 10;
                        LoginBtn.HeightRequest = 40;
                        LoginBtn.Border = new Border
                        {
                            Thickness = 1,
                            DrawingStyle = BorderDrawingStyle.Inside,
                            Color = AppConstants.GetColors().TextOnPrimary
                        };

                        RegisterBtn.BackgroundColor = Color.Transparent;
                        RegisterBtn.TextSize = 10;
                        RegisterBtn.HeightRequest = 40;
                        RegisterBtn.Border = new Border
                        {
                            Thickness = 1,
                            DrawingStyle = BorderDrawingStyle.Inside,
                            Color = AppConstants.GetColors().TextOnPrimary
                        };

                        PurchaseBtn.BackgroundColor = Color.Transparent;
                        PurchaseBtn.TextSize = 10;
                        PurchaseBtn.HeightRequest = 40;
                        PurchaseBtn.Border = new Border
                        {
                            Thickness = 1,
                            DrawingStyle = BorderDrawingStyle.Inside,
                            Color = AppConstants.GetColors().TextOnPrimary
                        };
                    }

                    // Builds a grid that stacks the gift card image and its face value label in
                    // the same cell, 0,0, with the label's top margin of 30 pushing the text down
                    // over the image.
                    Grid g = new Grid();

                    if (type == MakePaymentType.GiftCard)
                    {
                        // For sbr002 with a non-empty GiftCardImageLink setting, the image comes
                        // from that link; every other case uses the "GIFTCARD_SQ" resource.
                        CachedImage img = new CachedImage
                        {
                            HeightRequest = 150,
                            WidthRequest = 150,
                            Source = App.AccountCode == "sbr002" && !String.IsNullOrEmpty(ViewModel.Base.CoreData.Settings.GiftCardImageLink) ? ViewModel.Base.CoreData.Settings.GiftCardImageLink : "GIFTCARD_SQ",
                            Aspect = Aspect.AspectFit
                        };

                        g.Children.Add(img, 0, 0);

                        API_SalonGiftCard asg = (API_SalonGiftCard)item;

                        Label label = new Label
                        {
                            Text = asg.FormattedFaceValue,
                            Margin = new Thickness(0, 30, 0, 0),
                            VerticalOptions = LayoutOptions.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalTextAlignment = TextAlignment.Center,
                            TextColor = AppConstants.GetColors().TextOnPrimary
                        };
                        g.Children.Add(label, 0, 0);
                    }



                }
            }

            if (App.AccountCode == "buz001" || App.AccountCode.StartsWith("hob"))
            {
                if (type == MakePaymentType.GiftCard)
                {
                    // Builds an image name from the face value: 575 gives "GIFTCARD_SQ575", and
                    // any value other than 385, 575 or 1200 gives "GIFTCARD_SQ0". For buz001 this
                    // branch is skipped and ItemImage is left unchanged.
                    if (App.AccountCode.StartsWith("hob"))
                    {
                        ViewModel.ItemImage = "GIFTCARD_SQ";
                        if (ViewModel.GiftCard.FaceValue == 385)
                        {
                            ViewModel.ItemImage += "385";
                        }
                        else if (ViewModel.GiftCard.FaceValue == 575)
                        {
                            ViewModel.ItemImage += "575";
                        }
                        else if (ViewModel.GiftCard.FaceValue == 1200)
                        {
                            ViewModel.ItemImage += "1200";
                        }
                        else
                        {
                            ViewModel.ItemImage += "0";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Init runs every time the page becomes visible, including on return from the login or
        /// register pages pushed above it.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            ViewModel.Init();
        }



        void EGCUserNameFocused(object sender, FocusEventArgs args)
        {
            if (!UsernameFocused)
            {
                ConfirmPopUp popup = new ConfirmPopUp($"Changing your email address will update your details and you will be able to log in with the new email", $"Ok", $"Cancel");
                // Cancelling behaves as if the email entry were completed, so focus moves on to
                // the recipient name when buying for someone else.
                popup.Cancelled += (s, e) => { EGCUserNameCompleted(null, null); };
                // The push is not awaited, so the flag is set straight away and focusing the entry
                // again while the popup is open does not show a second one.
                _ = PopupNavigation.Instance.PushAsync(popup);

                UsernameFocused = true;
            }
        }


        /// <summary>
        /// The e-gift card chain is email, then recipient name, then recipient email, then message,
        /// and it only advances when the card is for someone else.
        /// </summary>
        void EGCUserNameCompleted(object s, EventArgs e)
        {
            if (ViewModel.ForSomeoneElse)
            {
                EGCToNameEntry.Focus();
            }

        }



        void EGCToNameCompleted(object s, EventArgs e)
        {
            if (ViewModel.ForSomeoneElse)
            {
                ToEmailEntry.Focus();
            }

        }

        void ToEmailCompleted(object s, EventArgs e)
        {
            if (ViewModel.ForSomeoneElse)
            {
                EGCMessageEntry.Focus();
            }
        }

        void EGCMessageCompleted(object s, EventArgs e)
        {
        }

        /// <summary>
        /// The other form chains full name, recipient name, message, first name, last name, address
        /// lines, town, county and then postcode.
        /// </summary>
        void FullNameCompleted(object s, EventArgs e)
        {
            ToNameEntry.Focus();
        }

        void ToNameCompleted(object s, EventArgs e)
        {
            MessageEntry.Focus();
        }

        void MessageCompleted(object s, EventArgs e)
        {
            FirstnameEntry.Focus();
        }

        void UsernameCompleted(object s, EventArgs e)
        {
        }



        void FirstnameCompleted(object s, EventArgs e)
        {
            LastnameEntry.Focus();
        }

        void LastnameCompleted(object s, EventArgs e)
        {
            Address1Entry.Focus();
        }

        void Address1Completed(object s, EventArgs e)
        {
            Address2Entry.Focus();
        }

        void Address2Completed(object s, EventArgs e)
        {
            TownEntry.Focus();
        }

        void TownCompleted(object s, EventArgs e)
        {
            CountyEntry.Focus();
        }

        void CountyCompleted(object s, EventArgs e)
        {
            PostCodeEntry.Focus();
        }

        async void PostCodeCompleted(object s, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the view model's purchase result: success opens a checkout page, and failure
        /// shows the message and focuses the field that failed.
        /// </summary>
        void Purchasing(BuySingleItemActionArgs args)
        {
            if (args.Success)
            {
                if (args.IsStripeExpressPayment)
                {
                    StripeExpressCheckoutPage popup = new StripeExpressCheckoutPage(ViewModel.Base, ViewModel.GetPaymentType(),"");

                    // A successful express checkout returns to the root page; a failure shows the
                    // message and leaves the checkout page open.
                    popup.Completed += async (object sender, BoolPlusString e) =>
                    {
                        if (e.Success)
                        {
                            await Navigation.PopToRootAsync();
                        }
                        else
                        {
                            DisplayMessage(e.Message);
                        }

                    };
                    // The push is not awaited; the outcome arrives later through the Completed
                    // handler above.
                    Navigation.PushAsync(popup);
                }
                else
                {
                    // move to payment for order
                    MakePaymentPage payPage = new MakePaymentPage(ViewModel.Base, MakePaymentType.GiftCard, "");

                    // On success the stack is trimmed and a gift card list is placed under the
                    // payment page. For example, [Root, A, This, Pay] loses This and then A to
                    // become [Root, Pay], then becomes [Root, MyGiftCards, Pay], and PopAsync then
                    // reveals MyGiftCards.
                    payPage.Completed += (s,e) =>
                    {
                        if (e.Success)
                        {   
                            // Always removes the page just below the top, which is the payment
                            // page, until only the root and that top page are left.
                            while (Navigation.NavigationStack.Count > 2)
                            {
                                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                            }

                            Navigation.InsertPageBefore(new MyGiftCardsPage(ViewModel.Base), Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                            Navigation.PopAsync();
                        }
                        else
                        {
                            DisplayMessage(e.Message);
                        }
                    };

                    Navigation.PushAsync(payPage);
                }
            }
            else
            {
                DisplayMessage(args.Message);
                // Address2 and GiftCardToEmail only show the message and move focus nowhere;
                // FieldType values not listed here do the same.
                switch (args.FieldType)
                {
                    case LoginFormFieldType.Firstname:
                        FirstnameEntry.Focus();
                        break;

                    case LoginFormFieldType.Lastname:
                        LastnameEntry.Focus();
                        break;

                    case LoginFormFieldType.Address1:
                        Address1Entry.Focus();
                        break;

                    case LoginFormFieldType.Address2:
                        break;

                    case LoginFormFieldType.Town:
                        TownEntry.Focus();
                        break;

                    case LoginFormFieldType.County:
                        CountyEntry.Focus();
                        break;

                    case LoginFormFieldType.PostCode:
                        PostCodeEntry.Focus();
                        break;

                    case LoginFormFieldType.GiftCardFromName:
                        YourNameEntry.Focus();
                        break;
                    case LoginFormFieldType.GiftCardToName:
                        ToNameEntry.Focus();
                        break;
                    case LoginFormFieldType.EGCUsername:
                        EGCUserNameEntry.Focus();
                        break;
                    case LoginFormFieldType.EGCToEmail:
                        ToNameEntry.Focus();
                        break;
                    case LoginFormFieldType.EGCToName:
                        EGCToNameEntry.Focus();
                        break;
                    case LoginFormFieldType.GiftCardToEmail:
                        break;

                }
            }
        }

        /// <summary>
        /// Lets the user pick one of the retrieved addresses; a null result, meaning nothing was
        /// chosen, leaves the fields as they are.
        /// </summary>
        void AddressesRetrieved(AddressList e)
        {
            SelectAddressPopUp popup = new SelectAddressPopUp(e);
            popup.Completed += (s, ea) =>
            {
                if (ea != null)
                {
                    // Only the two address lines are copied; town, county and postcode keep their
                    // current values.
                    ViewModel.AddressLine1 = ea.Address1;
                    ViewModel.AddressLine2 = ea.Address2;
                }
            };
            _ = PopupNavigation.Instance.PushAsync(popup);
        }

        /// <summary>
        /// A null or empty message shows nothing, so a failure that carries no text gives the user
        /// no popup.
        /// </summary>
        void DisplayMessage(string message = null)
        {
            if (!String.IsNullOrEmpty(message))
            {
                PopupNavigation.Instance.PushAsync(new MiriVan.Views.PopUps.AlertPopup(message, "OK"));
            }
        }
    }
}
