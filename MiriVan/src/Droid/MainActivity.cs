/*
 * Android entry activity. It starts Xamarin.Forms with this activity, registers the Android
 * handlers for local storage, device info and physical screen size in DependencyService, and then
 * loads the shared App.
 */
using Android.App;
using Android.OS;
using MiriVan.Droid.Handlers;
using MiriVan.Interfaces;
using Xamarin.Forms;

namespace MiriVan.Droid
{
    [Activity(Label = "MiriVan", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Forms is set up with this activity before anything is registered or the App is
            // built, because the shared pages and services depend on it.
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            // Registered before App is created: LocalStorageService reads ILocalStorage in a static field.
            DependencyService.Register<ILocalStorage, LocalStorageHandler>();
            DependencyService.Register<IDeviceInfo, DeviceInfoHandler>();
            DependencyService.Register<IPhysicalScreenSize, PhysicalScreenSizeHandler>();
            LoadApplication(new App());
        }
    }
}
