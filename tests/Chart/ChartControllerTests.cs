/*
 * Runs ChartController on the chart sample. It checks which tile grid is built for a position in
 * each display state and which slots fall back to default images. It also checks how screen pixels
 * and latitude/longitude convert into each other. Conversions use the grid of the last
 * GetChartsLatLon call, so each conversion block builds a grid first. Each test makes its own
 * sample and controller, passing the installed regions as arguments.
 */
using System;
using System.Linq;
using ChartDll.Mobile;
using ChartDll.Mobile.Model;
using Xunit;

namespace Teldanor.Tests.Chart
{
    // The controller keeps its default image path in a static field, so these tests do not run in parallel.
    [Collection("Chart")]
    public class ChartControllerTests
    {
        /// <summary>
        /// P lies on a tile corner: 4.1 is 4.0 plus five 0.02-degree tiles, and 51.5 is 51.6 minus
        /// five.
        /// </summary>
        static readonly LatLonPoint P = new LatLonPoint(51.5, 4.1);

        /// <summary>
        /// The path a tile image is expected at: a folder by Y, then by X/100, then 0_ followed by
        /// Y and X padded to ten digits. For y 503 and x 1003 that gives
        /// 503/10/0_00000005030000001003.jpg.
        /// </summary>
        static string Tile(ChartSample s, int y, int x) =>
            s.Root + "charts/" + ChartSample.Head + "/charts/" + y + "/" + x / 100 + "/0_" + y.ToString("0000000000") + x.ToString("0000000000") + ".jpg";

        [Fact]
        public void BuildsTileGridsInEachMode()
        {
            using var sample = new ChartSample();
            var c = sample.Controller("nl_north");

            var book = c.GetChartsLatLon(P, P, ChartDisplayState.Normal, 0, 0, true, 0);
            Assert.Equal(ChartResult.NewChart, book.State);
            // A 4x4 grid of 0.02-degree tiles starting at X 1003, Y 503 puts P at its centre
            // corner, which gives the region 51.54-51.46 N, 4.06-4.14 E checked below.
            Assert.Equal((4, 4), (book.Images.GetLength(0), book.Images.GetLength(1)));
            Assert.Equal(Tile(sample, 503, 1003), book.Images[0, 0]);
            Assert.DoesNotContain(book.Images.Cast<string>(), i => i.Contains("default"));
            // The offsets are the screen centre of the 480x800 sample screen, 480/2 and 800/2.
            Assert.Equal((240.0, 400.0), (book.OffsetX, book.OffsetY));
            var region = book.GetCompleteRegion();
            Assert.Equal((51.54, 51.46, 4.06, 4.14), (region.LatNorth, region.LatSouth, region.LonWest, region.LonEast));
            // The same position with false in place of true gives back the very same book object,
            // now marked SameChart.
            Assert.Same(book, c.GetChartsLatLon(P, P, ChartDisplayState.Normal, 0, 0, false, 0));
            Assert.Equal(ChartResult.SameChart, book.State);

            // A value of 30 in the fifth argument grows the grid to 6x6 and is kept as
            // COGWithCourseUp.
            book = c.GetChartsLatLon(P, P, ChartDisplayState.Normal, 30, 0, true, 0);
            Assert.Equal((6, 6, 30.0), (book.Images.GetLength(0), book.Images.GetLength(1), book.COGWithCourseUp));

            book = c.GetChartsLatLon(P, P, ChartDisplayState.BackToNormal, 0, 45, true, 0);
            Assert.Equal((5, 4), (book.Images.GetLength(0), book.Images.GetLength(1)));
            Assert.Equal((152.0, 80.0, 48.0, 720.0), (book.ChartOffsetX, book.ChartOffsetY, book.RelativeOffsetX, book.RelativeOffsetY));
            var moved = new LatLonPoint(51.5005, 4.1005);
            // A move of 0.0005 degree gives no new grid; only the relative offsets follow it, with
            // X 48 becoming 53 and Y 720 becoming 714.
            Assert.Equal(ChartResult.SameChart, c.GetChartsLatLon(moved, moved, ChartDisplayState.BackToNormal, 0, 45, false, 0).State);
            Assert.Equal((53.0, 714.0), (book.RelativeOffsetX, book.RelativeOffsetY));
            // North-up asked for without a course is planned as with course -999, no course.
            var noCourse = c.GetChartsLatLon(P, P, ChartDisplayState.BackToNormal, 0, null, true, 0);
            book = c.GetChartsLatLon(P, P, ChartDisplayState.BackToNormal, 0, -999, true, 0);
            Assert.Equal((book.ChartOffsetX, book.ChartOffsetY, book.Images[0, 0]), (noCourse.ChartOffsetX, noCourse.ChartOffsetY, noCourse.Images[0, 0]));

            book = c.GetChartsLatLon(P, P, ChartDisplayState.CourseUp, 0, 90, true, 0);
            // Course-up at 90 degrees builds an 8x8 grid, larger than the north-up 4x4.
            Assert.Equal((8, 8), (book.Images.GetLength(0), book.Images.GetLength(1)));
            Assert.Equal((240.0, 720.0, 0.0, -320.0), (book.RelativeOffsetX, book.RelativeOffsetY, book.ChartOffsetX, book.ChartOffsetY));
            // S5: the ship sits on the grid centre, a tile corner; it is drawn where the book puts it.
            var ship = c.LatLonToXy(P, true);
            Assert.Equal((240, 720), (ship.X, ship.Y));
            Assert.Equal(ChartResult.SameChart, c.GetChartsLatLon(moved, moved, ChartDisplayState.CourseUp, 0, 90, false, 0).State);
            // With the chart turned 90 degrees, the same move shows up as -6 in X and -5 in Y.
            Assert.Equal((234.0, 715.0), (book.RelativeOffsetX, book.RelativeOffsetY));
        }

