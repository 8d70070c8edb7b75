using System;
using Teldanor.MobileNav.AIS;

namespace Teldanor.Mobile
{
	/// <summary>
	/// Text typed in a dialog, or a position as degrees and minutes.
	/// </summary>
	public class DialogEventArgs : EventArgs
	{
		public string Text;
		public string LatDegrees;
		public string LatMinutes;
		public string LonDegrees;
		public string LonMinutes;
	}

	public class DialogPickChartArgs : EventArgs
	{
		public Position Position;
	}

	public class DialogAppSettingsArgs : EventArgs
	{
		public bool ShowBuoys;
	}

	public class DialogAisVoyageArgs : EventArgs
	{
		public AisVoyage aisVoyage;
	}

	public class DialogDateTimePickerArgs : EventArgs
	{
		public DateTime dateTime;
	}
}
