// Stand-in for the Android platform (Android.Graphics): bitmaps hold no pixels; each keeps its size, the file it
// came from and a list of what was drawn on it.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.Res;
using Android.StandIn;

namespace Android.Graphics
{
	public class Bitmap : Java.Lang.Object
	{
		internal Bitmap(int width, int height, string source)
		{
			Width = width;
			Height = height;
			Source = source;
		}

		public int Width { get; }
		public int Height { get; }
		/// <summary>The file the bitmap was read from (relative to the device folder when under it), "@drawable/name" for a
		/// drawable, null for a new one.</summary>
		public string Source { get; }
		/// <summary>What was drawn on it, in order.</summary>
		public List<Drawing> Drawn { get; } = new List<Drawing>();
		/// <summary>A bitmap holds no pixels, so there is nothing to free.</summary>
		public void Recycle() { }

		public static Bitmap CreateBitmap(int width, int height, Config config) { return new Bitmap(width, height, null); }

		/// <summary>The part from x,y: what was drawn keeps its place on the part.</summary>
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height) { return Copy(source, width, height, -x, -y, 1); }

		/// <summary>The part from x,y drawn through the matrix's rotation: it records the angle, not applied to the positions.</summary>
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			var part = new Bitmap(width, height, null);
			var canvas = new Canvas(part);
			canvas.Rotate(m.Rotation);
			canvas.DrawBitmap(source, -x, -y, null);
			return part;
		}

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			return Copy(src, dstWidth, dstHeight, 0, 0, src.Width == 0 ? 1 : (float)dstWidth / src.Width);
		}

		static Bitmap Copy(Bitmap source, int width, int height, float dx, float dy, float scale)
		{
			var copy = new Bitmap(width, height, source.Source);
			lock (source.Drawn)
				foreach (var drawing in source.Drawn)
					copy.Drawn.Add(drawing.Moved(dx, dy, scale));
			return copy;
		}

		public override string ToString()
		{
			lock (Drawn)
				return "bitmap " + Width + "x" + Height + (Source == null ? "" : " " + Source) +
					(Drawn.Count == 0 ? "" : " [" + string.Join("; ", Drawn) + "]");
		}

		/// <summary>One thing drawn on a bitmap: a text, a bitmap's file, a line or a circle, at a position in pixels, and the
		/// angle of the rotation it was drawn through.</summary>
		public sealed class Drawing
		{
			internal Drawing(string what, float x, float y, float toX = float.NaN, float toY = float.NaN)
			{
				What = what;
				X = x;
				Y = y;
				ToX = toX;
				ToY = toY;
			}

			/// <summary>"text 'Name'", "bitmap file", "line" or "circle".</summary>
			public string What { get; }
			public float X { get; }
			public float Y { get; }
			/// <summary>A line's end (NaN for the others).</summary>
			public float ToX { get; }
			public float ToY { get; }
			/// <summary>A text's size (NaN for the others).</summary>
			public float TextSize { get; internal set; } = float.NaN;
			/// <summary>Degrees, 0 when not drawn through a rotation.</summary>
			public float Angle { get; internal set; }

			internal Drawing Moved(float dx, float dy, float scale)
			{
				return new Drawing(What, X * scale + dx, Y * scale + dy, ToX * scale + dx, ToY * scale + dy) { TextSize = TextSize * scale, Angle = Angle };
			}

			public override string ToString()
			{
				return What + (float.IsNaN(ToX) ? " at " : " ") + (int)X + "," + (int)Y + (float.IsNaN(ToX) ? "" : " to " + (int)ToX + "," + (int)ToY)
					+ (float.IsNaN(TextSize) ? "" : " size " + TextSize) + (Angle == 0 ? "" : " rotated " + Angle);
			}
		}

		public sealed class Config
		{
			Config() { }
			public static readonly Config Argb8888 = new Config();
			public static readonly Config Rgb565 = new Config();
		}
	}

	/// <summary>
	/// Records each text and bitmap drawn on its bitmap, with its position and the angle the canvas is rotated by. The
	/// same drawing twice is kept once (it gives the same pixels); a bitmap that covers the whole canvas replaces what
	/// was there.
	/// </summary>
	public class Canvas : Java.Lang.Object
	{
		readonly Bitmap bitmap;
		readonly Stack<float> saved = new Stack<float>();
		float angle;

		public Canvas(Bitmap bitmap) { this.bitmap = bitmap; }

		void Add(Bitmap.Drawing drawing)
		{
			drawing.Angle += angle;
			var text = drawing.ToString();
			lock (bitmap.Drawn)
				if (!bitmap.Drawn.Exists(d => d.ToString() == text))
					bitmap.Drawn.Add(drawing);
		}

		public void DrawColor(Color color, PorterDuff.Mode mode)
		{
			if (mode == PorterDuff.Mode.Clear)
				lock (bitmap.Drawn) bitmap.Drawn.Clear();
		}

		public void DrawText(string text, float x, float y, Paint paint) { Add(new Bitmap.Drawing("text '" + text + "'", x, y) { TextSize = paint.TextSize }); }

		/// <summary>Records the bitmap's file (if it came from one) and what was drawn on it, moved to where it is drawn.</summary>
		public void DrawBitmap(Bitmap b, float left, float top, Paint paint)
		{
			if (b == bitmap)
				return;
			if (left <= 0 && top <= 0 && b.Width >= bitmap.Width && b.Height >= bitmap.Height)
				lock (bitmap.Drawn) bitmap.Drawn.Clear();
			if (b.Source != null)
				Add(new Bitmap.Drawing("bitmap " + b.Source, left, top));
			List<Bitmap.Drawing> drawn;
			lock (b.Drawn) drawn = new List<Bitmap.Drawing>(b.Drawn);
			foreach (var drawing in drawn)
				Add(drawing.Moved(left, top, 1));
		}

		public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
		{
			Add(new Bitmap.Drawing("line", startX, startY, stopX, stopY));
		}

		public void DrawCircle(float cx, float cy, float radius, Paint paint) { Add(new Bitmap.Drawing("circle", cx, cy)); }

		public int Save(SaveFlags flags) { return Save(); }
		public int Save() { saved.Push(angle); return saved.Count; }
		public void Rotate(float degrees, float px, float py) { Rotate(degrees); }
		public void Rotate(float degrees) { angle += degrees; }
		public void Restore() { angle = saved.Pop(); }
	}

	[Flags]
	public enum SaveFlags { Matrix = 1, Clip = 2, All = 31 }

	/// <summary>Reads only the size from a PNG or JPEG header (256x256 when it cannot be read).</summary>
	public static class BitmapFactory
	{
		const int DefaultSize = 256;

		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
		}

		public static Bitmap DecodeFile(string pathName) { return DecodeFile(pathName, null); }

		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			if (!File.Exists(pathName))
				return null;
			byte[] head = new byte[65536];
			int n;
			using (var f = File.OpenRead(pathName))
				n = f.Read(head, 0, head.Length);
			var full = Path.GetFullPath(pathName);
			var device = Path.GetFullPath(Device.Folder) + Path.DirectorySeparatorChar;
			return Decode(head, n, full.StartsWith(device) ? full.Substring(device.Length) : pathName, opts);
		}

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
		{
			var bytes = new byte[length];
			Array.Copy(data, offset, bytes, 0, length);
			return Decode(bytes, length, null, null);
		}

		/// <summary>The drawable's bitmap, named "@drawable/name".</summary>
		public static Bitmap DecodeResource(Resources res, int id)
		{
			var path = Res.Drawable(id);
			var bitmap = path == null ? null : DecodeFile(path);
			return new Bitmap(bitmap?.Width ?? DefaultSize, bitmap?.Height ?? DefaultSize, "@drawable/" + Res.Name("Drawable", id));
		}

		static Bitmap Decode(byte[] b, int n, string source, Options opts)
		{
			int w = DefaultSize, h = DefaultSize;
			if (n > 24 && b[0] == 0x89 && b[1] == 'P')
			{
				w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
			}
			else if (n > 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				for (int i = 2; i + 9 < n && b[i] == 0xFF; i += 2 + ((b[i + 2] << 8) | b[i + 3]))
					if (b[i + 1] >= 0xC0 && b[i + 1] <= 0xCF && b[i + 1] != 0xC4 && b[i + 1] != 0xC8 && b[i + 1] != 0xCC)
					{
						h = (b[i + 5] << 8) | b[i + 6];
						w = (b[i + 7] << 8) | b[i + 8];
						break;
					}
			}
			int sample = Math.Max(1, opts?.InSampleSize ?? 1);
			if (opts != null)
			{
				opts.OutWidth = w / sample;
				opts.OutHeight = h / sample;
				if (opts.InJustDecodeBounds)
					return null;
			}
			return new Bitmap(w / sample, h / sample, source);
		}
	}
}
