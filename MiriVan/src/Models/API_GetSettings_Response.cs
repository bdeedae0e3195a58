/*
 * The GetSettings reply: the common response fields, with the settings themselves in Data.
 */
namespace MiriVan.Models
{
    public class API_GetSettings_Response : BASE_API_Response
    {
        public APISettings Data { get; set; }
    }
}
