/*
 * Static, process-wide touch state made of up and down flags and start and end coordinates, with
 * no locking or reset of its own.
 */
namespace Teldanor.MobileNav
{
	public static class TouchHelper
	{
		public static bool IsDown { get; set; }

		public static bool IsUp { get; set; }

		public static float StartPointX { get; set; }

		public static float StartPointY { get; set; }

		public static float EndPointX { get; set; }

		public static float EndPointY { get; set; }
		public static  bool PointerUp { get; set; }
	}
}
