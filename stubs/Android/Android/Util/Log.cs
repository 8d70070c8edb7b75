// Stand-in for the Android platform (Android.Util): the log and display metrics.
using Android.StandIn;

namespace Android.Util
{
	public static class Log
	{
		static int Write(string level, string tag, string msg)
		{
			lock (Device.Log) Device.Log.WriteLine(level + "/" + tag + ": " + msg);
			// Returns 0, where Android's Log methods return the number of bytes written.
			return 0;
		}

		public static int Debug(string tag, string msg) { return Write("D", tag, msg); }
		public static int Info(string tag, string msg) { return Write("I", tag, msg); }
		public static int Warn(string tag, string msg) { return Write("W", tag, msg); }
		public static int Error(string tag, string msg) { return Write("E", tag, msg); }
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; } = 1f;
	}
}
