/*
 * Days of time slots, each with its date, availability, a ClosedDay string and that day's slots,
 * plus an Error string.
 */
using System;
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class TimeSlots
    {
        public List<TimeSlotDay> TimeSlotDays { get; set; }
        public string Error { get; set; }
    }

    public class TimeSlotDay
    {
        public DateTime Day { get; set; }
        public bool IsAvailable { get; set; }
        public string ClosedDay { get; set; }
        public List<TimeSlot> TimeSlots { get; set; }
    }
}
