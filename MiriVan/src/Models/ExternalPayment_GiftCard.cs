/*
 * Pairs a gift card denomination with its client data.
 */
namespace MiriVan.Models
{
    public class ExternalPayment_GiftCard
    {
        public ExternalPayment_GiftCardDenomination denomination { get; set; }
        public ExternalPayment_GiftCardClientData clientdata { get; set; }
    }
}
