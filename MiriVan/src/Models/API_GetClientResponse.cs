using System.Collections.Generic;

namespace MiriVan.Models
{
    /// <summary>
    /// Response to GetMyDetails; the client is the first in the list.
    /// </summary>
    public class API_GetClientResponse : BASE_API_Response
    {
        public API_GetClient_Data Data { get; set; }
    }

    public class API_GetClient_Data : BASE_API_Data
    {
        public List<APIClient> Clients { get; set; }
    }
}
