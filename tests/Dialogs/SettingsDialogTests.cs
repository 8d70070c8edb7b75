/*
 * Exercises the settings dialog opened from the brightness button. It sets, saves or cancels the
 * checkboxes, the text-size bar and the day/night buttons, then checks the window brightness, the
 * keep-screen-on flag and the hidden layouts. One test writes shared preferences before the app
 * starts, so the dialog must open with what the activity applied. Another recreates the dialog in
 * map view.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.StandIn;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Teldanor.Tests.App;
using Xunit;

namespace Teldanor.Tests.Dialogs
{
    [Collection("Device")]
    public class SettingsDialogTests
    {
        static bool Checked(AppRun app, string id) { return app.View<CheckBox>(id).Checked; }
        /// <summary>
        /// Brightness of the current activity window: the night button gives 0.1 and the day button
        /// gives 1, as asserted below.
        /// </summary>
        static float Brightness() { return Device.CurrentActivity.Window.Attributes.ScreenBrightness; }

        [Fact]
        public void SettingsAreSavedAndAppliedAndCancelKeepsThem()
        {
            using var app = new AppRun();
            app.Tap("tbtnBrightness");
            app.Tap("tbtnBrightnessNight");
            // Each tap toggles a box, so five boxes end unchecked and Standby ends checked, as the
            // later join of all six shows.
            foreach (var id in new[] { "SettingsShowCompass", "SettingsShowShipInfo", "SettingsShowPositionInfo", "SettingsShowBuoys", "SettingsShowText", "SettingsStandby" })
                app.Tap(id);
            Device.Run(() => app.View<SeekBar>("TextSize").Progress = 5);
            app.Tap("btnSaveSettings");

            Assert.Null(Device.Find("compassLayout"));
            Assert.Null(Device.Find("shipSettings"));
            // Night brightness 0.1 and the moon background show that the night choice was applied
            // on save.
            Assert.Equal(0.1f, Brightness());
            Assert.Equal(Resource.Drawable.MoonBlack, app.View<View>("tbtnBrightness").BackgroundResource);
            Assert.True(Device.CurrentActivity.Window.Attributes.Flags.HasFlag(WindowManagerFlags.KeepScreenOn));

            app.Tap("tbtnBrightness");
            Assert.Equal(0, app.View<SeekBar>("seekbarBrightness").Progress);
            Assert.Equal(5, app.View<SeekBar>("TextSize").Progress);
            Assert.Equal("False False False False False True", string.Join(" ", new[] { "SettingsShowCompass", "SettingsShowShipInfo", "SettingsShowPositionInfo", "SettingsShowBuoys", "SettingsShowText", "SettingsStandby" }.Select(id => Checked(app, id))));
            // The day button applies brightness 1 at once, before any save. Cancel must then put
            // back 0.1 and keep the compass hidden, even though its box was ticked again.
            app.Tap("tbtnBrightnessDay");
            Assert.Equal(1f, Brightness());
            app.Tap("SettingsShowCompass");
            app.Tap("btnCancelSettings");

            Assert.Equal(0.1f, Brightness());
            Assert.Null(Device.Find("compassLayout"));
            Assert.Empty(Device.Errors);
        }

        [Fact]
        public void DialogOpensWithTheValuesTheActivityAppliesAndASaveIsNotUndone()
        {
            using var app = new AppRun(start: false);
            // Texts hidden and no standby value: the activity hides the texts and lets the screen sleep.
            Application.Context.GetSharedPreferences("MyAppSettings", FileCreationMode.Private).Edit().PutString("ShowTextStr", "false").Commit();
            app.Start();
            app.Tap("tbtnBrightness");
            Assert.False(Checked(app, "SettingsShowText"));
            Assert.True(Checked(app, "SettingsShowBuoys"));
            Assert.False(Checked(app, "SettingsStandby"));

            // Fragments[0] is kept so it can be disposed after saving. The brightness read
            // afterwards shows that disposing it does not undo the saved night value.
            var dialog = ((FragmentActivity)Device.CurrentActivity).SupportFragmentManager.Fragments[0];
            app.Tap("tbtnBrightnessNight");
            app.Tap("btnSaveSettings");
            // Standby was left unchecked, so after the save the screen may still sleep.
            Assert.False(Device.CurrentActivity.Window.Attributes.Flags.HasFlag(WindowManagerFlags.KeepScreenOn));
            Device.Run(() => dialog.Dispose());
            Assert.Equal(0.1f, Brightness());
        }

        [Fact]
        public void MapViewSettingsMadeAgainAfterARotationKeepTheChartSettingsDisabled()
        {
            using var app = new AppRun();
            app.Tap("tbtnGm");
            app.Tap("tbtnMenu");
            Device.PickMenuItem("menu_settings");
            // Recreates the settings dialog as a rotation would. The buoy, text and text-size
            // controls must come back disabled in map view.
            Device.Recreate(((FragmentActivity)Device.CurrentActivity).SupportFragmentManager.Fragments.OfType<DialogFragment>().Single());
            Assert.Equal("False False False", string.Join(" ", app.View<View>("SettingsShowBuoys").Enabled, app.View<View>("SettingsShowText").Enabled, app.View<View>("TextSize").Enabled));
            Assert.Empty(Device.Errors);
        }
    }
}
