/*
 * Explicitly numbered appointment basket states; NONE is zero, the default for an unset field.
 */
namespace MiriVan.Models
{
    public enum Basket_AppointmentState
    {
        NONE = 0,

        Empty = 1,
        NoDate = 2,
        NoDeposit = 3,
        AllSet = 4
    }
}
