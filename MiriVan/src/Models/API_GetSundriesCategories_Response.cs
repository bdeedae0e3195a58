/*
 * Reply that lists sundry categories: the common response fields, with Data holding a list of
 * API_SundriesCategory entries.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class API_GetSundriesCategories_Response : BASE_API_Response
    {
        public API_GetSundriesCategories_Data Data { get; set; }
    }

    public class API_GetSundriesCategories_Data : BASE_API_Data
    {
        public List<API_SundriesCategory> SundriesCategories { get; set; }
    }
}
