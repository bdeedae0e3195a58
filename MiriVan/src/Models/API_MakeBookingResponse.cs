/*
 * Booking response whose data adds a single Result string to BASE_API_Data.
 */
namespace MiriVan.Models
{
    public class API_MakeBookingResponse : BASE_API_Response
    {
        public API_MakeBookingData Data { get; set; }
    }


    public class API_MakeBookingData : BASE_API_Data
    {
        public string Result { get; set; }
    }

}
