// Stand-in for Google Play Services maps (Android.Gms.Maps.Model.CameraPosition): where the camera looks.
namespace Android.Gms.Maps.Model
{
	public class CameraPosition : Java.Lang.Object
	{
		/// <summary>
		/// Values are kept as given here, while the Maps class rejects a tilt outside 0 to 90 and
		/// wraps the bearing into 0 to 360.
		/// </summary>
		public CameraPosition(LatLng target, float zoom, float tilt, float bearing)
		{
			Target = target;
			Zoom = zoom;
			Tilt = tilt;
			Bearing = bearing;
		}

		public LatLng Target { get; private set; }
		public float Zoom { get; private set; }
		public float Tilt { get; private set; }
		public float Bearing { get; private set; }

		public static Builder InvokeBuilder()
		{
			return new Builder();
		}

		public class Builder : Java.Lang.Object
		{
			LatLng target = new LatLng(0, 0);
			float zoom, tilt, bearing;

			public Builder Target(LatLng value) { target = value; return this; }
			public Builder Zoom(float value) { zoom = value; return this; }
			public Builder Tilt(float value) { tilt = value; return this; }
			public Builder Bearing(float value) { bearing = value; return this; }

			public CameraPosition Build()
			{
				return new CameraPosition(target, zoom, tilt, bearing);
			}
		}
	}
}
