/*
 * Base event arguments that report a page's PageStateType and an optional error text.
 */
namespace MiriVan.Models
{
	public class BaseStateChangedEventArgs
	{
		public PageStateType State { get; set; }
		public string Error { get; set; }
	}
}
