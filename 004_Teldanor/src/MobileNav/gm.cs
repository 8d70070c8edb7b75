using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Locations;
using Android.Net;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Gms.Common;

using Teldanor.Mobile.Common;
using Teldanor.Mobile;
using Teldanor.Mobile.MobileCommon;
using Teldanor.Mobile.MobilePresentationLayer;
using ParseViewerData;
using Teldanor.Mobile.MobileNav.Region_DB_Code;

using System.IO;

using XMapTools;
namespace Teldanor.MobileNav
{

    [Activity(Label = "Google maps", MainLauncher = false, NoHistory = false)]
    public class gm : FragmentActivity, ILocationListener
    {

        #region Declaration
        private enum chartMode
        {
            mChart, mMonitor
        }
        private enum courseMode
        {
            mNorth, mUp
        }
        private courseMode modeCourse = courseMode.mUp;
        private float zoomLevel = 14;
        private chartMode modeChart = chartMode.mMonitor;
        private bool justOpenedActivity = true;
        public static readonly int InstallGooglePlayServicesId = 1000;
        public double currLat;
        public double currLon;
        public double currCOG;
        public double currSOG;
        public bool IsActivityActive;
        private bool _isGooglePlayServicesInstalled;
        private GoogleMap _map;
        private SupportMapFragment _mapFragment;
        private LatLng Start;
        private MarkerOptions ship;
        private Marker shipMarker;
        private LocationManager LocMgr;
        private string locationProvider;
        private Criteria locationCriteria;

        public Positie lastKnownShipPos;
        public Positie currentChartPosition;
        private float currBearing;

        private string TeldanorFolder = "";
        
        
        
        
        
        
        
        
        private Android.Widget.TextView txtLat;
        private Android.Widget.TextView txtLon;
        private Android.Widget.TextView txtSog;
        private Android.Widget.TextView txtCog;
        private Android.Widget.TextView txtDateTime;
        private ImageView compassArrow;
        private ToggleButton ChartButton;
        private ToggleButton MonitorButton;
        private ToggleButton tbtnGoogleMap;
        private ToggleButton zoomIn;
        private ToggleButton zoomOut;
        private ToggleButton tbtnGps;
        private ToggleButton tbtnWifi;
        private ToggleButton tbtnSimulate;
        private ToggleButton CenterButton;
        private ToggleButton tbtnMenu;
        private ToggleButton tbtnBrightness;
        private ToggleButton RotateLeftState;
        private ToggleButton RotateRightState;
        private ToggleButton tbtnBackToNavigaton;
        private ImageView btnMapType;
        private RelativeLayout compass;
        private ImageView compassBackground;
        #endregion


        /// <summary>
        /// Overrides onCreate method. Initializes all activites and layouts. Is called when activity is opened.
        /// </summary>
        /// <param name="bundle">attributes bundle</param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.Window.AddFlags(WindowManagerFlags.Fullscreen); /// Fullscreen flag
            RequestWindowFeature(WindowFeatures.NoTitle); // hides top title

            SetContentView(Resource.Layout.gmaps);

            /// Check if the Teldanor Folder is present on phone - folder is created for charts and database if not
            CheckAppPath(); 

            /// Find all layout defined in Google maps layout
            txtLat = FindViewById<TextView>(Resource.Id.textLat);
            txtLon = FindViewById<TextView>(Resource.Id.textLong);
            txtCog = FindViewById<TextView>(Resource.Id.textCog);
            txtSog = FindViewById<TextView>(Resource.Id.textSog);
            txtDateTime = FindViewById<TextView>(Resource.Id.GpsDateTextView);
            txtDateTime.Text = DateTime.Now.Date.ToShortDateString();

            CenterButton = FindViewById<ToggleButton>(Resource.Id.toggleCenter);
            zoomIn = FindViewById<ToggleButton>(Resource.Id.btnZoomIn);
            zoomOut = FindViewById<ToggleButton>(Resource.Id.btnZoomOut);
            tbtnWifi = FindViewById<ToggleButton>(Resource.Id.tbtnWifi);
            tbtnGps = FindViewById<ToggleButton>(Resource.Id.tbtnGps);
            tbtnMenu = FindViewById<ToggleButton>(Resource.Id.tbtnMenu);
            tbtnGoogleMap = FindViewById<ToggleButton>(Resource.Id.tbtnGoogleMap);
            RotateLeftState = FindViewById<ToggleButton>(Resource.Id.RotateLeftState);
            RotateRightState = FindViewById<ToggleButton>(Resource.Id.RotateRightState);
            tbtnSimulate = FindViewById<ToggleButton>(Resource.Id.btnSimulate);
            compassArrow = FindViewById<Android.Widget.ImageView>(Resource.Id.imageViewROT);
            compassArrow.Click += new EventHandler(compassArrow_Click);
            compassBackground = FindViewById<Android.Widget.ImageView>(Resource.Id.compassBackground);
            compass = FindViewById<Android.Widget.RelativeLayout>(Resource.Id.relativeLayoutMap2);
            tbtnBackToNavigaton = FindViewById<ToggleButton>(Resource.Id.tbtnBackToNavigator);

            CenterButton.Click += new EventHandler(center_Click);
            zoomIn.Click += new EventHandler(zoomIn_Click);
            zoomOut.Click += new EventHandler(zoomOut_Click);
            tbtnWifi.Click += new EventHandler(tbtnWifi_Click);
            tbtnGps.Click += new EventHandler(tbtnGps_Click);
            tbtnMenu.Click += new EventHandler(tbtnMenu_Click);
            tbtnGoogleMap.Click += new EventHandler(tbtnGoogleMap_Click);
            tbtnBackToNavigaton.Click += new EventHandler(tbtnBackToNavigaton_Click);

