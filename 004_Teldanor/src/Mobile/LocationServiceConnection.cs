/*
 * Receives the binder once a bind to LocationService completes. It marks the binder as bound,
 * raises ServiceConnected, and then starts location updates on the service. On disconnect it only
 * clears the bound flag.
 */
using System;
using Android.Content;
using Android.OS;
using Java.Lang;

namespace Teldanor.Mobile
{
	public class LocationServiceConnection : Java.Lang.Object, IServiceConnection
	{
		LocationServiceBinder binder;
		
		public event EventHandler<ServiceConnectedEventArgs>
			ServiceConnected = delegate { };

		public LocationServiceConnection (LocationServiceBinder binder)
		{
			// A null argument leaves the field empty until OnServiceConnected fills it.
			if (binder != null)
				this.binder = binder;
		}

		public void OnServiceConnected (ComponentName name, IBinder service)
		{
			// We've bound to LocationService, cast the IBinder and get LocationServiceBinder
			var serviceBinder = service as LocationServiceBinder;
			// Only a LocationServiceBinder is accepted; any other binder is ignored, so no event
			// is raised and no updates start.
			if (serviceBinder != null) {
				binder = serviceBinder;
				binder.IsBound = true;
				
				// Raise our service connected event so the client application knows we're ready
				ServiceConnected (this, new ServiceConnectedEventArgs () { Binder = service });

				// Updates are requested after the event, so subscribers can attach LocationChanged
				// handlers before the first fix arrives.
				binder.Service.StartLocationUpdates ();
			}
		}

		public void OnServiceDisconnected (ComponentName name)
		{
			binder.IsBound = false;
		}
	}

	public class ServiceConnectedEventArgs : EventArgs
	{
		IBinder binder;
		public IBinder Binder {
			get { return binder; }
			set { binder = value; }
		}
		public ServiceConnectedEventArgs (){}

		public ServiceConnectedEventArgs (IBinder binder)
		{
			this.binder = binder;
		}
	}
}
