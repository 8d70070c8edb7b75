/*
 * Keeps routes in two SQLite files, one of headers holding a name and save time and one of points
 * tied to a header by HeaderId, and holds the active route in memory as WayPointList. RoutePlan
 * runs save, open, delete and clear through Android dialogs; opening rebuilds WayPointList from
 * the stored points, gives each point its list index as Id and a rhumb bearing from the point
 * before, and selects the first point. Each new fix passed to CalculateWayPointValues fills
 * distance, bearing, ETA and off-track values on SelectedWayPoint. It advances the selection once
 * the boat has passed within WheelOverPoint of that point. Events tell listeners when the route is
 * removed, opened or advanced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System.IO;
using Android.Util;


using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ChartDll.Mobile;
using ChartDll.Mobile.Model;
using Teldanor.MobileNav;


namespace Teldanor.Mobile.Route
{

    /// <summary>
    /// Wraps two SQLite connections, one file for route headers and one for route points; points
    /// link to a header only through HeaderId, so deleting a header needs a separate call to remove
    /// its points.
    /// </summary>
    public class DbRoute
    {
        public SQLiteConnection DbHeader;
        public SQLiteConnection DbDetail;
        /// <summary>
        /// Opens the two database files under path: a header's Datum and Name live in the first,
        /// its points in the second.
        /// </summary>
        public DbRoute(string path)
        {
            DbHeader = new SQLiteConnection(System.IO.Path.Combine(path, "routesheader.db"), false);
            DbDetail = new SQLiteConnection(System.IO.Path.Combine(path, "routesdetail.db"), false);
        }

        /// <summary>
        /// Drops both tables, losing every saved route; CreateTables must run again before any
        /// other call.
        /// </summary>
        public void DropTable()
        {
            DbHeader.DropTable<routeHeader>();
            DbDetail.DropTable<routeDetail>();
        }

        /// <summary>
        /// Creates both tables with auto-incremented primary keys; RoutePlan calls this when it is
        /// constructed, so the queries below find the tables.
        /// </summary>
        public void CreateTables()
        {
            DbHeader.CreateTable<routeHeader>(CreateFlags.AutoIncPK);
            DbDetail.CreateTable<routeDetail>(CreateFlags.AutoIncPK);
        }

        /// <summary>
        /// Returns every point whose HeaderId equals id, in the order the table yields them;
        /// OpenRoute builds the waypoint list in this order.
        /// </summary>
        public IEnumerable<routeDetail> GetDetailObjects(int id)
        {
            lock (DbDetail)
            {
                return DbDetail.Table<routeDetail>().Where(s => id == s.HeaderId);
            }
        }

        /// <summary>
        /// First throws when no header has this id, rather than returning null.
        /// </summary>
        public routeHeader GetHeaderObject(int id)
        {
            lock (DbHeader)
            {
                return DbHeader.Table<routeHeader>().First(x => x.Id == id);
            }
        }

        public routeHeader GetHeaderObject(string name)
        {
            lock (DbHeader)
            {
                // Names are unique: saving under a used name replaces that route.
                return DbHeader.Table<routeHeader>().First(x => x.Name == name);
            }
        }

        /// <summary>
        /// Returns all headers sorted by name; LoadRoutes relies on this order to fill the dialog
        /// list, and SaveRouteToDb searches it for a name match. An empty table gives an empty
        /// list.
        /// </summary>
        public List<routeHeader> GetHeaderObjects()
        {
            var data = new List<routeHeader>();
            lock (DbHeader)
            {
                data = DbHeader.Query<routeHeader>("SELECT * FROM ROUTEHEADER ORDER BY NAME").ToList();
            }
            return data;
        }

        /// <summary>
        /// Returns the first point of the route with this header id, not the point whose own Id is
        /// id.
        /// </summary>
        public routeDetail GetDetailObject(int id)
        {
            lock (DbDetail)
            {
                return DbDetail.Table<routeDetail>().First(x => x.HeaderId == id);
            }
        }

        /// <summary>
        /// An Id of 0 marks a header not yet stored: it is inserted and its new key is read back.
        /// Any other Id updates that row and returns the Id unchanged.
        /// </summary>
        public int SaveHeaderObject(routeHeader item)
        {
            lock (DbHeader)
            {
                if (item.Id != 0)
                {
                    DbHeader.Update(item);
                    return item.Id;
                }
                else
                {
                    DbHeader.Insert(item);
                    // The new key is taken as the highest one in the table: if the insert gets key
                    // 5, GetLastHeaderId finds 5.
                    return GetLastHeaderId();
                }
            }
        }

        /// <summary>
        /// Returns the highest header Id by sorting all headers in descending order and taking the
        /// first, or -1 when the table is empty.
        /// </summary>
        public int GetLastHeaderId()
        {
            int LastId = -1;
            List<routeHeader> testItems = DbHeader.Query<routeHeader>("SELECT * FROM routeheader Order by id DESC");
            if (testItems.Count > 0)
            {
                LastId = testItems.FirstOrDefault().Id;
            }
            return LastId;
        }

        /// <summary>
        /// Updates a point whose Id is set; a new point (Id 0) is inserted and the call returns
        /// Insert's result.
        /// </summary>
        public int SaveDetailObject(routeDetail item)
        {
            lock (DbDetail)
            {
                if (item.Id != 0)
                {
                    DbDetail.Update(item);
                    return item.Id;
                }
                else
                {
                    return DbDetail.Insert(item);
                }
            }
        }

        /// <summary>
        /// Deletes only the header row by its key; its points stay in the detail table until
        /// DeleteDetailObjects is called with the same id.
        /// </summary>
        public int DeleteHeaderObject(routeHeader item)
        {
            lock (DbHeader)
            {
                return DbHeader.Delete<routeHeader>(item.Id);
            }
        }

        public int DeleteDetailObject(routeDetail item)
        {
            lock (DbDetail)
            {
                return DbDetail.Delete<routeDetail>(item.Id);
            }
        }

        /// <summary>
        /// Removes every point of one route in a single statement; a header id with no points
        /// changes nothing.
        /// </summary>
        public void DeleteDetailObjects(int id)
        {
            lock (DbDetail)
            {
                DbDetail.Query<routeDetail>("DELETE FROM routedetail where HeaderId = ?", id);
            }
        }
    }

    /// <summary>
    /// One row per saved route; Datum is set to the save time, and Name is what the open and delete
    /// dialogs show and look up.
    /// </summary>
    public class routeHeader
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public DateTime Datum { get; set; }
        public String Name { get; set; }
    }

    /// <summary>
    /// One row per route point; HeaderId links it to routeHeader.Id. Only the position is stored,
    /// so bearings and the other WayPoint values are rebuilt on open.
    /// </summary>
    public class routeDetail
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        private int headerId;
        private double lat;
        private double lon;

        public int HeaderId
        {
            get { return headerId; }
            set { headerId = value; }
        }
        public double Lat
        {
            get { return lat; }
            set { lat = value; }
        }
        public double Lon
        {
            get { return lon; }
            set { lon = value; }
        }
    }

    /// <summary>
    /// In-memory route point; Id is its index in WayPointList, which CalculateWayPointValues and
    /// SelectNextWayPoint use to index the list.
    /// </summary>
    public class WayPoint
    {
        private int id;
        private double lat;
        private double lon;
        /// <summary>
        /// Rhumb bearing from the previous point, filled when a route is opened; it is 0 for the
        /// first point.
        /// </summary>
        private double degrees;
        private double degreesToNextPoint;
        private double distanceToNextPoint;
        private DateTime eta;
        private double totalDistance;
        private double totalTime;
        private double offTrackDistance;
        /// <summary>
        /// Holds a duration, not a clock time: the time of day of this value is the time left to
        /// reach the point.
        /// </summary>
        private DateTime timeToNextWP;
        private bool selected;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public double Lat
        {
            get { return lat; }
            set { lat = value; }
        }
        public double Lon
        {
            get { return lon; }
            set { lon = value; }
        }
        public double Degrees
        {
            get { return degrees; }
            set { degrees = value; }
        }

        public double DegreesToNextPoint
        {
            get { return degreesToNextPoint; }
            set { degreesToNextPoint = value; }
        }

        public double DistanceToNextPoint
        {
            get { return distanceToNextPoint; }
            set { distanceToNextPoint = value; }
        }

        public DateTime ETA
        {
            get { return eta; }
            set { eta = value; }
        }

        public double TotalDistance
        {
            get { return totalDistance; }
            set { totalDistance = value; }
        }

        public double TotalTime
        {
            get { return totalTime; }
            set { totalTime = value; }
        }

        public double OffTrackDistance
        {
            get { return offTrackDistance; }
            set { offTrackDistance = value; }
        }

        public DateTime TimeToNextWP
        {
            get { return timeToNextWP; }
            set { timeToNextWP = value; }
        }
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        /// <summary>
        /// The computed navigation values start at their defaults and are filled by
        /// CalculateWayPointValues once this point is selected.
        /// </summary>
        public WayPoint(double lat, double lon, int id, double degrees, bool selected)
        {
            this.lat = lat;
            this.lon = lon;
            this.id = id;
            this.selected = selected;
            this.degrees = degrees;
        }
    }

    /// <summary>
    /// Holds the active route and its selection, and shows the Android dialogs that save, open,
    /// delete and clear routes.
    /// </summary>
    public class RoutePlan
    {

        /// <summary>
        /// Raised on clear and on open so listeners can remove what they drew for the old route.
        /// </summary>
        public event RouteRemoveHandler RouteRemove;

        public event RouteOpenHandler RouteOpen;

        /// <summary>
        /// Raised after the selection advances to the next waypoint on wheel-over.
        /// </summary>
        public event RouteOnSelectNextWpHandler RouteOnSelectNextWp;


        /// <summary>
        /// Waypoint being steered to; null when no route is loaded, after clearing, or after the
        /// last waypoint has been passed.
        /// </summary>
        public WayPoint SelectedWayPoint { get; set; }
        /// <summary>
        /// Distance to the selected waypoint on the previous update while inside WheelOverPoint;
        /// infinity or the large value set on open means there is no reading yet.
        /// </summary>
        public double LastDistanceToWayPoint = 0;

        public string DbFolder { get; set; }

        /// <summary>
        /// Ordered route; code that indexes it by waypoint Id needs each element's Id to equal its
        /// index, as OpenRoute sets up.
        /// </summary>
        public List<WayPoint> WayPointList = new List<WayPoint>();

        /// <summary>
        /// Name picked in the open or delete dialog; empty means nothing has been picked yet.
        /// </summary>
        public string SelectedRoute { get; set; }

        public DbRoute DbRoutes;

        public WayPoint FirstWaypoint
        {
            get
            {
                if (WayPointList.Count > 0)
                {
                    return WayPointList[0];
                }
                else
                {
                    return null;
                }
            }
        }

        private ListView listViewRoutes;
        private Activity main;
        /// <summary>
        /// Radius in kilometers, the unit CalculateDistance is asked for, inside which the boat is
        /// watched for passing the waypoint.
        /// </summary>
        public double WheelOverPoint = 1.0; 

        public RoutePlan(String folder, Activity activity)
        {
            main = activity;
            DbFolder = folder;
            DbRoutes = new DbRoute(folder);
            // Tables are created at once so the dialogs and queries can run on a fresh install.
            DbRoutes.CreateTables();
        }

        #region Save Route
        /// <summary>
        /// Does nothing for an empty route; otherwise it asks for confirmation, then for a name.
        /// </summary>
        public void SaveRoute(Activity obj)
        {
            if (WayPointList.Count > 0)
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(obj, AlertDialog.ThemeTraditional);

                builder.SetIcon(Android.Resource.Drawable.IcDialogInfo);
                builder.SetTitle(Resource.String.alert_dialog_add_route);
                builder.SetMessage(Resource.String.alert_dialog_add_route_to_db);
                builder.SetPositiveButton(Resource.String.alert_dialog_yes, delegate { AskHeaderName(obj); });
                builder.SetNegativeButton(Resource.String.alert_dialog_no, delegate { return; });
                builder.Show();
            }
        }

        private void AskHeaderName(Activity obj)
        {
            var builder = new AlertDialog.Builder(obj, AlertDialog.ThemeTraditional);

            builder.SetIcon(Android.Resource.Drawable.IcDialogInfo);
            builder.SetTitle(Resource.String.alert_dialog_add_route);
            builder.SetMessage(Resource.String.alert_dialog_add_route_to_db_name);
            EditText name = new EditText(obj);
            builder.SetView(name);
            builder.SetPositiveButton(Resource.String.alert_dialog_ok, delegate
            {
                // An empty name shows the name dialog again instead of saving; a name of only
                // spaces is accepted.
                if (name.Text != "")
                {
                    SaveRouteToDb(name.Text);
                }
                else
                {
                    AskHeaderName(obj);
                }
            });

            builder.SetNegativeButton(Resource.String.alert_dialog_cancel, delegate { return; });
            builder.Show();
        }

        /// <summary>
        /// Writes the header first because its key becomes the HeaderId of every point; only
        /// positions are stored, in list order.
        /// </summary>
        private void SaveRouteToDb(String name)
        {
            var newHeader = new routeHeader();
            // Id 0 makes SaveHeaderObject insert; below it is replaced with the existing Id when
            // the name is taken, which turns the save into an update.
            newHeader.Id = 0;
            newHeader.Datum = DateTime.Now;
            newHeader.Name = name;
            // A route saved under a name already used replaces that route, as open and delete
            // find a route by its name.
            routeHeader existing = DbRoutes.GetHeaderObjects().FirstOrDefault(h => h.Name == name);
            if (existing != null)
            {
                newHeader.Id = existing.Id;
                // Old points are removed before the new ones are written, so a route saved over
                // keeps only the current points.
                DbRoutes.DeleteDetailObjects(existing.Id);
            }
            int newHeaderId = DbRoutes.SaveHeaderObject(newHeader);

            foreach (var point in WayPointList)
            {
                var newDetail = new routeDetail();
                newDetail.HeaderId = newHeaderId;
                newDetail.Lat = point.Lat;
                newDetail.Lon = point.Lon;
                DbRoutes.SaveDetailObject(newDetail);
            }
        }
        #endregion


        /// <summary>
        /// Drops the last point and moves the selection to the new last point, or clears it when
        /// none is left; returns false only for an empty list.
        /// </summary>
        internal bool RemoveLastRoutePoint()
        {
            bool remove = false;
            if (WayPointList.Count > 0)
            {
                remove = true;
                WayPointList.RemoveAt(WayPointList.Count - 1);
                if (WayPointList.Count > 0)
                {
                    SelectedWayPoint = WayPointList[WayPointList.Count - 1];
                }
                else
                {
                    SelectedWayPoint = null;
                }
            }

            return remove;
        }

        #region ClearRoute
        /// <summary>
        /// Asks for confirmation when the route has points. On OK, listeners are told first, while
        /// WayPointList still holds the old points, and then the list and selection are cleared.
        /// </summary>
        internal void ClearRoute(Activity obj)
        {
            if (WayPointList.Count > 0)
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(obj, AlertDialog.ThemeTraditional);

                builder.SetIcon(Android.Resource.Drawable.IcDialogInfo);
                builder.SetTitle(Resource.String.alert_dialog_add_route);
                builder.SetMessage(Resource.String.alert_dialog_clear_route);
                builder.SetPositiveButton(Resource.String.alert_dialog_ok, delegate
                {
                    if (RouteRemove != null)
                    {
                        RouteRemove(this);
                    }
                    WayPointList.Clear();
                    SelectedWayPoint = null;
                });
                builder.SetNegativeButton(Resource.String.alert_dialog_cancel, delegate { return; });
                builder.Show();
            }
        }
        #endregion

        #region Open Route
        /// <summary>
        /// Route names shown in the open and delete dialogs; a tapped row's position indexes this
        /// list, so it must not change while a dialog is open.
        /// </summary>
        readonly List<string> _lstDataItem = new List<string>();

        /// <summary>
        /// Refills the name list from the database in name order.
        /// </summary>
        private void LoadRoutes()
        {
            _lstDataItem.Clear();

            List<routeHeader> routes = DbRoutes.GetHeaderObjects();
            foreach (routeHeader header in routes)
            {
                _lstDataItem.Add(header.Name);
            }
        }

        /// <summary>
        /// Builds a single-choice list of saved routes; the dialog is not shown when there are
        /// none. Both buttons share one handler that checks which was pressed.
        /// </summary>
        internal void OpenRoute(Activity obj)
        {
            LoadRoutes();
            // Cleared so that a name picked in an earlier dialog is not used when OK is pressed
            // without a tap.
            SelectedRoute = "";

            Android.App.AlertDialog alertDialog;
            alertDialog = new AlertDialog.Builder(obj, AlertDialog.ThemeTraditional).Create();
            alertDialog.SetTitle(Resource.String.alert_dialog_open_route);
            alertDialog.SetIcon(Android.Resource.Drawable.IcDialogInfo);

            listViewRoutes = new ListView(obj);

            string ok = obj.Resources.GetString(Resource.String.alert_dialog_ok);
            string cancel = obj.Resources.GetString(Resource.String.alert_dialog_cancel);
            alertDialog.SetButton(ok, ListViewRouteOpenClosed);
            alertDialog.SetButton2(cancel, ListViewRouteOpenClosed);

            listViewRoutes.Adapter = new AlertListViewAdapter(obj, _lstDataItem);
            listViewRoutes.ChoiceMode = ChoiceMode.Single;

            listViewRoutes.ItemClick += listViewRouteItemClick;

            alertDialog.SetView(listViewRoutes);
            if (_lstDataItem.Count > 0)
            {
                alertDialog.Show();
            }
        }

        /// <summary>
        /// Records the tapped route name; shared by the open and delete dialogs.
        /// </summary>
        void listViewRouteItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            SelectedRoute = _lstDataItem[e.Position];
        }

        /// <summary>
        /// On OK with a route picked, replaces the current route with the stored one: waypoints get
        /// Ids 0, 1, 2 and so on, and each gets the rhumb bearing from the point before it.
        /// </summary>
        void ListViewRouteOpenClosed(object sender, DialogClickEventArgs e)
        {
            if (e.Which == (int)DialogButtonType.Positive)
            {
                if (SelectedRoute != "")
                {
                    // The list is cleared before RouteRemove is raised, so listeners see an empty
                    // route.
                    WayPointList.Clear();
                    if (RouteRemove != null)
                    {
                        RouteRemove(this);
                    }
                    routeHeader header = DbRoutes.GetHeaderObject(SelectedRoute);
                    if (header != null)
                    {
                        PositionHandler ph = new PositionHandler();
                        double bearing = 0.0;
                        // Resets the wheel-over tracking so that a reading left from an earlier
                        // route cannot trigger an advance.
                        LastDistanceToWayPoint = 9999;
                        IEnumerable<routeDetail> details =  DbRoutes.GetDetailObjects(header.Id);
                        foreach (var detail in details)
                        {
                            // The first point has no predecessor and keeps bearing 0. For example,
                            // points A, B and C get Degrees 0, the bearing from A to B, and the
                            // bearing from B to C.
                            if (WayPointList.Count > 0)
                            {
                                WayPoint prevWp = WayPointList[WayPointList.Count - 1];
                                bearing = ph.CalculateRhumbBearing(new Position(prevWp.Lat, prevWp.Lon), new Position(detail.Lat, detail.Lon));
                            }
                            bool selected = false;
                            // The count before the add is the new point's index, which keeps Id
                            // equal to the list position.
                            WayPointList.Add(new WayPoint(detail.Lat, detail.Lon, WayPointList.Count, bearing, selected));
                        }

                        //Sets the first way point to the selected one if the count is higher than 0
                        if (WayPointList.Count > 0)
                        {
                            // RouteOpen is raised only after the first point is selected, so
                            // handlers see SelectedWayPoint set; an empty route raises no event.
                            WayPointList[0].Selected = true;
                            SelectedWayPoint = WayPointList[0];
                            if (RouteOpen != null)
                            {
                                RouteOpen(this);
                            }
                        }

                    }
                }
            }
        }

        #endregion


        #region DeleteRoute
        /// <summary>
        /// Uses the same list dialog as OpenRoute, but OK leads to a second confirmation before
        /// anything is deleted.
        /// </summary>
        internal void DeleteRoute(Activity obj)
        {
            LoadRoutes();
            SelectedRoute = "";

            Android.App.AlertDialog alertDialog;
            alertDialog = new AlertDialog.Builder(obj, AlertDialog.ThemeTraditional).Create();
            alertDialog.SetTitle(Resource.String.alert_dialog_delete_route);
            alertDialog.SetIcon(Android.Resource.Drawable.IcDialogInfo);

            listViewRoutes = new ListView(obj);

            string ok = obj.GetString(Resource.String.alert_dialog_ok);
            string cancel = obj.GetString(Resource.String.alert_dialog_cancel);
            alertDialog.SetButton(ok, ListViewRouteDeleteClosed);
            alertDialog.SetButton2(cancel, ListViewRouteDeleteClosed);

            listViewRoutes.Adapter = new AlertListViewAdapter(obj, _lstDataItem);
            listViewRoutes.ChoiceMode = ChoiceMode.Single;

            listViewRoutes.ItemClick += listViewRouteItemClick;

            alertDialog.SetView(listViewRoutes);
            if (_lstDataItem.Count > 0)
            {
                alertDialog.Show();
            }

        }

        void ListViewRouteDeleteClosed(object sender, DialogClickEventArgs e)
        {
            if (e.Which == (int)DialogButtonType.Positive)
            {
                if (SelectedRoute != "")
                {
                    // The confirmation is built on the activity given to the constructor, not on
                    // the one passed to DeleteRoute.
                    AlertDialog.Builder builder = new AlertDialog.Builder(main, AlertDialog.ThemeTraditional);

                    builder.SetIcon(Android.Resource.Drawable.IcDialogInfo);
                    builder.SetTitle(Resource.String.alert_dialog_add_route);
                    builder.SetMessage(Resource.String.alert_dialog_delete_route);
                    builder.SetPositiveButton(Resource.String.alert_dialog_yes, delegate
                    {
                        routeHeader header = DbRoutes.GetHeaderObject(SelectedRoute);
                        if (header != null)
                        {
                            // The header and its points are removed by the same header id; the
                            // route currently loaded in WayPointList is left as it is.
                            DbRoutes.DeleteHeaderObject(header);
                            DbRoutes.DeleteDetailObjects(header.Id);
                        }
                    });
                    builder.SetNegativeButton(Resource.String.alert_dialog_no, delegate { return; });
                    builder.Show();
                }
            }
        }
        #endregion

        /// <summary>
        /// Called with each new fix: position, COG in degrees and SOG. It fills the selected
        /// waypoint's distance, bearing, ETA, time left, total route length and off-track value,
        /// then checks for wheel-over. Nothing happens while no waypoint is selected.
        /// </summary>
        public void CalculateWayPointValues(double currLat, double currLon, double currCOG, double currSOG)
        {
            if (SelectedWayPoint != null)
            {
                Position currLocation = new Position(currLat, currLon);
                // Looks the point up by using its Id as a list index, so the Id must match its
                // position in WayPointList.
                Position nextLocation = new Position(WayPointList[SelectedWayPoint.Id].Lat, WayPointList[SelectedWayPoint.Id].Lon);
                PositionHandler ph = new PositionHandler();

                //Calculate distance to next points
                double distance = ph.CalculateDistance(currLocation, nextLocation, DistanceType.Kilometers);
                // The bearing here comes from CalculateBearing, while each waypoint's stored
                // Degrees come from the rhumb calculation on open.
                double bearing = ph.CalculateBearing(currLocation, nextLocation);

                double hours;
                // Calculate the ETA
                try
                {
                    hours = 0.0;
                    // 10 km at 5 gives 2, and 2 hours are
                    // added. Dividing a double by zero SOG gives infinity, not an exception, so
                    // AddHours throws and the catch logs it.
                    hours = distance / currSOG;
                    SelectedWayPoint.ETA = DateTime.Now.AddHours(hours);
                    // FromOADate counts in days, so the hours are divided by 24: 2 hours shows as
                    // 02:00.
                    SelectedWayPoint.TimeToNextWP = DateTime.FromOADate(hours / 24);
                }
                catch (Exception ex)
                {
                    string msgx = ex.Message + ": CalculateWayPointValues";
                    Log.Info("ETA CALC: ", msgx);
                }

                // These are set even when the ETA step failed, so distance and bearing stay
                // current when SOG is zero.
                SelectedWayPoint.DistanceToNextPoint = distance;
                SelectedWayPoint.DegreesToNextPoint = bearing;

                double totalDist = 0.0;
                // Sums every leg of the route from the first point, not only the legs still ahead.
                // For example, legs of 2 and 3 km give 5.
                for (int i = 0; i < WayPointList.Count - 1; i++)
                {
                    currLocation = new Position(WayPointList[i].Lat, WayPointList[i].Lon);
                    nextLocation = new Position(WayPointList[i + 1].Lat, WayPointList[i + 1].Lon);
                    totalDist += ph.CalculateDistance(currLocation, nextLocation, DistanceType.Kilometers);
                }
                SelectedWayPoint.TotalDistance = totalDist;

                // With SOG 0 the total time is set to 0 rather than divided. For example, 5 km at
                // 5 gives 1.
                if (currSOG > 0)
                {
                    SelectedWayPoint.TotalTime = SelectedWayPoint.TotalDistance / currSOG;
                }
                else
                {
                    SelectedWayPoint.TotalTime = 0.0;
                }

                // Cross-track value from the angle between COG and the bearing to the waypoint,
                // converted to radians. For example, 2 km away with COG 100 and bearing 90 gives 2
                // × sin 10°, about 0.35 km. The sign is positive when COG is clockwise of the
                // bearing by less than 180°.
                SelectedWayPoint.OffTrackDistance = (distance) * Math.Sin((currCOG - bearing) * (Math.PI / 180.0));


                //Select the next waypoint if within range of the waypoint
                if (distance < WheelOverPoint)
                {
                    //if we are wheeling over the point and the distance is getting higher then we select the next waypoint
                    if (distance > LastDistanceToWayPoint)
                    {
                        //Wheel over wp, select the next one
                        SelectNextWayPoint();
                        // A distance that rises inside the radius means the closest approach has
                        // passed. With radius 1, readings of 0.8, 0.5 and then 0.6 advance the
                        // selection. The reset makes the next waypoint start with no reading.
                        LastDistanceToWayPoint = double.PositiveInfinity;
                    }
                    else
                    {
                        // The boat is still closing in, so the latest distance becomes the one the
                        // next reading is compared with.
                        LastDistanceToWayPoint = distance;
                    }
                }
                else
                {
                    // Outside the radius any earlier reading is forgotten, so leaving and coming
                    // back starts a fresh approach.
                    LastDistanceToWayPoint = double.PositiveInfinity;
                }
            }
        }

        /// <summary>
        /// Moves the selection to the waypoint after the current one and deselects all others.
        /// After the last waypoint the selection becomes null, which stops CalculateWayPointValues.
        /// </summary>
        private void SelectNextWayPoint()
        {
            try
            {
                if (SelectedWayPoint.Id + 1 < WayPointList.Count)
                {
                    SelectedWayPoint = WayPointList[SelectedWayPoint.Id + 1];
                    WayPointList[SelectedWayPoint.Id].Selected = true;
                    SelectedWayPoint.Selected = true;
                    ClearSelectedWayPoints(SelectedWayPoint);

                    // Raised only when there was a next waypoint; reaching the end raises no
                    // event.
                    if (RouteOnSelectNextWp != null)
                    {
                        RouteOnSelectNextWp(this);
                    }
                }
                else
                {
                    SelectedWayPoint = null;
                }
            }
            catch (Exception ex)
            {
                // Logs the failure with the current Id and the list size.
                string msgx = ex.Message + ": SelectNextWayPoint:" + SelectedWayPoint.Id.ToString() + "/" + WayPointList.Count.ToString();
                Log.Info("Next WP: ", msgx);
            }
        }

        /// <summary>
        /// Returns the lowest-Id waypoint strictly inside the region's bounds and marks it
        /// Selected. Points on an edge don't count, null is returned when none is inside, and other
        /// selections are not cleared.
        /// </summary>
        public WayPoint FindWaypoint(ChartRegion region)
        {
            WayPoint found = null;
            List<WayPoint> wps =WayPointList.Where(wp => wp.Lat < region.LatNorth && wp.Lat > region.LatSouth && wp.Lon > region.LonWest && wp.Lon < region.LonEast).OrderBy(wp => wp.Id).ToList();
            if (wps.Count > 0)
            {
                found = wps[0];
                found.Selected = true;
            }
            return found;

        }
        /// <summary>
        /// Deselects every waypoint whose Id differs from the given one; the comparison is by Id,
        /// so the given point's own flag is left as it is.
        /// </summary>
        public void ClearSelectedWayPoints(WayPoint wayPoint)
        {
            for (int i = 0; i < WayPointList.Count; i++)
            {
                if (wayPoint.Id != WayPointList[i].Id)
                {
                    WayPointList[i].Selected = false;
                }
            }
        }

    }
}
