// Stand-in for Mono.Android's Android.Content (not served here): Context and shared preferences, kept as XML files in the phone's storage folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Android.Content.Res;

namespace Android.Content
{
	public enum FileCreationMode
	{
		Private = 0,
	}

	/// <summary>Access to the app's environment: preferences, assets and resources.</summary>
	public class Context
	{
		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
		{
			return SharedPreferences.Open(name);
		}

		public virtual AssetManager Assets => AssetManager.Instance;

		/// <summary>
		/// Always the shared Resources.System here, whereas on Android a context gives its own
		/// app's resources and the system object holds only the framework's.
		/// </summary>
		public virtual Resources Resources => Resources.System;

		/// <summary>The phone's storage folder: PHONE_STORAGE, default ./phone-storage.</summary>
		internal static string StorageFolder
		{
			get
			{
				var folder = Environment.GetEnvironmentVariable("PHONE_STORAGE");
				return Path.GetFullPath(string.IsNullOrEmpty(folder) ? "phone-storage" : folder);
			}
		}
	}

	public interface ISharedPreferences
	{
		ISharedPreferencesEditor Edit();
		string GetString(string key, string defValue);
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor Remove(string key);
		bool Commit();
	}

	/// <summary>
	/// One preferences file, as Android keeps it: shared_prefs/NAME.xml in the app's storage,
	/// a &lt;map&gt; of &lt;string name="key"&gt;value&lt;/string&gt; entries. One instance per file and folder.
	/// </summary>
	sealed class SharedPreferences : ISharedPreferences
	{
		static readonly Dictionary<string, SharedPreferences> s_open = new Dictionary<string, SharedPreferences>();

		readonly object _lock = new object();
		readonly string _path;
		readonly Dictionary<string, string> _values = new Dictionary<string, string>();

		SharedPreferences(string path)
		{
			_path = path;
			if (File.Exists(path))
			{
				// Only string entries are read, so values of other types in the file are dropped
				// and left out when Commit rewrites the file. Android keeps them.
				foreach (var e in XDocument.Load(path).Root.Elements("string"))
					_values[(string)e.Attribute("name")] = e.Value;
			}
		}

		internal static SharedPreferences Open(string name)
		{
			var path = Path.Combine(Context.StorageFolder, "shared_prefs", name + ".xml");
			lock (s_open)
			{
				if (!s_open.TryGetValue(path, out var prefs))
					s_open[path] = prefs = new SharedPreferences(path);
				return prefs;
			}
		}

		public ISharedPreferencesEditor Edit() => new Editor(this);

		public string GetString(string key, string defValue)
		{
			lock (_lock)
				return _values.TryGetValue(key, out var v) ? v : defValue;
		}

		bool Write(List<KeyValuePair<string, string>> changes)
		{
			lock (_lock)
			{
				foreach (var c in changes)
				{
					if (c.Value == null)
						_values.Remove(c.Key);
					else
						_values[c.Key] = c.Value;
				}
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(_path));
					var doc = new XDocument(new XElement("map",
						_values.OrderBy(kv => kv.Key, StringComparer.Ordinal)
							.Select(kv => new XElement("string", new XAttribute("name", kv.Key), kv.Value))));
					var tmp = _path + ".tmp";
					using (var writer = XmlWriter.Create(tmp, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
						doc.Save(writer);
					File.Move(tmp, _path, true);
					return true;
				}
				catch (IOException)
				{
					return false;
				}
				catch (UnauthorizedAccessException)
				{
					return false;
				}
			}
		}

		sealed class Editor : ISharedPreferencesEditor
		{
			readonly SharedPreferences _owner;
			readonly List<KeyValuePair<string, string>> _changes = new List<KeyValuePair<string, string>>();

			public Editor(SharedPreferences owner) => _owner = owner;

			public ISharedPreferencesEditor PutString(string key, string value)
			{
				// Android treats putString(key, null) as a removal.
				_changes.Add(new KeyValuePair<string, string>(key, value));
				return this;
			}

			public ISharedPreferencesEditor Remove(string key)
			{
				_changes.Add(new KeyValuePair<string, string>(key, null));
				return this;
			}

			public bool Commit()
			{
				var ok = _owner.Write(_changes);
				_changes.Clear();
				return ok;
			}
		}
	}
}
