/*
 * State-change arguments that carry the client's bookings as ClientBookings.
 */
namespace MiriVan.Models
{
	public class MyBookingsPageStateChangedEventArgs: BaseStateChangedEventArgs
    {
		public ClientBookings Data { get; set; }
    }
}
