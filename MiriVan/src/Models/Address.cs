namespace MiriVan.Models
{
    /// <summary>
    /// Address lines to fill in, and the one-line form to pick from.
    /// </summary>
    public class Address
    {
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string ShortAddress { get; set; }
    }
}
