/*
 * Loads the client's bookings through Base.GetClient and reports each phase to the view through
 * StateChanged, passing Base.ClientBookings on success. OnAppearing and RefreshCommand both go
 * through GetData, and only the command forces a reload. Rebook and Reschedule fetch a booking's
 * services and load them into the shared basket, with Reschedule also keeping the booking ID.
 * CancelBooking and CheckIn call the service directly, and CheckIn then reloads the list. Action
 * results come back as BoolPlusString, with Success and a Message.
 */
using MiriVan.Models;
using static MiriVan.Services.Constants;
using MiriVan.Services;
using MiriVan.Views;
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;

namespace MiriVan.ViewModels
{
    public class MyBookingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised with Loading before the rebook lookup and always with Success afterwards, so the
        /// list is redrawn even when the call fails.
        /// </summary>
        public EventHandler<MyBookingsPageStateChangedEventArgs> StateChanged;
        public ICommand RefreshCommand { get; internal set; }
        private bool FirstAppear = true;
        public MyBookingsViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            // The command parameter arrives as fromRefresh, so a non-empty parameter shows the
            // Loading state. Every refresh from this command also forces a reload.
            RefreshCommand = new Command<string>(async (_) => await GetData(_,true));
        }
        public async Task OnAppearing()
        {
            // Uses the defaults: empty fromRefresh gives state NONE, and forceRefresh is false.
            await GetData();
        }
        /// <summary>
        /// Returns the service result as is; StateChanged is not raised and the bookings are not
        /// reloaded here.
        /// </summary>
        public async Task<BoolPlusString> CancelBooking(string bookingID)
        {
            var apiResult = await RensanorAPIService.API_CancelBooking(bookingID);
            return apiResult;
        }

        public async Task<BoolPlusString> Rebook(string bookingID)
        {
            try {
                StateChanged?.Invoke(null, new MyBookingsPageStateChangedEventArgs() { State = PageStateType.Loading });
                var apiResult = await RensanorAPIService.API_GetRebookServices(bookingID);
                // Error text from the service becomes an exception, so it reaches the caller as
                // the failure Message.
                if (!string.IsNullOrEmpty(apiResult.Error)) {
                    throw new Exception(apiResult.Error);
                }
                List<Basket_AppoointmentItem> services = new List<Basket_AppoointmentItem>();
                // Only service and team member are copied from each returned service.
                foreach (var item in apiResult.Services) {
                    services.Add(new Basket_AppoointmentItem() { ServiceID = item.ServiceID, TeamMemberID = item.TeamMemberID });
                }
                // Replaces the basket with the fetched services; only service and team member
                // carry over, not dates or times.
                Base.Basket.Rebook(services);
                return new BoolPlusString() { Success = true };
            } catch (Exception ex) {
                return new BoolPlusString() { Success = false, Message = ex.Message };
            } finally {
                StateChanged?.Invoke(null, new MyBookingsPageStateChangedEventArgs()
                {
                    State = PageStateType.Success,
                    Data = Base.ClientBookings
                });
            }
        }
        public async Task<BoolPlusString> Reschedule(string bookingID)
        {
            try {
                StateChanged?.Invoke(null, new MyBookingsPageStateChangedEventArgs() { State = PageStateType.Loading });
                // Uses the same lookup as Rebook; only the basket call that follows differs.
                var apiResult = await RensanorAPIService.API_GetRebookServices(bookingID);
                if (!string.IsNullOrEmpty(apiResult.Error)) {
                    throw new Exception(apiResult.Error);
                }
                List<Basket_AppoointmentItem> services = new List<Basket_AppoointmentItem>();
                foreach (var item in apiResult.Services) {
                    services.Add(new Basket_AppoointmentItem() { ServiceID = item.ServiceID, TeamMemberID = item.TeamMemberID });
                }
                // Unlike Rebook, the booking ID is kept in the basket so the new booking can
                // replace the old one.
                Base.Basket.Reshedule(services, bookingID);
                return new BoolPlusString() { Success = true };
            } catch (Exception ex) {
                return new BoolPlusString() { Success = false, Message = ex.Message };
            } finally {
                StateChanged?.Invoke(null, new MyBookingsPageStateChangedEventArgs()
                {
                    State = PageStateType.Success,
                    Data = Base.ClientBookings
                });
            }
        }
        /// <summary>
        /// Failures are never thrown to the caller. Each one is reported as a StateChanged event
        /// with state Error and the exception message.
        /// </summary>
        public async Task GetData(string fromRefresh = "", bool forceRefresh = false)
        {
            try {
                // A plain appearance passes an empty fromRefresh and gets state NONE; a
                // pull-to-refresh passes a value and shows the loading state.
                StateChanged?.Invoke(this, new MyBookingsPageStateChangedEventArgs() { State = (string.IsNullOrEmpty(fromRefresh) ?  PageStateType.NONE: PageStateType.Loading) });
                await Base.GetClient(forceRefresh);
                // An error recorded on Base.ClientBookings after the reload is turned into the
                // Error state instead of a Success event.
                if (!string.IsNullOrEmpty(Base.ClientBookings.Error))
                    throw new Exception(Base.ClientBookings.Error);

                StateChanged?.Invoke(null, new MyBookingsPageStateChangedEventArgs()
                {
                    State = PageStateType.Success,
                    Data = Base.ClientBookings
                });
            }
            catch (Exception ex)
            {
                StateChanged?.Invoke(null, new MyBookingsPageStateChangedEventArgs()
                {
                    State = PageStateType.Error,
                    Error = ex.Message
                });
            }
        }
        
        public async Task<BoolPlusString> CheckIn(double distanceInMeters)
        {
            try
            {
                // Distance goes as a string with two decimals ("F"), e.g. 12.345 becomes "12.35",
                // using the device culture's decimal separator.
                var apic = await RensanorAPIService.API_CheckIn(Base.Client.Cid, Base.CoreData.HomeSalon.Salon.SalonID, distanceInMeters.ToString("F"));
                // The bookings are reloaded either way, which redraws the list behind the message.
                await GetData(forceRefresh: true);
                if (!string.IsNullOrEmpty(apic.Error))
                    throw new Exception(apic.Error);
                // On success, Message carries the check-in result's OrderID rather than display
                // text.
                return new BoolPlusString() { Success = true, Message = apic.OrderID };
            }
            catch (Exception ex)
            {
                return new BoolPlusString() { Success = false, Message = ex.Message };
            }
        }
    }
}
