/*
 * Wraps an APIRequest_BookingSelectedItems under SelectedOptions for booking and payment requests.
 */
namespace MiriVan.Models
{
    public class APIRequest_BookingBase
    {
        public APIRequest_BookingSelectedItems SelectedOptions { get; set; }
    }

}
