/*
 * Upload response whose data does not derive from BASE_API_Data and holds only ImageLink.
 */
namespace MiriVan.Models
{
    public class API_UploadImage_Response : BASE_API_Response
    {
        public API_UploadImage_Data Data { get; set; }
    }

    public class API_UploadImage_Data
    {
        public string ImageLink { get; set; }
    }
}
