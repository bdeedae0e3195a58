/*
 * Payment request that bundles the booking selection with client and salon IDs, a payment token or
 * saved card ID, the amount as a string, promo code, memo, order ID and flags for a new card and
 * for saving it.
 */
using MiriVan.Models;

namespace MiriVan.Models
{
    public class APIRequest_MakePayment
    {
       

        public APIRequest_BookingBase SelectedOptions { get; set; }
        public string ClientID { get; set; }
        public string SalonID { get; set; }
        public string StripeTokenID { get; set; }
        public bool NewCard { get; set; }
        public string CardID { get; set; }
        public string Amount { get; set; }
        public string PromoCode { get; set; }
        public string Memo { get; set; }
        public bool SaveCard { get; set; }
        public string OrderID { get; set; }
    }
}
