/*
 * Kinds of payment, numbered explicitly from NONE at zero to AppointmentBalance at eight.
 */
namespace MiriVan.Models
{
    public enum MakePaymentType
    {
        NONE = 0,

        AppointmentDeposit = 1,
        AppointmentFull = 2,
        SundriesOrder = 3,
        AppointmentOrder = 4,
        GiftCard = 5,
        Courses = 6,
        PayAtSalon = 7,
        AppointmentBalance = 8
    }
}
