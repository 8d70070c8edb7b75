// Stand-in for the Android platform (Android.Locations): the location manager hands the device's fixes to its listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.StandIn;

namespace Android.Locations
{
	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";
		static readonly List<ILocationListener> listeners = new List<ILocationListener>();

		/// <summary>
		/// Always gives gps whatever the criteria and enabledOnly; Android chooses among the
		/// device's providers.
		/// </summary>
		public string GetBestProvider(Criteria criteria, bool enabledOnly) { return GpsProvider; }
		/// <summary>
		/// Only gps counts as enabled; on Android this follows the device's settings.
		/// </summary>
		public bool IsProviderEnabled(string provider) { return provider == GpsProvider; }

		/// <summary>
		/// Provider, minTime and minDistance are ignored here; Android limits updates to that
		/// provider and by that time and distance.
		/// </summary>
		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
			lock (listeners)
				if (!listeners.Contains(listener))
					listeners.Add(listener);
		}

		public void RemoveUpdates(ILocationListener listener)
		{
			lock (listeners) listeners.Remove(listener);
		}

		/// <summary>Hands a fix to each registered listener on the UI thread.</summary>
		internal static void Deliver(Location location)
		{
			Device.Post(() =>
			{
				List<ILocationListener> now;
				lock (listeners) now = listeners.ToList();
				foreach (var listener in now)
					listener.OnLocationChanged(location);
			});
		}
	}

	public interface ILocationListener
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, Availability status, Bundle extras);
	}

	public class Location : Java.Lang.Object
	{
		public Location(string provider) { Provider = provider; }
		public string Provider { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public double Altitude { get; set; }
		public float Speed { get; set; }
		public float Bearing { get; set; }
		public float Accuracy { get; set; }
		/// <summary>Milliseconds since 1970 UTC.</summary>
		public long Time { get; set; }
	}

	public class Criteria : Java.Lang.Object
	{
		public Accuracy Accuracy { get; set; }
		public Power PowerRequirement { get; set; }
	}

	public enum Accuracy { NoRequirement = 0, Fine = 1, Coarse = 2 }
	public enum Power { NoRequirement = 0, Low = 1, Medium = 2, High = 3 }
	public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

	public class LocationChangedEventArgs : EventArgs
	{
		public LocationChangedEventArgs(Location location) { Location = location; }
		public Location Location { get; }
	}

	public class ProviderDisabledEventArgs : EventArgs
	{
		public ProviderDisabledEventArgs(string provider) { Provider = provider; }
		public string Provider { get; }
	}

	public class ProviderEnabledEventArgs : EventArgs
	{
		public ProviderEnabledEventArgs(string provider) { Provider = provider; }
		public string Provider { get; }
	}

	public class StatusChangedEventArgs : EventArgs
	{
		public StatusChangedEventArgs(string provider, Availability status, Bundle extras) { Provider = provider; Status = status; Extras = extras; }
		public string Provider { get; }
		public Availability Status { get; }
		public Bundle Extras { get; }
	}
}
