namespace MiriVan.Models
{
    /// <summary>
    /// Who a gift card is for and where it goes, for the external payment page.
    /// </summary>
    public class ExternalPayment_GiftCardClientData
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string email { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Town { get; set; }
        public string County { get; set; }
        public string Postcode { get; set; }
        public string to { get; set; }
        public string from { get; set; }
        public string message { get; set; }
    }
}
