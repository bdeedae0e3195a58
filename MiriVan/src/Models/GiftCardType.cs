/*
 * Gift card delivery options. Zero is DISABLED, so an unset value reads as disabled.
 */
namespace MiriVan.Models
{
    public enum GiftCardType
    {
        DISABLED = 0,

        eGiftCard = 1,
        Postal = 2,
        Both = 3
    }
}
