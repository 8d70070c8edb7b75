// Stand-in for Google Play Services maps (Android.Gms.Maps.SupportMapFragment): the fragment that holds a map.
using Android.Support.V4.App;

namespace Android.Gms.Maps
{
	public class SupportMapFragment : Fragment
	{
		/// <summary>The map, or null until a transaction has added the fragment to its activity.</summary>
		public GoogleMap Map { get; private set; }

		internal override void Attach(FragmentActivity activity)
		{
			base.Attach(activity);
			if (Map == null)
				Map = new GoogleMap();
		}
	}
}
