/*
 * Keeps one shopping basket of a single kind (appointments, sundries, a gift card or a course) for
 * one client and persists it through LocalStorageService.BasketDataStorage. Each Add, Rebook and
 * Reshedule first resets BasketData to the kind it needs when it holds a different one, so adding
 * an item of another kind discards the previous contents. Most changes end in Changed, which
 * raises BasketChanged with the item count and then saves the data. The appointment State moves
 * from Empty to NoDate as items change, to NoDeposit once a date is set, and to AllSet once a
 * deposit is set.
 */
using MiriVan.Services;
using static MiriVan.Services.Constants;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiriVan.Models
{

    public class Basket
    {
        public BasketData Data;

        /// <summary>
        /// A public delegate field rather than an event; Changed raises it with a null sender and
        /// the count from GetCount.
        /// </summary>
        public EventHandler<int> BasketChanged;

        /// <summary>
        /// Reuses the stored basket only when clientID is non-empty and equals the stored ClientID.
        /// A null or empty clientID, or another client's basket, gives a fresh NONE basket, which
        /// is not saved until the first change.
        /// </summary>
        public Basket(string clientID)
        {
            var basketData = MiriVan.Services.LocalStorageService.BasketDataStorage.Get();
            if (!String.IsNullOrEmpty(clientID) && basketData.ClientID == clientID)
                Data = basketData;
            else
                Data = new BasketData(clientID);
        }

        /// <summary>
        /// Counts appointment lines, or sums the quantities of sundry lines, e.g. lines with
        /// quantities 2 and 3 give 5. Gift card and course baskets fall to the default case and
        /// count 0.
        /// </summary>
        public int GetCount()
        {
            switch (Data.Type)
            {
                case Basket_Type.NONE:
                    return 0;
                case Basket_Type.Appointment:
                    // Empty is the state of a freshly reset appointment section; once Changed has
                    // run, the state is at least NoDate.
                    if (Data.Appointments.State == Basket_AppointmentState.Empty)
                        return 0;
                    return Data.Appointments.ApptItems.Count;
                case Basket_Type.Sundries:
                    if (Data.Sundries.Sundries == null)
                        return 0;
                    int sundriesCount = 0;
                    foreach (var sundry in Data.Sundries.Sundries)
                    {
                        sundriesCount += sundry.Quantity;
                    }
                    return sundriesCount;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Rewrites the owner in place and saves, so the stored basket matches this client the next
        /// time a Basket is built for it.
        /// </summary>
        public void SetClient(string clientID)
        {
            Data.ClientID = clientID;
            Changed();
        }

        /// <summary>
        /// Switching to Appointment discards the contents of any other kind. Resetting State to
        /// NoDate means a date must be picked again after each service is added.
        /// </summary>
        public void Add(Basket_AppoointmentItem apptItem)
        {
            if (Data.Type != Basket_Type.Appointment)
                Data.ResetBasketData(Basket_Type.Appointment);
            Data.Appointments.ApptItems.Add(apptItem);
            Changed(resetApptState: true);
        }

        /// <summary>
        /// A positive quantity goes through UpdateQty. Zero or less removes every line with the
        /// item's SundriesID.
        /// </summary>
        public void Add(API_Sundry item, int quantity)
        {
            if (Data.Type != Basket_Type.Sundries)
                Data.ResetBasketData(Basket_Type.Sundries);
            if (quantity > 0)
                UpdateQty(item, quantity);
            else
                Remove(item.SundriesID);
        }

        /// <summary>
        /// Replaces, rather than adds to, the quantity of the first line with a matching
        /// SundriesID. An item with no line yet is appended as a new line built by
        /// GetBasketSundriesItemFromAPISundriesItem.
        /// </summary>
        void UpdateQty(API_Sundry newItem, int qty)
        {
            var itemWasInBasket = false;
            foreach (var sundryItem in Data.Sundries.Sundries)
            {
                if (sundryItem.SundriesID == newItem.SundriesID)
                {
                    sundryItem.Quantity = qty;
                    itemWasInBasket = true;
                    break;
                }
            }
            if (!itemWasInBasket)
                Data.Sundries.Sundries.Add(GetBasketSundriesItemFromAPISundriesItem(newItem));
            Changed();
        }

        /// <summary>
        /// The basket holds one gift card at a time; this object replaces any earlier one.
        /// </summary>
        public void Add(Basket_GiftCard giftCard)
        {
            if (Data.Type != Basket_Type.GiftCard)
                Data.ResetBasketData(Basket_Type.GiftCard);
            Data.GiftCard = giftCard;
            Changed();
        }

        /// <summary>
        /// Holds one course at a time and replaces any earlier one after switching the basket to
        /// Course.
        /// </summary>
        public void Add(Basket_CourseData course)
        {
            if (Data.Type != Basket_Type.Course)
                Data.ResetBasketData(Basket_Type.Course);
            Data.Course = course;
        }

        /// <summary>
        /// With exactly one line left, the whole basket is reset to an empty Sundries basket.
        /// Otherwise a new list keeps every line whose SundriesID differs from the given one.
        /// </summary>
        public void Remove(string sundriesIDtoRemove)
        {
            if (Data.Sundries.Sundries.Count == 1)
                Data.ResetBasketData(Basket_Type.Sundries);
            else
            {
                List<Basket_SundriesItem> newList = new List<Basket_SundriesItem>();
                foreach (var item in Data.Sundries.Sundries)
                {
                    if (item.SundriesID != sundriesIDtoRemove)
                        newList.Add(item);
                }
                Data.Sundries.Sundries = newList;
            }
            Changed();
        }

        /// <summary>
        /// Matches by reference, since Basket_AppoointmentItem does not override equality, so the
        /// caller must pass the same instance held in ApptItems. For other basket kinds nothing
        /// happens.
        /// </summary>
        public void Remove(Basket_AppoointmentItem apptItem)
        {
            if (Data.Type == Basket_Type.Appointment)
            {
                // Removing the last appointment empties the basket to NONE through RemoveAll,
                // instead of leaving an empty Appointment basket.
                if (Data.Appointments.ApptItems.Count == 1)
                    RemoveAll();
                else
                {
                    List<Basket_AppoointmentItem> newList = new List<Basket_AppoointmentItem>();
                    foreach (var appt in Data.Appointments.ApptItems)
                    {
                        if (appt != apptItem)
                            newList.Add(appt);
                    }
                    Data.Appointments.ApptItems = newList;
                    Changed(resetApptState: true);
                }
            }
        }

        /// <summary>
        /// Replaces the whole item list with the given list itself, not a copy, and clears
        /// RescheduleID so the items count as a new booking.
        /// </summary>
        public void Rebook(List<Basket_AppoointmentItem> appoointments)
        {
            if (Data.Type != Basket_Type.Appointment)
                Data.ResetBasketData(Basket_Type.Appointment);
            Data.Appointments.ApptItems = appoointments;
            Data.Appointments.RescheduleID = null;
            Changed(resetApptState: true);
        }

        /// <summary>
        /// Same as Rebook, except that BookingID is kept in RescheduleID to mark which booking is
        /// being moved.
        /// </summary>
        public void Reshedule(List<Basket_AppoointmentItem> appoointments, string BookingID)
        {
            if (Data.Type != Basket_Type.Appointment)
                Data.ResetBasketData(Basket_Type.Appointment);
            Data.Appointments.ApptItems = appoointments;
            Data.Appointments.RescheduleID = BookingID;
            Changed(resetApptState: true);
        }

        /// <summary>
        /// Drops all contents, sets Type to NONE and saves; ClientID is kept.
        /// </summary>
        public void RemoveAll()
        {
            Data.ResetBasketData(Basket_Type.NONE);
            Changed(resetApptState: true);
        }

        /// <summary>
        /// Copies each option's times, team member and price onto the first appointment with the
        /// same ServiceID. The room is copied only when the option gives one, and options with no
        /// matching service are ignored.
        /// </summary>
        public void SetAppointmentDate(SelectedTimeSlot timeSlot)
        {
            Data.Appointments.SelectedDate = timeSlot.SelectedDate;
            foreach (var slot in timeSlot.Options)
            {
                foreach (var appt in Data.Appointments.ApptItems)
                {
                    if (slot.ServiceID == appt.ServiceID)
                    {
                        appt.StartTimeString = slot.StartTimeString;
                        appt.EndTimeString = slot.EndTimeString;
                        if (slot.TeamMemberID != appt.TeamMemberID)
                            appt.TeamMemberID = slot.TeamMemberID;
                        if (slot.Price != appt.Price)
                            appt.Price = slot.Price;
                        if (!string.IsNullOrEmpty(slot.RoomID) && appt.RoomID != slot.RoomID)
                            appt.RoomID = slot.RoomID;
                        break;
                    }
                }
            }
            // Reorders the items by start time, e.g. "14:05" (14.05) comes after "09:30" (9.30).
            Data.Appointments.ApptItems = Data.Appointments.ApptItems.OrderBy(x => x.TimeValueToOrder).ToList();
            // Set before Changed, which is called without a reset, so the basket stays at
            // NoDeposit.
            Data.Appointments.State = Basket_AppointmentState.NoDeposit;
            Changed();
        }

        /// <summary>
        /// Moves the appointment State from NoDeposit to AllSet and replaces any earlier deposit.
        /// </summary>
        public void SetDepositData(DepositData data)
        {
            Data.Appointments.DepositData = data;
            Data.Appointments.State = Basket_AppointmentState.AllSet;
        }

        /// <summary>
        /// Builds a basket line with Quantity 1 and the API item's descriptive fields and price
        /// copied across.
        /// </summary>
        public Basket_SundriesItem GetBasketSundriesItemFromAPISundriesItem(API_Sundry api_item)
        {
            return new Basket_SundriesItem
            {
                Description = api_item.Description,
                Image = api_item.Image,
                Quantity = 1,
                RRP = api_item.RRP,
                SundriesCategoryID = api_item.SundriesCategoryID,
                SundriesID = api_item.SundriesID,
                Title = api_item.Title
            };
        }

        /// <summary>
        /// Resets State to NoDate when asked, and this happens for any basket kind. It then
        /// notifies listeners with the current count and writes Data to storage.
        /// </summary>
        void Changed(bool resetApptState = false)
        {
            if (resetApptState)
                Data.Appointments.State = Basket_AppointmentState.NoDate;
            BasketChanged?.Invoke(null, GetCount());
            MiriVan.Services.LocalStorageService.BasketDataStorage.Save(Data);
        }
    }

    /// <summary>
    /// Persisted basket state. Only the section matching Type carries content; after each reset the
    /// others hold fresh empty objects.
    /// </summary>
    public class BasketData
    {
        public Basket_Appointments Appointments { get; set; }
        public Basket_Sundries Sundries { get; set; }
        public Basket_GiftCard GiftCard { get; set; }
        public Basket_CourseData Course { get; set; }
        public Basket_Type Type { get; set; }
        public string Error { get; set; }
        public string ClientID { get; set; }

        public bool IsKlarnaPayment { get; set; } = false;

        public BasketData(string clientID)
        {
            ClientID = clientID;
            ResetBasketData(Basket_Type.NONE);
        }

        /// <summary>
        /// Replaces all four sections with new empty objects and clears IsKlarnaPayment; ClientID
        /// and Error are left unchanged.
        /// </summary>
        public void ResetBasketData(Basket_Type type)
        {
            Appointments = new Basket_Appointments();
            GiftCard = new Basket_GiftCard();
            Course = new Basket_CourseData();
            Sundries = new Basket_Sundries();
            IsKlarnaPayment = false;
            Type = type;
        }
    }

    public class Basket_Appointments
    {
        public List<Basket_AppoointmentItem> ApptItems { get; set; }
        public DateTime SelectedDate { get; set; }
        public DepositData DepositData { get; set; }
        public Basket_AppointmentState State { get; set; }
        /// <summary>
        /// if apptpackage questions answered, skip question answering page
        /// </summary>
        public bool QuestionsAnswered { get; set; }
        public string RescheduleID { get; set; }
        public string Memo { get; set; }
        public string Promocode { get; set; }


        /// <summary>
        /// A fresh section starts Empty with an empty list. DepositData stays null and SelectedDate
        /// stays at DateTime.MinValue until they are set.
        /// </summary>
        public Basket_Appointments()
        {
            State = Basket_AppointmentState.Empty;
            ApptItems = new List<Basket_AppoointmentItem>();
        }
    }

    public class Basket_Sundries
    {
        public List<Basket_SundriesItem> Sundries { get; set; }
        public string OrderID { get; set; }

        public Basket_Sundries()
        {
            Sundries = new List<Basket_SundriesItem>();
        }

        /// <summary>
        /// Computed on each read, e.g. 2 × 4.50 plus 1 × 3.00 gives Count 3 and Total 12.00. An
        /// empty list gives zeros.
        /// </summary>
        public SundriesTotal SundriesTotal
        {
            get
            {
                if (Sundries.Count > 0)
                {
                    var totalCount = 0;
                    double amount = 0;
                    foreach (var item in Sundries)
                    {
                        totalCount += item.Quantity;
                        var total = item.Quantity * item.RRP;
                        amount += total;
                    }
                    return new SundriesTotal { Count = totalCount, Total = amount };
                }
                return new SundriesTotal { Count = 0, Total = 0 };
            }
        }
    }

    public class Basket_SundriesItem
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string SundriesCategoryID { get; set; }
        public double RRP { get; set; }
        public string SundriesID { get; set; }
        public string Image { get; set; }
        public int Quantity { get; set; }
        public string FormattedPrice
        {
            get { return AppConstants.GetCurrency() + RRP.ToString("F"); }
        }
        /// <summary>
        /// Empty string for a zero or negative quantity; otherwise RRP times Quantity with the
        /// currency prefix.
        /// </summary>
        public string FormattedTotal
        {
            get
            {
                if (Quantity > 0)
                {
                    var total = RRP * Quantity;
                    return AppConstants.GetCurrency() + total.ToString("F");
                }
                return "";
            }
        }
    }

    public class Basket_CourseData
    {
        public bool KlarnaCourse { get; set; }
        public string Spid { get; set; }
        public APICourse Course { get; set; }
    }

    public class Basket_GiftCard
    {
        public bool Transfer { get; set; }
        public API_SalonGiftCard GiftCard { get; set; }
        public Basket_GiftCardSendEGC SendEGC { get; set; }
        public Basket_GiftCardAddress Address { get; set; }
    }

    public class Basket_GiftCardAddress
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Town { get; set; }
        public string County { get; set; }
        public string Postcode { get; set; }
    }

    public class Basket_GiftCardSendEGC
    {
        public bool ShouldSend { get; set; }
        public string Reference { get; set; }
        public string EmailAddress { get; set; }
        public string Fromname { get; set; }
        public string Toname { get; set; }
        public string Message { get; set; }
    }

    public class Basket_AppoointmentItem
    {
        public string ServiceID { get; set; }
        public string TeamMemberID { get; set; }
        public double Price { get; set; }
        public string FormattedPrice
        {
            get
            {
                return GetFormattedPrice();
            }
        }
        public string StartTimeString { get; set; }
        public string EndTimeString { get; set; }
        public string UpgradeServiceID { get; set; }
        public string RoomID { get; set; }
        public List<string> UpgradeServiceIDs { get; set; }

        /// <summary>
        /// Whole minutes from start to end, e.g. "10:00" to "10:45" gives 45. Missing or unparsable
        /// times give 0, and an end before the start gives a negative value.
        /// </summary>
        public int ProcessingTime
        {
            get
            {
                if (!string.IsNullOrEmpty(StartTimeString) && !string.IsNullOrEmpty(EndTimeString))
                {
                    var success = DateTime.TryParse(StartTimeString, out DateTime startTime);
                    var success2 = DateTime.TryParse(EndTimeString, out DateTime endTime);
                    if (success && success2)
                    {
                        var timeSpan = endTime.Subtract(startTime);
                        return ((int)timeSpan.TotalMinutes);
                    }
                    return 0;
                }
                return 0;
            }
        }

        /// <summary>
        /// Sort key that reads "HH:mm" as hours plus minutes/100, e.g. "09:30" gives 9.30; because
        /// minutes stay below 60 this keeps clock order. A missing time gives 0, as does one
        /// without a colon, where split[1] is out of range and the exception is caught. An
        /// unparsable part counts as 0.
        /// </summary>
        public double TimeValueToOrder
        {
            get
            {
                try
                {
                    if (!string.IsNullOrEmpty(StartTimeString))
                    {
                        string[] split = StartTimeString.Split(':');
                        double.TryParse(split[0], out var hrs);
                        double.TryParse(split[1], out var mins);
                        var result = hrs + (mins * 0.01);
                        return result;
                    }
                    throw new Exception();
                }
                catch
                {
                    return 0;
                }
            }
        }

        string GetFormattedPrice()
        {
            return AppConstants.GetCurrency() + Price.ToString("F");
        }

        
    }

    public class UpgradeService
    {
        public string ServiceID { get; set; }
        public double Price { get; set; }
        public string FormattedPrice
        {
            get { return AppConstants.GetCurrency() + Price.ToString("F"); }
        }
    }

    public class SundriesTotal
    {
        public double Total { get; set; }
        public int Count { get; set; }
        public string FormattedTotal
        {
            get { return AppConstants.GetCurrency() + Total.ToString("F"); }
        }
        public string FormattedCount
        {
            // Singular only for exactly 1, e.g. 0 gives "0 items".
            get { return Count.ToString() + " " + (Count == 1 ? "item" : "items"); }
        }
    }
}
