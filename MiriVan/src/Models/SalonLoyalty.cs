using System.Collections.Generic;

namespace MiriVan.Models
{
    /// <summary>
    /// The loyalty cards shown for a salon; on failure Success is false and Message says why.
    /// </summary>
    public class SalonLoyalty
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string SalonID { get; set; }
        public string SalonName { get; set; }
        public List<LoyaltyCard> Cards { get; set; }
    }
}
