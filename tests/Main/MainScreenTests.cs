using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using Teldanor.Tests.App;
using Xunit;

namespace Teldanor.Tests.Main
{
    /// <summary>
    /// The main screen's jobs, through the activity as a person uses it.
    /// </summary>
    [Collection("Device")]
    public class MainScreenTests
    {
        /// <summary>What was drawn on the chart view's bitmap.</summary>
        static List<string> Chart(AppRun app)
        {
            var bitmap = ((BitmapDrawable)app.View<ImageView>("ImgView").Drawable).Bitmap;
            lock (bitmap.Drawn) return bitmap.Drawn.ToList();
        }

        [Fact]
        public void FixShowsPositionAndChartWithShip()
        {
            using var app = new AppRun();
            Device.GiveFix(51.5, 4.1, 5, 45);

            Assert.Equal("51° 30' 00.00\" N", app.View<TextView>("txtLat").Text);
            Assert.Equal("004° 06' 00.00\" E", app.View<TextView>("txtLon").Text);
            Assert.StartsWith("45.0", app.View<TextView>("txtCog").Text);
            Assert.StartsWith("18.0", app.View<TextView>("txtSog").Text);
            Assert.Equal(DateTime.Now.Date.ToShortDateString(), app.View<TextView>("txtDateTime").Text);
            // The region is not bought: every tile shows the default image, and the screen is covered.
            var tiles = Chart(app).Where(d => d.StartsWith("bitmap ") && d.Contains("/charts/")).ToList();
            Assert.True(tiles.Count >= 24, string.Join("\n", tiles));
            Assert.All(tiles, t => Assert.Contains("charts/defaults/default1.jpg", t));
            // Heading north-east in north-up: the ship sits low on the left, leaving the chart ahead in view.
            var ship = app.View<ImageView>("shipImage");
            var at = (ViewGroup.MarginLayoutParams)ship.LayoutParameters;
            Assert.InRange(at.LeftMargin, 0, Device.ScreenWidth / 2);
            Assert.InRange(at.TopMargin, Device.ScreenHeight / 2, Device.ScreenHeight);
            Assert.Empty(Device.Errors);
            Assert.DoesNotContain(Device.Toasts, t => t.Contains("SetNewLocation"));
        }
    }
}
