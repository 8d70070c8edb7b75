/*
 * Defines the basic types passed around the library: the primitive-type enum, a chart view
 * position, and points given in pixels, in latitude/longitude, in both for a data-contract
 * service, or as a river kilometre. Unset coordinates default to the GpsConst not-defined values,
 * so ValidLat and ValidLon can tell them apart from real positions. LatLonPoint's ToString and its
 * string constructor share an invariant-culture 'lat;lon' form, so a point survives a round trip
 * through text.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Teldanor.Ecdis.Primitives
{
    public enum EcdisPrimitiveType
    {
        EC_P_PRIM = 4, //4
        EC_S_PRIM = 5, //5
        EC_L_PRIM = 6, //6
        EC_A_PRIM = 7  //7
    }

    /// <summary>
    /// a Chart position defined with its center in latitude longitude.
    /// </summary>
    public class ChartPosition
    {
        private double _centerLat;
        private double _centerLon;
        private double _orientation;
        private int _scale;
        private double _range;
        /// <summary>
        /// No constructor sets the corner and edge fields, so they keep the not-defined values
        /// until assigned through their properties.
        /// </summary>
        private double _upperLeftLat  = GpsConst.LatNotDefined;
        private double _bottomRightLat = GpsConst.LatNotDefined;
        private double _upperLeftLon = GpsConst.LonNotDefined;
        private double _bottomRightLon = GpsConst.LonNotDefined;
        private double _northLat = GpsConst.LatNotDefined;
        private double _southLat = GpsConst.LatNotDefined;
        private double _westLon = GpsConst.LonNotDefined;
        private double _eastLon = GpsConst.LonNotDefined;
        /// <summary>
        /// Only a flag; within this class nothing sets or reads it except its property.
        /// </summary>
        private bool _isValidated;

        /// <summary>
        /// Check if ChartPosition has already been validated
        /// </summary>
        public bool IsValidated
        {
            get { return _isValidated; }
            set { _isValidated = value; }
        }

        public double CenterLat
        {
            get { return _centerLat; }
            set { _centerLat = value; }
        }

        public double CenterLon
        {
            get { return _centerLon; }
            set { _centerLon = value; }
        }

        public double Orientation
        {
            get { return _orientation; }
            set { _orientation = value; }
        }

        public int Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        public double Range
        {
            get { return _range; }
            set { _range = value; }
        }

        public double UpperLeftLat
        {
            get { return _upperLeftLat; }
            set { _upperLeftLat = value; }
        }

        public double BottomRightLat
        {
            get { return _bottomRightLat; }
            set { _bottomRightLat = value; }
        }

        public double UpperLeftLon
        {
            get { return _upperLeftLon; }
            set { _upperLeftLon = value; }
        }

        public double BottomRightLon
        {
            get { return _bottomRightLon; }
            set { _bottomRightLon = value; }
        }

        public double NorthLat
        {
            get { return _northLat; }
            set { _northLat = value; }
        }

        public double SouthLat
        {
            get { return _southLat; }
            set { _southLat = value; }
        }

        public double WestLon
        {
            get { return _westLon; }
            set { _westLon = value; }
        }

        public double EastLon
        {
            get { return _eastLon; }
            set { _eastLon = value; }
        }

        /// <summary>
        /// The literal 0 is an int, so this chains to the scale overload and leaves the range at
        /// 0.0.
        /// </summary>
        public ChartPosition()
            : this(GpsConst.LatNotDefined, GpsConst.LonNotDefined, GpsConst.HeadingNotDefined, 0)
        {
        }

        /// <summary>
        /// Construct a chart position based on a scale
        /// </summary>
        /// <param name="centerLat"></param>
        /// <param name="centerLon"></param>
        /// <param name="orientation"></param>
        /// <param name="scale"></param>
        public ChartPosition(double centerLat, double centerLon, double orientation, Int32 scale)
        {
            // Scale and range exclude each other: this overload zeroes the range, and the double
            // overload zeroes the scale. The type of the last argument picks the overload, so
            // 25000 selects scale and 25000.0 selects range.
            _centerLat = centerLat;
            _centerLon = centerLon;
            _orientation = orientation;
            _scale = scale;
            _range = 0.0;
        }

        /// <summary>
        /// Construct a char position based on a range
        /// </summary>
        /// <param name="centerLat"></param>
        /// <param name="centerLon"></param>
        /// <param name="orientation"></param>
        /// <param name="range"></param>
        public ChartPosition(double centerLat, double centerLon, double orientation, double range)
        {
            _centerLat = centerLat;
            _centerLon = centerLon;
            _orientation = orientation;
            _scale = 0;
            _range = range;
        }

        //sort by latitude
        //sort by longitude
        //sort by orientation
        //sort by scale
        //sort by range
        public virtual int CompareTo(object obj)
        {
            // The type test is exact, so a subclass instance throws ArgumentException and a null
            // obj throws NullReferenceException from GetType. The double fields use
            // Double.CompareTo, which places NaN below every number.
            if (obj.GetType() == typeof(ChartPosition))
            {
                ChartPosition pos = (ChartPosition)obj;
                int compRes = _centerLat.CompareTo(pos._centerLat);
                if (compRes == 0)
                {
                    compRes = _centerLon.CompareTo(pos._centerLon);
                    if (compRes == 0) { 
                    compRes = _orientation.CompareTo(pos._orientation);
                    if (compRes == 0) { 
                    compRes = _scale.CompareTo(pos._scale);
                    if (compRes == 0) { 
                        compRes = _range.CompareTo(pos._range);
                    }}}}
                // Returns the first non-zero field comparison, or 0 when all five fields match.
                return compRes;

            }
            else
            {
                throw new ArgumentException("object is not a ChartPosition");
            }
        }
    }

    /// <summary>
    /// A point with x and y pixel coordinates.
    /// </summary>
    public class XyPoint : EcPoint
    {
        /// <summary>
        /// Pixel coordinates as ints; the parameterless constructor places the point at 0,0.
        /// </summary>
        int _x;
        int _y;

        public int X
        {
            get { return _x; }
            set { _x = value; }
        }

        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public XyPoint() : this(0, 0)
        {
        }

        public XyPoint(int x, int y)
        {
            _x = x;
            _y = y;
        }
    }

    /// <summary>
    /// A point with latitude and longitude coordinates.
    /// </summary>
    public class LatLonPoint : EcPoint
    {
        private double _lat;
        private double _lon;

        public double Lat
        {
            get { return _lat; }
            set { _lat = value; }
        }

        public double Lon
        {
            get { return _lon; }
            set { _lon = value; }
        }

        /// <summary>
        /// Both coordinates start at the GpsConst not-defined values, so a new point fails ValidLat
        /// and ValidLon until they are set.
        /// </summary>
        public LatLonPoint()
            : this(GpsConst.LatNotDefined, GpsConst.LonNotDefined)
        {
        }

        public LatLonPoint(string s)
        {
            // A null or empty string skips parsing. Because this constructor does not chain to
            // another, Lat and Lon are then left at 0.0 rather than the not-defined values.
            if (!String.IsNullOrEmpty(s))
            {
                int index = s.IndexOf(";");
                Lat = Convert.ToDouble(s.Substring(0, index),
                                       CultureInfo.InvariantCulture);
                Lon = Convert.ToDouble(s.Substring(index + 1),
                                       CultureInfo.InvariantCulture);
            }
        }

        public LatLonPoint(double lat, double lon)
        {
            _lat = lat;
            _lon = lon;
        }

        public override string ToString()
        {
            // Writes the same 'lat;lon' form that the string constructor reads, using '.' as the
            // decimal separator.
            return Lat.ToString(CultureInfo.InvariantCulture) + ";" +
                    Lon.ToString(CultureInfo.InvariantCulture);
        }

        public static LatLonPoint ParseLatLonPoint(string s)
        {
            return new LatLonPoint(s);
        }
    }

    /// <summary>
    /// Combination of latitude and longitude to be sent to a web service.
    /// The id is added for debugging only.
    /// </summary>
    [DataContract(Namespace = "http://data.teldanor.be")]
    public class LatLonXYPoint : EcPoint
    {
        private String _id;
        private double _lat;
        private double _lon;
        private int _x;
        private int _y;

        /// <summary>
        /// Only members marked DataMember belong to the data contract, and all five properties
        /// carry the attribute.
        /// </summary>
        [DataMember]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember]
        public int X
        {
            get { return _x; }
            set { _x = value; }
        }

        [DataMember]
        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }

        [DataMember]
        public double Lat
        {
            get { return _lat; }
            set { _lat = value; }
        }

        [DataMember]
        public double Lon
        {
            get { return _lon; }
            set { _lon = value; }
        }

        /// <summary>
        /// -1 marks an unset pixel coordinate and the GpsConst values mark an unset position. The
        /// two-argument overloads fill one pair and leave the other unset.
        /// </summary>
        public LatLonXYPoint()
            : this(GpsConst.LatNotDefined, GpsConst.LonNotDefined, -1, -1)
        {
        }

        public LatLonXYPoint(double lat, double lon)
            : this(lat, lon, -1, -1)
        {
        }

        public LatLonXYPoint(int x, int y)
            : this(GpsConst.LatNotDefined, GpsConst.LonNotDefined, x, y)
        {
        }

        public LatLonXYPoint(double lat, double lon, int x, int y)
        {
            _lat = lat;
            _lon = lon;
            _x = x;
            _y = y;
        }
    }

    /// <summary>
    /// The distance from the start of the river.
    /// </summary>
    public class RiverPoint : EcPoint
    {
        /// <summary>
        /// Distance from the start of the river.
        /// </summary>
        public double Km { set; get; }

        /// <summary>
        /// Id of the river.
        /// </summary>
        public String RiverId { set; get; }

        /// <summary>
        /// An empty id and km -1 mark an unset point. A valid RiverRegion needs at least two
        /// characters of id to compare, so testing such a point against one throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public RiverPoint()
            : this("", -1)
        {
        }

        public RiverPoint(string riverId, double km)
        {
            RiverId = riverId;
            Km = km;
        }
    }
}
