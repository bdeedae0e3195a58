namespace MiriVan.Models
{
    /// <summary>
    /// One address found for a postcode.
    /// </summary>
    public class API_PostCode_AddressList
    {
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string ShortAddress { get; set; }
    }
}
