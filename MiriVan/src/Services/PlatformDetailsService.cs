/*
 * Gathers device and locale details into a PlatformDetails object for callers. It combines the
 * DeviceInfo plugin, the current culture and region, the app version, and a device-details service
 * resolved through DependencyService. Every call queries everything afresh, so nothing is cached.
 * Implementations of IPhysicalScreenSize and IDeviceInfo must be registered, because both are
 * resolved and called during each call.
 */
using Plugin.DeviceInfo;
using System.Globalization;
using Xamarin.Forms;
using MiriVan.Models;
using MiriVan.Interfaces;

namespace MiriVan.Services
{
    public static class PlatformDetailsService
    {
        public static PlatformDetails GetPlatformDetails()
        {
            PhysicalScreenSize screenSize = DependencyService.Get<IPhysicalScreenSize>().GetPhysicalScreenSize();

            PlatformDetails pd = new PlatformDetails
            {
                //OS
                os = CrossDeviceInfo.Current.Platform.ToString(),

                //OS version
                osVersion = CrossDeviceInfo.Current.Version,

                //SDK version
                sdkVersion = CrossDeviceInfo.Current.Version,

                //Device ID
                uuid = CrossDeviceInfo.Current.Id,

                //Device model
                model = CrossDeviceInfo.Current.Model,

                //device type
                deviceType = CrossDeviceInfo.Current.Idiom.ToString(),

                //Device language
                language = CultureInfo.CurrentCulture.Name,

                //Device region
                region = RegionInfo.CurrentRegion.Name
            };

            //version
            pd.modelVersion = App.Version;

            //Manufacturer
            DeviceDetails dev = DependencyService.Get<IDeviceInfo>().GetDeviceDetails();
            // Name and manufacturer come from the platform service rather than from the plugin.
            pd.deviceName = dev.Name;
            pd.manufacturer = dev.Manufacturer;

            return pd;
        }
    }
}
