using System;
using System.Threading.Tasks;
using MiriVan.Models;
using MiriVan.Services;
using MiriVan.ViewModels;
using MiriVan.Views.PopUps;
using Plugin.LocalNotification;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StripeExpressCheckoutPage : BasePage
    {
        /// <summary>
        /// Makes ViewModel.OnAppearing run only on the first appearance, not again when the page
        /// reappears after a popup closes.
        /// </summary>
        bool FirstLaunch = true;
		/// <summary>
		/// Last applied state. SetState ignores arguments that repeat it, so a repeated event
		/// neither redoes the UI nor pushes a second error popup.
		/// </summary>
		PageStateType State;
        SECheckoutViewModel ViewModel;
		/// <summary>
		/// Raised with a null sender once the end-of-flow URL has been processed.
		/// </summary>
		public EventHandler<BoolPlusString> Completed;

        public StripeExpressCheckoutPage(EXAppViewModel basePageViewModel, MakePaymentType type, string savedUrl = "") : base(new BasePageData() { BasePageViewModel = basePageViewModel, IsChild = true, BackToRoot = false, HideBasket = false })
        {
            InitializeComponent();

            ViewModel = new SECheckoutViewModel(basePageViewModel, type, savedUrl);
            BindingContext = ViewModel;

            HeaderGrid.BindingContext = ViewModel.Base;

            ViewModel.WebviewSourceGenerated += (s, e) =>
            {
                ContentWebView.Source = e;
            };

            ViewModel.StateChanged += (s, e) =>
            {
                SetState(null, e);
            };

            // The navigation is not cancelled here; the handler only watches each URL for the end
            // of the flow.
            ContentWebView.Navigating += async (s, e) =>
            {
                await ContentWebViewNavigating(s, e.Url);
            };

			// Shows the loading indicator until the view model reports another state.
			SetState(null, new ServicesPageStateChangedArgs() { State = PageStateType.Loading });
        }

        async Task ContentWebViewNavigating(object s, string e)
        {
            string PAGEURL = e;

            // Check for end of flow
            if (PAGEURL.StartsWith("http://payment"))
            {
                // Process the response, report it and close the page

                var result = await ViewModel.ProcessStripeResponse(PAGEURL);
                // Listeners get the result before the stored state is cleared and the page is
                // popped.
                Completed?.Invoke(null, result);

                APPServices.DeleteWebViewStateData();
                await Navigation.PopAsync();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (FirstLaunch)
            {
                FirstLaunch = false;
                ViewModel.OnAppearing();
            }
        }

        private void SetWebViewSource()
        {
            
        }

        public void SetState(object sender, ServicesPageStateChangedArgs args)
        {
            if (args.State != State)
            {
                State = args.State;

                switch (State)
                {
                    case PageStateType.Loading:
                        ContentWebView.IsVisible = false;
                        ServiceIndicator.IsVisible = true;
                        ServiceIndicator.IsRunning = true;
                        ServiceGrid.IsVisible = true;
                        break;
                    case PageStateType.Success:
                        ServiceIndicator.IsVisible = false;
                        ServiceIndicator.IsRunning = false;
                        ServiceGrid.IsVisible = false;
                        ContentWebView.IsVisible = true;
                        break;
                    case PageStateType.Error:

                        // The page is popped only after the user accepts the alert. PushAsync is
                        // not awaited, so SetState returns straight away.
                        var popUp = new AlertPopup(args.Error, "Ok");
                        popUp.Accepted += async (s, e) =>
                        {
                            await Navigation.PopAsync();
                        };
                        PopupNavigation.Instance.PushAsync(popUp, true);

                        break;
                    default:
                        break;
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
