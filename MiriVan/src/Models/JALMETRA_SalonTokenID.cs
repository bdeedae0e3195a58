namespace MiriVan.Models
{
    /// <summary>
    /// A salon's token ID from the directory: on success Message is the token, otherwise the
    /// error. HasApp tells whether the salon has an app of its own.
    /// </summary>
    public class JALMETRA_SalonTokenID
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public bool HasApp { get; set; }
    }
}
