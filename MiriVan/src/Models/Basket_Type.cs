/*
 * Kinds of basket content, numbered explicitly, with NONE as the zero default.
 */
namespace MiriVan.Models
{
    public enum Basket_Type
    {
        NONE = 0,

        Appointment = 1,
        GiftCard = 2,
        Course = 3,
        Products = 4,
        Sundries = 5
    }
}
