/*
 * Payload for an external payment: amount, requested method, salon, currency sign, order and promo
 * fields, memo, shipping details, publishable key, spid and the client, with enableklarna and
 * allowsetup flags.
 */
using static MiriVan.Services.Constants;
namespace MiriVan.Models
{
    public class ExternalPayment_Request
    {
        public double amount { get; set; }
        public bool enableklarna { get; set; }
        public string requestedpaymentmethod { get; set; }
        public string selectedsalonid { get; set; }
        public string currencysign { get; set; }
        public string orderid { get; set; }
        /// <summary>
        /// The items field is a plain string, not one of the typed item lists.
        /// </summary>
        public string items { get; set; }
        public string bookingmemo { get; set; }
        public string promocode { get; set; }
        public string shippingaddress { get; set; }
        public string shippingnotes { get; set; }
        public string stripepublishablekey { get; set; }
        public string spid { get; set; }
        public ExternalPayment_Client client { get; set; }
        public bool allowsetup { get; set; }
    }

   
}
