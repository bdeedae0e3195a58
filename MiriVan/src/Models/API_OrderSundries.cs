namespace MiriVan.Models
{
    /// <summary>
    /// A sundry ordered with a booking, and its order status.
    /// </summary>
    public class API_OrderSundries
    {
        public string OrderID { get; set; }
        public string SundriesID { get; set; }
        public string Title { get; set; }
        public int Quantity { get; set; }
        public string StatusD { get; set; }
    }
}
