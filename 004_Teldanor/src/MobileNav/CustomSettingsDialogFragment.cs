/*
 * Lets the user change display settings and screen brightness in a frameless dialog. OnCreateView
 * reads string flags from the "MyAppSettings" shared preferences into the checkboxes and seekbars,
 * and records the window brightness in force on opening. Moving the brightness seekbar or pressing
 * the day or night toggles changes the activity window's brightness at once through setBrightness.
 * Save writes every control back as strings, shows or hides panels of the hosting activity, sets
 * or clears keep-screen-on and raises OkPressed. Cancel, or disposal without a save, puts the
 * recorded brightness back. With the Google map shown, the buoy, text and text-size controls are
 * disabled.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using System;
using Android.Content;
using Android.Runtime;
using Android.Graphics.Drawables;
using Android.Graphics;


using Android.Database.Sqlite;
using Teldanor.Mobile;

namespace Teldanor.MobileNav
{
    class CustomSettingsDialogFragment : Android.Support.V4.App.DialogFragment
    {
        Button btnSaveSettings;
        Button btnCancelSettings;
        SeekBar seekbarBrightness;
        ToggleButton tbtnBrightness;
        CheckBox chbxCompass;
        CheckBox chbxShipInfo;
        CheckBox chbxBuoys;
        CheckBox chbxTexts;
        CheckBox chbxPositionInfo;
        SeekBar TextSize;
        CheckBox chbxStandby;

        /// <summary>
        /// Window brightness read when the view is created; cancel and unsaved disposal restore it.
        /// </summary>
        float oldBrightness;
        /// <summary>
        /// Set only after the preferences are committed, so Dispose knows not to undo the
        /// brightness.
        /// </summary>
        bool saved;

        /// <summary>
        /// Raised after a save, carrying whether buoys are to be shown.
        /// </summary>
        public event DialogAppSettingsHandler OkPressed;

        /// <summary>
        /// Which map the host shows. Only the value "google" changes behaviour, by disabling the
        /// route controls. It stays "local" when the parameterless constructor is used.
        /// </summary>
        private String mapShown = "local";

        /// <summary>
        /// The frameless style is set here, before the dialog is created.
        /// </summary>
        public CustomSettingsDialogFragment()
        {
            SetStyle(Android.Support.V4.App.DialogFragment.StyleNoFrame, Android.Resource.Style.Theme);
        }

        /// <summary>
        /// Chains to the parameterless constructor so the frameless style is set as well.
        /// </summary>
        public CustomSettingsDialogFragment(String mapShown) : this()
        {
            this.mapShown = mapShown;
        }
        
        public override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutString("mapShown", mapShown);
            base.OnSaveInstanceState(outState);
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            var view = inflater.Inflate(Resource.Layout.Settings, container, true);

            if (savedInstanceState != null)
            {
                // A fragment made again after a rotation reads the map OnSaveInstanceState stored.
                mapShown = savedInstanceState.GetString("mapShown");
            }

            ToggleButton tbtnBrightnessDay = view.FindViewById<ToggleButton>(Resource.Id.tbtnBrightnessDay);
            ToggleButton tbtnBrightnessNight = view.FindViewById<ToggleButton>(Resource.Id.tbtnBrightnessNight);
            btnSaveSettings = view.FindViewById<Button>(Resource.Id.btnSaveSettings);
            btnCancelSettings = view.FindViewById<Button>(Resource.Id.btnCancelSettings);
            seekbarBrightness = view.FindViewById<SeekBar>(Resource.Id.seekbarBrightness);
            // Taken from the activity rather than this view: it is the host's brightness button,
            // whose icon setBrightness keeps in step with the level.
            tbtnBrightness = Activity.FindViewById<ToggleButton>(Resource.Id.tbtnBrightness);

            chbxCompass = view.FindViewById<CheckBox> (Resource.Id.SettingsShowCompass);
            chbxShipInfo = view.FindViewById<CheckBox>(Resource.Id.SettingsShowShipInfo);
            chbxBuoys = view.FindViewById<CheckBox>(Resource.Id.SettingsShowBuoys);
            chbxTexts = view.FindViewById<CheckBox>(Resource.Id.SettingsShowText);
            TextSize = view.FindViewById<SeekBar>(Resource.Id.TextSize);
            chbxStandby = view.FindViewById<CheckBox>(Resource.Id.SettingsStandby);
            chbxPositionInfo = view.FindViewById<CheckBox>(Resource.Id.SettingsShowPositionInfo);
            
            // Handlers go on before the stored values are applied below. Setting the brightness
            // seekbar's Progress there can therefore already pass through brightnessChanged and
            // change the window.
            seekbarBrightness.ProgressChanged += brightnessChanged;
            tbtnBrightnessDay.Click += brightnessDay;
            tbtnBrightnessNight.Click += brightnessNight;
            btnSaveSettings.Click += saveSettings;
            btnCancelSettings.Click += cancelSettings;

            WindowManagerLayoutParams layoutAttributes = new WindowManagerLayoutParams();
            layoutAttributes.CopyFrom(Activity.Window.Attributes);
            // Captured before anything in this dialog changes the window, so it is the brightness
            // to return to.
            oldBrightness = layoutAttributes.ScreenBrightness;

            var prefs = Application.Context.GetSharedPreferences(@"MyAppSettings", FileCreationMode.Private);
            string showShipInfoStr = prefs.GetString(@"showShipInfoStr", null);
            string showCompassStr = prefs.GetString(@"showCompassStr", null);
            string showBuoyStr = prefs.GetString(@"showBuoyStr", null);
            string showTextStr = prefs.GetString(@"ShowTextStr", null);
            string showPositionInfoStr = prefs.GetString(@"showPositionInfoStr", null);
            string showStandby = prefs.GetString(@"showStandby", null);
            string textSize = prefs.GetString(@"TextSizeStr", "");
            // Every flag is stored as the text "true" or "false"; a null from a missing key is
            // handled per setting below.
            string brightness = prefs.GetString(@"BrightnessStr", null);

            // Read for both maps: the Google map shows them disabled, and its save keeps them
            {
                // Settings for route buoys
                if (showBuoyStr == "true" || showBuoyStr == null)
                {
                    // A missing key counts as on, so a first start shows buoys.
                    chbxBuoys.Checked = true;
                }

                else
                {
                    chbxBuoys.Checked = false;
                }

                // Settings for route texts
                if (showTextStr == "true" || showTextStr == null)
                {
                    chbxTexts.Checked = true;
                }

                else
                {
                    chbxTexts.Checked = false;
                    }

                // Settings for the size of the texts
                if (textSize == "")
                {
                    // No stored size leaves the text-size seekbar at progress 0.
                    TextSize.Progress = 0;
                }

                else
                {
                    // The stored text is the seekbar progress written by saveSettings, so it
                    // converts straight back.
                    TextSize.Progress = System.Convert.ToInt16(textSize);
                }
            }

            // Settings for the direction of the ship
            if (showCompassStr == "true" || showCompassStr == null)
            {
                chbxCompass.Checked = true;
            }
            else
            {
                chbxCompass.Checked = false;
            }

            // Settings for ship information    
            if (showShipInfoStr == "true" || showShipInfoStr == null)
            {
                chbxShipInfo.Checked = true;
            }
            else
            {
                chbxShipInfo.Checked = false;
            }

            // Settings for standby of the device; a missing value means off, as the activities read it
            if (showStandby == "true")
            {
                chbxStandby.Checked = true;
            }
            else
            {
                chbxStandby.Checked = false;
            }

            // Settings for position information
            if (showPositionInfoStr == "true" || showPositionInfoStr == null)
            {
                chbxPositionInfo.Checked = true;
            }
            else
            {
                chbxPositionInfo.Checked = false;
            }

            // Settings for the brightness
            if (brightness == null)
            {
                // With no stored level, the seekbar and icon follow the current window brightness.
                // A window with no override (-1) is shown and set as 0.7.
                setBrightness(oldBrightness);
            }
            else
            {
                // Inverts the save formula: a stored 0.7 gives 0.7*10-1 = 6, the progress that
                // saveSettings turned into 0.7.
                seekbarBrightness.Progress = System.Convert.ToInt16(System.Convert.ToDouble(brightness) * 10.0 - 1.0);
            }

            // If Google Map
            if (mapShown == "google")
            {
                // Disable the settings for route buoys
                chbxBuoys.Enabled = false;
                // Disable the settings for route texts
                chbxTexts.Enabled = false;
                // Disable the settings for the size of the texts
                TextSize.Enabled = false;
            }

            return view;
        }

        void saveSettings(object sender, EventArgs e)
        {
            String showShipInfoStr;
            String showCompassStr;
            String showBuoyStr;
            String showTextStr;
            String showStandby;
            String showPositionInfoStr;

            String textSize = TextSize.Progress.ToString();
            // Seekbar progress p maps to brightness (p+1)/10: progress 0 stores 0.1, progress 6
            // stores 0.7.
            String brightness = ((float)(seekbarBrightness.Progress + 1) / 10).ToString();

            // These panels belong to the hosting activity's layout, so saving changes the main
            // screen directly as well as the preferences.
            LinearLayout llShipSettings = Activity.FindViewById<LinearLayout>(Resource.Id.shipSettings);
            LinearLayout llCompassSettings = Activity.FindViewById<LinearLayout>(Resource.Id.compassSettings);
            LinearLayout llPositionInfoSettings = Activity.FindViewById<LinearLayout>(Resource.Id.positionInfoSettings);

            
            if (chbxPositionInfo.Checked == true)
            {
                llPositionInfoSettings.Visibility = ViewStates.Visible;
                showPositionInfoStr = "true";
            }
            else
            {
                llPositionInfoSettings.Visibility = ViewStates.Gone;
                showPositionInfoStr = "false";
            }

            if (chbxShipInfo.Checked == true)
            {
                // The compass settings panel follows the ship-info checkbox, not the compass one.
                llCompassSettings.Visibility = ViewStates.Visible;
                showShipInfoStr = "true";
            }
            else
            {
                llCompassSettings.Visibility = ViewStates.Gone;
                showShipInfoStr = "false";
            }

            // The outer ship panel stays visible while either of its two inner panels is.
            if (chbxPositionInfo.Checked == true || chbxShipInfo.Checked == true)
            {
                llShipSettings.Visibility = ViewStates.Visible;
            }
            else
            {
                llShipSettings.Visibility = ViewStates.Gone;
            }

            // Settings for the direction of the ship
            RelativeLayout CompassSettingsMain = Activity.FindViewById<RelativeLayout>(Resource.Id.inclCompassSettingsMain);
            if (chbxCompass.Checked == true)
            {
                CompassSettingsMain.Visibility = ViewStates.Visible;
                showCompassStr = "true";
            }
            else
            {
                CompassSettingsMain.Visibility = ViewStates.Gone;
                showCompassStr = "false";
            }

            // Settings for showing route buoys
            if (chbxBuoys.Checked == true)
            {
                showBuoyStr = "true";
            }
            else
            {
                showBuoyStr = "false";
            }

            // Settings for showing route texts
            if (chbxTexts.Checked == true)
            {
                showTextStr = "true";
            }
            else
            {
                showTextStr = "false";
            }

            if (chbxStandby.Checked == true)
            {
                // The keep-screen-on flag goes on the activity window at once, matching the stored
                // value.
                Activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                showStandby = "true";
            } else
            {
                Activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                showStandby = "false";
            }

            var prefs = Application.Context.GetSharedPreferences(@"MyAppSettings", FileCreationMode.Private);

            var prefEditor = prefs.Edit();

            prefEditor.PutString("showShipInfoStr", showShipInfoStr);
            prefEditor.PutString("showCompassStr", showCompassStr);
            prefEditor.PutString("showBuoyStr", showBuoyStr);
            prefEditor.PutString("ShowTextStr", showTextStr);
            prefEditor.PutString("showStandby", showStandby);
            prefEditor.PutString("showPositionInfoStr", showPositionInfoStr);
            prefEditor.PutString("TextSizeStr", textSize);
            prefEditor.PutString("BrightnessStr", brightness);
            // Commit writes synchronously, so the values are stored before OkPressed subscribers
            // run.
            prefEditor.Commit();
            saved = true;

            // To close and reload app
            if (OkPressed != null)
            {
                // Buoys keep their stored value even on the Google map, where the checkbox is
                // disabled but still read here.
                OkPressed(this, new DialogAppSettingsArgs{ ShowBuoys = chbxBuoys.Checked });
            }

            Dismiss();
        }

        void cancelSettings(object sender, EventArgs e)
        {
            // Undoes any live brightness change made while the dialog was open; the preferences
            // are left as they were.
            setBrightness(oldBrightness);
            Dismiss();
        }

        void setBrightness(float value)
        {
            // -1 is the window's no-override value. It is replaced by 0.7 so the seekbar and icon
            // get a real level.
            if (value == -1)
            {
                value = 0.7f;
            }
            WindowManagerLayoutParams layoutAttributes = new WindowManagerLayoutParams();
            layoutAttributes.CopyFrom(Activity.Window.Attributes);
            layoutAttributes.ScreenBrightness = value;
            // Assigning the copied attributes back is what applies the new brightness to the
            // activity window.
            Activity.Window.Attributes = layoutAttributes;
            // The inverse of (p+1)/10: brightness 0.1 gives progress 0 and 1.0 gives 9.
            int brighnessValue = (int)(value * 10f) - 1;
            // Setting Progress can raise ProgressChanged, which calls setBrightness again with the
            // level rebuilt from this progress.
            seekbarBrightness.Progress = brighnessValue;

            // Progress 0 to 3 shows the low icon, 4 to 6 the medium one, and 7 or more the high
            // one. The night button's 0.1 lands in low and the day button's 1.0 in high.
            if (brighnessValue < 4)
            {
                tbtnBrightness.SetBackgroundResource(Resource.Drawable.LowBrightness);
            }
            else if (brighnessValue > 3 && brighnessValue < 7)
            {
                tbtnBrightness.SetBackgroundResource(Resource.Drawable.MediumBrightness);
            }
            else if (brighnessValue > 6)
            {
                tbtnBrightness.SetBackgroundResource(Resource.Drawable.HighBrightness);
            }
        }

        void brightnessNight(object sender, EventArgs e)
        {
            setBrightness(0.1f);
        }

        void brightnessDay(object sender, EventArgs e)
        {
            setBrightness(1f);
        }

        void brightnessChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // Progress 4 gives (4+1)/10 = 0.5, which setBrightness maps back to progress 4 and the
            // medium icon.
            setBrightness((float)(e.Progress + 1) / 10);
        }


        public override void OnResume()
        {
            //// Automatically determines the height of the dialog box
            Dialog.Window.SetLayout(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent);
            // A transparent window background leaves only the layout's own drawing visible, as the
            // frameless style intends.
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            base.OnResume();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        
            // Restores the opening brightness unless it was saved; not from the finalizer, where
            // Activity and the seekbar may already be gone.
            if (disposing && !saved)
                setBrightness(oldBrightness);
        }
    }

 }