        [Fact]
        public void DefaultImagesWhenNotInstalledOrNoChart()
        {
            using var sample = new ChartSample();
            // No region is installed, so nl_north's tiles exist on disk but are not used.
            var c = sample.Controller();
            var book = c.GetChartsLatLon(P, P, ChartDisplayState.Normal, 0, 0, true, 0);
            Assert.Equal(ChartResult.NewChart, book.State);
            Assert.All(book.Images.Cast<string>(), i => Assert.Equal(sample.Root + "/charts/defaults/default1.jpg", i));

            // S1: the no-chart book tells where and how it was asked for.
            var nowhere = new LatLonPoint(10, 10);
            // 10 N 10 E lies outside the only head region (51-52 N, 3-5 E); with scale 3 the grid
            // is 4x3.
            book = c.GetChartsLatLon(nowhere, nowhere, ChartDisplayState.BackToNormal, 0, 45, true, 3);
            Assert.Equal(ChartResult.NoChartInstalledForPosition, book.State);
            Assert.Equal((4, 3), (book.Images.GetLength(0), book.Images.GetLength(1)));
            Assert.All(book.Images.Cast<string>(), i => Assert.Equal(sample.Root + "charts/defaults/default1.jpg", i));
            Assert.Equal((10.0, 10.0), (book.CurrentPosition.Latitude, book.CurrentPosition.Longitude));
            Assert.Equal((ChartDisplayState.BackToNormal, 3), (book.ChartDisplayState, book.Scale));
        }

