/*
 * Shows the basket screen for the app view model, with the header bound to that shared view model
 * and the content driven by a BasketViewModel built from it. The constructor subscribes to the
 * basket's state-change event so the page redraws whenever the basket changes. Each time the page
 * appears, an appointment basket without a deposit first fetches the deposit amount; other baskets
 * display immediately.
 */
using System;
using System.Threading.Tasks;
using MiriVan.Models;
using MiriVan.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BasketPage : BasePage
    {
        BasketViewModel ViewModel;

        public BasketPage(EXAppViewModel appViewModel) : base(new BasePageData
        {
            BasePageViewModel = appViewModel,
            HideBasket = true,
            IsChild = true,
            BackToRoot = false
        })
        {
            InitializeComponent();

            HeaderGrid.BindingContext = appViewModel;
            ViewModel = new BasketViewModel(appViewModel);
            TitleLbl.Text = "Your basket";
            // Every state change raised by the view model redraws the content, keeping the page in
            // step with the basket.
            ViewModel.BasketStateChanged += (s, e) =>
            {
                DisplayContent();
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await DisplayMessage();

            // Only appointment baskets in the NoDeposit state take the deposit path; all other
            // baskets display straight away.
            if (
                ViewModel.Base.Basket.Data.Type == Basket_Type.Appointment &&
                ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.NoDeposit
            ) await GetDeposit();
            else DisplayContent();
        }

        async Task DisplayMessage(string message = null)
        {
            // A null or empty message shows no popup, so callers can pass a result message
            // unchecked.
            if (!string.IsNullOrEmpty(message))
            {
                await PopupNavigation.Instance.PushAsync(new PopUps.AlertPopup(message, "Ok"), true);
            }
        }

        async Task GetDeposit()
        {
            SetLoading(true);
            var result = await ViewModel.GetDepositAmount(false);
            // On failure the error popup is awaited before loading is cleared; the success path
            // does not call SetLoading(false) here.
            if(result.Success) DisplayContent();
            else
            {
                await DisplayMessage(result.Message);
                SetLoading(false);
            }
        }
    }
}
