using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;

namespace Teldanor.Mobile
{
	/// <summary>
	/// Starts and binds LocationService on a background task, then relays the connection's
	/// ServiceConnected event to subscribers of this class.
	/// </summary>
	public class App
	{
		LocationServiceConnection locationServiceConnection;
		/// <summary>
		/// Starts as an empty delegate so it can be raised without a null check.
		/// </summary>
		public event EventHandler<ServiceConnectedEventArgs>
			LocationServiceConnected = delegate { };

		/// <summary>
		/// Returns before the service is bound; subscribe to LocationServiceConnected to learn when
		/// the binder is ready.
		/// </summary>
		protected App ()
		{
			// Start our main service
			Task.Factory.StartNew (() => {
				// Our intent to use when starting and binding our services
				Intent locationServiceIntent = new Intent (Application.Context, typeof (LocationService));

				// Start the location service
				Application.Context.StartService (locationServiceIntent);

				// Initialize the location service connection
				locationServiceConnection = new LocationServiceConnection (null);

							// Attach our event to the service connection so we can be
				// notified when the two are bound and we can send updates
				locationServiceConnection.ServiceConnected += (sender, e) =>  {

					// Forward the event from the service connection along
					// to subscribers of our app class
					LocationServiceConnected(this, e);
				};



				// Bind to the location service via the service connection
				Application.Context.BindService (
					locationServiceIntent, locationServiceConnection, Bind.AutoCreate);
			});
		}
		
		/// <summary>
		/// The app is made, and so the location service started and bound, the first time Current is read.
		/// </summary>
		static App ()
		{
			current = new App ();
		}

		static App current;
		public static App Current {
			get { return current; }
		}
	}
}