        [Fact]
        public void MissingTileAndHeadRegionEdge()
        {
            using var sample = new ChartSample();
            // The head region's north edge now equals block_1's north edge at 51.6.
            sample.MiniRegions("51.6,51.0,3.0,5.0,7,12");
            sample.BlockTiles("block_1", 1000, 500, 51.6, 4.0, skip: 44);
            var c = sample.Controller("nl_north");
            // S4: the block lacks tile (1004,504); the slot stays empty instead of reloading the block.
            var book = c.GetChartsLatLon(P, P, ChartDisplayState.Normal, 0, 0, true, 0);
            // Slot [1,1] is X 1004, Y 504, one tile in from the grid corner at 1003/503.
            Assert.Null(book.ChartItems[1, 1]);
            Assert.Equal(sample.Root + "charts/defaults/default1.jpg", book.Images[1, 1]);
            // block_1's 100 tiles minus the one left out give 99.
            Assert.Equal(99, c.activeChartItems.Count);
            // S3: on the head region's north edge the loaded tile is used.
            var edge = new LatLonPoint(51.6, 4.11);
            Assert.Equal(ChartResult.NewChart, c.GetChartsLatLon(edge, edge, ChartDisplayState.Normal, 0, 0, true, 0).State);
        }

        [Fact]
        public void ConvertsBetweenScreenAndLatLon()
        {
            using var sample = new ChartSample();
            var c = sample.Controller("nl_north");
            c.GetChartsLatLon(P, P, ChartDisplayState.Normal, 0, 0, true, 0);
            // The screen centre maps back to P.
            var p = c.XyToLatLon(240, 400, true);
            Assert.Equal((51.5, 4.1), (Math.Round(p.Latitude, 4), Math.Round(p.Longitude, 4)));
            var xy = c.LatLonToXy(P, true);
            Assert.Equal((240, 400), (xy.X, xy.Y));
            // 51.7 N 3.9 E lies off the 4x4 grid, so the plain conversion gives null while the
            // bordered one still places it off screen. In Y, 51.7 is 0.2 degree, or ten 200-px
            // tiles, north of P, so 400 - 2000 = -1600.
            Assert.Null(c.LatLonToXy(new LatLonPoint(51.7, 3.9), true));
            xy = c.LatLonToBorderedXy(new LatLonPoint(51.7, 3.9), true);
            Assert.Equal((-1758, -1600), (xy.X, xy.Y));
            // 30 px is 0.003 degree at 200 px per 0.02 degree, so the box spans P plus and minus
            // 0.003.
            var box = c.XyToLatLonRegion(240, 400, 30, true);
            Assert.Equal((51.503, 51.497, 4.097, 4.103), (Math.Round(box.LatNorth, 4), Math.Round(box.LatSouth, 4), Math.Round(box.LonWest, 4), Math.Round(box.LonEast, 4)));

            c.GetChartsLatLon(P, P, ChartDisplayState.Normal, 30, 0, true, 0);
            p = c.XyToLatLon(240, 400, true);
            // The fifth-argument value of 30 does not change which position the screen centre maps
            // to.
            Assert.Equal((51.5, 4.1), (Math.Round(p.Latitude, 4), Math.Round(p.Longitude, 4)));
            xy = c.XyToRotatedXy(100, 0, 90, null, null);
            Assert.Equal((0, 100), (xy.X, xy.Y));
            xy = c.XyToRotatedXyReverse(xy.X, xy.Y, 90, null, null);
            Assert.Equal((100, 0), (xy.X, xy.Y));
            // The range -5 to 15 crosses north, and 358 is expected to count as inside it.
            Assert.True(c.CogBetweenToValues(358, -5, 15));

            // S2: points off the north-up grid are extrapolated from the edge tile.
            c.GetChartsLatLon(P, P, ChartDisplayState.BackToNormal, 0, 45, true, 0);
            // All four points fit one scale of 0.0001 degree per pixel: from x -250 at 4.055 it is
            // 1150 px to x 900, which is 0.115 degree, giving 4.17.
            Assert.Equal(4.055, Math.Round(c.XyToLatLon(-250, 0, false).Longitude, 4));
            Assert.Equal(4.035, Math.Round(c.XyToLatLon(-450, 0, false).Longitude, 4));
            Assert.Equal(51.47, Math.Round(c.XyToLatLon(0, 1100, false).Latitude, 4));
            Assert.Equal(4.17, Math.Round(c.XyToLatLon(900, 0, false).Longitude, 4));
        }
    }
}
