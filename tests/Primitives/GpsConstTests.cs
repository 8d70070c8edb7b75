/*
 * Checks GpsConst's great-circle and rhumb-line results on known cases, and that an out-of-range
 * latitude gives false with a NaN distance.
 */
using Teldanor.Ecdis.Primitives;
using Xunit;

namespace Teldanor.Tests.Primitives
{
    public class GpsConstTests
    {
        [Fact]
        public void GreatCircleAndRhumbLine()
        {
            Assert.True(GpsConst.CalculateGreatCircle(0, 0, 0, 1, out double distance, out double start, out double end));
            // One degree of longitude on the equator is 111.195 km, which fits an Earth radius of
            // 6371 km (6371 × π / 180).
            Assert.Equal(111.195, distance, 3);
            Assert.Equal(90, start, 6);
            Assert.Equal(90, end, 6);
            // The heading on arrival, not the start bearing turned round.
            Assert.True(GpsConst.CalculateGreatCircle(0, 0, 45, 90, out distance, out start, out end));
            Assert.Equal(45, start, 6);
            Assert.Equal(90, end, 6);

            Assert.True(GpsConst.CalculateRhumbLine(51, 4, 52, 5, out distance, out double bearing));
            Assert.Equal(130.978, distance, 3);
            Assert.Equal(31.90, bearing, 2);

            // Latitude 91 is out of range, so the call returns false and leaves distance NaN.
            Assert.False(GpsConst.CalculateRhumbLine(91, 4, 52, 5, out distance, out bearing));
            Assert.True(double.IsNaN(distance));
        }
    }
}
