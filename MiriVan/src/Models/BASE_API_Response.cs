/*
 * Shared bases: BASE_API_Response carries the top-level Status, Message and Type, and
 * BASE_API_Data carries a payload-level Error.
 */
namespace MiriVan.Models
{
    public class BASE_API_Response
    {
        public string Status { get; set; }
        public string Message { get; set; }
        public int Type { get; set; }
    }

    public class BASE_API_Data
    {
        public string Error { get; set; }
    }
}
