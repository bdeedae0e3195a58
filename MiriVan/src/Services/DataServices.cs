/*
 * Turns booking API responses into screen models: appointment slots grouped by day, time and
 * service, a client's bookings split into today, future and past, and services grouped by
 * subcategory. Each public method rethrows an API error string and catches every exception, so
 * callers get an object carrying the message instead of a thrown error. GetAPIMyBookings also
 * reads and writes NotificationStorage, a list of booking IDs that already have a reminder, so
 * repeated calls add each reminder once.
 */
using MiriVan.Models;
using static MiriVan.Services.LocalStorageService;
using Plugin.LocalNotification;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using System.Threading.Tasks;

namespace MiriVan.Services
{
    public static class DataServices
    {
        /// <summary>
        /// Builds a day, then time, then service, then team member tree. Every step appends to the
        /// last day, slot or option, so the grouping only works because the input is sorted first.
        /// </summary>
        public static async Task<TimeSlots> GetTimeSlots(APIREQUEST_FindAppointments request, bool nextAvailability = false)
        {
            try
            {
                var apiSlots = await RensanorAPIService.API_FindAppointments(request, nextAvailability);
                if (!string.IsNullOrEmpty(apiSlots.Error))
                {
                    throw new Exception(apiSlots.Error);
                }
                TimeSlots slots = new TimeSlots() { TimeSlotDays = new List<TimeSlotDay>() };
                // Each API slot is a list of segments: the first gives the start, the last gives
                // the finish. An empty segment list throws here or below and ends in the Error
                // result.
                apiSlots.Slots = apiSlots.Slots.OrderBy(x => x[0].StartDate).ThenBy(y => y.Last().FinishDate).ToList();
                foreach (var slot in apiSlots.Slots)
                {
                    var StartTime = GetDateTimeFromTimeStamp(slot[0].StartDate);
                    var EndTime = GetDateTimeFromTimeStamp(slot.Last().FinishDate);
                    // Slots starting within ten minutes of now are dropped.
                    if (StartTime > DateTime.Now.AddMinutes(10))
                    {
                        // Input is sorted by start, so a new day entry is only needed when the
                        // start date differs from the previous slot's.
                        if (slots.TimeSlotDays.Count == 0 || slots.TimeSlotDays.Last().Day != StartTime.Date)
                        {
                            slots.TimeSlotDays.Add(new TimeSlotDay { Day = StartTime.Date, IsAvailable = true, TimeSlots = new List<TimeSlot>() });
                        }
                        // Consecutive slots with the same HH:mm start and end share one TimeSlot.
                        // For example, two 09:00–10:00 slots with team members A and B give one
                        // TimeSlot whose option lists A then B.
                        if (slots.TimeSlotDays.Last().TimeSlots.Count == 0 || slots.TimeSlotDays.Last().TimeSlots.Last().FormattedStartTime != StartTime.ToString("HH:mm")
                            || slots.TimeSlotDays.Last().TimeSlots.Last().FormattedEndTime != EndTime.ToString("HH:mm"))
                        {
                            slots.TimeSlotDays.Last().TimeSlots.Add(new TimeSlot { StartTime = StartTime, EndTime = EndTime, TimeSlotOptions = new List<TimeSlotItem>() });
                        }

                        // Only the first option's ServiceID is compared with the first segment. A
                        // merged slot for the same service reuses the existing options instead of
                        // adding duplicates.
                        if (slots.TimeSlotDays.Last().TimeSlots.Last().TimeSlotOptions.Count == 0
                            || slots.TimeSlotDays.Last().TimeSlots.Last().TimeSlotOptions[0].ServiceID != slot[0].ServiceID)
                        {
                            foreach (var sotSlot in slot)
                            {
                                slots.TimeSlotDays.Last().TimeSlots.Last().TimeSlotOptions.Add(new TimeSlotItem { ServiceID = sotSlot.ServiceID, ServiceName = sotSlot.ServiceDescription, StartTime = GetDateTimeFromTimeStamp(sotSlot.StartDate), EndTime = GetDateTimeFromTimeStamp(sotSlot.FinishDate), BookingOptions = new List<TimeSlotBookingOptions>() });

                            }
                        }
                        // Each segment goes to the first option with its ServiceID. A booking
                        // option is skipped only if it equals the last one already added, so only
                        // adjacent repeats are removed.
                        foreach (var opt in slot)
                        {
                            foreach (var option in slots.TimeSlotDays.Last().TimeSlots.Last().TimeSlotOptions)
                            {
                                if (option.ServiceID == opt.ServiceID)
                                {
                                    if (option.BookingOptions.Count > 0 && option.BookingOptions.Last().BookingOptionID == opt.BookingOptionId)
                                        break;
                                    option.BookingOptions.Add(new TimeSlotBookingOptions { TeamMemberImageSrc = opt.TeamMemberImage, TeamMemberName = opt.TeamMemberNickname, BookingOptionID = opt.BookingOptionId, TeamMemberID = opt.TeamMemberID, Price = opt.Price, RoomID = opt.RoomID });
                                    break;
                                }
                            }
                        }

                    }
                }
                return slots;
            }
            catch (Exception ex)
            {
                return new TimeSlots { Error = ex.Message };
            }
        }

