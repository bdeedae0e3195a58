/*
 * One booking line with every ID and time kept as a string; RoomID is typed object, so it accepts
 * any value.
 */
namespace MiriVan.Models
{
    public class APIRequest_BookingItem
    {
        public string SalonID { get; set; }
		public string ServiceID { get; set; }
		public string TeamMemberID { get; set; }
		public string SelectedDate { get; set; }
		public string StartDateTime { get; set; }
		public object RoomID { get; set; }
    }
}
