/*
 * Tests the main screen by starting the app through AppRun and acting on it with the static
 * Device, which gives location fixes, taps, touches and pinches and records toasts, dialogs,
 * errors, activities and log output. Tiles, Step and TileAt read which chart files were drawn into
 * the ImgView bitmap, and where, to derive tile size, chart scale and the tile under a point.
 * Bought wraps a test in a test purchase that is always cleared afterwards. All tests share the
 * "Device" collection, so xUnit runs none of them in parallel with each other while they share
 * Device state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Graphics.Drawables;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using Teldanor.MobileNav;
using Teldanor.MobileNav.PurchaseRegionApp;
using Teldanor.Tests.App;
using Xamarin.InAppBilling;
using Xunit;

namespace Teldanor.Tests.Main
{
    /// <summary>
    /// The main screen's jobs, through the activity as a person uses it.
    /// </summary>
    [Collection("Device")]
    public class MainScreenTests
    {
        /// <summary>The chart tiles drawn: file and top-left corner.</summary>
        static List<(string File, int X, int Y)> Tiles(AppRun app)
        {
            // The query runs under a lock on the bitmap's drawing record, and ToList copies the
            // matches before the lock is released. Substring(7) drops the seven-character "bitmap
            // " prefix, leaving the file path.
            var bitmap = ((BitmapDrawable)app.View<ImageView>("ImgView").Drawable).Bitmap;
            lock (bitmap.Drawn)
                return bitmap.Drawn.Where(d => d.What.StartsWith("bitmap ") && d.What.Contains("charts/"))
                    .Select(d => (d.What.Substring(7), (int)d.X, (int)d.Y)).ToList();
        }

        /// <summary>The tile size on screen and the chart scale of the bought tiles ("0_" for scale 0).</summary>
        static (int Size, string Scale) Step(AppRun app)
        {
            // Tiles in one row share a Y and differ by whole tile widths, so the gap between the
            // two smallest distinct X values is the tile size. For example, X values of -100, 100
            // and 300 give 200.
            var tiles = Tiles(app);
            var xs = tiles.Select(t => t.X).Distinct().OrderBy(x => x).ToList();
            // The scale is the first two characters of each bought tile's file name, so
            // "0_00000005030000001004.jpg" gives "0_". Default tiles are left out.
            var scales = tiles.Select(t => Path.GetFileName(t.File)).Where(f => !f.StartsWith("default")).Select(f => f.Substring(0, 2)).Distinct();
            // This needs at least two tile columns. Single throws if bought tiles of two scales
            // are drawn, or if none are bought.
            return (xs[1] - xs[0], scales.Single());
        }

        /// <summary>The file of the tile that covers x,y on screen.</summary>
        static string TileAt(AppRun app, int x, int y)
        {
            int size = Step(app).Size;
            // Single throws unless exactly one tile covers the point.
            return Tiles(app).Single(t => t.X <= x && x < t.X + size && t.Y <= y && y < t.Y + size).File;
        }

        /// <summary>Runs the test with the sample region bought (tiles then show their own files).</summary>
        static void Bought(Action test)
        {
            // The purchase is stamped with the current time in Unix milliseconds. The finally
            // block clears it even when the test fails, so later tests see the region as not
            // bought.
            BillingHandler.AddTestPurchase("nl_south", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            try { test(); }
            finally { BillingHandler.ClearTestPurchases(); }
        }

        static bool Checked(AppRun app, string idName) { return app.View<ToggleButton>(idName).Checked; }

        [Fact]
        public void DataUnpackedOnFirstStartAndForEachNewBuildId()
        {
            using var app = new AppRun();
            string regions = app.Data + "Regions.xml";
            Assert.True(File.Exists(regions));
            Assert.True(File.Exists(app.Data + "Db/objects.db"));
            File.Delete(regions);
            Device.Stop();
            app.Start();
            // The build id has not changed, so this restart does not unpack and the deleted file
            // stays gone.
            Assert.False(File.Exists(regions));
            // Another build id unpacks again; a line without ':' is skipped.
            File.WriteAllText(app.Data + "App_Info.ini", "[info]\nBuildId:0\n");
            Device.Stop();
            app.Start();
            Assert.True(File.Exists(regions));
            Assert.IsType<MainActivity>(Device.CurrentActivity);
            Assert.Empty(Device.Errors);
        }

        [Fact]
        public void DataUnpackedAgainAfterAFailedUnpack()
        {
            // The app is not started yet, so the folder can be blocked before the first unpack.
            using var app = new AppRun(start: false);
            // A file where a chart folder goes makes the unpack fail partway.
            string blocked = app.Data + "charts/0012_0007";
            Directory.CreateDirectory(app.Data + "charts");
            File.WriteAllText(blocked, "");
            app.Start();
            // The app still reaches the main activity after the unpack fails.
            Assert.IsType<MainActivity>(Device.CurrentActivity);
            Device.Stop();
            File.Delete(blocked);
            app.Start();
            // With the blocking file gone, the next start unpacks again, and the chart folder now
            // exists where the file was.
            Assert.True(File.Exists(blocked + "/charts/503/10/0_00000005030000001004.jpg"));
            Assert.True(File.Exists(app.Data + "Db/objects.db"));
        }

        [Fact]
        public void FixShowsPositionAndChartWithShip()
        {
            using var app = new AppRun();
            Device.GiveFix(51.5, 4.1, 5, 45);

            // 51.5° is 51° plus 0.5 × 60 = 30 minutes, and 4.1° gives 0.1 × 60 = 6 minutes.
            Assert.Equal("51° 30' 00.00\" N", app.View<TextView>("txtLat").Text);
            Assert.Equal("004° 06' 00.00\" E", app.View<TextView>("txtLon").Text);
            Assert.StartsWith("45.0", app.View<TextView>("txtCog").Text);
            // The fix's speed of 5 shows as 18.0, which is 5 × 3.6.
            Assert.StartsWith("18.0", app.View<TextView>("txtSog").Text);
            Assert.Equal(DateTime.Now.Date.ToShortDateString(), app.View<TextView>("txtDateTime").Text);
            // The region is not bought: every tile shows the default image, and the screen is covered.
            var tiles = Tiles(app);
            Assert.True(tiles.Count >= 24);
            Assert.All(tiles, t => Assert.EndsWith("charts/defaults/default1.jpg", t.File));
            // Heading north-east in north-up: the ship sits low on the left, leaving the chart ahead in view.
            var at = (ViewGroup.MarginLayoutParams)app.View<ImageView>("shipImage").LayoutParameters;
            Assert.InRange(at.LeftMargin, 0, Device.ScreenWidth / 2);
            Assert.InRange(at.TopMargin, Device.ScreenHeight / 2, Device.ScreenHeight);
            // A fix at rest is kept too: the next redraw shows it, not the fix before.
            Device.GiveFix(51.52, 4.13, 0, 90);
            // The zoom tap is used only to force a redraw.
            app.Tap("tbtnZoomIn");
            // 51.52° gives 0.52 × 60 = 31.2 minutes, shown as 31' 12.00".
            Assert.Equal("51° 31' 12.00\" N", app.View<TextView>("txtLat").Text);
            Assert.StartsWith("90.0", app.View<TextView>("txtCog").Text);
            Assert.Empty(Device.Errors);
            Assert.DoesNotContain(Device.Toasts, t => t.Contains("SetNewLocation"));
        }

        [Fact]
        public void LocationServiceStartsWithTheAppAndLogsFixes()
        {
            var log = new StringWriter();
            // Log lines go into the writer. The finally block resets the log to TextWriter.Null so
            // later tests do not write into this writer.
            Device.Log = log;
            try
            {
                using var app = new AppRun();
                // The log is read under a lock on the writer.
                Func<string> text = () => { lock (log) return log.ToString(); };
                // The service is bound from a background task: fixes are given until it logs one.
                for (int i = 0; i < 50 && !text().Contains("Latitude is 51.5"); i++)
                {
                    Device.GiveFix(51.5, 4.1, 5, 45);
                    // At most 50 rounds of 100 ms, so about 5 s, are given for the service to log
                    // a fix.
                    System.Threading.Thread.Sleep(100);
                }
                Assert.Contains("D/debug: Latitude is 51.5", text());
                Assert.Contains("D/debug: Bearing is 45", text());
            }
            finally { Device.Log = TextWriter.Null; }
        }

        [Fact]
        public void ZoomStepsToBothEndsAndPinch()
        {
            Bought(() =>
            {
                using var app = new AppRun();
                Device.GiveFix(51.5, 4.1, 5, 0);
                // The view starts at scale 0 with 200 px tiles. Two zoom-outs reach scale 2, where
                // zooming out is disabled.
                Assert.Equal((200, "0_"), Step(app));
                app.Tap("tbtnZoomOut");
                Assert.Equal((200, "1_"), Step(app));
                app.Tap("tbtnZoomOut");
                Assert.Equal((200, "2_"), Step(app));
                Assert.False(app.View<ToggleButton>("tbtnZoomOut").Enabled);
                // The first two zoom-ins step back through scales 1 and 0 at 200 px. The next four
                // grow the tiles by 100 px each, up to 600 px, where zooming in is disabled.
                foreach (int size in new[] { 200, 200, 300, 400, 500, 600 })
                {
                    app.Tap("tbtnZoomIn");
                    Assert.Equal(size, Step(app).Size);
                }
                Assert.False(app.View<ToggleButton>("tbtnZoomIn").Enabled);
                Assert.True(app.View<ToggleButton>("tbtnZoomOut").Enabled);
                // Each pinch starts from the step shown: out to 300 px tiles, then in again to the closest step.
                var chart = app.View<ImageView>("OvlView");
                // A factor of 0.5 from 600 px tiles gives 300. A factor of 2 from 300 gives 600 at
                // scale 0.
                Device.Pinch(chart, 640, 400, 0.5f);
                Assert.Equal(300, Step(app).Size);
                Device.Pinch(chart, 640, 400, 2f);
                Assert.Equal((600, "0_"), Step(app));
                Assert.Empty(Device.Errors);
            });
        }

        [Fact]
        public void ModesCompassAndRotation()
        {
            using var app = new AppRun();
            Device.GiveFix(51.5, 4.1, 5, 45);
            var compass = app.View<ImageView>("compassArrow");
            Func<string> face = () => ((BitmapDrawable)app.View<ImageView>("CompassBackground").Drawable).Bitmap.Source;
            // The rotation buttons are disabled before chart mode is chosen.
            Assert.False(app.View<ToggleButton>("tbtnRotateLeft").Enabled);
            // With a course of 45°, the first tap turns the arrow to -45° and shows the south
            // face. The second tap returns it to 0° and the north face.
            app.Tap("compassArrow");
            Assert.Equal(-45f, compass.Rotation);
            Assert.Equal("@drawable/CompassBackgroundSouth", face());
            app.Tap("compassArrow");
            Assert.Equal(0f, compass.Rotation);
            Assert.Equal("@drawable/CompassBackgroundNorth", face());

            app.Tap("btn_chart");
            Assert.True(Checked(app, "btn_chart"));
            Assert.False(Checked(app, "btn_monitor"));
            // Each rotation tap turns the arrow by 15°: one left tap gives -15, then two right
            // taps give +15.
            app.Tap("tbtnRotateLeft");
            Assert.Equal(-15f, compass.Rotation);
            app.Tap("tbtnRotateRight");
            app.Tap("tbtnRotateRight");
            Assert.Equal(15f, compass.Rotation);
            app.Tap("tbtnCenter");
            Assert.True(Checked(app, "tbtnCenter") && Checked(app, "btn_chart"));

            // Into monitor mode: the rotation buttons go off, and north-up flips to course-up.
            app.Tap("btn_monitor");
            Assert.True(Checked(app, "btn_monitor"));
            Assert.False(Checked(app, "btn_chart") || Checked(app, "tbtnCenter"));
            Assert.False(app.View<ToggleButton>("tbtnRotateRight").Enabled);
            Assert.Equal("@drawable/CompassBackgroundSouth", face());
            // Monitor off goes back to chart mode.
            app.Tap("btn_monitor");
            Assert.True(Checked(app, "btn_chart"));
            Assert.Empty(Device.Errors);
        }

        [Fact]
        public void TouchInChartModeMovesTheCentreThere()
        {
            Bought(() =>
            {
                using var app = new AppRun();
                Device.GiveFix(51.5, 4.1, 5, 0);
                app.Tap("btn_chart");
                app.Tap("tbtnCenter");
                // The tile under 700,560 is taken after centring, and it must be a bought tile so
                // that it can be recognised by its file.
                string touched = TileAt(app, 700, 560);
                Assert.DoesNotContain("default", touched);
                Device.Touch(app.View<ImageView>("OvlView"), 700, 560);
                // After the touch, that tile covers the screen centre, and a different tile now
                // lies under 700,560.
                Assert.Equal(touched, TileAt(app, Device.ScreenWidth / 2, Device.ScreenHeight / 2));
                Assert.NotEqual(touched, TileAt(app, 700, 560));
                Assert.Empty(Device.Errors);
            });
        }

        [Fact]
        public void NoChartsDialogAndItsButtons()
        {
            using var app = new AppRun();
            // No chart covers 10° N, 10° E, so the no-chart dialog appears.
            Device.GiveFix(10, 10, 5, 45);
            Assert.Equal("There is no chart for this position.", app.View<TextView>("txtNoChartsMessage").Text);
            app.Tap("btnGoToTeldanorShopNS");
            Assert.IsType<PurchaseStore>(Device.CurrentActivity);
            // Back on the main screen the redraw asks again.
            Device.Back();
            app.Tap("btnGoToPositionNS");
            Assert.NotNull(app.View<Button>("choosechartdialog_ok"));
            Device.Back();
            // Toggling monitor mode off and on, followed by another fix, brings the dialog back so
            // that its cancel button can be tested.
            app.Tap("btn_monitor");
            app.Tap("btn_monitor");
            Device.GiveFix(10, 10, 5, 45);
            app.Tap("btnCancelNS");
            lock (Device.Dialogs) Assert.Empty(Device.Dialogs);
            Assert.Empty(Device.Errors);
        }

        [Fact]
        public void RetriesOfFailedRedrawsEnd()
        {
            using var app = new AppRun();
            // A chart tile that cannot be read fails every redraw, and each failure is retried.
            File.Delete(app.Data + "charts/defaults/default1.jpg");
            Device.GiveFix(51.5, 4.1, 5, 45);
            app.Tap("tbtnZoomOut");
            app.Tap("tbtnZoomIn");
            Func<int> failed = () => { lock (Device.Toasts) return Device.Toasts.Count(t => t.Contains("RedrawChart")); };
            // A chain of retries ends within 1.5 s; on a busy machine the last ones may come later.
            int count, tries = 0;
            // The count is read, then checked again after 1.5 s. The loop repeats while the count
            // keeps changing, up to three waits. The test passes once the count holds steady over
            // one wait.
            do { count = failed(); System.Threading.Thread.Sleep(1500); } while (failed() != count && ++tries < 3);
            Assert.True(count > 0);
            Assert.Equal(count, failed());
        }

        [Fact]
        public void GoogleMapFromChartModeWithoutCentre()
        {
            using var app = new AppRun();
            app.Tap("btn_chart");
            Device.Back();
            app.Tap("tbtnGm");
            Assert.IsType<gm>(Device.CurrentActivity);
        }

        [Fact]
        public void HelpAndExit()
        {
            using var app = new AppRun();
            app.Tap("tbtnMenu");
            Device.PickMenuItem("popupHelp");
            app.Tap("btnDismiss");
            lock (Device.Dialogs) Assert.Empty(Device.Dialogs);
            Device.Back();
            // After Back, Button2 leaves the main activity open, while Button1 leaves no activity.
            app.Tap("Button2");
            Assert.IsType<MainActivity>(Device.CurrentActivity);
            Device.Back();
            app.Tap("Button1");
            lock (Device.Activities) Assert.Empty(Device.Activities);
        }
    }
}
