namespace MiriVan.Models
{
    /// <summary>
    /// One recommended product, with its picture and retail price.
    /// </summary>
    public class APIClientRecProduct
    {
        public string Description { get; set; }
        public string MainImage { get; set; }
        public double RRP { get; set; }
    }
}
