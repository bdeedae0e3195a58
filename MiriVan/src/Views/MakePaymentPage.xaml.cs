/*
 * Builds a payment screen that lets the user pay with a saved card or with a newly entered card,
 * optionally saving the new one, and reports the outcome to whoever pushed the page. The view
 * model's SavedCardsChanged event triggers DisplayData, which rebuilds the whole form from
 * ViewModel.SavedCards and ViewModel.Card. Each pay action goes through MakePaymentClicked. That
 * method shows the loading grid, asks the view model to pay, and then pops the page via Complete,
 * shows an alert, or opens a web view popup. Complete pops the page before raising Completed, so
 * listeners run after navigation back.
 */
using MiriVan.Controls;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using MiriVan.ViewModels;
using MiriVan.Views.PopUps;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MakePaymentPage : BasePage
    {
        MakePaymentViewModel ViewModel;
        /// <summary>
        /// Raised once by Complete with the result. Success is false with the view model's message
        /// when a failed payment asks to navigate back, and true on a plain success.
        /// </summary>
        public EventHandler<BoolPlusString> Completed;

        public MakePaymentPage(EXAppViewModel basePageViewModel, MakePaymentType type, string bookingID = "")
            : base(new BasePageData { BasePageViewModel = basePageViewModel, IsChild = true, HideBasket = true, BackToRoot = false })
        {
            InitializeComponent();

            // The page's BindingContext is the view model, so the save-card checkbox created later
            // resolves its "SaveCard" binding against it by inheritance.
            BindingContext = ViewModel = new MakePaymentViewModel(basePageViewModel, type, bookingID);
            HeaderGrid.BindingContext = ViewModel.Base;

            ViewModel.SavedCardsChanged += (s, e) =>
            {
                DisplayData();
            };


            // Shows InnerGrid straight away, although it stays empty until SavedCardsChanged first
            // fires and DisplayData fills it.
            SetLoading(false);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Loading of saved cards is left to the view model, whose SavedCardsChanged event then
            // rebuilds the form.
            await ViewModel.OnAppearing();
        }

        void DisplayData()
        {
            // Clearing the children makes each rebuild start again at row 0.
            InnerGrid.Children.Clear();

            CreditCardView creditCardView = new CreditCardView { BindingContext = ViewModel.Card };
            creditCardView.SetBinding(CreditCardView.CardNoProperty, "CardNo");
            creditCardView.SetBinding(CreditCardView.ExpProperty, "Exp");
            creditCardView.SetBinding(CreditCardView.CvcProperty, "Cvc");


            // Each control goes into the row numbered by the current child count, so rows follow
            // insertion order. With two saved cards: buttons in rows 0 and 1, the "or pay" label
            // in 2, the card entry in 3, the save option in 4 and the pay button in 5.
            if (ViewModel.SavedCards.Count > 0)
            {
                for (int i = 0; i < ViewModel.SavedCards.Count; i++)
                {
                    // Declared inside the loop, so each button's handler captures its own card
                    // rather than the last one.
                    var savedCard = ViewModel.SavedCards[i];

                    PancakeButton savedCardButton = new PancakeButton
                    {
                        BackgroundColor = AppConstants.GetColors().Button,
                        Text = $"Pay with saved card {i + 1}" + Environment.NewLine + Environment.NewLine + $"xxxx - xxxx - xxxx - {savedCard.Last4}" + Environment.NewLine + $"Expires: {savedCard.ExpirationMonth}/{savedCard.ExpirationYear}",
                        ContentColor = AppConstants.GetColors().TextOnButton,
                        CornerRadius = 5,
                        Padding = 7
                    };

                    savedCardButton.Clicked += async (s, e) =>
                    {
                        // Saved-card payments pass the card's CardID, whereas the new-card path
                        // passes an empty string.
                        await MakePaymentClicked(savedCard.CardID);
                    };

                    InnerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    InnerGrid.Children.Add(savedCardButton, 0, InnerGrid.Children.Count);

                }

                InnerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                InnerGrid.Children.Add(new Label { Text = "or pay with a new card:", HorizontalTextAlignment = TextAlignment.Center, TextColor = AppConstants.GetColors().TextOnBackground }, 0, InnerGrid.Children.Count);
            }

            InnerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            InnerGrid.Children.Add(creditCardView, 0, InnerGrid.Children.Count);

            var saveCardCheckBox = new CheckBox { Color = AppConstants.GetColors().TextOnBackground };
            // IsChecked binds two-way by default, so setting it in the handlers below also updates
            // ViewModel.SaveCard, which the tap handler reads.
            saveCardCheckBox.SetBinding(CheckBox.IsCheckedProperty, "SaveCard");


            if (ViewModel.SavedCards.Count > 0)
            {
                // Only when saved cards exist, touching the new-card entry unticks the save
                // option.
                creditCardView.Touched += (s, e) =>
                {
                    saveCardCheckBox.IsChecked = false;
                };
            }

            var saveCreditCardLayout = new Grid { Padding = 0, Margin = 0, HorizontalOptions = LayoutOptions.Center, ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Auto } } };

            saveCreditCardLayout.Children.Add(saveCardCheckBox, 0, 0);
            saveCreditCardLayout.Children.Add(new Label { Text = "Save your card for a" + Environment.NewLine + "Touchless experience", VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Start, TextColor = AppConstants.GetColors().TextOnBackground }, 1, 0);

            var saveCreditCardTapGesture = new TapGestureRecognizer();
            // Tapping the save option while it is off asks for confirmation first, and the answer
            // decides the tick. Tapping it while it is on simply unticks it.
            saveCreditCardTapGesture.Tapped += (s, e) =>
            {
                if (!ViewModel.SaveCard)
                {
                    var addCardConfirm = new ConfirmPopUp("Are you ready for the future?" + Environment.NewLine + Environment.NewLine + "Touchless experience is just a few clicks away!" + Environment.NewLine + Environment.NewLine + "No queues, no stress. Lets your team member know that you have arrived. Self-pay at the end of your service, or simply leave and your bill will be paid automatically.", "Enable", "Maybe later");
                    addCardConfirm.Confirmed += (sender, args) =>
                    {
                        saveCardCheckBox.IsChecked = true;

                    };
                    addCardConfirm.Cancelled += (sender, args) =>
                    {
                        saveCardCheckBox.IsChecked = false;

                    };
                    PopupNavigation.Instance.PushAsync(addCardConfirm, true);
                }
                else
                {
                    saveCardCheckBox.IsChecked = false;
                }

            };
            var saveCreditCardTapGestueOverlayBox = new BoxView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.Transparent, GestureRecognizers = { saveCreditCardTapGesture } };

            // Added last and spanning both columns, so the transparent box sits above the checkbox
            // and label and takes every tap on the row.
            saveCreditCardLayout.Children.Add(saveCreditCardTapGestueOverlayBox, 0, 0);
            Grid.SetColumnSpan(saveCreditCardTapGestueOverlayBox, 2);

            InnerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            InnerGrid.Children.Add(saveCreditCardLayout, 0, InnerGrid.Children.Count);

            PancakeButton donateButton = new PancakeButton
            {
                Text = "make payment",
                Padding = new Thickness(7),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                ContentColor = AppConstants.GetColors().TextOnButton,
                BackgroundColor = AppConstants.GetColors().Button,
                CornerRadius = 5,
                ShadowType = PancakeButton.PanckakeButtonShadowType.None,
                IsBGButton = false,
                Margin = 0
            };
            donateButton.Clicked += async (s, e) =>
            {
                // When saving is off, the user is prompted once more. Either answer sets the
                // checkbox and then pays with the new card, so payment proceeds whether or not
                // they opt in.
                if (!saveCardCheckBox.IsChecked)
                {
                    var addCardConfirm = new ConfirmPopUp("Are you ready for the future?" + Environment.NewLine + Environment.NewLine + "Touchless experience is just a few clicks away!" + Environment.NewLine + Environment.NewLine + "No queues, no stress. Lets your team member know that you have arrived. Self-pay at the end of your service, or simply leave and your bill will be paid automatically.", "Enable", "Maybe later");
                    addCardConfirm.Confirmed += async (sender, args) =>
                    {
                        saveCardCheckBox.IsChecked = true;
                        await MakePaymentClicked("");
                    };
                    addCardConfirm.Cancelled += async (sender, args) =>
                    {
                        saveCardCheckBox.IsChecked = false;
                        await MakePaymentClicked("");

                    };
                    await PopupNavigation.Instance.PushAsync(addCardConfirm, true);
                }
                else
                {
                    await MakePaymentClicked("");
                }
            };



            InnerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            InnerGrid.Children.Add(donateButton, 0, InnerGrid.Children.Count);

            InnerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            SetLoading(false);
        }

        async Task MakePaymentClicked(string cardID)
        {
            // Hides the form while the request and the fixed pause that follows are in progress.
            SetLoading(true);

            MakePaymentViewModel.MakePaymentResponse paymentSuccess = await ViewModel.MakePayment(cardID);

            // Adds a fixed two-second wait after the view model returns, before any result is
            // shown.
            await Task.Delay(2000);

            if (!paymentSuccess.Success)
            {
                // NavigateBack from the view model decides whether a failure ends the page or just
                // shows an alert and keeps the form available again.
                if (paymentSuccess.NavigateBack)
                {
                    await Complete(new BoolPlusString { Success = false, Message = paymentSuccess.Message });
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new AlertPopup(paymentSuccess.Message));
                }

                SetLoading(false);
            }
            else
            {
                // On success, a non-empty Message is passed to a web view popup titled for 3D
                // authentication. In that branch the loading grid stays visible and Completed is
                // not raised here.
                if (!string.IsNullOrEmpty(paymentSuccess.Message))
                {
                    var popup1 = new Views.PopUps.WebViewPopUp(paymentSuccess.Message, "3D AUTHENTICATION", "payments-example://stripe-redirect");
                    await PopupNavigation.Instance.PushAsync(popup1);
                }
                else
                {
                    await Complete(new BoolPlusString { Success = true });
                }



            }
        }

        async Task Complete(BoolPlusString success)
        {
            // Popping first means Completed handlers run once this page has left the navigation
            // stack.
            await Navigation.PopAsync();
            Completed?.Invoke(this, success);
        }

        void SetLoading(bool loading)
        {
            // LoadingGrid and InnerGrid are always toggled together, so exactly one of them is
            // visible.
            if (loading)
            {
                LoadingGrid.IsVisible = true;
                InnerGrid.IsVisible = false;
            }
            else
            {
                InnerGrid.IsVisible = true;
                LoadingGrid.IsVisible = false;
            }
        }
    }
}
