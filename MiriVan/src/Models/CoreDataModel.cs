/*
 * Bundles app settings, home salon and gift card data with an Error string.
 */
namespace MiriVan.Models
{
    public class CoreDataModel
    {
        public string Error { get; set; }
        public APPSettings Settings { get; set; }
        public HomeSalon HomeSalon { get; set; }
        public API_GetGiftCards_Data GiftCards { get; set; }
    }
}
