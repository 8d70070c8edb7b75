/*
 * The binder gives a bound client the service instance it was built with. The connection class
 * carries that binder to the activity. On connect it stores the binder and a bound flag on the
 * activity, then raises its connection event. On disconnect it clears the flag and raises the
 * disconnection event.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Runtime;
using Android.OS;
using Android.Graphics;
using Android.Widget;
using System.Net.Sockets;
using Teldanor.MobileNav;
using Teldanor.Mobile.AIS;

namespace Teldanor.Mobile.AIS
{
	public class AisTransponderServiceBinder: Binder
	{
		AisTransponderService service;

		public AisTransponderServiceBinder(AisTransponderService service)
		{
			this.service = service;
		}

		public AisTransponderService GetAisTransponderService()
		{
			return service;
		}
	}

	public class AisTransponderServiceConnection: Java.Lang.Object, Android.Content.IServiceConnection
	{
		MainActivity activity;

		public event AisTransponderServiceConnectionHandler ServiceConnection;

		public event AisTransponderServiceDisConnectionHandler ServiceDisConnection;

		public AisTransponderServiceConnection(MainActivity activity)
		{
			this.activity = activity;
		}

		public void OnServiceConnected(ComponentName name, IBinder service)
		{
			AisTransponderServiceBinder serviceBinder = service as AisTransponderServiceBinder;

			// A binder of any other type is ignored, so no activity field is set and no event is
			// raised.
			if (serviceBinder != null)
			{
				this.activity.aisTransponderServiceBinder = serviceBinder;
				this.activity.aisTransponderServiceIsBound = true;

				// The activity fields are set before the event, so handlers can already reach the
				// service through them.
				if (this.ServiceConnection != null) 
				{
					this.ServiceConnection (this);
				}
			}
		}

		public void OnServiceDisconnected(ComponentName name)
		{
			// The stored binder keeps its old value, so only this flag shows that the service is
			// gone.
			this.activity.aisTransponderServiceIsBound = false;

			if (this.ServiceDisConnection != null) 
			{
				this.ServiceDisConnection (this);
			}
		}
	}
}
