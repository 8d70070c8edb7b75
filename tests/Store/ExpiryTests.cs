/*
 * Checks that a bought region's chart tiles show only while the catalogue in Regions.xml lists the
 * region and its test purchase is under a year old. TilesShown looks for a tile path in the chart
 * image's description, and DaysAgo dates purchases back in Unix milliseconds. Test purchases in
 * BillingHandler are static state shared across AppRun instances, so each test clears them in a
 * finally block.
 */
using System;
using System.IO;
using System.Linq;
using Android.StandIn;
using Android.Widget;
using Teldanor.Tests.App;
using Xamarin.InAppBilling;
using Xunit;

namespace Teldanor.Tests.Store
{
    [Collection("Device")]
    public class ExpiryTests
    {
        static bool TilesShown(AppRun app)
        {
            // The default image that replaces a region's tiles has no description containing this
            // path segment.
            return Device.Run(() => app.View<ImageView>("ImgView").Describe()).Contains("0012_0007/charts/");
        }

        static long DaysAgo(int days)
        {
            // For 300 this is the current UTC time minus 300 days, in milliseconds since the Unix
            // epoch.
            return DateTimeOffset.UtcNow.AddDays(-days).ToUnixTimeMilliseconds();
        }

        [Fact]
        public void OwnedRegionShowsTilesOnlyWhileCatalogueKnowsItAndUnderAYearOld()
        {
            // Cleared first so purchases left by another test do not count here.
            BillingHandler.ClearTestPurchases();
            try
            {
                // 300 days is under a year, so the region still counts.
                BillingHandler.AddTestPurchase("nl_south", DaysAgo(300));
                using (var app = new AppRun())
                {
                    Device.GiveFix(51.5, 4.1, 5, 90);
                    Assert.True(TilesShown(app));
                    // The install info panel stays hidden while the region's tiles load.
                    Assert.Null(Device.Find("linInstallInfo"));

                    // Once the catalogue no longer lists the region, newly loaded tiles show the default image.
                    File.WriteAllText(app.Data + "Regions.xml", "<ArrayOfRegion />");
                    app.Tap("tbtnMenu");
                    Device.PickMenuItem("popupRegions");
                    Device.Back();
                    // Zooming out makes new tiles load, which are the ones that now show the
                    // default image.
                    app.Tap("tbtnZoomOut");
                    Assert.False(TilesShown(app));
                    Assert.NotNull(Device.Find("linInstallInfo"));
                }

                BillingHandler.ClearTestPurchases();
                // 400 days is over a year, so nl_south has expired; ais is older still but stays a
                // purchase.
                BillingHandler.AddTestPurchase("nl_south", DaysAgo(400));
                BillingHandler.AddTestPurchase("ais", DaysAgo(800));
                using (var app = new AppRun())
                {
                    Device.GiveFix(51.5, 4.1, 5, 90);
                    Assert.False(TilesShown(app));
                    Assert.Contains("Region expired: nl_south", Device.Toasts);
                    // A fresh BillingHandler reads the shared test purchases, showing the expired
                    // region's purchase is gone while ais remains.
                    Assert.Equal(new[] { "ais" }, new BillingHandler().GetPurchases(ItemType.Product).Select(p => p.ProductId));
                    Assert.Empty(Device.Errors);
                }
            }
            finally
            {
                BillingHandler.ClearTestPurchases();
            }
        }

        [Fact]
        public void TilesReadBeforeTheExpiryIsFoundGoAtTheNextDraw()
        {
            // Already over a year old when added, so only the first GiveFix below brings out the
            // expiry.
            BillingHandler.AddTestPurchase("nl_south", DaysAgo(400));
            try
            {
                using var app = new AppRun();
                // A go-to before the first fix reads the block while the region still counts.
                app.Tap("tbtnMenu");
                Device.PickMenuItem("popupGoTo");
                app.Tap("btnChartTabLatLon");
                // Typing the four fields and pressing OK moves the chart before any position
                // arrives.
                foreach (var (id, value) in new[] { ("lat1", "51"), ("lat2", "30"), ("lon1", "4"), ("lon2", "6") })
                    Device.Type(app.View<EditText>(id), value);
                app.Tap("choosechartdialog_ok");
                Assert.True(TilesShown(app));
                Device.GiveFix(51.5, 4.1, 5, 90);
                app.Tap("tbtnRotateRight");
                // Rotating forces a redraw, and the tiles read before the expiry was found are no
                // longer shown.
                Assert.False(TilesShown(app));
            }
            finally
            {
                BillingHandler.ClearTestPurchases();
            }
        }
    }
}
