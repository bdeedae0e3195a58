namespace MiriVan.Models
{
    /// <summary>
    /// One wanted service and the team member asked for.
    /// </summary>
    public class APIRESQUEST_FindAppointmentItem
    {
        public string ServiceID { get; set; }
        public string TeammemberID { get; set; }
    }
}
