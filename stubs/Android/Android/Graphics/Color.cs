// Stand-in for the Android platform (Android.Graphics): colours, points, paints and matrices.
using System;
using System.Globalization;

namespace Android.Graphics
{
	public struct Color
	{
		public Color(int argb) { Argb = argb; }
		public Color(int r, int g, int b) : this(r, g, b, 255) { }
		public Color(int r, int g, int b, int a) { Argb = (a << 24) | (r << 16) | (g << 8) | b; }

		public int Argb { get; }
		public byte A { get { return (byte)(Argb >> 24); } }
		public byte R { get { return (byte)(Argb >> 16); } }
		public byte G { get { return (byte)(Argb >> 8); } }
		public byte B { get { return (byte)Argb; } }

		public static Color Transparent { get { return new Color(0); } }
		public static Color Black { get { return new Color(0, 0, 0); } }
		public static Color Red { get { return new Color(255, 0, 0); } }
		public static Color Yellow { get { return new Color(255, 255, 0); } }
		public static Color OrangeRed { get { return new Color(255, 69, 0); } }

		/// <summary>"#RRGGBB" or "#AARRGGBB".</summary>
		public static Color ParseColor(string colorString)
		{
			// Only hex forms are read here; Android also takes colour names such as "red" and
			// throws IllegalArgumentException for an unknown string or a length other than 7 or 9.
			var hex = colorString.TrimStart('#');
			var value = int.Parse(hex, NumberStyles.HexNumber);
			return new Color(hex.Length == 6 ? unchecked((int)0xFF000000) | value : value);
		}

		public static implicit operator int(Color color) { return color.Argb; }

		public override string ToString() { return "#" + Argb.ToString("X8"); }
	}

	public class Point : Java.Lang.Object
	{
		public Point() { }
		public Point(int x, int y) { X = x; Y = y; }
		public int X { get; set; }
		public int Y { get; set; }
	}

	public class Paint : Java.Lang.Object
	{
		public Paint() { }

		public Color Color { get; set; } = Color.Black;
		public float StrokeWidth { get; set; }
		public float StrokeMiter { get; set; }
		public float TextSize { get; set; } = 12f;
		public bool FakeBoldText { get; set; }
		public Style PaintStyle { get; private set; } = Style.Fill;
		public Typeface Typeface { get; private set; }

		public void SetStyle(Style style) { PaintStyle = style; }
		public Typeface SetTypeface(Typeface typeface) { return Typeface = typeface; }

		public sealed class Style
		{
			Style(string name) { this.name = name; }
			readonly string name;
			public static readonly Style Fill = new Style("Fill");
			public static readonly Style Stroke = new Style("Stroke");
			public static readonly Style FillAndStroke = new Style("FillAndStroke");
			public override string ToString() { return name; }
		}
	}

	public class Typeface : Java.Lang.Object
	{
		public static readonly Typeface DefaultBold = new Typeface();
	}

	/// <summary>Kept as an angle only: the stand-in draws no pixels.</summary>
	public class Matrix : Java.Lang.Object
	{
		public float Rotation { get; private set; }
		public bool PostRotate(float degrees) { Rotation += degrees; return true; }
		/// <summary>
		/// The pivot is ignored; Android rotates about (px, py), which also moves the matrix's
		/// translation.
		/// </summary>
		public bool PostRotate(float degrees, float px, float py) { return PostRotate(degrees); }
	}

	public static class PorterDuff
	{
		public sealed class Mode
		{
			Mode() { }
			public static readonly Mode Clear = new Mode();
			public static readonly Mode SrcOver = new Mode();
		}
	}
}
