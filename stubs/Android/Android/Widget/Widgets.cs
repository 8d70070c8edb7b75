// Stand-in for the Android platform (Android.Widget): images, progress, layouts, pickers and toasts.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.StandIn;
using Android.Views;

namespace Android.Widget
{
	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }

		public Drawable Drawable { get; private set; }

		public void SetImageResource(int resId) { Drawable = new BitmapDrawable(Context?.Resources, BitmapFactory.DecodeResource(null, resId)); }
		public void SetImageBitmap(Bitmap bm) { Drawable = bm == null ? null : new BitmapDrawable(Context?.Resources, bm); }
		public void SetImageDrawable(Drawable drawable) { Drawable = drawable; }

		/// <summary>Draws the image's bitmap onto the canvas.</summary>
		public override void Draw(Canvas canvas)
		{
			// Draws the bitmap unscaled at the top-left corner, with no scale type, padding or
			// background, which Android's ImageView applies.
			if (Drawable is BitmapDrawable image && image.Bitmap != null)
				canvas.DrawBitmap(image.Bitmap, 0, 0, null);
		}

		public override string Describe()
		{
			var bitmap = (Drawable as BitmapDrawable)?.Bitmap;
			return base.Describe() + (bitmap == null ? "" : " " + bitmap);
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { }
	}

	public class ProgressBar : View
	{
		int progress;

		public ProgressBar(Context context) : base(context) { }

		/// <summary>
		/// Lowering Max leaves a larger Progress unchanged, where Android's setMax cuts progress
		/// down to the new max.
		/// </summary>
		public int Max { get; set; } = 100;

		public int Progress
		{
			get { return progress; }
			set
			{
				value = Math.Max(0, Math.Min(Max, value));
				if (value == progress)
					return;
				progress = value;
				OnProgressChanged();
			}
		}

		internal virtual void OnProgressChanged() { }

		public override string Describe() { return base.Describe() + " " + Progress + "/" + Max; }
	}

	/// <summary>A change of Progress raises ProgressChanged (as a user's drag would).</summary>
	public class SeekBar : ProgressBar
	{
		public SeekBar(Context context) : base(context) { }

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		/// <summary>
		/// FromUser is always true, even for a change made in code, which Android reports with
		/// fromUser false.
		/// </summary>
		internal override void OnProgressChanged() { ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, true)); }

		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
			public SeekBar SeekBar { get; }
			public int Progress { get; }
			public bool FromUser { get; }
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
	}

	public class HorizontalScrollView : FrameLayout
	{
		public HorizontalScrollView(Context context) : base(context) { }
	}

	public class DatePicker : FrameLayout
	{
		public DatePicker(Context context) : base(context) { }

		public DateTime DateTime { get; set; } = DateTime.Now.Date;
		public int Year { get { return DateTime.Year; } }
		/// <summary>0-based, as on Android.</summary>
		public int Month { get { return DateTime.Month - 1; } }
		public int DayOfMonth { get { return DateTime.Day; } }

		public override string Describe() { return base.Describe() + " " + DateTime.ToString("yyyy-MM-dd"); }
	}

	public enum ToastLength { Short = 0, Long = 1 }

	/// <summary>A shown toast is added to Device.Toasts.</summary>
	public class Toast : Java.Lang.Object
	{
		Toast(string text) { Text = text; }
		public string Text { get; }

		public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast(text); }
		public static Toast MakeText(Context context, int resId, ToastLength duration) { return new Toast(context.GetString(resId)); }

		public void Show()
		{
			lock (Device.Toasts) Device.Toasts.Add(Text);
		}
	}
}
