// Stand-in for the Android platform (Android.Content): contexts, intents and service connections.
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.OS;
using Android.StandIn;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string LocationService = "location";
		public const string ConnectivityService = "connectivity";
		public const string NotificationService = "notification";

		public virtual Resources Resources { get { return Resources.System; } }
		public virtual AssetManager Assets { get { return AssetManager.Instance; } }

		public string GetString(int resId) { return Resources.GetString(resId); }

		public virtual Java.Lang.Object GetSystemService(string name) { return Services.Get(name); }

		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
		{
			return SharedPreferences.Get(name);
		}

		/// <summary>Starts the activity the intent names (after the current work on the UI thread).</summary>
		public virtual void StartActivity(Intent intent) { Device.Post(() => Device.Launch(intent)); }
		public virtual void StartActivity(Type type) { StartActivity(new Intent(this, type)); }

		public virtual ComponentName StartService(Intent service) { return Services.Start(service); }
		public virtual bool StopService(Intent service) { return Services.Stop(service.Component); }
		public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) { return Services.Bind(service, conn); }
		public virtual void UnbindService(IServiceConnection conn) { Services.Unbind(conn); }
	}

	public class ContextWrapper : Context
	{
		/// <summary>
		/// Takes no base context, unlike Android's ContextWrapper, which forwards each call to the
		/// context passed to its constructor.
		/// </summary>
		public ContextWrapper() { }
	}

	public enum FileCreationMode { Private = 0 }

	[Flags]
	public enum Bind { AutoCreate = 1 }

	[Flags]
	public enum ActivityFlags { ReorderToFront = 0x20000 }

	public interface IServiceConnection
	{
		void OnServiceConnected(ComponentName name, IBinder service);
		void OnServiceDisconnected(ComponentName name);
	}

	public class ComponentName : Java.Lang.Object
	{
		public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
		public string PackageName { get; }
		public string ClassName { get; }
		public override string ToString() { return PackageName + "/" + ClassName; }
	}

	public class Intent : Java.Lang.Object
	{
		public Intent() { }
		public Intent(string action) { Action = action; }
		/// <summary>
		/// The package context is ignored and Component keeps the Type itself; Android builds a
		/// ComponentName from the context's package and the class name.
		/// </summary>
		public Intent(Context packageContext, Type type) { Component = type; }

		public string Action { get; set; }
		/// <summary>The activity or service class the intent names, or null.</summary>
		public Type Component { get; set; }
		public ActivityFlags Flags { get; set; }
		public Bundle Extras { get; } = new Bundle();

		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

		public Intent PutExtra(string name, string value) { Extras.Put(name, value); return this; }
		public Intent PutExtra(string name, int value) { Extras.Put(name, value); return this; }
		public Intent PutExtra(string name, double value) { Extras.Put(name, value); return this; }
		public Intent PutExtra(string name, bool value) { Extras.Put(name, value); return this; }

		public bool HasExtra(string name) { return Extras.ContainsKey(name); }
		public string GetStringExtra(string name) { return Extras.GetString(name); }
		public int GetIntExtra(string name, int defaultValue) { return Extras.Get(name, defaultValue); }
		public double GetDoubleExtra(string name, double defaultValue) { return Extras.Get(name, defaultValue); }
		public bool GetBooleanExtra(string name, bool defaultValue) { return Extras.Get(name, defaultValue); }

		/// <summary>
		/// Android's Intent prints as "Intent { act=... cmp=... }"; this gives only the class name
		/// or the action.
		/// </summary>
		public override string ToString() { return "Intent " + (Component?.FullName ?? Action); }
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}

	public enum DialogButtonType { Negative = -2, Positive = -1 }
}
