/*
 * Shapes of the GetMyBookings reply. Data holds the client's bookings and the sundry order items.
 * Each booking carries its order ID, salon, amount still to pay and a start stamp, plus one line
 * per service with its team member, image and start and end stamps.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    /// <summary>
    /// The client's bookings and the sundries ordered with them. Times are Unix seconds.
    /// </summary>
    public class API_GetMyBookings_Response : BASE_API_Response
    {
        public API_GetMyBookings_Data Data { get; set; }
    }

    public class API_GetMyBookings_Data : BASE_API_Data
    {
        public List<API_MyBooking> Bookings { get; set; }
        public List<API_OrderSundries> Sundries { get; set; }
    }

    public class API_MyBooking
    {
        public string BookingID { get; set; }
        public string OrderID { get; set; }
        public string Salon { get; set; }
        public double AmountToPay { get; set; }
        public int BookingDateTimeStamp { get; set; }
        public List<API_MyBookingLine> BookingLines { get; set; }
    }

    public class API_MyBookingLine
    {
        public string BookingLineId { get; set; }
        public string Description { get; set; }
        public string TeamMember { get; set; }
        public string TMImageURL { get; set; }
        public int StartTimeStamp { get; set; }
        public int EndTimeStamp { get; set; }
    }
}
