/*
 * Drives the Go To dialog's regions, places and lat/lon tabs and checks where the chart ends up.
 * The helpers read the objects drawn on the image view's bitmap, find one named text and test
 * whether it sits within one pixel of the 1280x800 screen centre. Each test starts from
 * StartAtWidestScale, which gives a fix and zooms out twice. It then opens the dialog through the
 * menu and taps OK. A test that changes the culture restores it in finally.
 */
using System.IO;
using System.Linq;
using Android.Graphics.Drawables;
using Android.StandIn;
using Android.Widget;
using Teldanor.Tests.App;
using Xunit;

namespace Teldanor.Tests.Dialogs
{
    [Collection("Device")]
    public class PickPlaceTests
    {
        /// <summary>The chart objects drawn on the chart image (texts and symbols, not the tiles).</summary>
        internal static string[] Objects(AppRun app)
        {
            // Inside Device.Run, each drawn entry is turned into a string. Tile images, whose text
            // contains charts/, are dropped, and the app's data path is cut out so the entries can
            // be compared without it.
            return Device.Run(() => ((BitmapDrawable)app.View<ImageView>("ImgView").Drawable).Bitmap.Drawn
                .Select(d => d.ToString()).Where(d => !d.Contains("charts/")).Select(d => d.Replace(app.Data, "")).ToArray());
        }

        /// <summary>Whether the text of this object is drawn at the centre of the 1280x800 screen.</summary>
        static bool AtCentre(AppRun app, string name)
        {
            // Takes the single entry starting with text 'name', keeps what follows the first " at
            // " up to the next space, and parses it as x,y. For example, "text 'Wemeldinge' at
            // 640,401 ..." gives [640, 401]. Single throws if the name is drawn zero or several
            // times.
            var at = Objects(app).Single(d => d.StartsWith("text '" + name + "'")).Split(" at ")[1].Split(" ")[0].Split(',').Select(int.Parse).ToArray();
            // One pixel is allowed either way, so 640,401 passes and 642,400 fails.
            return System.Math.Abs(at[0] - 640) <= 1 && System.Math.Abs(at[1] - 400) <= 1;
        }

        static void OpenGoTo(AppRun app)
        {
            app.Tap("tbtnMenu");
            Device.PickMenuItem("popupGoTo");
        }

        static string Rows(AppRun app, string list)
        {
            // Joins the ToString of each adapter row with commas over l.Count rows, so an empty
            // list gives an empty string.
            return Device.Run(() => { var l = app.View<ListView>(list); return string.Join(",", Enumerable.Range(0, l.Count).Select(i => l.Adapter.GetItem(i).ToString())); });
        }

        static AppRun StartAtWidestScale()
        {
            var app = new AppRun();
            Device.GiveFix(51.5, 4.1, 0, 0);
            // The sample places lie on the chart blocks of the widest scale.
            app.Tap("tbtnZoomOut");
            app.Tap("tbtnZoomOut");
            return app;
        }

        [Fact]
        public void PlacesAndLatLonTabsShowTheChartInChartModeThere()
        {
            using var app = StartAtWidestScale();
            OpenGoTo(app);
            app.Tap("btnChartTabPlaces");
            Assert.Equal("Yerseke,Wemeldinge", Rows(app, "placesListView"));
            Device.Type(app.View<EditText>("searchText"), "wem");
            // Typing "wem" leaves only Wemeldinge, so the filter matches despite the capital W.
            Assert.Equal("Wemeldinge", Rows(app, "placesListView"));
            app.Tap("choosechartdialog_ok");
            // OK with the filtered row also switches to chart mode, as the two toggles show.
            Assert.True(AtCentre(app, "Wemeldinge"));
            Assert.True(app.View<ToggleButton>("btn_chart").Checked);
            Assert.False(app.View<ToggleButton>("btn_monitor").Checked);

            OpenGoTo(app);
            app.Tap("btnChartTabLatLon");
            Device.Type(app.View<EditText>("lat1"), "51");
            Device.Type(app.View<EditText>("lat2"), "31.2");
            Device.Type(app.View<EditText>("lon1"), "4");
            app.Tap("choosechartdialog_ok");
            // lon2 is still empty, so OK puts an error on that field and the dialog stays open;
            // the empty Dialogs check after the second OK shows it then closes.
            Assert.NotNull(app.View<EditText>("lon2").Error);
            Device.Type(app.View<EditText>("lon2"), "7.2");
            app.Tap("choosechartdialog_ok");
            Assert.Empty(Device.Dialogs);
            // Degrees and minutes 51 31.2 and 4 7.2 put the Oosterschelde text at the screen
            // centre.
            Assert.True(AtCentre(app, "Oosterschelde"));
            Assert.Empty(Device.Errors);
        }

