namespace MiriVan.Models
{
    /// <summary>
    /// Log-in and register both send their fields under Register.
    /// </summary>
    public class API_LogIn_Request
    {
        public API_LogIn_Data Register { get; set; }
    }
}
