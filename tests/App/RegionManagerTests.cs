/*
 * Checks that RegionManager reads the region catalogue from Regions.xml in the app data folder
 * under Device.Folder. Device.Folder is a shared static, so the test swaps it for a temporary
 * folder, puts it back in finally, and runs in the Device collection. Without the file the list is
 * empty. With two regions, they come back in file order, and the second region's missing elements
 * cause no error.
 */
using System.IO;
using Android.StandIn;
using Teldanor.MobileNav.PurchaseRegionApp;
using Xunit;

namespace Teldanor.Tests.App
{
    [Collection("Device")]
    public class RegionManagerTests
    {
        [Fact]
        public void ReadsCatalogueFromDataFolder()
        {
            using var folder = new TempFolder();
            string oldFolder = Device.Folder;
            Device.Folder = folder.Path;
            try
            {
                // No sdcard/Teldanor folder exists yet, so there is nothing to read.
                Assert.Empty(new RegionManager().GetAllRegions());

                // The same data folder that AppRun.Data points at: sdcard/Teldanor/ under
                // Device.Folder.
                Directory.CreateDirectory(folder.Path + "sdcard/Teldanor");
                File.WriteAllText(folder.Path + "sdcard/Teldanor/Regions.xml",
                    "<ArrayOfRegion><Region><ProductId>nl_north</ProductId><title>North (Charts)</title><description>Northern waters</description>" +
                    "<experationDate>2027-12-31</experationDate><lastAvailableUpdate>2026-01-01</lastAvailableUpdate><lastUpdated>2026-01-01</lastUpdated>" +
                    "<downloaded>true</downloaded><centerLat>51.5</centerLat><centerLon>4.1</centerLon></Region>" +
                    "<Region><ProductId>nl_south</ProductId><title>South (Charts)</title></Region></ArrayOfRegion>");

                var regions = new RegionManager().GetAllRegions();
                Assert.Equal(2, regions.Count);
                var north = regions[0];
                // The expiry date is compared as the text from the file, and the centre as
                // doubles.
                Assert.Equal(("nl_north", "North (Charts)", "Northern waters", "2027-12-31", true, 51.5, 4.1),
                    (north.ProductId, north.title, north.description, north.experationDate, north.downloaded, north.centerLat, north.centerLon));
                // The second region has only ProductId and title, and is still read.
                Assert.Equal("nl_south", regions[1].ProductId);
            }
            finally
            {
                Device.Folder = oldFolder;
            }
        }
    }
}
