/*
 * A data-only model of the settings that the server sends in the Data part of the GetSettings
 * reply, carrying the common BASE_API_Data fields. It holds the currency, the image and social or
 * legal link addresses, the BA_ app links and share message, and the gift card sale type and
 * salon. It also holds the payment processor's publishable key and the on/off switches for
 * postcode lookup, sundries, points, online product sales and "from" prices. It has no logic, so
 * any value the server leaves out keeps its default: null for text, 0 for OnlineGCSaleType, false
 * for the switches.
 */
namespace MiriVan.Models
{
    /// <summary>
    /// The app's settings as GetSettings returns them; turned into APPSettings for the pages.
    /// </summary>
    public class APISettings : BASE_API_Data
    {
        public string Currency { get; set; }
        public string LogoImage { get; set; }
        public string BackgroundImage { get; set; }
        public string GiftcardImage { get; set; }
        public string WebsiteLink { get; set; }
        public string FacebookLink { get; set; }
        public string InstaLink { get; set; }
        public string TwitterLink { get; set; }
        public string PrintestLink { get; set; }
        public string ShopLink { get; set; }
        public string TermsLink { get; set; }
        public string PrivacyLink { get; set; }
        public string BA_AndroidAPPLink { get; set; }
        public string BA_IOSAPPLink { get; set; }
        public string BA_ShareMessage { get; set; }
        /// <summary>
        /// 1 eGiftCard, 2 Postal, anything else disabled.
        /// </summary>
        public int OnlineGCSaleType { get; set; }
        public string GCSalonID { get; set; }
        public string StripePublishableKey { get; set; }
        public bool EnablePostcodeLookup { get; set; }
        public bool EnableSundries { get; set; }
        public bool IsPointsEnabled { get; set; }
        public bool SellProductsOnLine { get; set; }
        public bool FromPriceEnabledOnline { get; set; }
    }
}
