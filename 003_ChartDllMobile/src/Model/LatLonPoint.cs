/*
 * Holds one latitude and longitude pair as mutable doubles, first set by the constructor.
 */
namespace ChartDll.Mobile.Model
{
    public class LatLonPoint
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public LatLonPoint(double lat, double lon)
        {
            Latitude = lat;
            Longitude = lon;
        }
    }
}
