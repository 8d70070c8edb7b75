/*
 * Holds the values that mark an AIS field as not available, plus static range checks for AIS
 * position, heading, rate of turn, course, speed and text. Each check returns true only inside its
 * range, so every NotDefined value fails its own check. NaN also fails, because every comparison
 * with NaN is false.
 */
using System;
using System.Text.RegularExpressions;

namespace Teldanor.Ecdis.Primitives
{
    public class AisConst
    {
        public const double LonNotDefined = 181.0;
        public const double LatNotDefined = 91.0;
        public const double HeadingNotDefined = 511.0;

        /// <summary>
        /// Defined by C in sixbit ASCII. 00000000-01111111 = 0 - +127°/min; Encoding = 4.733 * SQRT(A) where SQRT(A) is degrees/min.
        /// 10000000 = Not available = default. It also indicates a real time turn detection
        /// </summary>
        public const double ROTNotDefined = 710.0;

        /// <summary>
        /// for AIS Class A 
        /// </summary>
        public const double COGNotDefined = 360.0;

        /// <summary>
        /// An AIS defined SOG
        /// </summary>
        public const double SOGNotDefined = 102.3;

        //for AIS Class A 
        public const double MaxSOG = 102.2;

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
            // Both ends are exclusive, so 180 and -180 are rejected, while ValidLat accepts ±90.
            if (value < 180.0 &&
                value > -180.0)
            {
                return true;
            }
            return false;
        }

        public static bool ValidHeading(double value)
        {
            // The upper bound is COGNotDefined, so the accepted range is [0, 360); 360 and the 511
            // not-defined heading are both rejected.
            if (value < COGNotDefined &&
                value >= 0.0)
            {
                return true;
            }
            return false;
        }

        public static bool ValidROT(double value)
        {
            // Inclusive at ±708, so the 710 not-defined value fails.
            if (value <= 708 &&
                value >= -708.0)
            {
                return true;
            }
            return false;
        }

        public static bool ValidCOG(double value)
        {
            // The upper bound is inclusive only up to 359.9, so 359.95 fails, and so does the 360
            // not-defined value.
            if (value <= 359.9 &&
                value >= 0.0)
            {
                return true;
            }
            return false;
        }

        public static bool ValidSOG(double value)
        {
            // Accepts [0, 102.3), so MaxSOG (102.2) passes and the 102.3 not-defined value does
            // not.
            if (value < SOGNotDefined &&
                value >= 0.0)
            {
                return true;
            }
            return false;
        }

        public static bool ValidAISText(String value)
        {
            // The class allows digits, letters, space and the listed symbols; the range ',-.'
            // covers comma, hyphen and full stop.
            Regex pattern = new Regex("[0-9a-zA-Z@\\[\\\\\\]^_ !#$%&'()*+,-./:;<=>?]+");
            Match match = pattern.Match(value);
            // Match returns the first run of allowed characters, and its length equals the input's
            // only if it starts at 0 and covers everything. For example, "AB~" gives a run of 2
            // against a length of 3 and fails. An empty string gives a failed match of length 0
            // and passes.
            return match.Length == value.Length;
        }

        public static bool ValidAISTextOrEmpty(String value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return true;
            }
            else
            {
                return ValidAISText(value);
            }
        }

        /// <summary>
        /// The same character set as the regex class, without the escaping.
        /// </summary>
        public static string ValidAisCharacters = "0-9a-zA-Z@[\\]^_ !#$%&'()*+,-./:;<=>?";
    }
}