        /// <summary>
        /// Treats the value as seconds since the Unix epoch and returns the UTC clock time with no
        /// conversion to local time; 0 gives 1970-01-01 00:00.
        /// </summary>
        public static DateTime GetDateTimeFromTimeStamp(int timeStamp)
        {
            return DateTimeOffset.FromUnixTimeSeconds(timeStamp).DateTime;
        }

        /// <summary>
        /// Classifies each booking by its line times and creates a local reminder for each upcoming
        /// booking not yet recorded.
        /// </summary>
        public static async Task<ClientBookings> GetAPIMyBookings(string clientID)
        {
            try
            {
                var apiBookings = await RensanorAPIService.API_GetMyBookings(clientID);
                if (!string.IsNullOrEmpty(apiBookings.Error))
                {
                    throw new Exception(apiBookings.Error);
                }
                ClientBookings data = new ClientBookings { FutureBookings = new List<ClientBooking>(), PastBookings = new List<ClientBooking>(), TodayBookings = new List<ClientBooking>() };
                // Newest booking first, though FutureBookings is re-sorted oldest first below.
                apiBookings.Bookings = apiBookings.Bookings.OrderByDescending(x => x.BookingDateTimeStamp).ToList();
                foreach (var booking in apiBookings.Bookings)
                {
                    // Sorting lines by start makes index 0 the earliest line. A booking with no
                    // lines throws and turns the whole result into an error.
                    booking.BookingLines = booking.BookingLines.OrderBy(x => x.StartTimeStamp).ToList();
                    var startDate = GetDateTimeFromTimeStamp(booking.BookingLines[0].StartTimeStamp);
                    List<API_OrderSundries> sundries = new List<API_OrderSundries>();
                    // Sundries for this order are merged by SundriesID plus StatusD. Quantities
                    // are added onto the first matching API object, so entries of 1 and 2 for the
                    // same pair become one entry of 3.
                    if (!string.IsNullOrEmpty(booking.OrderID) && apiBookings.Sundries != null && apiBookings.Sundries.Count > 0)
                    {
                        foreach (var sundry in apiBookings.Sundries)
                        {
                            if (sundry.OrderID == booking.OrderID)
                            {
                                if (sundries.Count > 0)
                                {
                                    bool inList = false;
                                    foreach (var item in sundries)
                                    {
                                        if (item.SundriesID == sundry.SundriesID && item.StatusD == sundry.StatusD)
                                        {
                                            inList = true;
                                            item.Quantity += sundry.Quantity;
                                            break;
                                        }
                                    }
                                    if (!inList)
                                    {
                                        sundries.Add(sundry);
                                    }
                                }
                                else
                                {
                                    sundries.Add(sundry);
                                }
                            }
                        }
                    }
                    var clientBooking = new ClientBooking
                    {
                        OrderID = booking.OrderID,
                        AmountToPay = booking.AmountToPay,
                        BookingID = booking.BookingID,
                        Salon = booking.Salon,
                        Date = startDate.ToString("dd MMMM yyyy"),
                        DateTime = startDate,
                        Lines = new List<ClientBookingLine>(),
                        Sundries = sundries
                    };
                    foreach (var bl in booking.BookingLines)
                    {
                        string startTime = GetDateTimeFromTimeStamp(bl.StartTimeStamp).ToString("HH:mm");
                        // Drops a leading zero, so "09:30" is shown as "9:30"; "10:00" is
                        // unchanged.
                        if (startTime.StartsWith('0'))
                            startTime = startTime.Substring(1);

                        string endTime = GetDateTimeFromTimeStamp(bl.EndTimeStamp).ToString("HH:mm");
                        if (endTime.StartsWith('0'))
                            endTime = endTime.Substring(1);

                        clientBooking.Lines.Add(new ClientBookingLine
                        {
                            BookingLineID = bl.BookingLineId,
                            Description = bl.Description,
                            StartTime = startTime,
                            EndTime = endTime,
                            EndDateTime = GetDateTimeFromTimeStamp(bl.EndTimeStamp),
                            TeamMember = bl.TeamMember,
                            TeamMemberImage = bl.TMImageURL
                        });
                    }
                    // A booking whose last line ends today, and ended less than an hour ago or not
                    // at all, goes only to TodayBookings. It skips the future list and so never
                    // gets a reminder below.
                    if (clientBooking.Lines.Last().EndDateTime.Date == DateTime.Today)
                    {
                        if (clientBooking.Lines.Last().EndDateTime.AddHours(1) > DateTime.Now)
                        {
                            data.TodayBookings.Add(clientBooking);
                            data.FutureBookings = data.FutureBookings.OrderBy(x => x.DateTime).ToList();
                            continue;
                        }
                    }
                    // Other bookings stay in the future list until an hour after their first line
                    // ends. A first line ending 14:00 is still future at 14:30 and past from
                    // 15:00.
                    if (clientBooking.Lines[0].EndDateTime.AddHours(1) > DateTime.Now)
                        data.FutureBookings.Add(clientBooking);
                    else
                        data.PastBookings.Add(clientBooking);
                    // Keeps FutureBookings soonest first, which reverses the descending input
                    // order.
                    data.FutureBookings = data.FutureBookings.OrderBy(x => x.DateTime).ToList();
                }
                foreach (var booking in data.FutureBookings)// set up notifications
                {
                    // The stored booking ID list prevents a second reminder on later calls.
                    bool exists = NotificationStorage.Check(booking.BookingID);
                    if (!exists)
                    {
                        var notificationData = NotificationStorage.Get();

                        // Whether the booking starts more than 30 minutes from now decides if the
                        // reminder gets a scheduled time.
                        bool futureNot = booking.DateTime.AddMinutes(-30) > DateTime.Now;
                        // The ID is 1 when nothing is stored and otherwise the stored count times
                        // 1000; with two stored IDs the next reminder uses 2000.
                        var id = notificationData.Count == 0 ? 1 : notificationData.Count * 1000;

                        var notification = new NotificationRequest()
                        {
                            NotificationId = id,
                            Title = "Your appointment starts soon",
                            Description = App.AccountCode == "hrt001" ? "" : "Don't forget to check in when you are in the salon",
                            ReturningData = booking.BookingID
                        };
                        // A scheduled time is only set when it is still in the future; otherwise
                        // the request is shown with no NotifyTime.
                        if (futureNot)
                        {
                            notification.Schedule.NotifyTime = booking.DateTime.AddMinutes(-30);
                        }
                        await LocalNotificationCenter.Current.Show(notification);
                        // Saving after Show records the booking so it is not notified again.
                        notificationData.Add(booking.BookingID);
                        NotificationStorage.Save(notificationData);
                    }
                }
                return data;
            }
            catch (Exception ex)
            {
                return new ClientBookings { Error = ex.Message };
            }

        }

