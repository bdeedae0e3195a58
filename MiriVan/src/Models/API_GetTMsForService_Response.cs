using System.Collections.Generic;

namespace MiriVan.Models
{
    /// <summary>
    /// Team members who do a service, each with its duration and price for that service.
    /// </summary>
    public class API_GetTMsForService_Response : BASE_API_Response
    {
        public API_GetTMsForService_Data Data { get; set; }
    }

    public class API_GetTMsForService_Data : BASE_API_Data
    {
        public List<API_ServiceTeamMember> TeamMembers { get; set; }
    }

    public class API_ServiceTeamMember
    {
        public string TeamMemberID { get; set; }
        public string TeamMember { get; set; }
        public string ImageLink { get; set; }
        /// <summary>
        /// Minutes.
        /// </summary>
        public string Duration { get; set; }
        /// <summary>
        /// Formatted price, currency sign included.
        /// </summary>
        public string Price { get; set; }
        public double Order { get; set; }
        public bool Disablenewclientbookingonline { get; set; }
    }
}
