/*
 * One booking line by service, team member and a start date string, with RoomID as an untyped
 * object.
 */
namespace MiriVan.Models
{
    public class APIRequest_NewBookingItem
    {
        public string ServiceId { get; set; }
        public string TeamMemberId { get; set; }
        public string StartDateD { get; set; }
        public object RoomID { get; set; }
    }
}
