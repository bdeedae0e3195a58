/*
 * Response whose data carries a list of API_SavedCard entries under Cards.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class API_GetSavedCards_Response : BASE_API_Response
    {
        public API_SavedCards_Data Data { get; set; }
    }

    public class API_SavedCards_Data : BASE_API_Data
    {
        public List<API_SavedCard> Cards { get; set; }
    }
}
