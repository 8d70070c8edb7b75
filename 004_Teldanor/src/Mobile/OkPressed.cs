/*
 * Three handler delegate types: one with only a sender, and two with dialog-specific argument
 * objects.
 */
using Teldanor.Mobile;
using Android.OS;

namespace Teldanor.Mobile
{
	public delegate void OkPressed(object sender);
	public delegate void OkPressedPickChartHandler (object sender, DialogPickChartArgs args);
	public delegate void OkDateTimePickerPressed (object sender, DialogDateTimePickerArgs args);
}
