/*
 * Splits a client's bookings into today, future and past lists, with an Error string beside them.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class ClientBookings
    {
        public string Error { get; set; }
        public List<ClientBooking> TodayBookings { get; set; }
        public List<ClientBooking> FutureBookings { get; set; }
        public List<ClientBooking> PastBookings { get; set; }
    }
}
