// Stand-in for the Android platform: finds the app's resources (ids, layouts, strings, menus) at run time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.StandIn
{
	/// <summary>
	/// The app's Resource class is the one its ResourceDesignerAttribute names; its files are the Resources/
	/// and Assets/ folders next to the app's assembly (the build copies them to the output).
	/// </summary>
	static class Res
	{
		public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
		static Type resource;

		static Assembly App
		{
			get
			{
				return Device.App ?? AppDomain.CurrentDomain.GetAssemblies()
					.FirstOrDefault(a => a.GetCustomAttribute<ResourceDesignerAttribute>() != null);
			}
		}

		static Type Resource
		{
			get
			{
				if (resource == null && App != null)
					resource = App.GetType(App.GetCustomAttribute<ResourceDesignerAttribute>().FullName);
				return resource;
			}
		}

		/// <summary>The folder of the app's output (Resources/ and Assets/ lie in it).</summary>
		public static string Folder
		{
			get
			{
				var location = App?.Location;
				return string.IsNullOrEmpty(location) ? AppContext.BaseDirectory : Path.GetDirectoryName(location);
			}
		}

		static IEnumerable<FieldInfo> Fields(string kind)
		{
			foreach (var type in new[] { Resource, typeof(Android.Resource) })
			{
				var nested = type?.GetNestedType(kind);
				if (nested != null)
					foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
						if (field.FieldType == typeof(int))
							yield return field;
			}
		}

		public static string Name(string kind, int id)
		{
			return Fields(kind).FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name;
		}

		/// <summary>
		/// The id a reference names: "@+id/x", "@id/x", "@layout/x", "@android:id/x", ... The name is matched exactly,
		/// else ignoring case (the platform's own names are capitalised in the bindings: text1 is Text1).
		/// </summary>
		public static int Id(string reference)
		{
			var parts = reference.TrimStart('@', '+').Split('/');
			var kind = parts[0].Replace("android:", "");
			var name = parts[1].Replace('.', '_');
			var fields = Fields(char.ToUpper(kind[0]) + kind.Substring(1)).ToList();
			var field = fields.FirstOrDefault(f => f.Name == name)
				?? fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
			if (field == null)
				throw new InvalidOperationException("No resource " + reference);
			return (int)field.GetValue(null);
		}

		static string File(string folder, string name, string extension)
		{
			var dir = Path.Combine(Folder, "Resources", folder);
			var path = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f =>
				string.Equals(Path.GetFileName(f), name + extension, StringComparison.OrdinalIgnoreCase)) : null;
			if (path == null)
				throw new FileNotFoundException("No resource file " + folder + "/" + name + extension);
			return path;
		}

		public static XElement Xml(string kind, int id)
		{
			return XDocument.Load(File(kind.ToLowerInvariant(), Name(kind, id), kind == "Layout" ? ".axml" : ".xml")).Root;
		}

		/// <summary>The path of a drawable's file, or null.</summary>
		public static string Drawable(int id)
		{
			var name = Name("Drawable", id);
			var dir = Path.Combine(Folder, "Resources", "drawable");
			return name == null || !Directory.Exists(dir) ? null : Directory.GetFiles(dir).FirstOrDefault(f =>
				string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>A string of Resources/values/*.xml, or the text itself when it is not a reference.</summary>
		public static string Text(string value)
		{
			if (value == null || !value.StartsWith("@string/"))
				return value;
			return String(value.Substring(8));
		}

		public static string String(int id)
		{
			var name = Name("String", id);
			if (name == null)
				throw new InvalidOperationException("No string resource " + id);
			return String(name);
		}

		static string String(string name)
		{
			var dir = Path.Combine(Folder, "Resources", "values");
			foreach (var path in Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml") : new string[0])
			{
				var element = XDocument.Load(path).Root.Elements("string").FirstOrDefault(e => (string)e.Attribute("name") == name);
				if (element != null)
					return element.Value;
			}
			throw new InvalidOperationException("No string " + name);
		}
	}
}
