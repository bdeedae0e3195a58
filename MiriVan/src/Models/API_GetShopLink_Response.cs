namespace MiriVan.Models
{
    /// <summary>
    /// Response giving the address of the client's shop page.
    /// </summary>
    public class API_GetShopLink_Response : BASE_API_Response
    {
        public API_GetShopLink_Data Data { get; set; }
    }

    public class API_GetShopLink_Data : BASE_API_Data
    {
        public string ShopUrl { get; set; }
    }
}
