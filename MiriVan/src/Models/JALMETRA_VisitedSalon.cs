using System;

namespace MiriVan.Models
{
    /// <summary>
    /// A salon the user opened in the directory app, kept in the visit history.
    /// </summary>
    public class JALMETRA_VisitedSalon
    {
        public string SalonID { get; set; }
        public string AccountCode { get; set; }
        public string Name { get; set; }
        public bool HasImage { get; set; }
        public string ImageLink { get; set; }
        public DateTime LastVisited { get; set; }
        public JALMETRA_SalonTokenID TokenIDObj { get; set; }
    }
}
