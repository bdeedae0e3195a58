/*
 * Chooses LoyaltyPage's mode: LOYALTY (zero, the default) draws stamp cards, and POINTS draws a
 * points balance.
 */
namespace MiriVan.Views
{
    public enum LoyaltyPageType
    {
        LOYALTY, POINTS
    }
}
