/*
 * Holds a URL and a date-time string, both kept as strings.
 */
namespace MiriVan.Views
{
    public class WebViewStateData
    {
        public WebViewStateData()
        {
        }

        public string URL { get; set; }

        public string DateTimeString { get; set; }
    }
}
