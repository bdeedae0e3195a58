using System.Collections.Generic;

namespace MiriVan.Models
{
    /// <summary>
    /// The addresses of a postcode, with its town and county; Error is empty when found.
    /// </summary>
    public class AddressList
    {
        public string Error { get; set; }
        public string PostCode { get; set; }
        public string Town { get; set; }
        public string County { get; set; }
        public List<Address> Addresses { get; set; }
    }
}
