/*
 * Holds the months of a calendar, each a CalendarMonth with its days.
 */
namespace MiriVan.Models
{
    using System.Collections.Generic;

    public  class CalendarData
    {
        public List<CalendarMonth> CalendarMonths { get; set; }
    }
}
