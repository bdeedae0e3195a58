namespace MiriVan.Models
{
    /// <summary>
    /// Response to a check-in, also used by the sundries order calls; each returns an OrderID.
    /// </summary>
    public class API_CheckIn_Response : BASE_API_Response
    {
        public API_CheckIn_Data Data { get; set; }
    }

    public class API_CheckIn_Data : BASE_API_Data
    {
        public string OrderID { get; set; }
    }
}
