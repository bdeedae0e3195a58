/*
 * Fills a DeviceDetails from the Android build info, with the model as Name and the manufacturer,
 * read afresh on each call.
 */
using MiriVan.Models;

namespace MiriVan.Droid.Handlers {
    public class DeviceInfoHandler : Interfaces.IDeviceInfo

    {
        public DeviceDetails GetDeviceDetails()
        {
            var di = new DeviceDetails()
            {
                Name = Android.OS.Build.Model,
                Manufacturer = Android.OS.Build.Manufacturer,
            };

            return di;
        }
    }
}
