using System.Collections.Generic;
using System.Linq;

using Android.OS;
using Android.App;

namespace GetDroidModel
{
	/// <summary>
	/// One row of supported_devices.csv, with columns in the order manufacturer, marketing name,
	/// device, model.
	/// </summary>
	internal class Droid
	{
		public string Manufacturer { get; set; }
		public string MarketingName { get; set; }
		public string Device { get; set; }
		public string Model { get; set; }
	}

	/// <summary>
	/// Detect Device Brand and Marketing Name
	/// </summary>
	public static class DeviceHardware
	{
		/// <summary>
		/// Lazy: the asset is opened on first enumeration and closed once enumeration ends,
		/// including when FirstOrDefault stops early at a match.
		/// </summary>
		private static IEnumerable<string> ReadDeviceFile()
		{
			using (var reader = new System.IO.StreamReader(Android.App.Application.Context.Assets.Open("supported_devices.csv")))
			{
				string line;

				while ((line = reader.ReadLine()) != null)
				{
					yield return line;
				}
			}
		}
		/// <summary>
		/// Splits on every comma with no quoting, so a field that contains a comma shifts the later
		/// columns. A line with fewer than four fields throws IndexOutOfRangeException.
		/// </summary>
		private static Droid ParseLine(string line)
		{
			var values = line.Split(',');
			return new Droid
			{
				Manufacturer = values[0],
				MarketingName = values[1],
				Device = values[2],
				Model = values[3]
			};
		}

		// default value = "Unknown"
		public static string GetModel(string defaultValue = "Unknown", bool includeManufacturer = false)
		{
			// get device
			var device = ReadDeviceFile()
						   .Select(line => new { line, droid = ParseLine(line) })
						   .Where(r => r.droid.Model == Build.Model || r.droid.Device == Build.Model)
						   .Select(r => r.droid)
						   .FirstOrDefault();

			// checks if device was found
			if (device == null)
			{
				// Also returned when the file has no row whose model or device equals Build.Model.
				return defaultValue;
			}

			// if marketing name was found, return marketing name
			// if not, return model number
			var model = device.MarketingName == "" ? device.Model : device.MarketingName;

			// if true, checks whether brand is included in model number already
			if (includeManufacturer && !model.StartsWith(device.Manufacturer, System.StringComparison.OrdinalIgnoreCase))
			{
				// appends brand to front of model number
				return device.Manufacturer + ' ' + model;
			}
			return model;
		}
	}
}
