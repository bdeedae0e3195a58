/*
 * One calendar date with flags for availability, selection, an existing booking, a closed day, a
 * special day and FavTMOff.
 */
using System;
namespace MiriVan.Models
{
    using System;

    public  class CalendarDay
    {
        public DateTime CalendarDate { get; set; }
        public bool IsAvailable { get; set; }
        public bool SelectedDate { get; set; }
        public bool HasAlreadyBooked { get; set; }
        public bool ClosedDay { get; set; }

        public bool SpecialDay { get; set; }

        public bool FavTMOff { get; set; }
    }

}
