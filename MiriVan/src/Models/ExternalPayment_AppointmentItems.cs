/*
 * Wraps appointment lines in a lowercase services list.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class ExternalPayment_AppointmentItems
    {
        public List<ExternalPayment_AppointmentItem> services { get; set; }
       
    }
}
