// Stand-in for the Android platform: runs the app's services and hands out the system services.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Net;
using Android.OS;

namespace Android.StandIn
{
	/// <summary>Started and bound services: created on first use, destroyed when stopped and unbound.</summary>
	static class Services
	{
		class Running
		{
			public Service Service;
			public IBinder Binder;
			public bool Started;
			public int StartId;
			public readonly List<IServiceConnection> Connections = new List<IServiceConnection>();
		}

		static readonly Dictionary<Type, Running> running = new Dictionary<Type, Running>();
		static readonly LocationManager location = new LocationManager();
		static readonly ConnectivityManager connectivity = new ConnectivityManager();
		static readonly NotificationManager notification = new NotificationManager();

		public static Java.Lang.Object Get(string name)
		{
			switch (name)
			{
				case Context.LocationService: return location;
				case Context.ConnectivityService: return connectivity;
				case Context.NotificationService: return notification;
				// Names other than these three give null in this stub, while Android hands out
				// many more system services.
				default: return null;
			}
		}

		static ComponentName Name(Type type) { return new ComponentName(Device.App?.GetName().Name, type.FullName); }

		static Running Ensure(Type type)
		{
			if (!running.TryGetValue(type, out var r))
			{
				running[type] = r = new Running { Service = (Service)Activator.CreateInstance(type) };
				r.Service.OnCreate();
			}
			return r;
		}

		public static ComponentName Start(Intent intent)
		{
			Device.Post(() =>
			{
				var r = Ensure(intent.Component);
				r.Started = true;
				r.Service.OnStartCommand(intent, 0, ++r.StartId);
			});
			return Name(intent.Component);
		}

		public static bool Stop(Type type)
		{
			Device.Post(() =>
			{
				if (running.TryGetValue(type, out var r))
				{
					r.Started = false;
					DestroyIfUnused(type, r);
				}
			});
			// This always gives true, even when no such service runs; Android's stopService gives
			// false when nothing was running.
			return true;
		}

		public static bool Bind(Intent intent, IServiceConnection conn)
		{
			Device.Post(() =>
			{
				var r = Ensure(intent.Component);
				if (r.Binder == null)
					r.Binder = r.Service.OnBind(intent);
				r.Connections.Add(conn);
				conn.OnServiceConnected(Name(intent.Component), r.Binder);
			});
			// This always gives true; Android's bindService gives false when it cannot find the
			// service.
			return true;
		}

		public static void Unbind(IServiceConnection conn)
		{
			Device.Post(() =>
			{
				foreach (var entry in running.Where(e => e.Value.Connections.Contains(conn)).ToList())
				{
					entry.Value.Connections.Remove(conn);
					DestroyIfUnused(entry.Key, entry.Value);
				}
			});
		}

		public static void StopAll()
		{
			foreach (var entry in running.ToList())
			{
				entry.Value.Started = false;
				entry.Value.Connections.Clear();
				DestroyIfUnused(entry.Key, entry.Value);
			}
		}

		static void DestroyIfUnused(Type type, Running r)
		{
			if (r.Started || r.Connections.Count > 0)
				return;
			running.Remove(type);
			r.Service.OnDestroy();
		}
	}
}
