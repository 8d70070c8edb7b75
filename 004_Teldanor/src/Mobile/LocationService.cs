/*
 * Runs as an Android service that requests location updates and passes the platform's listener
 * callbacks on as .NET events. A client binds to it, gets a LocationServiceBinder back from
 * OnBind, reaches the service through it and calls StartLocationUpdates. From then on, each
 * ILocationListener callback raises the matching event. Each event's backing delegate starts as an
 * empty delegate, so the callbacks can raise it without a null check even when nothing has
 * subscribed.
 */
using System;
using Android.OS;
using Android.App;
using Android.Locations;
using Android.Util;
using Android.Content;

namespace Teldanor.Mobile
{
	[Service]
	public class LocationService : Service, ILocationListener
	{
		/// <summary>
		/// The field initializer fetches the LocationManager from the application context when the
		/// service object is built. The `as` cast gives null if the returned object is not a
		/// LocationManager.
		/// </summary>
		protected LocationManager locMgr = Application.Context.GetSystemService ("location") as LocationManager;
		IBinder binder;

		/// <summary>
		/// Each bind creates a new binder and replaces the one kept in the field.
		/// </summary>
		public override IBinder OnBind (Intent intent)
		{
			// This method is invoked on the main thread to return the 
			// communication channel for the service; we return our binder 
			// here so clients can interact with it
			binder = new LocationServiceBinder (this);
			return binder;
		}

		public void StartLocationUpdates ()
		{
			// With no accuracy or power requirement, any enabled provider can be chosen.
			Criteria criteriaForLocationService = new Criteria {
				Accuracy = Accuracy.NoRequirement,
				PowerRequirement = Power.NoRequirement
			};
			// Passing true limits the choice to providers that are currently enabled; with none
			// enabled there is none, and nothing is asked for.
			string locationProvider = locMgr.GetBestProvider (criteriaForLocationService, true);
			// 2000 is the minimum time between updates in milliseconds and 0 is the minimum
			// distance in meters, so updates keep coming every two seconds or so even when the
			// device stands still.
			if (locationProvider != null)
				locMgr.RequestLocationUpdates (locationProvider, 2000, 0, this);
		}

		#region ILocationListener implementation

		/// <summary>
		/// Explicit add and remove accessors wrap this private field so the listener callback can
		/// invoke the field directly.
		/// </summary>
		private EventHandler<LocationChangedEventArgs> locationChanged = delegate { };
		public event EventHandler<LocationChangedEventArgs> LocationChanged {
			add {
				locationChanged += value;
			}
			remove {
				locationChanged -= value;
			}
		}

		/// <summary>
		/// Subscribers are notified first, and then six fields of the fix are written to the debug
		/// log under the tag "debug".
		/// </summary>
		public void OnLocationChanged (Android.Locations.Location location)
		{
			locationChanged (this, new LocationChangedEventArgs (location));

			Log.Debug ("debug", string.Format("Latitude is {0}", location.Latitude));
			Log.Debug ("debug", string.Format("Longitude is {0}", location.Longitude));
			Log.Debug ("debug", string.Format("Altitude is {0}", location.Altitude));
			Log.Debug ("debug", string.Format("Speed is {0}", location.Speed));
			Log.Debug ("debug", string.Format("Accuracy is {0}", location.Accuracy));
			Log.Debug ("debug", string.Format("Bearing is {0}", location.Bearing));
		}

		private EventHandler<ProviderDisabledEventArgs> providerDisabled = delegate { };
		public event EventHandler<ProviderDisabledEventArgs> ProviderDisabled {
			add { providerDisabled += value; }
			remove { providerDisabled -= value; }
		}
		/// <summary>
		/// Invoked by the platform when the named provider is turned off. It is forwarded as
		/// ProviderDisabled.
		/// </summary>
		public void OnProviderDisabled (string provider)
		{
			providerDisabled (this, new ProviderDisabledEventArgs (provider));
		}
		
		private EventHandler<ProviderEnabledEventArgs> providerEnabled = delegate { };
		public event EventHandler<ProviderEnabledEventArgs> ProviderEnabled {
			add { providerEnabled += value; }
			remove { providerEnabled -= value; }
		}
		public void OnProviderEnabled (string provider)
		{
			providerEnabled (this, new ProviderEnabledEventArgs (provider));
		}

		private EventHandler<StatusChangedEventArgs> statusChanged = delegate { };
		public event EventHandler<StatusChangedEventArgs> StatusChanged {
			add { statusChanged += value; }
			remove { statusChanged -= value; }
		}
		/// <summary>
		/// The provider name, the new availability and the extras bundle are passed on unchanged.
		/// </summary>
		public void OnStatusChanged (string provider, Availability status, Bundle extras)
		{
			statusChanged (this, new StatusChangedEventArgs (provider, status, extras));
		}
		#endregion
	}

	/// <summary>
	/// Gives a bound client access to the running LocationService instance.
	/// </summary>
	public class LocationServiceBinder : Binder
	{
		public LocationServiceBinder (LocationService service)
		{
			this.service = service;
		}

		protected LocationService service;
		public LocationService Service {
			get { return service; }
		}
		/// <summary>
		/// Not set here; LocationServiceConnection sets it to true on connect and false on
		/// disconnect.
		/// </summary>
		public bool IsBound {
			get;
			set;
		}
	}
}
