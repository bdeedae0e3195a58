/*
 * Holds one service's time slot with its start and end, gives both as 24-hour "HH:mm" strings for
 * display, and carries the booking options offered in that slot.
 */
using System;
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class TimeSlotOptions
    {
        public string ServiceID { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        public string FormattedStartTime
        {
            get
            {
                // The date part is dropped, so a 14:05 start on any day formats as "14:05".
                return StartTime.ToString("HH:mm");
            }
        }

        public string FormattedEndTime
        {
            get
            {
                return EndTime.ToString("HH:mm");
            }
        }

        public List<TimeSlotBookingOptions> BookingOptions { get; set; }
    }
}
