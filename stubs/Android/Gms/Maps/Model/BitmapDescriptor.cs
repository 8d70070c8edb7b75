// Stand-in for Google Play Services maps (Android.Gms.Maps.Model.BitmapDescriptor and its factory):
// a marker image, kept as the drawable resource id it came from.
namespace Android.Gms.Maps.Model
{
	public class BitmapDescriptor : Java.Lang.Object
	{
		internal BitmapDescriptor(int resourceId)
		{
			ResourceId = resourceId;
		}

		/// <summary>The drawable resource the image came from (for a host to show).</summary>
		public int ResourceId { get; private set; }
	}

	public static class BitmapDescriptorFactory
	{
		public static BitmapDescriptor FromResource(int resourceId)
		{
			return new BitmapDescriptor(resourceId);
		}
	}
}
