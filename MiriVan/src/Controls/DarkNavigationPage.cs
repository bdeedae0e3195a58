/*
 * Navigation page subtype that only passes its root page to the base constructor.
 */
using Xamarin.Forms;

namespace MiriVan.Controls
{
    public class DarkNavigationPage : NavigationPage
    {
        public DarkNavigationPage(Page root) : base(root)
        {

        }
    }
}
