/*
 * Loads a three-position XML track into GPSSim and runs it at a 100 ms interval. It checks that
 * PosChanged reports each position once, in order, with its percentage, that the run stops after
 * the last one, and that the final course is kept.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Teldanor.Mobile.Simulation;
using Xunit;

namespace Teldanor.Tests.Route
{
    public class GpsSimTests
    {
        [Fact]
        public void ReplaysPositionsInOrderAndStopsAtTheEnd()
        {
            var sim = new GPSSim { Interval = 100 };
            sim.LoadData(new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(
                "<Track><Position><Latitude>51.1</Latitude><Longitude>4.1</Longitude><SpeedOverGround>10.5</SpeedOverGround></Position>" +
                "<Position><Latitude>51.2</Latitude><Longitude>4.2</Longitude></Position>" +
                "<Position><Latitude>51.3</Latitude><Longitude>4.3</Longitude><CourseOverGround>90</CourseOverGround></Position></Track>"))));
            var seen = new List<string>();
            // The handler reads CurrPos and SimPercentage at event time. The expected 33, 66 and
            // 100 fit index × 100 / 3 with integer division.
            sim.PosChanged += (s, e) => { lock (seen) seen.Add(string.Format(CultureInfo.InvariantCulture, "{0}/{1} {2}", sim.CurrPos.Lat, sim.CurrPos.Lon, sim.SimPercentage)); };
            sim.StartSim();
            // Polls up to 50 × 100 ms for Status to turn false, then waits 300 ms more so that a
            // late extra event would show up in seen.
            for (int i = 0; i < 50 && sim.Status; i++)
                Thread.Sleep(100);
            Thread.Sleep(300);

            Assert.False(sim.Status);
            Assert.Equal(new[] { "51.1/4.1 33", "51.2/4.2 66", "51.3/4.3 100" }, seen);
            // Cog 90 comes from the last position, the only one that gave a course.
            Assert.Equal(90, sim.CurrPos.Cog);
        }
    }
}
