/*
 * Shapes of the GettokenIDforSalon reply. Data, inside the common response fields, carries TokenID
 * and BA_AppName.
 */
namespace MiriVan.Models
{
    /// <summary>
    /// Response to GettokenIDforSalon.
    /// </summary>
    public class JALMETRA_SalonTokenID_APIResponse : BASE_API_Response
    {
        public JALMETRA_SalonTokenID_APIData Data { get; set; }
    }

    public class JALMETRA_SalonTokenID_APIData : BASE_API_Data
    {
        public string TokenID { get; set; }
        public string BA_AppName { get; set; }
    }
}
