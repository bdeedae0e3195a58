using System.Collections.Generic;

namespace MiriVan.Models
{
    /// <summary>
    /// Free-slot search: the services wanted, from FirstDate (dd/MM/yyyy) on.
    /// </summary>
    public class APIREQUEST_FindAppointments
    {
        public string FirstDate { get; set; }
        public string SalonID { get; set; }
        public List<APIRESQUEST_FindAppointmentItem> Items { get; set; }
    }
}
