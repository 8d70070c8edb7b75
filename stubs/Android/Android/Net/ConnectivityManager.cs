// Stand-in for the Android platform (Android.Net): the device is always online.
namespace Android.Net
{
	public class ConnectivityManager : Java.Lang.Object
	{
		public NetworkInfo ActiveNetworkInfo { get; } = new NetworkInfo();
	}

	public class NetworkInfo : Java.Lang.Object
	{
		public bool IsConnected { get { return true; } }
	}
}
