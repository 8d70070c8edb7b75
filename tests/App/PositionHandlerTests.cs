/*
 * Checks PositionHandler on two points 0.1 degree of longitude apart at 52 N: about 6.846 km, the
 * same in miles by dividing by 1.609344, a great-circle bearing just under 90 and a rhumb bearing
 * of exactly 90.
 */
using Xunit;

namespace Teldanor.Tests.App
{
    public class PositionHandlerTests
    {
        [Fact]
        public void DistanceAndBearings()
        {
            var handler = new PositionHandler();
            var from = new Position(52, 4);
            var to = new Position(52, 4.1);
            Assert.Equal(6.846, handler.CalculateDistance(from, to, DistanceType.Kilometers), 3);
            Assert.Equal(6.846 / 1.609344, handler.CalculateDistance(from, to, DistanceType.Miles), 3);
            Assert.Equal(89.96, handler.CalculateBearing(from, to), 2);
            Assert.Equal(90.00, handler.CalculateRhumbBearing(from, to), 2);
        }
    }
}
