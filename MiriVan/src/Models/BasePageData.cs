/*
 * Page setup values: a view model plus four flags that all start false.
 */
using MiriVan.ViewModels;

namespace MiriVan.Models
{
	public class BasePageData
	{
		public EXAppViewModel BasePageViewModel { get; set; }
		public bool IsChild { get; set; }
		public bool HideBasket { get; set; } = false;
		public bool BackToRoot { get; set; } = false;
		public bool FirstLaunch { get; set; } = false;
	}
}
