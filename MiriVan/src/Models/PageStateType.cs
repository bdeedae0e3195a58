/*
 * Page states. LoyaltyPage starts at Unreached and acts only on Loading, Success and Error.
 */
namespace MiriVan.Models
{
    public enum PageStateType
    {
        NONE = 0,
        Refreshing = 1,
        Loading = 2,
        Success = 3,
        Error = 4,
        SelectSalon = 5,
        HasFallback = 6,
        Unreached = 7
    }
}
