/*
 * Opens the region store with a written catalogue and test purchases, and checks its two lists
 * (catalogue first, owned second), row details, a refused buy, the shop button of the no-charts
 * dialog and the update button's enabled state. Texts and Shown search a row's view tree by id
 * name inside Device.Run. Purchases are shared static state, cleared before each test and in
 * finally.
 */
using System;
using System.IO;
using System.Linq;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using Teldanor.MobileNav.PurchaseRegionApp;
using Teldanor.Tests.App;
using Xamarin.InAppBilling;
using Xunit;

namespace Teldanor.Tests.Store
{
    [Collection("Device")]
    public class StoreTests
    {
        static string[] Texts(View row, string idName)
        {
            // Returns one text per matching view in view tree order, so on a whole list it gives
            // one entry per row; a matching view that is not a TextView makes the cast throw.
            return Device.Run(() => Device.Views(row).Where(v => Device.IdName(v.Id) == idName).Select(v => ((TextView)v).Text).ToArray());
        }

        static bool Shown(View row, string idName)
        {
            return Device.Run(() => Device.Views(row).Any(v => Device.IdName(v.Id) == idName));
        }

        /// <summary>Writes these regions as the catalogue, adds the owned products' purchases and opens the store: its two lists.</summary>
        static ListView[] OpenStore(AppRun app, string regions, params string[] owned)
        {
            // Overwrites the catalogue with the given rows wrapped in an ArrayOfRegion root.
            File.WriteAllText(app.Data + "Regions.xml", "<ArrayOfRegion>" + regions + "</ArrayOfRegion>");
            foreach (var productId in owned)
                BillingHandler.AddTestPurchase(productId, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            app.Tap("tbtnMenu");
            Device.PickMenuItem("popupRegions");
            // IsType needs exactly PurchaseStore, not a subtype.
            Assert.IsType<PurchaseStore>(Device.CurrentActivity);
            // The callers take index 0 as the catalogue list and index 1 as the owned list.
            return Device.Run(() => Device.Views(Device.Screen).OfType<ListView>().ToArray());
        }

        [Fact]
        public void StoreListsCatalogueAndPurchasesOpensDetailsAndRefusesBuying()
        {
            BillingHandler.ClearTestPurchases();
            using var app = new AppRun();
            try
            {
                // Two catalogue rows, of which only nl_north is owned.
                var lists = OpenStore(app, "<Region><ProductId>nl_south</ProductId><title>Zeeland (NL)</title>" +
                    "<experationDate>2027-12-31</experationDate></Region><Region><ProductId>nl_north</ProductId><title>Wadden (NL)</title>" +
                    "<experationDate>2026-01-31</experationDate><lastAvailableUpdate>2026-11-01</lastAvailableUpdate><lastUpdated>2026-01-01</lastUpdated></Region>", "nl_north");
                Assert.Equal(new[] { "Zeeland (NL)", "Wadden (NL)" }, Texts(lists[0], "regionTitle"));
                // The unowned row shows an empty price text and the owned row shows "Aangekocht".
                Assert.Equal(new[] { "", "Aangekocht" }, Texts(lists[0], "regionPrice"));
                Assert.Equal(new[] { "Wadden (NL)" }, Texts(lists[1], "regionTitle"));
                Assert.Equal(new[] { "Expired!" }, Texts(lists[1], "regionExpiration"));
                // The refresh image is found by id across the whole owned list, which has only one
                // row.
                Assert.EndsWith("@drawable/green_refresh", Device.Run(() => Device.Views(lists[1]).Single(v => Device.IdName(v.Id) == "regionUpdateImg").Describe()));

                // The first pick opens the row's details; picking the same row again tries to buy
                // it.
                Device.Pick(lists[0], 0);
                Assert.True(Shown(lists[0].GetChildAt(0), "detailView"));
                Device.Pick(lists[0], 0);
                Assert.Contains("Purchase refused: nl_south", Device.Toasts);
                // The refused buy adds no purchase, leaving the one owned region.
                Assert.Single(new BillingHandler().GetPurchases(ItemType.Product));
                Device.Pick(lists[1], 0);
                Assert.True(Shown(lists[1].GetChildAt(0), "detailView"));

                // Out of the charts the no-charts dialog's shop button opens the store too.
                Device.Back();
                Device.GiveFix(53, 6, 5, 90);
                // The position at 53, 6 brings up the no-charts dialog whose shop button this is.
                app.Tap("btnGoToTeldanorShopNS");
                Assert.IsType<PurchaseStore>(Device.CurrentActivity);
                Assert.Empty(Device.Errors);
            }
            finally
            {
                BillingHandler.ClearTestPurchases();
            }
        }

        [Fact]
        public void OwnedRegionCanBeUpdatedOnlyWhenANewerUpdateIsAvailable()
        {
            // Both unexpired; only the first has an update newer than its local copy.
            string regions = "<Region><ProductId>nl_south</ProductId><title>Zeeland (NL)</title>" +
                "<experationDate>2099-12-31</experationDate><lastAvailableUpdate>2026-11-01</lastAvailableUpdate><lastUpdated>2026-01-01</lastUpdated></Region>" +
                "<Region><ProductId>nl_north</ProductId><title>Wadden (NL)</title><experationDate>2099-12-31</experationDate>" +
                "<lastAvailableUpdate>2026-11-01</lastAvailableUpdate><lastUpdated>2026-11-01</lastUpdated></Region>";
            BillingHandler.ClearTestPurchases();
            using var app = new AppRun();
            try
            {
                // Both regions are owned, so the owned list has two rows in catalogue order.
                var owned = OpenStore(app, regions, "nl_south", "nl_north")[1];
                // Each row is picked to open its details before its update button is read; ToArray
                // runs the picks in order, row 0 then row 1.
                var enabled = new[] { 0, 1 }.Select(row =>
                {
                    Device.Pick(owned, row);
                    return Device.Run(() => Device.Views(owned.GetChildAt(row)).Single(v => Device.IdName(v.Id) == "btnUpdateRegion").Enabled);
                }).ToArray();
                // Row 0 has lastUpdated older than lastAvailableUpdate and is enabled; row 1 has
                // equal dates and is disabled.
                Assert.Equal(new[] { true, false }, enabled);
                Assert.Empty(Device.Errors);
            }
            finally
            {
                BillingHandler.ClearTestPurchases();
            }
        }
    }
}
