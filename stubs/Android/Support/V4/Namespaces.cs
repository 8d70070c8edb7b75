// Stand-in for the Android support library: the app only names these namespaces in usings; nothing
// from them is called.
namespace Android.Support.V4.Content
{
	static class NamespaceMarker { }
}

namespace Android.Support.V4.View
{
	static class NamespaceMarker { }
}

namespace Android.Support.V4.Widget
{
	static class NamespaceMarker { }
}

namespace Android.Support.V4.Graphics.Drawable
{
	static class NamespaceMarker { }
}
