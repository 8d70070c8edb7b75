// Stand-in for the Android platform: the control surface a host program or a test uses to play the device.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
	/// <summary>The device: its storage folder, its one UI thread, the open activities, dialogs, menus and toasts.</summary>
	public static class Device
	{
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		static readonly Thread uiThread;
		static int pending;

		/// <summary>The device's storage: sdcard/ and prefs/ lie under it.</summary>
		public static string Folder { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "device");

		/// <summary>Screen size in pixels, as Display.GetSize reports it.</summary>
		public static int ScreenWidth { get; set; } = 1280;
		public static int ScreenHeight { get; set; } = 800;

		/// <summary>Where Android.Util.Log writes (nothing by default).</summary>
		public static TextWriter Log { get; set; } = TextWriter.Null;

		/// <summary>The app's assembly (the one Start was given).</summary>
		public static Assembly App { get; private set; }

		/// <summary>The activities from the first started to the one in front.</summary>
		public static List<Activity> Activities { get; } = new List<Activity>();
		public static Activity CurrentActivity { get { lock (Activities) return Activities.LastOrDefault(); } }

		/// <summary>Dialogs shown and not dismissed (of every activity), the last on top.</summary>
		public static List<Dialog> Dialogs { get; } = new List<Dialog>();

		/// <summary>The popup menu shown and not yet closed, or null.</summary>
		public static PopupMenu Menu { get; internal set; }

		/// <summary>Every toast shown, in order.</summary>
		public static List<string> Toasts { get; } = new List<string>();

		/// <summary>Intents for screens outside the app (system settings), in order.</summary>
		public static List<Intent> OtherIntents { get; } = new List<Intent>();

		/// <summary>Exceptions thrown by work on the UI thread (on a phone they end the app).</summary>
		public static List<Exception> Errors { get; } = new List<Exception>();

		static Device()
		{
			uiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
			uiThread.Start();
		}

		static void Loop()
		{
			foreach (var action in queue.GetConsumingEnumerable())
			{
				try { action(); }
				catch (Exception e)
				{
					lock (Errors) Errors.Add(e);
					Console.Error.WriteLine("Error on the UI thread: " + e);
				}
				finally { Interlocked.Decrement(ref pending); }
			}
		}

		public static bool IsUiThread { get { return Thread.CurrentThread == uiThread; } }

		/// <summary>Queues work for the UI thread.</summary>
		public static void Post(Action action)
		{
			Interlocked.Increment(ref pending);
			queue.Add(action);
		}

		/// <summary>Runs the action on the UI thread, waits for it and throws what it threw.</summary>
		public static void Run(Action action)
		{
			if (IsUiThread) { action(); return; }
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
				done.Wait();
			}
			if (error != null)
				throw new InvalidOperationException("The action on the UI thread failed: " + error.Message, error);
		}

		public static T Run<T>(Func<T> func)
		{
			T result = default(T);
			Run(() => { result = func(); });
			return result;
		}

		/// <summary>Waits until the UI thread has no work queued, at most timeoutMillis.</summary>
		public static bool WaitIdle(int timeoutMillis = 10000)
		{
			var end = DateTime.UtcNow.AddMilliseconds(timeoutMillis);
			while (Volatile.Read(ref pending) > 0)
			{
				if (DateTime.UtcNow > end)
					return false;
				Thread.Sleep(10);
			}
			return true;
		}

		/// <summary>Starts the app: the [Activity(MainLauncher = true)] class of the assembly.</summary>
		public static Activity Start(Assembly app)
		{
			App = app;
			var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			Post(() => Launch(new Intent(Application.Context, launcher)));
			WaitIdle();
			return CurrentActivity;
		}

		internal static void Launch(Intent intent)
		{
			var type = intent.Component;
			if (type == null)
			{
				lock (OtherIntents) OtherIntents.Add(intent);
				return;
			}
			var previous = CurrentActivity;
			Activity existing;
			lock (Activities) existing = Activities.LastOrDefault(a => a.GetType() == type);
			if (existing != null && (intent.Flags & ActivityFlags.ReorderToFront) != 0)
			{
				if (existing == previous)
				{
					existing.PerformPause();
					existing.PerformNewIntent(intent);
					existing.PerformResume();
					return;
				}
				previous?.PerformPause();
				lock (Activities) { Activities.Remove(existing); Activities.Add(existing); }
				existing.PerformNewIntent(intent);
				existing.PerformRestart();
				existing.PerformResume();
				Leave(previous);
				return;
			}
			previous?.PerformPause();
			var activity = (Activity)Activator.CreateInstance(type);
			activity.Intent = intent;
			lock (Activities) Activities.Add(activity);
			activity.PerformCreate(null);
			if (!activity.IsFinishing)
			{
				activity.PerformStart();
				activity.PerformResume();
			}
			else
				Remove(activity);
			Leave(previous);
		}

		static void Leave(Activity previous)
		{
			if (previous == null)
				return;
			previous.PerformStop();
			var attribute = previous.GetType().GetCustomAttribute<ActivityAttribute>();
			if (previous.IsFinishing || attribute?.NoHistory == true)
				Remove(previous);
		}

		static void Remove(Activity activity)
		{
			lock (Activities) Activities.Remove(activity);
			lock (Dialogs) Dialogs.RemoveAll(d => d.Context == activity);
			activity.PerformDestroy();
		}

		/// <summary>Called on the UI thread by Activity.Finish: the activity below comes back to the front.</summary>
		internal static void Finish(Activity activity)
		{
			lock (Activities)
				if (!Activities.Contains(activity))
					return;
			bool front = CurrentActivity == activity;
			if (!front)
			{
				Remove(activity);
				return;
			}
			activity.PerformPause();
			lock (Activities) Activities.Remove(activity);
			var below = CurrentActivity;
			if (below != null)
			{
				below.PerformRestart();
				below.PerformResume();
			}
			activity.PerformStop();
			Remove(activity);
		}

		/// <summary>The open dialogs of the activity in front (a dialog shows in its activity's window), the last on top.</summary>
		static List<Dialog> ShownDialogs()
		{
			var front = CurrentActivity;
			lock (Dialogs) return Dialogs.Where(d => d.Context == front || !(d.Context is Activity)).ToList();
		}

		/// <summary>The back key: closes the popup menu or the top dialog, or tells the activity in front.</summary>
		public static void Back()
		{
			Run(() =>
			{
				if (Menu != null) { Menu = null; return; }
				var top = ShownDialogs().LastOrDefault();
				if (top != null) { top.Cancel(); return; }
				CurrentActivity?.OnBackPressed();
			});
			WaitIdle();
		}

		/// <summary>The views on top: those of the activity's top dialog, or else of the activity in front.</summary>
		public static View Screen
		{
			get
			{
				var top = ShownDialogs().LastOrDefault();
				return top != null ? top.Window.DecorView : CurrentActivity?.Window.DecorView;
			}
		}

		/// <summary>
		/// The first shown view on top (dialog, else activity) whose id name is this (case ignored), or else the shown view
		/// with no id whose class is named so, "Class:N" for the N-th (from 0) of them; null if none.
		/// </summary>
		public static View Find(string idName)
		{
			var name = idName.Split(':');
			int n = name.Length > 1 ? int.Parse(name[1]) : 0;
			return Run(() => Views(Screen).FirstOrDefault(v => string.Equals(IdName(v.Id), idName, StringComparison.OrdinalIgnoreCase))
				?? Views(Screen).Where(v => IdName(v.Id) == null && string.Equals(v.GetType().Name, name[0], StringComparison.OrdinalIgnoreCase))
					.ElementAtOrDefault(n));
		}

		/// <summary>The view and its shown descendants, depth first.</summary>
		public static IEnumerable<View> Views(View root)
		{
			if (root == null || root.Visibility != ViewStates.Visible)
				yield break;
			yield return root;
			if (root is ViewGroup group)
				foreach (var child in group.Children.ToList())
					foreach (var v in Views(child))
						yield return v;
		}

		/// <summary>The name of an id of the app's Resource.Id (or of Android.Resource.Id), or null.</summary>
		public static string IdName(int id) { return Res.Name("Id", id); }

		/// <summary>Taps a view: runs its click on the UI thread, then waits for the UI thread.</summary>
		public static void Tap(View view)
		{
			if (!view.Enabled)
				throw new InvalidOperationException("The view is disabled.");
			Run(() => view.PerformClick());
			WaitIdle();
		}

		/// <summary>Types text into an edit field (it raises TextChanged and AfterTextChanged).</summary>
		public static void Type(EditText view, string text)
		{
			Run(() => view.Text = text);
			WaitIdle();
		}

		/// <summary>Picks an item of a list (ItemClick) or of a spinner (ItemSelected), or slides a seek bar to the position.</summary>
		public static void Pick(View view, int position)
		{
			if (!view.Enabled)
				throw new InvalidOperationException("The view is disabled.");
			Run(() =>
			{
				if (view is Spinner spinner)
					spinner.SetSelection(position);
				else if (view is SeekBar seekBar)
					seekBar.Progress = position;
				else
				{
					var list = (ListView)view;
					list.PerformItemClick(position < list.ChildCount ? list.GetChildAt(position) : null, position, list.Adapter.GetItemId(position));
				}
			});
			WaitIdle();
		}

		/// <summary>Picks the shown item of the open popup menu whose id name is this (as Describe lists it); the menu closes.</summary>
		public static void PickMenuItem(string idName)
		{
			Run(() =>
			{
				var menu = Menu;
				var item = Enumerable.Range(0, menu.Menu.Size()).Select(menu.Menu.GetItem)
					.First(i => i.IsVisible && Res.Name("Id", i.ItemId) == idName);
				Menu = null;
				menu.Pick(item.ItemId);
			});
			WaitIdle();
		}

		/// <summary>Touches a view at x,y (down, then up) through its touch listener.</summary>
		public static void Touch(View view, float x, float y) { Drag(view, x, y, x, y); }

		/// <summary>Drags a finger over a view: down at the first point, up at the second.</summary>
		public static void Drag(View view, float fromX, float fromY, float toX, float toY)
		{
			Run(() =>
			{
				view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, fromX, fromY));
				view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, toX, toY));
			});
			WaitIdle();
		}

		/// <summary>Pinches a view around x,y by the scale (below 1 pinches in): two fingers down, a move, up.</summary>
		public static void Pinch(View view, float x, float y, float scale)
		{
			Run(() =>
			{
				view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, x, y));
				view.DispatchTouchEvent(new MotionEvent(MotionEventActions.PointerDown, x, y) { PointerCount = 2 });
				view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Move, x, y) { PointerCount = 2, Scale = scale });
				view.DispatchTouchEvent(new MotionEvent(MotionEventActions.PointerUp, x, y) { PointerCount = 2 });
				view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, x, y));
			});
			WaitIdle();
		}

		/// <summary>
		/// Makes a shown dialog fragment again, as the system does after a rotation or a process restore: it saves its
		/// state and closes, and a new one of its class, made with the constructor without arguments, is shown with
		/// that state. Handlers set on the old one are not carried over. Returns the new fragment.
		/// </summary>
		public static DialogFragment Recreate(DialogFragment fragment)
		{
			DialogFragment made = null;
			Run(() =>
			{
				var state = new Bundle();
				fragment.OnSaveInstanceState(state);
				var manager = fragment.FragmentManager;
				fragment.Dismiss();
				made = (DialogFragment)Activator.CreateInstance(fragment.GetType());
				made.Show(manager, fragment.Tag, state);
			});
			WaitIdle();
			return made;
		}

		/// <summary>
		/// The screen as text, read on the UI thread: the activity in front and its shown views (one a line, indented,
		/// by id name with their state), its open dialogs on top, the open menu's items, and the toasts shown since
		/// the last call and the system screens opened since then.
		/// </summary>
		public static string Describe()
		{
			return Run(() =>
			{
				var text = new StringBuilder();
				var activity = CurrentActivity;
				text.AppendLine("activity " + activity?.GetType().Name);
				Describe(activity?.Window.DecorView, "  ", text);
				if (activity is Android.Support.V4.App.FragmentActivity fragments)
					foreach (var map in fragments.SupportFragmentManager.Fragments.OfType<Android.Gms.Maps.SupportMapFragment>())
						if (map.Map != null)
							text.AppendLine("  " + map.Map.Describe().Replace("\n", "\n  "));
				foreach (var dialog in ShownDialogs())
				{
					text.AppendLine("dialog " + dialog.Window.Title);
					Describe(dialog.Window.DecorView, "  ", text);
				}
				if (Menu != null)
					for (int i = 0; i < Menu.Menu.Size(); i++)
						if (Menu.Menu.GetItem(i).IsVisible)
							text.AppendLine("menu item " + Res.Name("Id", Menu.Menu.GetItem(i).ItemId) + " \"" + Menu.Menu.GetItem(i).TitleFormatted + "\"");
				lock (Toasts)
				{
					foreach (var toast in Toasts.Skip(toastsShown))
						text.AppendLine("toast \"" + toast + "\"");
					toastsShown = Toasts.Count;
				}
				lock (OtherIntents)
				{
					foreach (var intent in OtherIntents.Skip(intentsShown))
						text.AppendLine("opened " + intent.Action);
					intentsShown = OtherIntents.Count;
				}
				return text.ToString();
			});
		}

		static int toastsShown, intentsShown;

		static void Describe(View view, string indent, StringBuilder text)
		{
			if (view == null || view.Visibility != ViewStates.Visible)
				return;
			text.AppendLine(indent + view.Describe().Replace("\n", "\n" + indent));
			if (view is ViewGroup group)
				foreach (var child in group.Children)
					Describe(child, indent + "  ", text);
		}

		/// <summary>Ends the app: finishes every activity, closes dialogs and menus, stops the services.</summary>
		public static void Stop()
		{
			Run(() =>
			{
				Menu = null;
				lock (Dialogs) Dialogs.Clear();
				var top = CurrentActivity;
				top?.PerformPause();
				top?.PerformStop();
				while (CurrentActivity != null)
					Remove(CurrentActivity);
				Services.StopAll();
			});
			WaitIdle();
		}

		/// <summary>A GPS fix, handed to every registered location listener on the UI thread.</summary>
		public static void GiveFix(double latitude, double longitude, float speedMetresPerSecond, float bearing)
		{
			LocationManager.Deliver(new Location(LocationManager.GpsProvider)
			{
				Latitude = latitude,
				Longitude = longitude,
				Speed = speedMetresPerSecond,
				Bearing = bearing,
				Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
			});
			WaitIdle();
		}
	}
}
