namespace MiriVan.Models
{
    /// <summary>
    /// A reward given when the stamp count reaches StampRequired.
    /// </summary>
    public class LoyaltyCardReward
    {
        public int StampRequired { get; set; }
        public string Description { get; set; }
    }
}
