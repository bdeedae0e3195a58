using System.Collections.Generic;

namespace MiriVan.Models
{
    /// <summary>
    /// A loyalty card as shown: stamps collected of the total, rewards and validity.
    /// </summary>
    public class LoyaltyCard
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public int CollectedStamps { get; set; }
        public int TotalStamps { get; set; }
        public List<LoyaltyCardReward> Rewards { get; set; }
        public string ValidUntil { get; set; }
        public int ValidUntilDays { get; set; }
        public bool IsExpired { get; set; }
    }
}
