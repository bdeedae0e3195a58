// Stand-in for Mono.Android's Android.OS and Android.Util (not served here): the phone's build facts from settings, Bundle, DisplayMetrics.
using System;
using System.Collections.Generic;

namespace Android.OS
{
	/// <summary>Facts of the phone's build, from PHONE_MODEL and PHONE_MANUFACTURER (defaults Pixel 7 / Google).</summary>
	public static class Build
	{
		public static string Model => Setting("PHONE_MODEL", "Pixel 7");
		public static string Manufacturer => Setting("PHONE_MANUFACTURER", "Google");

		static string Setting(string name, string fallback)
		{
			var v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}
	}

	/// <summary>Saved state handed to OnCreate (null on a first start).</summary>
	public class Bundle
	{
	}
}

namespace Android.Util
{
	public class DisplayMetrics
	{
		public int WidthPixels { get; internal set; }
		public int HeightPixels { get; internal set; }

		internal static DisplayMetrics FromSetting()
		{
			int w = 1080, h = 2340;
			var s = Environment.GetEnvironmentVariable("PHONE_SCREEN");
			if (!string.IsNullOrEmpty(s))
			{
				var parts = s.ToLowerInvariant().Split('x');
				if (parts.Length != 2 || !int.TryParse(parts[0].Trim(), out w) || !int.TryParse(parts[1].Trim(), out h) || w <= 0 || h <= 0)
					throw new FormatException("PHONE_SCREEN must be WIDTHxHEIGHT in pixels, e.g. 1080x2340: " + s);
			}
			return new DisplayMetrics { WidthPixels = w, HeightPixels = h };
		}
	}
}

namespace Android.Runtime
{
	/// <summary>Called by the Resource designer classes' static constructors.</summary>
	public static class ResourceIdManager
	{
		/// <summary>
		/// On Android this remaps library resource ids into the app's; here every id in the
		/// designer classes is already final, so there is nothing to remap.
		/// </summary>
		public static void UpdateIdValues()
		{
		}
	}
}
