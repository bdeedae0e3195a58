/*
 * Same fields as the express deposit query, but the lines come wrapped in APIRequest_BookingBase.
 */
namespace MiriVan.Models
{
    public class APIRequest_GetDepositAmount_Obj
    {
        public APIRequest_BookingBase Request { get; set; }
        public string ClientID { get; set; }
        public string SalonID { get; set; }
        public string PromoCode { get; set; }
    }
}
