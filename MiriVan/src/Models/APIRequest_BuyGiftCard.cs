/*
 * Carries a gift card purchase: client and gift card IDs, a payment token or card ID, flags for a
 * new card and for saving it, and a Basket_GiftCardAddress.
 */
using MiriVan.Models;

namespace MiriVan.Models
{
    public class APIRequest_BuyGiftCard
    {
        public string ClientID { get; set; }
		public string GiftCardID { get; set; }
		public string StripeTokenID { get; set; }
		public string CardID { get; set; }
		public bool NewCard { get; set; }
		public bool SaveCard { get; set; }
		public Basket_GiftCardAddress Address { get; set; }
    }
}