            MonitorButton = FindViewById<ToggleButton>(Resource.Id.toggleMonitor);
            MonitorButton.Checked = true;
            MonitorButton.Click += new EventHandler(MonitorButton_Click);
            ChartButton = FindViewById<ToggleButton>(Resource.Id.toggleChart);
            ChartButton.Click += new EventHandler(ChartButton_Click);


            RotateLeftState.Click += new EventHandler(RotateLeftState_Click);
            RotateRightState.Click += new EventHandler(RotateRightState_Click);

            RotateLeftState.Visibility = ViewStates.Invisible;
            RotateRightState.Visibility = ViewStates.Invisible;

            tbtnBrightness = FindViewById<ToggleButton>(Resource.Id.toggleBrightness);
            tbtnBrightness.Click += new EventHandler(tbtnBrightness_Click);
            btnMapType = FindViewById<ImageView>(Resource.Id.gmapTypeButton);
            btnMapType.Click += new EventHandler(btnMapType_Click); 

            /// Get settings for Google maps on layout
            GetAppSettings();

            /// Gets boolean if Google Play service are installed
            _isGooglePlayServicesInstalled = TestIfGooglePlayServicesIsInstalled();

            /// Initializes Fragment for map on Google maps
            InitMapFragment();

            /// Initalize Ship locarion
            ship = new MarkerOptions();

            /// Get location manager so that location events can be received.  
            LocMgr = GetSystemService(Context.LocationService) as LocationManager;
            
            /// Gets location passed from Marine chart where location is not resolved
            currLat = this.Intent.GetDoubleExtra("lat", 0);
            currLon = this.Intent.GetDoubleExtra("lon", 0);
            currCOG = this.Intent.GetDoubleExtra("cog", 0);
            currSOG = this.Intent.GetDoubleExtra("sog", 0);
            zoomLevel = this.Intent.GetIntExtra("zoomLevel", 14);
            currBearing = (float)this.Intent.GetDoubleExtra("chartHeading", 0);
            // The extra is cast straight to the enum. The default of 1 selects mMonitor, because
            // values follow declaration order with mChart = 0 and mMonitor = 1.
            modeChart = (chartMode)this.Intent.GetIntExtra("modechart", 1);

            /// Create Latlng element for start position
            Start = new LatLng(currLat, currLon);
        }

        void compassArrow_Click(object sender, EventArgs e)
        {
            // The course mode only toggles in monitor mode. Chart mode has its own free rotation.
            if (modeChart == chartMode.mMonitor)
            {
                if (modeCourse == courseMode.mNorth)
                {
                    modeCourse = courseMode.mUp;
                    compassBackground.SetImageResource(Resource.Drawable.compass_in);
                }
                else
                {
                    modeCourse = courseMode.mNorth;
                    compassBackground.SetImageResource(Resource.Drawable.compass_out);
                }
                if (lastKnownShipPos != null)
                {
                    SetNewChartLocation(lastKnownShipPos);
                }
            }
        }

        void btnMapType_Click(object sender, EventArgs e)
        {
            // Only the normal and satellite map types are toggled. Any other type leaves the map
            // and icon unchanged. In both cases the marker is then redrawn with the current
            // options. Without a map there is nothing to switch.
            if (_map == null)
                return;
            switch (_map.MapType)
            {
                case GoogleMap.MapTypeNormal:
                    {
                        btnMapType.SetImageResource(Resource.Drawable.map_type_google_out);
                        ship.InvokeIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.ship_marker_horizontal));
                        _map.MapType = GoogleMap.MapTypeSatellite;
                        break;
                    }

