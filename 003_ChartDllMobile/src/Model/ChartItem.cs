/*
 * Describes one chart as a latitude/longitude rectangle and maps points to pixel positions on an
 * image of given size, scaling linearly from the north-west corner.
 */
namespace ChartDll.Mobile.Model
{
    public class ChartItem
    {
        public int Scale { get; set; }
        public double LatNorth { get; set; }
        public double LatSouth { get; set; }
        public double LonWest { get; set; }
        public double LonEast { get; set; }
        public int Xindex { get; set; }
        public int Yindex { get; set; }
        public string RegionName { get; set; }
        public bool Default { get; set; }
        public int DefaultBlockNr { get; set; }

        public bool LatLonInItem(LatLonPoint latLonPoint)
        {
            // All four bounds are inclusive, so a point exactly on an edge counts as inside.
            if (latLonPoint.Latitude <= LatNorth && latLonPoint.Latitude >= LatSouth &&
                latLonPoint.Longitude >= LonWest && latLonPoint.Longitude <= LonEast)
                return true;

            return false;
        }

        public XyPoint GetXyForLatLon(LatLonPoint latLonPoint, double ImageWidth, double ImageHeight)
        {
            double yDegPerPixel = (LatNorth - LatSouth) / ImageHeight;
            double xDegPerPixel = (LonEast - LonWest) / ImageWidth;

            // Example: LonWest 10, LonEast 20, width 1000 gives 0.01 per pixel, so longitude 12.5
            // gives x 250.
            double x = (latLonPoint.Longitude - LonWest) / xDegPerPixel;
            double y = (LatNorth - latLonPoint.Latitude) / yDegPerPixel;

            // The int cast truncates toward zero, so 249.9 becomes 249.
            return new XyPoint((int)x, (int)y);
        }
    }
}
