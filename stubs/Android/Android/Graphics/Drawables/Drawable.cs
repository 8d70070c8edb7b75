// Stand-in for the Android platform (Android.Graphics.Drawables): drawables wrap a bitmap or a colour.
using System.IO;
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		public void InvalidateSelf() { }

		/// <summary>Reads only the image's size from the stream.</summary>
		public static Drawable CreateFromStream(Stream stream, string srcName)
		{
			var data = new MemoryStream();
			stream.CopyTo(data);
			var bitmap = BitmapFactory.DecodeByteArray(data.ToArray(), 0, (int)data.Length);
			return new BitmapDrawable(null, bitmap);
		}
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; }
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color) { Color = color; }
		public Color Color { get; }
	}
}
