// Stand-in for the Android platform (Android.App): activities and the application.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
	public class Activity : ContextThemeWrapper
	{
		public Activity()
		{
			Window = new Window(this);
			LayoutInflater = new LayoutInflater(this);
		}

		public Intent Intent { get; set; }
		public Window Window { get; }
		public IWindowManager WindowManager { get; } = new WindowManagerImpl();
		public LayoutInflater LayoutInflater { get; }
		public bool IsFinishing { get; private set; }
		public ScreenOrientation RequestedOrientation { get; set; }

		/// <summary>
		/// These base lifecycle methods do nothing in this stub. Android's do platform work, and an
		/// override that skips the base call throws there.
		/// </summary>
		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnNewIntent(Intent intent) { }
		public virtual void OnBackPressed() { Finish(); }
		public virtual void OnConfigurationChanged(Configuration newConfig) { }

		internal void PerformCreate(Bundle state) { OnCreate(state); }
		internal void PerformStart() { OnStart(); }
		/// <summary>
		/// Restart goes straight to OnStart here, while Android calls OnRestart first.
		/// </summary>
		internal void PerformRestart() { OnStart(); }
		internal void PerformResume() { OnResume(); }
		internal void PerformPause() { OnPause(); }
		internal void PerformStop() { OnStop(); }
		internal void PerformDestroy() { OnDestroy(); }
		internal void PerformNewIntent(Intent intent) { OnNewIntent(intent); }

		public void SetContentView(int layoutResID) { Window.SetContentView(LayoutInflater.Inflate(layoutResID, null)); }
		public void SetContentView(View view) { Window.SetContentView(view); }
		public View FindViewById(int id) { return Window.FindViewById(id); }
		public T FindViewById<T>(int id) where T : View { return (T)Window.FindViewById(id); }
		public bool RequestWindowFeature(WindowFeatures featureId) { return Window.RequestFeature(featureId); }

		/// <summary>Runs the action now on the UI thread, or queues it there from another thread.</summary>
		public void RunOnUiThread(Action action)
		{
			if (Device.IsUiThread)
				action();
			else
				Device.Post(action);
		}

		public virtual void Finish()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			Device.Post(() => Device.Finish(this));
		}
	}

	public class ContextThemeWrapper : ContextWrapper
	{
	}

	public class Application : ContextWrapper
	{
		/// <summary>The application's context.</summary>
		public static Context Context { get; } = new Application();
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
	}
}
