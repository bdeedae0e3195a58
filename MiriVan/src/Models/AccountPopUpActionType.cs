/*
 * Explicitly numbered actions with NONE as the zero default, grouped as sign-in, account pages and
 * information entries.
 */
namespace MiriVan.Models
{
    public enum AccountPopUpActionType
    {
        NONE = 0,

        LogIn = 1,
        Register = 2,
        LogOut = 3,

        MyDetails = 4,
        MyBookings = 5,
        MySalon = 6,
        ChangeMySalon = 7,
        MyGiftCards = 8,

        TCs = 9,
        About = 10
    }
}
