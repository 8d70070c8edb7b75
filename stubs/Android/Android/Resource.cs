// Stand-in for the Android platform (Android.Resource): the platform's own resource ids the app names.
namespace Android
{
	public sealed class Resource
	{
		public sealed class Id
		{
			public const int Button1 = 0x01020019;
			public const int Button2 = 0x0102001a;
			public const int Message = 0x0102000b;
			public const int Text1 = 0x01020014;
		}

		public sealed class Layout
		{
			public const int SelectDialogSingleChoice = 0x01090012;
			public const int SimpleListItem1 = 0x01090003;
		}

		public sealed class Drawable
		{
			public const int IcDialogAlert = 0x01080027;
			public const int IcDialogInfo = 0x0108009b;
		}

		public sealed class Style
		{
			public const int Theme = 0x01030005;
			public const int ThemeBlackNoTitleBarFullscreen = 0x0103000a;
			public const int ThemeDeviceDefaultDialog = 0x0103012e;
		}
	}
}
