/*
 * Shows a dialog with three tabs for picking a position: a region from the RegionManager list, a
 * named place from the database folder, or a typed latitude and longitude in degrees and minutes.
 * OnCreateView wires the widgets and preselects the first row of each list. switchTabs swaps
 * visibility and resets the selection each time a tab is shown or the search text changes. The
 * current tab lives in activeTab, and the selection lives in selectedRegion or
 * place.SelectedPlace. On OK the choice becomes a Position raised through okPressed, and then the
 * dialog dismisses itself.
 */
namespace Teldanor.MobileNav
{
    using Android.App;
    using Android.Content;
    using Android.Content.Res;
    using Android.Opengl;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V4.App;
    using Android.Util;
    using Android.Views;
    using Android.Text;
    using Android.Text.Method;
    using Android.Widget;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Timers;
    using Android.Provider;
    using Teldanor.Mobile;
    using System.Globalization;
    using Android.Locations;
    using System.Xml.Serialization;
    using Teldanor.Mobile.Common;
    using Teldanor.Mobile.Common.MobileNav;
    using Teldanor.MobileNav.PurchaseRegionApp;


    public class PickPlaceDialogFragment : Android.Support.V4.App.DialogFragment
    {
        /// <summary>
        /// Database folder under the global Teldanor folder, with a trailing slash; it is handed to
        /// Places, which reads place names from it.
        /// </summary>
        string DbFolder = Teldanor.Mobile.MobileNav.Global.TeldanorFolder.AbsolutePath + "/Db/";
        Places place;
        Button Button_Dismiss, Button_ok;
        EditText searchText;
        ListView placesListView, regionsListView;
        LinearLayout GoToLatLonContainer;
        Button btnPlacesTab, btnRegionsTab, btnLatLonTab;
        EditText txtLat1, txtLat2, txtLon1, txtLon2;
        /// <summary>
        /// Full region list from RegionManager. It is never filtered itself, so each search starts
        /// from it rather than from the last result.
        /// </summary>
        List<Region> regionList = null; 
        Region selectedRegion = null;
        /// <summary>
        /// Titles currently shown in the region list; row positions of regionsListView index this
        /// list.
        /// </summary>
        List<string> regionTitlesList = null;
        /// <summary>
        /// Starts as regions, which matches the region row that OnCreateView preselects. It decides
        /// what the search box filters and what OK returns.
        /// </summary>
        string activeTab = "regions";
        
        /// <summary>
        /// Raised by OK with the chosen Position; with no subscriber, OK only dismisses the dialog.
        /// </summary>
        public event OkPressedPickChartHandler okPressed;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            var title = GetString(Resource.String.lblPickChart);
            Dialog.Window.SetTitle(title);

            var view = inflater.Inflate(Resource.Layout.choosechartdialog, container, true);

            btnPlacesTab = view.FindViewById<Button>(Resource.Id.btnChartTabPlaces);
            btnRegionsTab = view.FindViewById<Button>(Resource.Id.btnChartTabRegions);
            btnLatLonTab = view.FindViewById<Button>(Resource.Id.btnChartTabLatLon);
            btnPlacesTab.Click += new EventHandler(btnPlacesTab_Click);
            btnRegionsTab.Click += new EventHandler(btnRegionsTab_Click);
            btnLatLonTab.Click += new EventHandler(btnLatLonTab_Click);

            Button_Dismiss = view.FindViewById<Button>(Resource.Id.choosechartdialog_cancel);
            Button_Dismiss.Click += Button_Dismiss_Click;
            Button_ok = view.FindViewById<Button>(Resource.Id.choosechartdialog_ok);
            Button_ok.Click += Button_ok_Click;

           
          
            placesListView = view.FindViewById<ListView>(Resource.Id.placesListView);
            regionsListView = view.FindViewById<ListView>(Resource.Id.regionsListView);
            searchText = view.FindViewById<EditText>(Resource.Id.searchText);
            searchText.AfterTextChanged += new EventHandler<Android.Text.AfterTextChangedEventArgs>(searchText_AfterTextChanged);

            GoToLatLonContainer = view.FindViewById<LinearLayout>(Resource.Id.goToLatLonContainer);
            txtLat1 = view.FindViewById<EditText>(Resource.Id.lat1);
            txtLat2 = view.FindViewById<EditText>(Resource.Id.lat2); 
            txtLon1 = view.FindViewById<EditText>(Resource.Id.lon1);
            txtLon2 = view.FindViewById<EditText>(Resource.Id.lon2);

