// Stand-in for the Android support library (Android.Support.V4.App.FragmentManager and FragmentTransaction).
using System.Collections.Generic;

namespace Android.Support.V4.App
{
	public class FragmentManager : Java.Lang.Object
	{
		readonly List<Fragment> fragments = new List<Fragment>();

		internal FragmentManager(FragmentActivity activity)
		{
			Activity = activity;
		}

		internal FragmentActivity Activity { get; private set; }

		/// <summary>The fragments added and not removed (dialog fragments while they are shown), for a host to list.</summary>
		public IList<Fragment> Fragments
		{
			get { lock (fragments) return fragments.ToArray(); }
		}

		public FragmentTransaction BeginTransaction()
		{
			return new FragmentTransaction(this);
		}

		internal void Add(Fragment fragment)
		{
			fragment.Attach(Activity);
			lock (fragments)
				fragments.Add(fragment);
		}

		internal void Remove(Fragment fragment)
		{
			lock (fragments)
				fragments.Remove(fragment);
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		readonly List<Fragment> added = new List<Fragment>();

		internal FragmentTransaction(FragmentManager manager)
		{
			this.manager = manager;
		}

		/// <summary>The stand-in draws no views, so the container id is not used.</summary>
		public FragmentTransaction Add(int containerViewId, Fragment fragment)
		{
			added.Add(fragment);
			return this;
		}

		/// <summary>
		/// Adds the fragments at once: on a device an activity runs the transactions committed in
		/// OnCreate during OnStart, before its OnResume.
		/// </summary>
		public int Commit()
		{
			foreach (Fragment fragment in added)
				manager.Add(fragment);
			return 0;
		}
	}
}
