// Stand-in for Mono.Android's Android.Content.Res (not served here): the app's assets (files under Assets/ next to the running program) and resources (display metrics, identifiers).
using System;
using System.Collections.Generic;
using System.IO;
using Android.Util;

namespace Android.Content.Res
{
	/// <summary>Reads the app's packaged assets: here the folder Assets/ beside the running program.</summary>
	public class AssetManager
	{
		internal static readonly AssetManager Instance = new AssetManager();

		internal static string Folder => Path.Combine(AppContext.BaseDirectory, "Assets");

		public Stream Open(string fileName)
		{
			var path = Path.Combine(Folder, fileName);
			if (!File.Exists(path))
				throw new FileNotFoundException("Asset not found: " + fileName, fileName);
			return File.OpenRead(path);
		}
	}

	/// <summary>The system's resources: display metrics of the phone's screen and the identifier table.</summary>
	public class Resources
	{
		static readonly Resources s_system = new Resources();
		static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
		static int s_nextId = 0x01020000;

		public static Resources System => s_system;

		/// <summary>Pixels of the screen, from PHONE_SCREEN ("WIDTHxHEIGHT", default 1080x2340).</summary>
		public DisplayMetrics DisplayMetrics => DisplayMetrics.FromSetting();

		/// <summary>The id of a named resource ("package:type/entry", or entry with defType and defPackage); 0 if there is none.</summary>
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			var full = Qualify(name, defType, defPackage);
			lock (s_ids)
				return full != null && s_ids.TryGetValue(full, out var id) ? id : 0;
		}

		/// <summary>Gives a framework resource name its id (done by the widgets that own it).</summary>
		internal static int Define(string fullName)
		{
			lock (s_ids)
			{
				if (!s_ids.TryGetValue(fullName, out var id))
					s_ids[fullName] = id = s_nextId++;
				return id;
			}
		}

		static string Qualify(string name, string defType, string defPackage)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			var colon = name.IndexOf(':');
			var package = colon >= 0 ? name.Substring(0, colon) : defPackage;
			var rest = colon >= 0 ? name.Substring(colon + 1) : name;
			var slash = rest.IndexOf('/');
			var type = slash >= 0 ? rest.Substring(0, slash) : defType;
			var entry = slash >= 0 ? rest.Substring(slash + 1) : rest;
			if (string.IsNullOrEmpty(package) || string.IsNullOrEmpty(type))
				return null;
			return package + ":" + type + "/" + entry;
		}
	}
}
