// Stand-in for the Android platform (Android.Content.Res): the app's resources, assets and configuration.
using System.IO;
using Android.StandIn;
using Android.Util;

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		internal static readonly Resources System = new Resources();

		public string GetString(int id) { return Android.StandIn.Res.String(id); }
		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
		public Configuration Configuration { get; } = new Configuration();
	}

	public class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager();

		/// <summary>Opens a file of the app's Assets/ folder.</summary>
		public Stream Open(string fileName) { return File.OpenRead(Path.Combine(Android.StandIn.Res.Folder, "Assets", fileName)); }
	}

	public class Configuration : Java.Lang.Object
	{
		/// <summary>
		/// In this stub the orientation is worked out from the screen's width and height on each
		/// read, and a square screen counts as landscape; on Android the system sets it as a field
		/// of the configuration.
		/// </summary>
		public Orientation Orientation { get { return Device.ScreenWidth >= Device.ScreenHeight ? Orientation.Landscape : Orientation.Portrait; } }
	}

	public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2, Square = 3 }
}
