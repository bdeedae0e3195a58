namespace MiriVan.Models
{
    /// <summary>
    /// What the client typed to log in or register, with the device details. Log-in fills only
    /// Email, Password and PlatformDetails.
    /// </summary>
    public class API_LogIn_Data
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Mobile { get; set; }
        public bool SmsOptout { get; set; }
        public bool EmailOptout { get; set; }
        public PlatformDetails PlatformDetails { get; set; }
        public string Faccesstoken { get; set; }
        public string FBemail { get; set; }
        public string Fid { get; set; }
    }
}
