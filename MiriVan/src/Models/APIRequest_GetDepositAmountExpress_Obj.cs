/*
 * Deposit query built from APIRequest_NewBookingItems lines plus client, salon and promo code.
 */
namespace MiriVan.Models
{
    public class APIRequest_GetDepositAmountExpress_Obj
    {
        public APIRequest_NewBookingItems Items { get; set; }
        public string ClientID { get; set; }
        public string SalonID { get; set; }
        public string PromoCode { get; set; }
    }
}
