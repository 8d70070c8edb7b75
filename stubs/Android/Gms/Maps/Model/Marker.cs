// Stand-in for Google Play Services maps (Android.Gms.Maps.Model.MarkerOptions and Marker).
namespace Android.Gms.Maps.Model
{
	public class MarkerOptions : Java.Lang.Object
	{
		internal LatLng position;
		internal string title;
		internal BitmapDescriptor icon;
		internal float rotation, anchorU = 0.5f, anchorV = 1f;
		internal bool visible = true;

		public MarkerOptions SetPosition(LatLng value) { position = value; return this; }
		public MarkerOptions SetTitle(string value) { title = value; return this; }
		public MarkerOptions InvokeIcon(BitmapDescriptor value) { icon = value; return this; }
		public MarkerOptions InvokeRotation(float value) { rotation = value; return this; }
		public MarkerOptions Anchor(float u, float v) { anchorU = u; anchorV = v; return this; }
		public MarkerOptions Visible(bool value) { visible = value; return this; }
	}

	/// <summary>A marker on a GoogleMap: a copy of the options it was added with.</summary>
	public class Marker : Java.Lang.Object
	{
		readonly System.Collections.Generic.ICollection<Marker> owner;

		internal Marker(MarkerOptions options, System.Collections.Generic.ICollection<Marker> owner)
		{
			this.owner = owner;
			Position = options.position;
			Title = options.title;
			Icon = options.icon;
			Rotation = options.rotation;
			AnchorU = options.anchorU;
			AnchorV = options.anchorV;
			Visible = options.visible;
		}

		/// <summary>
		/// These properties keep the values from the options. The Maps class instead lets a marker
		/// be moved, retitled, rotated or hidden after it is added.
		/// </summary>
		public LatLng Position { get; private set; }
		public string Title { get; private set; }
		public BitmapDescriptor Icon { get; private set; }
		public float Rotation { get; private set; }
		public float AnchorU { get; private set; }
		public float AnchorV { get; private set; }
		public bool Visible { get; private set; }

		public void Remove()
		{
			lock (owner)
				owner.Remove(this);
		}
	}
}
