using System.Collections.Generic;

namespace MiriVan.Models
{
    /// <summary>
    /// The client's gift cards; also the answer to buying one.
    /// </summary>
    public class API_MyGiftCards_Response : BASE_API_Response
    {
        public API_MyGiftCards_Data Data { get; set; }
    }

    public class API_MyGiftCards_Data : BASE_API_Data
    {
        public List<API_MyGiftCard> GiftCards { get; set; }
    }

    /// <summary>
    /// ValidFromDate and ExpiryDate are Unix seconds.
    /// </summary>
    public class API_MyGiftCard
    {
        public string Reference { get; set; }
        public string Notes { get; set; }
        public double Value { get; set; }
        public double Balance { get; set; }
        public int ValidFromDate { get; set; }
        public int ExpiryDate { get; set; }
    }
}
