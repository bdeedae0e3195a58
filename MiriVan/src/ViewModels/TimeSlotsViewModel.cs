using MiriVan.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MiriVan.ViewModels
{
    /// <summary>
    /// Date and time picker for the basket's services. It starts on the first day of the slots it
    /// is given, builds the calendar around it and fetches the free slots of each day chosen
    /// through the find-appointments call.
    /// </summary>
    public class TimeSlotsViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised with the day to show: its slots, or IsAvailable false when it has none.
        /// </summary>
        public EventHandler<TimeSlotDay> TimeSlotChanged;

        public CalendarData Calendar { get; private set; }
        public DateTime SelectedDate { get; private set; }

        /// <summary>
        /// The months shown, counting the current one.
        /// </summary>
        private const int CalendarMonthCount = 3;

        // Days already fetched, so going back to a day does not ask the server again.
        private readonly Dictionary<DateTime, TimeSlotDay> Days = new Dictionary<DateTime, TimeSlotDay>();

        public TimeSlotsViewModel(EXAppViewModel basePageViewModel, TimeSlots data) : base(basePageViewModel)
        {
            if (data.TimeSlotDays != null)
            {
                foreach (var day in data.TimeSlotDays)
                {
                    Days[day.Day.Date] = day;
                }
            }
            SelectedDate = Days.Count > 0 ? Days.Keys.Min() : DateTime.Today;
            Calendar = GetCalendar();
        }

        /// <summary>
        /// Shows the slots of the chosen day. A reply for a day that is no longer the chosen one
        /// is dropped, so quick taps do not show an older day.
        /// </summary>
        public async Task CalendarDateChanged(DateTime date)
        {
            date = date.Date;
            SelectedDate = date;
            if (!Days.TryGetValue(date, out TimeSlotDay day))
            {
                var slots = await Base.GetTimeSlots(false, date);
                day = slots.TimeSlotDays?.FirstOrDefault(d => d.Day.Date == date);
                if (day == null)
                {
                    day = new TimeSlotDay { Day = date, IsAvailable = false, TimeSlots = new List<TimeSlot>() };
                }
                // Only an answer from the server is kept; a failed call is asked again next time.
                if (string.IsNullOrEmpty(slots.Error) || slots.Error == "No appointments can be found")
                {
                    Days[date] = day;
                }
            }
            if (SelectedDate == date)
            {
                TimeSlotChanged?.Invoke(this, day);
            }
        }

        /// <summary>
        /// Moves SelectedDate to the first day after the given one that has free slots. When none
        /// is found the given day is shown again, still without slots.
        /// </summary>
        public async Task FindNextAvailableDay(DateTime day)
        {
            var slots = await Base.GetTimeSlots(true, day.Date.AddDays(1));
            var next = slots.TimeSlotDays?.FirstOrDefault(d => d.IsAvailable && d.TimeSlots != null && d.TimeSlots.Count > 0);
            if (next == null)
            {
                await CalendarDateChanged(day);
                return;
            }
            Days[next.Day.Date] = next;
            SelectedDate = next.Day.Date;
            TimeSlotChanged?.Invoke(this, next);
        }

        /// <summary>
        /// Months from the current one on, each from today or its first day to its last, with the
        /// selected day marked and its month active. Days before the first free day, and days the
        /// client already has a booking on, are marked as such.
        /// </summary>
        private CalendarData GetCalendar()
        {
            var bookedDays = new HashSet<DateTime>();
            if (Base.ClientBookings != null)
            {
                foreach (var list in new[] { Base.ClientBookings.TodayBookings, Base.ClientBookings.FutureBookings })
                {
                    if (list != null)
                    {
                        foreach (var booking in list)
                        {
                            bookedDays.Add(booking.DateTime.Date);
                        }
                    }
                }
            }

            DateTime firstFree = Days.Count > 0 ? Days.Keys.Min() : DateTime.Today;
            DateTime firstMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            DateTime selectedMonth = new DateTime(SelectedDate.Year, SelectedDate.Month, 1);
            // The selected day's month is always shown, even when it lies beyond the usual count.
            int monthCount = Math.Max(CalendarMonthCount, (selectedMonth.Year - firstMonth.Year) * 12 + selectedMonth.Month - firstMonth.Month + 1);

            var calendar = new CalendarData { CalendarMonths = new List<CalendarMonth>() };
            for (int m = 0; m < monthCount; m++)
            {
                DateTime monthStart = firstMonth.AddMonths(m);
                var month = new CalendarMonth
                {
                    MonthName = monthStart.ToString("MMMM"),
                    IsActive = monthStart == selectedMonth,
                    CalendarDays = new List<CalendarDay>()
                };
                for (DateTime d = m == 0 ? DateTime.Today : monthStart; d < monthStart.AddMonths(1); d = d.AddDays(1))
                {
                    month.CalendarDays.Add(new CalendarDay
                    {
                        CalendarDate = d,
                        IsAvailable = d >= firstFree,
                        SelectedDate = d == SelectedDate,
                        HasAlreadyBooked = bookedDays.Contains(d)
                    });
                }
                calendar.CalendarMonths.Add(month);
            }
            return calendar;
        }
    }
}
