/*
 * Booking request: the wrapped selected lines plus client, salon and promo code strings and a
 * RescheduleID.
 */
namespace MiriVan.Models
{
    public class APIRequest_MakeBooking_Obj
    {
        public APIRequest_MakeBookingBase Request { get; set; }
        public string ClientID { get; set; }
        public string SalonID { get; set; }
        public string PromoCode { get; set; }
        public string RescheduleID { get; set; }
    }
}
