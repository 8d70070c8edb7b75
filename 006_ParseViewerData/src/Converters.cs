/*
 * Extension methods turn raw double and int values from the viewer data into display text.
 * Positions become degrees, minutes and seconds with a hemisphere letter. Heading, COG and ROT
 * first map their AIS not-defined value to a not-available text and reject out-of-range values
 * with a placeholder; both texts come from ValueConverterDefaultValues. Speed, dimensions and
 * chart scale get a unit or ratio added. Each method is stateless and stands alone.
 */
using Teldanor.Ecdis.Primitives;
using System;

namespace ParseViewerData
{
    /// <summary>
    /// The units ToSogString can show; the knots case divides the stored value by GpsConst.NM2Kph.
    /// </summary>
    public enum SOGUnit
    {
        Knots,
        Km
    }

    public static class Converters
    {
        public static string ToLatitudeString(this double val)
        {
            string hemisphere = "N";
            int decimals = 2;


            if (val < 0) { hemisphere = "S"; val = -val; }
            // The total in seconds is rounded first and then split into degrees, minutes and
            // seconds, so a whole minute never shows as 60 seconds; 52.5125 gives 52° 30' 45.00" N.
            double CountSecond = Math.Round(val * 3600, decimals);
            double CountDegree = Math.Floor(CountSecond / 3600);
            double CountMinute = Math.Floor(CountSecond / 60) - (CountDegree * 60);
            CountSecond -= (CountDegree * 3600) + (CountMinute * 60);
            string formatGrad = "{0:00}° {1:00}' {2:00.00#####}\" {3}";
            string deci = new string('0', decimals);
            // With decimals at 2 this builds 00.00 for the seconds, so seconds always show two
            // whole and two fractional digits.
            formatGrad = "{0:00}° {1:00}' {2:00." + deci + "}\" {3}";
            return String.Format(formatGrad, CountDegree, CountMinute, CountSecond, hemisphere);
        }

        public static string ToLongitudeString(this double val)
        {
            int decimals = 2;
            string hemisphere = "E";

            // The rounding and splitting are the same as for latitude, but degrees get three
            // digits: -4.25 gives 15300 seconds, printed as 004° 15' 00.00" W.
            if (val < 0) { hemisphere = "W"; val = -val; }
            double CountSecond = Math.Round(val * 3600, decimals);
            double CountDegree = Math.Floor(CountSecond / 3600);
            double CountMinute = Math.Floor(CountSecond / 60) - (CountDegree * 60);
            CountSecond -= (CountDegree * 3600) + (CountMinute * 60);
            string formatGrad = "{0:000}° {1:00}' {2:00.00#####}\" {3}";
            string deci = new string('0', decimals);
            formatGrad = "{0:000}° {1:00}' {2:00." + deci + "}\" {3}";
            return String.Format(formatGrad, CountDegree, CountMinute, CountSecond, hemisphere);

        }

        #region ShipData

        /// <summary>
        /// Concatenation formats the double with the current culture, so the decimal separator
        /// follows the machine's settings.
        /// </summary>
        public static string ToDimensionString(this double value)
        {
            return value + " m";
        }


        /// <summary>
        /// The not-defined sentinel is tested before the range check, so it shows as not available
        /// rather than out of range. Valid values get one decimal, e.g. 87.26 gives 87.3 º.
        /// </summary>
        public static string ToHeadingString(this double value)
        {
            if (value == AisConst.HeadingNotDefined) return ValueConverterDefaultValues.NotAvailableText;
            if (!AisConst.ValidHeading(value))
            {
                return ValueConverterDefaultValues.OutOfRangeText;
            }
            string format = string.Format("{0:0.0} º", value);
            return format;
        }

        /// <summary>
        /// The checks run in the same order as in ToHeadingString, using the COG sentinel and
        /// range.
        /// </summary>
        public static string ToCogString(this double value)
        {
            if (value == AisConst.COGNotDefined) return ValueConverterDefaultValues.NotAvailableText;

            if (!AisConst.ValidCOG(value))
            {
                return ValueConverterDefaultValues.OutOfRangeText;
            }
            string format = string.Format("{0:0.0} º", value);
            return format;
        }
        public static string ToSogString(this double value)
        {

            double num = value;
            // This is fixed to Km, so the switch always takes the Km case and prints the value
            // unchanged, e.g. 12.34 gives 12.3 km/h. The sentinel test runs on the unconverted
            // value.
            SOGUnit displayUnit = SOGUnit.Km;
            if (num == AisConst.SOGNotDefined) return ValueConverterDefaultValues.NotAvailableText;
            string strformat = "";
            switch (displayUnit)
            {
                case SOGUnit.Knots:

                    strformat = "kn";
                    num = num / GpsConst.NM2Kph;
                    break;
                case SOGUnit.Km:
                    strformat = "km/h";
                    break;

                default:
                    break;
            }


            string format = string.Format("{0:0.0} {1}", num, strformat);

            return format;
        }

        public static string ToRotString(this double value)
        {
            if (value == AisConst.ROTNotDefined) return ValueConverterDefaultValues.NotAvailableText;
            if (!AisConst.ValidROT(value))
            {
                return ValueConverterDefaultValues.OutOfRangeText;
            }
            string unit = "º/m";
            string format = string.Format("{0:0.0} {1}", value, unit);
            return format;
        }
        #endregion



        #region ChartProperties
        /// <summary>
        /// 25000 gives 1 / 25000.
        /// </summary>
        public static string ToScaleString(this int val)
        {
            return String.Format("1 / {0}", val);
        }


        #endregion


    }


}
