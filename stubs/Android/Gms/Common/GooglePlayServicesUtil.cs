// Stand-in for Google Play Services (Android.Gms.Common): the stand-in's maps are always there.
namespace Android.Gms.Common
{
	public class ConnectionResult : Java.Lang.Object
	{
		public const int Success = 0;
	}

	public static class GooglePlayServicesUtil
	{
		public static int IsGooglePlayServicesAvailable(Android.Content.Context context)
		{
			return ConnectionResult.Success;
		}
	}
}
