/*
 * Registers an Android activity that the system starts for a browsable view intent matching the
 * msauth scheme, host and path below, and on creation passes control straight to the current
 * CAccountLoginPage through OnResume_Legacy.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using MiriVan.Views.AccountViews;
using Microsoft.Identity.Client;
using Xamarin.Forms;

namespace MiriVan.Droid.CustomRenderers.Handlers
{
    [Activity]
    [IntentFilter(new[] { Intent.ActionView },
           Categories = new[] { Intent.CategoryBrowsable, Intent.CategoryDefault },
           DataHost = "msauth.login.example",
           DataScheme = "msauth",
           DataPath = "/SIGNATURE_HASH_PLACEHOLDER=")]


    public class B2CLoginHandlerForLegacyActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            
            base.OnCreate(savedInstanceState);
            // This depends on CAccountLoginPage.Current already holding a page when the redirect
            // arrives.
            CAccountLoginPage.Current.OnResume_Legacy();

        }

    }
}
