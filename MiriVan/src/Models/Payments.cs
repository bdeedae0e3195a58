/*
 * Declares a class with no members, so its instances carry no data.
 */
namespace MiriVan.Models
{
    public class Payments
    {
       
    }
}
