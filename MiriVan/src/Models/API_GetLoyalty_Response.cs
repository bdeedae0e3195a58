using System.Collections.Generic;

namespace MiriVan.Models
{
    /// <summary>
    /// The client's loyalty cards and stamps.
    /// </summary>
    public class API_GetLoyalty_Response : BASE_API_Response
    {
        public API_GetLoyalty_Data Data { get; set; }
    }

    public class API_GetLoyalty_Data : BASE_API_Data
    {
        public List<API_LoyaltyCard> LoyaltyCards { get; set; }
    }

    /// <summary>
    /// A card for one salon, or for every salon when SalonID is "ALL". Up to four rewards, each
    /// reached at its stamp count; a count of 0 means no reward.
    /// </summary>
    public class API_LoyaltyCard
    {
        public string LoyaltyCardID { get; set; }
        public string LoyaltyCardName { get; set; }
        public string SalonID { get; set; }
        public string SalonName { get; set; }
        public int TotalStampCount { get; set; }
        public int ClientStampsCollected { get; set; }
        public int ValidityinDays { get; set; }
        public int PromotionStamp1 { get; set; }
        public string PromotionText1 { get; set; }
        public int PromotionStamp2 { get; set; }
        public string PromotionText2 { get; set; }
        public int PromotionStamp3 { get; set; }
        public string PromotionText3 { get; set; }
        public int PromotionStamp4 { get; set; }
        public string PromotionText4 { get; set; }
    }
}
