/*
 * Describes the running device and operating system as text fields, from OS version and identifier
 * to language, region, screen and manufacturer.
 */
namespace MiriVan.Models
{
	public class PlatformDetails
	{
		public string os { get; set; }
		public string osVersion { get; set; }
		public string sdkVersion { get; set; }
		public string uuid { get; set; }
		public string model { get; set; }
		public string deviceType { get; set; }
		public string language { get; set; }
		public string region { get; set; }
		public string screen { get; set; }
		public string deviceName { get; set; }
		public string manufacturer { get; set; }
		public string modelVersion { get; set; }
	}
}
