/*
 * Runs the basket screen over the shared Base.Basket, which holds either appointment items or a
 * sundries order. The Memo and Promo inputs feed the requests: Memo is mirrored into the basket's
 * appointment data, while Promo goes only into the deposit lookup. GetDepositAmount then decides
 * whether the code is kept in the basket's Promocode, which MakeBooking sends with the booking. A
 * sundries order is sent as a comma-separated list of product IDs, and the order ID it returns is
 * stored in the basket. BasketStateChanged tells the view to re-read the basket after an upgrade
 * is added or a refreshed deposit lookup.
 */
using MiriVan.Models;
using MiriVan.Services;
using static MiriVan.Services.Constants;
using MiriVan.Views;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MiriVan.ViewModels
{
    public class BasketViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised with null sender and arguments, so subscribers get no details and must re-read
        /// Base.Basket themselves.
        /// </summary>
        public EventHandler BasketStateChanged;
        private string _Memo;
        public string Memo
        {
            get => _Memo;
            set
            {
                if (_Memo != value)
                {
                    _Memo = value;
                    // Writing through to the basket keeps the memo with the basket data, while
                    // MakeBooking passes this property directly to the booking call.
                    Base.Basket.Data.Appointments.Memo = value;
                    OnPropertyChanged(nameof(Memo));
                }
            }
        }

        private string _Promo;
        /// <summary>
        /// Holds the code as typed. GetDepositRequest sends it, and GetDepositAmount copies it into
        /// the basket's Promocode and then always resets it to empty.
        /// </summary>
        public string Promo
        {
            get => _Promo;
            set
            {
                if (_Promo != value)
                {
                    _Promo = value;
                    OnPropertyChanged(nameof(Promo));
                }
            }
        }
        public BasketViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            // Returning to the basket drops a chosen date or deposit state so the date is picked
            // again before booking.
            if (Base.Basket.Data.Type == Basket_Type.Appointment)
            {
                if (Base.Basket.Data.Appointments.State == Basket_AppointmentState.AllSet 
                    || Base.Basket.Data.Appointments.State == Basket_AppointmentState.NoDeposit
                    )
                {
                    Base.Basket.Data.Appointments.State = Basket_AppointmentState.NoDate;
                }
            }
        }
        /// <summary>
        /// Each appointment item becomes one service entry. Its start is the basket's single
        /// selected date plus the item's own time string, so all items share one day and differ
        /// only in time.
        /// </summary>
        private APIRequest_GetDepositAmountExpress_Obj GetDepositRequest()
        {
            APIRequest_GetDepositAmountExpress_Obj request = new APIRequest_GetDepositAmountExpress_Obj()
            {
                SalonID = Base.CoreData.HomeSalon.Salon.SalonID,
                ClientID = Base.Client.Cid,
                PromoCode = Promo,
                Items = new APIRequest_NewBookingItems()
                {
                    services = new List<APIRequest_NewBookingItem>()
                }
            };
            foreach (var item in Base.Basket.Data.Appointments.ApptItems)
            {
                request.Items.services.Add(new APIRequest_NewBookingItem()
                {
                    ServiceId = item.ServiceID,
                    TeamMemberId = item.TeamMemberID,
                    StartDateD = $"{Base.Basket.Data.Appointments.SelectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)} {item.StartTimeString}",
                    RoomID = item.RoomID
                });
            }
            return request;
        }

        /// <summary>
        /// Returns the service result unchanged, so on success the new order ID is available both
        /// in Message and in the basket's Sundries.OrderID.
        /// </summary>
        public async Task<BoolPlusString> GetNewSundriesOrderID()
        {
            var lookups = "";
            // Each product appears once per unit in a comma-separated list, e.g. A with quantity 2
            // and B with 1 gives "A,A,B".
            foreach (var item in Base.Basket.Data.Sundries.Sundries)
            {
                if (!string.IsNullOrEmpty(lookups))
                {
                    lookups += ",";
                }
                // A quantity of 0 or less adds nothing after the separator, which can leave a
                // stray comma.
                if (item.Quantity == 1)
                {
                    lookups += item.SundriesID;
                }
                else
                {
                    // A quantity of 3 adds the ID three times with commas between. The separator
                    // before the first copy was already added above when the list was not empty.
                    for (var i = 0; i < item.Quantity; i++)
                    {
                        if (i > 0)
                            lookups += ",";
                        lookups += item.SundriesID;
                    }
                }

            }
            // The client ID here is taken from the basket data, whereas the deposit and booking
            // requests use Base.Client.Cid.
            var apiResult = await RensanorAPIService.API_MakeSundriesOrder(Base.CoreData.HomeSalon.Salon.SalonID, Base.Basket.Data.ClientID, lookups);
            if (apiResult.Success)
            {
                // On success the service's message holds the new order ID.
                Base.Basket.Data.Sundries.OrderID = apiResult.Message;
            }
            return apiResult;
        }
        /// <summary>
        /// Builds the same item list as GetDepositRequest, minus RoomID, but takes the promo code
        /// from the basket's Promocode. That value is set by GetDepositAmount, so the deposit
        /// lookup must run first for a code to be booked.
        /// </summary>
        private APIRequest_MakeBooking_Obj GetMakeBookingRequest(string rescheduleID = "")
        {
            var makeBookingRequest = new APIRequest_MakeBooking_Obj()
            {
                SalonID = Base.CoreData.HomeSalon.Salon.SalonID,
                RescheduleID = rescheduleID,
                ClientID = Base.Client.Cid,
                PromoCode = Base.Basket.Data.Appointments.Promocode,
                Request = new APIRequest_MakeBookingBase()
                {
                    SelectedOptions = new APIRequest_BookingSelectedOptions()
                    {
                        ClientID = Base.Client.Cid,
                        Options = new List<APIRequest_BookingItem>()
                    }
                }
            };
            foreach (var item in Base.Basket.Data.Appointments.ApptItems)
            {
                makeBookingRequest.Request.SelectedOptions.Options.Add(new APIRequest_BookingItem()
                {
                    SalonID = Base.CoreData.HomeSalon.Salon.SalonID,
                    ServiceID = item.ServiceID,
                    TeamMemberID = item.TeamMemberID,
                    StartDateTime = $"{Base.Basket.Data.Appointments.SelectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)} {item.StartTimeString}"
                });
            }
            return makeBookingRequest;
        }

        /// <summary>
        /// Error text from the service is turned into an exception, so every failure takes the
        /// catch path and returns Success false. On success, Message carries the Promocode left in
        /// the basket, which is empty when no code was kept.
        /// </summary>
        public async Task<BoolPlusString> GetDepositAmount(bool shouldRefresh = false)
        {
            try {
                var apiResult = await RensanorAPIService.API_GetDepositAmountExpress(GetDepositRequest());
                if (!string.IsNullOrEmpty(apiResult.Error)) {
                    throw new Exception(apiResult.Error);
                }
                // The deposit data must be stored before the AutoDiscount check below, which reads
                // it back from the basket.
                Base.Basket.SetDepositData(apiResult);
                if (shouldRefresh)
                {
                    // On refresh the promo code is kept only if the server applied a discount;
                    // otherwise it is cleared, as it always is without refresh.
                    if (Base.Basket.Data.Appointments.DepositData.AutoDiscount > 0)
                    {
                        Base.Basket.Data.Appointments.Promocode = Promo;
                    }
                    else
                    {
                        Base.Basket.Data.Appointments.Promocode = "";
                    }
                    // Only the refresh path raises BasketStateChanged here; a call without refresh
                    // returns its result without notifying subscribers.
                    BasketStateChanged?.Invoke(null, null);
                }else 
                    Base.Basket.Data.Appointments.Promocode = "";

                return new BoolPlusString() { Success = true, Message = Base.Basket.Data.Appointments.Promocode };
            } catch (Exception ex) {
                return new BoolPlusString() { Success = false, Message = ex.Message };
            } finally {
                // The entry box is always cleared; an accepted code survives only in the basket's
                // Promocode.
                Promo = "";
            }
        }

        /// <summary>
        /// The upgrade becomes a separate basket item priced from the looked-up service and
        /// assigned to Base.AnyTeamMember, with an empty upgrade list of its own.
        /// </summary>
        public void AddUpgradeToBasket(string serviceID)
        {
            var serv = Base.GetServiceForID(serviceID);
            Basket_AppoointmentItem appointmentItem = new Basket_AppoointmentItem()
            {
                Price = serv.Price,
                ServiceID = serv.ServiceId,
                TeamMemberID = Base.AnyTeamMember.TeamMemberID,
                UpgradeServiceIDs = new List<string>()
            };
            // Once an upgrade is added as its own item, its ID is removed from every item's
            // offered upgrades so it is not offered twice.
            foreach (var item in Base.Basket.Data.Appointments.ApptItems)
            {
                // Items with a null or empty upgrade list are left as they are; for the rest the
                // list is rebuilt without serviceID.
                if (item.UpgradeServiceIDs != null && item.UpgradeServiceIDs.Count > 0)
                {
                    List<string> newList = new List<string>();
                    foreach (var upgradeID in item.UpgradeServiceIDs)
                    {
                        if (upgradeID != serviceID)
                        {
                            newList.Add(upgradeID);
                        }
                    }
                    item.UpgradeServiceIDs = newList;
                }
            }
            Base.Basket.Add(appointmentItem);
            BasketStateChanged?.Invoke(null, null);
        }
        public async Task<BoolPlusString> MakeBooking(string rescheduleID = "")
        {
            try {
                var makeBookingRequest = GetMakeBookingRequest(rescheduleID);
                // Memo is passed alongside the request object rather than inside it.
                var apiResult = await RensanorAPIService.API_MakeBooking(makeBookingRequest, Memo);
                if (!apiResult.Success) {
                    throw new Exception(apiResult.Message);
                }
                // The basket is cleared only after the server accepts the booking, so a failure
                // keeps the selection for another try.
                Base.Basket.Data.ResetBasketData(Basket_Type.NONE);
            
                // Awaited inside the try after the basket reset, so an exception here is returned
                // as a failure result even though the booking call succeeded.
                await Base.SetClient();
                return new BoolPlusString() { Success = true, Message = "Thank you for your booking!" };
            } catch (Exception ex) {
                return new BoolPlusString() { Success = false, Message = ex.Message };
            }
        }
        public void ResetSudries()
        {
            // Like MakeBooking's reset with NONE, but leaves the basket typed as Sundries.
            Base.Basket.Data.ResetBasketData(Basket_Type.Sundries);
        }
        /// <summary>
        /// Sends data against an existing order ID, such as one stored by GetNewSundriesOrderID;
        /// the service's result is not passed back to the caller.
        /// </summary>
        public async Task AddSundriesToOrder(string orderID, string data)
        {
            await RensanorAPIService.API_AddSundriesToOrder(orderID, Base.CoreData.HomeSalon.Salon.SalonID, Base.Client.Cid, data);
        }
    }
}
