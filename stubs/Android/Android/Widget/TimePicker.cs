// Stand-in for the Android platform (Android.Widget): the time picker keeps the hour and minute.
using Android.Content;

namespace Android.Widget
{
	public class TimePicker : FrameLayout
	{
		public TimePicker(Context context) : base(context) { }

		public Java.Lang.Integer CurrentHour { get; set; } = new Java.Lang.Integer(0);
		public Java.Lang.Integer CurrentMinute { get; set; } = new Java.Lang.Integer(0);

		public override string Describe() { return base.Describe() + " " + CurrentHour.IntValue().ToString("00") + ":" + CurrentMinute.IntValue().ToString("00"); }
	}
}
