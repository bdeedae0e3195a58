/*
 * Wraps the selected booking lines and ClientID under SelectedOptions for
 * APIRequest_MakeBooking_Obj.
 */
using MiriVan.Models;

namespace MiriVan.Models
{
    public class APIRequest_MakeBookingBase
    {
        public APIRequest_BookingSelectedOptions SelectedOptions { get; set; }
    }
}
