/*
 * Runs the app on a fresh device, adds a buoy to its objects database, gives a fix at 51.5 N 4.1
 * E, and checks which objects the chart draws. Buoys and texts are shown or hidden by check boxes
 * in the brightness settings. SetShown opens that dialog, taps one check box and saves, so one
 * call flips a setting and a second call restores it. The device is shared by the whole process,
 * so the test runs in the Device collection.
 */
using System.Linq;
using Android.StandIn;
using Android.Widget;
using SQLite;
using Teldanor.MobileNav;
using Teldanor.Tests.App;
using Xunit;

namespace Teldanor.Tests.Dialogs
{
    [Collection("Device")]
    public class ChartObjectsTests
    {
        static void SetShown(AppRun app, string checkBox)
        {
            app.Tap("tbtnBrightness");
            app.Tap(checkBox);
            app.Tap("btnSaveSettings");
        }

        [Fact]
        public void ObjectsAreDrawnOnTheChartAndHiddenByTheSettings()
        {
            using var app = new AppRun();
            // A buoy with no symbol of its own is drawn with the question mark.
            using (var db = new SQLiteConnection(app.Data + "Db/objects.db"))
                db.Insert(new EcdisObjects { Lat = 51.51f, Lon = 4.11f, Object = "BOYCAR", Code = "9", ObjectName = "OS 13" });
            Device.GiveFix(51.5, 4.1, 0, 0);
            // Only the part before " at " is kept, so positions do not enter the comparison.
            string Drawn() => string.Join("; ", PickPlaceTests.Objects(app).Select(d => d.Split(" at ")[0]));
            const string all = "text 'Oosterschelde'; bitmap Symbols/BOYLAT1.png; text 'OS 12'; bitmap Symbols/questionmark.png";
            Assert.Equal(all, Drawn());

            SetShown(app, "SettingsShowBuoys");
            // Hiding buoys removes both bitmaps and the 'OS 12' text, so that text goes with the
            // buoys.
            Assert.Equal("text 'Oosterschelde'", Drawn());
            SetShown(app, "SettingsShowBuoys");
            SetShown(app, "SettingsShowText");
            // Hiding texts removes only 'Oosterschelde'; 'OS 12' stays along with the buoys.
            Assert.Equal("bitmap Symbols/BOYLAT1.png; text 'OS 12'; bitmap Symbols/questionmark.png", Drawn());
            SetShown(app, "SettingsShowText");

            // The map view's settings show the chart's buoys and texts disabled; its save keeps them.
            app.Tap("tbtnGm");
            app.Tap("tbtnMenu");
            Device.PickMenuItem("menu_settings");
            Assert.True(app.View<CheckBox>("SettingsShowBuoys").Checked);
            app.Tap("btnSaveSettings");
            app.Tap("tbtnBackToNavigator");
            Assert.Equal(all, Drawn());
            // None of the steps above showed a toast.
            Assert.Empty(Device.Toasts);
        }
    }
}