            place = new Places(DbFolder);

            // The adapter gets place.DataItems itself, so when GetFilteredPlaces refills that
            // list, InvalidateViews is enough to redraw it.
            placesListView.Adapter = new AlertListViewAdapter(Activity, place.DataItems);
            placesListView.ChoiceMode = ChoiceMode.Single;
            placesListView.ItemClick += new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(listViewChartItemClick);

            // A place is preselected in the model, but no row is checked here; switchTabs checks
            // row 0 when the places tab is opened.
            if (placesListView.Count > 0)
                place.SelectedPlace = place.DataItems[0];

            RegionManager rm = new RegionManager();
            regionList = rm.GetAllRegions();
            // Titles without a "(" after their first character are dropped here, so this list can
            // be shorter than regionList.
            regionTitlesList = CleanRegionTitleList(regionList);
            regionsListView.Adapter = new AlertListViewAdapter(Activity, regionTitlesList); 
            regionsListView.ChoiceMode = ChoiceMode.Single;
            regionsListView.ItemClick += new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(regionsListView_ItemClick);

            if (regionsListView.Count > 0)
            {
                regionsListView.SetItemChecked(0, true);
                // Maps the shown title back to its region.
                selectedRegion = RegionOfTitle(regionTitlesList[0]);
                Button_ok.Enabled = true;
            }
            else
            {
                // With no regions, OK stays off, because the regions path needs selectedRegion.
                Button_ok.Enabled = false;
            }

            return view;
        }

        void btnLatLonTab_Click(object sender, EventArgs e)
        {
            switchTabs("latlon");   
        }