        /// <summary>
        /// Fetches one team member's services for a salon and groups them by subcategory name.
        /// </summary>
        public static async Task<List<ServiceCategory>> GetServicesForTeamMember(string salonID, string teamMemberID)
        {
            try
            {
                var apiServices = await RensanorAPIService.API_GetServicesForTeamMembers(salonID, teamMemberID);
                if (!string.IsNullOrEmpty(apiServices.Error))
                {
                    throw new Exception(apiServices.Error);
                }
                var services = GetServiceCategories(apiServices.Services, true);
                return services;
            }
            catch (Exception ex)
            {
                // Failures come back as a single category with CategoryID "error" and the message
                // as its name, so callers must check for that marker.
                return new List<ServiceCategory> { new ServiceCategory { CategoryID = "error", CategoryName = ex.Message } };
            }
        }


        /// <summary>
        /// Groups services into categories by walking a sorted list and starting a new category
        /// whenever SubCategory differs from the previous service's. Services with the same name
        /// must therefore end up next to each other after sorting.
        /// </summary>
        static List<ServiceCategory> GetServiceCategories(List<APIService> rawServices, bool forTeamMember = false)
        {
            try
            {
                List<ServiceCategory> categories = new List<ServiceCategory>();
                if (!forTeamMember)
                {
                    // The general list follows the subcategory sequence order; the team member
                    // list is sorted alphabetically by subcategory name.
                    rawServices = rawServices.OrderBy(x => x.SubCategorySequence).ToList();
                }
                else
                {
                    rawServices = rawServices.OrderBy(x => x.SubCategory).ToList();
                }
                for (int i = 0; i < rawServices.Count; i++)
                {
                    var service = rawServices[i];
                    if (categories.Count == 0 || categories.Last().CategoryName != service.SubCategory)
                    {
                        // The category takes its image from the first service in it. CategoryID is
                        // left unset on success.
                        categories.Add(new ServiceCategory { CategoryName = service.SubCategory, Image = service.SubCategoryImage, Services = new List<APIService> { service } });
                    }
                    else
                    {
                        categories.Last().Services.Add(service);
                    }
                }
                return categories;
            }
            catch (Exception ex)
            {
                // Same error marker as GetServicesForTeamMember, so both methods report a failure
                // the same way.
                return new List<ServiceCategory> { new ServiceCategory { CategoryID = "error", CategoryName = ex.Message } };
            }

        }
    }
}
