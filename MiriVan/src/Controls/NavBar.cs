/*
 * Grid subtype with an empty constructor, so it behaves as a plain Grid.
 */
using Xamarin.Forms;

namespace MiriVan.Controls
{
    public class NavBar : Grid
    {
        public NavBar()
        {

        }
    }
}
