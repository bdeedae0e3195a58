/*
 * Postcode lookup result with its own Error string, postcode, town, both counties and a list of
 * addresses; it does not derive from BASE_API_Response.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class API_PostCode_Response
    {
        public string Error { get; set; }
        public string PostCode { get; set; }
        public string Town { get; set; }
        public string PostalCounty { get; set; }
        public string TraditionalCounty { get; set; }
        public List<API_PostCode_AddressList> AddressInfoList { get; set; }
    }

   

}
