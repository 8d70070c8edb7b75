// Stand-in for the Android platform: builds views from the app's layout files.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
	/// <summary>
	/// Resources/layout/&lt;name&gt;.axml: each tag becomes the stand-in view class of that name (Android.Widget or
	/// Android.Views), android:id the Resource.Id value; &lt;include layout="@layout/x"/&gt; is followed.
	/// The platform's own layouts (Android.Resource.Layout) are a TextView with the id text1.
	/// </summary>
	static class Inflater
	{
		public static View Inflate(Context context, int layout)
		{
			if (typeof(Android.Resource.Layout).GetFields().Any(f => (int)f.GetValue(null) == layout))
				return new TextView(context) { Id = Android.Resource.Id.Text1 };
			return Build(context, Res.Xml("Layout", layout));
		}

		static View Build(Context context, XElement e)
		{
			XNamespace a = Res.AndroidNs;
			View view;
			if (e.Name.LocalName == "include")
				view = Inflate(context, Res.Id((string)e.Attribute("layout")));
			else
			{
				var name = e.Name.LocalName;
				var type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract
					&& (string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase)
						|| t.Name == name && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views")));
				// An unknown tag becomes a FrameLayout when it has children, else a plain View;
				// Android's LayoutInflater throws an InflateException instead.
				type = type ?? (e.HasElements ? typeof(FrameLayout) : typeof(View));
				view = (View)Activator.CreateInstance(type, context);
				if (view is ViewGroup group)
					foreach (var child in e.Elements())
						group.AddView(Build(context, child));
			}
			Apply(view, e, a);
			return view;
		}

		static void Apply(View view, XElement e, XNamespace a)
		{
			foreach (var attribute in e.Attributes().Where(x => x.Name.Namespace == a))
			{
				var value = attribute.Value;
				// Attributes not named here, such as layout sizes, are ignored, whereas Android
				// applies them.
				switch (attribute.Name.LocalName)
				{
					case "id": view.Id = Res.Id(value); break;
					case "visibility": view.Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), value, true); break;
					case "enabled": view.Enabled = bool.Parse(value); break;
					case "text": if (view is TextView text) text.Text = Res.Text(value); break;
					case "checked": if (view is CompoundButton button) button.Checked = bool.Parse(value); break;
					case "max": if (view is ProgressBar bar) bar.Max = int.Parse(value); break;
					case "progress": if (view is ProgressBar progress) progress.Progress = int.Parse(value); break;
					case "src": if (view is ImageView image && value.StartsWith("@drawable/")) image.SetImageResource(Res.Id(value)); break;
				}
			}
		}
	}
}
