using Android.App;
using Android.Content;
using Android.Net;
using Android.Runtime;
using Android.OS;
using Android.Graphics;
using Android.Widget;
using System.Net.Sockets;
using Teldanor.MobileNav;
using Teldanor.MobileNav.AIS;
using System.Threading;
using Teldanor.Mobile.AIS;

namespace Teldanor.Mobile.AIS
{
	[Service]
	public class AisTransponderService:Service
	{
		public delegate void AisTransponderEndServiceHandler(object sender);
		public event AisTransponderEndServiceHandler EndService;
		public event TCIPCommErrorHandler TCIPCommError;
		public AisTransponderServiceBinder binder;
		private bool doStuffFlag;
		private AisTransponderComm aisTransponderComm;
		private AisVoyage aisVoyageData;
		private string host;
		private int port;
		private bool update;

		public AisVoyage AisVoyageData
		{
			get {return this.aisVoyageData;}
			set {this.aisVoyageData = value;}
		}

		public string Host 
		{
			get {return this.host;}
			set {this.host = value;}
		}

		public int Port
		{
			get {return this.port;}
			set {this.port = value;}
		}

		public bool Update
		{
			get {return this.update;}
			set {this.update = value;}
		}

		/// <summary>
		/// Whether the last write reached the transponder; read by EndService listeners.
		/// </summary>
		public bool Sent { get; private set; }

		public AisTransponderService()
		{
			binder = new AisTransponderServiceBinder(this);
		}

		public override void OnStart(Intent intent, int startId)
		{
			base.OnStart(intent, startId);
		
			Android.Util.Log.Debug("AisTransponderService", "AisTransponderService started");
		}

		/// <summary>
		/// Each call replaces the communicator and runs PushData on a new background thread, so
		/// EndService is raised on that thread, not the UI thread. Sent tells whether it was sent.
		/// </summary>
		public void WriteToTransponder()
		{	
			this.aisTransponderComm = new AisTransponderComm(this.aisVoyageData, this.host, this.port);

			this.doStuffFlag = true;

			var thread = new Thread(delegate()
				{
					this.Sent = this.aisTransponderComm.tcpComm.IsConnected && this.aisTransponderComm.PushData();

					this.doStuffFlag = true;

					if (this.EndService != null) 
					{
						this.EndService (this);
					}
										
				});
			thread.Start();
				
		}

		/// <summary>
		/// Polling runs on its own thread and raises EndService once the replies are read into the
		/// voyage, and a later call replaces the communicator the earlier thread still holds.
		/// </summary>
		internal void ReadFromTransponder ()
		{
			this.aisTransponderComm = new AisTransponderComm(this.aisVoyageData, this.host, this.port);

			this.doStuffFlag = true;

			var thread = new Thread(delegate()
				{
					this.aisTransponderComm.PollForData();
					this.aisTransponderComm.PullData();
					if (this.EndService != null)
					{
						this.EndService (this);
					}
				});
			thread.Start();
					
												
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			Android.Util.Log.Debug("AisTransponderService", "AisTransponderService stopped");
		}

		public override bool StopService(Intent name)
		{
			base.StopService(name);

			return true;
		}

		[return: GeneratedEnum]
		public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
		{
			Android.Util.Log.Debug("AisTransponderService", "AisTransponderService started");

			// A sticky restart brings no intent: the settings of the last start stay.
			if (intent == null)
			{
				return StartCommandResult.Sticky;
			}
			// A missing port extra gives 0 and a missing update extra gives false.
			this.port = intent.GetIntExtra ("port", 0);
			this.host = intent.GetStringExtra ("host");
			this.update = intent.GetBooleanExtra ("update", false);

			// The service is made foreground with a notification, and the Sticky result asks the
			// system to restart it after it is killed.
			var notification = new Notification(2130837651, "AisTransponderService in foreground");
			var pendingIntent = PendingIntent.GetActivity(this, 0, new Intent(this, typeof(MainActivity)), 0);
			notification.SetLatestEventInfo(this, "AisTransponderService", "AisTransponderService is running in the foreground", pendingIntent);
			base.StartForeground(64, notification);

			return StartCommandResult.Sticky;
		}

		public override IBinder OnBind(Intent intent)
		{
			return binder;
		}
	}
}
