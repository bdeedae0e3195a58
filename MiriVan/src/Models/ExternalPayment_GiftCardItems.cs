/*
 * Wraps gift card entries in a lowercase giftcards list.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class ExternalPayment_GiftCardItems
    {
        public List<ExternalPayment_GiftCard> giftcards { get; set; }
    }
}
