/*
 * Builds a time slot tree. A TimeSlot spans a start and an end and offers TimeSlotItem entries per
 * service. Each entry lists TimeSlotBookingOptions with team member, price and room.
 */
using System;
using System.Collections.Generic;

namespace MiriVan.Models
{
    using System;
    using System.Collections.Generic;

    

    public class TimeSlot
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// "HH:mm" is a 24-hour clock with leading zeros, so 9:05 in the evening shows as 21:05 and
        /// 9:05 in the morning as 09:05.
        /// </summary>
        public string FormattedStartTime { get { return StartTime.ToString("HH:mm"); } }
        public string FormattedEndTime { get { return EndTime.ToString("HH:mm"); } }

        public List<TimeSlotItem> TimeSlotOptions { get; set; }
    }

    public class TimeSlotItem
    {
        public string ServiceID { get; set; }
        public string ServiceName { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string FormattedStartTime { get { return StartTime.ToString("HH:mm"); } }
        public string FormattedEndTime { get { return EndTime.ToString("HH:mm"); } }
        public List<TimeSlotBookingOptions> BookingOptions { get; set; }
    }

    public class TimeSlotBookingOptions
    {
        public string BookingOptionID { get; set; }
        public string TeamMemberID { get; set; }
        public string TeamMemberImageSrc { get; set; }
        public string TeamMemberName { get; set; }
        public double Price { get; set; }
        /// <summary>
        /// RoomID is a string here, unlike the object-typed RoomID on request lines.
        /// </summary>
        public string RoomID { get; set; }
    }
}
