/*
 * App-wide settings: store, legal, website, shop and social links, logo, background and gift card
 * image links, and feature flags for selling online, sundries, points, postcode lookup and
 * from-prices. Gift card type and salon, the publishable payment key and point texts sit
 * alongside. Four Has...Link properties decide whether each social link counts as set.
 */
using Xamarin.Forms;
using System;
using static MiriVan.Services.Constants;

namespace MiriVan.Models
{
    public class APPSettings
    {
        public bool IsAppUptoDate { get; set; }

        public string AppStoreAPPLink { get; set; }

        public string PlayStoreAPPLink { get; set; }

        public string TermsAndConditionsLink { get; set; }

        public string PrivacyPolicyLink { get; set; }

        public string LogoImageLink { get; set; }

        public string BackgroundImageLink { get; set; }

        public string WebsiteLink { get; set; }

        public string FacebookLink { get; set; }
        /// <summary>
        /// False for null or empty and for any value ending in ".com" in any letter case, so a bare
        /// domain with no page path counts as missing while a link with a path passes.
        /// </summary>
        public bool HasFacebookLink { get { return !String.IsNullOrEmpty(FacebookLink) && !FacebookLink.ToLower().EndsWith(".com"); } }

        public string InstagramLink { get; set; }
        /// <summary>
        /// Applies the same test as HasFacebookLink to each of the other social links.
        /// </summary>
        public bool HasInstagramLink { get { return !String.IsNullOrEmpty(InstagramLink) && !InstagramLink.ToLower().EndsWith(".com"); } }

        public string TwitterLink { get; set; }
        public bool HasTwitterLink { get { return !String.IsNullOrEmpty(TwitterLink) && !TwitterLink.ToLower().EndsWith(".com"); } }

        public string PinterestLink { get; set; }
        public bool HasPinterestLink { get { return !String.IsNullOrEmpty(PinterestLink) && !PinterestLink.ToLower().EndsWith(".com"); } }

        public string ShopLink { get; set; }
        
        
        public bool SellProductsOnline { get; set; }
        public bool IsSundriesEnabled { get; set; }

        public GiftCardType GiftCardType { get; set; }

        public string GiftCardSalonID { get; set; }

        public bool IsPostcodeLookupEnabled { get; set; }

        public string StripePublishableKey { get; set; }

        public bool IsPointsEnabled { get; set; }

        public string WebsiteMessage { get; set; }

        public string GiftCardImageLink { get; set; }

        public string NocPointTitle { get; set; }

        public string NocPointMessage { get; set; }

        public bool FromPriceEnabledOnline { get; set; }

    }
}
