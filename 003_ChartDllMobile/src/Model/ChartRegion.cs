/*
 * Geographic bounding box given by north and south latitudes and east and west longitudes.
 */
namespace ChartDll.Mobile.Model
{
    public class ChartRegion
    {
        public double LatNorth { get; set; }
        public double LatSouth { get; set; }
        public double LonEast { get; set; }
        public double LonWest { get; set; }
    }
}
