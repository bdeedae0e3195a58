namespace MiriVan.Models
{
    /// <summary>
    /// A category of sundries.
    /// </summary>
    public class API_SundriesCategory
    {
        public string SundriesCategoryID { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
    }
}
