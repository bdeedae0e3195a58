using Xamarin.Forms;

namespace MiriVan.Controls
{
    /// <summary>
    /// ScrollView subtype with an empty constructor, so it behaves as a plain ScrollView.
    /// </summary>
    public class SafeScrollView : ScrollView
    {
        public SafeScrollView()
        {

        }

    }
}
