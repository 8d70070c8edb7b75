/*
 * Provides the GPS-side not-defined values and range checks, a knots to km/h conversion,
 * degree/radian helpers and two route calculations on a sphere of radius 6371 km.
 * CalculateRhumbLine and CalculateGreatCircle first set their out values to NaN and check all four
 * coordinates with ValidLat and ValidLon. They return false when a coordinate is out of range or
 * an exception occurs inside. On success, distances are in kilometres and bearings in degrees
 * within [0, 360).
 */
using System;

namespace Teldanor.Ecdis.Primitives
{
    public class GpsConst
    {
        /// <summary>
        /// These values lie far outside the latitude and longitude ranges, so a position holding
        /// them fails ValidLat and ValidLon.
        /// </summary>
        public const double PosNotDefined = -9.9999999999e+9;
        public const double LatNotDefined = -9.9999999999e+9;
        public const double LonNotDefined = -9.9999999999e+9;
        public const double HeadingNotDefined = -1.0;

        /// <summary>
        /// -999.9 lies outside the open interval (-999, 999) used by ValidROT, ValidCOG and
        /// ValidSOG, so these not-defined values fail their own checks.
        /// </summary>
        public const double ROTNotDefined = -999.9;
        public const double COGNotDefined = -999.9;
        public const double SOGNotDefined = -999.9;
        /// <summary>
        /// Kilometres per nautical mile; for example, 10 knots becomes 18.52 km/h.
        /// </summary>
        public const double NM2Kph = 1.852;

        public static bool ValidLat(double value)
        {
            if (value <= 90.0 &&
                value >= -90.0)
            {
                return true;
            }
            return false;
        }

        public static bool ValidLon(double value)
        {
            // Inclusive at ±180, unlike AisConst.ValidLon.
            if (value <= 180.0 &&
                value >= -180.0)
            {
                return true;
            }
            return false;
        }

        public static bool ValidHeading(double value)
        {
            if (value < 360.0 &&
                value >= 0.0)
            {
                return true;
            }
            return false;
        }

        public static bool ValidROT(double value)
        {
            if (value < 999.0 &&
                value > -999.0)
            {
                return true;
            }
            return false;
        }

        public static bool ValidCOG(double value)
        {
            if (value < 999.0 &&
                value > -999.0)
            {
                return true;
            }
            return false;
        }

