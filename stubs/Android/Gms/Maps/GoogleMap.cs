// Stand-in for Google Play Services maps (Android.Gms.Maps.GoogleMap and UiSettings): no tiles are drawn;
// the map keeps its markers, camera and map type so that a host can list them.
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Gms.Maps.Model;
using Android.StandIn;

namespace Android.Gms.Maps
{
	public class GoogleMap : Java.Lang.Object
	{
		public const int MapTypeNormal = 1;
		public const int MapTypeSatellite = 2;

		readonly List<Marker> markers = new List<Marker>();

		internal GoogleMap()
		{
			MapType = MapTypeNormal;
			UiSettings = new UiSettings();
			CameraPosition = new CameraPosition(new LatLng(0, 0), 2, 0, 0);
		}

		public int MapType { get; set; }
		public UiSettings UiSettings { get; private set; }
		public CameraPosition CameraPosition { get; private set; }

		/// <summary>The markers on the map now (a copy, for a host to list).</summary>
		public IList<Marker> Markers
		{
			get { lock (markers) return markers.ToArray(); }
		}

		public event EventHandler<CameraChangeEventArgs> CameraChange;

		/// <summary>The map as text for a host: type, camera, and each shown marker.</summary>
		public string Describe()
		{
			var c = CameraPosition;
			var text = string.Format(CultureInfo.InvariantCulture, "map type {0} camera {1:0.#####},{2:0.#####} zoom {3:0.#} bearing {4:0.#}",
				MapType, c.Target.Latitude, c.Target.Longitude, c.Zoom, c.Bearing);
			foreach (var m in Markers)
				if (m.Visible)
					text += string.Format(CultureInfo.InvariantCulture, "\nmarker \"{0}\" {1:0.#####},{2:0.#####} rotation {3:0.#}",
						m.Title, m.Position.Latitude, m.Position.Longitude, m.Rotation);
			return text;
		}

		/// <summary>Moves the camera at once; CameraChange follows on the UI thread, as on a device.</summary>
		public void MoveCamera(CameraUpdate update)
		{
			CameraPosition position = update.ApplyTo(CameraPosition);
			CameraPosition = position;
			Device.Post(() => CameraChange?.Invoke(this, new CameraChangeEventArgs(position)));
		}

		/// <summary>No animation is shown: the camera lands on the new position at once.</summary>
		public void AnimateCamera(CameraUpdate update)
		{
			MoveCamera(update);
		}

		public Marker AddMarker(MarkerOptions options)
		{
			Marker marker = new Marker(options, markers);
			lock (markers)
				markers.Add(marker);
			return marker;
		}

		public class CameraChangeEventArgs : EventArgs
		{
			public CameraChangeEventArgs(CameraPosition p0)
			{
				P0 = p0;
			}

			public CameraPosition P0 { get; private set; }
		}
	}

	public class UiSettings : Java.Lang.Object
	{
		public bool RotateGesturesEnabled { get; set; } = true;
		public bool ScrollGesturesEnabled { get; set; } = true;
		public bool ZoomControlsEnabled { get; set; } = true;
		public bool CompassEnabled { get; set; } = true;
	}
}
