/*
 * A chosen date with its options, each naming a service, price, team member, room, and start and
 * end times as strings.
 */
using System;
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class SelectedTimeSlot
    {
        public DateTime SelectedDate { get; set; }
        public List<SelectedTimeSlotOptions> Options { get; set; }
    }

    public class SelectedTimeSlotOptions
    {
        public string ServiceID { get; set; }
        public double Price { get; set; }
        public string TeamMemberID { get; set; }
        public string StartTimeString { get; set; }
        public string EndTimeString { get; set; }
        public string RoomID { get; set; }
    }
}
