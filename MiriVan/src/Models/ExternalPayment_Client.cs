namespace MiriVan.Models
{
    /// <summary>
    /// The paying client for the external payment page. Lower-case names are the page's keys.
    /// </summary>
    public class ExternalPayment_Client
    {
        public string id { get; set; }
        public string email { get; set; }
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string mobile { get; set; }
        public ExternalPayment_Client_Address address { get; set; }
    }
}
