namespace MiriVan.Models
{
    /// <summary>
    /// The client's edited record for SaveMyDetails.
    /// </summary>
    public class APIRequest_UpdateClient
    {
        public string ClientID { get; set; }
        public APIClient Register { get; set; }
    }
}
