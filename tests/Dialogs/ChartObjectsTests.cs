using System.Linq;
using Android.StandIn;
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
            string Drawn() => string.Join("; ", PickPlaceTests.Objects(app).Select(d => d.Split(" at ")[0]));
            Assert.Equal("text 'Oosterschelde'; bitmap Symbols/BOYLAT1.png; text 'OS 12'; bitmap Symbols/questionmark.png", Drawn());

            SetShown(app, "SettingsShowBuoys");
            Assert.Equal("text 'Oosterschelde'", Drawn());
            SetShown(app, "SettingsShowBuoys");
            SetShown(app, "SettingsShowText");
            Assert.Equal("bitmap Symbols/BOYLAT1.png; text 'OS 12'; bitmap Symbols/questionmark.png", Drawn());
            Assert.Empty(Device.Toasts);
        }
    }
}
