/*
 * Checks ChartRegionsController and its databases. The tests cover importing MiniRegions.xml into
 * the head-region table and importing a scale's block index. They also cover finding the head
 * region and block for a position, choosing between overlapping head regions by course, and
 * removing one product's blocks and files. OpenChartFiles counts links in /proc/self/fd that point
 * into the sample's charts folder. Off Linux it returns 0, so those checks pass there without
 * looking.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mobile.ChartRegionsDB;
using Xunit;

namespace Teldanor.Tests.Chart
{
    [Collection("Chart")]
    public class ChartRegionsTests
    {
        // Files under the sample's charts folder that the process holds open, as Linux lists them.
        static int OpenChartFiles(ChartSample s) => !Directory.Exists("/proc/self/fd") ? 0 :
            new DirectoryInfo("/proc/self/fd").GetFileSystemInfos().Count(f => (f.LinkTarget ?? "").StartsWith(s.Root + "charts/"));

        [Fact]
        public void ImportsHeadRegionIndex()
        {
            // Without blocks the sample holds only MiniRegions.xml and no block index.
            using var sample = new ChartSample(false);
            new ChartRegionsController { Path = sample.Root }.OpenDb();
            var row = new DBHeadRegions(sample.Root).Db.Table<HeadRegion>().Single();
            // The single row holds the values of the sample's "52.0,51.0,3.0,5.0,7,12" region.
            Assert.Equal((1, 52.0, 51.0, 5.0, 3.0, 7, 12), (row.Id, row.LatNorth, row.LatSouth, row.LonEast, row.LonWest, row.Xindex, row.Yindex));
            // Importing removes MiniRegions.xml.
            Assert.False(File.Exists(sample.Root + "MiniRegions.xml"));
            // A mini region file cut short keeps the regions read before.
            File.WriteAllText(sample.Root + "MiniRegions.xml", "<MiniRegions><MiniRegion><LatNorth>52.0");
            // The broken file does not clear the row imported before; Xindex is still 7.
            new ChartRegionsController { Path = sample.Root }.OpenDb();
            Assert.Equal(7, new DBHeadRegions(sample.Root).Db.Table<HeadRegion>().Single().Xindex);

            // S7: a root that never had MiniRegions.xml gives no chart instead of a missing table.
            using var fresh = new ChartSample(false);
            File.Delete(fresh.Root + "MiniRegions.xml");
            var empty = new ChartRegionsController { Path = fresh.Root };
            empty.OpenDb();
            Assert.Null(empty.GetChartBlock(51.5, 4.1, 0, new ChartSelectorCondition(-999)));
        }

        [Fact]
        public void ImportsBlockIndexForScale()
        {
            using var sample = new ChartSample();
            // Controller() installs no region but still imports the scale-0 block index as product
            // nl_north.
            sample.Controller();
            var block = new DBChartRegions(sample.Root + "charts/" + ChartSample.Head + "/DB/", 0).Db.Table<ChartBlock>().Single();
            // The row takes scale 0 and the product id from the InsertRegionXml call, and InMemory
            // starts false.
            Assert.Equal((1, 0, 51.6, 51.4, 4.0, 4.2, 1000, 500, "block_1", false, "nl_north"),
                (block.Id, block.Scale, block.LatNorth, block.LatSouth, block.LonWest, block.LonEast, block.Xindex, block.Yindex, block.FileName, block.InMemory, block.ProductIds));
        }

        [Fact]
        public void FindsHeadRegionAndBlockForPosition()
        {
            using var sample = new ChartSample();
            var regions = sample.Controller().DBChartRegionsController;
            // -999 stands for no course, as in the chart controller tests.
            var result = regions.GetChartBlock(51.5, 4.1, 0, new ChartSelectorCondition(-999));
            Assert.Equal("block_1", result.ChartBlock.FileName);
            // The path is the head region's folder: Yindex 12 and Xindex 7, each padded to four
            // digits.
            Assert.Equal(ChartSample.Head, result.GetPath());
            Assert.Null(regions.GetChartBlock(10, 10, 0, new ChartSelectorCondition(-999)));
            // Each lookup closes the scale database it opened.
            Assert.Equal(0, OpenChartFiles(sample));
        }

        [Fact]
        public void OverlappingHeadRegionsLetTheCourseChooseInAnyOrder()
        {
            // S8: the combined box of A (52-51) and B (51.5-50.5) is 52-50.5 in either order, so a
            // ship heading south at 51.45 gets the southern region.
            var a = new HeadRegion { LatNorth = 52, LatSouth = 51, LonWest = 3, LonEast = 5, Xindex = 7, Yindex = 12 };
            // B lies one Yindex south of A, and their latitudes overlap from 51 to 51.5.
            var b = new HeadRegion { LatNorth = 51.5, LatSouth = 50.5, LonWest = 3, LonEast = 5, Xindex = 7, Yindex = 13 };
            var regions = new ChartRegionsController();
            // A course of 180 is southward, so at 51.45, inside both boxes, region B with Yindex
            // 13 is picked.
            Assert.Equal(13, regions.FindHeadRegion(51.45, 4, new List<HeadRegion> { a, b }, new ChartSelectorCondition(180)).Yindex);
            Assert.Equal(13, regions.FindHeadRegion(51.45, 4, new List<HeadRegion> { b, a }, new ChartSelectorCondition(180)).Yindex);
        }

        [Fact]
        public void RemovesOnlyTheProductsBlocks()
        {
            using var sample = new ChartSample(false);
            var regions = sample.Controller().DBChartRegionsController;
            sample.BlockIndex(0, "block_1,51.6,51.4,4.0,4.2,1000,500", "block_2,51.4,51.2,4.0,4.2,1000,510");
            // BlockIndex rewrites the same 0_ChartRegions.xml, so each index is imported before
            // the next one is written.
            regions.InsertRegionXml(ChartSample.Head, "r1", 0);
            sample.BlockIndex(0, "block_3,51.6,51.4,4.2,4.4,1010,500");
            // r10 begins with r1, so the removal below must match the whole product id.
            regions.InsertRegionXml(ChartSample.Head, "r10", 0);

            var names = regions.RemoveRegion("r1", new List<string> { ChartSample.Head });
            // The count covers r1's two blocks. The names include block_2's region file and a tile
            // at Y 509, X 1009, inside block_1's range.
            Assert.Equal(202, names.Count);
            Assert.Contains(ChartSample.Head + "/regions/0_block_2.xml", names);
            Assert.Contains(ChartSample.Head + "/charts/509/10/0_00000005090000001009.jpg", names);
            Assert.Equal(0, OpenChartFiles(sample));
            // S9: block_3 belongs to r10 only and stays.
            var left = new DBChartRegions(sample.Root + "charts/" + ChartSample.Head + "/DB/", 0).Db.Table<ChartBlock>().Single();
            Assert.Equal("block_3", left.FileName);
        }
    }
}
