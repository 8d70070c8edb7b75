// Stand-in for Xamarin.InAppBilling (InAppBillingServiceConnection): the link to the store's billing
// service. Connecting always succeeds; the handler it gives answers unpaid.
using System;
using Android.App;
using Android.StandIn;

namespace Xamarin.InAppBilling
{
	public class InAppBillingServiceConnection
	{
		public InAppBillingServiceConnection(Activity activity, string publicKey)
		{
		}

		public event Action OnConnected;

		public bool Connected { get; private set; }

		public BillingHandler BillingHandler { get; private set; }

		/// <summary>Binds to the billing service; OnConnected is raised afterwards on the UI thread, as on a device.</summary>
		public void Connect()
		{
			Device.Post(() =>
			{
				BillingHandler = new BillingHandler();
				Connected = true;
				OnConnected?.Invoke();
			});
		}

		public void Disconnect()
		{
			Connected = false;
		}
	}
}
