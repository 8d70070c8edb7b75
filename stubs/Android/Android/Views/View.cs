// Stand-in for the Android platform (Android.Views): views keep their state and raise their events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.StandIn;

namespace Android.Views
{
	public class View : Java.Lang.Object
	{
		IOnTouchListener touchListener;

		public View(Context context) { Context = context; }

		public Context Context { get; }
		public int Id { get; set; } = -1;
		public ViewStates Visibility { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public bool Focusable { get; set; } = true;
		public float Alpha { get; set; } = 1f;
		public float Rotation { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public ViewGroup Parent { get; internal set; }
		/// <summary>Height in pixels: no layout pass runs, so 0 as on a device before layout (the size given in pixels
		/// through LayoutParameters when there is one).</summary>
		public int Height { get { return Math.Max(0, LayoutParameters?.Height ?? 0); } }
		/// <summary>The drawable resource set last (as background), 0 if none.</summary>
		public int BackgroundResource { get; private set; }

		public event EventHandler Click;
		public event EventHandler<TouchEventArgs> Touch;

		public virtual bool PerformClick()
		{
			Click?.Invoke(this, EventArgs.Empty);
			return Click != null;
		}

		public void SetOnTouchListener(IOnTouchListener l) { touchListener = l; }

		/// <summary>Hands the event to the touch listener or the Touch handlers.</summary>
		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			// A listener's result is returned as it is, so a false result goes nowhere, where
			// Android then hands the event to the view's own touch handling; a ViewGroup here
			// never passes a touch on to its children.
			if (touchListener != null)
				return touchListener.OnTouch(this, e);
			var args = new TouchEventArgs(true, e);
			Touch?.Invoke(this, args);
			return Touch != null && args.Handled;
		}

		public View FindViewById(int id)
		{
			if (Id == id)
				return this;
			if (this is ViewGroup group)
				foreach (var child in group.Children)
				{
					var found = child.FindViewById(id);
					if (found != null)
						return found;
				}
			return null;
		}

		public T FindViewById<T>(int id) where T : View { return (T)FindViewById(id); }

		public void SetBackgroundResource(int resid) { BackgroundResource = resid; }
		public void BringToFront() { Parent?.BringChildToFront(this); }
		public bool RequestFocus() { return Focusable; }
		/// <summary>
		/// Both do nothing in this stub, so nothing is redrawn and Draw paints no background or
		/// children as Android's does.
		/// </summary>
		public void Invalidate() { }
		public virtual void Draw(Canvas canvas) { }

		public interface IOnTouchListener
		{
			bool OnTouch(View v, MotionEvent e);
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}

		/// <summary>The view's state for the screen as text: its id name, kind and what it shows.</summary>
		public virtual string Describe()
		{
			var name = Device.IdName(Id);
			var text = name == null ? GetType().Name : GetType().Name + " " + name;
			if (!Enabled)
				text += " (disabled)";
			if (Rotation != 0)
				text += " rotated " + Rotation;
			if (LayoutParameters is ViewGroup.MarginLayoutParams m)
				text += " margins " + m.LeftMargin + "," + m.TopMargin + "," + m.RightMargin + "," + m.BottomMargin;
			return BackgroundResource == 0 ? text : text + " background " + Res.Name("Drawable", BackgroundResource);
		}
	}

	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public class ViewGroup : View
	{
		readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context) { }

		public IReadOnlyList<View> Children { get { return children; } }
		public int ChildCount { get { return children.Count; } }
		public View GetChildAt(int index) { return children[index]; }

		public void AddView(View child) { AddView(child, children.Count); }
		public void AddView(View child, LayoutParams lp) { child.LayoutParameters = lp; AddView(child); }

		public void AddView(View child, int index)
		{
			// A child that already has a parent is moved here silently, where Android throws
			// IllegalStateException until it is removed from its old parent.
			child.Parent?.RemoveView(child);
			children.Insert(index, child);
			child.Parent = this;
		}

		public void RemoveView(View child)
		{
			if (children.Remove(child))
				child.Parent = null;
		}

		public void RemoveAllViews()
		{
			foreach (var child in children)
				child.Parent = null;
			children.Clear();
		}

		internal void BringChildToFront(View child)
		{
			children.Remove(child);
			children.Add(child);
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height) { Width = width; Height = height; }
			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }
			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }

			public void SetMargins(int left, int top, int right, int bottom)
			{
				LeftMargin = left;
				TopMargin = top;
				RightMargin = right;
				BottomMargin = bottom;
			}
		}
	}

	/// <summary>Builds views from the app's Resources/layout/*.axml.</summary>
	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;

		public LayoutInflater(Context context) { this.context = context; }

		public static LayoutInflater From(Context context) { return new LayoutInflater(context); }

		public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var view = Inflater.Inflate(context, resource);
			// With attachToRoot false the root is ignored entirely, where Android still uses it to
			// give the view layout params.
			if (root == null || !attachToRoot)
				return view;
			root.AddView(view);
			return root;
		}
	}

	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Scroll = 8, Mask = 255 }

	public class MotionEvent : Java.Lang.Object
	{
		internal MotionEvent(MotionEventActions action, float x, float y) { Action = action; X = x; Y = y; }

		public MotionEventActions Action { get; }
		public MotionEventActions ActionMasked { get { return Action & MotionEventActions.Mask; } }
		public int PointerCount { get; internal set; } = 1;
		/// <summary>The pinch's scale on a two-finger move (0 when there is none).</summary>
		internal float Scale { get; set; }
		float X { get; }
		float Y { get; }

		public float GetX() { return X; }
		public float GetY() { return Y; }
		/// <summary>
		/// Every pointer index gives the one stored point, where Android returns each pointer's own
		/// coordinates.
		/// </summary>
		public float GetX(int pointerIndex) { return X; }
		public float GetY(int pointerIndex) { return Y; }
	}

	/// <summary>Reports a pinch when a two-finger move carries a scale.</summary>
	public class ScaleGestureDetector : Java.Lang.Object
	{
		readonly IOnScaleGestureListener listener;

		public ScaleGestureDetector(Context context, IOnScaleGestureListener listener) { this.listener = listener; }

		public float ScaleFactor { get; private set; } = 1f;
		public bool IsInProgress { get; private set; }

		public bool OnTouchEvent(MotionEvent e)
		{
			// Each event carrying a scale is a whole pinch here (begin, one scale step, end),
			// where Android spreads a gesture over many events and computes the factor from finger
			// spans.
			if (e.Scale == 0)
				return true;
			ScaleFactor = e.Scale;
			IsInProgress = listener.OnScaleBegin(this);
			if (IsInProgress)
				listener.OnScale(this);
			listener.OnScaleEnd(this);
			IsInProgress = false;
			return true;
		}

		public interface IOnScaleGestureListener
		{
			bool OnScale(ScaleGestureDetector detector);
			bool OnScaleBegin(ScaleGestureDetector detector);
			void OnScaleEnd(ScaleGestureDetector detector);
		}

		public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
		{
			public virtual bool OnScale(ScaleGestureDetector detector) { return false; }
			public virtual bool OnScaleBegin(ScaleGestureDetector detector) { return true; }
			public virtual void OnScaleEnd(ScaleGestureDetector detector) { }
		}
	}
}
