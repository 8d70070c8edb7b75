/*
 * Lets the user edit their own vessel's AIS voyage and ship data in a dialog fragment with three
 * tabs: general, voyage and ship settings. OnCreateView connects the widgets and opens the shared
 * SQLite file of AIS type tables. It fills the spinners from those tables and then calls
 * initializeSettings, which fills each field from the aisVoyage property when that holds a value
 * and from the stored preferences otherwise. On OK, validation must find no empty field;
 * saveSettings then writes the form to preferences, and OkAisVoyageSettingsPressed receives the
 * snapshot that settingsToObject builds. The reload icon raises LoadAisVoyageSettingsPressed with
 * the same kind of snapshot, and the activity's orientation stays locked while the dialog is up.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Text;

using Teldanor.AIS.Types;
using Teldanor.Mobile;
using Teldanor.MobileNav.AIS;
using ReportingRate = Teldanor.MobileNav.AIS.ReportingRate;
using Java.IO;

using SQLite;

namespace Teldanor.MobileNav
{
    /// <summary>
    /// Switching tabs only toggles the visibility of three layouts inside one view. So every field
    /// keeps its text when the tab changes, and validation can reach fields on hidden tabs.
    /// </summary>
    class CustomAisVoyageSettingsDialog : Android.Support.V4.App.DialogFragment
    {
        /// <summary>
        /// Set by switchTabs to whatever name it was given, including a name it has no case for.
        /// </summary>
        private string activeTab = "general";

        /// <summary>
        /// Snapshot of the form, built anew by each settingsToObject call. Both events hand it out,
        /// and saveSettings reads the ship type ids from it, so it must be rebuilt before either
        /// use.
        /// </summary>
        private AisVoyage savedAisVoyage;

        private Button btnOkAisVoyageSettings;
        private Button btnCancelAisVoyageSettings;
        private Button btnGeneralTab;
        private Button btnVoyageTab;
        private Button btnShipSettingsTab;

        private LinearLayout llGenTab;
        private LinearLayout llVoyage;
        private LinearLayout llShipSettings;

        private EditText txtMMSI;
        private EditText txtENI;
        private EditText txtCallSign;
        private EditText txtShipName;
        private Spinner spRepRate;
        private EditText txtDraught;
        private EditText txtAirdraught;
        private Spinner spNavStat;
        private EditText txtAssistingTugs;
        private TextView txtStatusBlueSign;
        private Spinner spShipTypeImo;
        private Spinner spShipTypeEri;
        private Spinner spHazardousCargo;
        private Spinner spLoaded;
        private EditText txtCrew;
        private EditText txtSupportingPersonnel;
        private EditText txtPassengers;
        private EditText txtPersonsOnBoard;
        private EditText txtDestination;
        private EditText txtEta;
        private EditText txtLength;
        private EditText txtBeam;
        private Spinner spTransponder;
        private ImageView imgReload;
        private ProgressBar pgbLoadingData;

        /// <summary>
        /// Banner that validation shows when at least one field is empty; each validation run hides
        /// it again first.
        /// </summary>
        private LinearLayout aisVoyageSettingsEmptyFields;

        /// <summary>
        /// Raised only after validation finds no empty field and saveSettings has committed, just
        /// before the dialog dismisses itself.
        /// </summary>
        public event DialogAisVoyagesSettingsHandler OkAisVoyageSettingsPressed;
        /// <summary>
        /// Raised from the reload icon without any validation, so the snapshot it carries may hold
        /// zeros and empty strings.
        /// </summary>
        public event DialogLoadAisVoyagesSettingsHandler LoadAisVoyageSettingsPressed;

        /// <summary>
        /// Voyage data to show. If it is null when the view is created, an empty AisVoyage replaces
        /// it, so later reads need no null check. A zero, null or empty member counts as not set
        /// and lets the stored preference show instead.
        /// </summary>
        public AisVoyage aisVoyage { get; set; }

        /// <summary>
        /// This is static, so each dialog created replaces the connection held for all instances.
        /// Each OnCreateView closes the one held and opens a fresh connection.
        /// </summary>
        internal static SQLiteConnection aisTypesDB;

        /// <summary>
        /// App folder and its db subfolder. Both are created when missing, before the database is
        /// opened in them.
        /// </summary>
        Java.IO.File dir;
        Java.IO.File dirDB;

        /// <summary>
        /// Rows read from each type table on every OnCreateView. For the ship types, a voyage and
        /// the preferences store the row id, not the spinner position.
        /// </summary>
        IList<ShipTypeImo> shipTypeImoList;
        IList<ShipTypeEri> shipTypeEriList;
        IList<ReportingRate> reportingRateList;
        IList<Teldanor.MobileNav.AIS.NavigationalStatus> navigationalStatusList;
        IList<Teldanor.MobileNav.AIS.HazardousCargo> hazardousCargoList;
        IList<Loaded> loadedList;
        IList<Transponder> transponderList;

        /// <summary>
        /// Display texts in the same order as the rows above, so spinner position n is row n of the
        /// query result. For navigational status, hazardous cargo and loaded, the position is cast
        /// straight to and from the enum, so those tables' row order must follow the enum
        /// numbering.
        /// </summary>
        List<string> shipTypeImoListDescriptions;
        List<string> shipTypeEriListDescriptions;
        List<string> reportingRateNames;
        List<string> navigationalStatusNames;
        List<string> hazardousCargoNames;
        List<string> loadedNames;
        List<string> transponderNames;

        /// <summary>
        /// Builds the view each time the dialog is created: binds widgets and handlers, reopens the
        /// type database, fills the spinners, then fills the fields. The adapters must be in place
        /// before initializeSettings, because its SetSelection calls pick positions in them.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {

            // Must run before any content is added to the window, since Android refuses a window
            // feature request after that.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            View view = inflater.Inflate(Resource.Layout.CustomAisVoyagesSettingsView, container, true);

            aisVoyageSettingsEmptyFields = view.FindViewById<LinearLayout>(Resource.Id.aisVoyageSettingsEmptyFields);

            btnOkAisVoyageSettings = view.FindViewById<Button>(Resource.Id.btnOkAisVoyageSettings);
            btnCancelAisVoyageSettings = view.FindViewById<Button>(Resource.Id.btnCancelAisVoyageSettings);
            btnGeneralTab = view.FindViewById<Button>(Resource.Id.btnGeneralTab);
            btnVoyageTab = view.FindViewById<Button>(Resource.Id.btnVoyageTab);
            btnShipSettingsTab = view.FindViewById<Button>(Resource.Id.btnShipSettingsTab);

            llGenTab = view.FindViewById<LinearLayout>(Resource.Id.llGenTab);
            llVoyage = view.FindViewById<LinearLayout>(Resource.Id.llVoyage);
            llShipSettings = view.FindViewById<LinearLayout>(Resource.Id.llShipSettings);

            txtMMSI = view.FindViewById<EditText>(Resource.Id.txtMMSI);
            txtENI = view.FindViewById<EditText>(Resource.Id.txtENI);
            txtCallSign = view.FindViewById<EditText>(Resource.Id.txtCallSign);
            txtShipName = view.FindViewById<EditText>(Resource.Id.txtShipName);
            spRepRate = view.FindViewById<Spinner>(Resource.Id.spRepRate);
            txtDraught = view.FindViewById<EditText>(Resource.Id.txtDraught);
            txtAirdraught = view.FindViewById<EditText>(Resource.Id.txtAirdraught);
            spNavStat = view.FindViewById<Spinner>(Resource.Id.spNavStat);
            txtAssistingTugs = view.FindViewById<EditText>(Resource.Id.txtAssistingTugs);
            txtStatusBlueSign = view.FindViewById<TextView>(Resource.Id.txtStatusBlueSign);
            spShipTypeImo = view.FindViewById<Spinner>(Resource.Id.spShipTypeImo);
            spShipTypeEri = view.FindViewById<Spinner>(Resource.Id.spShipTypeEri);
            spHazardousCargo = view.FindViewById<Spinner>(Resource.Id.spHazardousCargo);
            spLoaded = view.FindViewById<Spinner>(Resource.Id.spLoaded);
            txtCrew = view.FindViewById<EditText>(Resource.Id.txtCrew);
            txtSupportingPersonnel = view.FindViewById<EditText>(Resource.Id.txtSupportingPersonnel);
            txtPassengers = view.FindViewById<EditText>(Resource.Id.txtPassengers);
            txtPersonsOnBoard = view.FindViewById<EditText>(Resource.Id.txtPersonsOnBoard);
            txtDestination = view.FindViewById<EditText>(Resource.Id.txtDestination);
            txtEta = view.FindViewById<EditText>(Resource.Id.txtEta);
            txtLength = view.FindViewById<EditText>(Resource.Id.txtLength);
            txtBeam = view.FindViewById<EditText>(Resource.Id.txtBeam);
            spTransponder = view.FindViewById<Spinner>(Resource.Id.spTransponder);

            imgReload = view.FindViewById<ImageView>(Resource.Id.imgReload);
            pgbLoadingData = view.FindViewById<ProgressBar>(Resource.Id.pgbLoadingData);

            imgReload.Click += new EventHandler(imgReload_Click);

            // Not focusable, so a tap opens the picker instead of the keyboard. The text comes
            // only from the picker or from initializeSettings.
            txtEta.Focusable = false;
            txtEta.Click += (sender, e) =>
            {
                DateTime pickerDateTime;

                // An empty box starts the picker at today's midnight.
                if (txtEta.Text == "")
                {
                    pickerDateTime = DateTime.Today;
                }
                else
                {
                    // Parsed with the current culture, which matches the DateTime.ToString output
                    // that the picker handler and initializeSettings write. Text that does not
                    // parse makes Convert throw.
                    pickerDateTime = System.Convert.ToDateTime(txtEta.Text);
                }

                // The picker's OK result comes back through
                // customDateTimePickerDialog_okDateTimePickerPressed, which overwrites txtEta.
                CustomDateTimePickerDialog dateTimePicker = new CustomDateTimePickerDialog();
                dateTimePicker.dateTime = pickerDateTime;
                dateTimePicker.okDateTimePickerPressed += new OkDateTimePickerPressed(customDateTimePickerDialog_okDateTimePickerPressed);
                dateTimePicker.Show(FragmentManager, "DateTimePicker");
            };

            // Every change to crew, supporting personnel or passengers recomputes the
            // persons-on-board total. These handlers also fire when initializeSettings sets the
            // three texts.
            txtCrew.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>(txtCrew_TextChanged);
            txtSupportingPersonnel.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>(txtSupportingPersonnel_TextChanged);
            txtPassengers.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>(txtPassengers_TextChanged);
            
            btnOkAisVoyageSettings.Click += new EventHandler(btnOkAisVoyageSettings_Click);

            btnCancelAisVoyageSettings.Click += new EventHandler(btnCancelAisVoyageSettings_Click);

            btnGeneralTab.Click += new EventHandler(btnGeneralTab_Click);
            btnVoyageTab.Click += new EventHandler(btnVoyageTab_Click);
            btnShipSettingsTab.Click += new EventHandler(btnShipSettingsTab_Click);

            dir = Mobile.MobileNav.Global.TeldanorFolder;
            dirDB = new Java.IO.File(dir + "/db");

            // Mkdirs creates any missing parent folders and does nothing when they already exist,
            // so it is repeatable on every open.
            dir.Mkdirs();
            dirDB.Mkdirs();

            if (aisTypesDB != null)
            {
                aisTypesDB.Close();
            }

            // The path is the same every time, aisTypes.db under the db folder, so every dialog
            // instance reads the same tables.
            aisTypesDB = new SQLiteConnection(System.IO.Path.Combine(dirDB + "/", "aisTypes.db"), false);

            // CreateTable creates a table only when it is missing. On a new file the tables are
            // therefore empty, so are the spinners, and settingsToObject then throws on the null
            // SelectedItem.
            aisTypesDB.CreateTable<ShipTypeImo>();
            aisTypesDB.CreateTable<ShipTypeEri>();
            aisTypesDB.CreateTable<ReportingRate>();
            aisTypesDB.CreateTable<Teldanor.MobileNav.AIS.NavigationalStatus>();
            aisTypesDB.CreateTable<Teldanor.MobileNav.AIS.HazardousCargo>();
            aisTypesDB.CreateTable<Loaded>();
            aisTypesDB.CreateTable<Transponder>();

            // No ORDER BY is used, so the spinner order is whatever order SQLite returns the rows
            // in.
            shipTypeImoList = aisTypesDB.Query<ShipTypeImo>("SELECT * FROM ShipTypeImo");
            shipTypeEriList = aisTypesDB.Query<ShipTypeEri>("SELECT * FROM ShipTypeEri");
            reportingRateList = aisTypesDB.Query<ReportingRate>("SELECT * FROM ReportingRate");
            navigationalStatusList = aisTypesDB.Query<Teldanor.MobileNav.AIS.NavigationalStatus>("SELECT * FROM NavigationalStatus");
            hazardousCargoList = aisTypesDB.Query<Teldanor.MobileNav.AIS.HazardousCargo>("SELECT * FROM HazardousCargo");
            loadedList = aisTypesDB.Query<Loaded>("SELECT * FROM Loaded");
            transponderList = aisTypesDB.Query<Transponder>("SELECT * FROM Transponder");

            // Projected to plain strings because the ArrayAdapters show them directly; lookups
            // back to rows go through these lists by text.
            shipTypeImoListDescriptions = (from stil in shipTypeImoList select stil.Description).ToList();
            shipTypeEriListDescriptions = (from stel in shipTypeEriList select stel.Description).ToList();
            reportingRateNames = (from repRate in reportingRateList select repRate.Name).ToList();
            navigationalStatusNames = (from navStat in navigationalStatusList select navStat.Name).ToList();
            hazardousCargoNames = (from hazCar in hazardousCargoList select hazCar.Name).ToList();
            loadedNames = (from load in loadedList select load.Name).ToList();
            // Transponders are listed and stored by short name, so a voyage's or preference's
            // transponder string must equal a short name to be selected.
            transponderNames = (from trans in transponderList select trans.ShortName).ToList();

            // The same item layout serves both the closed spinner and its drop-down list.
            var adapterShipTypeImo = new ArrayAdapter<string>(Activity, Resource.Layout.SpinnerItem, shipTypeImoListDescriptions);
            adapterShipTypeImo.SetDropDownViewResource(Resource.Layout.SpinnerItem);
            spShipTypeImo.Adapter = adapterShipTypeImo;

            var adapterShipTypeEri = new ArrayAdapter<string>(Activity, Resource.Layout.SpinnerItem, shipTypeEriListDescriptions);
            adapterShipTypeEri.SetDropDownViewResource(Resource.Layout.SpinnerItem);
            spShipTypeEri.Adapter = adapterShipTypeEri;

            var adapterReportingRate = new ArrayAdapter<string>(Activity, Resource.Layout.SpinnerItem, reportingRateNames);
            adapterReportingRate.SetDropDownViewResource(Resource.Layout.SpinnerItem);
            spRepRate.Adapter = adapterReportingRate;

            var adapterNavStat = new ArrayAdapter<string>(Activity, Resource.Layout.SpinnerItem, navigationalStatusNames);
            adapterNavStat.SetDropDownViewResource(Resource.Layout.SpinnerItem);
            spNavStat.Adapter = adapterNavStat;

            var adapterHazCar = new ArrayAdapter<string>(Activity, Resource.Layout.SpinnerItem, hazardousCargoNames);
            adapterHazCar.SetDropDownViewResource(Resource.Layout.SpinnerItem);
            spHazardousCargo.Adapter = adapterHazCar;

            var adapterLoaded = new ArrayAdapter<string>(Activity, Resource.Layout.SpinnerItem, loadedNames);
            adapterLoaded.SetDropDownViewResource(Resource.Layout.SpinnerItem);
            spLoaded.Adapter = adapterLoaded;

            var adapterTransponder = new ArrayAdapter<string>(Activity, Resource.Layout.SpinnerItem, transponderNames);
            adapterTransponder.SetDropDownViewResource(Resource.Layout.SpinnerItem);
            spTransponder.Adapter = adapterTransponder;

            if (aisVoyage == null)
            {
                aisVoyage = new Teldanor.MobileNav.AIS.AisVoyage();
            }

            initializeSettings();

            // Locks the activity to its current orientation; OnStop releases the lock.
            blockRotation(true);

            return view;
        }

        /// <summary>
        /// Swaps the reload icon for the progress bar and passes a form snapshot to the load
        /// handler. initializeSettings, which is public, swaps them back. With no subscriber, the
        /// progress bar stays visible.
        /// </summary>
        private void imgReload_Click(object sender, EventArgs e)
        {
            imgReload.Visibility = ViewStates.Gone;
            pgbLoadingData.Visibility = ViewStates.Visible;

            // Non-numeric text in a numeric field makes this throw before the event is raised.
            settingsToObject();

            if (this.LoadAisVoyageSettingsPressed != null)
            {
                LoadAisVoyageSettingsPressed(this, new DialogAisVoyageArgs { aisVoyage = savedAisVoyage });
            }
        }

        /// <summary>
        /// Adds nothing to the saved state, so the form's values are not carried in the bundle.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {

            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Pairs with the blockRotation(true) call in OnCreateView, giving the activity free
        /// rotation back once the dialog stops.
        /// </summary>
        public override void OnStop()
        {
            blockRotation(false);
            base.OnStop();
        }

        /// <summary>
        /// Fills every field, preferring the aisVoyage value when it counts as set and otherwise
        /// the value saveSettings stored under the matching key. For example, with aisVoyage.Crew
        /// at 0 and a stored crew of 12, the crew box shows 12; with both at 0 it shows 0. Text
        /// fields with neither value are left as they are. It also restores the reload icon.
        /// </summary>
        public void initializeSettings()
        {
            imgReload.Visibility = ViewStates.Visible;
            pgbLoadingData.Visibility = ViewStates.Gone;

            // Same preference file and keys that saveSettings writes. A key that was never saved
            // reads as the default given on its line: 0, 0.0 or null.
            ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("AisVoyageSettings", FileCreationMode.Private);

            string transponderStr = prefs.GetString("transponder", null);
            int mmsi = prefs.GetInt("MMSI", 0);
            string eni = prefs.GetString("eni", null);
            string callsign = prefs.GetString("callSign", null);
            string shipName = prefs.GetString("shipName", null);
            string reportingRateStr = prefs.GetString("reportingRate", null);
            float draught = prefs.GetFloat("draught", 0.0f);
            float airDraught = prefs.GetFloat("airDraught", 0.0f);
            int navStatInt = prefs.GetInt("navStat", 0);
            int assTugs = prefs.GetInt("assTugs", 0);
            string blueSign = prefs.GetString("blueSign", null);
            int shipTypeImoInt = prefs.GetInt("shipTypeImo", 0);
            int shipTypeEriInt = prefs.GetInt("shipTypeEri", 0);
            int hazCarInt = prefs.GetInt("hazardousCargo", 0);
            int loadedInt = prefs.GetInt("loaded", 0);
            int crew = prefs.GetInt("crew", 0);
            int supPers = prefs.GetInt("supportingPersonnel", 0);
            int passengers = prefs.GetInt("passengers", 0);
            string destination = prefs.GetString("destination", null);
            string eta = prefs.GetString("eta", null);
            float length = prefs.GetFloat("length", 0.0f);
            float beam = prefs.GetFloat("beam", 0.0f);

            if (aisVoyage.Transponder != null)
            {
                // FindIndex returns -1 when the voyage's transponder is not in the list. As in
                // the preference branch, the first entry is selected then.
                var transponder = transponderNames.FindIndex(x => x.Equals(aisVoyage.Transponder));

                if (transponder == -1)
                {
                    transponder = 0;
                }

                spTransponder.SetSelection(transponder);
            }
            else
            {
                // Without a voyage value, the stored short name is matched. A null preference
                // equals no name, so index 0 is selected.
                var transponder = transponderNames.FindIndex(x => x.Equals(transponderStr));

                if (transponder == -1)
                {
                    transponder = 0;
                }

                spTransponder.SetSelection(transponder);
            }

            // A zero MMSI counts as not set. A missing preference also gives 0, so the box then
            // shows "0" rather than staying empty.
            if (aisVoyage.MMSI != 0)
            {
                txtMMSI.Text = aisVoyage.MMSI.ToString();
            }
            else
            {
                txtMMSI.Text = mmsi.ToString();
            }

            // Only null defers to the preference. An empty string from the voyage is shown as is
            // and hides the stored value; the call sign and ship name below work the same way.
            if (aisVoyage.ENI != null)
            {
                txtENI.Text = aisVoyage.ENI.ToString();
            }
            else if (!String.IsNullOrEmpty(eni))
            {
                txtENI.Text = eni;
            }

            if (aisVoyage.CallSign != null)
            {
                txtCallSign.Text = aisVoyage.CallSign.ToString();
            }
            else if (!String.IsNullOrEmpty(callsign))
            {
                txtCallSign.Text = callsign;
            }

            if (aisVoyage.ShipName != null)
            {
                txtShipName.Text = aisVoyage.ShipName.ToString();
            }
            else if (!String.IsNullOrEmpty(shipName))
            {
                txtShipName.Text = shipName;
            }

            if (!String.IsNullOrEmpty(aisVoyage.ReportingRate))
            {
                // Same as the transponder: a name that is not found falls back to index 0.
                var repRate = reportingRateNames.FindIndex(x => x.Equals(aisVoyage.ReportingRate));

                if (repRate == -1)
                {
                    repRate = 0;
                }

                spRepRate.SetSelection(repRate);
            }
            else
            {
                // Falls back to the stored name, or to index 0 when no name matches.
                var repRate = reportingRateNames.FindIndex(x => x.Equals(reportingRateStr));

                if (repRate == -1)
                {
                    repRate = 0;
                }

                spRepRate.SetSelection(repRate);
            }

            if (aisVoyage.Draught != 0)
            {
                // Written with the invariant culture, as saveSettings and settingsToObject parse
                // these fields, so 2.5 reads back as 2.5 also on a locale with a decimal comma.
                txtDraught.Text = aisVoyage.Draught.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                txtDraught.Text = draught.ToString(CultureInfo.InvariantCulture);
            }

            if (aisVoyage.AirDraught != 0)
            {
                txtAirdraught.Text = aisVoyage.AirDraught.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                txtAirdraught.Text = airDraught.ToString(CultureInfo.InvariantCulture);
            }

            // Navigational status comes from the voyage alone. Its enum value is used directly as
            // the spinner position.
            spNavStat.SetSelection((int)aisVoyage.NavStat);

            if (aisVoyage.AssistingTugs != 0)
            {
                txtAssistingTugs.Text = aisVoyage.AssistingTugs.ToString();
            }
            else
            {
                txtAssistingTugs.Text = assTugs.ToString();
            }

            // Shown from the blue sign's ToString text when that is not empty, else from the
            // preference, else as N/A. This label is display only; settingsToObject copies the
            // blue sign from aisVoyage, not from here.
            if(!String.IsNullOrEmpty(aisVoyage.StatusBlueSign.ToString()))
            {
                txtStatusBlueSign.Text = aisVoyage.StatusBlueSign.ToString();
            }
            else if (!String.IsNullOrEmpty(blueSign))
            {
                txtStatusBlueSign.Text = blueSign;
            }
            else
            {
                txtStatusBlueSign.Text = "N/A";
            }

            // A non-zero ship type id is turned into its description, then into that description's
            // spinner position. An id with no row yields a null description, which matches
            // nothing, so position 0 is chosen.
            if (aisVoyage.ShipTypeImo != 0)
            {
                var imoStr = (from stil in shipTypeImoList where stil.id == aisVoyage.ShipTypeImo select stil.Description).FirstOrDefault();

                var shipTypeImo = shipTypeImoListDescriptions.FindIndex(x => x.Equals(imoStr));

                if (shipTypeImo == -1)
                {
                    shipTypeImo = 0;
                }

                spShipTypeImo.SetSelection(shipTypeImo);
            }
            else
            {
                // The preference holds a row id (see saveSettings).
                var imoStr = (from stil in shipTypeImoList where stil.id == shipTypeImoInt select stil.Description).FirstOrDefault();

                var shipTypeImo = shipTypeImoListDescriptions.FindIndex(x => x.Equals(imoStr));

                if (shipTypeImo == -1)
                {
                    shipTypeImo = 0;
                }

                spShipTypeImo.SetSelection(shipTypeImo);
            }

            // The ERI ship type follows the same id-to-description-to-position path as the IMO
            // type, with the same fallback to position 0.
            if (aisVoyage.ShipTypeEri != 0)
            {
                var eriStr = (from stel in shipTypeEriList where stel.id == aisVoyage.ShipTypeEri select stel.Description).FirstOrDefault();

                var shipTypeEri = shipTypeEriListDescriptions.FindIndex(x => x.Equals(eriStr));

                if (shipTypeEri == -1)
                {
                    shipTypeEri = 0;
                }

                spShipTypeEri.SetSelection(shipTypeEri);
            }
            else
            {
                var eriStr = (from stil in shipTypeEriList where stil.id == shipTypeEriInt select stil.Description).FirstOrDefault();

                var shipTypeEri = shipTypeEriListDescriptions.FindIndex(x => x.Equals(eriStr));

                if (shipTypeEri == -1)
                {
                    shipTypeEri = 0;
                }

                spShipTypeEri.SetSelection(shipTypeEri);
            }

            // Hazardous cargo and loaded status also come from the voyage alone, each enum cast
            // straight to a spinner position.
            spHazardousCargo.SetSelection((int)aisVoyage.HazardousCargo);

            spLoaded.SetSelection((int)aisVoyage.Loaded);

            if (aisVoyage.Crew != 0)
            {
                txtCrew.Text = aisVoyage.Crew.ToString();
            }
            else
            {
                txtCrew.Text = crew.ToString();
            }

            if (aisVoyage.SupportingPersonnel != 0)
            {
                txtSupportingPersonnel.Text = aisVoyage.SupportingPersonnel.ToString();
            }
            else
            {
                txtSupportingPersonnel.Text = supPers.ToString();
            }

            if (aisVoyage.Passengers != 0)
            {
                txtPassengers.Text = aisVoyage.Passengers.ToString();
            }
            else
            {
                txtPassengers.Text = passengers.ToString();
            }

            // Recomputed from the three texts just set, which are always integer strings here, so
            // Convert cannot fail. For example, crew 12, supporting 3 and passengers 40 give 55.
            txtPersonsOnBoard.Text = (System.Convert.ToInt32(txtCrew.Text) + System.Convert.ToInt32(txtSupportingPersonnel.Text) + System.Convert.ToInt32(txtPassengers.Text)).ToString();

            // A missing destination preference is null, which leaves the box empty.
            if (!String.IsNullOrEmpty(aisVoyage.Destination))
            {
                txtDestination.Text = aisVoyage.Destination;
            }
            else
            {
                txtDestination.Text = destination;
            }

            // AIS ETA carries no year, so the current year is assumed. An ETA that is no date in
            // it, as one with the not-available month 0, day 0, hour 24 or minute 60, or 29
            // February in a non-leap year, counts as not set.
            if (aisVoyage.ETA != null && aisVoyage.ETA.Month >= 1 && aisVoyage.ETA.Month <= 12 && aisVoyage.ETA.Day >= 1
                && aisVoyage.ETA.Day <= DateTime.DaysInMonth(DateTime.Today.Year, aisVoyage.ETA.Month) && aisVoyage.ETA.Hour < 24 && aisVoyage.ETA.Minutes < 60)
            {
                // For example, ETA month 7, day 14, hour 9, minutes 30 becomes 14 July of this
                // year at 09:30 with zero seconds, written in the current culture's default
                // format.
                var etaTime = new DateTime(DateTime.Today.Year, aisVoyage.ETA.Month, aisVoyage.ETA.Day, aisVoyage.ETA.Hour, aisVoyage.ETA.Minutes, 0);
                txtEta.Text = etaTime.ToString();
            }
            else if(!String.IsNullOrEmpty(eta))
            {
                // The stored text came from txtEta, which holds DateTime.ToString output, so it is
                // parsed back with the current culture. Text that does not parse makes Convert
                // throw.
                var etaTime = System.Convert.ToDateTime(eta);
                txtEta.Text = etaTime.ToString();
            }

            // Length and beam follow the same zero-means-unset rule and are written with the
            // invariant culture to match their parsing.
            if (aisVoyage.Length != 0)
            {
                txtLength.Text = aisVoyage.Length.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                txtLength.Text = length.ToString(CultureInfo.InvariantCulture);
            }

            if (aisVoyage.Beam != 0)
            {
                txtBeam.Text = aisVoyage.Beam.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                txtBeam.Text = beam.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Writes the form to the preference file that initializeSettings reads. Numeric text is
        /// parsed without empty checks, so an empty or non-numeric MMSI, draught, air draught,
        /// tugs, crew, supporting personnel, passengers, length or beam makes it throw before
        /// Commit, and nothing is stored. btnOkAisVoyageSettings_Click calls it only after
        /// validation finds no empty field.
        /// </summary>
        public void saveSettings()
        {
            // Must come first, because the ship type ids below are read from the snapshot it
            // builds.
            settingsToObject();

            var transponder = spTransponder.SelectedItem;

            ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("AisVoyageSettings", FileCreationMode.Private);

            ISharedPreferencesEditor prefEditor = prefs.Edit();
            // SelectedItem is the short name string, which is what initializeSettings matches
            // against transponderNames.
            prefEditor.PutString("transponder", transponder.ToString());
            prefEditor.PutInt("MMSI", System.Convert.ToInt32(txtMMSI.Text));
            prefEditor.PutString("eni", txtENI.Text);
            prefEditor.PutString("callSign", txtCallSign.Text);
            prefEditor.PutString("shipName", txtShipName.Text);
            prefEditor.PutString("reportingRate", spRepRate.SelectedItem.ToString());
            prefEditor.PutFloat("draught", float.Parse(txtDraught.Text, CultureInfo.InvariantCulture));
            prefEditor.PutFloat("airDraught", float.Parse(txtAirdraught.Text, CultureInfo.InvariantCulture));
            prefEditor.PutInt("navStat", spNavStat.SelectedItemPosition);
            prefEditor.PutInt("assTugs", System.Convert.ToInt32(txtAssistingTugs.Text));
            // Stored as the label shows it, which may be N/A.
            prefEditor.PutString("blueSign", txtStatusBlueSign.Text);
            // The ship types are stored as row ids, which initializeSettings looks up, not as
            // spinner positions.
            prefEditor.PutInt("shipTypeImo", savedAisVoyage.ShipTypeImo);
            prefEditor.PutInt("shipTypeEri", savedAisVoyage.ShipTypeEri);
            prefEditor.PutInt("hazardousCargo", spHazardousCargo.SelectedItemPosition);
            prefEditor.PutInt("loaded", spLoaded.SelectedItemPosition);
            prefEditor.PutInt("crew", System.Convert.ToInt32(txtCrew.Text));
            prefEditor.PutInt("supportingPersonnel", System.Convert.ToInt32(txtSupportingPersonnel.Text));
            prefEditor.PutInt("passengers", System.Convert.ToInt32(txtPassengers.Text));
            prefEditor.PutString("destination", txtDestination.Text);
            // The ETA is stored as its current-culture text, the form that initializeSettings
            // parses back.
            prefEditor.PutString("eta", txtEta.Text);
            prefEditor.PutFloat("length", float.Parse(txtLength.Text, CultureInfo.InvariantCulture));
            prefEditor.PutFloat("beam", float.Parse(txtBeam.Text, CultureInfo.InvariantCulture));

            // Commit writes the preferences synchronously before the caller raises the OK event.
            prefEditor.Commit();
        }

        /// <summary>
        /// Snapshots the form into a new AisVoyage. It throws on non-numeric MMSI, draught, air
        /// draught or tugs text, and on empty spinners. Empty fields are tolerated, as 0 or the
        /// AisVoyage default, since a reload runs without validation.
        /// </summary>
        public void settingsToObject()
        {
            // A new object on every call, so a snapshot already handed to an event handler is not
            // changed by later edits.
            savedAisVoyage = new AisVoyage();

            // Empty text maps to 0. Anything else goes through Convert.ToInt32, which throws on
            // non-digits or on values beyond the int range.
            savedAisVoyage.MMSI = txtMMSI.Text == "" ? 0 : System.Convert.ToInt32(txtMMSI.Text);
            savedAisVoyage.ENI = txtENI.Text;
            savedAisVoyage.CallSign = txtCallSign.Text;
            savedAisVoyage.ShipName = txtShipName.Text;
            savedAisVoyage.Transponder = spTransponder.SelectedItem.ToString();
            savedAisVoyage.ReportingRate = spRepRate.SelectedItem.ToString();
            savedAisVoyage.Draught = txtDraught.Text == "" ? 0 : System.Convert.ToDouble(txtDraught.Text, CultureInfo.InvariantCulture);
            savedAisVoyage.AirDraught = txtAirdraught.Text == "" ? 0 : System.Convert.ToDouble(txtAirdraught.Text, CultureInfo.InvariantCulture);
            // The position is cast through byte to the enum. With the rows ordered like the enum
            // values, this is the inverse of the SetSelection call in initializeSettings.
            savedAisVoyage.NavStat = (Teldanor.AIS.Types.NavigationalStatus)(byte)spNavStat.SelectedItemPosition;
            savedAisVoyage.AssistingTugs = txtAssistingTugs.Text == "" ? 0 : Convert.ToInt32(txtAssistingTugs.Text, CultureInfo.InvariantCulture);
            // Copied from the incoming voyage, because the form has no editable field for it.
            savedAisVoyage.StatusBlueSign = aisVoyage.StatusBlueSign;

            // Reverse of the lookup in initializeSettings: description text back to row id. With
            // duplicate descriptions the first row's id wins; with no match FirstOrDefault gives
            // 0, which initializeSettings treats as unset.
            var shipTypeImo = (from stil in shipTypeImoList where stil.Description == spShipTypeImo.SelectedItem.ToString() select stil.id).FirstOrDefault();

            savedAisVoyage.ShipTypeImo = shipTypeImo;

            var shipTypeEri = (from stel in shipTypeEriList where stel.Description == spShipTypeEri.SelectedItem.ToString() select stel.id).FirstOrDefault();

            savedAisVoyage.ShipTypeEri = shipTypeEri;

            // Positions are cast straight to the enums, which relies on the row order described at
            // the list fields.
            savedAisVoyage.HazardousCargo = (Teldanor.AIS.Types.HazardousCargo)spHazardousCargo.SelectedItemPosition;
            savedAisVoyage.Loaded = (LoadStatus)spLoaded.SelectedItemPosition;

            // Empty text counts as 0 here, unlike in saveSettings, so a reload works with blank
            // counts.
            int crew = 0;

            if (!String.IsNullOrEmpty(txtCrew.Text))
            {
                crew = System.Convert.ToInt32(txtCrew.Text);
            }

            int supPers = 0;

            if (!String.IsNullOrEmpty(txtSupportingPersonnel.Text))
            {
                supPers = System.Convert.ToInt32(txtSupportingPersonnel.Text);
            }

            int passengers = 0;

            if (!String.IsNullOrEmpty(txtPassengers.Text))
            {
                passengers = System.Convert.ToInt32(txtPassengers.Text);
            }

            // Summed from the parsed parts rather than read from txtPersonsOnBoard, so the total
            // always agrees with them.
            int personsOnBoard = crew + supPers + passengers;

            savedAisVoyage.Crew = crew;
            savedAisVoyage.SupportingPersonnel = supPers;
            savedAisVoyage.Passengers = passengers;
            savedAisVoyage.PersonsOnBoard = personsOnBoard;
            savedAisVoyage.Destination = txtDestination.Text;

            // Any parse failure, including empty text, stores a null ETA instead of throwing. The
            // year is dropped; initializeSettings puts the current year back when it shows the
            // ETA.
            try
            {
                var dateTime = System.Convert.ToDateTime(txtEta.Text);

                Teldanor.AIS.Types.ETA eta = new Teldanor.AIS.Types.ETA();
                eta.Day = System.Convert.ToInt16(dateTime.Day);
                eta.Month = System.Convert.ToInt16(dateTime.Month);
                eta.Hour = System.Convert.ToInt16(dateTime.Hour);
                eta.Minutes = System.Convert.ToInt16(dateTime.Minute);

                savedAisVoyage.ETA = eta;
            }
            catch (Exception ex)
            {
                savedAisVoyage.ETA = null;
            }


            // Empty length or beam leaves the property as the new AisVoyage has it, rather than
            // setting 0.
            if (txtLength.Text != "")
            {
                savedAisVoyage.Length = System.Convert.ToDouble(txtLength.Text, CultureInfo.InvariantCulture);
            }

            if (txtBeam.Text != "")
            {
                savedAisVoyage.Beam = System.Convert.ToDouble(txtBeam.Text, CultureInfo.InvariantCulture);
            }            
        }

        /// <summary>
        /// Returns true when at least one field is empty, so callers go ahead only on false. Every
        /// empty field gets an inline error. Checks run from beam back to MMSI, and each hit
        /// overwrites the tab and focus target, so the field checked last wins. For example, with
        /// beam and ENI both empty, both get errors, the general tab opens and ENI takes focus.
        /// </summary>
        public bool validation()
        {
            // Hidden first, so a run that finds no empty field leaves the banner off.
            aisVoyageSettingsEmptyFields.Visibility = ViewStates.Gone;

            View viewToShow = null;
            string inputField = "";

            if (txtBeam.Text == "")
            {
                txtBeam.Error = "Veld mag niet leeg zijn!";
                inputField = "shipsettings";
                viewToShow = txtBeam;
            }

            if (txtLength.Text == "")
            {
                txtLength.Error = "Veld mag niet leeg zijn!";
                inputField = "shipsettings";
                viewToShow = txtLength;
            }

            if (txtEta.Text == "")
            {
                txtEta.Error = "Veld mag niet leeg zijn!";
                inputField = "voyage";
                viewToShow = txtEta;
            }
            if (txtDestination.Text == "")
            {
                txtDestination.Error = "Veld mag niet leeg zijn!";
                inputField = "voyage";
                viewToShow = txtDestination;
            }
            if (txtPersonsOnBoard.Text == "")
            {
                txtPersonsOnBoard.Error = "Veld mag niet leeg zijn!";
                inputField = "voyage";
                viewToShow = txtPersonsOnBoard;
            }
            if (txtSupportingPersonnel.Text == "")
            {
                txtSupportingPersonnel.Error = "Veld mag niet leeg zijn!";
                inputField = "voyage";
                viewToShow = txtSupportingPersonnel;
            }
            if (txtCrew.Text == "")
            {
                txtCrew.Error = "Veld mag niet leeg zijn!";
                inputField = "voyage";
                viewToShow = txtCrew;
            }
            if (txtAssistingTugs.Text == "")
            {
                txtAssistingTugs.Error = "Veld mag niet leeg zijn!";
                inputField = "voyage";
                viewToShow = txtAssistingTugs;
            }
            if (txtAirdraught.Text == "")
            {
                txtAirdraught.Error = "Veld mag niet leeg zijn!";
                inputField = "voyage";
                viewToShow = txtAirdraught;
            }
            if (txtDraught.Text == "")
            {
                txtDraught.Error = "Veld mag niet leeg zijn!";
                inputField = "voyage";
                viewToShow = txtDraught;
            }

            if (txtShipName.Text == "")
            {
                txtShipName.Error = "Veld mag niet leeg zijn!";
                inputField = "general";
                viewToShow = txtShipName;
            }
            if (txtCallSign.Text == "")
            {
                txtCallSign.Error = "Veld mag niet leeg zijn!";
                inputField = "general";
                viewToShow = txtCallSign;
            }
            if (txtENI.Text == "")
            {
                txtENI.Error = "Veld mag niet leeg zijn!";
                inputField = "general";
                viewToShow = txtENI;
            }
            if (txtMMSI.Text == "")
            {
                txtMMSI.Error = "Veld mag niet leeg zijn!";
                inputField = "general";
                viewToShow = txtMMSI;
            }

            // Opens the tab that holds the chosen field, so the focus request lands on a visible
            // view.
            if (inputField != "")
            {
                switchTabs(inputField);
            }

            if (viewToShow != null)
            {
                viewToShow.RequestFocus();
                aisVoyageSettingsEmptyFields.Visibility = ViewStates.Visible;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the picked value in the current culture's default DateTime format, the same
        /// format initializeSettings writes and the ETA parsing reads.
        /// </summary>
        void customDateTimePickerDialog_okDateTimePickerPressed(object sender, DialogDateTimePickerArgs args)
        {
            txtEta.Text = args.dateTime.ToString();
        }

        void txtPassengers_TextChanged(object sender, TextChangedEventArgs e)
        {
            countPersonsOnBoard();
        }

        void txtSupportingPersonnel_TextChanged(object sender, TextChangedEventArgs e)
        {
            countPersonsOnBoard();
        }

        void txtCrew_TextChanged(object sender, TextChangedEventArgs e)
        {
            countPersonsOnBoard();
        }

        /// <summary>
        /// Sums the three count boxes, counting an empty box as 0, and writes the total to the
        /// persons-on-board box. For example, crew 12, supporting 3 and an empty passengers box
        /// give 15. Convert.ToInt16 throws on non-digit text or on a value above 32767.
        /// </summary>
        private void countPersonsOnBoard()
        {
            int personsOnBoard = 0;
            int crew = 0;
            int supPersonnel = 0;
            int passengers = 0;

            if (txtCrew.Text != "")
            {
                crew = System.Convert.ToInt16(txtCrew.Text);
            }
            if (txtSupportingPersonnel.Text != "")
            {
                supPersonnel = System.Convert.ToInt16(txtSupportingPersonnel.Text);
            }
            if (txtPassengers.Text != "")
            {
                passengers = System.Convert.ToInt16(txtPassengers.Text);
            }

            personsOnBoard = crew + supPersonnel + passengers;

            txtPersonsOnBoard.Text = personsOnBoard.ToString();
        }

        void btnShipSettingsTab_Click(object sender, EventArgs e)
        {
            switchTabs("shipsettings");
        }

        void btnVoyageTab_Click(object sender, EventArgs e)
        {
            switchTabs("voyage");
        }

        void btnGeneralTab_Click(object sender, EventArgs e)
        {
            switchTabs("general");
        }

        /// <summary>
        /// Shows the named tab's layout and hides the other two. The named tab's button gets the
        /// selected background and text color, and the other buttons get the plain style. Any other
        /// name changes no view but is still stored in activeTab.
        /// </summary>
        public void switchTabs(string activatedTab)
        {
            switch (activatedTab)
            {
                case "general":
                    btnVoyageTab.SetTextColor(Android.Graphics.Color.ParseColor("#F7F7F7"));
                    btnVoyageTab.SetBackgroundResource(Resource.Drawable.top_tab);
                    btnShipSettingsTab.SetTextColor(Android.Graphics.Color.ParseColor("#F7F7F7"));
                    btnShipSettingsTab.SetBackgroundResource(Resource.Drawable.top_tab);

                    btnGeneralTab.SetTextColor(Android.Graphics.Color.ParseColor("#0A0A0A"));
                    btnGeneralTab.SetBackgroundResource(Resource.Drawable.top_tab_selected);

                    llGenTab.Visibility = ViewStates.Visible;
                    llShipSettings.Visibility = ViewStates.Gone;
                    llVoyage.Visibility = ViewStates.Gone;
                    break;
                case "voyage":
                    btnShipSettingsTab.SetTextColor(Android.Graphics.Color.ParseColor("#F7F7F7"));
                    btnShipSettingsTab.SetBackgroundResource(Resource.Drawable.top_tab);
                    btnGeneralTab.SetTextColor(Android.Graphics.Color.ParseColor("#F7F7F7"));
                    btnGeneralTab.SetBackgroundResource(Resource.Drawable.top_tab);

                    btnVoyageTab.SetTextColor(Android.Graphics.Color.ParseColor("#0A0A0A"));
                    btnVoyageTab.SetBackgroundResource(Resource.Drawable.top_tab_selected);

                    llGenTab.Visibility = ViewStates.Gone;
                    llShipSettings.Visibility = ViewStates.Gone;
                    llVoyage.Visibility = ViewStates.Visible;
                    break;
                case "shipsettings":
                    btnGeneralTab.SetTextColor(Android.Graphics.Color.ParseColor("#F7F7F7"));
                    btnGeneralTab.SetBackgroundResource(Resource.Drawable.top_tab);
                    btnShipSettingsTab.SetTextColor(Android.Graphics.Color.ParseColor("#0A0A0A"));
                    btnShipSettingsTab.SetBackgroundResource(Resource.Drawable.top_tab_selected);
                    btnVoyageTab.SetTextColor(Android.Graphics.Color.ParseColor("#F7F7F7"));
                    btnVoyageTab.SetBackgroundResource(Resource.Drawable.top_tab);

                    llGenTab.Visibility = ViewStates.Gone;
                    llShipSettings.Visibility = ViewStates.Visible;
                    llVoyage.Visibility = ViewStates.Gone;
                    break;
            }

            activeTab = activatedTab;
        }

        /// <summary>
        /// Closes without saving or raising an event, so the preferences keep their last committed
        /// values.
        /// </summary>
        void btnCancelAisVoyageSettings_Click(object sender, EventArgs e)
        {

            Dismiss();
        }

        /// <summary>
        /// Saves and notifies only when validation reports no empty field; otherwise the dialog
        /// stays open on the field that validation focused. The handler receives savedAisVoyage as
        /// rebuilt inside saveSettings.
        /// </summary>
        void btnOkAisVoyageSettings_Click(object sender, EventArgs e)
        {
            if(!validation())
            {
                saveSettings();

                if (this.OkAisVoyageSettingsPressed != null)
                {
                    OkAisVoyageSettingsPressed(this, new DialogAisVoyageArgs { aisVoyage = savedAisVoyage });
                }

                Dismiss();
            }
        }

        /// <summary>
        /// With modeOn false, hands orientation back to the system. With true, maps the current
        /// display rotation to the fixed orientation that keeps the screen as it is, which depends
        /// on the device's natural orientation. For example, a portrait-natural device at
        /// Rotation90 is locked to Landscape, while a landscape-natural one at Rotation90 is locked
        /// to ReversePortrait.
        /// </summary>
        public void blockRotation(bool modeOn)
        {
            if (!modeOn)
            {
                // Release the orientation lock
                Activity.RequestedOrientation = ScreenOrientation.Unspecified;
                return;
            }
            // Determine the current display rotation
            SurfaceOrientation rotation = Activity.WindowManager.DefaultDisplay.Rotation;
            // If the device's natural orientation is landscape:
            if (getDeviceDefaultOrientation() == Android.Content.Res.Orientation.Landscape)
            {
                // On a landscape-natural device, Rotation0 is plain landscape, and each quarter
                // turn steps on to reverse portrait, reverse landscape and portrait.
                switch (rotation)
                {
                    case SurfaceOrientation.Rotation0:
                        Activity.RequestedOrientation = ScreenOrientation.Landscape;
                        break;
                    case SurfaceOrientation.Rotation90:
                        Activity.RequestedOrientation = ScreenOrientation.ReversePortrait;
                        break;
                    case SurfaceOrientation.Rotation180:
                        Activity.RequestedOrientation = ScreenOrientation.ReverseLandscape;
                        break;
                    case SurfaceOrientation.Rotation270:
                        Activity.RequestedOrientation = ScreenOrientation.Portrait;
                        break;
                }
            }
            // If the device's natural orientation is portrait:
            else if (getDeviceDefaultOrientation() == Android.Content.Res.Orientation.Portrait)
            {
                // On a portrait-natural device, Rotation0 is plain portrait, and the quarter turns
                // give landscape, reverse portrait and reverse landscape.
                switch (rotation)
                {
                    case SurfaceOrientation.Rotation0:
                        Activity.RequestedOrientation = ScreenOrientation.Portrait;
                        break;
                    case SurfaceOrientation.Rotation90:
                        Activity.RequestedOrientation = ScreenOrientation.Landscape;
                        break;
                    case SurfaceOrientation.Rotation180:
                        Activity.RequestedOrientation = ScreenOrientation.ReversePortrait;
                        break;
                    case SurfaceOrientation.Rotation270:
                        Activity.RequestedOrientation = ScreenOrientation.ReverseLandscape;
                        break;
                }
            }
        }

        /// <summary>
        /// Infers the natural orientation from the current rotation and configuration. At 0 or 180
        /// degrees the screen shows its natural orientation; at 90 or 270 it shows the opposite
        /// one. For example, Rotation90 with a portrait configuration means a landscape-natural
        /// device. Any other combination, including an undefined configuration orientation, yields
        /// Portrait.
        /// </summary>
        public Android.Content.Res.Orientation getDeviceDefaultOrientation()
        {
            SurfaceOrientation rotation = Activity.WindowManager.DefaultDisplay.Rotation;
            Android.Content.Res.Configuration config = Resources.Configuration;

            if (((rotation == SurfaceOrientation.Rotation0 || rotation == SurfaceOrientation.Rotation180) &&
                 config.Orientation == Android.Content.Res.Orientation.Landscape)
                 || ((rotation == SurfaceOrientation.Rotation90 || rotation == SurfaceOrientation.Rotation270) &&
                     config.Orientation == Android.Content.Res.Orientation.Portrait))
            {
                return Android.Content.Res.Orientation.Landscape;
            }
            else
            {
                return Android.Content.Res.Orientation.Portrait;
            }
        }
    }
}
