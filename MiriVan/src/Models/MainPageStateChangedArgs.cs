/*
 * State-change arguments that also carry the MainPageData to show.
 */
namespace MiriVan.Models
{
	public class MainPageStateChangedArgs: BaseStateChangedEventArgs
    {
		public MainPageData Data { get; set; }
    }
}
