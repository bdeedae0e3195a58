namespace MiriVan.Models
{
    /// <summary>
    /// Response to LogmeIn and Register; a log-in is good when it names the user's ID.
    /// </summary>
    public class API_LogIn_Response : BASE_API_Response
    {
        public API_LogIn_ResponseData Data { get; set; }
    }

    public class API_LogIn_ResponseData : BASE_API_Data
    {
        public string UserId { get; set; }
    }
}
