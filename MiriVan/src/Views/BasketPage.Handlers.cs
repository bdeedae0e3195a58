/*
 * Routes the basket page's checkout buttons. When the home salon enables payment, the main button
 * and the Klarna button open a Stripe express checkout page; otherwise the main button opens the
 * general payment page. Each pushed page raises Completed, and the handlers below call Success on
 * a successful result. Sundries checkout first requests a new order ID, and changing the
 * appointment time loads time slots into a popup.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiriVan.Models;
using System.Transactions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using MiriVan.Views.PopUps;

namespace MiriVan.Views
{
	public partial class BasketPage : BasePage
	{
		async void ProceedButtonClicked(object sender, EventArgs e)
		{
			// Resets the flag that Klarna_Button_Clicked sets to true, so this checkout is not
			// marked as a Klarna payment.
			if(ViewModel.Base.CoreData.HomeSalon.Salon.EnablePayment)
			{
				ViewModel.Base.Basket.Data.IsKlarnaPayment = false;

				var stripeExpressPage = new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.AppointmentFull);
				stripeExpressPage.Completed += StripeExpressOrderMade;
				await Navigation.PushAsync(stripeExpressPage);
			}
			else
			{
				var makePayment = new MakePaymentPage(ViewModel.Base, MakePaymentType.AppointmentFull);
				makePayment.Completed += OrderMade;
				await Navigation.PushAsync(makePayment);
			}
		}

        private async void Klarna_Button_Clicked(object sender, EventArgs e)
        {
			// Klarna always goes through the Stripe express page, whatever EnablePayment is.
			ViewModel.Base.Basket.Data.IsKlarnaPayment = true;

			var stripeExpressPage = new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.AppointmentFull);
			stripeExpressPage.Completed += StripeExpressOrderMade;
			await Navigation.PushAsync(stripeExpressPage);
		}

		async void TotalTapped(object sender, EventArgs e) => await Success("");

		async void OrderMade(object sender, BoolPlusString e)
		{
			// A failure alert appears only when a message exists and no popup is already open, so
			// alerts do not stack.
			if (e.Success)
				await Success("");
			else if (!string.IsNullOrEmpty(e.Message) && PopupNavigation.Instance.PopupStack.Count < 1)
				await PopupNavigation.Instance.PushAsync(new AlertPopup(e.Message, "Ok"));
		}

		async void StripeExpressOrderMade(object sender, BoolPlusString e)
		{
			// Only success is handled; a failed Stripe result shows nothing here.
			if (e.Success)
				await Success("");
		}

		async void SundriesProceedButtonClicked(object sender, EventArgs e)
        {
			SetLoading(true);
			// A new order ID must be obtained before the payment page opens; on failure, loading
			// is cleared and the message is shown instead.
			var requested = await ViewModel.GetNewSundriesOrderID();
            if (!requested.Success)
            {
				SetLoading(false);
				await DisplayMessage(requested.Message);
				return;
			}

			var makePayment = new MakePaymentPage(ViewModel.Base, MakePaymentType.SundriesOrder);
			makePayment.Completed += SundriesOrderMade;
			await Navigation.PushAsync(makePayment);
		}

		async void ChangeAppointmentTime(object sender, EventArgs e)
		{
			SetLoading(true);
			var today = DateTime.Today;
			var timeSlotsResponse = await ViewModel.Base.GetTimeSlots(true, today);
			if(string.IsNullOrEmpty(timeSlotsResponse.Error))
            {
				var popup = new TimeSlotsPopUp(ViewModel.Base, timeSlotsResponse);
				SetLoading(false);
				// Once a slot is picked and the popup completes, the deposit is recalculated.
				popup.Completed += (s, ea) => RefreshDeposit();
				await PopupNavigation.Instance.PushAsync(popup);
            }
            else if (timeSlotsResponse.Error == "No appointments can be found")
            {
				// The search runs again once, starting 60 days after today. Any other error is
				// shown without a retry.
				var nextTimeSlots = await ViewModel.Base.GetTimeSlots(true, today.AddDays(60));
				if (string.IsNullOrEmpty(nextTimeSlots.Error))
				{
					var popup = new TimeSlotsPopUp(ViewModel.Base, nextTimeSlots);
					SetLoading(false);
					popup.Completed += (s, ea) => RefreshDeposit();
					await PopupNavigation.Instance.PushAsync(popup);
				}
                else
                {
					SetLoading(false);
					await DisplayMessage(nextTimeSlots.Error);
				}
			}
            else
            {
                SetLoading(false);
				await DisplayMessage(timeSlotsResponse.Error);
			}
		}

        async void SundriesOrderMade(object sender, BoolPlusString e)
        {
            if (e.Success)
				await Success("");
			else if (!string.IsNullOrEmpty(e.Message) && PopupNavigation.Instance.PopupStack.Count < 1)
				await PopupNavigation.Instance.PushAsync(new AlertPopup(e.Message, "Ok"));
		}
    }
}
