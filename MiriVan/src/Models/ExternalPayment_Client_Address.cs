namespace MiriVan.Models
{
    /// <summary>
    /// The paying client's address for the external payment page.
    /// </summary>
    public class ExternalPayment_Client_Address
    {
        public string address1 { get; set; }
        public string address2 { get; set; }
        public string town { get; set; }
        public string county { get; set; }
        public string postcode { get; set; }
    }
}
