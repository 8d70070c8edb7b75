/*
 * Checks the map view reached from the navigator with tbtnGm. The ship marker and camera follow
 * the given fixes, and the map buttons change zoom, bearing and type. Settings and Go To also work
 * there, and going back keeps zoom and rotation consistent between the two views. Map() finds the
 * single SupportMapFragment of the current activity and reads its map, so it fails if there is
 * none or more than one.
 */
using System.Linq;
using Android.Gms.Maps;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using Teldanor.MobileNav;
using Teldanor.Tests.App;
using Xunit;

namespace Teldanor.Tests.Map
{
    [Collection("Device")]
    public class MapTests
    {
        static GoogleMap Map()
        {
            return ((gm)Device.CurrentActivity).SupportFragmentManager.Fragments.OfType<SupportMapFragment>().Single().Map;
        }

        [Fact]
        public void MapViewFollowsShipTakesItsControlsAndPicksPlace()
        {
            using var app = new AppRun();
            Device.GiveFix(51.5, 4.1, 5, 90);
            app.Tap("tbtnGm");
            Assert.IsType<gm>(Device.CurrentActivity);

            Device.GiveFix(51.51, 4.12, 5, 90);
            var map = Map();
            var ship = Assert.Single(map.Markers);
            // The shown 18.0 km/h equals the given speed 5 times 3.6, the m/s to km/h factor.
            Assert.Equal(("My Ship", 51.51, 4.12, 90f), (ship.Title, ship.Position.Latitude, ship.Position.Longitude, ship.Rotation));
            // The camera follows the ship at zoom 14 with bearing 0 until rotation is switched on.
            Assert.Equal((51.51, 4.12, 14f, 0f), (map.CameraPosition.Target.Latitude, map.CameraPosition.Target.Longitude, map.CameraPosition.Zoom, map.CameraPosition.Bearing));
            Assert.Equal("18.0 km/h", app.View<TextView>("textSog").Text);

            // With imageViewROT on, the next fix turns the camera to course 90. Zoom in raises 14
            // to 15, and the type button switches to satellite.
            app.Tap("imageViewROT");
            Device.GiveFix(51.51, 4.12, 5, 90);
            app.Tap("btnZoomIn");
            app.Tap("gmapTypeButton");
            Assert.Equal((15f, 90f, GoogleMap.MapTypeSatellite), (map.CameraPosition.Zoom, map.CameraPosition.Bearing, map.MapType));

            app.Tap("toggleChart");
            app.Tap("RotateLeftState");
            // Rotate left adds 15 degrees to the bearing: 90 becomes 105.
            Assert.Equal(105f, map.CameraPosition.Bearing);
            Assert.True(map.UiSettings.ScrollGesturesEnabled);

            app.Tap("toggleBrightness");
            app.Tap("SettingsShowCompass");
            app.Tap("btnSaveSettings");
            // Hiding the compass in settings removes relativeLayoutMap2 from the view tree.
            Assert.Null(Device.Find("relativeLayoutMap2"));

            app.Tap("toggleMonitor");
            Assert.False(app.View<ToggleButton>("toggleChart").Checked);
            app.Tap("tbtnMenu");
            Device.PickMenuItem("menu_goto");
            // OK in Go To puts the camera on 51.5, 4.1 and turns chart mode back on while monitor
            // mode goes off.
            app.Tap("choosechartdialog_ok");
            Assert.Equal((51.5, 4.1), (map.CameraPosition.Target.Latitude, map.CameraPosition.Target.Longitude));
            Assert.True(app.View<ToggleButton>("toggleChart").Checked && !app.View<ToggleButton>("toggleMonitor").Checked);

            app.Tap("tbtnGoogleMap");
            // The button leads back to MainActivity, where rotate left is enabled.
            Assert.IsType<MainActivity>(Device.CurrentActivity);
            Assert.True(app.View<ToggleButton>("tbtnRotateLeft").Enabled);
            Assert.Empty(Device.Errors);
        }

        [Fact]
        public void ZoomAndRotationSurviveRoundTripAndNavigatorButtonKeepsNavigator()
        {
            using var app = new AppRun();
            Device.GiveFix(51.5, 4.1, 5, 90);
            app.Tap("btn_chart");
            app.Tap("tbtnZoomOut");
            app.Tap("tbtnGm");
            app.Tap("RotateLeftState");
            // One zoom out in the navigator gives map zoom 13, and one rotate left from bearing 0
            // gives 15.
            Assert.Equal((13f, 15f), (Map().CameraPosition.Zoom, Map().CameraPosition.Bearing));

            // Zoom step 5 comes back as 5, not 6 (zoom out stays enabled); the chart turns with the map.
            app.Tap("tbtnGoogleMap");
            Assert.True(app.View<ToggleButton>("tbtnZoomOut").Enabled);
            // The compass arrow turns opposite to the map bearing: 15 becomes -15.
            Assert.Equal(-15f, app.View<ImageView>("compassArrow").Rotation);

            app.Tap("tbtnGm");
            Assert.Equal((13f, 15f), (Map().CameraPosition.Zoom, Map().CameraPosition.Bearing));

            // The navigator button brings no extras: the navigator keeps chart mode and its zoom.
            app.Tap("tbtnBackToNavigator");
            Assert.True(app.View<ToggleButton>("btn_chart").Checked);
            Assert.True(app.View<ToggleButton>("tbtnZoomIn").Enabled);

            // A map zoom closer than step 0 comes back as step 0.
            app.Tap("tbtnGm");
            // Taps zoom in until the button turns disabled at the map's closest zoom.
            while (app.View<ToggleButton>("btnZoomIn").Enabled)
                app.Tap("btnZoomIn");
            app.Tap("tbtnGoogleMap");
            Assert.False(app.View<ToggleButton>("tbtnZoomIn").Enabled);
            Assert.Empty(Device.Errors);
        }
    }
}
