/*
 * Has the same list shape as APIRequest_BookingSelectedOption plus a ClientID;
 * APIRequest_MakeBookingBase wraps it.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class APIRequest_BookingSelectedOptions
    {
        public List<APIRequest_BookingItem> Options { get; set; }
        public string ClientID { get; set; }
    }
}
