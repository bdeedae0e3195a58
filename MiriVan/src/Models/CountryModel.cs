namespace MiriVan.Models
{
    /// <summary>
    /// A country and its dialling code, without the '+'.
    /// </summary>
    public class CountryModel
    {
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
    }
}
