/*
 * Checks the box query and place list of DbObjects against a small objects database in a temporary
 * folder, with three rows inside the box from 52 N 4 E to 51 N 5 E and two rows north of it. The
 * two switches pick buoys, texts, both or neither. The place list is expected to hold the type-1
 * texts wherever they lie.
 */
using System.Linq;
using ChartDll.Mobile.Model;
using SQLite;
using Teldanor.MobileNav;
using Xunit;

namespace Teldanor.Tests.App
{
    public class DbObjectsTests
    {
        [Fact]
        public void BoxQueryWithBuoyAndTextSwitchesAndPlaces()
        {
            using var folder = new TempFolder();
            using (var db = new SQLiteConnection(folder.Path + "objects.db"))
            {
                db.CreateTable<EcdisObjects>();
                db.Insert(new EcdisObjects { Lat = 51.5f, Lon = 4.1f, Object = "BOYLAT", Code = "1", ObjectName = "Buoy" });
                db.Insert(new EcdisObjects { Lat = 51.6f, Lon = 4.2f, Object = "TEXTS", ObjectName = "Harbour", Type = 1 });
                db.Insert(new EcdisObjects { Lat = 51.7f, Lon = 4.3f, Object = "TEXTS", ObjectName = "Channel", Type = 0 });
                db.Insert(new EcdisObjects { Lat = 53.5f, Lon = 4.1f, Object = "BOYLAT", Code = "2", ObjectName = "Far buoy" });
                db.Insert(new EcdisObjects { Lat = 53.6f, Lon = 6.0f, Object = "TEXTS", ObjectName = "Far town", Type = 1 });
            }
            // DbObjects is given the folder, not the file, and opens it only after the writing
            // connection above has been closed by its using block.
            var objects = new DbObjects(folder.Path);
            // The north-west corner has the larger latitude, so the box spans 51-52 N and 4-5 E;
            // the far buoy at 53.5 N has a longitude inside the box but still falls out.
            var nw = new LatLonPoint(52, 4);
            var se = new LatLonPoint(51, 5);

            // Names are sorted so the checks do not depend on the order the query returns rows in.
            string Names(bool buoys, bool texts) => string.Join(",", objects.GetObjects(nw, se, buoys, texts).Select(o => o.ObjectName).OrderBy(n => n));
            Assert.Equal("Buoy,Channel,Harbour", Names(true, true));
            Assert.Equal("Buoy", Names(true, false));
            Assert.Equal("Channel,Harbour", Names(false, true));
            Assert.Equal("", Names(false, false));
            // Both type-1 texts come back, the one at 53.6 N too, while the type-0 text and the
            // buoys do not.
            Assert.Equal("Far town,Harbour", string.Join(",", objects.GetPlaces().Select(o => o.ObjectName).OrderBy(n => n)));

            // A folder with no database gives an empty place list instead of throwing.
            Assert.Empty(new DbObjects(folder.Path + "missing/").GetPlaces());
        }
    }
}
