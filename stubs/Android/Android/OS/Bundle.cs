// Stand-in for the Android platform (Android.OS): bundles, binders, storage and clocks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Android.StandIn;

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public bool ContainsKey(string key) { return values.ContainsKey(key); }
		internal void Put(string key, object value) { values[key] = value; }
		internal T Get<T>(string key, T defaultValue) { return values.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }

		public void PutString(string key, string value) { Put(key, value); }
		public string GetString(string key) { return Get<string>(key, null); }
		public void PutBoolean(string key, bool value) { Put(key, value); }
		public bool GetBoolean(string key) { return Get(key, false); }
	}

	public interface IBinder
	{
	}

	public class Binder : Java.Lang.Object, IBinder
	{
	}

	public static class Environment
	{
		public const string MediaMounted = "mounted";
		public const string MediaMountedReadOnly = "mounted_ro";

		/// <summary>The device folder's sdcard/.</summary>
		public static Java.IO.File ExternalStorageDirectory
		{
			get
			{
				var path = Path.Combine(Device.Folder, "sdcard");
				// Creates the folder on every read, which Android's getter does not do.
				Directory.CreateDirectory(path);
				return new Java.IO.File(path);
			}
		}

		/// <summary>
		/// Always mounted in this stub, where Android reports the storage's actual state.
		/// </summary>
		public static string ExternalStorageState { get { return MediaMounted; } }
	}

	public static class SystemClock
	{
		public static void Sleep(long ms) { Thread.Sleep((int)ms); }
	}
}
