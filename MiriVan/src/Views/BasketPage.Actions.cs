/*
 * Runs the basket page's actions: paying, ordering sundries, choosing a time slot, booking,
 * logging in, registering and adding services. Most actions wrap a view-model call in SetLoading,
 * then either show the message from a BoolPlusString or call Success. The time-slot popup's
 * Completed event re-runs RefreshDepositOrButtons. That method fetches a deposit for a logged-in
 * client past NoDate and otherwise rebuilds the bottom buttons.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using MiriVan.Models;
using MiriVan.ViewModels;
using Xamarin.Essentials;
using MiriVan.Views.PopUps;
using Rg.Plugins.Popup.Pages;
using System.Threading.Tasks;

namespace MiriVan.Views
{
    public partial class BasketPage : BasePage
    {
        private enum BottomButtonType
        {
            NONE,
            NoDate,
            HasDate,
            LogIn,
            Register,
            PayFull,
            PayDeposit,
            Upgrade,
            Complete,
            Klarna,
            PaySundries,
            OrderSundries,
            BookNow,
            CardCapture,
            Reschedule,
            AddServices
        }

        private async void OnPaymentResult(BoolPlusString result)
        {
            if (result.Success)
            {
                await Navigation.PopToRootAsync();
            }
            else if (!string.IsNullOrEmpty(result.Message) && PopupNavigation.Instance.PopupStack.Count < 1)
            {
                await PopupNavigation.Instance.PushAsync(new AlertPopup(result.Message, "Ok"), true);
            }
        }

        private async void OrderSundries()
        {
            // Loading is cleared when the order fails; on success it stays until the popup's
            // choice leaves the page.
            SetLoading(true);
            BoolPlusString result = await ViewModel.GetNewSundriesOrderID();
            if (!result.Success)
            {
                SetLoading(false);
                await DisplayMessage(result.Message);
            }
            else
            {
                await Success("Thank you for your order");
            }
        }

        private async void RefreshDepositOrButtons()
        {
            // Only states past NoDate with a logged-in client fetch a deposit; every other case just rebuilds the bottom buttons.
            if (ViewModel.Base.Basket.Data.Appointments.State > Basket_AppointmentState.NoDate && ViewModel.Base.Client.IsLoggedIn)
            {
                await GetDeposit();
            }
            else
            {
                SetBottomStk();
            }
        }

        private async void RefreshDeposit()
        {
            // Same check as RefreshDepositOrButtons, but when it fails the bottom buttons are left
            // as they are.
            if (ViewModel.Base.Basket.Data.Appointments.State > Basket_AppointmentState.NoDate && ViewModel.Base.Client.IsLoggedIn)
            {
                await GetDeposit();
            }
        }

        private async void ChooseTimeSlot()
        {
            SetLoading(true);
            TimeSlots slots = await ViewModel.Base.GetTimeSlots(true, DateTime.Today);
            if (string.IsNullOrEmpty(slots.Error))
            {
                TimeSlotsPopUp popup = new TimeSlotsPopUp(ViewModel.Base, slots);
                // Loading is cleared before the popup is shown, so the spinner does not stay over
                // the slot list.
                SetLoading(false);
                // The handler is attached before the push, so completing the popup always
                // refreshes the deposit or buttons.
                popup.Completed += (s, e) => RefreshDepositOrButtons();
                await PopupNavigation.Instance.PushAsync(popup, true);
            }
            else
            {
                // A slot error only clears loading; no message is shown.
                SetLoading(false);
            }
        }

        private async void AddServices()
        {
            await Navigation.PushAsync(new BrowseServicesPage(ViewModel.Base));
            await Task.Delay(100);
            // This page is removed only after the new page is pushed and 100 ms have passed, so
            // going back from BrowseServicesPage skips the basket.
            Navigation.RemovePage(this);
        }

        private async void LogIn()
        {
            await Navigation.PushAsync(new LoginPage(ViewModel.Base, "", ""));
        }

        private async void Register()
        {
            await Navigation.PushAsync(new RegisterPage(ViewModel.Base, false, ""));
        }

        private async void BookNow()
        {
            SetLoading(true);
            BoolPlusString result = await ViewModel.MakeBooking("");
            // Loading is cleared before either outcome, unlike OrderSundries, which keeps it on
            // success.
            SetLoading(false);
            if (result.Success)
            {
                await Success("Booking completed");
            }
            else
            {
                await DisplayMessage(result.Message);
            }
        }
    }
}
