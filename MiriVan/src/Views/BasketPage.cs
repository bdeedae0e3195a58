using MiriVan.Models;
using MiriVan.Views.PopUps;
using Plugin.DeviceInfo;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiriVan.Controls;
using FFImageLoading.Transformations;
using Rg.Plugins.Popup.Services;

namespace MiriVan.Views
{
    public partial class BasketPage : BasePage
    {
        private async void Handle_Clicked(object se, EventArgs ae)
        {

            // Loading is switched off before either result is shown, so the spinner never sits
            // over the message.
            SetLoading(true);
            var res = await ViewModel.MakeBooking(ViewModel.Base.Basket.Data.Appointments.RescheduleID);
            SetLoading(false);

            if (res.Success)
            {
                await Success("Booking completed");
            }
            else
            {
                await DisplayMessage(res.Message);
            }

        }

        private async void Handle_Clicked_1(object s, EventArgs e)
        {

            // Salons with EnablePayment use the express card checkout. All others get the standard
            // payment page. Each page reports back through its own Completed handler.
            if (ViewModel.Base.CoreData.HomeSalon.Salon.EnablePayment)
            {
                // The express checkout is always opened with IsKlarnaPayment cleared, so a flag
                // left over from an earlier flow does not carry into this deposit.
                ViewModel.Base.Basket.Data.IsKlarnaPayment = false;
                var page = new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.AppointmentDeposit, "");
                page.Completed += Page_Completed;
                await Navigation.PushAsync(page);
            }
            else
            {
                var page = new MakePaymentPage(ViewModel.Base, MakePaymentType.AppointmentDeposit);
                page.Completed += Page_Completed1;
                await Navigation.PushAsync(page);
            }
        }

#if false // another version: needs BasketViewModel(), LoadBookingInformation, CheckoutBtn, button, delLater, RedirectType, NavigateToRoot
        public BasketPage()
        {

            BindingContext = ViewModel = new BasketViewModel();
            // The flag is cleared before the view is built and again after loading booking
            // information, so it is false once construction ends.
            ViewModel.Base.Basket.Data.IsKlarnaPayment = false;
            InitializeComponent();
            ViewModel.LoadBookingInformation();

            CheckoutBtn.Clicked += Handle_Clicked;
            button.Clicked += Handle_Clicked_1;

            delLater.Clicked += async (s, e) =>
            {
                // Set before navigating to the root, so the old time slot is flagged for deletion
                // by the time the booking screen opens.
                ViewModel.DeleteOldApppointmentTimeSlot = true;
                await Success("Booking for later requested");
                await NavigateToRoot(RedirectType.BookAnAppointments, false);
            };

            ViewModel.Base.Basket.Data.IsKlarnaPayment = false;
        }
#endif

        private async void Page_Completed(object se, BoolPlusString ea)
        {
            if (ea.Success)
            {
                await Success("");
                return;
            }

            if (!string.IsNullOrEmpty(ea.Message))
            {
                // The alert is pushed only when no popup is already open, so a second failure
                // message never stacks over one being shown.
                if (PopupNavigation.Instance.PopupStack.Count < 1)
                {
                    await PopupNavigation.Instance.PushAsync(new AlertPopup(ea.Message, "Ok"), true);
                }
            }
        }

        /// <summary>
        /// Handles the result of the standard payment page with the same rules as Page_Completed.
        /// </summary>
        private async void Page_Completed1(object se, BoolPlusString ea)
        {
            if (ea.Success)
            {
                await Success("");
                return;
            }

            if (!string.IsNullOrEmpty(ea.Message))
            {
                if (PopupNavigation.Instance.PopupStack.Count < 1)
                {
                    await PopupNavigation.Instance.PushAsync(new AlertPopup(ea.Message, "Ok"), true);
                }
            }
        }

        private async void Handle_Clicked_2(object sender, EventArgs e)
        {
            if (ViewModel.Base.CoreData.HomeSalon.Salon.EnablePayment)
            {
                ViewModel.Base.Basket.Data.IsKlarnaPayment = false;
                var page = new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.AppointmentDeposit, "");
                page.Completed += Page_Completed;
                await Navigation.PushAsync(page);
            }
            else
            {
                var page = new MakePaymentPage(ViewModel.Base, MakePaymentType.AppointmentDeposit);
                page.Completed += Page_Completed1;
                await Navigation.PushAsync(page);
            }
        }

        private void Upgrade_Clicked(object s, EventArgs e)
        {
            var button = (PancakeButton)s;
            // Only a non-empty AutomationId on the button is added to the basket as the upgrade.
            if (!string.IsNullOrEmpty(button.AutomationId))
            {
                ViewModel.AddUpgradeToBasket(button.AutomationId);
            }
        }
    }
}
