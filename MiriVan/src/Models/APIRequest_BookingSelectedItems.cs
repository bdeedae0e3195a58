/*
 * Groups the chosen booking lines in items together with a single ClientID.
 */
using System.Collections.Generic;
using MiriVan.Models;

namespace MiriVan.Models
{
    public class APIRequest_BookingSelectedItems
    {
        public List<APIRequest_BookingItem> items{ get; set; }
		public string ClientID { get; set; }
    }
}
