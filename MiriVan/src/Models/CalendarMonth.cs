/*
 * A named month with an IsActive flag and its list of CalendarDay entries.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class CalendarMonth
    {
        public bool IsActive { get; set; }
        public string MonthName { get; set; }
        public List<CalendarDay> CalendarDays { get; set; }
    }
}