        public static bool ValidSOG(double value)
        {
            if (value < 999.0 &&
                value > -999.0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Convert nautical mile to km
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double NauticalMile2KilometerPerHour(double value)
        {
            return value * NM2Kph;
        }

        /// <summary>
        /// Convert km to nautical mile
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double KilometerPerHour2NauticalMile(double value)
        {
            return value / NM2Kph;
        }

        public static bool CalculateRhumbLine(double lat1, double lon1,
                                              double lat2, double lon2,
                                              out double distance, out double bearing)
        {
            bool success = false;
            distance = Double.NaN;
            bearing = Double.NaN;
            if (GpsConst.ValidLat(lat1) && GpsConst.ValidLon(lon1) &&
                GpsConst.ValidLat(lat2) && GpsConst.ValidLon(lon2))
            {
                try
                {
                    double R = 6371.0; // Earth radius, in km. 
                    double lat1Radian = GpsConst.DegreeToRadian(lat1);
                    double lat2Radian = GpsConst.DegreeToRadian(lat2);
                    double lat = GpsConst.DegreeToRadian(lat2 - lat1);
                    double lon = GpsConst.DegreeToRadian(lon2 - lon1);
                    // The difference between the Mercator-stretched latitudes, ln tan(lat/2 +
                    // π/4). It is zero when both latitudes are equal.
                    double uphi = Math.Log(Math.Tan(lat2Radian / 2.0 + Math.PI / 4.0) /
                                           Math.Tan(lat1Radian / 2.0 + Math.PI / 4.0));
                    double q;

                    // On an east-west course both the latitude difference and uphi are 0, so 0/0
                    // gives NaN. In that case the cosine of the latitude scales the longitude
                    // difference instead.
                    if (!double.IsNaN(lat / uphi))
                    {
                        q = lat / uphi;
                    }
                    else
                    {
                        q = Math.Cos(lat1Radian);
                    }
                    // Takes the shorter way round. From 170 to -170 the difference is -340
                    // degrees, which becomes 2π - 340° = 20 degrees.
                    if (Math.Abs(lon) > Math.PI)
                    {
                        if (lon > 0.0)
                        {
                            lon = -(2.0 * Math.PI - lon);
                        }
                        else
                        {
                            lon = (2.0 * Math.PI + lon);
                        }
                    }
                    // Example: from (0,0) to (0,1), q = cos 0 = 1 and the distance is 0.017453 ×
                    // 6371 ≈ 111.2 km. The bearing is atan2(0.01745, 0) = 90 degrees.
                    distance = Math.Sqrt(lat * lat + q * q * lon * lon) * R;
                    bearing = (GpsConst.RadianToDegree(Math.Atan2(lon, uphi)) + 360.0) % 360.0;
                    success = true;
                }
                catch (Exception)
                {
                }
            }
            return success;
        }

        public static bool CalculateGreatCircle(double lat1, double lon1,
                                               double lat2, double lon2,
                                               out double distance,
                                               out double startBearing,
                                               out double endBearing)
        {
            bool success = false;
            distance = Double.NaN;
            startBearing = Double.NaN;
            endBearing = Double.NaN;
            if (GpsConst.ValidLat(lat1) && GpsConst.ValidLon(lon1) &&
                GpsConst.ValidLat(lat2) && GpsConst.ValidLon(lon2))
            {
                try
                {
                    double lat1Radian = lat1 * Math.PI / 180.0;
                    double lat2Radian = lat2 * Math.PI / 180.0;
                    double R = 6371;      // Earth radius, in km.
                    double lat = (lat2 - lat1) * Math.PI / 180.0;
                    double lon = (lon2 - lon1) * Math.PI / 180.0;
                    // Haversine formula: a1 is the squared half-chord and c1 is the central angle
                    // in radians. From (0,0) to (0,1), c1 ≈ 0.017453 and the distance ≈ 111.2 km,
                    // matching the rhumb line along the equator.
                    double a1 = Math.Sin(lat / 2.0) * Math.Sin(lat / 2.0) + Math.Cos(lat1Radian) * Math.Cos(lat2Radian) *
                                Math.Sin(lon / 2.0) * Math.Sin(lon / 2.0);
                    double c1 = 2.0 * Math.Atan2(Math.Sqrt(a1), Math.Sqrt(1.0 - a1));
                    distance = R * c1;

                    // y and x feed atan2 for the initial bearing; in that example y ≈ 0.01745 and
                    // x = 0, so startBearing is 90.
                    double y = Math.Sin(lon) * Math.Cos(lat2Radian);
                    double x = Math.Cos(lat1Radian) * Math.Sin(lat2Radian) - Math.Sin(lat1Radian) * Math.Cos(lat2Radian) * Math.Cos(lon);
                    startBearing = (Math.Atan2(y, x) * 180.0 / Math.PI + 360.0) % 360.0;
                    // The heading on arrival: the bearing from the end back to the start, turned by
                    // 180 degrees, kept in [0, 360). Due east along the equator gives 90.
                    endBearing = (Math.Atan2(-Math.Sin(lon) * Math.Cos(lat1Radian), Math.Cos(lat2Radian) * Math.Sin(lat1Radian) -
                                  Math.Sin(lat2Radian) * Math.Cos(lat1Radian) * Math.Cos(lon)) * 180.0 / Math.PI + 180.0) % 360.0;
                    success = true;
                }
                catch (Exception)
                {
                }
            }
            return success;
        }

        public static double RadianToDegree(double angle)
        {
            return angle * (180.0 / Math.PI);
        }

        public static double DegreeToRadian(double angle)
        {
            // For example, 180 degrees becomes π.
            return (Math.PI * angle / 180.0);
        }
    }
}
