// Stand-in for the Android platform (Android.Content.PM): the manifest's activity settings.
using System;

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges { KeyboardHidden = 0x20, Orientation = 0x80, ScreenSize = 0x400, Keyboard = 0x10 }

	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, ReverseLandscape = 8, ReversePortrait = 9, Sensor = 4 }
}
