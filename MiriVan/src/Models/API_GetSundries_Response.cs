/*
 * Reply that lists sundries: the common response fields, with Data holding the API_Sundry
 * products.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class API_GetSundries_Response : BASE_API_Response
    {
        public API_GetSundries_Data Data { get; set; }
    }

    public class API_GetSundries_Data : BASE_API_Data
    {
        public List<API_Sundry> Sundries { get; set; }
    }
}
