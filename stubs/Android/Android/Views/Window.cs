// Stand-in for the Android platform (Android.Views): windows, the window manager and the display.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.StandIn;

namespace Android.Views
{
	public class Window : Java.Lang.Object
	{
		internal Window(Context context) { Context = context; }

		public Context Context { get; }
		/// <summary>The window's content (the view given to SetContentView).</summary>
		public View DecorView { get; private set; }
		public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
		public string Title { get; private set; }
		public Drawable Background { get; private set; }

		public void SetContentView(View view) { DecorView = view; }
		public View FindViewById(int id) { return DecorView?.FindViewById(id); }
		public void AddFlags(WindowManagerFlags flags) { Attributes.Flags |= flags; }
		public void ClearFlags(WindowManagerFlags flags) { Attributes.Flags &= ~flags; }

		/// <summary>Window features change nothing without drawing.</summary>
		public bool RequestFeature(WindowFeatures featureId) { return true; }

		public void SetTitle(string title) { Title = title; }
		public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
		public void SetBackgroundDrawable(Drawable drawable) { Background = drawable; }
	}

	[Flags]
	public enum WindowManagerFlags { KeepScreenOn = 0x80, Fullscreen = 0x400, ForceNotFullscreen = 0x800 }

	public enum WindowFeatures { NoTitle = 1 }

	public class WindowManagerLayoutParams : ViewGroup.LayoutParams
	{
		public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }

		public WindowManagerFlags Flags { get; set; }
		/// <summary>0..1, or -1 for the user's setting.</summary>
		public float ScreenBrightness { get; set; } = -1f;

		/// <summary>
		/// Copies only these four fields and returns 0, where Android copies every field and
		/// returns flags for what changed.
		/// </summary>
		public int CopyFrom(WindowManagerLayoutParams o)
		{
			Width = o.Width;
			Height = o.Height;
			Flags = o.Flags;
			ScreenBrightness = o.ScreenBrightness;
			return 0;
		}
	}

	public interface IWindowManager
	{
		Display DefaultDisplay { get; }
	}

	class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay { get; } = new Display();
	}

	public class Display : Java.Lang.Object
	{
		public void GetSize(Point outSize)
		{
			outSize.X = Device.ScreenWidth;
			outSize.Y = Device.ScreenHeight;
		}

		/// <summary>
		/// Always Rotation0 in this stub; Android reports the display's current rotation.
		/// </summary>
		public SurfaceOrientation Rotation { get { return SurfaceOrientation.Rotation0; } }
	}

	public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }
}
