// Stand-in for the Android platform (Android.Content): shared preferences kept in a file under <device>/prefs/.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.StandIn;

namespace Android.Content
{
	public interface ISharedPreferences
	{
		string GetString(string key, string defValue);
		bool GetBoolean(string key, bool defValue);
		int GetInt(string key, int defValue);
		float GetFloat(string key, float defValue);
		bool Contains(string key);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutFloat(string key, float value);
		bool Commit();
		void Apply();
	}

	/// <summary>One preferences file, &lt;device&gt;/prefs/&lt;name&gt;.xml, in Android's format.</summary>
	class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
		readonly string path;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static SharedPreferences Get(string name)
		{
			var path = Path.Combine(Device.Folder, "prefs", name + ".xml");
			lock (open)
			{
				if (!open.TryGetValue(path, out var prefs))
					open[path] = prefs = new SharedPreferences(path);
				return prefs;
			}
		}

		SharedPreferences(string path)
		{
			this.path = path;
			if (!File.Exists(path))
				return;
			foreach (var e in XDocument.Load(path).Root.Elements())
			{
				var v = (string)e.Attribute("value");
				var c = CultureInfo.InvariantCulture;
				values[(string)e.Attribute("name")] = e.Name.LocalName switch
				{
					"boolean" => bool.Parse(v),
					"int" => int.Parse(v, c),
					"float" => float.Parse(v, c),
					_ => (object)e.Value
				};
			}
		}

		T Get<T>(string key, T defValue)
		{
			// A stored value of another type gives defValue here, where Android throws
			// ClassCastException.
			lock (values) return values.TryGetValue(key, out var v) && v is T t ? t : defValue;
		}

		public string GetString(string key, string defValue) { return Get(key, defValue); }
		public bool GetBoolean(string key, bool defValue) { return Get(key, defValue); }
		public int GetInt(string key, int defValue) { return Get(key, defValue); }
		public float GetFloat(string key, float defValue) { return Get(key, defValue); }
		public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
		public ISharedPreferencesEditor Edit() { return new Editor(this); }

		void Save(Dictionary<string, object> changes)
		{
			lock (values)
			{
				foreach (var change in changes)
					values[change.Key] = change.Value;
				var root = new XElement("map", values.Select(kv => kv.Value is string s
					? new XElement("string", new XAttribute("name", kv.Key), s)
					: new XElement(kv.Value switch { bool _ => "boolean", int _ => "int", _ => "float" },
						new XAttribute("name", kv.Key), new XAttribute("value", System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture).ToLowerInvariant()))));
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				root.Save(path);
			}
		}

		class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences prefs;
			readonly Dictionary<string, object> changes = new Dictionary<string, object>();
			public Editor(SharedPreferences prefs) { this.prefs = prefs; }

			ISharedPreferencesEditor Put(string key, object value) { changes[key] = value; return this; }
			public ISharedPreferencesEditor PutString(string key, string value) { return Put(key, value); }
			public ISharedPreferencesEditor PutBoolean(string key, bool value) { return Put(key, value); }
			public ISharedPreferencesEditor PutInt(string key, int value) { return Put(key, value); }
			public ISharedPreferencesEditor PutFloat(string key, float value) { return Put(key, value); }
			/// <summary>
			/// Always returns true here and throws if the file cannot be written; Android's commit
			/// returns false on a failed write.
			/// </summary>
			public bool Commit() { prefs.Save(changes); return true; }
			/// <summary>
			/// Writes to the file before returning, where Android's apply updates memory at once
			/// and writes to disk in the background.
			/// </summary>
			public void Apply() { Commit(); }
		}
	}
}
