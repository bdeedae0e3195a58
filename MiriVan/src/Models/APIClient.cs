using System.Collections.Generic;

namespace MiriVan.Models
{
    /// <summary>
    /// The client's record as GetMyDetails returns it and SaveMyDetails takes it back. IsLoggedIn
    /// and IsNewClient are set by the app, and Error is empty only for a good record.
    /// </summary>
    public class APIClient
    {
        public string Error { get; set; }
        public bool IsLoggedIn { get; set; }
        public bool IsNewClient { get; set; }

        public string Cid { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Town { get; set; }
        public string County { get; set; }
        public string Postcode { get; set; }
        public int BYear { get; set; }
        public int BMonth { get; set; }
        public int BDay { get; set; }
        public bool EmailOptout { get; set; }
        public bool SmsOptout { get; set; }
        public string Clientimage { get; set; }
        public int PointsBalance { get; set; }
        public List<APIClientRecommendation> Recommendations { get; set; }
    }
}
