/*
 * Builds a throwaway chart folder under the system temp path with the files the chart code
 * imports. MiniRegions.xml goes at the root, and under head region 0012_0007 go a block index per
 * scale and a tile list per block. Els writes element values from a comma-separated string in name
 * order, so callers must give values in that exact order. Controller opens a ChartController on
 * the folder and imports the scale-0 block index when it exists. Dispose removes the folder and
 * ignores IO errors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ChartDll.Mobile;
using ChartDll.Mobile.Model;

namespace Teldanor.Tests.Chart
{
    /// <summary>
    /// Writes the chart sample into a temporary folder: head region 0012_0007 (51-52 N, 3-5 E) and
    /// block_1 (51.4-51.6 N, 4.0-4.2 E) of 10x10 tiles of 0.02 degrees, X 1000-1009, Y 500-509.
    /// </summary>
    public sealed class ChartSample : IDisposable
    {
        /// <summary>
        /// Yindex 12 and Xindex 7 padded to four digits, matching the default mini region.
        /// </summary>
        public const string Head = "0012_0007";
        /// <summary>
        /// Root ends with a slash, so every path below is built by appending to it.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "chart_" + Guid.NewGuid().ToString("N")) + "/";

        public ChartSample(bool blocks = true)
        {
            Directory.CreateDirectory(Root + "charts/" + Head + "/regions");
            MiniRegions("52.0,51.0,3.0,5.0,7,12");
            if (blocks)
            {
                BlockIndex(0, "block_1,51.6,51.4,4.0,4.2,1000,500");
                BlockTiles("block_1", 1000, 500, 51.6, 4.0);
            }
        }

        /// <summary>
        /// Names and values are paired by position; Zip stops at the shorter list. For example,
        /// names A,B with "1,2" give &lt;A&gt;1&lt;/A&gt;&lt;B&gt;2&lt;/B&gt;.
        /// </summary>
        static string Els(string[] names, string csv) =>
            string.Concat(names.Zip(csv.Split(','), (n, v) => "<" + n + ">" + v + "</" + n + ">"));

        /// <summary>Each region as "N,S,W,E,Xindex,Yindex".</summary>
        public void MiniRegions(params string[] regions) =>
            File.WriteAllText(Root + "MiniRegions.xml", "<MiniRegions>" + string.Concat(regions.Select(r =>
                "<MiniRegion>" + Els(new[] { "LatNorth", "LatSouth", "LonWest", "LonEast", "Xindex", "Yindex" }, r) + "</MiniRegion>")) + "</MiniRegions>");

        /// <summary>Each block as "Name,N,S,W,E,Xindex,Yindex".</summary>
        public void BlockIndex(int scale, params string[] blocks) =>
            File.WriteAllText(Root + "charts/" + Head + "/regions/" + scale + "_ChartRegions.xml", "<ArrayOfExportChartRegion>" + string.Concat(blocks.Select(b =>
                "<ExportChartRegion>" + Els(new[] { "Name", "LatNorth", "LatSouth", "LonWest", "LonEast", "Xindex", "Yindex" }, b) + "</ExportChartRegion>")) + "</ArrayOfExportChartRegion>");

        /// <summary>10x10 tiles from the north-west corner; the tile at index skip is left out.</summary>
        public void BlockTiles(string name, int x0, int y0, double north, double west, int skip = -1, string product = "nl_north")
        {
            var xml = new StringBuilder("<ArrayOfExportChartBlock>");
            for (int i = 0; i < 100; i++)
            {
                // A skipped tile simply has no entry in the list.
                if (i == skip) continue;
                // Tile i sits in row i/10 and column i%10. For i 44 that is north 51.52, west
                // 4.08, X 1004, Y 504. Rounding to two places keeps the 0.02 steps exact in the
                // written text.
                double n = Math.Round(north - 0.02 * (i / 10), 2), w = Math.Round(west + 0.02 * (i % 10), 2);
                xml.Append("<ExportChartBlock>" + Els(new[] { "LatNorth", "LatSouth", "LonWest", "LonEast", "Xindex", "Yindex" },
                    string.Join(",", new object[] { n, Math.Round(n - 0.02, 2), w, Math.Round(w + 0.02, 2), x0 + i % 10, y0 + i / 10 }
                        .Select(v => Convert.ToString(v, CultureInfo.InvariantCulture))))
                    + "<Regions><string>" + product + "</string></Regions><Default>0</Default></ExportChartBlock>");
            }
            // The tile list is named after the block, with a 0_ prefix, next to the block index.
            File.WriteAllText(Root + "charts/" + Head + "/regions/0_" + name + ".xml", xml + "</ArrayOfExportChartBlock>");
        }

        /// <summary>A 480x800 screen with 200-px tiles, as the app opens it, with the block index imported.</summary>
        public ChartController Controller(params string[] installed)
        {
            // Paths given to the controller are under Root, with charts/ as the XML folder.
            var c = new ChartController { ScreenInformation = new ScreenInformation { Width = 480, Height = 800 }, XMLFolder = Root + "charts/" };
            c.OpenDb(Root);
            c.InstalledRegions = installed.ToList();
            // A sample made without blocks has no index, so nothing is imported then.
            if (File.Exists(Root + "charts/" + Head + "/regions/0_ChartRegions.xml"))
                c.DBChartRegionsController.InsertRegionXml(Head, "nl_north", 0);
            return c;
        }

        public void Dispose()
        {
            // A folder still in use stays behind instead of failing the test.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
