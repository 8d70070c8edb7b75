// Stand-in for Google Play Services maps (Android.Gms.Maps.CameraUpdate and CameraUpdateFactory).
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
	/// <summary>A camera move: a whole CameraPosition, or a new target and zoom that keep tilt and bearing.</summary>
	public class CameraUpdate : Java.Lang.Object
	{
		readonly CameraPosition position;
		readonly LatLng target;
		readonly float zoom;

		internal CameraUpdate(CameraPosition position, LatLng target, float zoom)
		{
			this.position = position;
			this.target = target;
			this.zoom = zoom;
		}

		internal CameraPosition ApplyTo(CameraPosition current)
		{
			return position ?? new CameraPosition(target, zoom, current.Tilt, current.Bearing);
		}
	}

	public static class CameraUpdateFactory
	{
		public static CameraUpdate NewCameraPosition(CameraPosition position)
		{
			return new CameraUpdate(position, null, 0);
		}

		public static CameraUpdate NewLatLngZoom(LatLng target, float zoom)
		{
			return new CameraUpdate(null, target, zoom);
		}
	}
}
