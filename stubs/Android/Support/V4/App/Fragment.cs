// Stand-in for the Android support library (Android.Support.V4.App.Fragment): a part of an activity's screen.
namespace Android.Support.V4.App
{
	using Android.Content.Res;
	using Android.OS;
	using Android.Views;

	public class Fragment : Java.Lang.Object
	{
		/// <summary>The activity the fragment is attached to, or null before that.</summary>
		public FragmentActivity Activity { get; internal set; }

		/// <summary>The tag the fragment was shown with.</summary>
		public string Tag { get; internal set; }

		public Resources Resources { get { return Activity.Resources; } }

		public FragmentManager FragmentManager { get { return Activity == null ? null : Activity.SupportFragmentManager; } }

		public string GetString(int resId)
		{
			return Activity.GetString(resId);
		}

		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return null;
		}

		public virtual void OnResume() { }

		public virtual void OnStop() { }

		public virtual void OnSaveInstanceState(Bundle outState) { }

		/// <summary>Called when a transaction adds the fragment to its activity.</summary>
		internal virtual void Attach(FragmentActivity activity)
		{
			Activity = activity;
		}
	}
}
