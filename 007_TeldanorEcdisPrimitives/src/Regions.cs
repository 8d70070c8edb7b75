/*
 * Models areas on a chart for queries: an axis-aligned latitude/longitude box, a stretch of river
 * between two kilometre marks, and a polygon of points. All three derive from the abstract
 * BasicRegion, whose ContainsPoint and GetBoundingBox answer "nothing" by default. Each concrete
 * region writes itself to a comma-separated string, and BasicRegion.TryParse picks RiverRegion or
 * SimpleRegion from the 'rvr:' prefix. ContainsPoint dispatches on the runtime point type: boxes
 * and polygons test LatLonPoint, river regions test RiverPoint, and any other point type counts as
 * outside. SimpleRegion refreshes a stored validity flag on every setter, while RiverRegion and
 * ComplexRegion compute validity on demand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Teldanor.Ecdis.Primitives
{
    /// <summary>
    /// The abstract base class for a bounding box, only object which can be used for the calls to all services.
    /// </summary>
    public abstract class BasicRegion
    {
        public BasicRegion()
        {
        }

        /// <summary>
        /// Returns bounding box of a region.
        /// </summary>
        /// <param name="LatNorth"></param>
        /// <param name="LatSouth"></param>
        /// <param name="LonEast"></param>
        /// <param name="LonWest"></param>
        /// <returns>False if no valid values inside</returns>
        public virtual bool GetBoundingBox(out double LatNorth,
                                           out double LatSouth,
                                           out double LonEast,
                                           out double LonWest)
        {
            // The base answer is all four not-defined values and false, meaning no usable box.
            LatNorth = GpsConst.LatNotDefined;
            LatSouth = GpsConst.LatNotDefined;
            LonWest = GpsConst.LonNotDefined;
            LonEast = GpsConst.LonNotDefined;
            return false;
        }

        // returns true if the region contain the point
        public virtual bool ContainsPoint(EcPoint point)
        {
            // A base region contains nothing; the subclasses below override this for the point
            // types they handle.
            return false;
        }


        /// <summary>
        /// Determines if a specific Region Type based on the strin.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public BasicRegion TryParse(string value)
        {
            // This instance method ignores the region's own state. Its prefix test is
            // case-sensitive, while RiverRegion strips the prefix ignoring case, so "RVR:CH1,2,3"
            // goes to SimpleRegion, which finds three parts instead of four and leaves every edge
            // not defined. A null value throws NullReferenceException.
            BasicRegion br = null;
            //try to determine riverRegion
            if (value.StartsWith("rvr:"))
            {
                br = new RiverRegion(value);
            }
            else
            {
                br = new SimpleRegion(value);
            }
            return br;
        }
    }

    //================================================================
    /// <summary>
    /// A simple bounding box.
    /// </summary>
    public class SimpleRegion : BasicRegion
    {
        /// <summary>
        /// The edges start at the not-defined values. Every property setter reruns Validate, so
        /// _isValid matches the four current values, except during the string constructor's direct
        /// field writes.
        /// </summary>
        double _lonWest = GpsConst.LonNotDefined;
        double _lonEast = GpsConst.LonNotDefined;
        double _latNorth = GpsConst.LatNotDefined;
        double _latSouth = GpsConst.LatNotDefined;

        private bool _isValid;

        public bool IsValid()
        {
            return _isValid;
        }

        public double LonWest
        {
            get { return _lonWest; }
            set { _lonWest = value; Validate(); }
        }

        public double LonEast
        {
            get
            { return _lonEast; }
            set
            { _lonEast = value; Validate(); }
        }

        public double LatNorth
        {
            get { return _latNorth; }
            set { _latNorth = value; Validate(); }
        }

        public double LatSouth
        {
            get { return _latSouth; }
            set { _latSouth = value; Validate(); }
        }

        public SimpleRegion()
            : this(GpsConst.LonNotDefined, GpsConst.LatNotDefined, GpsConst.LonNotDefined, GpsConst.LatNotDefined)
        {
        }

        /// <summary>
        /// Region in the form of West, North, East, South
        /// </summary>
        /// <param name="lonWest"></param>
        /// <param name="latNorth"></param>
        /// <param name="lonEast"></param>
        /// <param name="latSouth"></param>
        public SimpleRegion(double lonWest, double latNorth, double lonEast, double latSouth)
        {
            // Arguments arrive in the order west, north, east, south. Each assignment goes through
            // a setter, so after the last one _isValid covers all four edges.
            LonEast = lonEast;
            LatNorth = latNorth;
            LonWest = lonWest;
            LatSouth = latSouth;
        }

        /// <summary>
        /// Region in the form of East, West, North, South
        /// </summary>
        /// <param name="value"></param>
        public SimpleRegion(string value)
            : this()
        {

            if (!String.IsNullOrEmpty(value))
            {
                // Expects exactly four parts, ordered east, west, north, south, unlike the numeric
                // constructor's west, north, east, south. For example, "4.5,3.0,51.5,50.5" gives
                // east 4.5, west 3.0, north 51.5 and south 50.5. Any other part count keeps all
                // four not-defined values.
                string[] values = value.Split(',');

                if (values.Length == 4)
                {
                    // TryParse writes the field directly and skips Validate. On failure it stores
                    // 0, which the setter then replaces with the not-defined value.
                    if (!Double.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _lonEast))
                    {
                        LonEast = GpsConst.LonNotDefined;
                    }
                    if (!Double.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _lonWest))
                    {
                        LonWest = GpsConst.LonNotDefined;
                    }
                    if (!Double.TryParse(values[2], NumberStyles.Float, CultureInfo.InvariantCulture, out _latNorth))
                    {
                        LatNorth = GpsConst.LatNotDefined;
                    }
                    if (!Double.TryParse(values[3], NumberStyles.Float, CultureInfo.InvariantCulture, out _latSouth))
                    {
                        LatSouth = GpsConst.LatNotDefined;
                    }
                }
                // Needed because the direct field writes above bypass the setters, which would
                // otherwise have validated.
                Validate();
            }
        }

        public override bool ContainsPoint(EcPoint point)
        {
            // Only LatLonPoint is tested; LatLonXYPoint, XyPoint and RiverPoint are all reported
            // as outside.
            LatLonPoint pos = point as LatLonPoint;

            if (pos != null)
            {
                return ContainsLatLonPoint(pos);
            }
            return false;
        }

        /// <summary>
        /// Returns if the point is contained inside the box.
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool ContainsLatLonPoint(LatLonPoint point)
        {
            // Every edge is inclusive, and there is no wrap across ±180, so a box whose west is
            // greater than its east contains no point. With not-defined edges the north test fails
            // for any real latitude, so an undefined box contains nothing.
            if (_latNorth >= point.Lat && _latSouth <= point.Lat &&
                _lonWest <= point.Lon && _lonEast >= point.Lon)
            {
                return true;
            }
            return false;
        }

        public void Validate()
        {
            // Checks only that each edge is in range; it does not require north ≥ south or east ≥
            // west.
            _isValid = GpsConst.ValidLat(_latNorth) &
                       GpsConst.ValidLat(_latSouth) &
                       GpsConst.ValidLon(_lonEast) &
                       GpsConst.ValidLon(_lonWest);
        }

        /// <summary>
        /// Returns the region in the form of East, West, North, South comma separated.
        /// In most cases West = left, East = right, Nort = up, South = down.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Writes east, west, north, south, the order the string constructor reads, so a box
            // round-trips through text.
            StringBuilder sb = new StringBuilder();
            sb.Append(LonEast.ToString(CultureInfo.InvariantCulture)).Append(",");
            sb.Append(LonWest.ToString(CultureInfo.InvariantCulture)).Append(",");
            sb.Append(LatNorth.ToString(CultureInfo.InvariantCulture)).Append(",");
            sb.Append(LatSouth.ToString(CultureInfo.InvariantCulture));
            return sb.ToString();
        }
    }


    //================================================================
    /// <summary>
    /// A bounding box between two conventional river kms.
    /// </summary>
    public class RiverRegion : BasicRegion
    {
        private bool _isValid;
        private string _riverId;
        private double _riverStartKm;
        private double _riverEndKm;

        public bool IsValid()
        {
            // Computed on each call: the id must be non-empty, both kms non-negative, and start ≤
            // end. A single kilometre, where start equals end, counts as valid, and the default
            // region fails on its empty id.
            if (_riverId == null || _riverId == "")
            {
                return false;
            }

            if (_riverStartKm < 0.0 || _riverEndKm < 0.0)
            {
                return false;
            }

            if (_riverStartKm > _riverEndKm)
            {
                return false;
            }

            return true;
        }

        public string RiverId
        {
            get { return _riverId; }
            set { _riverId = value; }
        }

        public double RiverStartKM
        {
            get { return _riverStartKm; }
            set { _riverStartKm = value; }
        }

        public double RiverEndKM
        {
            get { return _riverEndKm; }
            set { _riverEndKm = value; }
        }

        public RiverRegion()
            : this("", 0.0, 0.0)
        {
        }

        public RiverRegion(string riverId, double startKm, double endKm)
        {
            _riverId = riverId;
            _riverStartKm = startKm;
            _riverEndKm = endKm;
        }

        //rvr:CH12345,2.34,3.45
        public RiverRegion(string value)
            : this()
        {
            if (!String.IsNullOrEmpty(value))
            {
                // The prefix is stripped ignoring case; a string without it is parsed the same
                // way. "rvr:CH12345,2.34,3.45" gives id CH12345, start 2.34 and end 3.45.
                if (value.StartsWith("rvr:", StringComparison.InvariantCultureIgnoreCase))
                {
                    value = value.Substring(4);
                }
                string[] values = value.Split(',');

                // Any part count other than three keeps the defaults (empty id, 0, 0), which
                // IsValid rejects. A km that fails to parse becomes 0.0.
                if (values.Length == 3)
                {
                    _riverId = values[0];
                    if (!Double.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _riverStartKm))
                    {
                        _riverStartKm = 0.0;
                    }

                    if (!Double.TryParse(values[2], NumberStyles.Float, CultureInfo.InvariantCulture, out _riverEndKm))
                    {
                        _riverEndKm = 0.0;
                    }
                }
            }
        }

        public override bool ContainsPoint(EcPoint point)
        {
            // Only RiverPoint is tested; any other point type counts as outside.
            RiverPoint pos = point as RiverPoint;

            if (pos != null)
            {
                return ContainsRiverPoint(pos);
            }
            return false;
        }

        public bool ContainsRiverPoint(RiverPoint point)
        {
            if (!IsValid())
            {
                return false;
            }

            // Ids match when their first two characters agree ignoring case and the rest agrees
            // after trimming, also ignoring case, so "BE CH12" matches "beCH12". Both ids need at
            // least two characters, or Substring throws ArgumentOutOfRangeException, and a null
            // point id throws NullReferenceException.
            if (_riverId.Substring(0, 2).Equals(point.RiverId.Substring(0, 2), StringComparison.InvariantCultureIgnoreCase) &&
                _riverId.Substring(2).Trim().Equals(point.RiverId.Substring(2).Trim(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Both kilometre bounds are inclusive.
                if (point.Km >= _riverStartKm && point.Km <= _riverEndKm)
                {
                    return true;
                }
            }
            return false;
        }
        private void Validate()
        {
            _isValid = (!String.IsNullOrEmpty(_riverId) && (_riverEndKm > _riverStartKm) && (_riverEndKm > 0));
        }

        public override string ToString()
        {
            // rvr:BECH123,20.0,0.0 where the kms are respectively the start and end.
            StringBuilder sb = new StringBuilder();
            // Produces the 'rvr:id,start,end' form that the string constructor and
            // BasicRegion.TryParse read back.
            sb.Append("rvr:").Append(_riverId).Append(",");
            sb.Append(_riverStartKm.ToString(CultureInfo.InvariantCulture)).Append(",");
            sb.Append(_riverEndKm.ToString(CultureInfo.InvariantCulture));
            return sb.ToString();
        }
    }

    //===========================================================================
    /// <summary>
    /// A region defined as a polygon. Mainly useful for specification of specific piece of land to act as a depth area or so.
    /// </summary>
    public class ComplexRegion : BasicRegion
    {
        /// <summary>
        /// The polygon's vertices in order; the last vertex joins back to the first without being
        /// repeated. The list is public and may be shared with other regions.
        /// </summary>
        public List<LatLonPoint> Points;

        /// <summary>
        /// A separately stored bounding box, set through these properties or setBoundingBox. It is
        /// not derived from Points, and ContainsLatLonPoint does not use it.
        /// </summary>
        double _lonWest = GpsConst.LonNotDefined;
        double _lonEast = GpsConst.LonNotDefined;
        double _latNorth = GpsConst.LatNotDefined;
        double _latSouth = GpsConst.LatNotDefined;

        public double LonWest
        {
            get { return _lonWest; }
            set { _lonWest = value; Validate(); }
        }

        public double LonEast
        {
            get { return _lonEast; }
            set { _lonEast = value; Validate(); }
        }

        public double LatNorth
        {
            get { return _latNorth; }
            set { _latNorth = value; Validate(); }
        }

        public double LatSouth
        {
            get { return _latSouth; }
            set { _latSouth = value; Validate(); }
        }

        public void setBoundingBox(SimpleRegion region)
        {
            // Copies the box's edges as they are, including any not-defined values; Points is left
            // unchanged.
            LatNorth = region.LatNorth;
            LatSouth = region.LatSouth;
            LonEast = region.LonEast;
            LonWest = region.LonWest;
        }

        public ComplexRegion()
        {
            Points = new List<LatLonPoint>();
        }

        public ComplexRegion(ComplexRegion region)
        {
            // Copies the list reference, not the points, so both regions see later changes to the
            // same list. The bounding-box fields stay at the not-defined values.
            Points = region.Points;
        }

        public ComplexRegion(List<LatLonPoint> points)
        {
            if (points != null)
            {
                // A non-null list is kept as given, so the caller and this region share it.
                Points = points;
            }
            else
            {
                Points = new List<LatLonPoint>();
            }
        }

        public ComplexRegion(String value)
            : this()
        {

            if (!String.IsNullOrEmpty(value))
            {
                // Reads "lat,lon,lat,lon,…" in pairs. A trailing odd value is ignored, and a pair
                // that fails to parse or falls outside the GpsConst ranges is dropped, so
                // "51,4,52,5,x" gives two points. The trailing comma that ToString writes yields
                // an empty last part, which is ignored the same way, so the text round-trips.
                string[] values = value.Split(',');

                if (values.Length >= 2)
                {
                    for (int i = 0; i + 1 < values.Length; i += 2)
                    {
                        double lat = -1.0;
                        double lon = -1.0;
                        if (Double.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out lat) &&
                            Double.TryParse(values[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon))
                        {

                            if (Validate(lat, lon))
                            {
                                LatLonPoint p = new LatLonPoint(lat, lon);
                                this.Points.Add(p);
                            }
                        }
                    }
                }
            }
        }

        protected bool Validate(double lat, double lon)
        {
            return GpsConst.ValidLat(lat) & GpsConst.ValidLon(lon);
        }

        protected bool Validate()
        {
            return GpsConst.ValidLat(_latNorth) &
                   GpsConst.ValidLat(_latSouth) &
                   GpsConst.ValidLon(_lonEast) &
                   GpsConst.ValidLon(_lonWest);
        }

        public override bool ContainsPoint(EcPoint point)
        {
            LatLonPoint pos = point as LatLonPoint;

            if (pos != null)
            {
                return ContainsLatLonPoint(pos);
            }
            return false;
        }

        /// <summary>
        /// Tests if the specified coordinates are inside the boundary defined by this Polygon object.
        /// Reference : PnPoly - Determining if a Point is Inside a Polygon
        /// </summary>
        /// <param name="point"></param>
        /// <returns>true if the specified coordinates are inside the boundary defined by this Polygon object;
        /// false otherwise.</returns>
        public bool ContainsLatLonPoint(LatLonPoint point)
        {
            double lat = point.Lat;
            double lon = point.Lon;
            int i, j;
            bool isInside = false;
            // Needs at least four points; with fewer, including a triangle, every point is
            // reported outside.
            if ((Points != null) && (Points.Count > 3))
            {
                // Uses the PnPoly ray-crossing test with lat as y and lon as x; j trails i,
                // starting at the last point, so the closing edge is tested too. An edge counts
                // when it straddles the point's latitude, which also keeps its latitude difference
                // non-zero for the division, and the point lies west of where the edge crosses
                // that latitude; each such crossing flips isInside. For
                // (0,0),(0,10),(10,10),(10,0) and point (5,5), only the edge at lon 10 counts, so
                // the result is inside.
                for (i = 0, j = Points.Count - 1; i < Points.Count; j = i++)
                {
                    if (((Points[i].Lat > lat) != (Points[j].Lat > lat))
                     && (lon < (Points[j].Lon - Points[i].Lon) * (lat - Points[i].Lat) / (Points[j].Lat - Points[i].Lat) + Points[i].Lon))
                    {
                        isInside = !isInside;
                    }
                }
            }
            return isInside;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Writes "lat,lon," for each point, leaving a trailing comma; an empty polygon gives
            // an empty string.
            for (int i = 0; i < Points.Count; i++)
            {
                sb.Append(Points[i].Lat.ToString(CultureInfo.InvariantCulture)).Append(",");
                sb.Append(Points[i].Lon.ToString(CultureInfo.InvariantCulture)).Append(",");
            }
            return sb.ToString();
        }

        /// <summary>
        /// This function generates the simple bounding box of a complex region.
        /// </summary>
        public SimpleRegion GetSimpleRegion()
        {
            // The seeds lie outside every valid range, so the first point replaces them. An empty
            // list keeps them, giving west 999 and north -999, which fails validation.
            double maxLat = -999;
            double minLat = 999;
            double maxLon = -999;
            double minLon = 999;
            for (int i = 0; i < Points.Count; i++)
            {
                LatLonPoint p = Points[i];
                if (maxLat < p.Lat) { maxLat = p.Lat; }
                if (minLat > p.Lat) { minLat = p.Lat; }
                if (maxLon < p.Lon) { maxLon = p.Lon; }
                if (minLon > p.Lon) { minLon = p.Lon; }
            }
            // SimpleRegion takes its arguments in the order west, north, east, south.
            SimpleRegion sr = new SimpleRegion(minLon, maxLat, maxLon, minLat);
            sr.Validate();
            return sr;
        }

        /// <summary>
        /// Returns if the region is valid or not
        /// </summary>
        /// <returns> true if the polyogn is valid</returns>
        public bool IsValid()
        {
            bool isValid = true;
            // True when every vertex is within the GpsConst ranges; an empty list counts as valid.
            for (int i = 0; i < Points.Count; i++)
            {
                if (!Validate(Points[i].Lat, Points[i].Lon)) { isValid = false; }
            }
            return isValid;
        }

        public bool IsEqualTo(ComplexRegion region)
        {
            // Compares list references, not points: two regions parsed from the same string are
            // not equal, while a region and one copy-constructed from it are.
            if (region != null &&
                 Points != null &&
                 region.Points != null &&
                 Points == region.Points)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
