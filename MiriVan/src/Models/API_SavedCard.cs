namespace MiriVan.Models
{
    /// <summary>
    /// A card the client saved with the payment provider; only its last four digits are known.
    /// </summary>
    public class API_SavedCard
    {
        public string CardID { get; set; }
        public string Last4 { get; set; }
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
    }
}
