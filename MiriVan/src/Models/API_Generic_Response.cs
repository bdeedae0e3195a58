namespace MiriVan.Models
{
    /// <summary>
    /// Response of the calls that only report an outcome; Data may carry a message for the user.
    /// </summary>
    public class API_Generic_Response : BASE_API_Response
    {
        public API_Generic_Data Data { get; set; }
    }

    public class API_Generic_Data : BASE_API_Data
    {
        public string Message { get; set; }
    }
}
