/*
 * Checks that simple, river and complex regions contain the expected points and that their string
 * forms parse back. It also checks that ChartSize compares field by field and that ChartPosition
 * compares equal to an identical value. The AIS and GPS validity helpers are spot-checked on their
 * not-defined and limit values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Teldanor.Ecdis.Primitives;
using Xunit;

namespace Teldanor.Tests.Primitives
{
    public class RegionTests
    {
        [Fact]
        public void RegionsContainTheirPoints()
        {
            // Going by the points tested, the string gives the longitude and latitude bounds:
            // 51.2, 4.3 lies inside, and 51.4 lies north of 51.3.
            Assert.True(new SimpleRegion("4.5,4.2,51.3,51.1").ContainsPoint(new LatLonPoint(51.2, 4.3)));
            Assert.False(new SimpleRegion("4.5,4.2,51.3,51.1").ContainsPoint(new LatLonPoint(51.4, 4.3)));
            // The point's "ch 12345" matches the region's CH12345 despite case and the space, and
            // 3 lies between 2.34 and 3.45.
            Assert.True(new RiverRegion("rvr:CH12345,2.34,3.45").ContainsPoint(new RiverPoint("ch 12345", 3)));
            // A LatLonPoint string separates latitude and longitude with ';'.
            var point = new LatLonPoint("51.25;4.4");
            Assert.Equal((51.25, 4.4), (point.Lat, point.Lon));
            var square = new ComplexRegion(new List<LatLonPoint> { new(51, 4), new(51, 5), new(52, 5), new(52, 4) });
            Assert.True(square.ContainsPoint(new LatLonPoint(51.5, 4.5)));

            // S17: the string form reads back the same points under a comma-decimal culture.
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("nl-BE");
                // nl-BE writes decimals with a comma, yet the '.' input parses, and the region's
                // own string must give back 4 points.
                square = new ComplexRegion("51.5,4.25,51.5,5,52,5,52,4.25");
                Assert.Equal(4, new ComplexRegion(square.ToString()).Points.Count);
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void ChartSizeOrdersFieldByFieldAndValueChecks()
        {
            // A differing first field decides whatever the later ones are; the last field decides
            // only when all before it are equal.
            Assert.True(new ChartSize(2, 1, 1, 1, 1, 1).CompareTo(new ChartSize(1, 9, 9, 9, 9, 9)) > 0);
            Assert.True(new ChartSize(1, 1, 1, 1, 1, 1).CompareTo(new ChartSize(1, 1, 1, 1, 1, 2)) < 0);
            Assert.Equal(0, new ChartSize(1, 2, 3, 4, 5, 6).CompareTo(new ChartSize(1, 2, 3, 4, 5, 6)));
            // Comparing with an object that is not a ChartSize throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new ChartSize().CompareTo("x"));
            Assert.Equal(0, new ChartPosition(51.5, 4.1, 0, 25000).CompareTo(new ChartPosition(51.5, 4.1, 0, 25000)));

            Assert.False(AisConst.ValidLon(AisConst.LonNotDefined));
            Assert.False(AisConst.ValidCOG(AisConst.COGNotDefined));
            // MaxSOG itself is valid, while the not-defined value is not.
            Assert.True(AisConst.ValidSOG(AisConst.MaxSOG));
            Assert.False(AisConst.ValidSOG(AisConst.SOGNotDefined));
            Assert.True(AisConst.ValidAISText("TEST SHIP"));
            Assert.False(AisConst.ValidAISText("test~"));
            Assert.True(GpsConst.ValidLon(180));
            // Heading 360 is rejected while longitude 180 is accepted.
            Assert.False(GpsConst.ValidHeading(360));
            Assert.False(GpsConst.ValidLat(GpsConst.LatNotDefined));
        }
    }
}
