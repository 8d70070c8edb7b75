/*
 * Runs the main chart-navigation screen. Position reports come from the platform location manager,
 * or from the AIS service's own-ship VDO messages while that service is bound. ChartController
 * turns each report into chart tiles, which are layered on stacked ImageViews: chart and buoy
 * objects on ImgView, the route on OvlView, AIS targets on OvlAIS, and the ship as a separate
 * marker. Zooms, rotations, touches, mode switches and new positions all call SetNewLocation. It
 * runs on the UI thread, is guarded by the SetNewLocationBuzzy flag, and on a failed draw
 * schedules a one-shot timer that calls it again with retry+1. Ship state (currLat, currLon,
 * currCOG, currSOG), chart-center state (currChartLat, currChartLon, currChartHeading),
 * scalePointer, modeChart and modeCourse are the state shared by every drawing step. In-app
 * billing purchases decide which chart regions count as installed and whether the AIS buttons and
 * services are offered at all.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime;
using System.Threading;
using System.Timers;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using Teldanor.Mobile;
using Teldanor.Mobile.AIS;
using Teldanor.Mobile.Route;
using Teldanor.Mobile.Common;
using Teldanor.Mobile.Simulation;
using static Teldanor.Mobile.MobileNav.Global;
using Teldanor.MobileNav.AIS;
using Teldanor.MobileNav.Service;

using AisInfoDialog = Teldanor.MobileNav.AIS.AisInfoDialog;
using Teldanor.MobileNav.PurchaseRegionApp;

using Xamarin.InAppBilling;
using Xamarin.InAppBilling.Utilities;

using ChartDll.Mobile;
using ChartDll.Mobile.Model;
using Orientation = Android.Content.Res.Orientation;


namespace Teldanor.MobileNav
{
	/// <summary>
	/// MainLauncher is false, so another activity starts the app. NoHistory is false, so this
	/// activity stays on the back stack and an intent with ReorderToFront brings it back through
	/// OnNewIntent instead of creating a new one.
	/// </summary>
	[Activity (Label = "MobileNav",MainLauncher = false, NoHistory = false,Icon = "@drawable/icon", ConfigurationChanges = ConfigChanges.KeyboardHidden)]			
	public class MainActivity : FragmentActivity, ILocationListener, View.IOnTouchListener
	{
		/// <summary>
		/// True only between OnStart and OnStop. OnLocationChanged and MainActivity_VDOReceived
		/// drop incoming positions while it is false.
		/// </summary>
		public bool IsActivityActive = false;
		/// <summary>
		/// Shown in OnCreate only while the chart database is opened, then dismissed.
		/// </summary>
		private ProgressDialog progress;

		//Location stuffs
		double currLat = double.NaN;
		double currLon = double.NaN;
		/// <summary>
		/// Chart center and heading, written only through SetChartPosition or
		/// dialogGoToLatLon_OkPressed. CurrentChartCenter returns null while currChartLat is NaN.
		/// </summary>
		double currChartLat = double.NaN;
		double currChartLon = double.NaN;

		//AisTargets
		int DroppedFirst = 1;
		/// <summary>
		/// Defaults only. GetAisSettings overwrites host, port, range and both Allow flags from the
		/// AIS preferences before any service is started.
		/// </summary>
		public string Host = "192.168.3.254";
		public int Port = 10003;
		public int Range = 100;
		public bool AllowVDO = true;
		public bool AllowVDM = true;

		/// <summary>
		/// Created and connected in StartSetup and disconnected in OnDestroy. SetInstalledRegions
		/// and checkExpirationDates do nothing useful until its Connected flag is true.
		/// </summary>
		InAppBillingServiceConnection _serviceConnection;
		/// <summary>
		/// The billing key, kept for the store activity's own billing connection.
		/// </summary>
		internal static string testingKey;

		/// <summary>
		/// Target chart center reused by OnTouch for tap-to-center and drag panning. It is passed
		/// to SetNewLocation as posChart.
		/// </summary>
		Positie startCoor = new Positie();
		/// <summary>
		/// Forces SetNewLocation to redraw even when the ship is not moving and the call is not
		/// forced. It is set back to true whenever the position source changes (simulation off, AIS
		/// started or stopped, a mode switch), so the first report from the new source redraws the
		/// chart.
		/// </summary>
		bool firstPosition = true;
		/// <summary>
		/// Set when any owned purchase has product id "ais". TurnOnAis shows the AIS buttons and
		/// starts the AIS timer only when it is true.
		/// </summary>
		bool AisOption = false;

		/// <summary>
		/// Makes the region expiry check run at most once per activity instance, on the first
		/// location update after billing has connected.
		/// </summary>
		bool checkedForExpiration = false;
		PurchaseRegionApp.RegionManager regionManager;

		//chartstuff
		int[] imagescale = new int[] { 600, 500, 400, 300, 200, 200, 200 };
		/// <summary>
		/// BaseScale passed to the chart controller for each step. Steps 0 to 4 share base scale 0
		/// and shrink the tiles; steps 4 to 6 keep 200 px tiles and raise the base scale.
		/// </summary>
		int[] drawscale = new int[] { 0, 0, 0, 0, 0, 1, 2 };

		/// <summary>
		/// mChart lets the user pan, rotate and tap on the chart. mMonitor follows the ship and
		/// disables rotation.
		/// </summary>
		enum chartMode
		{
			mChart,
			mMonitor
		};

		/// <summary>
		/// mNorth keeps north up. mUp turns the chart so the ship's course points up. Together with
		/// modeChart it decides DisplayState.
		/// </summary>
		enum courseMode
		{
			mNorth,
			mUp,
		}

		/// <summary>
		/// Starts at step 4: 200 px tiles with base scale 0.
		/// </summary>
		int scalePointer = 4;
		chartMode modeChart = chartMode.mMonitor;
		bool ShowBuoys = true;
		bool ShowText = true;
		bool showCompass = true;
		/// <summary>
		/// Lets the no-charts dialog appear once even when the caller did not ask for it. It is set
		/// in OnCreate and on each switch into monitor mode, and cleared when the dialog is shown.
		/// </summary>
		bool firstAttemptInShipMode;

		/// <summary>
		/// Multiplier for buoy symbol bitmaps, from screen width only. TextSizeFactor also adds the
		/// user's TextSize setting and is recomputed when settings change.
		/// </summary>
		float BuoySizeFactor = 1f;
		float TextSizeFactor = 1f;

		/// <summary>
		/// Last ship course and speed. Speed is in km/h when it comes from OnLocationChanged. These
		/// values are kept when a call to SetNewLocation has no ship position.
		/// </summary>
		double currCOG = 0;
		double currSOG = 0;
		/// <summary>
		/// Heading stored with the chart center. It travels back into SetNewLocation as
		/// posChart.Cog.
		/// </summary>
		double currChartHeading = 0;

		LinearLayout infoWindow;
		LinearLayout wpInfo;
		TextView txtLat;
		TextView txtLon;
		TextView txtSog;
		TextView txtCog;
		TextView txtDateTime;
		TextView txtWP;
		TextView txtPT;
		TextView txtDistance;
		TextView txtBearing;
		TextView txtCX;
		TextView txtETA;
			
		ToggleButton ChartButton;
		ToggleButton MonitorButton;
		ToggleButton tbtnGoogleMap;
		ToggleButton tbtnOpenRoute;
		ToggleButton tbtnEditRoutePoints;
		ToggleButton tbtnDeleteRoutePoint;
		ToggleButton tbtnDeleteRoute;
		ToggleButton tbtnRoutePlan;
		ToggleButton tbtnAddRoutePoint;
		ToggleButton tbtnSaveRoute;
		ToggleButton tbtnClearRoute;
		ToggleButton zoomIn;
		ToggleButton zoomOut;
		ToggleButton tbtnGps;
		ToggleButton tbtnWifi;
		ToggleButton tbtnSimulate;
		ToggleButton tbtnAisInfo;
		ToggleButton CenterButton;
		ToggleButton tbtnMenu;
		ToggleButton tbtnBrightness;
		ToggleButton RotateLeftState;
		ToggleButton RotateRightState;

		ImageButton tbtnAIS;

		ImageView compassArrow;
		ImageView CompassBackground;

		ChartController chartController;
 
		LinearLayout linLayInstallInfo;
		/// <summary>
		/// Set true on each location update and reset to false when a provider is enabled or
		/// disabled.
		/// </summary>
		bool receivedPrevGpsSignal = false;

		/// <summary>
		/// FT312D accessory mode from the AIS preferences. It forces the AIS connection to
		/// localhost:53000 and, together with AisActive, shows the voyage data menu item.
		/// </summary>
		public bool Ft312d = false;
		/// <summary>
		/// Base storage path ending in "/", set by CheckAppPath. The charts, Db and Symbols paths
		/// are built by appending to it.
		/// </summary>
		string TeldanorFolder = "";
		public bool AisActive = false;
		/// <summary>
		/// AIS targets last read from the service for the current chart region. DrawAIS and
		/// RedrawAIS replace it only while the service is bound, and GetTargetInfo filters it on a
		/// tap.
		/// </summary>
		List<AIS_NMEA> AisList = new List<AIS_NMEA>();

		Intent gmActivity;
		LocationManager LocMgr;
		string locationProvider;
		Criteria locationCriteria;
		/// <summary>
		/// Chart rotation in degrees. The rotate buttons change it by 15 per press without
		/// wrapping. SetButtonState in monitor mode and SetNavText in north-up monitor reset it to
		/// 0, and course-up monitor sets it to the ship's COG.
		/// </summary>
		double rotation = 0;
		courseMode modeCourse = courseMode.mNorth;

		bool showShipInfo = false;
		bool showPositionInfo = false;

		int TextSize = 0;
		/// <summary>
		/// True while a SetNewLocation body is running on the UI thread. Unforced calls that arrive
		/// meanwhile are dropped, not queued. The rotate buttons and RedrawAIS also check it.
		/// </summary>
		bool SetNewLocationBuzzy = false;
		NoChartsDialogFragment noChartsDialogFragment;
		DbObjects DbObj;
		/// <summary>
		/// While its SimActive flag is set, platform location updates are removed and own-ship VDO
		/// positions are ignored.
		/// </summary>
		GPSSim GpsSimulator = new GPSSim();
		RoutePlan routePlan;

		ImageView ImgView;
		ImageView OvlView;
		ImageView OvlAIS;
		/// <summary>
		/// Bitmap and canvas for the AIS overlay. DrawAIS creates them once at the screen size of
		/// that moment and reuses them. RedrawAIS reuses the bitmap but wraps it in a new canvas
		/// each time.
		/// </summary>
		Bitmap tempAisBitmap = null;
		Canvas tempAisCanvas = null;

		/// <summary>
		/// Count of AIS targets from the last AIS draw.
		/// </summary>
		int prevListCount = 0;

		CustomAisVoyageSettingsDialog customAisVoyageSettingsDialog;
		/// <summary>
		/// Voyage data shown in the voyage dialog. GetOwnShipValues refills it from the latest
		/// own-ship VDO, and the dialog's Load and OK handlers replace it with the dialog's voyage.
		/// </summary>
		AisVoyage savedAisVoyage = null;

		AisTransponderServiceConnection aisTransponderServiceConnection;
		AisServiceConnection aisServiceConnection;

		Intent aisService;
		Intent aisTransponderService;

		/// <summary>
		/// Read before any use of the AIS service binder. StopAisService always clears this flag
		/// and the binder together.
		/// </summary>
		public bool aisServiceIsBound;
		public bool aisTransponderServiceIsBound;
		
		public AisServiceBinder aisServiceBinder;
		public AisTransponderServiceBinder aisTransponderServiceBinder;
		
		Bitmap tempRouteBitmap = null;
		Bitmap tempObjectsBitmap = null;
		Bitmap tempAISBitmap = null;
		ScaleGestureDetector _scaleDetector;
		AisVoyage tempVoyage;
		/// <summary>
		/// Number of DrawFullRoute retries after running out of memory. It is reset to 0 after a
		/// successful draw and limits the retries to five.
		/// </summary>
		int retryDrawFullRoute = 0;

		/// <summary>
		/// Re-raised from App.Current's event with this activity as the sender. It is wired once in
		/// OnCreate.
		/// </summary>
		public event EventHandler<ServiceConnectedEventArgs> LocationServiceConnected = delegate { };
		/// <summary>
		/// tm schedules DrawFullRoute retries. t schedules SetNewLocation retries; each new retry
		/// overwrites it, and t_Elapsed stops whatever timer t holds at that moment.
		/// </summary>
		System.Timers.Timer tm;
		System.Timers.Timer t;

		/// <summary>
		/// Fires every second to redraw AIS targets. It is recreated by each TurnOnAis call and
		/// disposed in OnPause, or by itself once AIS is off.
		/// </summary>
		System.Threading.Timer _aisTimer;

		/// <summary>
		/// Turns a pinch gesture into a new scalePointer on the activity. It does not redraw;
		/// OnTouch applies the change when a finger lifts (PointerUp).
		/// </summary>
		private class ScaleListener : ScaleGestureDetector.SimpleOnScaleGestureListener
		{
			/// <summary>
			/// Always the MainActivity that built the listener. It is cast back to reach
			/// scalePointer.
			/// </summary>
			readonly Activity _view;
			public bool IsScaling { get; set; }
			float scale=1f;

			public ScaleListener(Activity view)
			{
				_view = view;
			}
			
			public override bool OnScaleBegin (ScaleGestureDetector detector)
			{
				// Each pinch starts from the zoom step shown: the middle of its band below.
				scale = 0.925f - 0.15f * (_view as MainActivity).scalePointer;
				return true;
			}

			public override bool OnScale (ScaleGestureDetector detector)
			{
				// The scale factors multiply within one pinch.
				scale *=  detector.ScaleFactor;
			
				// Maps the pinch scale onto scalePointer. A smaller scale means zooming out,
				// which gives a higher index; 0.85 or more is the closest step.
				if(scale < 0.1f){	
					(_view as MainActivity).scalePointer = 6;	
				}else if(scale < 0.25f){
					(_view as MainActivity).scalePointer = 5;
				}else if(scale < 0.4f){
					(_view as MainActivity).scalePointer = 4;
				}else if(scale < 0.55f){
					(_view as MainActivity).scalePointer = 3;
				}else if(scale < 0.7f){
					(_view as MainActivity).scalePointer = 2;
				}else if(scale < 0.85f){
					(_view as MainActivity).scalePointer = 1;
				}else{
					(_view as MainActivity).scalePointer = 0;
				}

				global::Android.Util.Log.Debug("Touch", "PointerUp:Scalefactor: " + scale.ToString("00.0000000000"));

				// Returning true tells the detector to keep accumulating this gesture.
				return true;	
			}
		}

		/// <summary>
		/// The order of setup matters. Views are looked up before GetAppSettings changes their
		/// visibility and brightness icon. GetAppSettings runs before the size factors because
		/// TextSize feeds TextSizeFactor. chartController exists before StartSetup, because
		/// billing's OnConnected callback writes its InstalledRegions. CheckAppPath sets
		/// TeldanorFolder before the chart database, DbObjects and RoutePlan open their folders.
		/// </summary>
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// Window features must be requested before SetContentView, so these two calls have to
			// stay above it.
			Window.AddFlags(WindowManagerFlags.Fullscreen);
			RequestWindowFeature(WindowFeatures.NoTitle);

			// Set our view from the "main" layout resource				
			SetContentView(Resource.Layout.Main);

			// Field copy used by GetValidRegions to list every region that can be bought.
			regionManager = new PurchaseRegionApp.RegionManager();
			firstAttemptInShipMode = true;

			//Navigation Data	
			txtLat = FindViewById<TextView>(Resource.Id.txtLat);
			txtLon = FindViewById<TextView>(Resource.Id.txtLon);
			txtCog = FindViewById<TextView>(Resource.Id.txtCog);
			txtSog = FindViewById<TextView>(Resource.Id.txtSog);


			txtDateTime = FindViewById<TextView>(Resource.Id.txtDateTime);
			txtWP = FindViewById<TextView>(Resource.Id.txtWP);
			txtPT = FindViewById<TextView>(Resource.Id.txtPT);
			txtDistance = FindViewById<TextView>(Resource.Id.txtDistance);
			txtBearing = FindViewById<TextView>(Resource.Id.txtBearing);
			txtCX = FindViewById<TextView>(Resource.Id.txtCX);
			txtETA = FindViewById<TextView>(Resource.Id.txtETA);

            // Written once at creation; nothing later in this code refreshes it.
            txtDateTime.Text = System.DateTime.Now.Date.ToShortDateString();  
						
			infoWindow = FindViewById<LinearLayout>(Resource.Id.linLayInfoWindow);
			wpInfo = FindViewById<LinearLayout>(Resource.Id.linLayWpInfoWindow);
			// Hidden until a route has waypoints. SetNavText shows or hides it on every redraw.
			wpInfo.Visibility = ViewStates.Invisible;
	
			//View center center and zoom
			CenterButton = FindViewById<ToggleButton>(Resource.Id.tbtnCenter);
			zoomIn = FindViewById<ToggleButton>(Resource.Id.tbtnZoomIn);
			zoomOut = FindViewById<ToggleButton>(Resource.Id.tbtnZoomOut);

			tbtnWifi = FindViewById<ToggleButton>(Resource.Id.tbtnWifi);
			tbtnGps = FindViewById<ToggleButton>(Resource.Id.tbtnGps);

			tbtnMenu = FindViewById<ToggleButton>(Resource.Id.tbtnMenu);
			tbtnGoogleMap = FindViewById<ToggleButton>(Resource.Id.tbtnGm);
			RotateLeftState  = FindViewById<ToggleButton>(Resource.Id.tbtnRotateLeft);
			RotateRightState = FindViewById<ToggleButton>(Resource.Id.tbtnRotateRight);

			tbtnSimulate = FindViewById<ToggleButton>(Resource.Id.tbtnSimulate);
			tbtnBrightness = FindViewById<ToggleButton>(Resource.Id.tbtnBrightness);
			tbtnAisInfo = FindViewById<ToggleButton>(Resource.Id.tbtnAisInfo);
			tbtnRoutePlan = FindViewById<ToggleButton>(Resource.Id.tbtnRoutePlan);
			tbtnAddRoutePoint = FindViewById<ToggleButton>(Resource.Id.tbtnAddRoutePoint);
			tbtnSaveRoute = FindViewById<ToggleButton>(Resource.Id.tbtnSaveRoute);
			tbtnOpenRoute = FindViewById<ToggleButton>(Resource.Id.tbtnOpenRoute);
			tbtnEditRoutePoints = FindViewById<ToggleButton>(Resource.Id.tbtnEditRoutePoints);
			tbtnDeleteRoutePoint = FindViewById<ToggleButton>(Resource.Id.tbtnDeleteRoutePoint);
			tbtnDeleteRoute = FindViewById<ToggleButton>(Resource.Id.tbtnDeleteRoute);
			tbtnClearRoute = FindViewById<ToggleButton>(Resource.Id.tbtnClearRoute);
			tbtnAIS = FindViewById<ImageButton>(Resource.Id.tbtnAIS);


			//Zoom mode and follow mode
			ChartButton = FindViewById<ToggleButton>(Resource.Id.btn_chart);
			MonitorButton = FindViewById<ToggleButton>(Resource.Id.btn_monitor);
			// Matches the initial modeChart of mMonitor.
			MonitorButton.Checked = true;

			OvlView = FindViewById<ImageView>(Resource.Id.OvlView);
			// Only the route overlay receives touches. It sits above the chart and AIS layers, and
			// OnTouch checks that the view id is OvlView.
			OvlView.SetOnTouchListener(this);
			ImgView = FindViewById<ImageView>(Resource.Id.ImgView);
			OvlAIS = FindViewById<ImageView>(Resource.Id.OvlAIS);
			linLayInstallInfo = FindViewById<LinearLayout>(Resource.Id.linInstallInfo);

			//click event
			ChartButton.Click   += ChartButton_Click;
			RotateLeftState.Click	+= RotateLeftState_Click;
			tbtnBrightness.Click	+= tbtnBrightness_Click;
			RotateRightState.Click	+= RotateRightState_Click;
			tbtnRoutePlan.Click	+= tbtnRoutePlan_Click;
			tbtnAddRoutePoint.Click	+= tbtnAddRoutePoint_Click;
			MonitorButton.Click += MonitorButton_Click;
			tbtnSaveRoute.Click	+= tbtnSaveRoute_Click;
			tbtnOpenRoute.Click	+= tbtnOpenRoute_Click;
			tbtnEditRoutePoints.Click	+= tbtnEditRoutePoints_Click;
			tbtnDeleteRoutePoint.Click	+= tbtnDeleteRoutePoint_Click;
			tbtnDeleteRoute.Click	+= tbtnDeleteRoute_Click;
			tbtnClearRoute.Click	+= tbtnClearRoute_Click;
			tbtnAIS.Click	+= tbtnAIS_Click;
			tbtnAisInfo.Click += tbtnAisInfo_Click;

			compassArrow = FindViewById<ImageView>(Resource.Id.compassArrow);
			compassArrow.Click += compassArrow_Click;
			CompassBackground = FindViewById<ImageView>(Resource.Id.CompassBackground);

			CenterButton.Click  += center_Click;
			zoomIn.Click  += zoomIn_Click;
			zoomOut.Click  += zoomOut_Click;
			tbtnWifi.Click += tbtnWifi_Click;
			tbtnGps.Click += tbtnGps_Click;

			tbtnMenu.Click += tbtnMenu_Click;
			tbtnGoogleMap.Click += tbtnGoogleMap_Click;
			tbtnSimulate.Click += tbtnSimulate_Click;
			tempRouteBitmap = null;
			tempObjectsBitmap = null;
			tempAisBitmap = null;
			// Must run before the size factors below and after the views above, since it reads
			// TextSize and changes the layout's visibility and brightness icon.
			GetAppSettings();

			tbtnSimulate.Visibility = ViewStates.Invisible;

			LocMgr = GetSystemService(Context.LocationService) as LocationManager;

			chartController = new ChartController();
			chartController.ScreenInformation = new ChartDll.Mobile.Model.ScreenInformation();
			// Before the first layout pass the subtracted layout heights may still be zero.
			// SetNewLocation reads the metrics again on every call, so the first draw uses the
			// real chart height.
			var metrics = ChartMetrics();
			chartController.ScreenInformation.Width = metrics.X;
			chartController.ScreenInformation.Height = metrics.Y;	
		
			// The tile size follows the current zoom step. Step 4 gives 200 by 200.
			chartController.ImageWidth = imagescale[scalePointer];
			chartController.ImageHeight = imagescale[scalePointer];
			BuoySizeFactor = SetBuoySizeFactorOnScreenWidth();
			TextSizeFactor = SetTextSizeFactorOnScreenWidth();
			checkWifiConnections();
			CheckAppPath();
			// Starts billing asynchronously. Installed regions and the AIS option are known only
			// after the connection reports OnConnected.
			StartSetup();
		
			string title = Resources.GetString(Resource.String.alertDialogTitle);
			string message = Resources.GetString(Resource.String.alertDialogMessage);
			progress = ShowProgress (title, message);

			// Guards only against null. The chart XML folder and the database path are both built
			// under this base.
			string path = TeldanorFolder ?? "";

			chartController.XMLFolder = path + "charts/";
			chartController.OpenDb(path);

			// Both region-loading handlers have empty bodies.
			chartController.OnStartLoadingNewRegion += new StartLoadingNewRegion(chartController_OnStartLoadingNewRegion);
			chartController.OnEndLoadingNewRegion += new EndLoadingNewRegion(chartController_OnEndLoadingNewRegion);

			// Dismissed right after OpenDb returns, so the dialog covers only the database open.
			progress.Dismiss();
			string folder = TeldanorFolder + "Db/";
			// Map objects and saved routes share the "Db/" folder.
			DbObj = new DbObjects(folder);
			routePlan = new RoutePlan(folder, this);
			// RoutePlan reports removal, opening and waypoint advance through these events. Each
			// handler clears or redraws the route overlay.
			routePlan.RouteRemove += new RouteRemoveHandler(routePlan_RouteRemove);
			routePlan.RouteOpen +=new RouteOpenHandler(routePlan_RouteOpen);
			routePlan.RouteOnSelectNextWp +=new RouteOnSelectNextWpHandler(routePlan_RouteOnSelectNextWp);
			
			// OnTouch feeds every touch event to this detector before its own handling.
			_scaleDetector = new ScaleGestureDetector(this, new ScaleListener(this));
			App.Current.LocationServiceConnected += (sender, e) => LocationServiceConnected(this, e);
			// Applies the starting monitor mode: rotation off, compass image chosen by course
			// mode.
			SetButtonState();
		}
		


		/// <summary>
		/// Joins the key parts with Security.Unify, keeps the result in testingKey, and opens the
		/// billing connection. All store work waits for OnConnected: it attaches error handlers
		/// that only log to the console, then reads the owned purchases through
		/// SetInstalledRegions.
		/// </summary>
		public void StartSetup()
		{           
			// Unify combines the part strings following the index array. The key it returns goes
			// both to this connection and to the static field used by the store activity.
			testingKey = Xamarin.InAppBilling.Utilities.Security.Unify(
				new string[] {
					"YOUR_GOOGLE_PLAY_LICENSE_KEY_PART_1",
					"YOUR_GOOGLE_PLAY_LICENSE_KEY_PART_2",
					"YOUR_GOOGLE_PLAY_LICENSE_KEY_PART_3",
					"YOUR_GOOGLE_PLAY_LICENSE_KEY_PART_4"},
				new int[] {0, 1, 2, 3});


			_serviceConnection = new InAppBillingServiceConnection (this, testingKey);
			_serviceConnection.OnConnected += () => {
				_serviceConnection.BillingHandler.OnGetProductsError += (responseCode, ownedItems) => {
					System.Console.WriteLine("Error getting products");
				};

				_serviceConnection.BillingHandler.OnInvalidOwnedItemsBundleReturned += (ownedItems) => {
					System.Console.WriteLine("Invalid owned items bundle returned");
				};
				
				_serviceConnection.BillingHandler.OnProductPurchasedError += (responseCode, sku) => {
					System.Console.WriteLine("Error purchasing item {0}", sku);
				};
				
				_serviceConnection.BillingHandler.OnPurchaseConsumedError += (responseCode, token) => {
					System.Console.WriteLine("Error consuming previous purchase");
				};
				
				_serviceConnection.BillingHandler.InAppBillingProcesingError += (message) => {
					System.Console.WriteLine("In app billing processing error {0}", message);
				};

				// First point where purchases can be read. Calls to SetInstalledRegions before
				// this, such as the first OnResume, find the connection not yet connected and do
				// nothing.
				SetInstalledRegions();
			};

			_serviceConnection.Connect ();
		}

		/// <summary>
		/// Splits the owned purchases. Product id "ais" turns on the AIS option; every other id is
		/// a candidate region, kept only when regionManager knows it. Example: purchases "ais" and
		/// a known region id give AisOption true and one installed region. With no purchases at
		/// all, installed regions, the install hint and the AIS state keep their previous values.
		/// </summary>
		public void SetInstalledRegions()
		{
			if (_serviceConnection.Connected == true)
			{
				//Get all the previous in app purchases
				var purchases = _serviceConnection.BillingHandler.GetPurchases (Xamarin.InAppBilling.ItemType.Product);
				List<String> purchasesStrings = new List<string>();
				var purchasesToConsume = new List<Xamarin.InAppBilling.Purchase>();

				if (purchases.Count () > 0){
					foreach (var purchase in purchases) {
						if (purchase.ProductId == "ais") {
							AisOption = true;
						} else {
							purchasesStrings.Add(purchase.ProductId);
							purchasesToConsume.Add(purchase);
						}
					}
					chartController.InstalledRegions = GetValidRegions(purchasesStrings);

					// The install hint panel is shown exactly when no valid region is installed.
					if (chartController.InstalledRegions.Count() == 0) {
						linLayInstallInfo.Visibility = ViewStates.Visible;
					} else {
						linLayInstallInfo.Visibility = ViewStates.Gone;
					}
					// Runs on every call, including each OnResume once connected, so the AIS timer
					// is recreated each time.
					TurnOnAis();
				}
			}
		}

		/// <summary>
		/// Returns each purchased id that equals a ProductId from regionManager, in purchase order.
		/// An id is added once for every matching region, and ids with no match are dropped.
		/// Example: purchases [A, Z] with known regions [A, B] give [A].
		/// </summary>
		public List<String> GetValidRegions(List<String> purchasesStrings)
		{
			var regions = regionManager.GetAllRegions();
			List<String> RegionList = new List<string>();
			
			foreach (var purchaseString in purchasesStrings)
			{
				foreach (var region in regions)
				{
					if (purchaseString == region.ProductId)
					{
						RegionList.Add(purchaseString);
					}
				}
			}
			return RegionList;
		}

		/// <summary>
		/// Treats each non-AIS purchase as valid for one year from its purchase time. Expired ones
		/// are consumed through billing, so they stop being owned, and a toast names them. The rest
		/// become the installed regions. Example: a purchase made 400 days before dateToday is
		/// consumed; one made 200 days before is kept. Any exception ends the method silently; if
		/// it happens before the list is assigned, InstalledRegions keeps its old value.
		/// </summary>
		private void checkExpirationDates(DateTime dateToday)
		{
			try{
			var regionManager = new PurchaseRegionApp.RegionManager();
			var purchases = _serviceConnection.BillingHandler.GetPurchases (Xamarin.InAppBilling.ItemType.Product);
			if (purchases != null){
				List<String> purchasesStrings1 = new List<string>();
				foreach (var purchase in purchases){
							if (purchase.ProductId != "ais"){
						// PurchaseTime counts milliseconds since the Unix epoch. dateToday is
						// built the same way in OnLocationChanged, so both values are comparable.
						DateTime purchaseTime = new System.DateTime(1970, 1, 1);
						purchaseTime = purchaseTime.AddMilliseconds(purchase.PurchaseTime);
						
						purchaseTime =  purchaseTime.AddYears(1);
						if (purchaseTime < dateToday){
							Toast.MakeText(this, "Region expired: " + purchase.ProductId, ToastLength.Short).Show();
							_serviceConnection.BillingHandler.ConsumePurchase(purchase);
						}else {purchasesStrings1.Add(purchase.ProductId);}
					}
				}				
				chartController.InstalledRegions = GetValidRegions(purchasesStrings1);

				if (chartController.InstalledRegions.Count() == 0) {
					linLayInstallInfo.Visibility = ViewStates.Visible;
				} else {
					linLayInstallInfo.Visibility = ViewStates.Gone;
				}
			}

			}catch(Exception e){}
		}
		#region setButtonState 
		/// <summary>
		/// Applies modeChart to the controls. Chart mode moves to the stored chart center, or opens
		/// the place picker when there is none yet. It enables the rotate buttons and clears the
		/// rotation left over from a north-up monitor chart (BackToNormal). Monitor mode unchecks
		/// the chart-side toggles, greys out rotation, sets rotation to 0 and picks the compass
		/// face from the course mode.
		/// </summary>
		private void SetButtonState()
		{
			if (modeChart == chartMode.mChart)
			{
				Positie pos = CurrentChartCenter();
				if (pos != null) { SetChartPosition(pos); } 
				else {ShowGoToChartDialog();}
				RotateLeftState.Alpha = 1f;
				RotateLeftState.Enabled = true;
				RotateRightState.Alpha = 1f;
				RotateRightState.Enabled = true;
				// The South compass face is used in chart mode and in course-up monitor mode; only
				// north-up monitor mode uses the North face.
				CompassBackground.SetImageResource(Resource.Drawable.CompassBackgroundSouth);
				MonitorButton.Checked = false;
				if (chartController.LastChartBook != null && chartController.LastChartBook.ChartDisplayState == ChartDisplayState.BackToNormal) {
					this.rotation = 0;}
			}else if (modeChart == chartMode.mMonitor){
				ChartButton.Checked = false;
				CenterButton.Checked = false;
				tbtnAisInfo.Checked = false;
			
				RotateLeftState.Alpha = 0.25f;
				RotateLeftState.Enabled = false;
				RotateRightState.Alpha = 0.25f;
				RotateRightState.Enabled = false;					
				rotation = 0;
				if (modeCourse == courseMode.mUp){
					CompassBackground.SetImageResource(Resource.Drawable.CompassBackgroundSouth);	
				}else{
					CompassBackground.SetImageResource(Resource.Drawable.CompassBackgroundNorth);
				}
			}	
		}
		#endregion
		#region AisInfo Click
		/// <summary>
		/// Checking AIS info switches to chart mode and turns off the add and edit tools. OnTouch
		/// tests add, then edit, then AIS info, so only with the first two off does a tap reach the
		/// AIS lookup. Unchecking does nothing.
		/// </summary>
		void tbtnAisInfo_Click (object sender, EventArgs e)
		{
			if (tbtnAisInfo.Checked) {
				ChartButton.Checked = true;
				CenterButton.Checked = false;
				MonitorButton.Checked = false;
			
				tbtnAddRoutePoint.Checked = false;
				tbtnEditRoutePoints.Checked = false;
				modeChart = chartMode.mChart;
				SetButtonState();
			}
		}
		#endregion
		#region RoutePlan
		void tbtnRoutePlan_Click (object sender, EventArgs e)
		{
			if (tbtnRoutePlan.Checked) {
				infoWindow.Visibility = ViewStates.Visible;
				// Re-applies the current mode to the buttons; the mode itself does not change.
				SetButtonState();
			}else 
			{
				infoWindow.Visibility = ViewStates.Gone;
				// Closing the planner also clears the add and edit tools, so taps stop creating or
				// selecting waypoints.
				tbtnAddRoutePoint.Checked = false;
				tbtnEditRoutePoints.Checked = false;
			}
		}
		void tbtnSaveRoute_Click (object sender, EventArgs e)
		{
			routePlan.SaveRoute(this);
		}
		/// <summary>
		/// Add, edit and tap-to-center are kept exclusive, because OnTouch reacts to the first
		/// checked one in the order add, edit, then AIS info, with centering only on finger up.
		/// </summary>
		void tbtnAddRoutePoint_Click (object sender, EventArgs e)
		{
			tbtnAddRoutePoint.Checked = true;
			CenterButton.Checked = false;
			tbtnEditRoutePoints.Checked = false;			
		}
		void tbtnDeleteRoutePoint_Click (object sender, EventArgs e)
		{
			
			// After removing the last point the route is redrawn while a selected waypoint
			// remains; otherwise the overlay is cleared and the waypoint panel hidden.
			if (routePlan.RemoveLastRoutePoint()){				
				if (routePlan.SelectedWayPoint != null) {
					DrawFullRoute ();
				}else {
					ClearRoute();
				}			
			}
		}
		void tbtnEditRoutePoints_Click (object sender, EventArgs e)
		{
			tbtnEditRoutePoints.Checked = true;
			tbtnAddRoutePoint.Checked = false;
			CenterButton.Checked = false;
		}
		void tbtnClearRoute_Click (object sender, EventArgs e)
		{
			routePlan.ClearRoute(this);
		}
		void tbtnOpenRoute_Click (object sender, EventArgs e)
		{
			routePlan.OpenRoute(this);
		}
		void tbtnDeleteRoute_Click(object sender, EventArgs e)
		{
			routePlan.DeleteRoute(this);
		}
		#endregion

		#region GPS Simulation code here
		/// <summary>
		/// While simulating, platform location updates are removed, and MainActivity_VDOReceived
		/// ignores own-ship VDO too. Turning simulation off sets firstPosition so the next real
		/// position redraws the chart, then asks for location updates again.
		/// </summary>
		void tbtnSimulate_Click (object sender, EventArgs e)
		{
			if (tbtnSimulate.Checked) 
			{
				GpsSimulator.SimActive = true;
				// Stop GPS!!
				LocMgr.RemoveUpdates(this);

				GpsSimulator.StartSim();
				
			} else 
			{
				GpsSimulator.StopSim();
				GpsSimulator.SimActive = false;
				firstPosition = true;
				SetNewLocationCriteria(Accuracy.Fine, Power.Medium);
			}
		}
		
		void gpsSim_PosChanged (object sender, EventArgs e)
		{
				
		}
		#endregion
		
		#region Compass Click
		/// <summary>
		/// Works only in monitor mode. It flips between north-up and course-up and forces a redraw
		/// from the current ship and chart positions. Taps in chart mode are ignored.
		/// </summary>
		void compassArrow_Click (object sender, EventArgs e)
		{
			//tbtnCompass modes
			if (modeChart == chartMode.mMonitor){
				Positie currentPosShip = CurrentPosition();
				if (modeCourse == courseMode.mNorth){
						modeCourse = courseMode.mUp;
						//change the rotate button pic
						CompassBackground.SetImageResource(Resource.Drawable.CompassBackgroundSouth);
						SetNewLocation(currentPosShip,CurrentChartCenter(),true,false,true);
				}else{
						modeCourse = courseMode.mNorth;
						//change the rotate button pic
						CompassBackground.SetImageResource(Resource.Drawable.CompassBackgroundNorth);
						SetNewLocation(currentPosShip,CurrentChartCenter(),true,false,true);
				}
			}
		}
		#endregion
		#region Rotate Button Click
		void RotateRightState_Click (object sender, EventArgs e)
		{
			if (modeChart == chartMode.mChart){
			Positie currentPosship = CurrentPosition();
			// Each press turns the chart 15 degrees with no wrap, so two presses give -30. While a
			// redraw is running only the value changes, and the next redraw uses the sum.
			this.rotation -= 15;
				if (SetNewLocationBuzzy == false){

					SetNewLocation(currentPosship,CurrentChartCenter(),true,false,true);}
			}
		}
		void RotateLeftState_Click (object sender, EventArgs e)
		{
			if (modeChart == chartMode.mChart){
				Positie currentPosship = CurrentPosition();
				// Counterpart of RotateRightState_Click: plus 15 degrees per press, same skip
				// while busy.
				this.rotation += 15;
			if (SetNewLocationBuzzy == false){
					SetNewLocation(currentPosship,CurrentChartCenter(),true,false,true);
				}
			}
		}
		void tbtnBrightness_Click (object sender, EventArgs e)
		{
			// Opens the same settings dialog as the menu's settings item; dialog_OkPressed applies
			// the result.
			var dialog = new CustomSettingsDialogFragment("local");

			dialog.OkPressed += (dialog_OkPressed);
			dialog.Show(SupportFragmentManager, "settingsDialog");
		}

		/// <summary>
		/// Reads the saved settings again and recomputes TextSizeFactor, which depends on the
		/// TextSize setting. BuoySizeFactor depends only on screen width and is left as is. A
		/// forced redraw then applies the new symbol and text settings.
		/// </summary>
		private void dialog_OkPressed (object sender, DialogAppSettingsArgs args)
		{
			GetAppSettings();
			//recalc for textsize
			TextSizeFactor = SetTextSizeFactorOnScreenWidth();
			
			//redraw screen with new settings
			Positie currentPosShip = CurrentPosition();
			SetNewLocation(currentPosShip,CurrentChartCenter(),true,false,true);
			
		}
		#endregion

		#region GoogleMap
		/// <summary>
		/// Opens the map activity, brought to front if it already exists, with the current view
		/// state as extras. In chart mode with a chart center the map starts at that center and
		/// heading; otherwise at the ship, whose coordinates are still NaN before the first
		/// position.
		/// </summary>
		void tbtnGoogleMap_Click (object sender, EventArgs e)
		{
			gmActivity = new Intent(this, typeof(gm))
				.SetFlags(ActivityFlags.ReorderToFront);
			
			//check if monitor or chart to get right location
			var startCoor = CurrentChartCenter();
			if (this.modeChart == chartMode.mChart && startCoor != null){
				//pass lat lon of chart
				gmActivity.PutExtra("lat", startCoor.Lat );
				gmActivity.PutExtra("lon", startCoor.Lon );
				gmActivity.PutExtra("chartHeading",this.rotation);
			}else{
				//pass lat lon of ship
				gmActivity.PutExtra("lat", currLat );
				gmActivity.PutExtra("lon", currLon );
			}
			// Zoom step to map zoom: 19 - (int)(scalePointer * 1.3). Step 0 gives 19, step 4 gives
			// 19 - 5 = 14, step 6 gives 19 - 7 = 12.
			gmActivity.PutExtra("zoomLevel", 19 - (int)(scalePointer*1.3) );
			gmActivity.PutExtra("cog", currCOG );
			gmActivity.PutExtra("sog",currSOG);
			// compassArrow.Rotation is the negated chart rotation or COG that SetNavText last set.
			gmActivity.PutExtra("chartRotation", (double)compassArrow.Rotation);
			gmActivity.PutExtra("modechart", (int) modeChart);
			gmActivity.PutExtra("modecourse", (int)modeCourse);
			StartActivity(gmActivity);
			// The button only launches; it is unchecked at once so it never stays on.
			tbtnGoogleMap.Checked = false;
		}

		/// <summary>
		/// Builds a new popup on every press. The voyage data item is shown only when AIS is active
		/// and the FT312D accessory is selected.
		/// </summary>
		void tbtnMenu_Click (object sender, EventArgs e)
		{
			var popup = new PopupMenu(this, tbtnMenu);
			popup.MenuInflater.Inflate(Resource.Menu.popupmenu, popup.Menu);
			if (this.AisActive && this.Ft312d) {
				popup.Menu.FindItem(Resource.Id.popupVoyageData).SetVisible(true);
			} else {
				popup.Menu.FindItem(Resource.Id.popupVoyageData).SetVisible(false);
			}
			popup.MenuItemClick += (s1, arg1) => {
				switch (arg1.Item.ItemId) 
				{
				case Resource.Id.popupAppSettings:
					var dialog = new CustomSettingsDialogFragment("local");

					dialog.OkPressed += (dialog_OkPressed);
					dialog.Show(SupportFragmentManager, "settingsDialog");
					break;
				case Resource.Id.popupRegions:
					Intent intent = new Intent(this, typeof(PurchaseRegionApp.PurchaseStore))
						.SetFlags(ActivityFlags.ReorderToFront);
					StartActivity(intent);
						break;
					
				case Resource.Id.popupGoTo:
					ShowGoToChartDialog();
					break;
				case Resource.Id.popupVoyageData:
					// A new dialog each time. The field keeps it so MainActivity_EndService can
					// refresh it after a transponder read.
					customAisVoyageSettingsDialog =  new CustomAisVoyageSettingsDialog();
					if (savedAisVoyage == null) {
						savedAisVoyage = new AisVoyage();
					}
					// Overwrites savedAisVoyage with the latest own-ship VDO whenever one exists,
					// so the dialog opens on the transponder's values rather than earlier edits.
					GetOwnShipValues();
					customAisVoyageSettingsDialog.aisVoyage = savedAisVoyage;
					customAisVoyageSettingsDialog.OkAisVoyageSettingsPressed += (customAisVoyageSettingsDialog_OkAisVoyageSettingsPressed);
					customAisVoyageSettingsDialog.LoadAisVoyageSettingsPressed += (customAisVoyageSettingsDialog_LoadAisVoyageSettingsPressed);
					customAisVoyageSettingsDialog.Show(SupportFragmentManager, "aisVoyageSettingsDialog");
					break;
				case Resource.Id.popupHelp:
					ShowHelpDialog();
					break;
				}
			};
			popup.Show();
		}

		/// <summary>
		/// Copies every field of the latest own-ship VDO into savedAisVoyage. Numeric codes are
		/// cast straight to the AIS enum types, and the ETA text goes through etaStringToEta. It
		/// also runs on every VDO message, so the saved voyage tracks the transponder.
		/// </summary>
		void GetOwnShipValues()
		{
			// Before the first own-ship VDO there is nothing to copy.
			if (aisServiceIsBound && aisServiceBinder.GetAisService().AisVDOData() != null) {
				if (savedAisVoyage == null ){
					savedAisVoyage = new AisVoyage();
				} 
				savedAisVoyage.AirDraught = aisServiceBinder.GetAisService().AisVDOData().Height;
				savedAisVoyage.CallSign = aisServiceBinder.GetAisService().AisVDOData().CallSign;
				savedAisVoyage.Crew = aisServiceBinder.GetAisService().AisVDOData().CrewMembersOnBoard;
				savedAisVoyage.Destination = aisServiceBinder.GetAisService().AisVDOData().Destination;
				savedAisVoyage.Draught = aisServiceBinder.GetAisService().AisVDOData().Depth;
				savedAisVoyage.ETA = etaStringToEta(aisServiceBinder.GetAisService().AisVDOData().Eta);
				savedAisVoyage.HazardousCargo = (Teldanor.AIS.Types.HazardousCargo)aisServiceBinder.GetAisService().AisVDOData().DangerousCargo ;
				savedAisVoyage.Length = aisServiceBinder.GetAisService().AisVDOData().Lenght;
				savedAisVoyage.Loaded = (Teldanor.AIS.Types.LoadStatus)aisServiceBinder.GetAisService().AisVDOData().Loaded ;
				// Convert.ToInt32 throws on text that is not a number, which would end this copy
				// part-way.
				savedAisVoyage.MMSI = Convert.ToInt32(aisServiceBinder.GetAisService().AisVDOData().UserId);
				savedAisVoyage.NavStat = (Teldanor.AIS.Types.NavigationalStatus)aisServiceBinder.GetAisService().AisVDOData().NavigationalStatus ;
				savedAisVoyage.Passengers = aisServiceBinder.GetAisService().AisVDOData().PassengersOnBoard ;
				savedAisVoyage.PersonsOnBoard = aisServiceBinder.GetAisService().AisVDOData().Persons;
				savedAisVoyage.ShipName = aisServiceBinder.GetAisService().AisVDOData().Name;
				savedAisVoyage.ShipTypeEri = aisServiceBinder.GetAisService().AisVDOData().TypeOfShipInland;
				savedAisVoyage.ShipTypeImo = aisServiceBinder.GetAisService().AisVDOData().TypeOfShipImo;
				savedAisVoyage.SupportingPersonnel = aisServiceBinder.GetAisService().AisVDOData().ShipBoardPersonnelOnBoard;
				savedAisVoyage.StatusBlueSign = (Teldanor.AIS.Types.BlueSign)aisServiceBinder.GetAisService().AisVDOData().BlueSign;
			}
		}
		/// <summary>
		/// Reads ETA text of the form month/day hour:minute. The part before the first space is
		/// split on '/' into month then day; the part after it is split on ':' into hour then
		/// minute. Null or empty text gives null. Text with no space or separator throws
		/// IndexOutOfRangeException, and non-numeric parts throw FormatException.
		/// </summary>
		public Teldanor.AIS.Types.ETA etaStringToEta(string etaStr)
		{
			Teldanor.AIS.Types.ETA eta;
			if (!String.IsNullOrEmpty(etaStr)) 
			{
				var parts = etaStr.Split(' ');
				var datePart = parts[0].Split('/');
				var timePart = parts[1].Split(':');
				
				short month = 0;
				short day = 0;
				
				month = Convert.ToInt16(datePart[0]);
				day = Convert.ToInt16(datePart[1]);
				
				short hour = Convert.ToInt16(timePart[0]);
				short minute = Convert.ToInt16(timePart[1]);
				
				// The ETA constructor takes day before month, the reverse of the text order.
				eta = new Teldanor.AIS.Types.ETA(day, month, hour, minute);				
			}
			else {
				eta = null;
			}
			return eta;
		}

		/// <summary>
		/// Sets Update before reading so the service's EndService callback refills this dialog
		/// instead of showing the sent/failed toast. The replies are read into the same object the
		/// dialog now shows.
		/// </summary>
		void customAisVoyageSettingsDialog_LoadAisVoyageSettingsPressed (object sender, DialogAisVoyageArgs args)
		{
			savedAisVoyage = args.aisVoyage;
			// The dialog is refilled from the voyage the replies are read into.
			customAisVoyageSettingsDialog.aisVoyage = savedAisVoyage;
			aisTransponderServiceBinder.GetAisTransponderService().AisVoyageData = savedAisVoyage;
			aisTransponderServiceBinder.GetAisTransponderService().Update =  true;
			aisTransponderServiceBinder.GetAisTransponderService().ReadFromTransponder();
		}

		/// <summary>
		/// Writes the edited voyage to the transponder. Update stays false, so EndService reports
		/// the result as a toast.
		/// </summary>
		void customAisVoyageSettingsDialog_OkAisVoyageSettingsPressed (object sender, DialogAisVoyageArgs args)
		{
			savedAisVoyage = args.aisVoyage;
			aisTransponderServiceBinder.GetAisTransponderService().AisVoyageData = savedAisVoyage;
			aisTransponderServiceBinder.GetAisTransponderService().WriteToTransponder();
		}

		public void ShowHelpDialog()
		{
			var helpDialog = new HelpDialogFragment();
			helpDialog.Show(SupportFragmentManager, "dialog");
		}

		void tbtnWifi_Click (object sender, EventArgs e)
		{
			// Both status buttons only open the system settings pages; their icons are set by
			// checkWifiConnections and the location callbacks.
			Intent intent = new Intent(Android.Provider.Settings.ActionWifiSettings);
			StartActivity(intent);
		}

		void tbtnGps_Click (object sender, EventArgs e)
		{
			Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
			StartActivity(intent);
		}
		#endregion

		#region Click center chart to center on position
		/// <summary>
		/// Checking center switches to chart mode with the other tap tools off. The next finger-up
		/// on the chart then centers on the touched point instead of panning.
		/// </summary>
		void center_Click (object sender, EventArgs e)
		{
			if (CenterButton.Checked) {
				ChartButton.Checked = true;
				MonitorButton.Checked = false;
				tbtnAisInfo.Checked = false;
			
				tbtnAddRoutePoint.Checked = false;
				tbtnEditRoutePoints.Checked = false;
				modeChart = chartMode.mChart;
				SetButtonState();
				CompassBackground.SetImageResource(Resource.Drawable.CompassBackgroundSouth);
			}
		}
		#endregion
		#region Click chart mode
		/// <summary>
		/// Unchecking Chart returns to monitor mode and sets firstPosition, so the next position
		/// redraws around the ship even when it is not moving.
		/// </summary>
		void ChartButton_Click(object sender, EventArgs e)
		{
			if (ChartButton.Checked == false) {
				firstPosition = true;
				MonitorButton.Checked = true;
				modeChart = chartMode.mMonitor;
			}else{
				modeChart = chartMode.mChart;
			}
			SetButtonState();
		}
		#endregion
		#region Click monitor mode
		/// <summary>
		/// Unchecking Monitor enters chart mode. Checking it enters monitor mode and also flips the
		/// course mode each time, so repeated entries alternate between north-up and course-up.
		/// Example: from chart mode in north-up, checking Monitor gives course-up with the South
		/// face.
		/// </summary>
		void MonitorButton_Click(object sender, EventArgs e)
		{
				if (MonitorButton.Checked == false){
					ChartButton.Checked = true;
					modeChart = chartMode.mChart;
					CompassBackground.SetImageResource(Resource.Drawable.CompassBackgroundSouth);
				}else{
				firstPosition = true;
				modeChart = chartMode.mMonitor;

				firstAttemptInShipMode = true;

				if (modeCourse == courseMode.mNorth) {
					modeCourse = courseMode.mUp;
					CompassBackground.SetImageResource(Resource.Drawable.CompassBackgroundSouth);
				}else{
					modeCourse = courseMode.mNorth;
					CompassBackground.SetImageResource(Resource.Drawable.CompassBackgroundNorth);
				}
			}
		SetButtonState();

		}
		#endregion
		#region Click zoom buttons
		void zoomOut_Click (object sender, EventArgs e)
		{
			// Zooming out raises the index up to 6. Example: from 4 to 5 keeps 200 px tiles and
			// raises the base scale from 0 to 1, then the chart is redrawn at once.
			if (scalePointer < imagescale.Length-1) {
				scalePointer++;
				Positie currentPosShip = CurrentPosition();
                SetNewLocation(currentPosShip, CurrentChartCenter(), true, false, true);
			}
		}
		void zoomIn_Click (object sender, EventArgs e)
		{
			// Zooming in lowers the index down to 0. Example: from 4 to 3 grows the tiles from 200
			// to 300 px.
			if (scalePointer >0) {
				scalePointer--;
				Positie currentPosShip = CurrentPosition();
                SetNewLocation(currentPosShip, CurrentChartCenter(), true, false, true);

			}	
		}
		#endregion
		#region Region Events
		void chartController_OnEndLoadingNewRegion ()
		{
		}

		void chartController_OnStartLoadingNewRegion (string RegionName)
		{

		}
		#endregion
		#region start and dispose Activities
		
		/// <summary>
		/// Activity.Intent keeps the launching intent unless it is replaced, so it is set here
		/// before ReopenedActivitySetup reads the new extras.
		/// </summary>
		protected override void OnNewIntent (Intent intent)
		{
			this.Intent = intent;
			ReopenedActivitySetup();
		}
		/// <summary>
		/// SetInstalledRegions does nothing before billing connects. Platform location is requested
		/// only while the AIS service is not bound, since VDO messages supply the position then. A
		/// forced redraw is made only when AIS is off; with AIS on, the next VDO redraws. If
		/// neither ship nor chart position exists yet, SetNewLocation returns at once.
		/// </summary>
		protected override void OnResume ()
		{
			base.OnResume ();
			SetInstalledRegions();
			GetAppSettings ();
			// While the AIS service is bound its VDO gives the position.
			if (!aisServiceIsBound) {
				SetNewLocationCriteria(Accuracy.Fine, Power.Medium);
			}

			if (!this.AisActive) {	
				Positie currentPosShip = CurrentPosition();
				SetNewLocation(currentPosShip, CurrentChartCenter(),true, true, true);
			}
		}
		
		/// <summary>
		/// Applies the state sent back by the map activity and stores the new chart center. It does
		/// not redraw itself; the platform calls OnResume after OnNewIntent, and that redraws when
		/// AIS is off.
		/// </summary>
		public void ReopenedActivitySetup(){
			
			// The map's navigator button brings no extras: the navigator then stays as it was.
			if (!this.Intent.HasExtra("modechart")) {
				return;
			}
			Positie pos = new Positie();
			// These values come from the extras written by the map's tbtnGoogleMap_Click, which
			// turns its map zoom back into a zoom step for scalePointer.
			this.modeChart = (MainActivity.chartMode)this.Intent.GetIntExtra("modechart",1);
			this.modeCourse = (MainActivity.courseMode)this.Intent.GetIntExtra("modecourse",1);
			double lat = this.Intent.GetDoubleExtra("lat",0);
			double lon = this.Intent.GetDoubleExtra("lon",0);
			double rotation = this.Intent.GetDoubleExtra("chartRotation",0);
			// Used as an index into imagescale and drawscale, so the extra must be within 0 to 6.
			this.scalePointer = this.Intent.GetIntExtra("zoomLevel",0);
			
			pos.Lat = lat;
			pos.Lon = lon;
			// The raw rotation extra becomes the stored chart heading through SetChartPosition
			// below.
			pos.Cog = rotation;
			// Runs before rotation is set, because in chart mode SetButtonState can reset rotation
			// to 0. Setting it afterwards keeps the map's value. Example: an extra of 90 gives
			// rotation 270; 0 or 360 gives 0.
			SetButtonState();
			// The map's compass rotation is 360 minus its bearing; that bearing is the chart rotation.
			this.rotation = (360 - rotation) % 360;
			SetChartPosition(pos);
		}

		/// <summary>
		/// Disconnects billing, then stops and unbinds both AIS services.
		/// </summary>
		protected override void OnDestroy ()
		{
			if (_serviceConnection != null) {
				_serviceConnection.Disconnect ();
			}
			
			base.OnDestroy();
			StopAisService();
		}
		protected override void OnStart ()
		{
			base.OnStart ();
			
			IsActivityActive = true;
		}
		protected override void OnStop ()
		{
			base.OnStop ();
			IsActivityActive = false;
		}
		/// <summary>
		/// Location updates stop while paused; OnResume asks for them again unless AIS is bound.
		/// The AIS timer is disposed here and a new one is made only by TurnOnAis, which runs again
		/// from OnResume once billing is connected.
		/// </summary>
		protected override void OnPause ()
		{
			base.OnPause ();
			LocMgr.RemoveUpdates(this);
			
			if (_aisTimer != null){
				_aisTimer.Dispose();
			}
		}
		#endregion
		
		/// <summary>
		/// Back asks for confirmation first. Only the positive button calls the base handler, which
		/// closes the activity. The dialog cannot be cancelled by tapping outside, and the negative
		/// button only closes it.
		/// </summary>
		public override void OnBackPressed()
		{
			 Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(this, Android.App.AlertDialog.ThemeTraditional);
					dialog.SetIcon(Android.Resource.Drawable.IcDialogAlert);
					dialog.SetTitle(this.Resources.GetString(Resource.String.exitAppTitle));
					dialog.SetMessage(Resource.String.closeApp);
					dialog.SetPositiveButton(this.Resources.GetString(Resource.String.exitAppPosBtn), 
					                         delegate { base.OnBackPressed(); });
					dialog.SetCancelable(false);
					dialog.SetNegativeButton(this.Resources.GetString(Resource.String.exitAppNegBtn), delegate(object sender, DialogClickEventArgs e) { return; });
					dialog.Show();

			
		}
		#region LocationListenerStuffs
		
        /// <summary>
        /// Shows the provider's icon, then picks a provider again through SetNewLocationCriteria,
        /// which may set the icon once more for the provider it chooses.
        /// </summary>
        public void OnProviderEnabled(string provider)
        {
            if (provider == "gps"){
			tbtnGps.SetBackgroundResource(Resource.Drawable.status_gps_green);}
			else if (provider == "network"){
            tbtnGps.SetBackgroundResource(Resource.Drawable.status_wifi_blue);
            }
            receivedPrevGpsSignal = false;
            SetNewLocationCriteria(Accuracy.Fine, Power.Medium);
            checkWifiConnections();
		}
        /// <summary>
        /// Like OnProviderEnabled: the location source is chosen again and the network indicator
        /// refreshed.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
            if (provider == "gps"){
			tbtnGps.SetBackgroundResource(Resource.Drawable.status_wifi_blue);}
			else if (provider == "network"){
            tbtnGps.SetBackgroundResource(Resource.Drawable.status_gps_green);
            }
            receivedPrevGpsSignal = false;
            SetNewLocationCriteria(Accuracy.Fine, Power.Medium);
            checkWifiConnections();
		}
        /// <summary>
        /// The light icon variants mean the provider reports Available; the darker ones mean any
        /// other status.
        /// </summary>
        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
			if (provider == "gps") {
				if (status == Availability.Available) {
					tbtnGps.SetBackgroundResource (Resource.Drawable.status_gps_lightgreen);
				} else {
					tbtnGps.SetBackgroundResource (Resource.Drawable.status_gps_green);
				}
			} else if (provider == "network") {
				if (status == Availability.Available) {
					tbtnGps.SetBackgroundResource (Resource.Drawable.status_wifi_lightblue);
				} else {
					tbtnGps.SetBackgroundResource (Resource.Drawable.status_wifi_blue);
				}
			}checkWifiConnections();
        }

        /// <summary>
        /// GetBestProvider is asked only for enabled providers. GPS is used whenever it is enabled,
        /// whatever the criteria picked. Network is used only when it is the best provider. Any
        /// other result, or no provider, leaves no updates and a red icon. Updates are requested
        /// every 1000 ms with no minimum distance; requesting again with the same listener replaces
        /// its earlier registration for that provider.
        /// </summary>
        public void SetNewLocationCriteria(Accuracy accuracy, Power power)
        {
          locationCriteria = new Criteria();

            locationCriteria.Accuracy = accuracy;
            locationCriteria.PowerRequirement = power;

           locationProvider = LocMgr.GetBestProvider(locationCriteria, true);

            if (locationProvider != null) 
            {
                if (LocMgr.IsProviderEnabled("gps"))
                {
                    LocMgr.RequestLocationUpdates("gps", 1000, 0f, this);
					if (LocMgr.IsProviderEnabled ("gps")) {						
						tbtnGps.SetBackgroundResource (Resource.Drawable.status_gps_green);
					} else {
						tbtnGps.SetBackgroundResource (Resource.Drawable.status_gps_red);
					}

                } else if (locationProvider == "network")
                {

					// A network position in monitor modes (display state other than Normal) sets
					// firstPosition, so the first network report redraws even when stationary.
					if (DisplayState() != ChartDisplayState.Normal) {firstPosition = true;}
					LocMgr.RequestLocationUpdates("network", 1000, 0f,  this);
						
					if (LocMgr.IsProviderEnabled ("network")) {						
						tbtnGps.SetBackgroundResource (Resource.Drawable.status_wifi_blue);
					} else {
						tbtnGps.SetBackgroundResource (Resource.Drawable.status_gps_red);
					}
                }else{
					tbtnGps.SetBackgroundResource (Resource.Drawable.status_gps_red);
				}
            }else{
					tbtnGps.SetBackgroundResource (Resource.Drawable.status_gps_red);
					// locationProvider is null in this branch, so the message starts with an empty
					// name.
					Log.Info("Test", locationProvider + " is not available. Does the device have location services enabled?");
				}

            checkWifiConnections();
        }
        /// <summary>
        /// Positions are ignored while the activity is stopped. Otherwise the icon shows which
        /// provider delivered, and the report is passed on unforced: SetNewLocation drops it while
        /// busy, and otherwise redraws only when moving, on the first position or after a mode
        /// change.
        /// </summary>
        public void OnLocationChanged(Location location)
        {
			if (IsActivityActive) {
				switch (location.Provider) {
				case "gps":
					tbtnGps.SetBackgroundResource (Resource.Drawable.status_gps_lightgreen);
					break;
				case "network":
					tbtnGps.SetBackgroundResource (Resource.Drawable.status_wifi_lightblue);
					break;
				default:
					tbtnGps.SetBackgroundResource (Resource.Drawable.status_gps_red);
					break;
				}
				receivedPrevGpsSignal = true;
				Positie posShip = new Positie ();
				posShip.Lat = location.Latitude;
				posShip.Lon = location.Longitude;
				posShip.Cog = location.Bearing;
				// Location speed is in metres per second; multiplying by 3600/1000 gives km/h.
				// Example: 5 m/s becomes 18 km/h.
				posShip.Sog = location.Speed * (60.0 * 60.0) / 1000.0;
				
				// Expiry is checked only once per activity, on the first fix once billing is
				// connected, using the fix's own timestamp rather than the device clock, and before
				// the chart is drawn, so an expired region's tiles are not loaded as installed.
				if (checkedForExpiration == false && _serviceConnection.Connected) {
					DateTime dateToday = new System.DateTime (1970, 1, 1);
					dateToday = dateToday.AddMilliseconds (location.Time);
					checkExpirationDates (dateToday);
					checkedForExpiration = true;
				}
				SetNewLocation (posShip, CurrentChartCenter (), true, false);
			}
        }
		#endregion
		#region Route Triggers
		void routePlan_RouteRemove (object sender)
		{
			ClearRoute();
		}
		/// <summary>
		/// Centers the chart on the route's first waypoint with a forced redraw, then draws the
		/// whole route over it. Without a ship position the redraw works from the chart position
		/// alone.
		/// </summary>
		void routePlan_RouteOpen(object sender)
		{
			Positie pos = CurrentPosition();
            Positie startCoor = new Positie();
			WayPoint wp = routePlan.FirstWaypoint;
			
			startCoor.Lat = wp.Lat;
			startCoor.Lon = wp.Lon;
            SetNewLocation(pos, startCoor, true, true, true);
			DrawFullRoute();
		}
		void routePlan_RouteOnSelectNextWp (object sender)
		{
			DrawFullRoute();
		}

		/// <summary>
		/// Draws the overlay into a new screen-sized bitmap and then clears that bitmap to
		/// transparent, so the overlay becomes empty. It also hides the waypoint panel. The local
		/// bitmap is separate from the tempRouteBitmap field that DrawFullRoute reuses.
		/// </summary>
		private void ClearRoute()
		{
			this.wpInfo.Visibility = ViewStates.Gone;
			Bitmap tempRouteBitmap = Bitmap.CreateBitmap(chartController.ScreenInformation.Width, chartController.ScreenInformation.Height, Bitmap.Config.Argb8888);
			Canvas tempRouteCanvas = new Canvas(tempRouteBitmap);
			OvlView.Draw(tempRouteCanvas);
			tempRouteCanvas.DrawColor(Android.Graphics.Color.Transparent, PorterDuff.Mode.Clear);
			OvlView.SetImageDrawable(new BitmapDrawable(Resources, tempRouteBitmap));
			tempRouteCanvas.Dispose();
			tempRouteBitmap.Dispose();
		}
		/// <summary>
		/// Checks whether any waypoint lies strictly inside the area of the last chart book. With
		/// none, the overlay is cleared; with some, DrawFullRoute draws every waypoint, not only
		/// those inside. Returning false on out-of-memory or another error makes SetNewLocation
		/// schedule a retry.
		/// </summary>
		private bool RedrawRoute(ChartResultBook chresult){
			try {
					LatLonPoint latLonSouth = new LatLonPoint(0,0);
					LatLonPoint latLonNorth = new LatLonPoint(0,0);

					latLonNorth.Latitude = chartController.LastChartBook.GetCompleteRegion().LatNorth;
					latLonNorth.Longitude = chartController.LastChartBook.GetCompleteRegion().LonWest;
					latLonSouth.Latitude = chartController.LastChartBook.GetCompleteRegion().LatSouth;
					latLonSouth.Longitude = chartController.LastChartBook.GetCompleteRegion().LonEast;

					double latnorth = latLonNorth.Latitude;
					double latsouth = latLonSouth.Latitude;
					double lonwest = latLonNorth.Longitude;
					double loneast = latLonSouth.Longitude;

					var routeList = routePlan.WayPointList;
					// The comparisons are strict, so a waypoint exactly on the region's edge
					// counts as outside.
					var filteredList = routeList.Where(wp => wp.Lat < latnorth && wp.Lat > latsouth && wp.Lon > lonwest && wp.Lon < loneast).OrderBy( wp => wp.Id).ToList();

				if (filteredList!=null){
					if (filteredList.Count == 0) {
						this.ClearRoute();
					} else {
						Log.Info("STEP", "Before DrawFullRoute();:" + filteredList.Count.ToString());
						DrawFullRoute ();
						Log.Info("STEP", "After DrawFullRoute();:" + filteredList.Count.ToString());
					}
				}else{
					this.ClearRoute();
				}
					
					return true;
			}catch (Java.Lang.OutOfMemoryError e) {
				return false;
			}catch (Exception e){
				
				var msg = e.Message + ": Route: RedrawRoute SQL";
				this.RunOnUiThread(() => Toast.MakeText (this, msg, ToastLength.Short).Show ());
				Android.Util.Log.Info("ROUTE:", "EXCEPTION" + msg);
				return false;
			}
		}
		/// <summary>
		/// Redraws the whole route on the reused tempRouteBitmap: a radius-16 circle per waypoint
		/// (the selected one filled yellow with a red ring) and an orange-red line to the previous
		/// waypoint. A waypoint and its incoming line are drawn only when its bordered screen point
		/// is not null. On out-of-memory the bitmap is freed, garbage collected, and a retry is
		/// scheduled after 1000 × n ms, up to five times. Example: the third failure retries after
		/// 3000 ms.
		/// </summary>
		private void DrawFullRoute(){
			Canvas tempRouteCanvas = null;
			try {
				// System.Timers.Timer repeats by default, so each retry would keep firing;
				// stopping it here when a draw starts keeps one retry per failure.
				if (tm != null){
					tm.Stop();
					tm = null;
				}
				if (tempRouteBitmap == null) {
					tempRouteBitmap = Bitmap.CreateBitmap(chartController.ScreenInformation.Width, chartController.ScreenInformation.Height, Bitmap.Config.Argb8888);
				}
				tempRouteCanvas = new Canvas(tempRouteBitmap);
				// Clears what the reused bitmap held from the previous draw before the route is
				// painted again.
				tempRouteCanvas.DrawColor(Android.Graphics.Color.Transparent, PorterDuff.Mode.Clear);

				Paint paint = new Paint();
				paint.Color = Android.Graphics.Color.Red;
				paint.SetStyle(Android.Graphics.Paint.Style.Stroke);
				paint.StrokeWidth = 5;


				Paint paintSelected = new Paint();
				paintSelected.Color = Android.Graphics.Color.Yellow;
				paintSelected.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
				paintSelected.StrokeWidth = 5;

				for (int s = 0; s < routePlan.WayPointList.Count; s++) {
						
					WayPoint p = routePlan.WayPointList[s];
					LatLonPoint latlon = new LatLonPoint(p.Lat,p.Lon);
					var xy = chartController.LatLonToBorderedXy(latlon, true);
					if (xy != null) {
						// draw waypoints
						if (routePlan.WayPointList[s].Selected) {
							tempRouteCanvas.DrawCircle(xy.X, xy.Y, 16, paintSelected);
							tempRouteCanvas.DrawCircle(xy.X, xy.Y, 16, paint);
						}else{
							tempRouteCanvas.DrawCircle(xy.X, xy.Y, 16, paint);
						}

						// draw lines between waypoints
						if (s > 0) {
							var p1 = routePlan.WayPointList[s];
							var p2 = routePlan.WayPointList[s - 1];
							LatLonPoint latlon1 = new LatLonPoint(p1.Lat, p1.Lon);
							LatLonPoint latlon2 = new LatLonPoint(p2.Lat, p2.Lon);
							Android.Util.Log.Info("ROUTE:", "LatLon1 = NULL : " + (latlon1 == null ? "JA" : "NEE"));
							Android.Util.Log.Info("ROUTE:", "LatLon2 = NULL : " + (latlon2 == null ? "JA" : "NEE"));
							if (latlon1 != null && latlon2 != null) {
								// Lines use the plain projection first and fall back to the
								// bordered projection when a point projects to null.
								var xy1 = chartController.LatLonToXy(latlon1, true);
								var xy2 = chartController.LatLonToXy(latlon2, true);

								if (xy1 == null){
									xy1 = chartController.LatLonToBorderedXy(latlon1, true);	
								}
								if (xy2 == null){
									xy2 = chartController.LatLonToBorderedXy(latlon2, true);
								}

								if (xy1 != null && xy2 != null) {
									Paint paint1 = new Paint ();
									paint1.Color = Android.Graphics.Color.OrangeRed;
									paint1.StrokeWidth = 5f;
									paint1.StrokeMiter = 2f;
									int width = 5;
									// Both ends of each line are shifted 5 px right and 5 px down
									// from the projected points.
									tempRouteCanvas.DrawLine (xy1.X + width, xy1.Y + width, xy2.X + width, xy2.Y + width, paint1);
									paint1.Dispose();
									Android.Util.Log.Info("ROUTE:", "END Drawline: ");
								}
							}
						}
					}
				}

				// Posted to the UI thread because a retry runs this method from a timer thread.
				RunOnUiThread(() => OvlView.SetImageDrawable(new BitmapDrawable(Resources, tempRouteBitmap)));
				paint.Dispose();
				paintSelected.Dispose();
				tempRouteCanvas.Dispose();				
				Android.Util.Log.Info("ROUTE:", "END DrawFullRoute");
				Android.Util.Log.Info("ROUTE:", "------------------------------------------------------------------");
				// Only a draw that gets this far resets the retry count, so the five-retry limit
				// applies to one run of failures.
				retryDrawFullRoute = 0;
			}catch (Java.Lang.OutOfMemoryError e) {
				Android.Util.Log.Info("ROUTE:", "OUT OF MEMORY EXCEPTION" + e);
				if (tempRouteCanvas != null){
					tempRouteCanvas.Dispose ();
				}
				if (tempRouteBitmap != null){
					tempRouteBitmap.Dispose();
					// The retry makes a new bitmap.
					tempRouteBitmap = null;
				}
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();
				//start timer to retry drawing
				if (retryDrawFullRoute < 5) {
					retryDrawFullRoute++;
					tm = new System.Timers.Timer();
					tm.Interval = (1000 * retryDrawFullRoute);
					tm.Elapsed += delegate {
						DrawFullRoute();
					};
					tm.Enabled = true;
					tm.Start();
				}
			}catch (Exception e) {
				var msg = e.Message + ": Route: DrawFullRoute";
				this.RunOnUiThread(() => Toast.MakeText (this, msg, ToastLength.Short).Show ());
				Android.Util.Log.Info("ROUTE:", "EXCEPTION" + msg);
			}
		}
		/// <summary>
		/// Draws a marker for a new point on top of what the overlay already shows, then a line
		/// from the second-last waypoint to the last. It also stores on the second-last waypoint
		/// the rhumb-line bearing to the last. On out-of-memory it collects garbage, calls itself
		/// again, and then returns false.
		/// </summary>
		private bool DrawRoutePoint(LatLonPoint startCoor){
			try {
				Bitmap tempRouteBitmap = Bitmap.CreateBitmap(chartController.ScreenInformation.Width, chartController.ScreenInformation.Height, Bitmap.Config.Argb8888);
				Canvas tempRouteCanvas = new Canvas(tempRouteBitmap);
				Bitmap punaise = BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.MarkerMapRedElipse);
				OvlView.Draw(tempRouteCanvas);
				LatLonPoint llp = new LatLonPoint(startCoor.Latitude, startCoor.Longitude);
				var xy = chartController.LatLonToXy(llp, true);
				
				// The marker's top-left corner is placed 15 px up and left of the projected point.
				tempRouteCanvas.DrawBitmap(punaise, xy.X-15, xy.Y-15, null);
				//draw line between current route point and previous point
				if (routePlan.WayPointList.Count > 1) {
					var p1 = routePlan.WayPointList[routePlan.WayPointList.Count - 1];
					var p2 = routePlan.WayPointList[routePlan.WayPointList.Count - 2];
					LatLonPoint latlon1 = new LatLonPoint(p1.Lat, p1.Lon);
					LatLonPoint latlon2 = new LatLonPoint(p2.Lat, p2.Lon);
					if (latlon1 != null && latlon2 != null) {
						PositionHandler posHandler = new PositionHandler();
						// Bearing from the previous waypoint (p2) to the newest (p1), stored on
						// p2.
						double degrees = posHandler.CalculateRhumbBearing(new Position(latlon2.Latitude,latlon2.Longitude), new Position(latlon1.Latitude, latlon1.Longitude));
						p2.Degrees = degrees;
						var xy1 = chartController.LatLonToXy(latlon1, true);
						var xy2 = chartController.LatLonToXy(latlon2, true);
						
						if(xy1 ==null){
							xy1 = chartController.LatLonToBorderedXy(latlon1,true);	
						}
						if(xy2 ==null){
							xy2 = chartController.LatLonToBorderedXy(latlon2, true);		
						}
						if (xy1 != null && xy2 != null) {
							Paint paint = new Paint ();
							paint.Color = Android.Graphics.Color.OrangeRed;
							paint.StrokeWidth = 5f;
							paint.StrokeMiter = 2f;
							int width = 5;
							tempRouteCanvas.DrawLine (xy1.X + width, xy1.Y + width, xy2.X + width, xy2.Y + width, paint);
							paint.Dispose();
						}
					}
					
					tempRouteCanvas.Dispose ();
					tempRouteBitmap.Dispose ();
				}
				OvlView.SetImageDrawable (new BitmapDrawable (this.Resources, tempRouteBitmap));
				punaise.Dispose();
				return true;
			}catch (Java.Lang.OutOfMemoryError e) {
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();
				DrawRoutePoint(startCoor);
				return false;
			}catch (Exception e){
				var msg = e.Message + ": Route: DrawRoutePoint";
				this.RunOnUiThread(() => Toast.MakeText (this, msg, ToastLength.Short).Show ());
				return false;
			}
		}
		/// <summary>
		/// Runs on the UI thread. It draws over the current overlay a green rectangle for a
		/// selected waypoint or a red ellipse otherwise, at the waypoint's projected point.
		/// </summary>
		private void DrawSelectedRoutePoint(WayPoint wp) {
			RunOnUiThread(() => {
				try{
					Bitmap tempRouteBitmap = Bitmap.CreateBitmap(chartController.ScreenInformation.Width, chartController.ScreenInformation.Height, Bitmap.Config.Argb8888);
					Canvas tempRouteCanvas = new Canvas(tempRouteBitmap);
					Bitmap punaise;
					if (wp.Selected) {
						punaise = BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.MarkerMapGreenRectangle);
					} else {
						punaise = BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.MarkerMapRedElipse);
					}
					OvlView.Draw (tempRouteCanvas);
					LatLonPoint llp = new LatLonPoint(wp.Lat, wp.Lon);
					var xy = chartController.LatLonToXy(llp, true);
					tempRouteCanvas.DrawBitmap(punaise, xy.X-15, xy.Y-15, null);
					OvlView.SetImageDrawable (new BitmapDrawable (this.Resources, tempRouteBitmap));
					punaise.Dispose();
					
					tempRouteCanvas.Dispose ();
					tempRouteBitmap.Dispose ();
				}catch (Exception e){
					var msg = e.Message + ": Route: DrawSelectedRoutePoint";
					this.RunOnUiThread(() => Toast.MakeText (this, msg, ToastLength.Short).Show ());
				}
			});
		}

		#endregion
		/// <summary>
		/// Central redraw. Returns at once when the activity is finishing or when both positions
		/// are null. Otherwise, if not busy or when forced, the work is posted to the UI thread:
		/// screen and tile sizes are re-read, route values and the text panel updated, the ship
		/// state stored, and charts drawn when the ship moves, on the first position or when
		/// forced. Failed draw steps schedule a retry on timer t after 100 × retry ms while retry
		/// is below 6, so one request is tried at most six times.
		/// </summary>
		public void SetNewLocation (Positie posShip, Positie posChart, bool showShip, bool openDialogOnNoCharts, bool force = false, int retry = 1)
		{
			if (this.IsFinishing) {
				return;
			}
			if (posShip == null && posChart == null) {
				return;
			}

			// The busy check happens before posting. Unforced calls during a running redraw are
			// dropped; forced calls always go ahead.
			if (SetNewLocationBuzzy == false || force == true) {
				RunOnUiThread(() => {
					SetNewLocationBuzzy = true;
					// Metrics are read on every call because the layout height can change after
					// OnCreate and on rotation.
					var metrics = ChartMetrics ();
					chartController.ScreenInformation.Width = metrics.X;
					chartController.ScreenInformation.Height = metrics.Y; 
					chartController.ImageWidth = imagescale [scalePointer];
					chartController.ImageHeight = imagescale [scalePointer];
				
					try {
						if (routePlan.WayPointList.Count > 0) {
							// The waypoint values are worked out from this fix; currLat and the
							// others still hold the one before it.
							if (posShip != null) {
								// Route values come from the new report when there is one,
								// otherwise from the stored ship state.
								routePlan.CalculateWayPointValues(posShip.Lat, posShip.Lon, posShip.Cog, posShip.Sog);
							} else {
								routePlan.CalculateWayPointValues(currLat,currLon,currCOG,currSOG);
							}
						}
						// The text panel returns at once for a null ship, so compass and waypoint
						// text keep their last values.
						SetNavText(posShip);
						if (posShip != null) {
							this.currLat = posShip.Lat;
							this.currLon = posShip.Lon;
							this.currCOG = posShip.Cog;
							this.currSOG = posShip.Sog;
						}

						// && binds before ||, so this reads: moving ship, or first position, or
						// forced. Example: an unforced report at 0.1 after the first draw updates
						// only the text; one at 0.5 redraws.
						if (posShip != null && posShip.Sog > 0.2 || firstPosition == true || force == true) {
							LatLonPoint chartLatLon = null;
							if (posChart != null) {
								// A course of 360 is folded to 0 on the passed object.
								// CurrentChartCenter hands out a new object, so stored fields are
								// not changed.
								if (posChart.Cog == 360) {posChart.Cog = 0;}
								chartLatLon = new LatLonPoint (posChart.Lat, posChart.Lon);
							}
						
							LatLonPoint posLatLon = null;
							if (posShip != null) {
								posLatLon = new LatLonPoint (posShip.Lat, posShip.Lon);
							}
							// The base scale for the current zoom step, for example 1 at step 5.
							chartController.BaseScale = drawscale [scalePointer];

							ChartDisplayState display = DisplayState();
							double shipcog = 0;
							if (posShip != null){
								if (posShip.Cog == 360){posShip.Cog = 0;}
							 shipcog = posShip.Cog;
							}

								var chResult = chartController.GetChartsLatLon (chartLatLon, posLatLon, display, this.rotation, shipcog, force, drawscale [scalePointer]);
							if (chResult != null) {
								// Stores the result's position as the new chart center. Heading
								// comes from posChart, or from the ship when posChart is null; one
								// of them is non-null because of the check at the top.
								Positie newPos = new Positie();
								newPos.Lat = chResult.CurrentPosition.Latitude;
								newPos.Lon = chResult.CurrentPosition.Longitude;
								if (posChart != null) {
									newPos.Cog = posChart.Cog;
								}else{
									newPos.Cog = posShip.Cog;
								}
								SetChartPosition (newPos);
								firstPosition = false;
								
								Log.Info("Test", "chresult.COGWithCourseUp == " + chResult.COGWithCourseUp);
								
								// A new chart is drawn in order: tiles, then map objects on top of
								// them, then the route (only when waypoints exist), then AIS, then
								// the ship. RedrawObjects draws over what RedrawChart just put in
								// ImgView, so that order must stay. Any step returning false
								// retries the whole chain.
								if (chResult.State == ChartResult.NewChart) {
									Log.Info("Test", "chresult.State == NewChart");
									// Greys out the zoom buttons at either end of the scale.
									checkZoomButtons();
									//Redraw all
									if (RedrawChart (chResult)) {
										if (RedrawObjects (chResult)) {
											if (routePlan.WayPointList.Count > 0) {
												if (RedrawRoute (chResult) == false) {
													if (retry < 6) {
													t = new System.Timers.Timer ();
													t.Interval = (100 * retry);
													t.Elapsed += delegate {
														t_Elapsed (posShip, posChart, showShip, openDialogOnNoCharts, force, retry);
													};
													t.AutoReset = false;
													t.Enabled = true;
													t.Start ();
												}
												// Only a failed route redraw returns here; the retry
												// redraws everything.
												return;
											}
											}
											if (DrawAIS (chResult) == false) {
											if (retry < 6) {
												t = new System.Timers.Timer ();
												t.Interval = (100 * retry);
												t.Elapsed += delegate {
													t_Elapsed (posShip, posChart, showShip, openDialogOnNoCharts, force, retry);
												};
												t.AutoReset = false;
												t.Enabled = true;
												t.Start ();
											}
											return;
										}
									// NaN offsets mean the ship is not on the drawn area, so the
									// marker is hidden.
									if (double.IsNaN (chResult.RelativeOffsetX) == false && double.IsNaN (chResult.RelativeOffsetY) == false) {
										if (modeCourse == courseMode.mNorth) {											
											PlaceShip ((int)chResult.RelativeOffsetX, (int)chResult.RelativeOffsetY, currCOG, showShip);
										}else{								
											// In course-up the chart is turned by COGWithCourseUp,
											// so the ship bitmap is turned by the difference to
											// point along its course on the rotated chart.
											PlaceShip((int)chResult.RelativeOffsetX, (int)chResult.RelativeOffsetY, currCOG - (double)chResult.COGWithCourseUp, showShip);
											
										}
									} else {
										PlaceShip (0, 0, 0, false);
									}
										} else if (retry < 6) {
											t = new System.Timers.Timer ();
											t.Interval = (100 * retry);
											t.Elapsed += delegate {
												t_Elapsed (posShip, posChart, showShip, openDialogOnNoCharts, force, retry);
											};
											t.AutoReset = false;
											t.Enabled = true;
											t.Start ();
										}
									} else if (retry < 6) {
									t = new System.Timers.Timer ();
									t.Interval = (100 * retry);
									t.Elapsed += delegate {
										t_Elapsed (posShip, posChart, showShip, openDialogOnNoCharts, force, retry);
									};

									t.AutoReset = false;
									t.Enabled = true;
									t.Start ();
								}
							} else if (chResult.State == ChartResult.NoChartInstalledForPosition) {
								
								if (openDialogOnNoCharts || firstAttemptInShipMode) {
									Log.Info("Test", "chresult.State == ChartResult.NoChartInstalledForPosition");
									this.RunOnUiThread(() => Toast.MakeText (this, "No charts available for this position", ToastLength.Short).Show ());
															
									if (noChartsDialogFragment != null) {
											noChartsDialogFragment.Dismiss ();
											noChartsDialogFragment.Dispose ();
									}

									// Charts are missing here in both modes (false is the satellite layer's text).
									noChartsDialogFragment = new NoChartsDialogFragment (true);
									noChartsDialogFragment.teldanorShopPressed -=	new TeldanorShopPressedNoChartsHandler (noChartsDialogFragment_teldanorShopPressed);
									noChartsDialogFragment.goToPositionPressed -=	new GoToPositionPressedNoChartsHandler (noChartsDialogFragment_goToPositionPressed);
									noChartsDialogFragment.teldanorShopPressed +=	new TeldanorShopPressedNoChartsHandler (noChartsDialogFragment_teldanorShopPressed);
									noChartsDialogFragment.goToPositionPressed +=	new GoToPositionPressedNoChartsHandler (noChartsDialogFragment_goToPositionPressed);
									noChartsDialogFragment.Show (SupportFragmentManager, "dialog");
									firstAttemptInShipMode = false;
								}
							} else if (chResult.State == ChartResult.SameChart) {
								Log.Info("Test", "chresult.State == other");
								if (double.IsNaN (chResult.RelativeOffsetX) == false && double.IsNaN (chResult.RelativeOffsetY) == false) {
									if (modeCourse == courseMode.mNorth) {											
										PlaceShip ((int)chResult.RelativeOffsetX, (int)chResult.RelativeOffsetY, currCOG, showShip);
									}else{								
										PlaceShip((int)chResult.RelativeOffsetX, (int)chResult.RelativeOffsetY, currCOG - (double)chResult.COGWithCourseUp, showShip);
									
									}
								} else {
									PlaceShip (0, 0, 0, false);
								}
							}
						}
						}
					}catch (Java.Lang.OutOfMemoryError) {
					} catch (Exception e) {
						var msg = e.Message + ": SetNewLocation: Creating charts\n ";
						RunOnUiThread(() => Toast.MakeText (this, msg, ToastLength.Short).Show ());
						Log.Info("ERROR -  SetNewLocation", e.Message);
						 SetNewLocationBuzzy = false;
					} finally {
						// The busy flag is cleared on every path, the early returns included.
						SetNewLocationBuzzy = false;
					}
				});
			}
		}
		/// <summary>
		/// Zoom out is greyed at step 6 and zoom in at step 0; otherwise both are enabled.
		/// </summary>
		public void checkZoomButtons(){
			if (scalePointer == imagescale.Length-1)
			{
				zoomOut.Alpha = 0.25f;
				zoomOut.Enabled = false;
			}else{
				zoomOut.Alpha = 1f;
				zoomOut.Enabled = true;
			}
			if (scalePointer == 0 ){
				zoomIn.Alpha = 0.25f;
				zoomIn.Enabled = false;
			}else{
				zoomIn.Alpha = 1f;
				zoomIn.Enabled = true;
			}
		}
		/// <summary>
		/// Called on a timer thread, once for each retry timer (they do not repeat). It stops the
		/// shared timer, asks for garbage collection to free bitmap memory, and then retries with
		/// retry+1.
		/// </summary>
		void t_Elapsed(Positie posShip, Positie posChart, bool showShip, bool openDialogOnNoCharts, bool force, int retry)
		{
			t.Stop();
			
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			SetNewLocation(posShip, posChart, showShip, openDialogOnNoCharts, force, retry+1); //try loading the charts again
		}
		
		#region Dialog triggers
		void noChartsDialogFragment_goToPositionPressed (object sender)
		{
			ShowGoToChartDialog();
		}

		/// <summary>
		/// Opens the region store activity, bringing it to front when it already exists.
		/// </summary>
		void noChartsDialogFragment_teldanorShopPressed (object sender)
		{
			Intent intent = new Intent(this, typeof(PurchaseRegionApp.PurchaseStore))
				.SetFlags(ActivityFlags.ReorderToFront);
			
			StartActivity(intent);
		}
		#endregion
		#region textBlocks MainActivity
		/// <summary>
		/// Writes position, course and speed, turns the compass, and fills the waypoint panel.
		/// North-up monitor fixes compass and rotation at 0. Course-up monitor turns the compass by
		/// minus the COG and sets rotation to the COG; example: COG 90 gives compass -90 and
		/// rotation 90. In chart mode the compass shows minus the user's rotation in both course
		/// modes.
		/// </summary>
		public void SetNavText (Positie pos)
		{
			if (pos == null) {
				return;
			}

			txtLat.Text  = ParseViewerData.Converters.ToLatitudeString(pos.Lat);
			txtLon.Text  = ParseViewerData.Converters.ToLongitudeString(pos.Lon);
			txtCog.Text  = ParseViewerData.Converters.ToCogString(pos.Cog);
			txtSog.Text  = ParseViewerData.Converters.ToSogString(pos.Sog);

			if (modeChart == chartMode.mMonitor)
			{
				if (modeCourse == courseMode.mNorth)
				{
					compassArrow.Rotation = 0;
					CompassBackground.Rotation = 0;
					rotation = 0;
				}else{
					compassArrow.Rotation = (float)(-pos.Cog);
					CompassBackground.Rotation = (float)(-pos.Cog);
					rotation = pos.Cog;		
				}
			}else {			
				if (modeCourse == courseMode.mNorth)
				{
					compassArrow.Rotation = (float)(-rotation);
					CompassBackground.Rotation = (float)(-rotation);
				}else{
					compassArrow.Rotation = (float)(-rotation);
					CompassBackground.Rotation = (float)(-rotation);
				}
			}

			// The panel is shown whenever a route has waypoints, but filled only while one is
			// selected.
			if (routePlan.WayPointList.Count > 0) {
				this.wpInfo.Visibility = ViewStates.Visible;
					if (routePlan.SelectedWayPoint != null){
					txtWP.Text = "WP" + routePlan.SelectedWayPoint.Id;
					
					txtPT.Text = "TTG : " + String.Format("{0:HH:mm}", routePlan.SelectedWayPoint.TimeToNextWP);
					txtDistance.Text = "DIST: " + routePlan.SelectedWayPoint.DistanceToNextPoint.ToString("0.00") + " km";
					// Three-digit bearing, so 7 degrees shows as "007".
					txtBearing.Text = "BEA: " + routePlan.SelectedWayPoint.DegreesToNextPoint.ToString("000") + "°";
					txtCX.Text = "CTX : " + routePlan.SelectedWayPoint.OffTrackDistance.ToString("0.00") + " km";
					// ETA text is shown only when the waypoint has a positive total time.
					if (routePlan.SelectedWayPoint.TotalTime > 0) {
						txtETA.Text = "ETA : " + String.Format ("{0:dd-MM-yy HH:mm:ss}", routePlan.SelectedWayPoint.ETA);
					} else {
						txtETA.Text = "ETA : ";
					}
				}
			}else{
				this.wpInfo.Visibility = ViewStates.Invisible;
			}				
		}
		#endregion
		#region drawings
		/// <summary>
		/// Draws map objects from the database over the chart just placed in ImgView, then puts the
		/// combined bitmap back into ImgView. TEXTS objects draw only their name. Others draw the
		/// symbol file named object plus code, scaled by BuoySizeFactor and centered, with the name
		/// 25 px below; a missing symbol shows questionmark.png. Any failure on one item returns
		/// false and the whole chart is redrawn on retry. With no objects, ImgView keeps the plain
		/// chart.
		/// </summary>
		private bool RedrawObjects(ChartResultBook chResults) {
			try {
				if (tempObjectsBitmap ==null){
					tempObjectsBitmap = Bitmap.CreateBitmap(chartController.ScreenInformation.Width, 
					                                        chartController.ScreenInformation.Height, 
					                                        Bitmap.Config.Argb8888);
				}
				Canvas tempObjectsCanvas = new Canvas(tempObjectsBitmap);
				// Copies the chart view into the reused bitmap so objects are drawn on top of the
				// tiles.
				ImgView.Draw(tempObjectsCanvas);
				var objectsDrawed = false;

				var region = chResults.GetCompleteRegion();
				var latLonNorthWest = new LatLonPoint(region.LatNorth, region.LonWest);
				var latLonSouthEast = new LatLonPoint(region.LatSouth, region.LonEast);

				var objectsList = DbObj.GetObjects(latLonNorthWest, latLonSouthEast, ShowBuoys, ShowText);

				foreach (var item in objectsList) {
					try {
					objectsDrawed = true;
					LatLonPoint latLonDrawPoint = new LatLonPoint (item.Lat, item.Lon);
					var xyDrawPoint = chartController.LatLonToXy (latLonDrawPoint, true);

					if (xyDrawPoint != null) {

						if (item.Object == "TEXTS") {
							Paint mTextPaint = new Paint ();
							mTextPaint.Color = Android.Graphics.Color.Black;
							// The paint's default text size scaled by TextSizeFactor; with factor
							// 1.6 the text is 1.6 times the default.
							mTextPaint.TextSize = (int)(mTextPaint.TextSize * TextSizeFactor);
							mTextPaint.SetTypeface (Android.Graphics.Typeface.DefaultBold);
							tempObjectsCanvas.DrawText (item.ObjectName, xyDrawPoint.X, xyDrawPoint.Y, mTextPaint);
							mTextPaint.Dispose();
						} else {
							Bitmap tempBitmap = ReadImage (TeldanorFolder + "Symbols/" + item.Object + item.Code + ".png");

							if (tempBitmap != null) {
								// Example: a 40 by 40 symbol with factor 1.6 is drawn at 64 by 64,
								// centered on the point.
								Bitmap drawBitmap = Bitmap.CreateScaledBitmap (tempBitmap, (int)(tempBitmap.Width * BuoySizeFactor), (int)(tempBitmap.Height * BuoySizeFactor), false);
								int top = xyDrawPoint.Y - drawBitmap.Height / 2;
								int left = xyDrawPoint.X - drawBitmap.Width / 2;
								tempObjectsCanvas.DrawBitmap (drawBitmap, left, top, null);

								Paint mTextPaint = new Paint ();
								mTextPaint.Color = Android.Graphics.Color.Black;
								mTextPaint.TextSize = (int)(mTextPaint.TextSize * TextSizeFactor);
								int y = (xyDrawPoint.Y + 25);
								int x = (xyDrawPoint.X);
								tempObjectsCanvas.DrawText (item.ObjectName, x, y, mTextPaint);
								mTextPaint.Dispose ();
								drawBitmap.Dispose ();
							} else {
								// Used when the named symbol cannot be decoded; questionmark.png
								// must exist in the Symbols folder.
								tempBitmap = ReadImage (TeldanorFolder + "Symbols/questionmark.png");
								int top = xyDrawPoint.Y - tempBitmap.Height / 2;
								int left = xyDrawPoint.X - tempBitmap.Width / 2;
								tempObjectsCanvas.DrawBitmap (tempBitmap, left, top, null);
							}
							tempBitmap.Dispose();
						}
					}
					}catch (Java.Lang.OutOfMemoryError) {
						return false;
					} catch (Exception e) {
						var msg = e.Message + ": RedrawObjects: " + item.Id + "   code:" + item.Object + item.Code;
						this.RunOnUiThread(() => Toast.MakeText(this, msg, ToastLength.Short).Show());
						return false;
					}
				}
				if (objectsDrawed == true) {
					ImgView.SetImageDrawable(new BitmapDrawable(Resources, tempObjectsBitmap));
				}
				tempObjectsCanvas.Dispose();
				return true;
			} catch (Java.Lang.OutOfMemoryError) { return false;
			} catch (Exception e) {
				var msg = e.Message + ": RedrawObjects: creating objects";
				this.RunOnUiThread(() => Toast.MakeText(this, msg, ToastLength.Short).Show());
				return false;
			}
		}
		
		/// <summary>
		/// Returns true when AIS is off or there is no chart result, so the draw chain goes on.
		/// Otherwise it reads targets in the chart area from the bound service, or keeps the
		/// previous list when not bound. Each target is drawn as a half-size vessel icon centered
		/// on its point, with name (or user id), SOG and COG 30 px below. The overlay is replaced
		/// only when at least one target was drawn.
		/// </summary>
		private bool DrawAIS(ChartResultBook chresult) {
			if (chresult != null && this.AisActive) {
				try {
					var aisDrawed = false;
					var region = chresult.GetCompleteRegion();
					var latLonNorthWest = new LatLonPoint(region.LatNorth, region.LonWest);
					var latLonSouthEast = new LatLonPoint(region.LatSouth, region.LonEast);
					if (this.aisServiceIsBound){
						if (aisServiceBinder !=null){
							Android.Util.Log.Info("Draw AIS", "Before: Service");
							AisList = aisServiceBinder.GetAisService().Aisdata(latLonNorthWest, latLonSouthEast);
							Android.Util.Log.Info("Draw AIS", "After: Service" + AisList.Count.ToString());
						}else{
							Android.Util.Log.Info("Draw AIS", "No binding");
						}
					}else{
						Android.Util.Log.Info("Draw AIS", "Not bound");
					}

					if (OvlAIS.Drawable != null) {
						OvlAIS.Drawable.Dispose();						
					}
					// Bitmap and canvas are created once at the screen size of that moment and
					// reused for every later draw.
					if (tempAisBitmap == null) {
						tempAisBitmap = Bitmap.CreateBitmap(chartController.ScreenInformation.Width, chartController.ScreenInformation.Height, Bitmap.Config.Argb8888);
					}
					if (tempAisCanvas == null) {
						tempAisCanvas = new Canvas(tempAisBitmap);
					}
					
					OvlAIS.Draw(tempAisCanvas);
					// Clears the reused bitmap so targets that have moved or gone leave no trace.
					tempAisCanvas.DrawColor(Android.Graphics.Color.Transparent, PorterDuff.Mode.Clear);
					Bitmap aisTarget 		= BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.vesselnot);
					// The vessel icon is drawn at half its decoded width and height.
					Bitmap aisTargetFireScaled = Bitmap.CreateScaledBitmap(aisTarget, aisTarget.Width / 2, aisTarget.Height / 2, false);

					Paint mTextPaint = new Paint();
					mTextPaint.Color = Android.Graphics.Color.Black;
					mTextPaint.FakeBoldText = true;				
					mTextPaint.TextSize =  (int)(mTextPaint.TextSize * TextSizeFactor);

					foreach (var item in AisList) {
						try {
						aisDrawed = true;
						LatLonPoint latLonDrawPoint = new LatLonPoint (item.Latitude, item.Longitude);
						var xyDrawPoint = chartController.LatLonToXy (latLonDrawPoint, true);
						if (xyDrawPoint != null && aisTargetFireScaled!= null) {							
							int top = xyDrawPoint.Y - aisTargetFireScaled.Height / 2;
							int left = xyDrawPoint.X - aisTargetFireScaled.Width / 2;
							tempAisCanvas.DrawBitmap (aisTargetFireScaled, left, top, null);
							int y = (xyDrawPoint.Y + 30);
							int x = (xyDrawPoint.X);							
							if (item.Name != null) {
								tempAisCanvas.DrawText (item.Name + " / " + ParseViewerData.Converters.ToSogString(item.Sog) + " / " + ParseViewerData.Converters.ToCogString(item.Cog), x, y, mTextPaint);
							} else {
								tempAisCanvas.DrawText (item.UserId + " / " + ParseViewerData.Converters.ToSogString(item.Sog) + " / " + ParseViewerData.Converters.ToCogString(item.Cog), x, y, mTextPaint);
							}
						}
						}catch (Java.Lang.OutOfMemoryError) {
							return false;
						} catch (Exception e) {
							var msg = e.Message + ": DrawAIS: " + item.UserId;
							this.RunOnUiThread(() => Toast.MakeText(this, msg, ToastLength.Short).Show());
							return false;
						}
					}
					mTextPaint.Dispose();
					aisTargetFireScaled.Dispose();
					aisTarget.Dispose();
					if (aisDrawed == true && tempAisBitmap != null) {
						OvlAIS.SetImageDrawable(new BitmapDrawable(this.Resources, tempAisBitmap));
					}
					prevListCount = AisList.Count;
					return true;
				} catch (Java.Lang.OutOfMemoryError) {return false;
				} catch (Exception e) {
					var msg = e.Message + ": DrawAIS: creating AIS targets";
					this.RunOnUiThread(() => Toast.MakeText(this, msg, ToastLength.Short).Show());
					return false;
				}

			} else {
				return true;
			}
		}

		/// <summary>
		/// Timer-driven AIS refresh, posted to the UI thread and skipped while SetNewLocation is
		/// busy. It follows DrawAIS but wraps the bitmap in a new canvas each time, and an error on
		/// one target shows a toast and moves on. With an empty target list the overlay is left as
		/// it is.
		/// </summary>
		private void RedrawAIS(ChartResultBook chresult) {
			RunOnUiThread(() => {
				if (SetNewLocationBuzzy == false && chresult != null) {
					try {

						  if (tempAisBitmap == null) {
							   tempAisBitmap = Bitmap.CreateBitmap(chartController.ScreenInformation.Width, 
					                                                chartController.ScreenInformation.Height, 
					                                                Bitmap.Config.Argb8888);
						  }
							tempAisCanvas = new Canvas(tempAisBitmap);
						var aisDrawed = false;
						var region = chresult.GetCompleteRegion();
						var latLonNorthWest = new LatLonPoint(region.LatNorth, region.LonWest);
						var latLonSouthEast = new LatLonPoint(region.LatSouth, region.LonEast);

						if (this.aisServiceIsBound) {
							if (aisServiceBinder != null) {
								Android.Util.Log.Info("ReDraw AIS", "Before: Service");
								AisList = aisServiceBinder.GetAisService().Aisdata(latLonNorthWest, latLonSouthEast);
								Android.Util.Log.Info("ReDraw AIS", "After: Service" + AisList.Count.ToString());
							}else{
								Android.Util.Log.Info("ReDraw AIS", "No binding");
							} 
						}else{
							Android.Util.Log.Info("ReDraw AIS", "Not bound");
						}
						
						if (AisList.Count > 0) {
							if (OvlAIS.Drawable != null) {
								OvlAIS.Drawable.Dispose();
							}

							OvlAIS.Draw(tempAisCanvas);
							tempAisCanvas.DrawColor(Android.Graphics.Color.Transparent, PorterDuff.Mode.Clear);
							Bitmap aisTarget = BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.vesselnot);
							Bitmap aisTargetFireScaled = Bitmap.CreateScaledBitmap(aisTarget, aisTarget.Width / 2, aisTarget.Height / 2, false);

							Paint mTextPaint = new Paint();
							mTextPaint.Color = Android.Graphics.Color.Black;
							mTextPaint.FakeBoldText = true;
							mTextPaint.TextSize = (int)(mTextPaint.TextSize * TextSizeFactor);

							foreach (var item in AisList) {
								try {
								aisDrawed = true;
								LatLonPoint latLonDrawPoint = new LatLonPoint (item.Latitude, item.Longitude);
								var xyDrawPoint = chartController.LatLonToXy (latLonDrawPoint, true);
								if (xyDrawPoint != null && aisTargetFireScaled != null) {
									int top = xyDrawPoint.Y - aisTargetFireScaled.Height / 2;
									int left = xyDrawPoint.X - aisTargetFireScaled.Width / 2;
									tempAisCanvas.DrawBitmap (aisTargetFireScaled, left, top, null);
									int y = (xyDrawPoint.Y + 30);

									int x = (xyDrawPoint.X);							
								
									if (item.Name != null) {
										tempAisCanvas.DrawText (item.Name + " / " + ParseViewerData.Converters.ToSogString(item.Sog) + " / " + ParseViewerData.Converters.ToCogString(item.Cog), x, y, mTextPaint);
									} else {
										tempAisCanvas.DrawText (item.UserId + " / " + ParseViewerData.Converters.ToSogString(item.Sog) + " / " + ParseViewerData.Converters.ToCogString(item.Cog), x, y, mTextPaint);
									}
								}
								}catch (Exception e) {
									var msg = e.Message + ": RedrawAIS: " + item.UserId;
									this.RunOnUiThread(() => Toast.MakeText (this, msg, ToastLength.Short).Show ());
								}
							}

							mTextPaint.Dispose ();
							aisTargetFireScaled.Dispose();
							aisTarget.Dispose();
						
							if (aisDrawed == true) {
								OvlAIS.SetImageDrawable (new BitmapDrawable (this.Resources, tempAisBitmap));
							}
						}
						prevListCount = AisList.Count;
					} catch (Exception e) {
						var msg = e.Message + ": RedrawAIS: creating AIS targets";
						this.RunOnUiThread(() => Toast.MakeText (this, msg, ToastLength.Short).Show ());
					}
				}
			});
		}

		/// <summary>
		/// Assembles the chart from a grid of tile files. For Normal (chart mode) and CourseUp,
		/// every tile goes on one large bitmap whose canvas is turned around its center, by minus
		/// the user rotation or minus the COG, then cropped to the screen. For BackToNormal, tiles
		/// are drawn straight on a screen-sized bitmap, shifted by the chart offset. Rgb565 uses 2
		/// bytes per pixel instead of 4 and has no alpha, which suits opaque tiles.
		/// </summary>
		private bool RedrawChart(ChartResultBook chresult) 
		{
			int rows = chresult.Images.GetLength(0);
			int col = chresult.Images.GetLength(1);
			
			Bitmap tempBitmap;
			Canvas tempCanvas;
		
			float startLeft = 0;
			float startTop = 0;

			// The previous chart drawable is released before the new bitmap is made.
			if (ImgView.Drawable != null) {
				ImgView.Drawable.Dispose();
			}
			try {
				if (chresult.ChartDisplayState != ChartDisplayState.BackToNormal) {
	
					// Example: a 3 by 3 grid of 200 px tiles gives a 600 by 600 bitmap, turned
					// around (300, 300).
					tempBitmap = Bitmap.CreateBitmap(chartController.ImageWidth*col, chartController.ImageHeight*rows, Bitmap.Config.Rgb565);
					tempCanvas = new Canvas(tempBitmap);
										
					float rotateOffsetLeft 	= (chartController.ImageWidth*col) /2;
					float rotateOffsetTop 	= (chartController.ImageHeight*rows) /2;
					
					startLeft 				= 0;
					startTop 				= 0;
					
					// Save and the Restore further down bracket the rotation, so the canvas matrix
					// returns to normal before cropping.
					tempCanvas.Save(SaveFlags.Matrix);
						if (chresult.ChartDisplayState == ChartDisplayState.Normal){
							tempCanvas.Rotate(-(float)this.rotation, rotateOffsetLeft, rotateOffsetTop);
						}else{
							tempCanvas.Rotate (-(float)this.currCOG, rotateOffsetLeft, rotateOffsetTop);
						}

					Log.Info("STEP REdrawchart", "after rotate tempCanvas + courseup");
				}else{ //normalsize map
                    tempBitmap = Bitmap.CreateBitmap(chartController.ScreenInformation.Width, 
                                                     chartController.ScreenInformation.Height, Bitmap.Config.Rgb565);
					tempCanvas = new Canvas(tempBitmap);
					Log.Info("STEP REdrawchart", "after creating tempBitmap and tempCanvas");
					startLeft 				= (float)chresult.ChartOffsetX;
					startTop 				= (float)chresult.ChartOffsetY;
					Log.Info("STEP REdrawchart", "after startleft, startop : " + startLeft.ToString() + "/" + startTop.ToString());
				}
				
				for (int j = 0; j < rows; j++)
				{
					for (int i = 0; i < col; i++)
					{
						try {
							if (chresult.Images[j,i] != null) {
								var img = chresult.Images[j,i];
								// Each tile is decoded at the current tile size; a missing grid
								// entry leaves that area black.
								Bitmap tempBmp = ReadImageWithSizes(img, chartController.ImageWidth, chartController.ImageHeight);
					// draw the bitmap image taken from the file list via parameters
								tempCanvas.DrawBitmap(tempBmp, (chartController.ImageWidth*i)-startLeft, chartController.ImageHeight*j-startTop, null);
								tempBmp.Recycle ();
								tempBmp.Dispose();
							}
						}catch (Java.Lang.OutOfMemoryError) {
							return false;
						} catch (Exception e) {
							var msg = e.Message + ": RedrawChart: creating chart layout2";
							this.RunOnUiThread(() => Toast.MakeText (this, msg, ToastLength.Short).Show ());
							Log.Info("ERROR REdrawchart 2", msg);
							return false;
						}
					}
				}
										
				int rect_left;
				int rect_top; 

				if (chresult.ChartDisplayState != ChartDisplayState.BackToNormal)
				{
					// Centers the screen on the large bitmap and adds the chart offset. Example:
					// 600 px wide, screen 480 wide, offset 10 gives a left edge of (600 - 480) / 2
					// + 10 = 70.
					rect_left = (chartController.ImageWidth*col-chartController.ScreenInformation.Width)/2 + (int)chresult.ChartOffsetX;
					rect_top = (chartController.ImageHeight*rows-chartController.ScreenInformation.Height)/2  + (int)chresult.ChartOffsetY;
					Log.Info("STEP REdrawchart", "after offsetx, offsety : " + rect_left.ToString() + "/" + rect_top.ToString());
					Log.Info("STEP REdrawchart", "after chartoffsetx, chartoffsety : " + chresult.ChartOffsetX.ToString() + "/" + chresult.ChartOffsetY.ToString());
					tempCanvas.Restore();
					Log.Info("STEP REdrawchart", "after tempcanvas restore: ");
					Log.Info("STEP REdrawchart", "tempbitmap.width, height: " + tempBitmap.Width.ToString() + "/" + tempBitmap.Height.ToString());


					//cropping off the bitmap so that the chart will be positioned correctly (TOP LEFT CORNER)
                    Bitmap croppedBitmap = Bitmap.CreateBitmap(tempBitmap, rect_left, rect_top, tempBitmap.Width - rect_left,tempBitmap.Height - rect_top);
					Log.Info("STEP REdrawchart", "after cropped bitmap + courseup: ");
                    ImgView.SetImageDrawable(new BitmapDrawable(this.Resources, croppedBitmap));
					croppedBitmap.Dispose();
					Log.Info("STEP REdrawchart", "after cropped bitmap dispose + courseup: ");
				}else{
					ImgView.SetImageDrawable(new BitmapDrawable(this.Resources, tempBitmap));
				}

				tempCanvas.Dispose();
				tempBitmap.Dispose();
				return true;
			} catch (Java.Lang.OutOfMemoryError) {
				return false;
			} catch (Exception e) {
				var msg = e.Message + ": RedrawChart: creating chart layout1";
				this.RunOnUiThread(() => Toast.MakeText (this, msg, ToastLength.Short).Show ());
				Log.Info("ERROR REdrawchart 1", msg);
				return false;
			}
		}
		
		/// <summary>
		/// Positions and turns the ship marker. The ship bitmap is rotated by heading about its
		/// center. A rotation that is not a multiple of 90 makes the bitmap larger, so the margins
		/// use the rotated size to keep the marker centered on (x, y). When shipShown is false the
		/// marker is hidden.
		/// </summary>
		public void PlaceShip (int x, int y, double heading, bool shipShown)
		{
			try {
				
				ImageView shipImage = FindViewById<ImageView>(Resource.Id.shipImage);
				if (shipImage.Drawable != null) { shipImage.Drawable.Dispose(); }
				
				if (shipShown == true)
				{
				shipImage.Visibility = ViewStates.Visible;
				shipImage.BringToFront();
				Bitmap shipBitMap = BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.ship_middle2);
				
				Matrix matrix = new Matrix();
				matrix.PostRotate((float)heading, (shipBitMap.Width / 2), (shipBitMap.Height / 2));
				
				Bitmap rotatedshipBitMap = Bitmap.CreateBitmap(shipBitMap, 0, 0, shipBitMap.Width, shipBitMap.Height, matrix, true);
				shipImage.SetImageBitmap(rotatedshipBitMap);
				
				RelativeLayout.LayoutParams shipLayoutParams = new RelativeLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
				shipLayoutParams.SetMargins(x - (rotatedshipBitMap.Width / 2), y - (rotatedshipBitMap.Height / 2), 0, 0);
				shipImage.LayoutParameters = shipLayoutParams;
				shipBitMap.Dispose();
				rotatedshipBitMap.Dispose();
				}else{
					shipImage.Visibility = ViewStates.Gone;
				}
			}catch (Exception e) {
				var msg = e.Message + ": PlaceShip: ";
				this.RunOnUiThread(() => Toast.MakeText (this, msg, ToastLength.Short).Show ());
			}
		}
		
		/// <summary>
		/// Buoy scale from screen width: above 1280 px gives 1.6, 640 px or less gives 0.8,
		/// anything between gives 1. Example: 1080 px gives 1.
		/// </summary>
		private float SetBuoySizeFactorOnScreenWidth (){
			float returnValue = 1f;
			var metrics = ChartMetrics();
			if (metrics.X >1280){
				returnValue = 1.6f;}
			if (metrics.X <= 640){
				returnValue =  0.8f;}
			return returnValue;
		}
		/// <summary>
		/// Text scale from screen width: above 1920 px gives 2.5, above 1280 px gives 1.6,
		/// otherwise 1. A positive TextSize adds a tenth of its value. Example: 2560 px with
		/// TextSize 3 gives 2.5 + 0.3 = 2.8.
		/// </summary>
		private float SetTextSizeFactorOnScreenWidth (){
			float returnValue = 1f;
			var metrics = ChartMetrics();
			if (metrics.X >1280){
				returnValue = 1.6f;}
			if (metrics.X >1920){
				returnValue = 2.5f;}		
			if (TextSize > 0){
				returnValue = returnValue + (float)(TextSize/10.0);
			} 
			return returnValue;
		}
		
		#endregion
		#region Folder things
		/// <summary>
		/// Sets TeldanorFolder from the global folder and creates the subfolders. CreateDirectory
		/// does nothing for a folder that already exists, so this is safe to repeat on every start.
		/// </summary>
		private void CheckAppPath ()
		{
			TeldanorFolder = Teldanor.Mobile.MobileNav.Global.TeldanorFolder.AbsolutePath + "/";
			Directory.CreateDirectory(TeldanorFolder + "charts");
			Directory.CreateDirectory(TeldanorFolder + "db");
			Directory.CreateDirectory(TeldanorFolder + "Db");
			Directory.CreateDirectory(TeldanorFolder + "Symbols");
		}		

		/// <summary>
		/// Writable only when external storage is mounted read-write.
		/// </summary>
		public bool IsExternalStorageWritable() {
			string state = global::Android.OS.Environment.ExternalStorageState;
			if (global::Android.OS.Environment.MediaMounted.Equals(state)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Readable when mounted either read-write or read-only.
		/// </summary>
		public bool IsExternalStorageReadable() {
			string state = global::Android.OS.Environment.ExternalStorageState;
			if (global::Android.OS.Environment.MediaMounted.Equals(state) ||
			    global::Android.OS.Environment.MediaMountedReadOnly.Equals(state)) {
				return true;
			}
			return false;
		}
		#endregion
		/// <summary>
		/// get the setting of every app settings and setting the settings for the UI is here also
		/// </summary>
		private void GetAppSettings (){
			// Settings are stored as strings. A missing "true"/"false" value counts as on for
			// buoys, text, compass and both info panels, and as off for the keep-screen-on standby
			// option.
			var prefs = global::Android.App.Application.Context.GetSharedPreferences("MyAppSettings", FileCreationMode.Private);
			
			var showBuoyStr 	= prefs.GetString ("showBuoyStr", null);                   
			var showTextStr 	= prefs.GetString ("ShowTextStr", null);                   
			var TextSizeStr 	= prefs.GetString ("TextSizeStr",  "");                   
			var brightnessStr 	= prefs.GetString ("BrightnessStr", null);                   
			var standby 		= prefs.GetString ("showStandby", null);
			var showShipInfo 	= prefs.GetString ("showShipInfoStr", null);
			var showCompass 	= prefs.GetString ("showCompassStr", null);
			var showPositionInfo = prefs.GetString ("showPositionInfoStr", null);

			RelativeLayout compassLayout = FindViewById<RelativeLayout>(Resource.Id.compassLayout);                  
			LinearLayout parentWrapper = FindViewById<LinearLayout>(Resource.Id.parentWrapper);
			LinearLayout LocValueHor = FindViewById<LinearLayout>(Resource.Id.LocationValueHorizontal);
			LinearLayout LocLabelHor = FindViewById<LinearLayout>(Resource.Id.LocationLabelHorizontal);                  
			
			if (standby == "false" || standby == null) {
				this.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
			} else {
				this.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
			}                   
			if (showBuoyStr == "true" || showBuoyStr == null) {
				this.ShowBuoys = true; //string to bool
			} else {
				this.ShowBuoys = false;
			}                 
			if (showTextStr == "true" || showTextStr == null) {
				this.ShowText = true;
			} else {
				this.ShowText = false;
			}                   
			if (TextSizeStr == "") {
				this.TextSize = 0;//nothing was set
			} else {
				// Convert.ToInt16 throws on text that is not a number, which stops the settings
				// from being applied.
				this.TextSize = Convert.ToInt16(TextSizeStr); //change value of textsize
			}
                     
			if (brightnessStr != null) {
				WindowManagerLayoutParams attributes = new WindowManagerLayoutParams ();
				attributes.CopyFrom (this.Window.Attributes);
				// Brightness text is parsed with the current culture and applied to this window
				// only.
				attributes.ScreenBrightness = (float)Convert.ToDouble (brightnessStr);
				this.Window.Attributes = attributes;
				//Change buttonImage
				if (Convert.ToDouble (brightnessStr) * 10 < 4) {
					this.tbtnBrightness.SetBackgroundResource (Resource.Drawable.MoonBlack);
				} else if (Convert.ToDouble (brightnessStr) * 10 > 3 && Convert.ToDouble (brightnessStr) * 10 < 7) {
					this.tbtnBrightness.SetBackgroundResource (Resource.Drawable.MoonWhite);
				} else if (Convert.ToDouble (brightnessStr) * 10 > 6) {
					this.tbtnBrightness.SetBackgroundResource (Resource.Drawable.MoonGrey);
				}
			}
			if (showCompass == "true" || showCompass == null) {
				compassLayout.Visibility = ViewStates.Visible;
			} else {
				compassLayout.Visibility = ViewStates.Gone;
			}

			bool showLocPanel = false;
			if (showShipInfo == "true" || showShipInfo == null) {
				this.showShipInfo = true;
			} else {
				this.showShipInfo = false;
			}                   
			if (showPositionInfo == "true" || showPositionInfo == null) {
				showLocPanel = true;
			} else {
				showLocPanel = false;
			}                   
			if (showLocPanel == true) {
				LocLabelHor.Visibility = ViewStates.Visible;
			} else {
				LocLabelHor.Visibility = ViewStates.Gone;
			}

			if (this.showShipInfo == true) {
				LocValueHor.Visibility = ViewStates.Visible;
			} else {                     
				LocValueHor.Visibility = ViewStates.Gone;
			}               
			// The outer wrapper is hidden only when both the ship info and position panels are
			// off.
			if (this.showShipInfo == true || showLocPanel == true) {
				parentWrapper.Visibility = ViewStates.Visible;
			} else {
				parentWrapper.Visibility = ViewStates.Gone;
			}          	
		}
		
		/// <summary>
		/// check what type of chart is desired for drawing
		/// </summary>
		/// <returns></returns>
		private ChartDisplayState DisplayState ()
		{
			// Monitor with course-up gives CourseUp, monitor with north-up gives BackToNormal, and
			// chart mode gives Normal whatever the course mode. RedrawChart rotates for Normal and
			// CourseUp and draws unrotated for BackToNormal.
			ChartDisplayState state = ChartDisplayState.Normal;
			if (FollowCourse() == true && modeChart == chartMode.mMonitor) {
				state = ChartDisplayState.CourseUp;
			} else if (FollowCourse() == false && modeChart == chartMode.mMonitor) {
				state = ChartDisplayState.BackToNormal;
			} else if (modeChart == chartMode.mChart) {
                state = ChartDisplayState.Normal;
			}
			return state;

		}
		/// <summary>
		/// check if the course mode is course up
		/// </summary>
		/// <returns></returns>
		private bool FollowCourse ()
		{
			bool courseUp = false;//Normal
			if (modeCourse == courseMode.mUp) {
				courseUp = true;//CourseUp
			}
			return courseUp;
		}
		#region readImage
		/// <summary>
		/// reads the file and returns the bitmap
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		private Bitmap ReadImage(string filename)
		{
			BitmapFactory.Options bmOptions  = new BitmapFactory.Options();    
			Bitmap bitmapReturn  = BitmapFactory.DecodeFile(filename, bmOptions);
			
			return bitmapReturn;
		}
		
		/// <summary>
		/// The first pass reads only the image bounds, so the file is not decoded twice at full
		/// size. The second pass decodes with a power-of-two sample size, and the result is then
		/// scaled to exactly width by height unless the original width already matches. Example: an
		/// 800 by 800 file requested at 200 gets sample size 2, decodes to 400 by 400, and is
		/// scaled to 200 by 200.
		/// </summary>
		public Bitmap ReadImageWithSizes(string filename, int width, int height)
		{
			BitmapFactory.Options options = new BitmapFactory.Options();
			options.InJustDecodeBounds = true;
			BitmapFactory.DecodeFile(filename, options);                      
			Android.Util.Log.Debug("[BITMAP]", string.Format("Original width : {0}, and height : {1}", options.OutWidth, options.OutHeight));
			
			options.InSampleSize = CalculateInSampleSize(options, width, height);
			Android.Util.Log.Debug("[BITMAP]", string.Format("Downsampling factor : {0}",  CalculateInSampleSize(options, width, height)));
			
			options.InJustDecodeBounds = false;
			Bitmap bitmapReturn; 
			// OutWidth still holds the original width from the bounds pass here, because the
			// second decode happens after this test.
			if (options.OutWidth == width){
				bitmapReturn  = BitmapFactory.DecodeFile(filename, options);
			}else{
			bitmapReturn  = Bitmap.CreateScaledBitmap(BitmapFactory.DecodeFile(filename, options),width, height , false);
			}
			Android.Util.Log.Debug("[BITMAP]", string.Format("Downsampled width : {0}, and height : {1}", bitmapReturn.Width, bitmapReturn.Height));
			return bitmapReturn;
		}
		
		/// <summary>
		/// Doubles the sample size while half the image, divided by it, stays above the requested
		/// size in both directions. Example: 1000 by 600 requested at 200 by 200: halves are 500
		/// and 300; at size 1 both exceed 200, so it becomes 2; at 2 the height gives 150, so 2 is
		/// returned. Images no larger than requested keep 1.
		/// </summary>
		public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight) {
			// Raw height and width of image
			int height = options.OutHeight;
			int width = options.OutWidth;
			int inSampleSize = 1;
			
			if (height > reqHeight || width > reqWidth) {
				
				int halfHeight = height/2;
				int halfWidth = width/2;;
					
					// Calculate the largest inSampleSize value that is a power of 2 and keeps both
					// height and width larger than the requested height and width.
					while ((halfHeight / inSampleSize) > reqHeight && (halfWidth / inSampleSize) > reqWidth) {
						inSampleSize *=  2;
					}
			}
			return inSampleSize;
		}

		#endregion
		#region helpers
		/// <summary>
		/// checks if a network connection is available
		/// </summary>
		private void checkWifiConnections ()
		{
			// Any connected active network turns the indicator green, not only Wi-Fi.
			ConnectivityManager connect 	= (ConnectivityManager) this.GetSystemService(Android.Content.Context.ConnectivityService);
			NetworkInfo ni 					= connect.ActiveNetworkInfo;
			if (ni != null && ni.IsConnected) {
				this.tbtnWifi.SetBackgroundResource(Resource.Drawable.status_signal_green);
			} else {
                this.tbtnWifi.SetBackgroundResource(Resource.Drawable.status_signal_red);

			}
		}
		/// <summary>
		/// sets encoded string format to Bitmap stream
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		private Android.Graphics.Drawables.Drawable Base64StringToBitmap(string image)
		{
			Android.Graphics.Drawables.Drawable returnStream = null;
			if (image != null) {
				Stream encodeStream = new MemoryStream(Convert.FromBase64String(image));
				returnStream = Android.Graphics.Drawables.Drawable.CreateFromStream(encodeStream, null);
				encodeStream.Close();
                encodeStream.Dispose();
			}
			return returnStream;
		}
		/// <summary>
		/// get metrix of screen
		/// </summary>
		/// <returns></returns>
		private Point ChartMetrics ()
		{
			var display = this.WindowManager.DefaultDisplay;
			Point size = new Point();
			display.GetSize(size);
			HorizontalScrollView scrollbarView = FindViewById<HorizontalScrollView>(Resource.Id.ScrollBarView);
			RelativeLayout myLayLayout = FindViewById<RelativeLayout>(Resource.Id.relLayBackground); //using this to check chart screen real height
			size.Y = size.Y - myLayLayout.Height - scrollbarView.Height; //screen height - location window - action bar
			return size;
		}
		/// <summary>
		/// gets pixelvalue and converts it to dp values
		/// </summary>
		/// <param name="pixelValue"></param>
		/// <returns></returns>
		private int ConvertPixelsToDp(float pixelValue)
		{
			int dp = (int) ((pixelValue) / this.Resources.DisplayMetrics.Density);
			return dp;
		}
		#endregion
		#region TouchStuff
		/// <summary>
		/// Each touch goes to the pinch detector first. Only OvlView touches are handled. PointerUp
		/// marks a finished pinch and applies the new zoom step. Down records the start point and
		/// runs the checked tool: add a waypoint, select one within 35 px, or list AIS targets
		/// within 30 px. Up, when no pinch happened, either centers on the touched point (center
		/// mode) or pans the chart by the drag. The method always returns true, so OvlView keeps
		/// receiving the rest of the gesture.
		/// </summary>
		public bool OnTouch (View v, MotionEvent e)
		{
			_scaleDetector.OnTouchEvent(e);

			// Masking removes the pointer index bits, so a second finger's PointerUp matches the
			// case below.
			MotionEventActions action = e.Action & MotionEventActions.Mask;
			
			if (v.Id == Resource.Id.OvlView)
			{
				switch (action)
				{
				case MotionEventActions.PointerUp:
					TouchHelper.PointerUp = true;
					SetScalePointerImage();
					// Forced, so the zoom change draws even when a redraw is already running.
					SetNewLocation(CurrentPosition(), CurrentChartCenter(), true, false, true);
					break;
				case MotionEventActions.Down:
					global::Android.Util.Log.Debug("Touch", "Down: " + e.ToString());
					TouchHelper.IsDown = true;
					TouchHelper.StartPointX = e.GetX();
					TouchHelper.StartPointY = e.GetY();
				    try {
				        if (tbtnAddRoutePoint.Checked) {
                            var coor = chartController.XyToLatLon((int)e.GetX(), (int)e.GetY(), true);
                            if (coor != null)
                            {
                                RunOnUiThread(() =>
                                    {
                                        // The new waypoint's id is the list count before adding,
                                        // so ids follow insertion order starting at 0.
                                        routePlan.WayPointList.Add(new WayPoint(coor.Latitude, coor.Longitude, routePlan.WayPointList.Count, 0, false));
                                        // With no active waypoint, the added point becomes the active one.
                                        if (routePlan.SelectedWayPoint == null) {
                                            routePlan.SelectedWayPoint = routePlan.WayPointList[routePlan.WayPointList.Count - 1];
                                            routePlan.SelectedWayPoint.Selected = true;
                                            // Infinity as the last distance means any real
                                            // distance to the new target counts as closer.
                                            routePlan.LastDistanceToWayPoint = double.PositiveInfinity;
                                        }
                                        DrawFullRoute();
                                    });
                            }
                        }else if (tbtnEditRoutePoints.Checked) {
				            WayPoint p = routePlan.FindWaypoint(chartController.XyToLatLonRegion((int)e.GetX(), (int)e.GetY(), 35, true));
				            if (p != null) {
				                routePlan.SelectedWayPoint = p;
				                routePlan.ClearSelectedWayPoints(p);
				                DrawFullRoute();
				            }
				        }
                        else if (tbtnAisInfo.Checked)
                        {
                            var region = chartController.XyToLatLonRegion((int)e.GetX(), (int)e.GetY(), 30, true);
                            if (region != null)
                            {
                                GetTargetInfo(region);
                            }
                        }
                    } catch {}
                    break;
				case MotionEventActions.Scroll:
					global::Android.Util.Log.Debug("Touch", "onScroll1: " + e.ToString());
					break;
				case MotionEventActions.Up:
					Log.Debug("Touch", "Up: " + e.ToString());
					TouchHelper.IsDown = false;
					TouchHelper.IsUp = true;
					TouchHelper.EndPointX = e.GetX();
					TouchHelper.EndPointY = e.GetY();
				
					// Skips the pan after a pinch, since lifting the last finger of a pinch also
					// produces Up.
					if (TouchHelper.PointerUp == false) {
						try {  
							if(CenterButton.Checked){
		                 LatLonPoint point = chartController.XyToLatLon((int)e.GetX(), (int)e.GetY(), true);
		                 if(point!=null){
		                 startCoor.Lat = point.Latitude;
		                 startCoor.Lon = point.Longitude;
		                 SetChartPosition(new Positie() { Lat = point.Latitude, Lon = point.Longitude, Cog = currChartHeading});
		                 SetNewLocation(CurrentPosition(), startCoor, true,false,true);
		                 }
			      }else{
			    Log.Debug("Touch", "UP: **********");
                    try {
                        var screenMetrics = ChartMetrics();
                        var offsetX = (int)TouchHelper.EndPointX - screenMetrics.X / 2;
                        var offsetY = (int)TouchHelper.EndPointY - screenMetrics.Y / 2;

                        // Pans by the drag. The new center is the start point moved back by the
                        // end point's distance from the screen center. Example: screen 800 by 600,
                        // drag from (300, 200) to (500, 300): offsets are (100, 0), so the new
                        // center is the chart point under (200, 200), the old center (400, 300)
                        // minus the drag (200, 100).
                        LatLonPoint point = chartController.XyToLatLon((int)TouchHelper.StartPointX - offsetX, (int)TouchHelper.StartPointY - offsetY, true);
                        if (point != null)
                        {
                            startCoor.Lat = point.Latitude;
                            startCoor.Lon = point.Longitude;
                            SetChartPosition(new Positie() { Lat = point.Latitude, Lon = point.Longitude, Cog = currChartHeading });
                            SetNewLocation(CurrentPosition(), startCoor, true,false,true);}
                    } catch (Exception ex) {
						Log.Debug("Touch", "Error: " + ex.Message);
						var msg = ("MotionEventActions.Up:" + ex.Message);
						this.RunOnUiThread(() => Toast.MakeText (this, msg, ToastLength.Short).Show ());
                    }
			      }
						} catch (Exception ex) {
							
							Log.Debug("Touch", "Error: " + ex.Message);
						}
					}				
					// Cleared on every Up so the next single-finger gesture pans again.
					TouchHelper.PointerUp = false;
					break;
				}
			}
			return true;
		}
		/// <summary>
		/// Same rule as checkZoomButtons, applied after a pinch.
		/// </summary>
		private void SetScalePointerImage (){
			//zoom mode
			if(scalePointer == imagescale.Length - 1){zoomOut.Alpha = 0.25f;zoomOut.Enabled = false;}
			if(scalePointer < imagescale.Length - 1){zoomOut.Alpha = 1f;zoomOut.Enabled = true;}
			if(scalePointer > 0){zoomIn.Alpha = 1f;zoomIn.Enabled = true;}
			if(scalePointer == 0){zoomIn.Alpha = 0.25f;zoomIn.Enabled = false;}
		}
		
		/// <summary>
		/// Both orientations re-read the chart size the same way, then a forced redraw applies it.
		/// </summary>
		public override void OnConfigurationChanged (Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);
			if (newConfig.Orientation == Orientation.Portrait) {
				var metrics = ChartMetrics();
				chartController.ScreenInformation.Width = metrics.X;
				chartController.ScreenInformation.Height = metrics.Y;
			} else if (newConfig.Orientation == Orientation.Landscape) {
				var metrics = ChartMetrics();
				chartController.ScreenInformation.Width = metrics.X;
				chartController.ScreenInformation.Height = metrics.Y;
			}
			
			Positie currentPosShip = CurrentPosition();
			SetNewLocation(currentPosShip, CurrentChartCenter(), true,false,true);
		}
		#endregion
		/// <summary>
		/// The picker's OK goes to dialogPickChart_okPressed, which switches to chart mode at the
		/// chosen place.
		/// </summary>
		public void ShowGoToChartDialog ()
		{
			PickPlaceDialogFragment dialogPickChart = new PickPlaceDialogFragment();
			dialogPickChart.okPressed +=	new OkPressedPickChartHandler(dialogPickChart_okPressed);
			dialogPickChart.Show(this.SupportFragmentManager, "dialog");
			
		}

		/// <summary>
		/// Switches to chart mode at the picked place. The center is stored before SetButtonState,
		/// so SetButtonState finds a center and does not open the picker again. When the dialog has
		/// no position, the new Positie's own coordinates are used.
		/// </summary>
		private void dialogPickChart_okPressed(object sender, DialogPickChartArgs args){

				modeChart = chartMode.mChart; 
				ChartButton.Checked = true;
                var tempPosition = new Positie();
                if (args.Position != null)
                {
                    tempPosition.Lat = args.Position.Latitude;
                    tempPosition.Lon = args.Position.Longitude;
                }
                SetChartPosition(new Positie() {Lat = tempPosition.Lat, Lon = tempPosition.Lon, Cog = currChartHeading});
				SetButtonState();
                 SetNewLocation(CurrentPosition(), tempPosition, true, true, true);
		}
		
		public void ShowGoToLatLonDialog()
		{
			JumpToDialogFragment goToLatLonDialog = new JumpToDialogFragment();
			goToLatLonDialog.OkPressed += new DialogEventHandler(dialogGoToLatLon_OkPressed);
			goToLatLonDialog.Show(SupportFragmentManager, "dialog");
		}

		/// <summary>
		/// Turns degrees and minutes into decimal degrees by truncating minutes to hundredths.
		/// Example: 52 degrees 30 minutes: 30/60 = 0.5 gives 50 and "52.50", so 52.5; 4 degrees 15
		/// minutes gives "4.25". Minutes are parsed with the current culture, and the joined text
		/// with the invariant culture.
		/// </summary>
		private void dialogGoToLatLon_OkPressed(object sender, DialogEventArgs args){
			var lonMins = Convert.ToDouble(args.LonMinutes);
			var lonHundredths = (int)((lonMins/60) * 100);
			var lonClean = args.LonDegrees + "." + lonHundredths.ToString("00");

			var latMins = Convert.ToDouble(args.LatMinutes);
			var latHundredths = (int)((latMins/60) * 100);
			var latClean = args.LatDegrees + "." + latHundredths.ToString("00");

			Positie tempPosition = new Positie();
			tempPosition.Lat = Convert.ToDouble(latClean, CultureInfo.InvariantCulture);
			tempPosition.Lon = Convert.ToDouble(lonClean, CultureInfo.InvariantCulture);
			currChartLat = tempPosition.Lat;
			currChartLon = tempPosition.Lon;
		
			ChartButton.Checked = true;
			MonitorButton.Checked = false;
			tbtnAddRoutePoint.Checked = false;
			tbtnEditRoutePoints.Checked = false;	
			modeChart = chartMode.mChart;
			// The same point is passed as ship and chart position with the ship hidden, so the
			// chart is drawn around the target.
			SetNewLocation(tempPosition, tempPosition, false, true, true);

			// When charts exist for the point, a red marker takes over the ship view at the screen
			// center; otherwise a toast says no charts.
			if (chartController.LastChartBook != null){
				if (chartController.LastChartBook.State != ChartResult.NoChartInstalledForPosition){ 

					LatLonPoint chartCenterLatLon = new LatLonPoint(tempPosition.Lat, tempPosition.Lon);
	
					var x 					= chartController.ScreenInformation.Width / 2;
					var y 					= chartController.ScreenInformation.Height / 2;
					ImageView shipImage 	= FindViewById<ImageView>(Resource.Id.shipImage);
					Bitmap shipBitMap 		= BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.MarkerMapRed);
					shipImage.SetImageBitmap(shipBitMap);
					shipImage.Visibility 	= ViewStates.Visible;
					shipImage.BringToFront();
					RelativeLayout.LayoutParams shipLayoutParams = new RelativeLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
					shipLayoutParams.SetMargins(x - (shipBitMap.Width / 2), y - (shipBitMap.Height / 2), 0, 0);
					shipImage.LayoutParameters = shipLayoutParams;
				}else{
					var msg = "No charts for position!";
					RunOnUiThread(() => Toast.MakeText(this, msg, ToastLength.Short).Show());
				}
			}else{
				var msg = "No charts for position!";
				RunOnUiThread(() => Toast.MakeText(this, msg, ToastLength.Short).Show());
			}
		}
		
		/// <summary>
		/// calculates the end point of a line of length 600 from a start point at an angle
		/// </summary>
		/// <param name="start"></param>
		/// <param name="angle"></param>
		/// <returns></returns>
		public XyPoint FromAngle (XyPoint start, double angle)
		{
			double toX 				= (start.X + 600 * Math.Cos(angle));
			double toY 				= (start.Y + 600 * Math.Sin(angle));//600 is length

			XyPoint toPoint 		= new XyPoint((int)toX,(int)toY);
			return toPoint;
		}
		#region LocationHandling
		/// <summary>
		/// Stores chart center and heading; it does not redraw.
		/// </summary>
		void SetChartPosition (Positie tposChart)
		{
			currChartHeading = tposChart.Cog;
			currChartLat = tposChart.Lat;
			currChartLon = tposChart.Lon;
		}
		/// <summary>
		/// Copies the ship position and replaces its latitude and longitude with the chart point at
		/// the screen center, keeping COG and SOG. Returns null before the first position.
		/// </summary>
		private Positie GetCurrentPositionOfCenter (){
			var pos = CurrentPosition();
			if (pos == null)
				return null;

			var latlon = chartController.XyToLatLon(chartController.ScreenInformation.Width/2, chartController.ScreenInformation.Height/2, true);
			if (latlon != null){
				pos.Lat = latlon.Latitude;
				pos.Lon = latlon.Longitude;
			}
			return pos;
		}

		/// <summary>
		/// A new object on every call, so callers can change it without touching the stored center.
		/// </summary>
		private Positie CurrentChartCenter ()
		{
			if (Double.IsNaN(currChartLat)) {
				return null;
			}
			
			return new Positie() { Lat = currChartLat, Lon = currChartLon, Cog = currChartHeading};
		}
		
		/// <summary>
		/// A new object with the stored ship values, or null before the first position.
		/// </summary>
		private Positie CurrentPosition ()
		{
			if (Double.IsNaN(currLat)) {
				return null;
			}
			
			return new Positie() { Lat = currLat, Lon = currLon, Cog = currCOG, Sog = currSOG};
		}
		#endregion
		#region LiveAIS Functions

		/// <summary>
		/// Binds with AutoCreate, then starts the transponder service with host localhost and port
		/// 53001. The extras are added after BindService and before StartService.
		/// </summary>
		private void StartAisTransponderService()
		{
			aisTransponderService = new Intent(this, typeof(AisTransponderService));
			aisTransponderServiceConnection = new AisTransponderServiceConnection(this);
			
			aisTransponderServiceConnection.ServiceConnection +=(aisTransponderServiceConnection_ServiceConnection);
			aisTransponderServiceConnection.ServiceDisConnection +=(aisTransponderServiceConnection_ServiceDisConnection);
			
			this.BindService(aisTransponderService, aisTransponderServiceConnection, Bind.AutoCreate);
			aisTransponderService.PutExtra("host", "localhost");
			aisTransponderService.PutExtra("port", 53001);
			
			this.StartService(aisTransponderService);
		}

		void aisTransponderServiceConnection_ServiceConnection (object sender)
		{
			// EndService reports the end of a transponder read or write; MainActivity_EndService
			// handles it.
			aisTransponderServiceBinder.GetAisTransponderService().EndService += MainActivity_EndService;
		}

		/// <summary>
		/// Both outcomes post their UI work through RunOnUiThread. The toast text depends on the
		/// service's Sent flag.
		/// </summary>
		void MainActivity_EndService (object sender)
		{	var service = (AisTransponderService)sender;
			// A reload (Update) refills the voyage dialog, which also stops its progress bar.
			if (service.Update) {
				service.Update = false;
				RunOnUiThread(() => customAisVoyageSettingsDialog.initializeSettings());
			} else {
				RunOnUiThread(() => Toast.MakeText (this, service.Sent ? "Data sent to transponder!" : "No connection with the transponder!", ToastLength.Short).Show());
			}
		}

		void aisTransponderServiceConnection_ServiceDisConnection (object sender)
		{	
			// Detached on disconnect so a later connection does not attach the handler twice.
			aisTransponderServiceBinder.GetAisTransponderService().EndService -= MainActivity_EndService;
		}

		/// <summary>
		/// Acts only when the AIS purchase is owned. It reads the AIS settings, starts both
		/// services if AIS is on and not yet started, and replaces the one-second timer. The timer
		/// callback runs on a thread-pool thread and hands drawing to RedrawAIS, which posts to the
		/// UI thread. Once AisActive turns false, the next tick disposes the timer. Example:
		/// switching AIS off stops the redraws within about a second.
		/// </summary>
		public void TurnOnAis ()
		{
			if (AisOption) {
				tbtnAIS.Visibility = ViewStates.Visible;

				GetAisSettings ();
				if (this.AisActive == true && aisService == null) {
					this.StartAisService ();
					this.StartAisTransponderService ();
				}
				if (_aisTimer != null) {
					_aisTimer.Dispose ();
				}
				
				_aisTimer = new System.Threading.Timer (o => {
					if (AisActive == true) {
						if (chartController.LastChartBook != null && chartController.LastChartBook.ChartItems != null) {
							RedrawAIS (chartController.LastChartBook);
						}
					}else{
						if (_aisTimer!=null){
							_aisTimer.Dispose();
						}
					}
				}, null, 0, 1000);
				tbtnAisInfo.Visibility = ViewStates.Visible;
			} else {
				tbtnAIS.Visibility = ViewStates.Gone;
				tbtnAisInfo.Visibility = ViewStates.Gone;
			}
		}
		
		/// <summary>
		/// starts the ais service using binding and intent technique
		/// </summary>
		private void StartAisService ()
		{
			// Passes connection settings and the database folder as extras, marks AIS active and
			// starts the service. DroppedFirst goes to 0 after this, so only the first start in
			// this activity sends 1. firstPosition makes the first VDO redraw.
			string folder = this.TeldanorFolder + "Db/";
			
			
			aisService = new Intent(this, typeof(AisService));
			aisServiceConnection = new AisServiceConnection(this);
			
			aisServiceConnection.ServiceConnection +=(serviceConnection_ServiceConnection);
			aisServiceConnection.ServiceDisConnection +=(serviceConnection_ServiceDisConnection);
			
			this.BindService(aisService, aisServiceConnection, Bind.AutoCreate);
			aisService.PutExtra("host",    this.Host);
			aisService.PutExtra("port",    this.Port);
			aisService.PutExtra("range",      this.Range);
			aisService.PutExtra("dbpath", folder);
			aisService.PutExtra("drop", DroppedFirst);
			aisService.PutExtra("storeInDb", true);
			this.AisActive = true;
			this.StartService(aisService);
			DroppedFirst = 0; 
			firstPosition = true;
		}

		/// <summary>
		/// On disconnect the handlers are detached and the app goes back to platform location
		/// updates.
		/// </summary>
		private void serviceConnection_ServiceDisConnection (object sender)
		{   
			aisServiceBinder.GetAisService().VDOReceived -= MainActivity_VDOReceived;
			aisServiceBinder.GetAisService().TCIPCommError -= MainActivity_TCIPCommError;

			firstPosition = true;
			SetNewLocationCriteria(Accuracy.Fine, Power.Medium);
		}

		/// <summary>
		/// Once bound, own-ship VDO replaces the platform location, so location updates are
		/// removed. The VDO and VDM filters are pushed to the service before the handlers are
		/// attached.
		/// </summary>
		private void serviceConnection_ServiceConnection (object sender)
		{
			LocMgr.RemoveUpdates(this);
			this.aisServiceBinder.GetAisService().AllowVDM = AllowVDM;
			this.aisServiceBinder.GetAisService().AllowVDO = AllowVDO;
			aisServiceBinder.GetAisService().VDOReceived += (MainActivity_VDOReceived);	
			aisServiceBinder.GetAisService().TCIPCommError += (MainActivity_TCIPCommError);
			tbtnAIS.SetBackgroundResource(Resource.Drawable.periaislight);
		}

		void MainActivity_TCIPCommError (object sender, TCIPCommErrorEventArgs args)
		{
			this.RunOnUiThread(()=> {
				Toast.MakeText (this, args.Message, ToastLength.Short).Show();
				// AIS stays off until switched on again, also on the next resume.
				global::Android.App.Application.Context.GetSharedPreferences("MyAisAppSettings", FileCreationMode.Private).Edit().PutBoolean("aisActive", false).Commit();
				if (aisServiceIsBound == true && aisServiceBinder != null) {
					StopAisService();
				}
			});
		}
		
		/// <summary>
		/// Ignored while the activity is stopped or a simulation runs. Otherwise the own-ship VDO
		/// becomes the ship position, the saved voyage is refreshed from it, and an unforced redraw
		/// follows.
		/// </summary>
		void MainActivity_VDOReceived (object sender)
		{
			if (IsActivityActive == true && GpsSimulator.SimActive == false) {
				AIS_NMEA nmea = aisServiceBinder.GetAisService().AisVDOData();
				Positie posShip = new Positie();
				posShip.Lat = nmea.Latitude;
				posShip.Lon = nmea.Longitude;
				posShip.Cog = nmea.Cog;
				posShip.Sog = nmea.Sog;
				GetOwnShipValues();
				SetNewLocation(posShip, CurrentChartCenter(), true, false);
			}
		}

		//stop service here
		private void StopAisService ()
		{
			// Always leaves AIS inactive with the bound flag and binder cleared. Services are
			// stopped, unbound and disposed only when an AIS service intent exists. Handlers are
			// detached while the binder is still set, and the app then goes back to platform
			// location and shows the disabled AIS icon.
			this.AisActive = false;
			if (aisService != null) {
				this.StopService (aisService);
				if (aisTransponderService!=null){
					this.StopService (aisTransponderService);
				}
				if (this.aisServiceIsBound == true) {		
					aisServiceBinder.GetAisService().StopAis();			
					aisServiceBinder.GetAisService().VDOReceived -= MainActivity_VDOReceived;
					aisServiceBinder.GetAisService().TCIPCommError -= MainActivity_TCIPCommError;
				}
				this.UnbindService (aisServiceConnection);
				if (aisTransponderServiceConnection != null) {
					this.UnbindService (aisTransponderServiceConnection);
					aisTransponderServiceConnection = null;
					aisTransponderService = null;
				}
				aisServiceConnection.Dispose();	
				aisServiceConnection = null;
				if (aisService != null) {
					aisService.Dispose ();
					aisService = null;	
				}
				firstPosition = true;
				SetNewLocationCriteria (Accuracy.Fine, Power.Medium);
				tbtnAIS.SetBackgroundResource(Resource.Drawable.periaisdisabled);
			}

			aisServiceIsBound = false;
			aisServiceBinder = null;
		}
		
		/// <summary>
		/// Posts notification id 0, which opens this activity when tapped.
		/// </summary>
		private void CallServiceMethode_Click (object sender, EventArgs e)
		{          
			NotificationManager notManager = ((NotificationManager)GetSystemService (Context.NotificationService));
			Notification noti = new Notification (Resource.Drawable.msg_unread, "Message from AIS service");
			
			var pIntent = PendingIntent.GetActivity (this, 0, new Intent (this, typeof(MainActivity)), 0);
			
			noti.SetLatestEventInfo (this, "AIS Service Notification", "Message from AIS service",  pIntent);
			
			notManager.Notify (0, noti);
		}

		//VesselInfoToast
		private void GetTargetInfo (ChartRegion region)
		{
			List<AIS_NMEA> ais = this.AisList;
			var regionLimitedAis = ais.Where(p => p.Latitude <= region.LatNorth
			               		&& p.Longitude >= region.LonWest
			               		&& p.Latitude >= region.LatSouth
			                    && p.Longitude <= region.LonEast).ToList();
			
			if (regionLimitedAis != null && regionLimitedAis.Count > 0) {
				AisInfoDialog dialog = new AisInfoDialog(){ListItems = regionLimitedAis};
				dialog.Show(SupportFragmentManager, "dialog");
				
			}
		}
		
		/// <summary>
		/// With the FT312D accessory, host and port are fixed to localhost:53000 whatever is
		/// stored. Otherwise the stored host is used and a port that is not a number falls back to
		/// 10110. AisActive is always taken from the stored preference.
		/// </summary>
		private void GetAisSettings ()
		{
			var prefs = global::Android.App.Application.Context.GetSharedPreferences("MyAisAppSettings", FileCreationMode.Private);
			string hostDefault = "10.0.0.1";
			string port = "10110";
			this.Ft312d = prefs.GetBoolean ("ft312d", false);
			if (Ft312d == true) {
				Host = "localhost";
				Port = 53000;
			} else {
				this.Host = prefs.GetString("host", hostDefault);
				// Text that is no number gives the default.
				this.Port = int.TryParse(prefs.GetString("port", port), out int p) ? p : 10110;
			}
			// A range that is not a number falls back to 100; example: "abc" gives 100.
			this.Range = int.TryParse(prefs.GetString ("range", "100"), out int r) ? r : 100;
			this.AllowVDO = prefs.GetBoolean("allowVDO", true);
			this.AllowVDM = prefs.GetBoolean("allowVDM", true);
			this.AisActive = prefs.GetBoolean("aisActive", false);

		}

		/// <summary>
		/// Fills the AIS settings dialog with the current values; dialogAis_OkPressed applies its
		/// result.
		/// </summary>
		void tbtnAIS_Click (object sender, EventArgs e)
		{
			AisSettingsDialogFragment dialog = new AisSettingsDialogFragment();
			dialog.okPressed += (dialogAis_OkPressed);
			dialog.IsAisActive = this.AisActive;
			dialog.AndroidAccessoryFT312D = this.Ft312d;
			dialog.Host = this.Host;
			dialog.Port = this.Port;
			dialog.Range = this.Range;
			dialog.AllowVDO = this.AllowVDO;
			dialog.AllowVDM = this.AllowVDM;
			dialog.Show(this.SupportFragmentManager, "AisSettingsDialog");
		}
		

		void dialogAis_OkPressed (object sender)
		{
			// GetAisSettings runs right after and replaces AisActive with the stored aisActive
			// preference, so the saved value decides the branch below.
			this.AisActive = (sender as AisSettingsDialogFragment).IsAisActive;
			GetAisSettings ();
			if (this.AisActive) {
				// A missing transponder service is started on its own before the AIS service is
				// checked.
				if (aisTransponderService == null) {
					this.StartAisTransponderService ();
				}
				if (aisService == null) {
					this.StartAisService ();
				} else {
					// Restarting an existing service picks up a changed host, port or range. The
					// stop also unbinds the transponder service, so it is bound again.
					StopAisService ();
					this.StartAisService ();
					this.StartAisTransponderService ();
				}
				TurnOnAis ();
			} else {

					// Turning AIS off shows the disabled icon. If a service was running, it is
					// stopped and the AIS overlay cleared through the shared AIS canvas.
					tbtnAIS.SetBackgroundResource(Resource.Drawable.periaisdisabled);
				if (aisService != null) {
					StopAisService ();
					if (OvlAIS.Drawable != null) {
						OvlAIS.Drawable.Dispose ();
						OvlAIS.Drawable.InvalidateSelf ();
						OvlAIS.Draw(tempAisCanvas);
						tempAisCanvas.DrawColor(Android.Graphics.Color.Transparent, PorterDuff.Mode.Clear);
					}
				}
			}
		}
		#endregion LiveAIS functions

		/// <summary>
		/// Show is posted with RunOnUiThread; called from the UI thread, as in OnCreate, it runs at
		/// once, so the returned dialog is already showing.
		/// </summary>
		public ProgressDialog ShowProgress (string title, string message)
		{
			var pr = new ProgressDialog (this);
			RunOnUiThread (() => {
				pr.SetTitle (title);
				pr.SetMessage (message);
				pr.Show();});
			return pr;
		}
	}
}
