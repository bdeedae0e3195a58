/*
 * Lists new booking lines under a lowercase services property.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class APIRequest_NewBookingItems
    {
        public List<APIRequest_NewBookingItem> services { get; set; }
    }
}
