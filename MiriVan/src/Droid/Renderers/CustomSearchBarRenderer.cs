/*
 * Registered for every Xamarin.Forms SearchBar, this renderer looks up the native search view's
 * built-in search plate by its Android resource name and sets its background to transparent.
 */
using Android.Content;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SearchBar), typeof(MiriVan.Droid.Renderers.CustomSearchBarRenderer))]

namespace MiriVan.Droid.Renderers
{
    public class CustomSearchBarRenderer : SearchBarRenderer
    {
        public CustomSearchBarRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);

            // With no native control there is nothing to restyle yet.
            if (Control == null)
            {
                return;
            }

            try
            {
                // If the lookup finds no view, the null check skips it. Any exception is
                // swallowed, so the search bar still renders with its default look.
                var plateId = Resources.GetIdentifier("android:id/search_plate", null, null);
                var platePointer = Control.FindViewById(plateId);
                if (platePointer != null)
                {
                    platePointer.SetBackgroundColor(Xamarin.Forms.Color.Transparent.ToAndroid());
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
