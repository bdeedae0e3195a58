using System.Collections.Generic;

namespace MiriVan.Models
{
    /// <summary>
    /// Free slots; each slot is a list of one entry per service, in booking order.
    /// </summary>
    public class API_FindAppointments_Response : BASE_API_Response
    {
        public API_FindAppointments_Data Data { get; set; }
    }

    public class API_FindAppointments_Data : BASE_API_Data
    {
        public List<List<API_FindAppointments_Slot>> Slots { get; set; }
    }

    /// <summary>
    /// One service within a slot. StartDate and FinishDate are Unix seconds.
    /// </summary>
    public class API_FindAppointments_Slot
    {
        public string ServiceID { get; set; }
        public string ServiceDescription { get; set; }
        public int StartDate { get; set; }
        public int FinishDate { get; set; }
        public string BookingOptionId { get; set; }
        public string TeamMemberID { get; set; }
        public string TeamMemberNickname { get; set; }
        public string TeamMemberImage { get; set; }
        public double Price { get; set; }
        public string RoomID { get; set; }
    }
}
