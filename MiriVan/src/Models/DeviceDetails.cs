/*
 * Two plain data holders: DeviceDetails with a device name, manufacturer and screen size, and
 * PhysicalScreenSize with a bare width and height.
 */
namespace MiriVan.Models
{
    public class DeviceDetails
    {
        public string Name { get; set; }
        public string Manufacturer { get; set; }
        public int ScreenWidth { get; set; }
        public int ScreenHeight { get; set; }
    }

    public class PhysicalScreenSize
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
