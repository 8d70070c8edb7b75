// Stand-in for the Android support library (Android.Support.V4.App.FragmentActivity): an activity with fragments.
namespace Android.Support.V4.App
{
	public class FragmentActivity : Android.App.Activity
	{
		FragmentManager supportFragmentManager;

		public FragmentManager SupportFragmentManager
		{
			get { return supportFragmentManager ?? (supportFragmentManager = new FragmentManager(this)); }
		}
	}
}
