/*
 * Appointment line for external payment with start and finish date strings and an untyped RoomID.
 */
namespace MiriVan.Models
{
    public class ExternalPayment_AppointmentItem
    {
        public string ServiceId { get; set; }
        public string TeamMemberId { get; set; }
        public string StartDateD { get; set; }
        public string FinishDateD { get; set; }
        public object RoomID { get; set; }
    }
}
