// Stand-in for the Android platform (Android.App): dialogs; a shown dialog is in Device.Dialogs until dismissed.
using System;
using Android.Content;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public class Dialog : Java.Lang.Object
	{
		public Dialog(Context context) : this(context, 0) { }

		/// <summary>
		/// The theme is ignored in this stub; on Android it sets the dialog's style.
		/// </summary>
		public Dialog(Context context, int theme)
		{
			Context = context;
			Window = new Window(context);
		}

		public Context Context { get; }
		public Window Window { get; }
		public LayoutInflater LayoutInflater { get { return new LayoutInflater(Context); } }
		public bool IsShowing { get; private set; }
		public bool Cancelable { get; private set; } = true;

		public event EventHandler DismissEvent;

		public void SetContentView(int layoutResID) { Window.SetContentView(LayoutInflater.Inflate(layoutResID, null)); }
		public void SetContentView(View view) { Window.SetContentView(view); }
		public View FindViewById(int id) { return Window.FindViewById(id); }
		public T FindViewById<T>(int id) where T : View { return (T)Window.FindViewById(id); }
		public virtual void SetTitle(string title) { Window.SetTitle(title); }
		public void SetTitle(int titleId) { SetTitle(Context.GetString(titleId)); }
		public void SetCancelable(bool flag) { Cancelable = flag; }

		public virtual void Show()
		{
			if (IsShowing)
				return;
			IsShowing = true;
			lock (Device.Dialogs) Device.Dialogs.Add(this);
		}

		public virtual void Dismiss()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			lock (Device.Dialogs) Device.Dialogs.Remove(this);
			DismissEvent?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>The back key on the dialog: closes it when it is cancelable.</summary>
		public void Cancel()
		{
			// Android's Cancel closes the dialog even when it is not cancelable, since the flag
			// only blocks the back key and outside taps; this stub ignores the call instead.
			if (!Cancelable)
				return;
			Dismiss();
		}
	}

	public enum DialogFragmentStyle { Normal = 0, NoTitle = 1, NoFrame = 2, NoInput = 3 }

	/// <summary>
	/// Title, message, a custom view and up to three buttons; the buttons are Buttons with the platform's ids
	/// button1 (positive) and button2 (negative): pressing one runs its handler and closes the dialog.
	/// </summary>
	public class AlertDialog : Dialog
	{
		public const int ThemeTraditional = 1;

		readonly LinearLayout content;
		readonly TextView message;
		View custom;

		public AlertDialog(Context context) : this(context, 0) { }

		public AlertDialog(Context context, int theme) : base(context, theme)
		{
			content = new LinearLayout(context);
			message = new TextView(context) { Id = Android.Resource.Id.Message, Visibility = ViewStates.Gone };
			content.AddView(message);
			foreach (var id in new[] { Android.Resource.Id.Button1, Android.Resource.Id.Button2 })
				content.AddView(new Button(context) { Id = id, Visibility = ViewStates.Gone });
			Window.SetContentView(content);
		}

		public int Icon { get; private set; }

		public void SetIcon(int resId) { Icon = resId; }

		public void SetMessage(string text)
		{
			message.Text = text;
			message.Visibility = ViewStates.Visible;
		}

		public void SetView(View view)
		{
			if (custom != null)
				content.RemoveView(custom);
			custom = view;
			content.AddView(view, 1);
		}

		/// <summary>
		/// Any value other than Positive maps to the negative button here. On Android, Neutral
		/// gives a third button, which this stub does not have.
		/// </summary>
		public Button GetButton(int whichButton)
		{
			return (Button)content.FindViewById(whichButton == (int)DialogButtonType.Positive ? Android.Resource.Id.Button1 : Android.Resource.Id.Button2);
		}

		public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
		{
			var button = GetButton(whichButton);
			button.Text = text;
			button.Visibility = ViewStates.Visible;
			button.Click += (s, e) =>
			{
				handler?.Invoke(this, new DialogClickEventArgs(whichButton));
				Dismiss();
			};
		}

		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) { SetButton((int)DialogButtonType.Positive, text, handler); }
		public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) { SetButton((int)DialogButtonType.Negative, text, handler); }

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog dialog;

			public Builder(Context context) : this(context, 0) { }
			public Builder(Context context, int theme) { dialog = new AlertDialog(context, theme); }

			Context Context { get { return dialog.Context; } }

			public Builder SetIcon(int iconId) { dialog.SetIcon(iconId); return this; }
			public Builder SetTitle(string title) { dialog.SetTitle(title); return this; }
			public Builder SetTitle(int titleId) { dialog.SetTitle(titleId); return this; }
			public Builder SetMessage(string message) { dialog.SetMessage(message); return this; }
			public Builder SetMessage(int messageId) { return SetMessage(Context.GetString(messageId)); }
			public Builder SetView(View view) { dialog.SetView(view); return this; }
			public Builder SetCancelable(bool cancelable) { dialog.SetCancelable(cancelable); return this; }

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(text, handler); return this; }
			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetPositiveButton(Context.GetString(textId), handler); }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton2(text, handler); return this; }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetNegativeButton(Context.GetString(textId), handler); }

			/// <summary>
			/// Create returns the same dialog on every call here, whereas Android's builder makes a
			/// new dialog each time.
			/// </summary>
			public AlertDialog Create() { return dialog; }

			public AlertDialog Show()
			{
				dialog.Show();
				return dialog;
			}
		}
	}

	public class ProgressDialog : AlertDialog
	{
		/// <summary>
		/// Only a plain AlertDialog in this stub; Android's ProgressDialog shows a progress
		/// indicator.
		/// </summary>
		public ProgressDialog(Context context) : base(context) { }
	}
}
