using System;
using System.Linq;
using Android.StandIn;
using Android.Widget;
using Teldanor.Mobile.Route;
using Teldanor.Tests.App;
using Xunit;

namespace Teldanor.Tests.Route
{
    [Collection("Device")]
    public class RoutePlanTests
    {
        /// <summary>
        /// Reads a TextView's text by its id name inside Device.Run, like every view read in these
        /// tests.
        /// </summary>
        static string Text(AppRun app, string id) { return Device.Run(() => app.View<TextView>(id).Text); }

        /// <summary>Presses the top dialog's positive button, after typing into its edit field or picking its first row.</summary>
        static void Ok(string name = null)
        {
            // The screen's views are listed once, so the dialog must already be showing when Ok is
            // called; the button itself is looked up fresh by id name.
            var views = Device.Run(() => Device.Views(Device.Screen).ToList());
            if (name != null)
                Device.Type(views.OfType<EditText>().Single(), name);
            var list = views.OfType<ListView>().SingleOrDefault();
            if (list != null)
                Device.Pick(list, 0);
            Device.Tap(Device.Find("button1"));
        }

        static int Circles(AppRun app)
        {
            // Counts route points by splitting the overlay's description on "circle at": n drawn
            // points give n + 1 parts, so two points give 3 parts and the result 2.
            return Device.Run(() => app.View<ImageView>("OvlView").Describe()).Split("circle at").Length - 1;
        }

        [Fact]
        public void PlanNavigateSaveOpenAndDeleteARoute()
        {
            using var app = new AppRun();
            // Used only to compute the expected distance and bearing that the panel texts are
            // checked against.
            var ph = new PositionHandler();
            var ship = new Position(51.5, 4.1);
            // The speed 0.25 matches the 0.9 km/h used for the time-to-go check below (0.25 × 3.6
            // = 0.9).
            Device.GiveFix(ship.Latitude, ship.Longitude, 0.25f, 90);
            app.Tap("tbtnRoutePlan");
            app.Tap("tbtnAddRoutePoint");
            var chart = app.View<ImageView>("OvlView");
            // The point touched first, at x 300, becomes point 0 (WP0); the later edit touches
            // rely on these two screen spots.
            Device.Touch(chart, 300, 300);
            Device.Touch(chart, 450, 300);
            Assert.Equal(2, Circles(app));

            // Saved under a name only once one is given, and again under the same name (one route).
            for (int i = 0; i < 2; i++)
            {
                app.Tap("tbtnSaveRoute");
                // Two answers without a usable name come before the named one; the Single below
                // proves neither stored a route.
                Ok();
                Ok("");
                Ok("Oosterschelde");
            }
            var db = new DbRoute(app.Data + "Db/");
            // Single fails on no header and on a second one, so the second pass of the loop must
            // have replaced the route rather than added another.
            var header = db.GetHeaderObjects().Single();
            Assert.Equal("Oosterschelde", header.Name);
            var points = db.GetDetailObjects(header.Id).Select(d => new Position(d.Lat, d.Lon)).ToList();
            Assert.Equal(2, points.Count);

            // The first point is the active waypoint from the next fix: distance, bearing, time to go at 0.9 km/h.
            Device.GiveFix(ship.Latitude, ship.Longitude, 0.25f, 90);
            double km = ph.CalculateDistance(ship, points[0], DistanceType.Kilometers);
            double bearing = ph.CalculateBearing(ship, points[0]);
            // Hours to go are km / 0.9, so 0.45 km gives 0.5 h and the text "TTG : 00:30".
            var toGo = TimeSpan.FromHours(km / 0.9);
            Assert.Equal("WP0", Text(app, "txtWP"));
            Assert.Equal("DIST: " + km.ToString("0.00") + " km", Text(app, "txtDistance"));
            Assert.Equal("BEA: " + bearing.ToString("000") + "°", Text(app, "txtBearing"));
            // Cross-track is km × sin(90 − bearing) with degrees turned into radians; a bearing of
            // 60 gives sin 30° = 0.5, so half the distance.
            Assert.Equal("CTX : " + (km * Math.Sin((90 - bearing) * Math.PI / 180)).ToString("0.00") + " km", Text(app, "txtCX"));
            Assert.Equal($"TTG : {(int)toGo.TotalHours:00}:{toGo.Minutes:00}", Text(app, "txtPT"));
            // Only the date part is compared, so the clock time may move on while the test runs.
            Assert.StartsWith("ETA : " + DateTime.Now.Add(toGo).ToString("dd-MM-yy"), Text(app, "txtETA"));

            // Edit: touching a point makes it the active one.
            app.Tap("tbtnEditRoutePoints");
            // The GiveFix after this touch is what lets the panel show the newly active WP1.
            Device.Touch(chart, 450, 300);
            Device.GiveFix(ship.Latitude, ship.Longitude, 0.25f, 90);
            Assert.Equal("WP1", Text(app, "txtWP"));
            // Touching the first point again makes point 0 active before the passing check below.
            Device.Touch(chart, 300, 300);
            // With the route toolbar hidden, a touch edits nothing.
            app.Tap("tbtnRoutePlan");
            // This touch must change nothing; WP0 at the next check shows it did not.
            Device.Touch(chart, 450, 300);
            app.Tap("tbtnRoutePlan");

            // Passing the first point (on it, then moving away) takes the next.
            Device.GiveFix(points[0].Latitude, points[0].Longitude, 0.25f, 0);
            Assert.Equal("WP0", Text(app, "txtWP"));
            // 0.001 degree of latitude north is about 111 m away from point 0, so it now counts as
            // passed.
            Device.GiveFix(points[0].Latitude + 0.001, points[0].Longitude, 0.25f, 0);
            Assert.Equal("WP1", Text(app, "txtWP"));

            app.Tap("tbtnDeleteRoutePoint");
            Assert.Equal(1, Circles(app));
            app.Tap("tbtnClearRoute");
            // Confirms the clear; afterwards no point is drawn and the waypoint info window is
            // gone.
            Ok();
            Assert.Equal(0, Circles(app));
            Assert.Null(Device.Find("linLayWpInfoWindow"));

            app.Tap("tbtnOpenRoute");
            // Picking the first row of the open dialog's list loads the only saved route, bringing
            // both points back.
            Ok();
            Assert.Equal(2, Circles(app));
            Device.GiveFix(ship.Latitude, ship.Longitude, 0.25f, 90);
            Assert.Equal("WP0", Text(app, "txtWP"));

            app.Tap("tbtnDeleteRoute");
            // The delete shows two dialogs, each answered with its positive button.
            Ok();
            Ok();
            Assert.Empty(db.GetHeaderObjects());
            Assert.Empty(db.GetDetailObjects(header.Id));
            // Checked last and under the list's own lock, so an error logged at any step of the
            // run fails the test.
            lock (Device.Errors) Assert.Empty(Device.Errors);
        }
    }
}
