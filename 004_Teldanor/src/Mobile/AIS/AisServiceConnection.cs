/*
 * Receives the Android callbacks for the bound AIS service. On connect it stores the binder on
 * MainActivity, marks the service as bound, then raises ServiceConnection; on disconnect it clears
 * that flag and raises ServiceDisConnection.
 */
using System;
using Android.Content;
using Android.OS;
using Teldanor.MobileNav;
using Android.Util;

namespace Teldanor.Mobile.AIS
{
    #region AisServiceConnection
    class AisServiceConnection : Java.Lang.Object, IServiceConnection
    {
        MainActivity activity;

        public event AisServiceConnectionHandler ServiceConnection;

        public event AisServiceDisConnectionHandler ServiceDisConnection;

        public AisServiceConnection(MainActivity activity)
        {
            this.activity = activity;
        }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            // A binder of any other type is ignored: the activity is not updated and no event is
            // raised.
            AisServiceBinder aisServiceBinder = service as AisServiceBinder;
            if (aisServiceBinder != null)
            {
                activity.aisServiceBinder = aisServiceBinder;
                activity.aisServiceIsBound = true;

                if (ServiceConnection != null)
                {
                    this.ServiceConnection(this);
                }
            }
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            // The stored binder is kept; only the flag shows that the service is gone.
            activity.aisServiceIsBound = false;
            if (ServiceDisConnection != null)
            {
                this.ServiceDisConnection(this);
            }
        }
    }
    #endregion
}
