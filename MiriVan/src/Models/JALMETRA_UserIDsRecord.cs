namespace MiriVan.Models
{
    /// <summary>
    /// The user's client ID with one salon account.
    /// </summary>
    public class JALMETRA_UserIDsRecord
    {
        public string AccountCode { get; set; }
        public string UserID { get; set; }
    }
}
