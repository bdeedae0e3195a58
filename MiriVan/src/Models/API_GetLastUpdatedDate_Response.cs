/*
 * Response model whose Data holds refresh timestamps as text and a Blue flag; API_GetTenantByLogin
 * reads its RefreshedOn value as its result.
 */
using MiriVan.Services;

namespace MiriVan.Models
{
    public class API_GetLastUpdatedDate_Response: BASE_API_Response
    {
        public API_GetLastUpdatedDate_Data Data { get; set; }
    }

    public class API_GetLastUpdatedDate_Data
    {
        public string RefreshedOnString { get; set; }
        public string RefreshedOn { get; set; }
        public bool Blue { get; set; }
    }
}