        void regionsListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            // e.Position indexes the filtered titles, which is the same list the current adapter
            // shows, and RegionOfTitle maps that title back to the full region list.
            selectedRegion = RegionOfTitle(regionTitlesList[e.Position]);
        }

        void btnRegionsTab_Click(object sender, EventArgs e)
        {
            switchTabs("regions");
        }

        void btnPlacesTab_Click(object sender, EventArgs e)
        {
            switchTabs("places");
        }

        /// <summary>
        /// Each case colours the active tab dark on its active background and the other two tabs
        /// light, then shows only that tab's widgets. Any other string changes no widget but is
        /// still stored in activeTab.
        /// </summary>
        public void switchTabs(string activatedTab)
        {
            switch (activatedTab)
            {
                case "regions":
                    btnRegionsTab.SetTextColor(Android.Graphics.Color.ParseColor("#0A0A0A"));
                    btnRegionsTab.SetBackgroundResource(Resource.Drawable.button_tab2_active);
                    btnLatLonTab.SetTextColor(Android.Graphics.Color.ParseColor("#F7F7F7"));
                    btnLatLonTab.SetBackgroundResource(Resource.Drawable.button_tab2);
                    btnPlacesTab.SetTextColor(Android.Graphics.Color.ParseColor("#F7F7F7"));
                    btnPlacesTab.SetBackgroundResource(Resource.Drawable.button_tab2);
                    placesListView.Visibility = ViewStates.Gone;
                    GoToLatLonContainer.Visibility = ViewStates.Gone;
                    searchText.Visibility = ViewStates.Visible;
                    regionsListView.Visibility = ViewStates.Visible;

                    // Row 0 is checked and selected, so the check mark and selectedRegion agree.
                    if (regionsListView.Count > 0)
                    {
                        regionsListView.SetItemChecked(0, true);
                        selectedRegion = RegionOfTitle(regionTitlesList[0]);
                        Button_ok.Enabled = true;
                    }
                    else
                    {
                        Button_ok.Enabled = false;
                    }
                    break;

                case "places":
                    btnRegionsTab.SetTextColor(Android.Graphics.Color.ParseColor("#F7F7F7"));
                    btnRegionsTab.SetBackgroundResource(Resource.Drawable.button_tab2);
                    btnLatLonTab.SetTextColor(Android.Graphics.Color.ParseColor("#F7F7F7"));
                    btnLatLonTab.SetBackgroundResource(Resource.Drawable.button_tab2);
                    btnPlacesTab.SetTextColor(Android.Graphics.Color.ParseColor("#0A0A0A"));
                    btnPlacesTab.SetBackgroundResource(Resource.Drawable.button_tab2_active);
                    placesListView.Visibility = ViewStates.Visible;
                    GoToLatLonContainer.Visibility = ViewStates.Gone;
                    searchText.Visibility = ViewStates.Visible;
                    regionsListView.Visibility = ViewStates.Gone;

                    // As with regions, row 0 is checked and selected.
                    if (placesListView.Count > 0)
                    {
                        placesListView.SetItemChecked(0, true);
                        place.SelectedPlace = place.DataItems[0];
                        Button_ok.Enabled = true;
                    }
                    else
                    {
                        Button_ok.Enabled = false;
                    }
                    break;

                case "latlon":
                    btnRegionsTab.SetTextColor(Android.Graphics.Color.ParseColor("#F7F7F7"));
                    btnRegionsTab.SetBackgroundResource(Resource.Drawable.button_tab2);
                    btnLatLonTab.SetTextColor(Android.Graphics.Color.ParseColor("#0A0A0A"));
                    btnLatLonTab.SetBackgroundResource(Resource.Drawable.button_tab2_active);
                    btnPlacesTab.SetTextColor(Android.Graphics.Color.ParseColor("#F7F7F7"));
                    btnPlacesTab.SetBackgroundResource(Resource.Drawable.button_tab2);
                    placesListView.Visibility = ViewStates.Gone;
                    regionsListView.Visibility = ViewStates.Gone;
                    GoToLatLonContainer.Visibility = ViewStates.Visible;
                    // The search box is hidden because lat/lon has nothing to filter; OK is
                    // enabled, as the typed position does not depend on a list.
                    searchText.Visibility = ViewStates.Gone;
                    Button_ok.Enabled = true;
                    break;
            }

            activeTab = activatedTab;
        }

        /// <summary>
        /// A region search builds a new adapter over the new title list, while a place search
        /// refills the shared DataItems in place. Both then call switchTabs for the same tab, which
        /// rechecks row 0 and disables OK when the result is empty. On the lat/lon tab the box is
        /// hidden and nothing happens.
        /// </summary>
        void searchText_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            switch (activeTab)
            {
                case "regions":
                    FilterRegions(searchText.Text);
                    regionsListView.Adapter = new AlertListViewAdapter(Activity, regionTitlesList);
                    switchTabs(activeTab);
                    break;
                case "places":
                    place.GetFilteredPlaces(searchText.Text);
                    placesListView.InvalidateViews();
                    switchTabs(activeTab);
                    break;
                default:
                    break;
            }            
        }

        /// <summary>
        /// Matches by case-insensitive substring on ToUpper copies and always starts from a fresh
        /// cleaned list, so an empty filter restores every title. For example, the filter "sea"
        /// keeps "North Sea".
        /// </summary>
        public void FilterRegions(string filter)
        {
            regionTitlesList = CleanRegionTitleList(regionList).Where(p => p.ToUpper().Contains(filter.ToUpper())).ToList();
        }

        void listViewChartItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            // Only the name is stored; Button_ok_Click turns it into a database object through
            // GetPlace.
            place.SelectedPlace = place.DataItems[e.Position];
        }
        
        /// <summary>
        /// Makes the dialog window wrap its content and sets the device default dialog theme before
        /// the base resume runs.
        /// </summary>
        public override void OnResume()
        {
            int style = (int)DialogFragmentStyle.Normal;
            int theme = Android.Resource.Style.ThemeDeviceDefaultDialog;

            Dialog.Window.SetLayout(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent);
            SetStyle(style, theme);
            base.OnResume();
        }


        void Button_ok_Click(object sender, EventArgs e)
        {
            if (okPressed != null)
            {
                switch (activeTab)
                {
                    case "places":
                        // GetPlace looks up the stored name in the full, unfiltered name list, so
                        // a place chosen from a filtered list still resolves.
                        place.SelectedObject = place.GetPlace(place.SelectedPlace);

                        var pl = new Position(place.SelectedObject.Lat, place.SelectedObject.Lon);
                        okPressed(this, new DialogPickChartArgs() { Position = pl });
                        break;
                    case "regions":
                        // selectedRegion is either row 0, set when this tab or the search last
                        // changed, or the row clicked since then. The region's center becomes the
                        // position.
                        var posr = new Position(selectedRegion.centerLat, selectedRegion.centerLon);
                        okPressed(this, new DialogPickChartArgs() { Position = posr });
                        break;
                    case "latlon":
                        // Surrounding whitespace is removed before these texts are joined below.
                        string lat1 = txtLat1.Text.TrimEnd().TrimStart();
                        string lat2 = txtLat2.Text.TrimEnd().TrimStart();
                        string lon1 = txtLon1.Text.TrimEnd().TrimStart();
                        string lon2 = txtLon2.Text.TrimEnd().TrimStart();
                        // Empty fields, and degrees that are no whole number or minutes that are
                        // no number with a decimal point, are marked and the dialog stays open.
                        var wrongFields = new[] { txtLat1, txtLon1 }.Where(f => !int.TryParse(f.Text.Trim(), out _))
                            .Concat(new[] { txtLat2, txtLon2 }.Where(f => !double.TryParse(f.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out _))).ToList();
                        // An empty field gets the empty-field message, and any other field that
                        // fails gets the not-a-number message.
                        wrongFields.ForEach(f => f.Error = f.Text.Trim() == "" ? "Veld mag niet leeg zijn!" : "Geen geldig getal!");
                        if (wrongFields.Count > 0)
                            return;
                        // Minutes are parsed invariant, as the joined string below is.
                        double longMin = Convert.ToDouble(lon2, CultureInfo.InvariantCulture);
                        // Minutes become hundredths of a degree, truncated to an int. For example,
                        // 30 minutes gives 30 / 60 * 100 = 50, and 3 minutes gives 5, which the
                        // format writes as 05.
                        int longMinConv = (int)((longMin / 60) * 100);
                        var lonText = lon1 + "." + longMinConv.ToString("00");
                        double latMin = Convert.ToDouble(lat2, CultureInfo.InvariantCulture);
                        int latMinConv = (int)((latMin / 60) * 100);
                        // Degrees and hundredths are joined as text, so lat1 52 with lat2 30 gives
                        // "52.50", parsed below as 52.5. A minus on the degrees covers the whole
                        // value, so "-4.50" gives -4.5.
                        var latText = lat1 + "." + latMinConv.ToString("00");
                        var poslatlon = new Position(Convert.ToDouble(latText, CultureInfo.InvariantCulture), Convert.ToDouble(lonText, CultureInfo.InvariantCulture));
                        okPressed(this, new DialogPickChartArgs() { Position = poslatlon });
                        break;
                    default:
                        break;
                }

            }
            // Reached after any tab's event and also when there is no handler; only a failed
            // lat/lon validation returns before this point.
            Dismiss();
        }

        void Button_Dismiss_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        /// <summary>
        /// The base dispose runs first. When disposing, the OK and cancel click handlers are taken
        /// off their buttons.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                Button_Dismiss.Click -= Button_Dismiss_Click;
                Button_ok.Click -= Button_ok_Click;
            }
        }



        /// <summary>
        /// The region a shown title stands for: the cleaned list holds only the titles with "(",
        /// so its index counts those regions alone.
        /// </summary>
        Region RegionOfTitle(string title)
        {
            // The Where filter keeps the same regions, in the same order, as CleanRegionTitleList,
            // so index i in both lists refers to one region. A title that occurs twice maps to its
            // first region. A title not in the list gives index -1, which ElementAt rejects with
            // an exception.
            return regionList.Where(r => r.title.IndexOf("(") > 0).ElementAt(CleanRegionTitleList(regionList).FindIndex(s => s == title));
        }

        /// <summary>
        /// Keeps each title whose "(" comes after the first character and cuts it before the
        /// character preceding the "(". For example, "North Sea (X)" has "(" at 10 and becomes
        /// Substring(0, 9), which is "North Sea". Titles with no "(" or starting with one are
        /// dropped, and the order is kept.
        /// </summary>
        public List<string> CleanRegionTitleList(List<Region> regions)
        {
            List<string> cleanedList = new List<string>();

            foreach (Region r in regions)
            {
                string title = r.title;
                int length = title.IndexOf("(");

                if (length > 0)
                {
                    cleanedList.Add(title.Substring(0, length - 1));
                }
            }
            return cleanedList;
        }
    }

}
