/*
 * Runs AIS reception as an Android foreground service. OnStartCommand takes host, port, range and
 * database settings from the starting intent and opens the database when asked. It then starts a
 * background thread that connects through NMEAReceiver, reads and reconnects until keepReading is
 * cleared. Bound clients reach this instance through the binder. They read the own-ship VDO, the
 * in-memory target list, or stored targets inside a box and within Range, and they subscribe to
 * VDOReceived and TCIPCommError. A lost connection stops the whole service through StopAis.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Android.Views;
using Android.Widget;
using ChartDll.Mobile.Model;
using Aniktos;
using System.Threading;
using Android.Util;
using VDOReceivedEventHandler = Teldanor.MobileNav.Service.VDOReceivedEventHandler;

namespace Teldanor.Mobile.AIS
{
    [Service]
    public class AisService : Service
    {
        private PositionHandler posHandler = new PositionHandler();
        
        private NMEAReceiver receiver = new NMEAReceiver();
        /// <summary>
        /// OnBind hands this out; the constructor builds it around this instance.
        /// </summary>
        public AisServiceBinder binder;
        /// <summary>
        /// Created without a folder; OnStartCommand sets Folder and opens the database only when
        /// storeInDb is true.
        /// </summary>
        private AisDB DbAis;
        /// <summary>
        /// Passes through to the receiver, which drops VDO sentences unless this is set; AllowVDM
        /// below works the same way for VDM.
        /// </summary>
        public bool AllowVDO
        {
            get { return receiver.AllowVDO; }
            set { receiver.AllowVDO = value; }
        }
        public bool AllowVDM
        {
            get { return receiver.AllowVDM; }
            set { receiver.AllowVDM = value; }
        }

        private string host;
        public string Host
        {
            get { return host; }
            set { host = value; }
        }
        private int port;
        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        /// <summary>
        /// Given in kilometres; StartReader copies it to the receiver, and CheckRange uses it.
        /// </summary>
        private int range;
        public int Range
        {
            get { return range; }
            set { range = value; }
        }

        private bool dropTable;
        public bool DropTable
        {
            get { return dropTable; }
            set { dropTable = value; }
        }

        private string dbPath;
        public string DbPath
        {
            get { return dbPath; }
            set { dbPath = value; }
        }
        private bool storeInDb;
        public bool StoreInDb
        {
            get { return storeInDb; }
            set { storeInDb = value; }
        }


        public TCIPCommStatus Status { get; set; }
        public event VDOReceivedEventHandler VDOReceived;
        public event NmeaVDMReceivedHandler VDMReceived;
        public event TCIPCommErrorHandler TCIPCommError;

        public AisService()
        {
            binder = new AisServiceBinder(this);

            receiver.NmeaVDMReceived += receiver_NmeaVDMReceived;
            receiver.NmeaVDOReceived += receiver_NmeaVDOReceived;
            receiver.NmeaReceivedStatus += receiver_NmeaReceivedStatus;
            receiver.NmeaReceivedError+=receiver_NmeaReceivedError;

            DbAis = new AisDB();
        }
        public override void OnStart(Intent intent, int startId)
        {
            base.OnStart(intent, startId);
            Log.Debug("AisService", "AisService started");
            StartReader();
        }
        /// <summary>
        /// The service thread writes this flag, and the reader thread's loop reads it.
        /// </summary>
        private bool keepReading = false;
        public override void OnDestroy()
        {
            base.OnDestroy();
            // The flag is cleared before Quit and Disconnect so the loop does not reconnect once
            // the current read returns.
            keepReading = false;
            receiver.Quit();
            receiver.Disconnect();
            Log.Debug("AisService", "AisService stopped");
        }

        public override bool StopService(Intent name)
        {
            // Always reports success.
            base.StopService(name);
            keepReading = false;
            receiver.Quit();
            receiver.Disconnect();
            return true;
        }
        private const int SERVICE_RUNNING_NOTIFICATION_ID = 64;
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {

            Log.Debug("AisService", "AisService started");
            // A sticky restart brings no intent and so no settings: the activity starts it again.
            if (intent == null)
            {
                StopSelf();
                return StartCommandResult.NotSticky;
            }
            // Missing extras fall back to port 0, range 10, drop 0 and storeInDb false; host and
            // dbpath may be null.
            port = intent.GetIntExtra("port", 0);
            host = intent.GetStringExtra("host");
            range = intent.GetIntExtra("range", 10);
            // Only a value of 1 deletes the database file below.
            int value = intent.GetIntExtra("drop", 0);
            dbPath = intent.GetStringExtra("dbpath");
            storeInDb = intent.GetBooleanExtra("storeInDb", false);

            var notification = new Notification(Resource.Drawable.AppIcon, "AisService in foreground");

            var pendingIntent = PendingIntent.GetActivity(this, 0, new Intent(this, typeof(global::Teldanor.MobileNav.MainActivity)), 0);
            notification.SetLatestEventInfo(this, "AisService", "AisService is running in the foreground", pendingIntent);
            // Keeps the service in the foreground with a notification; tapping it opens
            // MainActivity.
            base.StartForeground(SERVICE_RUNNING_NOTIFICATION_ID, notification);

            if (storeInDb)
            {
                DbAis.Folder = dbPath;
                // Deleting must come before OpenConnection, which creates the file again, and
                // CreateTables then makes the AIS_NMEA table.
                if (value == 1)
                {
                    DbAis.DropTable();
                }
                DbAis.OpenConnection();
                DbAis.CreateTables();
            }

            StartReader();

            // Sticky lets Android restart the service after it is killed.
            return StartCommandResult.Sticky;
        }
        private Thread th;
        /// <summary>
        /// Starts the reader thread, which runs until keepReading is cleared. A reader still
        /// running is kept and takes the settings at its next connect: one thread uses the receiver.
        /// </summary>
        public void StartReader()
        {
            // Range is passed on even when a reader thread is already running.
            receiver.Range = range;
            keepReading = true;
            if (th != null && th.IsAlive)
                return;
            th = new Thread(() =>
            {

                // StartReading blocks until the link ends. The loop then reconnects straight away,
                // and a failed connect retries after a second.
                while (keepReading)
                {

                    if (receiver.Connect(host, port))
                    {
                        // The database and the store flag are set on each connect, so a later
                        // OnStartCommand's storeInDb applies from the next connection.
                        receiver.Db = DbAis;
                        receiver.StoreInDB = storeInDb;
                        receiver.StartReading();
                        // Disconnect runs after every completed read, so each pass of the loop
                        // begins with a new Connect.
                        receiver.Disconnect();
                    }
                    else
                    {
                        // A lost link has already been reported by the status event, which stops the loop.
                        if (TCIPCommError != null && keepReading)
                        {
                            TCIPCommError(this, new TCIPCommErrorEventArgs() { Message = "No Connection with AIS Host!!!" });
                        }
                        SystemClock.Sleep(1000);
                    }
                }
                return;
            });

            th.Start();
        }
        private void receiver_NmeaReceivedError(Object sender, NmeaReceivedErrorEventArgs args)
        {

        }
        /// <summary>
        /// Losing the connection stops the whole service rather than letting the reader loop retry,
        /// and tells the bound clients.
        /// </summary>
        private void receiver_NmeaReceivedStatus(Object sender, NmeaReceivedStatusEventArgs args)
        {
            Status = args.Status;
            if (receiver.TCIPConnection.Status == TCIPCommStatus.cmNoConnection)
            {
                // keepReading is read before StopAis clears it, so the error is raised once and
                // only for a loss while reading. The reader loop skips its own message because the
                // flag is then false.
                bool running = keepReading;
                StopAis();
                if (running && TCIPCommError != null)
                    TCIPCommError(this, new TCIPCommErrorEventArgs() { Message = "No Connection with AIS Host!!!" });
            }
        }
        private void receiver_NmeaVDMReceived(Object sender, NmeaMessIdReceivedEventArgs args)
        {
        }
        private void receiver_NmeaVDOReceived(Object sender, NmeaMessIdReceivedEventArgs args)
        {

            // Raised synchronously on the thread that raised the receiver event, with only the
            // service as argument; clients then call AisVDOData.
            if (VDOReceived != null)
            {
                VDOReceived(this);
            }
        }
        public override IBinder OnBind(Intent intent)
        {
            return binder;
        }
        public List<AIS_NMEA> AisDataItems()
        {
            // Returns the receiver's own list object; the receiver adds to it while holding a lock
            // on that list.
            return receiver.AisDataItems;
        }
        public List<AIS_NMEA> Aisdata(LatLonPoint latlon1, LatLonPoint latlon2)
        {
            List<AIS_NMEA> result = new List<AIS_NMEA>();
            try
            {
                // Before the first successful connect receiver.Db is still null, so the exception
                // is caught below and an empty list is returned.
                var items = receiver.Db.GetObjects(latlon1, latlon2);
                foreach (var item in items)
                {
                    // Rows from the box query are filtered again by their distance from the own
                    // ship.
                    if (CheckRange(item))
                    {
                        result.Add(item);
                    }
                }
            }
            catch (Exception)
            {
                Log.Debug("AIS Service", "AisData error");
            }
            return result;
        }
        /// <summary>
        /// Range is compared in kilometres. With Range 10, a target 12.3 km from the own vessel is
        /// left out. Before an own-ship VDO every target is kept.
        /// </summary>
        private bool CheckRange(AIS_NMEA item)
        {
            bool returnValue = true;
            if (receiver.Vdo == null)
                return true;
            Position pos = new Position(item.Latitude, item.Longitude);
            Position vdo = new Position(receiver.Vdo.Latitude, receiver.Vdo.Longitude);
            var distance = posHandler.CalculateDistance(pos, vdo, DistanceType.Kilometers);
            if (distance > Range)
            {
                returnValue = false;
            }
            pos = null;
            vdo = null;
            return returnValue;
        }
        public AIS_NMEA AisVDOData()
        {
            return receiver.Vdo;
        }

        /// <summary>
        /// Clearing keepReading ends the reader loop after its current pass, and Quit and
        /// Disconnect end that pass.
        /// </summary>
        public void StopAis()
        {
            // The status handler also calls this when the link is lost.
            base.StopSelf();
            keepReading = false;
            receiver.Quit();
            receiver.Disconnect();
        }
    }
}