        [Fact]
        public void LatLonTabWorksWithoutRegionsMarksWhatIsNoNumberAndReadsMinutesWithAPointOnACommaLocale()
        {
            using var app = StartAtWidestScale();
            // An empty region list leaves the regions tab with nothing, so the lat/lon tab has to
            // work on its own.
            File.WriteAllText(app.Data + "Regions.xml", "<ArrayOfRegion></ArrayOfRegion>");
            var culture = Device.Run(() => System.Globalization.CultureInfo.CurrentCulture);
            // The culture is read and set through Device.Run, the same way the app code runs. The
            // old value is put back in finally so later tests see it.
            Device.Run(() => System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("nl-NL"));
            try
            {
                OpenGoTo(app);
                app.Tap("btnChartTabLatLon");
                Device.Type(app.View<EditText>("lat1"), "51");
                Device.Type(app.View<EditText>("lat2"), "31.5");
                Device.Type(app.View<EditText>("lon1"), "4");
                // "7,5x" is no number in either notation and gets the Dutch error text. "7.5" is
                // then accepted with a point, although nl-NL writes decimals with a comma.
                Device.Type(app.View<EditText>("lon2"), "7,5x");
                app.Tap("choosechartdialog_ok");
                Assert.Equal("Geen geldig getal!", app.View<EditText>("lon2").Error);
                Device.Type(app.View<EditText>("lon2"), "7.5");
                app.Tap("choosechartdialog_ok");
                Assert.True(AtCentre(app, "Oosterschelde"));
            }
            finally
            {
                Device.Run(() => System.Globalization.CultureInfo.CurrentCulture = culture);
            }
            Assert.Empty(Device.Errors);
        }

        [Fact]
        public void RegionsTabPicksTheRegionShownAlsoWithTitlesLeftOutAndAfterFiltering()
        {
            using var app = StartAtWidestScale();
            string Region(string title, string lat, string lon) =>
                "<Region><ProductId>p</ProductId><title>" + title + "</title><centerLat>" + lat + "</centerLat><centerLon>" + lon + "</centerLon></Region>";
            // Three regions are written, but the list asserted next shows only two rows: North is
            // missing and " (NL)" is removed from the other titles.
            File.WriteAllText(app.Data + "Regions.xml", "<ArrayOfRegion>" + Region("North", "51.52", "4.12") +
                Region("Zeeland (NL)", "51.492", "4.058") + Region("Wemeldinge (NL)", "51.521", "4.0") + "</ArrayOfRegion>");

            OpenGoTo(app);
            Assert.Equal("Zeeland,Wemeldinge", Rows(app, "regionsListView"));
            // Picks row 1, Wemeldinge, by its shown position, so the pick must reach the right
            // region even though North is not in the list.
            Device.Pick(app.View<ListView>("regionsListView"), 1);
            app.Tap("choosechartdialog_ok");
            Assert.True(AtCentre(app, "Wemeldinge"));

            OpenGoTo(app);
            // After filtering to "wem", OK without an explicit pick still goes to Wemeldinge.
            Device.Type(app.View<EditText>("searchText"), "wem");
            app.Tap("choosechartdialog_ok");
            Assert.True(AtCentre(app, "Wemeldinge"));
        }
    }
}
