// Stand-in for the Android platform (Android.Widget): text views, buttons and checkable buttons.
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		string text = "";

		public TextView(Context context) : base(context) { }

		/// <summary>Setting the text raises TextChanged and AfterTextChanged.</summary>
		public string Text
		{
			get { return text; }
			set
			{
				var before = text;
				text = value ?? "";
				TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before.Length, text.Length));
				AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(text));
			}
		}

		/// <summary>
		/// Starts black in this stub; on Android the starting color comes from the theme or style.
		/// </summary>
		public Color TextColor { get; private set; } = Color.Black;
		public string Error { get; set; }
		public float TextSize { get; set; } = 14f;

		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

		public void SetText(string text, BufferType type) { Text = text; }
		public void SetTextColor(Color color) { TextColor = color; }

		public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

		public override string Describe()
		{
			var d = base.Describe() + " \"" + Text + "\"";
			return Error == null ? d : d + " error: " + Error;
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
	}

	/// <summary>A click toggles Checked (which raises CheckedChange), then raises Click.</summary>
	public class CompoundButton : Button
	{
		bool isChecked;

		public CompoundButton(Context context) : base(context) { }

		public bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public void Toggle() { Checked = !Checked; }

		public override bool PerformClick()
		{
			Toggle();
			return base.PerformClick();
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}

		public override string Describe() { return base.Describe() + (Checked ? " [x]" : " [ ]"); }
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
	}

	public class ToggleButton : CompoundButton
	{
		public ToggleButton(Context context) : base(context) { }
	}
}
