using System.Collections.Generic;

namespace MiriVan.Models
{
    /// <summary>
    /// Products a team member recommended to the client, with a note.
    /// </summary>
    public class APIClientRecommendation
    {
        public string TeamMemberName { get; set; }
        public string Notes { get; set; }
        public List<APIClientRecProduct> Products { get; set; }
    }
}
