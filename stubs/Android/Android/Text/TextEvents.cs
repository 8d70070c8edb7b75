// Stand-in for the Android platform (Android.Text): the text-change events of TextView.
using System;
using System.Collections.Generic;

namespace Android.Text
{
	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
		{
			Text = text;
			Start = start;
			BeforeCount = before;
			AfterCount = after;
		}

		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Editable is a plain string here, where Xamarin passes an IEditable.
		/// </summary>
		public AfterTextChangedEventArgs(string editable) { Editable = editable; }
		public string Editable { get; }
	}
}
