/*
 * Holds a list of booking lines under Options, with no client field.
 */
using MiriVan.Models;
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class APIRequest_BookingSelectedOption
    {
        public List<APIRequest_BookingItem> Options { get; set; }
    }
}
