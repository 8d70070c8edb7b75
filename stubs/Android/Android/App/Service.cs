// Stand-in for the Android platform (Android.App): services and their notifications.
using System;
using Android.Content;
using Android.OS;
using Android.StandIn;

namespace Android.App
{
	public abstract class Service : ContextWrapper
	{
		public virtual void OnCreate() { }
		public abstract IBinder OnBind(Intent intent);
		public virtual void OnStart(Intent intent, int startId) { }

		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			OnStart(intent, startId);
			return StartCommandResult.Sticky;
		}

		public virtual void OnDestroy() { }

		/// <summary>The service runs on as before: a device without a status bar shows no notification.</summary>
		public void StartForeground(int id, Notification notification) { }

		public void StopSelf() { Services.Stop(GetType()); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
	}

	public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }

	[Flags]
	public enum StartCommandFlags { Redelivery = 1 }

	public class Notification : Java.Lang.Object
	{
		public Notification(int icon, string tickerText) { Icon = icon; TickerText = tickerText; }
		public int Icon { get; }
		public string TickerText { get; }
		public string ContentTitle { get; private set; }
		public string ContentText { get; private set; }
		public PendingIntent ContentIntent { get; private set; }

		public void SetLatestEventInfo(Context context, string contentTitle, string contentText, PendingIntent contentIntent)
		{
			ContentTitle = contentTitle;
			ContentText = contentText;
			ContentIntent = contentIntent;
		}
	}

	public class NotificationManager : Java.Lang.Object
	{
		/// <summary>
		/// Only logs the ticker text, where Android shows the notification in the status bar.
		/// </summary>
		public void Notify(int id, Notification notification) { Android.Util.Log.Info("Notification", notification.TickerText); }
	}

	[Flags]
	public enum PendingIntentFlags { UpdateCurrent = 0x8000000 }

	public class PendingIntent : Java.Lang.Object
	{
		PendingIntent(Intent intent) { Intent = intent; }
		public Intent Intent { get; }

		/// <summary>
		/// Ignores requestCode and flags and always makes a new object; Android reuses a matching
		/// PendingIntent, updating its extras under UpdateCurrent.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return new PendingIntent(intent);
		}
	}
}
