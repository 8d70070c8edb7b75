// Stand-in for the Android platform: the app only names Java.Net in a using; nothing from it is called.
namespace Java.Net
{
	static class NamespaceMarker { }
}
