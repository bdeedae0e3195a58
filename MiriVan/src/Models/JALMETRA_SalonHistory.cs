using System.Collections.Generic;

namespace MiriVan.Models
{
    /// <summary>
    /// The last salons visited, newest first.
    /// </summary>
    public class JALMETRA_SalonHistory
    {
        public bool HasHistory { get; set; }
        public List<JALMETRA_VisitedSalon> VisitedSalons { get; set; }
    }
}