                case GoogleMap.MapTypeSatellite:
                    {
                        btnMapType.SetImageResource(Resource.Drawable.map_type_google_in);
                        ship.InvokeIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.ship_marker));

                        _map.MapType = GoogleMap.MapTypeNormal;
                        break;
                    }

                default: break;
            }
            // The marker options were changed, so the marker is redrawn to show the new icon.
            // Nothing is redrawn when there has been no fix yet.
            SetNewShipLocation(lastKnownShipPos);
        }

        /// <summary>
        /// Called when app is opened and sets layout options as defined in app settings - brightness, standby, shipnformation, 
        /// positionsnformation, compassinformation
        /// </summary>
        private void GetAppSettings()
        {
            /// The preferences for all app settings
            Android.Content.ISharedPreferences settings = Android.App.Application.Context.GetSharedPreferences("MyAppSettings", FileCreationMode.Private);

            double iBrightness = 100;
            string BrightnessStr = settings.GetString("BrightnessStr", null);
            string StandbyStr = settings.GetString("showStandby", null);
            string shipString = settings.GetString("showShipInfoStr", null);
            string positionString = settings.GetString("showPositionInfoStr", null);
            string compassString = settings.GetString("showCompassStr", null);

            LinearLayout LayoutTop = FindViewById<LinearLayout>(Resource.Id.LinearLayoutTop);
            LinearLayout LayoutCog = FindViewById<LinearLayout>(Resource.Id.linearLayoutCog);
            LinearLayout LayoutLatlon = FindViewById<LinearLayout>(Resource.Id.linearLayoutLat);

            /// Check if Standby is set in app settings and layout flags set
            if ((StandbyStr == "false") || (StandbyStr == null))
                this.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
            else
                this.Window.AddFlags(WindowManagerFlags.KeepScreenOn);

            /// Check if compass is set in app settings
            if ((compassString == "true") || (compassString == null))
                compass.Visibility = ViewStates.Visible;
            else
                compass.Visibility = ViewStates.Gone;

            /// Check if Brightness is set in app settings
            if (BrightnessStr != null)
            {
                Android.Views.WindowManagerLayoutParams lp = new Android.Views.WindowManagerLayoutParams();
                lp.CopyFrom(this.Window.Attributes);

                // The stored value is used directly as the window brightness, which expects a
                // value from 0 to 1. The icon bands are then below 0.4, from 0.4 to 0.6, and 0.7
                // or more, with the value scaled by 10. For example, 0.35 gives low and 0.5 gives
                // medium. A value such as 0.65 matches none of the bands and keeps its previous
                // icon.
                iBrightness = Convert.ToDouble(BrightnessStr);
                //Get brightness set in ap settings
                lp.ScreenBrightness = (float)iBrightness;
                this.Window.Attributes = lp;

                /// Set informational icon to brightness level
                if (iBrightness * 10 < 4)
                {
                    tbtnBrightness.SetBackgroundResource(Resource.Drawable.icon_brightness_low);

                }
                else if ((iBrightness * 10 > 3) && (iBrightness * 10 < 7))
                {
                    tbtnBrightness.SetBackgroundResource(Resource.Drawable.icon_brightness_medium);

                }
                else if (iBrightness * 10 > 6)
                {
                    tbtnBrightness.SetBackgroundResource(Resource.Drawable.icon_brightness_high);
                };
            }

            bool showPosition = false;
            bool showShip = false;
            if ((shipString == "true") || (shipString == null))
                showShip = true;
            else
                showShip = false;
            if ((positionString == "true") || (positionString == null))
                showPosition = true;
            else
                showPosition = false;

            if (showPosition)
                LayoutLatlon.Visibility = ViewStates.Visible;
            else
                LayoutLatlon.Visibility = ViewStates.Gone;
            if (showShip)
                LayoutCog.Visibility = ViewStates.Visible;
            else
                LayoutCog.Visibility = ViewStates.Gone;
            // The top bar is hidden only when both the ship and the position rows are hidden.
            if (showShip || showPosition)
                LayoutTop.Visibility = ViewStates.Visible;
            else
                LayoutTop.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Checks if correct path on the device is present - gets path name from exiting folder name for database
        /// </summary>
        private void CheckAppPath()
        {
            // CreateDirectory does nothing when a folder already exists, so this can run on every
            // creation.
            TeldanorFolder = Teldanor.Mobile.MobileNav.Global.TeldanorFolder.AbsolutePath + "/";

            //see if the right directories exist in Teldanor
            System.IO.Directory.CreateDirectory(TeldanorFolder + "charts");
            System.IO.Directory.CreateDirectory(TeldanorFolder + "db");
            System.IO.Directory.CreateDirectory(TeldanorFolder + "symbols");
        }


        //
        // GOOGLE MAPS SPECIFIC CODE
        //
        /// <summary>
        /// Triggered when a camera is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _map_CameraChange(object sender, GoogleMap.CameraChangeEventArgs e)
        {
            // Every camera move, including ones started by pinch or by the user, feeds back into
            // zoomLevel and the stored chart position. The zoom buttons then step from what is
            // actually shown.
            zoomLevel = e.P0.Zoom;

            // save current rotation of camera and update compass && bearing
            currBearing = e.P0.Bearing;

            /// Need to reverse rotation otherwise rotation is reversed on screen
            doCompassRotation(360-e.P0.Bearing);
            if (currentChartPosition != null)
            {
                currentChartPosition.Lat = e.P0.Target.Latitude;
                currentChartPosition.Lon = e.P0.Target.Longitude;

                // The stored heading is snapped to 15 degrees, so zoom buttons that reuse it
                // re-apply a snapped bearing.
                int hd = RoundNumNearestTo15(e.P0.Bearing);
                currentChartPosition.Heading = hd;
            }
        }

        /// <summary>
        /// Rotates the compass arrow and background
        /// </summary>
        /// <param name="rotation"></param>
        public void doCompassRotation(float rotation)
        {
            compassArrow.Rotation = rotation;
            compassBackground.Rotation = rotation;
        }


        /// <summary>
        /// Rounds a bearing to the nearest multiple of 15 degrees
        /// </summary>
        /// <param name="nmbr"></param>
        /// <returns></returns>
        private int RoundNumNearestTo15(float nmbr)
        {
            // The bearing is truncated to a whole degree before rounding. A remainder of 0..6
            // rounds down and 7..14 rounds up, so 22.9 becomes 22, which gives 15, and 23 gives
            // 30. A bearing of 353 or more rounds up to 360, not 0.
            int number = (int)nmbr;
            int r = number % 15;
            if (r < 7)
                return number - r;
            else
                return (number - r) + 15;
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        #region Buttons

        /// <summary>
        /// User presses right rotate button on Google maps activity. Map is rotated to the right and update ship locattion
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RotateRightState_Click(object sender, EventArgs e)
        {
            if (currentChartPosition != null)
            {
                LatLng currLatLng = new LatLng(currentChartPosition.Lat, currentChartPosition.Lon);
                CameraPosition.Builder builder = CameraPosition.InvokeBuilder();

                // The map bearing is snapped to the 15-degree grid before stepping, so repeated
                // presses always land on multiples of 15. A result below 0 wraps into 0..360. For
                // example, a bearing of 3 snaps to 0, minus 15 gives -15, which becomes 345.
                float newbearing = RoundNumNearestTo15(_map.CameraPosition.Bearing) - 15;

                if (newbearing < 0)
                {
                    newbearing = 360 + newbearing;
                }

                builder.Bearing(newbearing);
                builder.Target(currLatLng);
                builder.Zoom(_map.CameraPosition.Zoom);

                CameraPosition cp = builder.Build();

                CameraUpdate cu = CameraUpdateFactory.NewCameraPosition(cp);
                _map.MoveCamera(cu);

                SetNewShipLocation(lastKnownShipPos);
            }
        }

        /// <summary>
        /// User presses left rotate button on Google maps activity. Map is rotated to the left and update ship locattion
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RotateLeftState_Click(object sender, EventArgs e)
        {
            if (currentChartPosition != null)
            {
                LatLng currLatLng = new LatLng(currentChartPosition.Lat, currentChartPosition.Lon);
                CameraPosition.Builder builder = CameraPosition.InvokeBuilder();

                // This steps in the opposite direction to the right button. Only results strictly
                // above 360 are wrapped, so 345+15 stays 360, while 360+15 = 375 becomes 15.
                float newbearing = RoundNumNearestTo15(_map.CameraPosition.Bearing) + 15;

                if (newbearing > 360)
                {
                    newbearing -= 360f;
                }

                builder.Bearing(newbearing);
                builder.Target(currLatLng);
                builder.Zoom(_map.CameraPosition.Zoom);

                CameraPosition cp = builder.Build();

                CameraUpdate cu = CameraUpdateFactory.NewCameraPosition(cp);
                _map.MoveCamera(cu);

                SetNewShipLocation(lastKnownShipPos);
            }
        }

        /// <summary>
        /// User presses set display Brightness button - opens the settings dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbtnBrightness_Click(object sender, EventArgs e)
        {
            var dialog = new CustomSettingsDialogFragment("google");
            dialog.OkPressed += dialog_OkPressed;

            dialog.Show(SupportFragmentManager, "settingsDialog");

        }

        void dialog_OkPressed(object sender, DialogAppSettingsArgs args)
        {
            GetAppSettings();
        }

        /// <summary>
        /// User presses chart button on Google maps activity. Sets compass and disables ship monitoring.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ChartButton_Click(object sender, EventArgs e)
        {
            MonitorButton.Checked = false;
            // This only sets the chart-mode state. Unlike SetModeButtonState("chart"), it leaves
            // the compass image unchanged.
            CenterButton.Checked = true;
            RotateLeftState.Visibility = ViewStates.Visible;
            RotateRightState.Visibility = ViewStates.Visible;

            modeChart = chartMode.mChart;

            if (_map != null)
            {
                _map.UiSettings.RotateGesturesEnabled = true;
                _map.UiSettings.ScrollGesturesEnabled = true;
            }
        }

        /// <summary>
        /// User presses monitor button on Google maps activity. Disables compass for chart to rotate with the ship
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MonitorButton_Click(object sender, EventArgs e)
        {
            if (MonitorButton.Checked)
                SetModeButtonState("ship");
            else
                SetModeButtonState("chart");
        }
        
        /// <summary>
        /// User presses Google maps button on Google maps activity. Opens the marine chart activity for this position
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbtnGoogleMap_Click(object sender, EventArgs e)
        {
            // Without a map there is no chart position to hand over: back to the navigator as it is.
            if (currentChartPosition == null)
            {
                tbtnBackToNavigaton_Click(sender, e);
                return;
            }
            Intent newActivity = new Intent(this, typeof(MainActivity))
                .SetFlags(ActivityFlags.ReorderToFront);
            newActivity.PutExtra("lat", currentChartPosition.Lat);
            newActivity.PutExtra("lon", currentChartPosition.Lon);
            // The map zoom is converted back into the other chart view's zoom step (0..6, a smaller
            // number means closer in), the inverse of its 19 - (int)(step * 1.3). For example, map
            // zoom 14 gives 4, and map zoom 10 gives 7, which is capped to 6.
            int zl = (int)Math.Ceiling((19 - _map.CameraPosition.Zoom) / 1.3);
            if (zl > 6)
            {
                zl = 6;
            }
            if (zl < 0)
            {
                zl = 0;
            }
            newActivity.PutExtra("zoomLevel", zl);
            // This passes the on-screen compass rotation, not the map bearing.
            // ReopenedActivitySetup turns a received value back with 360 - value.
            newActivity.PutExtra("chartRotation", (double)compassArrow.Rotation);
            newActivity.PutExtra("modechart", (int)modeChart);
            newActivity.PutExtra("modecourse", (int)modeCourse);

            this.StartActivity(newActivity);
        }

        /// <summary>
        /// User presses button on Google maps activity to reopen Navigator.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbtnBackToNavigaton_Click(object sender, EventArgs e)
        {
            Intent newActivity = new Intent(this, typeof(MainActivity))
                .SetFlags(ActivityFlags.ReorderToFront);
            StartActivity(newActivity);
        }

        /// <summary>
        /// User presses menu button on Google maps activity to get options popup menu with options in Google maps acitvity
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbtnMenu_Click(object sender, EventArgs e)
        {
            PopupMenu popup = new PopupMenu(this, tbtnMenu);
            popup.MenuInflater.Inflate(Resource.Menu.popupmenu, popup.Menu);
            
            // The help entry is hidden, so its menu case is never reached.
            popup.Menu.FindItem(Resource.Id.menu_help).SetVisible(false);

            popup.MenuItemClick += (s1, arg1) =>
            {
                switch (arg1.Item.ItemId)
                {
                    case Resource.Id.menu_update:
                        {
                            base.StartActivity(typeof(PurchaseRegionApp.PurchaseStore));
                            break;
                        }

                    case Resource.Id.menu_goto:
                        {
                            ShowGoToChartDialog();
                            break;
                        }

                    case Resource.Id.menu_settings:
                        {
                            var dialog = new CustomSettingsDialogFragment("google");
                            dialog.OkPressed += dialog_OkPressed;

                            dialog.Show(SupportFragmentManager, "settingsDialog");
                            break;
                        }

                    case Resource.Id.menu_about:
                        {
                            ShowHelpDialog();
                            break;
                        }

                    case Resource.Id.menu_help:
                        {
                            break;
                        }

                    default: break;
                }
            };
            popup.Show();
        }

        /// <summary>
        /// The button for the GPS opens the location settings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbtnGps_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent("android.settings.LOCATION_SOURCE_SETTINGS");
            this.StartActivity(intent);
        }

        /// <summary>
        /// The button for the Wifi opens the wifi settings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbtnWifi_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent("android.settings.WIFI_SETTINGS");
            this.StartActivity(intent);
        }

        /// <summary>
        /// Switches to chart mode when the center button is checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void center_Click(object sender, EventArgs e)
        {
            // Unchecking the center button has no effect. It only switches into chart mode.
            if (CenterButton.Checked)
            {
                ChartButton.Checked = true;
                MonitorButton.Checked = false;
                modeChart = chartMode.mChart;
            }
        }

        /// <summary>
        /// Zooms Google map out
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void zoomOut_Click(object sender, EventArgs e)
        {
            if (currentChartPosition != null)
            {
                Positie np = new Positie();
                // zoomLevel is changed before SetNewChartLocation builds the camera. A copy of the
                // current position is passed so that the default-position fallback cannot alter
                // currentChartPosition.
                zoomLevel = zoomLevel - 1;
                np.Cog = currentChartPosition.Cog;
                np.Sog = currentChartPosition.Sog;
                np.Lat = currentChartPosition.Lat;
                np.Lon = currentChartPosition.Lon;
                np.Heading = currentChartPosition.Heading;

                SetNewChartLocation(np);
            }
        }

        /// <summary>
        /// Zooms Google map in
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void zoomIn_Click(object sender, EventArgs e)
        {
            if (currentChartPosition != null)
            {
                Positie np = new Positie();
                // zoomLevel is not clamped here. checkZoomButtons only disables the button once
                // the value equals 21 exactly.
                zoomLevel = zoomLevel + 1;
                np.Cog = currentChartPosition.Cog;
                np.Sog = currentChartPosition.Sog;
                np.Lat = currentChartPosition.Lat;
                np.Lon = currentChartPosition.Lon;
                np.Heading = currentChartPosition.Heading;

                SetNewChartLocation(np);
            }
        }

        #endregion

        public void ReopenedActivitySetup()
        {
            Positie np = new Positie();

            modeChart = (chartMode)this.Intent.GetIntExtra("modechart", 1);
            // A default of 1 selects mUp, matching the initial field value.
            modeCourse = (courseMode)this.Intent.GetIntExtra("modecourse", 1);
            currLat = this.Intent.GetDoubleExtra("lat", 0);
            currLon = this.Intent.GetDoubleExtra("lon", 0);
            currCOG = this.Intent.GetDoubleExtra("cog", 0);
            currSOG = this.Intent.GetDoubleExtra("sog", 0);
            zoomLevel = this.Intent.GetIntExtra("zoomLevel", 14);
            // The incoming rotation is mirrored back into a bearing. For example, 270 gives 90. An
            // input of 0 gives 360, which is kept, because only values above 360 are wrapped.
            double rotation = 360 - this.Intent.GetDoubleExtra("chartRotation", 0);
            if (rotation > 360)
            {
                rotation -= 360;
            }
            currBearing = (float)this.Intent.GetDoubleExtra("chartHeading", 0);

            Start = new LatLng(currLat, currLon);

            np.Lat = currLat;
            np.Lon = currLon;
            // The mirrored rotation is the heading SetNewChartLocation reads for bearing and compass.
            np.Cog = rotation;
            np.Heading = rotation;
            np.Sog = currSOG;
           
            if (modeChart == chartMode.mChart)
                SetModeButtonState("chart");
            else if (modeChart == chartMode.mMonitor)
                SetModeButtonState("ship");
            
            SetNewChartLocation(np);
        }

        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            // The new intent is stored before the setup runs, because ReopenedActivitySetup reads
            // all its values from this.Intent.
            this.Intent = intent;
            ReopenedActivitySetup();
        }


        /// <summary>
        /// Called when user returns to this activity
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            // _mapFragment.Map can still be null on the first resume. The method therefore retries
            // on each resume until the map exists.
            SetupMapIfNeeded();
            Positie newPos = new Positie();
            newPos.Lat = currLat;
            newPos.Lon = currLon;
            newPos.Cog = currCOG;
            newPos.Sog = currSOG;
            // The first resume after creation, and any resume without a known position, re-read
            // the intent extras. This runs after SetupMapIfNeeded, because it needs _map.
            // Without a map (no Play Services) nothing is set up; the next resume tries again.
            if (_map != null && ((currLat == 0 && currLon == 0) || justOpenedActivity))
            {
                ReopenedActivitySetup();
                justOpenedActivity = false;
            }

            // Location updates are requested again on every resume, because OnPause removes them.
            SetNewLocationCriteria(Accuracy.Fine, Power.High);
        }

        protected override void OnStop()
        {
            base.OnStop();
            IsActivityActive = false;
        }

        /// <summary>
        /// Called when the activity is paused
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            //Stop getting GPS updates
            LocMgr.RemoveUpdates(this);
        }

        protected override void OnStart()
        {
            base.OnStart();
            IsActivityActive = true;
        }

        #region Locationmanager

        /// <summary>
        /// Checks network status and shows it on the wifi button
        /// </summary>
        private void checkWifiConnections()
        {
            ConnectivityManager connec = (ConnectivityManager)GetSystemService(Context.ConnectivityService);

            NetworkInfo activeNetwork = connec.ActiveNetworkInfo;
            if (activeNetwork != null && activeNetwork.IsConnected == true)
            {
                tbtnWifi.SetBackgroundResource(Resource.Drawable.timeline_zonebuilt);
            }
            else
            {
                tbtnWifi.SetBackgroundResource(Resource.Drawable.timeline_no_zone);
            }
        }


        /// <summary>
        /// This is called by the LocationManager when the location changes
        /// </summary>
        /// <param name="location">payload of regested location</param>
        public void OnLocationChanged(Location location)
        {

            // The provider name decides the GPS icon. Any provider other than "gps" or "network"
            // is shown as off.
            switch (location.Provider)
            {
                case "gps":
                    // Display that the app has a good GPS signal
                    tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_on);
                    break;

                case "network":
                    // Display that the app has a bad GPS signal
                    tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_bad);
                    break;

                default:
                    // Display that the app is simulated
                    tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_off);
                    break;
            }

            Positie np = new Positie();
            np.Lat = location.Latitude;
            np.Lon = location.Longitude;
            np.Cog = location.Bearing;

            if (modeChart == chartMode.mMonitor && modeCourse == courseMode.mNorth)
            {
                // In north-up monitor mode Heading is forced to 0 so the camera keeps north up.
                // COG still carries the real bearing for the marker and text.
                np.Heading = 0;
            }
            else
            {
                np.Heading = location.Bearing;
            }

            // Location speed is in metres per second. Multiplying by 3.6 gives km/h, so 5 m/s
            // shows as 18.
            np.Sog = (location.Speed * 3.6);


            // The fix is stored even while the activity is stopped. Returning to ship mode or
            // changing the map type can then redraw from it.
            lastKnownShipPos = np;
            // IsActivityActive is true between OnStart and OnStop only, so no map work is done
            // while the screen is not visible.
            if (IsActivityActive)
            {
                // In chart mode the camera is not moved by fixes. Only the marker is updated, so
                // the user's free view is kept.
                if (modeChart == chartMode.mMonitor)
                    SetNewChartLocation(np);

                SetNewShipLocation(np);
            }

        }

        /// <summary>
        /// This is called by the LocationManager when a provider is enabled
        /// </summary>
        /// <param name="provider">payload of regested provider</param>
        public void OnProviderEnabled(string provider)
        {
            if (provider == "gps")
                tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_low);
            else if (provider == "network")
                tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_medium);

            //Need to reconnect to another provider?
            SetNewLocationCriteria(Accuracy.Fine, Power.Medium);
            checkWifiConnections();
        }

        /// <summary>
        /// This is called by the LocationManager when a provider is lost
        /// </summary>
        /// <param name="provider">payload of regested lost provider</param>
        public void OnProviderDisabled(string provider)
        {

            if (provider == "gps")
                tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_medium);
            else if (provider == "network")
                tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_low);

            //Need to reconnect to another provider?
            SetNewLocationCriteria(Accuracy.Fine, Power.Medium);
            checkWifiConnections();
        }

        /// <summary>
        /// This is called by the LocationManager when the Availability of the provider changs.
        /// </summary>
        /// <param name="provider">payload of the provider changs</param>
        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
            if (provider == "gps")
            {
                if (status == Availability.Available)
                    tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_on);
                else
                    tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_low);
            }
            else if (provider == "network")
                if (status == Availability.Available)
                    tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_bad);
                else
                    tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_medium);
            checkWifiConnections();
        }

        /// <summary>
        /// Sets criteria which location provider to use in this app
        /// </summary>
        /// <param name="accuracy">configured accuracy to use</param>
        /// <param name="power">configured power specification to use</param> 
        public void SetNewLocationCriteria(Accuracy accuracy, Power power)
        {
            locationCriteria = new Criteria();
            locationCriteria.Accuracy = accuracy;
            locationCriteria.PowerRequirement = power;
            // The best provider is only checked for null. GPS is then preferred whenever it is
            // enabled, whatever provider was returned. Network is used only when the best provider
            // is exactly "network".
            locationProvider = LocMgr.GetBestProvider(locationCriteria, true);

            if (locationProvider != null)
            {
                if (LocMgr.IsProviderEnabled(LocationManager.GpsProvider))
                {
                    // Updates are requested once every 1000 ms with no minimum distance. Calling
                    // this again with the same listener replaces the earlier request rather than
                    // adding a second one.
                    LocMgr.RequestLocationUpdates(LocationManager.GpsProvider, 1000, 0, this);

                    if (LocMgr.IsProviderEnabled(LocationManager.GpsProvider))
                        tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_low);
                    else
                        tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_off);
                }
                else
                {
                    if (locationProvider == "network")
                    {
                        LocMgr.RequestLocationUpdates(LocationManager.NetworkProvider, 1000, 0, this);

                        if (LocMgr.IsProviderEnabled(LocationManager.NetworkProvider))
                            tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_medium);
                        else
                            tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_off);
                    }
                    else
                        tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_off);
                }
            }
            else
            {
                tbtnGps.SetBackgroundResource(Resource.Drawable.icon_gps_off);
                Log.Info("Test", locationProvider + " is not available. Does the device have location services enabled?");
            }
        }

        #endregion

        #region Help

        //
        // HELP DIALOG
        //
        public void ShowHelpDialog()
        {
            HelpDialogFragment helpDialogFragment = new HelpDialogFragment();
            helpDialogFragment.Show(SupportFragmentManager, "dialog");
        }


        //
        // GoTo Widget
        //
        public void ShowGoToChartDialog()
        {
            PickPlaceDialogFragment resultsDialog = new PickPlaceDialogFragment();
            resultsDialog.okPressed += new OkPressedPickChartHandler(dialogPickChart_okPressed);
            resultsDialog.Show(SupportFragmentManager, "dialog");
        }

        void dialogPickChart_okPressed(object sender, DialogPickChartArgs args)
        {
            modeChart = chartMode.mChart;
            SetModeButtonState("chart");
            Positie np = new Positie();
            if (args.Position != null)
            {
                np.Lat = args.Position.Latitude;
                np.Lon = args.Position.Longitude;
            }
            // A chosen place is shown at zoom 8 or closer. When args.Position is null, the
            // position stays at 0/0, so the default position is used.
            if (zoomLevel < 8)
            {
                zoomLevel = 8;
            }
            SetNewChartLocation(np);

        }



        #endregion

        #region MapPositioning

        /// <summary>
        /// The only accepted values are "chart" and "ship". Any other string changes nothing.
        /// </summary>
        private void SetModeButtonState(string mode)
        {
            if (mode == "chart")
            {
                ChartButton.Checked = true;
                MonitorButton.Checked = false;
                CenterButton.Checked = true;
                RotateLeftState.Visibility = ViewStates.Visible;
                RotateRightState.Visibility = ViewStates.Visible;
                modeChart = chartMode.mChart;
                // Without a map yet, SetupMapIfNeeded sets the gestures of the mode.
                if (_map != null)
                {
                    _map.UiSettings.RotateGesturesEnabled = true;
                    _map.UiSettings.ScrollGesturesEnabled = true;
                }
                compassBackground.SetImageResource(Resource.Drawable.compass_in);

            }
            else if (mode == "ship")
            {
                ChartButton.Checked = false;
                MonitorButton.Checked = true;
                CenterButton.Checked = false;
                RotateLeftState.Visibility = ViewStates.Invisible;
                RotateRightState.Visibility = ViewStates.Invisible;
                modeChart = chartMode.mMonitor;
                if (_map != null)
                {
                    _map.UiSettings.RotateGesturesEnabled = false;
                    _map.UiSettings.ScrollGesturesEnabled = false;
                }

                // Returning to ship mode always resets the zoom to 14.
                zoomLevel = 14;

                if (modeCourse == courseMode.mUp)
                {
                    compassBackground.SetImageResource(Resource.Drawable.compass_in);
                }
                else
                {
                    compassBackground.SetImageResource(Resource.Drawable.compass_out);
                }
                // Ship mode is redrawn immediately only when a fix has already arrived. Otherwise
                // the next location update moves the camera.
                if (lastKnownShipPos != null)
                {
                    SetNewChartLocation(lastKnownShipPos);
                    SetNewShipLocation(lastKnownShipPos);
                }
            }
        }

        public void SetChartPosText(Positie pos)
        {
            txtLat.Text = Converters.ToLatitudeString(pos.Lat);
            txtLon.Text = Converters.ToLongitudeString(pos.Lon);

        }

        public void SetShipText(Positie pos)
        {
            txtCog.Text = Converters.ToCogString(pos.Cog);
            txtSog.Text = Converters.ToSogString(pos.Sog);
        }


        /// <summary>
        /// Sets new chart location on de Google map
        /// </summary>
        /// <param name="pos">positon of chart in lantitude and longitude</param>
        private void SetNewChartLocation(Positie pos)
        {
            if (_map == null)
                return;

            RunOnUiThread(() =>
            {
                // Both NaN, or exactly 0/0, count as "no fix". In that case the map falls back to
                // a fixed position at zoom 6. The caller's Positie object itself is modified.
                if ((Double.IsNaN(pos.Lat) && (Double.IsNaN(pos.Lon))) || (pos.Lat == 0 && pos.Lon == 0))
                {
                    //Set your location to a default position
                    LatLng defaultPosition = new LatLng(51.128991, 5.925363);
                    zoomLevel = 6;
                    pos.Lat = defaultPosition.Latitude;
                    pos.Lon = defaultPosition.Longitude;
                }
                // A copy, later updated in place by _map_CameraChange, so pan and zoom handlers read
                // the camera's latest target from it while camera moves leave the caller's fix.
                currentChartPosition = new Positie() { Lat = pos.Lat, Lon = pos.Lon, Cog = pos.Cog, Sog = pos.Sog, Heading = pos.Heading };
                LatLng pos2 = new LatLng(pos.Lat, pos.Lon);
                CameraPosition.Builder builder = CameraPosition.InvokeBuilder();
                builder.Target(pos2);
                builder.Zoom(zoomLevel);
                checkZoomButtons();
                if (modeChart == chartMode.mMonitor)
                {
                    if (modeCourse == courseMode.mNorth)
                    {
                        builder.Bearing(0);
                        builder.Tilt(0);
                        doCompassRotation(0);
                    }
                    else if (modeCourse == courseMode.mUp)
                    {
                        builder.Bearing((float)pos.Heading);
                        // The tilt is based on the map's current zoom, not the zoomLevel being
                        // animated to. A zoom change and tilt change in one step therefore lag by
                        // one update.
                        builder.Tilt(getMaximumTilt(_map.CameraPosition.Zoom));
                        // The compass is turned opposite to the map bearing so its north keeps
                        // pointing to map north. For example, heading 90 gives a rotation of 270.
                        doCompassRotation(360 - (float)pos.Heading);
                    }
                }
                else
                {
                    // In chart mode the compass receives the heading unmirrored, unlike the
                    // monitor branch and the camera-change handler.
                    doCompassRotation((float)pos.Heading);
                    builder.Bearing((float)pos.Heading);
                    builder.Tilt(0);
                }
                CameraPosition cp = builder.Build();

                CameraUpdate cu = CameraUpdateFactory.NewCameraPosition(cp);
                _map.AnimateCamera(cu);
                SetChartPosText(pos);



            });
        }

        /// Disables the zoom buttons at the minimum and maximum zoom level
        public void checkZoomButtons()
        {
            // Only exact equality with 0 and 21 disables the buttons. A fractional zoom taken from
            // a pinch gesture never matches these values.
            if (zoomLevel == 0)
            {
                zoomOut.Alpha = 0.25f;
                zoomOut.Enabled = false;
            }
            else
            {
                zoomOut.Alpha = 1f;
                zoomOut.Enabled = true;
            }
            if (zoomLevel == 21)
            {
                zoomIn.Alpha = 0.25f;
                zoomIn.Enabled = false;
            }
            else
            {
                zoomIn.Alpha = 1f;
                zoomIn.Enabled = true;
            }
        }

        /// Returns the camera tilt to use for the given zoom level
        public static float getMaximumTilt(float zoom)
        {
            // Tilt grows with zoom in three bands. Below 10 it stays at 30. From 10 to 14 it rises
            // linearly from 30 to 45. From 14 to 15.5 it rises linearly from 45 to 67.5. Above
            // 15.5 it is 67.5. For example, zoom 12 gives (2/4)*15+30 = 37.5, and zoom 14.75 gives
            // (0.75/1.5)*22.5+45 = 56.25.
            float tilt = 30; // initial value

            if (zoom > 15.5)
            {
                tilt = 67.5f;
            }
            else if (zoom >= 14)
            {
                tilt = ((zoom - 14) / 1.5f) * (67.5f - 45) + 45;
            }
            else if (zoom >= 10)
            {
                tilt = ((zoom - 10) / 4f) * (45f - 30f) + 30f;
            }
            return tilt;
        }

        /// <summary>
        /// Sets new ship location on de Google map
        /// </summary>
        /// <param name="pos">positon of ship in lantitude and longitude</param>
        private void SetNewShipLocation(Positie pos)
        {
            if (pos == null || _map == null)
                return;

            RunOnUiThread(() =>
            {
                // Remove previous marker
                if (shipMarker != null)
                    shipMarker.Remove();

                LatLng pos2 = new LatLng(pos.Lat, pos.Lon);
                ship.SetPosition(pos2);
                if (modeChart == chartMode.mMonitor)
                {
                    if (modeCourse == courseMode.mNorth)
                    {
                        // In north-up mode the map is not rotated, so the marker itself shows the
                        // course.
                        ship.InvokeRotation((float)pos.Cog);
                    }
                    else if (modeCourse == courseMode.mUp)
                    {
                        // In course-up mode the map is already rotated to the heading, so the
                        // marker stays unrotated.
                        ship.InvokeRotation(0);
                    }
                }
                else
                {
                    // In chart mode the map can be rotated freely, so the marker rotation combines
                    // the course with the inverse of the map bearing. For example, bearing 30 with
                    // COG 90 gives 420. Marker rotation treats that the same as 60.
                    ship.InvokeRotation(360 - _map.CameraPosition.Bearing + (float)pos.Cog);
                }


                // Add new marker
                shipMarker = _map.AddMarker(ship);
                SetShipText(pos); /// Update new NMEA data on Google map data

               
            });
        }

        #endregion

        /// <summary>
        /// Start Map Fragment to initalize a Google Map
        /// </summary>
        private void InitMapFragment()
        {
            // Create map fragment
            _mapFragment = new SupportMapFragment();  

            // Create Fragment transaction in Gmap root ID
            Android.Support.V4.App.FragmentTransaction fragTx = SupportFragmentManager.BeginTransaction();
            fragTx.Add(Resource.Id.rootElement, _mapFragment);
            fragTx.Commit();
        }

        /// <summary>
        /// Sezt up Google map with ship start location
        /// </summary>
        private void SetupMapIfNeeded()
        {
            if (_map == null && _isGooglePlayServicesInstalled)
            {
                // When the map is still null, the fixed start position, the map settings and the
                // ship marker options are all deferred together.
                _map = _mapFragment.Map;
                // Ensure that the map has loaded 
                if (_map != null)
                {
                    //ONLY needed to set location to something
                    LatLng defaultPosition = new LatLng(51.128991, 5.925363);
                    // The camera is placed on a fixed position first, so the map has a valid view
                    // before any real position arrives.
                    CameraUpdate cu1 = CameraUpdateFactory.NewLatLngZoom(defaultPosition, 10);
                    _map.MoveCamera(cu1);

                    _map.MapType = GoogleMap.MapTypeNormal;
                    _map.UiSettings.ZoomControlsEnabled = false;
                    _map.UiSettings.CompassEnabled = false;

                    // The handler is attached only once, because this block runs only while _map
                    // is null.
                    _map.CameraChange += new EventHandler<GoogleMap.CameraChangeEventArgs>(_map_CameraChange);

                    if (modeChart == chartMode.mMonitor)
                    {
                        _map.UiSettings.RotateGesturesEnabled = false;
                        _map.UiSettings.ScrollGesturesEnabled = false;
                    }
                    else
                    {
                        _map.UiSettings.RotateGesturesEnabled = true;
                        _map.UiSettings.ScrollGesturesEnabled = true;
                    }

                    
                    ship.SetTitle("My Ship");
                    ship.InvokeIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.ship_marker));
                    // The marker is anchored at its centre, so it rotates about the ship position
                    // instead of about its lower edge.
                    ship.Anchor(0.5f, 0.5f);
                    ship.Visible(true); //visible
                    

                }
            }
        }

        /// <summary>
        /// Check if Google Play Services is installed on device
        /// </summary>
        /// <returns></returns>
        private bool TestIfGooglePlayServicesIsInstalled()
        {
            // Without Play Services the map is not set up.
            int queryResult = GooglePlayServicesUtil.IsGooglePlayServicesAvailable(this);
            if (queryResult == ConnectionResult.Success)
            {
                Log.Info("MobileNav", "Google Play Services is installed on this device.");
                return true;
            }

            return false;
        }
    }
}
