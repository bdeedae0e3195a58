/*
 * Holds a client ID, a recipient email and name, a sender name, a GCReference and a message.
 */
namespace MiriVan.Models
{
    public class APIRequest_SendEGC
    {
        public string ClientID { get; set; }
        public string ToEmail { get; set; }
        public string GCReference { get; set; }
        public string Fromname { get; set; }
        public string ToName { get; set; }
        public string Message { get; set; }
    }
}
