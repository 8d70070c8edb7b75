// Stand-in for the Android platform: namespaces the app's files name in using directives without calling any of
// their types. Each holds one empty type of the platform's so that the namespace exists.
namespace Android.Views.InputMethods { public class InputMethodManager : Java.Lang.Object { } }
namespace Android.Views.Animations { public class AnimationUtils : Java.Lang.Object { } }
namespace Android.Database { public abstract class DataSetObserver : Java.Lang.Object { } }
namespace Android.Database.Sqlite { public class SQLiteDatabase : Java.Lang.Object { } }
namespace Android.Webkit { public class WebView : Java.Lang.Object { } }
namespace Android.Accounts { public class AccountManager : Java.Lang.Object { } }
namespace Android.Media { public class MediaPlayer : Java.Lang.Object { } }
namespace Android.Opengl { public class GLES20 : Java.Lang.Object { } }
namespace Android.Text.Method { public class DigitsKeyListener : Java.Lang.Object { } }

namespace Android.Provider
{
	public static class Settings
	{
		public const string ActionWifiSettings = "android.settings.WIFI_SETTINGS";
		public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
	}
}
