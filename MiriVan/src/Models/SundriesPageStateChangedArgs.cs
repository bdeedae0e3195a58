/*
 * State-change arguments that carry a Sundries payload.
 */
namespace MiriVan.Models
{
    public class SundriesPageStateChangedArgs : BaseStateChangedEventArgs
    {
        public Sundries Data { get; set; }

    }
}
