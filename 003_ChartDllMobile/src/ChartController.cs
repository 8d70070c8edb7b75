/*
 * Builds grids of chart tile image paths around a vessel or a chosen point, and converts between
 * screen pixels and latitude/longitude on the last grid built. GetChartsLatLon is the entry point.
 * It first tries to reuse LastChartBook. Otherwise it finds the tile under the position, loading a
 * block's XML into activeChartItems through the region database when needed, sizes a grid that
 * covers the screen, and fills it cell by cell. XyToLatLon, XyToLatLonRegion, LatLonToXy and
 * LatLonToBorderedXy all read LastChartBook and return null while it is null. In course-up and
 * rotated free modes, pixel positions pass through the rotation pair XyToRotatedXy and
 * XyToRotatedXyReverse about the grid centre. OpenDb sets the base path that every image, XML and
 * default-image path is built from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using ChartDll.Mobile.Model;
using Mobile.ChartRegionsDB;
using System.Globalization;
using ChartBlock = Mobile.ChartRegionsDB.ChartBlock;

namespace ChartDll.Mobile
{
    /// <summary>
    /// Holds the loaded tiles, the last built grid and the screen and tile sizes. Callers read the
    /// result books and use the conversion methods against the most recent grid.
    /// </summary>
    public class ChartController
    {

        
        /// <summary>
        /// Raised with a block's file name just before that block's XML is read in LoadChartBlock.
        /// </summary>
        public event StartLoadingNewRegion OnStartLoadingNewRegion;
        /// <summary>
        /// Raised after a block's XML has been read and the block marked as in memory.
        /// </summary>
        public event EndLoadingNewRegion OnEndLoadingNewRegion;
        public event ChartMapReady OnChartMapReady;

        /// <summary>
        /// Compared with each tile's Regions names in ReadXmlData. A tile that lists none of these
        /// names gets DefaultBlockNr 1 and so shows a default image.
        /// </summary>
        private List<string> _installedRegions = new List<string>();
        // Installed regions are read when a block loads, so a change drops the blocks read: the next draw reads them again.
        public List<string> InstalledRegions { get { return _installedRegions; } set { if (!value.SequenceEqual(_installedRegions)) { activeChartItems.Clear(); } _installedRegions = value; } }


        /// <summary>
        /// Supplies the chart block that covers a lat/lon at a scale. Its Path, set by OpenDb, is
        /// the root of the chart and region folders built in LoadChartBlock.
        /// </summary>
        public global::Mobile.ChartRegionsDB.ChartRegionsController DBChartRegionsController = new ChartRegionsController();
        /// <summary>
        /// Tiles parsed from every block XML read so far, across scales. They are searched by
        /// lat/lon box or by grid index. The list is cleared when the head region folder changes or
        /// InstalledRegions changes, and it is pruned on every second new book.
        /// </summary>
        public List<ChartItem> activeChartItems = new List<ChartItem>();
        /// <summary>
        /// Filled by ParseHeadXml with one entry per ExportChartRegion. Entries are appended and
        /// never cleared here.
        /// </summary>
        public List<ChartBlock> chartBlocks = new List<ChartBlock>();
        /// <summary>
        /// Tile size in pixels, 200 by 200 by default. Every pixel-to-tile conversion divides by
        /// these, e.g. pixel 450 is in column 2.
        /// </summary>
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        /// <summary>
        /// Per-direction rules that FindPostionInChartBook asks whether the previous book's
        /// direction still fits the current course.
        /// </summary>
        private Dictionary<COGDirection, COGDirectionInfo> _cogDirectionInfo = COGDirectionInfo.CreateCOGDirectionList();
        /// <summary>
        /// Screen size in pixels that each grid is sized to cover and that conversions use to find
        /// the screen centre.
        /// </summary>
        public ScreenInformation ScreenInformation = new ScreenInformation();
        private bool _displayAllRegions = false;
        /// <summary>
        /// Countdown for pruning activeChartItems. Each new book lowers it. When it reaches 0 it is
        /// reset to 2 and the regions of the previous book are kept, so pruning happens on every
        /// second new book: 2 → 1 → 0 (prune, back to 2).
        /// </summary>
        public int CleanChart = 2;
        /// <summary>
        /// Prefix for tile image names, pointing into the current head region's chart folder.
        /// LoadChartBlock sets it.
        /// </summary>
        private string ImageFolderMiniRegion = "";
        /// <summary>
        /// Regions folder of the current head region. LoadChartBlock compares it with a new block's
        /// folder to detect a head region change.
        /// </summary>
        public string XMLFolder { get; set; }
        /// <summary>
        /// Static, so all instances share it. OpenDb overwrites it with a path under the opened
        /// base path.
        /// </summary>
        private static string DefaultImageUrl = "defaults/default1.jpg";
        /// <summary>
        /// Vertical fractions for rotated grids: the part of the screen height above the vessel,
        /// the part below it, and the shift applied to ChartOffsetY. GetChartsLatLon sets them to
        /// 0.9/0.1/0.4 for course-up and 0.5/0.5/0 for rotated free mode, and they keep their last
        /// values between calls.
        /// </summary>
        private double percentageOfMiddleTopValue = 0.9;
        private double percentageOfMiddleBottomValue = 0.1;
        private double percentageOfMiddleOffset = 0.4;
        /// <summary>
        /// Number of out-of-range course readings tolerated before a new orientation is taken. The
        /// counter below is shared by CheckCogForCourseUpStillValid and FindPostionInChartBook.
        /// </summary>
        private int maxNrStepsBeforeOrientationAccept = 3;
        private int nrStepsOrientation = 0;
        /// <summary>
        /// Direction candidate FindPostionInChartBook is currently counting toward before it
        /// accepts it.
        /// </summary>
        private COGDirection currentCogdirection;
        private string headPath = "";
        public ChartController()
        {
            ImageWidth = 200;
            ImageHeight = 200;
        }

        /// <summary>
        /// Head region path of the last block loaded with a folder change. FindChartItem reloads
        /// when the database reports a different head region.
        /// </summary>
        private string _currentHeadRegion = "";
        /// <summary>
        /// The path is concatenated directly with "charts/..." to build the default image path, and
        /// it becomes the database root used for region XML and tile image folders.
        /// </summary>
        public void OpenDb(string path)
        {
            headPath = path;
            DefaultImageUrl = headPath + "charts/defaults/default1.jpg";
            DBChartRegionsController.Path = path;
            DBChartRegionsController.OpenDb();
        }

        /// <summary>
        /// The grid every conversion and reuse check works on. GetChartsLatLon replaces it with
        /// each newly built book, but not with the all-default book it returns when no tile is
        /// found.
        /// </summary>
        public ChartResultBook LastChartBook { get; set; }
        public int BaseScale { get; set; }
        public string RootDirectory { get; set; }
        /// <summary>
        /// Converts a screen pixel to a lat/lon box reaching pixelRange pixels on each side. The
        /// centre comes from XyToLatLon, and the degrees-per-pixel come from the tile under the
        /// pixel. Example: a tile from 51.9 to 52.0 north with ImageHeight 200 gives 0.0005° per
        /// pixel, so pixelRange 10 widens the box by ±0.005°. The method returns null when
        /// LastChartBook is null or the cell under the pixel holds no tile.
        /// </summary>
        public ChartRegion XyToLatLonRegion(int x, int y, int pixelRange, bool relative = true)
        {
            LatLonPoint latLonCenter = XyToLatLon(x, y, relative);
            if (LastChartBook != null)
            {
                if (LastChartBook.ChartDisplayState == ChartDisplayState.FollowShipCourseUp || LastChartBook.ChartDisplayState == ChartDisplayState.Free)
                {
                    // Rotated modes: the pixel is made relative to the screen centre with y
                    // pointing up, turned back into grid orientation with the chart offsets
                    // applied, and then shifted to grid pixels measured from the grid's top-left
                    // corner.
                    int x1 = x - (ScreenInformation.Width / 2);
                    int y1 = (ScreenInformation.Height / 2) - y;
                    var a = XyToRotatedXyReverse(x1, y1, LastChartBook.COGWithCourseUp, (int)LastChartBook.ChartOffsetX, (int)LastChartBook.ChartOffsetY);
                    x = a.X + (LastChartBook.ChartItems.GetLength(1) * ImageHeight / 2);
                    y = -(a.Y) + (LastChartBook.ChartItems.GetLength(0) * ImageWidth / 2);
                }
                else if (relative)
                {
                    // In north-up the grid is drawn shifted left and up by ChartOffset, so adding
                    // it turns a screen pixel into a grid pixel.
                    x += (int)LastChartBook.ChartOffsetX;
                    y += (int)LastChartBook.ChartOffsetY;
                }
                // Integer division picks the grid cell, e.g. x = 450 with 200-pixel tiles is
                // column 2.
                int xindex = x / ImageWidth;
                int yindex = y / ImageHeight;
                ChartItem currentItem = LastChartBook.ChartItems[yindex, xindex];


                if (currentItem != null)
                {
                    double movingpart = (currentItem.LatNorth - currentItem.LatSouth) / ImageHeight;
                    double movingpartEastWest = (currentItem.LonEast - currentItem.LonWest) / ImageWidth;


                    double northLatitude = latLonCenter.Latitude + (movingpart * pixelRange);
                    double southLatitude = latLonCenter.Latitude - (movingpart * pixelRange);
                    double eastLongitude = latLonCenter.Longitude + (movingpartEastWest * pixelRange);
                    double westLongitude = latLonCenter.Longitude - (movingpartEastWest * pixelRange);
                    return new ChartRegion
                    {
                        LatNorth = northLatitude,
                        LatSouth = southLatitude,
                        LonEast = eastLongitude,
                        LonWest = westLongitude
                    };

                }
            }
            return null;
        }
        /// <summary>
        /// Maps a screen pixel to grid pixels the same way XyToLatLonRegion does, then interpolates
        /// linearly inside the tile found there. Example: a tile from 51.9 to 52.0 north in row 1
        /// and y = 250 gives 50 pixels into the tile, so the latitude is 52.0 − 0.0005 × 50 =
        /// 51.975.
        /// </summary>
        public LatLonPoint XyToLatLon(int x, int y, bool relative = true)
        {
            if (LastChartBook != null)
            {

                // Same rotation back to grid pixels as in XyToLatLonRegion, about the screen
                // centre with y up.
                if (LastChartBook.ChartDisplayState == ChartDisplayState.FollowShipCourseUp || LastChartBook.ChartDisplayState == ChartDisplayState.Free)
                {
                    int x1 = x - (ScreenInformation.Width / 2);
                    int y1 = (ScreenInformation.Height / 2) - y;
                    var a = XyToRotatedXyReverse(x1, y1, LastChartBook.COGWithCourseUp, (int)LastChartBook.ChartOffsetX, (int)LastChartBook.ChartOffsetY);
                    x = a.X + (LastChartBook.ChartItems.GetLength(1) * ImageHeight / 2);
                    y = -(a.Y) + (LastChartBook.ChartItems.GetLength(0) * ImageWidth / 2);
                }
                else if (relative)
                {
                    x += (int)LastChartBook.ChartOffsetX;
                    y += (int)LastChartBook.ChartOffsetY;
                }
                int xindex = x / ImageWidth;
                int yindex = y / ImageHeight;

                // A point outside the grid is clamped to the edge tile, and the lat/lon is
                // extrapolated from that tile's scale instead of being capped at its edge.
                // Integer division truncates toward zero, so x or y from -1 to -199 still gives
                // index 0. Only -200 and below reach these negative-index branches.
                if (yindex < 0)
                {
                    yindex = 0;
                }
                if (yindex > LastChartBook.ChartItems.GetLength(0) - 1)
                {
                    yindex = LastChartBook.ChartItems.GetLength(0) - 1;
                }
                if (xindex < 0)
                {
                    xindex = 0;
                }
                if (xindex > LastChartBook.ChartItems.GetLength(1) - 1)
                {
                    xindex = LastChartBook.ChartItems.GetLength(1) - 1;
                }
                ChartItem currentItem = LastChartBook.ChartItems[yindex, xindex];


                if (currentItem != null)
                {
                    double movingpart = (currentItem.LatNorth - currentItem.LatSouth) / ImageHeight;
                    double movingpartEastWest = (currentItem.LonEast - currentItem.LonWest) / ImageWidth;


                    // Latitude falls from the tile's north edge as y grows, and longitude rises
                    // from its west edge as x grows. Both are measured from the tile's own pixel
                    // origin.
                    double latresult = currentItem.LatNorth - (movingpart * (y - (yindex * ImageHeight)));
                    double lonResult = currentItem.LonWest + (movingpartEastWest * (x - (xindex * ImageWidth)));

                    return new LatLonPoint(latresult, lonResult);
                }
            }
            return null;
        }
        
        /// <summary>
        /// Sets LastChartBook's ship offsets to the grid pixel of a lat/lon. It uses the first
        /// tile, row by row, that strictly contains the point, so a point exactly on a tile edge
        /// matches none and leaves the offsets unchanged. Example: LonWest 4.0, LonEast 4.1, Lon
        /// 4.05 in column 2 gives dx 100 and OffsetX 100 + 2 × 200 = 500. LastChartBook must not be
        /// null.
        /// </summary>
        private void UpdateShipPosition(double Lat, double Lon)
        {
            for (int cy = 0; cy < LastChartBook.ChartItems.GetLength(0); cy++)
            {
                for (int cx = 0; cx < LastChartBook.ChartItems.GetLength(1); cx++)
                {
                    ChartItem item = LastChartBook.ChartItems[cy, cx];
                    if (item != null)
                    {
                        if (Lat > item.LatSouth && Lat < item.LatNorth && Lon > item.LonWest && Lon < item.LonEast)
                        {
                            int dx = (int)((Lon - item.LonWest) / ((item.LonEast - item.LonWest) / ImageWidth));
                            int dy = (int)((item.LatNorth - Lat) / ((item.LatNorth - item.LatSouth) / ImageHeight));
                            LastChartBook.OffsetX = dx + cx * ImageWidth;
                            LastChartBook.OffsetY = dy + cy * ImageHeight;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes every active tile whose RegionName is not in the list. An empty list removes
        /// them all. The set is built first so the removal does not change the sequence it reads
        /// from.
        /// </summary>
        public void CleanActiveCharts(List<string> regionsNames)
        {
            HashSet<ChartItem> itemstoRemove = new HashSet<ChartItem>(this.activeChartItems.Where(acharts => !regionsNames.Contains(acharts.RegionName)));
            this.activeChartItems.RemoveAll(x => itemstoRemove.Contains(x));  
        }

        /// <summary>
        /// Places the grid so the vessel pixel lands on the screen centre. offsetX/offsetY are the
        /// vessel's pixel inside the found tile, and startX/startY are that tile's grid index.
        /// Example: width 480 gives centre 240. With offsetX 50, ceil(190/200) = 1 tile is needed
        /// to the left, restx = 200 − 190 = 10 pixels of it stay hidden, ShipOffsetX = 250, and the
        /// vessel shows at 250 − 10 = 240. The width is ceil((10 + 480)/200) = 3 tiles.
        /// </summary>
        private ChartBlockCreateInfo GetChartBlockInfoForCreationCenter(int offsetX, int offsetY, int totalWidth, int totalHeight, int startX, int startY)
        {
            ChartBlockCreateInfo createResult = new ChartBlockCreateInfo();


            // Integer division happens before the conversion, so an odd screen size loses half a
            // pixel.
            double xOfCenter = ScreenInformation.Width / 2;
            double yOfCenter = ScreenInformation.Height / 2;
            int left_images_nr = (int)Math.Ceiling((xOfCenter - offsetX) / ImageWidth);
            int top_images_nr = (int)Math.Ceiling((yOfCenter - offsetY) / ImageHeight);
            double restx = ((left_images_nr * ImageWidth) - (xOfCenter - offsetX));
            double resty = ((top_images_nr * ImageHeight) - (yOfCenter - offsetY));
            createResult.ShipOffsetX = offsetX + left_images_nr * ImageWidth;
            createResult.ShipOffsetY = offsetY + (top_images_nr * ImageHeight);

            if (restx < 0)
            {
                left_images_nr++;
                restx += 200;
            }

            if (resty < 0)
            {
                top_images_nr++;
                resty += 200;
            }
            createResult.ChartOffsetX = Math.Abs(restx);
            createResult.ChartOffsetY = Math.Abs(resty); ;
            // Grid index of the top-left tile, counted back from the found tile by the tiles
            // needed before it.
            createResult.posX = startX - left_images_nr;
            createResult.posY = startY - top_images_nr;
            // Enough tiles to cover the hidden strip plus one full screen in each direction.
            createResult.TotalNrImagesWidth = (int)Math.Ceiling((createResult.ChartOffsetX + ScreenInformation.Width) / (ImageWidth));
            createResult.TotalNrImagesHeight = (int)Math.Ceiling((createResult.ChartOffsetY + ScreenInformation.Height) / (ImageHeight));

            return createResult;
        }
        /// <summary>
        /// Uses the same placement arithmetic as GetChartBlockInfoForCreationCenter, but the
        /// vessel's target screen pixel depends on the course zone. The vessel is put 10% from the
        /// edge opposite the heading, so most of the screen shows what lies ahead. Example: course
        /// 0 gives MiddleTop, so on an 800-pixel-high screen the vessel sits at y = 720 with x at
        /// the centre. A null course gives Invalid, which leaves both targets at 0 and puts the
        /// vessel at the screen's top-left corner.
        /// </summary>
        private ChartBlockCreateInfo GetChartBlockInfoForCreationCog(int offsetX, int offsetY, int totalWidth, int totalHeight, int startX, int startY, double? COG)
        {

            ChartBlockCreateInfo createResult = new ChartBlockCreateInfo();


            COGDirection cogDirection = GetDirection(COG);
            // Margin of 10% of each screen dimension between the vessel and the edge behind it.
            double percentageHeightOfCenter = 0.1 * ScreenInformation.Height;
            double percentageWidthOfCenter = 0.1 * ScreenInformation.Width;
            double yOffsetcenter = 0;
            double xOffsetcenter = 0;
            if (cogDirection == COGDirection.LeftBottom)
            {
                yOffsetcenter = percentageHeightOfCenter;
                xOffsetcenter = ScreenInformation.Width - percentageWidthOfCenter;
            }
            else if (cogDirection == COGDirection.LeftMiddle)
            {
                yOffsetcenter = ScreenInformation.Height / 2;
                xOffsetcenter = ScreenInformation.Width - percentageWidthOfCenter;
            }
            else if (cogDirection == COGDirection.LeftTop)
            {
                yOffsetcenter = ScreenInformation.Height - percentageHeightOfCenter;
                xOffsetcenter = ScreenInformation.Width - percentageWidthOfCenter;
            }
            else if (cogDirection == COGDirection.MiddleBottom)
            {
                yOffsetcenter = percentageHeightOfCenter;
                xOffsetcenter = ScreenInformation.Width / 2;
            }
            else if (cogDirection == COGDirection.MiddleTop)
            {
                yOffsetcenter = ScreenInformation.Height - percentageHeightOfCenter;
                xOffsetcenter = ScreenInformation.Width / 2;
            }
            else if (cogDirection == COGDirection.RightBottom)
            {
                yOffsetcenter = percentageHeightOfCenter;
                xOffsetcenter = percentageWidthOfCenter;
            }
            else if (cogDirection == COGDirection.RightMiddle)
            {
                yOffsetcenter = ScreenInformation.Height / 2;
                xOffsetcenter = percentageWidthOfCenter;
            }
            else if (cogDirection == COGDirection.RightTop)
            {
                yOffsetcenter = ScreenInformation.Height - percentageHeightOfCenter;
                xOffsetcenter = percentageWidthOfCenter;
            }

            // From here the steps match GetChartBlockInfoForCreationCenter with the zone target in
            // place of the screen centre.
            int left_images_nr = (int)Math.Ceiling((xOffsetcenter - offsetX) / ImageWidth);
            int top_images_nr = (int)Math.Ceiling((yOffsetcenter - offsetY) / ImageHeight);
            double restx = ((left_images_nr * ImageWidth) - (xOffsetcenter - offsetX));
            double resty = ((top_images_nr * ImageHeight) - (yOffsetcenter - offsetY));
            createResult.ShipOffsetX = offsetX + left_images_nr * ImageWidth;
            createResult.ShipOffsetY = offsetY + (top_images_nr * ImageHeight);

            if (restx < 0)
            {
                left_images_nr++;
                restx += 200;
            }

            if (resty < 0)
            {
                top_images_nr++;
                resty += 200;
            }
            createResult.ChartOffsetX = Math.Abs(restx);
            createResult.ChartOffsetY = Math.Abs(resty);
            createResult.posX = startX - left_images_nr;
            createResult.posY = startY - top_images_nr;
            createResult.TotalNrImagesWidth = (int)Math.Ceiling((createResult.ChartOffsetX + ScreenInformation.Width) / (ImageWidth));
            createResult.TotalNrImagesHeight = (int)Math.Ceiling((createResult.ChartOffsetY + ScreenInformation.Height) / (ImageHeight));
            return createResult;
        }

        /// <summary>
        /// Maps a course in degrees to the screen zone it points toward, in sectors of 30° or 60°.
        /// Examples: 45 gives RightTop, 359 and 10 both give MiddleTop. Null, negative or 360 and
        /// above fail every lifted comparison and give Invalid.
        /// </summary>
        private COGDirection GetDirection(double? COG)
        {
            if (COG >= 0 && COG < 30)
            {
                return COGDirection.MiddleTop;
            }
            if (COG >= 30 && COG < 60)
            {
                return COGDirection.RightTop;
            }
            if (COG >= 60 && COG < 120)
            {
                return COGDirection.RightMiddle;
            }
            if (COG >= 120 && COG < 150)
            {
                return COGDirection.RightBottom;
            }
            if (COG >= 150 && COG < 210)
            {
                return COGDirection.MiddleBottom;
            }
            if (COG >= 210 && COG < 240)
            {
                return COGDirection.LeftBottom;
            }
            if (COG >= 240 && COG < 300)
            {
                return COGDirection.LeftMiddle;
            }
            if (COG >= 300 && COG < 330)
            {
                return COGDirection.LeftTop;
            }
            if (COG >= 330 && COG < 360)
            {
                return COGDirection.MiddleTop;
            }
            return COGDirection.Invalid;
        }

        /// <summary>
        /// Rotates a point given relative to the screen centre with y up, turning its compass
        /// bearing clockwise by COG degrees. It first adds offsetX to x and subtracts offsetY from
        /// y, truncating both to whole pixels. Example: (0, 100) with COG 90 has bearing 0, becomes
        /// bearing 90° and returns (100, 0). COG must have a value, because the cast requires one.
        /// </summary>
        public XyPoint XyToRotatedXyReverse(double xOfCenter, double yOfCenter, double? COG, int? offsetX, int? offsetY)
        {

            XyPoint result = new XyPoint(0, 0);
            COG = (double)COG;
            if(offsetX != null)
            {
                xOfCenter = (int)(xOfCenter + (int)offsetX);
            }else
            {
                xOfCenter = (int)xOfCenter;
            }
            if(offsetY != null){
                yOfCenter = (int)(yOfCenter - (int)offsetY);
            }else
            {
                yOfCenter = (int)yOfCenter;
            }
            // Polar form of the point. The exact centre has no angle and stays at the centre.
            double length = Math.Sqrt(Math.Pow(xOfCenter, 2) + Math.Pow(yOfCenter, 2));
            if (length == 0)
            {
                return result;
            }
            // The angle is measured from the positive y axis toward positive x, like a bearing.
            // The four branches below place it in the right quadrant of 0 to 2π.
            double angle = Math.Acos(Math.Abs(yOfCenter) / length);
            if (xOfCenter >= 0 && yOfCenter >= 0)
            {
                angle = angle;
            }
            else if (xOfCenter >= 0 && yOfCenter < 0)
            {
                angle = Math.PI - angle;
            }
            else if (xOfCenter < 0 && yOfCenter < 0)
            {
                angle = Math.PI + angle;
            }
            else if (xOfCenter < 0 && yOfCenter >= 0)
            {
                angle = (Math.PI * 2) - angle;
            }
            var rotationInRadens = (((double)COG / 180) * (Math.PI));
            var newAngle = angle + rotationInRadens;
            // Only one turn is added. A sum of 2π or more, e.g. bearing 350° plus course 20°,
            // matches none of the quadrant branches below and keeps both signs at +1. Sine and
            // cosine repeat every 2π, so the point is still correct.
            if (newAngle < 0)
            {
                newAngle = newAngle + (Math.PI * 2);
            }
            int m1 = 1;
            int m2 = 1;
            // Each branch folds the angle into 0..π/2 and records the signs of x and y. The result
            // is the same as taking sin and cos of the unfolded angle.
            if (newAngle >= 0 && newAngle < Math.PI / 2)
            {
                m1 = 1;
                m2 = 1;
            }
            else if (newAngle >= Math.PI / 2 && newAngle < Math.PI)
            {
                m1 = 1;
                m2 = -1;
                newAngle = Math.PI - newAngle;
            }
            else if (newAngle >= Math.PI && newAngle < 3 * Math.PI / 2)
            {
                m1 = -1;
                m2 = -1;
                newAngle = (newAngle - Math.PI);
            }
            else if (newAngle >= 3 * Math.PI / 2 && newAngle < (Math.PI * 2))
            {
                m1 = -1;
                m2 = 1;
                newAngle = (Math.PI * 2) - newAngle;
            }
            double newXvalue = Math.Sin(newAngle) * length * m1;
            double newYvalue = Math.Cos(newAngle) * length * m2;
            // Truncation toward zero can move the result by up to one pixel on each axis.
            result.X = (int)(newXvalue);
            result.Y = (int)(newYvalue);
            return result;

        }
        /// <summary>
        /// Inverse rotation of XyToRotatedXyReverse: it turns the bearing counter-clockwise by COG,
        /// so a point lying along the course ends up straight above the centre. The offsets are
        /// applied after rotating: offsetX is subtracted from x and offsetY is added to y. Example:
        /// (100, 0) with COG 90 returns (0, 100). COG must have a value.
        /// </summary>
        public XyPoint XyToRotatedXy(double xOfCenter, double yOfCenter, double? COG, int? offsetX, int? offsetY)
        {

            XyPoint result = new XyPoint(0, 0);
            COG = (double)COG;
            double length = Math.Sqrt(Math.Pow(xOfCenter, 2) + Math.Pow(yOfCenter, 2));
            // The exact centre has no angle: only the offsets move it.
            if (length == 0)
            {
                return new XyPoint(-(offsetX ?? 0), offsetY ?? 0);
            }
            double angle = Math.Acos(Math.Abs(yOfCenter) / length);
            if (xOfCenter >= 0 && yOfCenter >= 0)
            {
                angle = angle;
            }
            else if (xOfCenter >= 0 && yOfCenter < 0)
            {
                angle = Math.PI - angle;
            }
            else if (xOfCenter < 0 && yOfCenter < 0)
            {
                angle = Math.PI + angle;
            }
            else if (xOfCenter < 0 && yOfCenter >= 0)
            {
                angle = (Math.PI * 2) - angle;
            }
            var rotationInRadens = (((double)COG / 180) * (Math.PI));
            // Subtracting the course is what puts the course direction at the top of the screen. A
            // result below 0 is brought back by one turn.
            var newAngle = angle - rotationInRadens;
            if (newAngle < 0)
            {
                newAngle = newAngle + (Math.PI * 2);
            }
            int m1 = 1;
            int m2 = 1;
            if (newAngle >= 0 && newAngle < Math.PI / 2)
            {
                m1 = 1;
                m2 = 1;
            }
            else if (newAngle >= Math.PI / 2 && newAngle < Math.PI)
            {
                m1 = 1;
                m2 = -1;
                newAngle = Math.PI - newAngle;
            }
            else if (newAngle >= Math.PI && newAngle < 3 * Math.PI / 2)
            {
                m1 = -1;
                m2 = -1;
                newAngle = (newAngle - Math.PI);
            }
            else if (newAngle >= 3 * Math.PI / 2 && newAngle < (Math.PI * 2))
            {
                m1 = -1;
                m2 = 1;
                newAngle = (Math.PI * 2) - newAngle;
            }
            double newXvalue = Math.Sin(newAngle) * length * m1;
            double newYvalue = Math.Cos(newAngle) * length * m2;
            // The result is truncated before the offset is applied, so x is shifted by whole
            // pixels.
            if(offsetX != null)
            {
                result.X = (int)newXvalue - (int)offsetX;
            }else
            {
                result.X = (int)(newXvalue);
            }
            if(offsetY != null)
            {
                result.Y = (int)(newYvalue + (int)offsetY);
            }else
            {
                result.Y = (int)(newYvalue);
            }
            return result;

        }
        /// <summary>
        /// Tests whether a course lies strictly inside a window that may wrap past 0/360. Example:
        /// min −5, max 15 accepts 358 through the first test. Min 345, max 365 accepts 3 and 350
        /// through the second test. Otherwise the third test applies plain bounds with both ends
        /// excluded. A null course fails every comparison and gives false.
        /// </summary>
        public bool CogBetweenToValues(double? COG, double minValue, double maxValue)
        {
            if (minValue < 0 && ((COG > 360 + minValue && COG <= 360) || (COG < maxValue && COG >= 0)))
            {
                return true;
            }
            if (maxValue > 360 && ((COG < (maxValue - 360) && COG >= 0) || (COG >= 0 && COG > minValue)))
            {
                return true;
            }
            if (minValue < COG && maxValue > COG)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Holds a course-up orientation until the course has stayed out of a ±10° window for a
        /// while. Inside the window the counter resets and true is returned. Outside it, starting
        /// from 0 with a limit of 3, the calls return true, true, true, then false on the fourth,
        /// resetting the counter. COGWithCourseUp must have a value.
        /// </summary>
        public bool CheckCogForCourseUpStillValid(double? COG)
        {
            double deviationTreshold = 10;
            double treshold_max = (double)LastChartBook.COGWithCourseUp + deviationTreshold;
            double treshold_min = (double)LastChartBook.COGWithCourseUp - deviationTreshold;
            if (CogBetweenToValues(COG, treshold_min, treshold_max))
            {
                nrStepsOrientation = 0;
            }
            else
            {
                if (nrStepsOrientation == maxNrStepsBeforeOrientationAccept)
                {
                    nrStepsOrientation = 0;
                    return false;
                }
                else
                {
                    nrStepsOrientation++;
                }
            }
            return true;
        }
        /// <summary>
        /// True when LatLonToXy places the point on screen, edges included. A null result means the
        /// point is off screen or in no tile.
        /// </summary>
        public bool LatLonDisplayedInRotatedItem(LatLonPoint latLon)
        {
            XyPoint screenXy = LatLonToXy(latLon, true);
            if (screenXy != null && screenXy.X >= 0 && screenXy.X <= this.ScreenInformation.Width && screenXy.Y >= 0 && screenXy.Y <= this.ScreenInformation.Height)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only the four corners are tested, so the result is true as soon as one corner lands on
        /// the screen.
        /// </summary>
        public bool ChartItemDisplayedInRotatedItem(ChartItem item)
        {

            if (LatLonDisplayedInRotatedItem(new LatLonPoint(item.LatNorth, item.LonWest)))
            {
                return true;
            }
            //topright
            if (LatLonDisplayedInRotatedItem(new LatLonPoint(item.LatNorth, item.LonEast)))
            {
                return true;
            }
            //botright
            if (LatLonDisplayedInRotatedItem(new LatLonPoint(item.LatSouth, item.LonEast)))
            {
                return true;
            }
            //botr left
            if (LatLonDisplayedInRotatedItem(new LatLonPoint(item.LatSouth, item.LonWest)))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Max on an empty list throws InvalidOperationException, so at least one value is
        /// required.
        /// </summary>
        public int GetMaxValue(List<int> values)
        {
            int result = values.Select(i => i).Max();
            return result;
        }

        /// <summary>
        /// Returns LastChartBook marked OldChart when the position still fits it. Otherwise it
        /// builds a new grid marked NewChart and stores it as LastChartBook. When no tile exists at
        /// the position, it returns an all-default grid that is not stored. force skips the reuse
        /// check, and a changed display mode or scale also forces a rebuild.
        /// </summary>
        public ChartResultBook GetChartsLatLon(LatLonPoint ChartPosition, LatLonPoint ShipPosition, ChartDisplayState displayState, double? rotation = null, double? COG = null, bool force = false, int scale = 0)
        {
            double? originalCog = COG;
            // −999 stands for "no course" and is treated like null.
            if (COG == -999)
            {
                COG = null;
            }
            // Course-up drops the course for the reuse stage. originalCog keeps it for the course
            // check and the tile selection further down.
            if (displayState == ChartDisplayState.FollowShipCourseUp)
            {
                COG = null;
            }





            double Lat = 0;
            double Lon = 0;
            // Free mode follows the chosen chart position. Both follow modes follow the vessel.
            if (displayState == ChartDisplayState.Free)
            {
                Lat = ChartPosition.Latitude;
                Lon = ChartPosition.Longitude;
            }
            else
            {
                Lat = ShipPosition.Latitude;
                Lon = ShipPosition.Longitude;
            }
            //check if ok, using displayship method
            if (LastChartBook != null && LastChartBook.ChartDisplayState == displayState && LastChartBook.Scale == scale && !force)
            {


                // North-up reuse: FindPostionInChartBook tests the visible area and also updates
                // the ship offsets or sets them to NaN.
                if (displayState == ChartDisplayState.FollowShipNorthUp)
                {

                    if (FindPostionInChartBook(Lat, Lon, COG, scale))
                    {
                        LastChartBook.State = ChartResult.OldChart;
                        return LastChartBook;
                    }


                }
                else if (displayState == ChartDisplayState.FollowShipCourseUp)
                {
                    // Course-up reuse holds while the vessel's screen pixel stays in a
                    // lower-middle band: below half height, above 95% of it, and between 40% and
                    // 60% of the width. Example: on 480 × 800 that is x 192–288 and y 400–760. The
                    // course check comes last, so its counter only moves while the vessel is in
                    // the band. A null pixel means off screen and leads to a rebuild.
                    XyPoint resultXy = LatLonToXy(new LatLonPoint(Lat, Lon), false);
                    if(resultXy != null)
                    {
                        LastChartBook.OffsetX = resultXy.X;
                        LastChartBook.OffsetY = resultXy.Y;
                        
                        if (LastChartBook.OffsetY > (ScreenInformation.Height / 2) && LastChartBook.OffsetY < ScreenInformation.Height * 0.95 && LastChartBook.OffsetX > 0.4 * ScreenInformation.Width && LastChartBook.OffsetX < 0.6 * ScreenInformation.Width && CheckCogForCourseUpStillValid((originalCog)))
                        {
                            LastChartBook.State = ChartResult.OldChart;
                            return LastChartBook;
                        }
                    }
                    

                }
                else if (displayState == ChartDisplayState.Free)
                {
                    // Free mode reuses the grid only for exactly the same centre. The vessel's
                    // screen pixel is refreshed, and NaN marks it off screen.
                    if (LastChartBook.CurrentPosition.Latitude == Lat && LastChartBook.CurrentPosition.Longitude == Lon)
                    {
                        XyPoint resultXy = LatLonToXy(ShipPosition, true);
                        if(resultXy != null)
                        {
                            LastChartBook.OffsetX = resultXy.X;
                            LastChartBook.OffsetY = resultXy.Y;
                        }else
                        {
                            LastChartBook.OffsetX = double.NaN;
                            LastChartBook.OffsetY = double.NaN;
                        }
                        LastChartBook.State = ChartResult.OldChart;
                        return LastChartBook;
                    }
                }

            }
            //check new
            double CogToUse = -999;
            // In non-free modes originalCog is used; a null course stays -999, no course. The
            // value -999 is passed through as-is.
            if (displayState != ChartDisplayState.Free)
            {
                CogToUse = originalCog ?? CogToUse;
            }
            // This lookup loads the block around the position when no active tile covers it.
            ChartItem foundItem = FindChartItem(Lat, Lon, scale, CogToUse);
            if (foundItem == null)
            {
                //return current position with defaults
                ChartResultBook result = new ChartResultBook();
                // Default grid: just enough tiles for the screen, e.g. 480 × 800 gives 3 × 4. Its
                // offsets are half the tile counts, 1 and 2 here, not pixels.
                int totalWidthResult = (int)Math.Ceiling((double)ScreenInformation.Width / ImageWidth);
                int totalheightResult = (int)Math.Ceiling((double)ScreenInformation.Height / ImageHeight);
                result.OffsetX = totalWidthResult / 2;
                result.OffsetY = totalheightResult / 2;
                result.Images = new string[totalheightResult, totalWidthResult];
                for (int ay = 0; ay < totalheightResult; ay++)
                {
                    for (int ax = 0; ax < totalWidthResult; ax++)
                    {
                        result.Images[ay, ax] = ChartController.DefaultImageUrl;
                    }
                }
                result.CurrentPosition = new LatLonPoint(Lat, Lon);
                result.ChartDisplayState = displayState;
                result.Scale = scale;

                return result;
            }

            // Vessel pixel inside the found tile, e.g. LonWest 4.0, LonEast 4.1, Lon 4.03 gives 60
            // with 200-pixel tiles.
            int offsetX = (int)((Lon - foundItem.LonWest) / ((foundItem.LonEast - foundItem.LonWest) / ImageWidth));
            int offsetY = (int)((foundItem.LatNorth - Lat) / ((foundItem.LatNorth - foundItem.LatSouth) / ImageHeight));
            int totalWidth = ScreenInformation.Width;
            int totalHeight = ScreenInformation.Height;
            ChartBlockCreateInfo createInfo;
            // North-up places the vessel by course zone. Course-up and free mode centre it.
            if ((ChartDisplayState.FollowShipNorthUp) != displayState)
            {
                createInfo = GetChartBlockInfoForCreationCenter(offsetX, offsetY, totalWidth, totalHeight, foundItem.Xindex, foundItem.Yindex);
            }
            else
            {
                createInfo = GetChartBlockInfoForCreationCog(offsetX, offsetY, totalWidth, totalHeight, foundItem.Xindex, foundItem.Yindex, COG);
            }


            // Rotated grids, used for course-up and for free mode with a rotation, need more tiles
            // so the turned screen stays covered. The fractions set here decide how far above and
            // below the vessel that coverage must reach.
            if (displayState == ChartDisplayState.FollowShipCourseUp || (displayState == ChartDisplayState.Free && rotation != null))
            {
                COG = originalCog;
                if (displayState == ChartDisplayState.Free)
                {
                    percentageOfMiddleTopValue = 0.5;
                    percentageOfMiddleBottomValue = 0.5;
                    percentageOfMiddleOffset = 0;
                    COG = rotation;
                }
                else
                {
                    percentageOfMiddleTopValue = 0.9;
                    percentageOfMiddleBottomValue = 0.1;
                    percentageOfMiddleOffset = 0.4;
                }
                int totalWidthImages = createInfo.TotalNrImagesWidth / 2;
                int totalHeightImages = createInfo.TotalNrImagesHeight / 2;
                // Vessel position relative to the grid's centre, with y pointing up.
                double shipXOnTotalImage = createInfo.ShipOffsetX - createInfo.TotalNrImagesWidth * ImageWidth / 2.0;
                double shipYOnTotalImage = createInfo.TotalNrImagesHeight * ImageHeight / 2.0 - createInfo.ShipOffsetY;
                // The vessel's position turned into screen orientation. After the sign flip it is
                // the shift between the grid centre and the vessel, in screen pixels with y down.
                XyPoint newCorrectedChartOffsetXy = XyToRotatedXy(shipXOnTotalImage, shipYOnTotalImage, COG, null, null);
                newCorrectedChartOffsetXy.Y = -newCorrectedChartOffsetXy.Y;
                // The screen corners, half a width to each side and the top and bottom fractions
                // of the height above and below the vessel, are turned back into grid orientation.
                // Twice the largest absolute X and Y is the size a grid centred on its middle
                // needs to cover them.
                double yValueTop = ScreenInformation.Height * percentageOfMiddleTopValue;
                double yValueBottom = -(ScreenInformation.Height * percentageOfMiddleBottomValue);
                var middleOfTopRightCorner = XyToRotatedXyReverse(ScreenInformation.Width / 2.0, yValueTop, COG, newCorrectedChartOffsetXy.X, newCorrectedChartOffsetXy.Y - (int)(ScreenInformation.Height * 0));
                var middleOfTopLeftCorner = XyToRotatedXyReverse(-(ScreenInformation.Width/ 2.0), yValueTop, COG, newCorrectedChartOffsetXy.X, newCorrectedChartOffsetXy.Y - (int)(ScreenInformation.Height * 0));
                var middleOfBottomLeftCorner = XyToRotatedXyReverse(-(ScreenInformation.Width / 2.0), yValueBottom, COG, newCorrectedChartOffsetXy.X, newCorrectedChartOffsetXy.Y - (int)(ScreenInformation.Height * 0));
                var middleOfBottomRighCorner = XyToRotatedXyReverse(ScreenInformation.Width / 2.0, yValueBottom, COG, newCorrectedChartOffsetXy.X, newCorrectedChartOffsetXy.Y - (int)(ScreenInformation.Height * 0));
                int maxNeededHeight = (GetMaxValue(new List<int>{Math.Abs(middleOfTopRightCorner.Y), Math.Abs(middleOfTopLeftCorner.Y), Math.Abs(middleOfBottomLeftCorner.Y), Math.Abs(middleOfBottomRighCorner.Y)}) * 2);
                int maxNeededWidth = (GetMaxValue(new List<int> { Math.Abs(middleOfTopRightCorner.X), Math.Abs(middleOfTopLeftCorner.X), Math.Abs(middleOfBottomLeftCorner.X), Math.Abs(middleOfBottomRighCorner.X) }) * 2);

                // Extra tiles beyond the unrotated count, never negative. Example: 1130 pixels
                // needs ceil(5.65) = 6 tiles, which is 3 more than 3.
                maxNeededWidth = (int)Math.Ceiling(maxNeededWidth / (double)ImageWidth) - createInfo.TotalNrImagesWidth;
                maxNeededHeight = (int)Math.Ceiling(maxNeededHeight / (double)ImageHeight) - createInfo.TotalNrImagesHeight;
                if (maxNeededWidth < 0)
                {
                    maxNeededWidth = 0;
                }
                if (maxNeededHeight < 0)
                {
                    maxNeededHeight = 0;
                }

                createInfo.TotalNrImagesWidth = createInfo.TotalNrImagesWidth + maxNeededWidth;
                createInfo.TotalNrImagesHeight = createInfo.TotalNrImagesHeight + maxNeededHeight;

                // The grid is made square by raising the smaller count. The same difference is
                // added to that side's extra count so the later centring stays correct.
                if (createInfo.TotalNrImagesWidth > createInfo.TotalNrImagesHeight)
                {
                    maxNeededHeight = maxNeededHeight + (createInfo.TotalNrImagesWidth - createInfo.TotalNrImagesHeight);
                    createInfo.TotalNrImagesHeight = createInfo.TotalNrImagesWidth;
                }
                else
                {
                    maxNeededWidth = maxNeededWidth + (createInfo.TotalNrImagesHeight - createInfo.TotalNrImagesWidth);
                    createInfo.TotalNrImagesWidth = createInfo.TotalNrImagesHeight;
                }

                // An odd extra count gets one more tile so the extra can be split evenly on both
                // sides. Example: 3 becomes 4 and the start index moves back 2.
                if (maxNeededWidth % 2 != 0)
                {
                    maxNeededWidth++;
                    createInfo.TotalNrImagesWidth = createInfo.TotalNrImagesWidth + 1;
                }

                if (maxNeededHeight % 2 != 0)
                {
                    maxNeededHeight++;
                    createInfo.TotalNrImagesHeight = createInfo.TotalNrImagesHeight + 1;
                }


                createInfo.posX = createInfo.posX - (maxNeededWidth / 2);
                createInfo.posY = createInfo.posY - (maxNeededHeight / 2);
                createInfo.ChartOffsetX = newCorrectedChartOffsetXy.X;
                // With these offsets LatLonToXy puts the vessel at x = W/2 and y = H/2 + H ×
                // percentageOfMiddleOffset. That is 0.9 of the height in course-up and the centre
                // in rotated free mode, matching the ship offsets set just below.
                createInfo.ChartOffsetY = (newCorrectedChartOffsetXy.Y) - (ScreenInformation.Height * percentageOfMiddleOffset);
                if (displayState == ChartDisplayState.FollowShipCourseUp)
                {
                    createInfo.ShipOffsetX = ScreenInformation.Width / 2;
                    createInfo.ShipOffsetY = ScreenInformation.Height * 0.9;
                }
            }
            ChartResultBook cResult = new ChartResultBook();
            cResult.State = ChartResult.NewChart;
            // Both arrays are indexed [row, column], and rows run southward.
            cResult.Images = new string[createInfo.TotalNrImagesHeight, createInfo.TotalNrImagesWidth];
            cResult.ChartItems = new ChartItem[createInfo.TotalNrImagesHeight, createInfo.TotalNrImagesWidth];
            cResult.OffsetX = createInfo.ShipOffsetX;
            cResult.OffsetY = createInfo.ShipOffsetY;
            cResult.ChartOffsetX = createInfo.ChartOffsetX;
            cResult.ChartOffsetY = createInfo.ChartOffsetY;
            cResult.COGWithCourseUp = COG;
            int tempPosX = 0;
            // Cells are filled row by row. posX restarts on each row, and createInfo.posY itself
            // advances one row per pass.
            for (int blockY = 0; blockY < createInfo.TotalNrImagesHeight; blockY++)
            {
                tempPosX = createInfo.posX;
                for (int blockX = 0; blockX < createInfo.TotalNrImagesWidth; blockX++)
                {
                    // An exception for one cell is swallowed. The cell keeps whatever was assigned
                    // before the throw, and the loop moves on.
                    try
                    {

                        // The grid-index lookup only searches tiles already loaded and never loads
                        // a block.
                        cResult.ChartItems[blockY, blockX] = FindChartItem(tempPosX, createInfo.posY, scale);
                        if (cResult.ChartItems[blockY, blockX] != null)
                        {
                            cResult.Images[blockY, blockX] = CreateImageName(cResult.ChartItems[blockY, blockX].Xindex, cResult.ChartItems[blockY, blockX].Yindex, cResult.ChartItems[blockY, blockX].DefaultBlockNr, scale);
                        }
                        else
                        {
                            // For an empty cell, the centre of the missing tile is estimated from
                            // the found tile's size and index distance, and a block there is
                            // tried. Example: found tile index 10 at 4.0–4.1 east and a cell at
                            // index 12 gives 4.0 + 0.05 + 2 × 0.1 = 4.25. A successful load
                            // restarts the whole build so the new tiles are placed.
                            cResult.Images[blockY, blockX] = ChartController.DefaultImageUrl;
                            //create LatLon postion,

                            double latRef = (foundItem.LatNorth - foundItem.LatSouth);
                            double lonRef = (foundItem.LonEast - foundItem.LonWest);
                            int x_value = foundItem.Xindex - tempPosX;
                            int y_value = foundItem.Yindex - createInfo.posY;
                            double newLat = y_value * latRef + (foundItem.LatSouth + (latRef * 0.5));
                            double newLon = foundItem.LonWest + (lonRef * 0.5) - (x_value * lonRef);
                            if (LoadChartBlock(newLat, newLon, scale, CogToUse, false, true))
                            {
                                //create images with new chart information
                                return GetChartsLatLon(ChartPosition, ShipPosition, displayState, rotation, COG, force, scale);
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    tempPosX++;
                }
                createInfo.posY++;
            }

            if (CleanChart >= 0)
            {
                CleanChart--;
            }

            // Pruning keeps only the regions used by the previous book, LastChartBook. The book
            // being built now is stored after this step.
            if (CleanChart == 0)
            {
                CleanChart = 2;
                List<string> regionNames = new List<string>();
                for (int ay = 0; ay < LastChartBook.ChartItems.GetLength(0); ay++)
                {
                    for (int ax = 0; ax < LastChartBook.ChartItems.GetLength(1); ax++)
                    {
                        if (LastChartBook.ChartItems[ay, ax] != null)
                        {
                            if (!regionNames.Contains(LastChartBook.ChartItems[ay, ax].RegionName))
                            {
                                regionNames.Add(LastChartBook.ChartItems[ay, ax].RegionName);
                            }
                        }
                    }
                }
                CleanActiveCharts(regionNames);
            }
            // The direction comes from the course that was applied: the original course in
            // course-up, the rotation in rotated free mode, and the given course in north-up.
            cResult.COGDirection = GetDirection(COG);

            cResult.Scale = scale;
            cResult.ChartDisplayState = displayState;
            cResult.CurrentPosition = new LatLonPoint(Lat, Lon);
            // Stored before the free-mode step below, because LatLonToXy reads LastChartBook.
            LastChartBook = cResult;



            if (displayState == ChartDisplayState.Free)
            {
                XyPoint resultXy = LatLonToXy(ShipPosition, true);
                if(resultXy != null)
                {
                    cResult.OffsetX = resultXy.X;
                    cResult.OffsetY = resultXy.Y;
                }else
                {
                    cResult.OffsetX = double.NaN;
                    cResult.OffsetY = double.NaN;
                }
            }



            return cResult;

        }


        /// <summary>
        /// North-up reuse test. It returns true and updates the ship offsets when the point lies
        /// strictly inside the usable part of the current grid. Otherwise it sets the offsets to
        /// NaN and returns false. The grid's corner coordinates come from the first and last
        /// non-empty tiles. The 10% margins apply only on sides whose corner tile exists.
        /// </summary>
        private bool FindPostionInChartBook(double LatPoint, double LonPoint, double? COG, int scale)
        {
            if (LastChartBook != null && LastChartBook.Scale == scale)
            {
                int cols = LastChartBook.ChartItems.GetLength(1);
                int rows = LastChartBook.ChartItems.GetLength(0);
                double chartLatTopLeftCorner = double.NaN;
                double chartLonTopLeftCorner = double.NaN;
                double chartLatBotRightCorner = double.NaN;
                double chartLonBotRightCorner = double.NaN;
                double percentageOffSetTopLeft;
                double percentageOffSetBottomRight;
                percentageOffSetTopLeft = percentageOffSetBottomRight = 0.1;



                //topleftCorner chart
                if (LastChartBook.ChartItems[0, 0] == null)
                {
                    percentageOffSetTopLeft = 0;
                    // Rows are scanned top-down, left to right, until a tile gives the north-west
                    // corner.
                    for (int cY = 0; cY < LastChartBook.ChartItems.GetLength(0); cY++)
                    {
                        for (int cX = 0; cX < LastChartBook.ChartItems.GetLength(1); cX++)
                        {
                            var tempItem = LastChartBook.ChartItems[cY, cX];
                            if (tempItem != null)
                            {
                                chartLatTopLeftCorner = LastChartBook.ChartItems[cY, cX].LatNorth;
                                chartLonTopLeftCorner = LastChartBook.ChartItems[cY, cX].LonWest;
                                break;
                            }
                        }
                        if (!double.IsNaN(chartLatTopLeftCorner) && !double.IsNaN(chartLonTopLeftCorner))
                        {
                            break;
                        }

                    }

                }
                else
                {
                    chartLatTopLeftCorner = LastChartBook.ChartItems[0, 0].LatNorth;
                    chartLonTopLeftCorner = LastChartBook.ChartItems[0, 0].LonWest;
                }


                //BotRight
                if (LastChartBook.ChartItems[(rows - 1), (cols - 1)] == null)
                {
                    // Rows are scanned bottom-up, right to left, until a tile gives the south-east
                    // corner.
                    for (int cY = (LastChartBook.ChartItems.GetLength(0) - 1); cY >= 0; cY--)
                    {
                        for (int cX = (LastChartBook.ChartItems.GetLength(1) - 1); cX >= 0; cX--)
                        {
                            var tempItem = LastChartBook.ChartItems[cY, cX];
                            if (tempItem != null)
                            {
                                chartLatBotRightCorner = LastChartBook.ChartItems[cY, cX].LatSouth;
                                chartLonBotRightCorner = LastChartBook.ChartItems[cY, cX].LonEast;
                                break;
                            }
                        }
                        if (!double.IsNaN(chartLatBotRightCorner) && !double.IsNaN(chartLonBotRightCorner))
                        {
                            break;
                        }
                    }
                    percentageOffSetBottomRight = 0;
                }
                else
                {
                    chartLatBotRightCorner = LastChartBook.ChartItems[(rows - 1), (cols - 1)].LatSouth;
                    chartLonBotRightCorner = LastChartBook.ChartItems[(rows - 1), (cols - 1)].LonEast;
                }


                // Degrees of latitude and of longitude per pixel, averaged over the whole grid.
                double latPerPixel = (chartLatTopLeftCorner - chartLatBotRightCorner) / (rows * ImageHeight);
                double lonPerPixel = (chartLonBotRightCorner - chartLonTopLeftCorner) / (cols * ImageWidth);
                ChartRegion valueSelected = new ChartRegion();
                if (COG != null)
                {

                    // The corners are moved from the grid's top-left to the screen's top-left by
                    // the hidden ChartOffset pixels, and the box is cut to one screen.
                    chartLatTopLeftCorner = chartLatTopLeftCorner - (latPerPixel * LastChartBook.ChartOffsetY);
                    chartLatBotRightCorner = chartLatTopLeftCorner - (ScreenInformation.Height * latPerPixel);

                    chartLonTopLeftCorner = chartLonTopLeftCorner + (lonPerPixel * LastChartBook.ChartOffsetX);
                    chartLonBotRightCorner = chartLonTopLeftCorner + (lonPerPixel * ScreenInformation.Width);

                    //Check to see if new direction should be applied
                    COGDirection currentCOGDirection = LastChartBook.COGDirection;

                    if ((LastChartBook.COGDirection != COGDirection.Invalid) && _cogDirectionInfo[LastChartBook.COGDirection].IsValid(COG))
                    {
                        currentCogdirection = currentCOGDirection;
                    }
                    else if (this.currentCogdirection != this.GetDirection(COG))
                    {
                        this.currentCogdirection = this.GetDirection(COG);
                        nrStepsOrientation = 1;
                    }
                    else
                    {
                        if (nrStepsOrientation == maxNrStepsBeforeOrientationAccept)
                        {
                            currentCOGDirection = this.GetDirection(COG);
                            this.currentCogdirection = currentCOGDirection;
                        }
                        else
                        {
                            nrStepsOrientation++;
                        }
                    }

                    // Only the part of the screen the vessel may occupy for that zone counts as
                    // still valid.
                    valueSelected = GetRegionWithCogDirection(chartLatTopLeftCorner, chartLatBotRightCorner, chartLonTopLeftCorner, chartLonBotRightCorner, currentCOGDirection);
                }
                else
                {
                    double startX = percentageOffSetTopLeft * ScreenInformation.Width;
                    double startY = percentageOffSetTopLeft * ScreenInformation.Height;
                    valueSelected.LatNorth = chartLatTopLeftCorner - (latPerPixel * startX);
                    valueSelected.LonWest = chartLonTopLeftCorner + (lonPerPixel * startY);
                    valueSelected.LatSouth = chartLatTopLeftCorner - ((ScreenInformation.Height * (1 - percentageOffSetBottomRight)) * latPerPixel);
                    valueSelected.LonEast = chartLonBotRightCorner - ((ScreenInformation.Width * percentageOffSetBottomRight) * lonPerPixel);
                }
                // The comparisons are strict, so a point exactly on the border counts as outside
                // and triggers a rebuild.
                if (LatPoint < valueSelected.LatNorth && LatPoint > valueSelected.LatSouth && LonPoint > valueSelected.LonWest && LonPoint < valueSelected.LonEast)
                {
                    UpdateShipPosition(LatPoint, LonPoint);

                    return true;
                }
                // NaN offsets mark the vessel as not placed on this grid.
                LastChartBook.OffsetX = double.NaN;
                LastChartBook.OffsetY = double.NaN;
            }
            return false;
        }

        /// <summary>
        /// Keeps the part of a lat/lon box on the side opposite the course zone, where the vessel
        /// is placed: half the box on an axis the zone points along, and the central half on an
        /// axis it is centred on. Example: 51–52 north and 4–5 east with MiddleTop gives 51–51.5
        /// and 4.25–4.75. Invalid leaves all bounds at 0, so the strict containment test that
        /// follows cannot pass.
        /// </summary>
        private ChartRegion GetRegionWithCogDirection(double LatNorth, double LatSouth, double LonWest, double LonEast, COGDirection cogDirection)
        {
            ChartRegion region = new ChartRegion();
            if (cogDirection == COGDirection.LeftBottom)
            {
                region.LatNorth = LatNorth;
                region.LatSouth = LatSouth + (LatNorth - LatSouth) / 2;
                region.LonEast = LonEast;
                region.LonWest = LonWest + (LonEast - LonWest) / 2;
            }
            else if (cogDirection == COGDirection.LeftMiddle)
            {
                region.LatNorth = LatNorth - (LatNorth - LatSouth) / 4;
                region.LatSouth = LatSouth + (LatNorth - LatSouth) / 4;
                region.LonEast = LonEast;
                region.LonWest = LonWest + (LonEast - LonWest) / 2;
            }
            else if (cogDirection == COGDirection.LeftTop)
            {
                region.LatNorth = LatNorth - (LatNorth - LatSouth) / 2;
                region.LatSouth = LatSouth;
                region.LonEast = LonEast;
                region.LonWest = LonWest + (LonEast - LonWest) / 2;
            }
            else if (cogDirection == COGDirection.MiddleBottom)
            {
                region.LatNorth = LatNorth;
                region.LatSouth = LatSouth + (LatNorth - LatSouth) / 2;
                region.LonEast = LonEast - (LonEast - LonWest) / 4;
                region.LonWest = LonWest + (LonEast - LonWest) / 4;
            }
            else if (cogDirection == COGDirection.MiddleTop)
            {
                region.LatNorth = LatNorth - (LatNorth - LatSouth) / 2;
                region.LatSouth = LatSouth;
                region.LonEast = LonEast - (LonEast - LonWest) / 4;
                region.LonWest = LonWest + (LonEast - LonWest) / 4;
            }
            else if (cogDirection == COGDirection.RightBottom)
            {
                region.LatNorth = LatNorth;
                region.LatSouth = LatSouth + (LatNorth - LatSouth) / 2;
                region.LonEast = LonEast - (LonEast - LonWest) / 2;
                region.LonWest = LonWest;
            }
            else if (cogDirection == COGDirection.RightMiddle)
            {
                region.LatNorth = LatNorth - (LatNorth - LatSouth) / 4;
                region.LatSouth = LatSouth + (LatNorth - LatSouth) / 4;
                region.LonEast = LonEast - (LonEast - LonWest) / 2;
                region.LonWest = LonWest;
            }
            else if (cogDirection == COGDirection.RightTop)
            {
                region.LatNorth = LatNorth - (LatNorth - LatSouth) / 2;
                region.LatSouth = LatSouth;
                region.LonEast = LonEast - (LonEast - LonWest) / 2;
                region.LonWest = LonWest;
            }

            return region;
        }
        /// <summary>
        /// A positive DefaultBlockNr selects a numbered default image. Otherwise the path is
        /// folder/row/(column ÷ 100)/scale_row column, with both indices zero-padded to ten digits.
        /// Example: column 1234, row 567, scale 2 gives 567/12/2_00000005670000001234.jpg under
        /// ImageFolderMiniRegion.
        /// </summary>
        private string CreateImageName(int posX, int posY, int DefaultBlockNr, int scale = 0)
        {
            if (DefaultBlockNr > 0)
            {
                return headPath + "/charts/defaults/default" + DefaultBlockNr + ".jpg";
            }

            string name = ImageFolderMiniRegion + posY + "/" + (posX / 100).ToString() + "/" + scale + "_"
                + String.Format("{0:0000000000}", posY) + String.Format("{0:0000000000}", posX) + ".jpg";
            return name;
        }



        /// <summary>
        /// Finds the first active tile at the scale whose box contains the point, edges included.
        /// When none is found on the first try, it loads the block around the point and searches
        /// once more. When a tile is found, or on that retry, the database is asked for the block
        /// here, and a block in another head region is loaded and the search repeated. It returns
        /// null when nothing covers the point.
        /// </summary>
        private ChartItem FindChartItem(double Lat, double Lon, int scale, double cog, bool retry = false)
        {
            ChartItem foundItem = activeChartItems.Where(ch => ch.LatNorth >= Lat && ch.LatSouth <= Lat && ch.LonEast >= Lon && ch.LonWest <= Lon && ch.Scale == scale).FirstOrDefault();
            if (foundItem == null && !retry)
            {
                if (LoadChartBlock(Lat, Lon, scale, cog))
                {
                    return FindChartItem(Lat, Lon, scale, cog, true);
                }
            }
            else
            {
                var selector = new ChartSelectorCondition(cog);
                ChartRegionResult result = DBChartRegionsController.GetChartBlock(Lat, Lon, scale, selector);
                if(result != null && _currentHeadRegion != result.GetPath())
                {
                    if (LoadChartBlock(Lat, Lon, scale, cog))
                    {
                        return FindChartItem(Lat, Lon, scale, cog, true);
                    }
                }
                

            }
            return foundItem;
        }
        /// <summary>
        /// Loads the block the database picks for a lat/lon, scale and course. It returns false
        /// when there is none or when the block's tiles are already active. A block from another
        /// head region first switches the image and XML folders and clears all active tiles. On
        /// success the start event, the XML read, the in-memory flag and the end event happen in
        /// that order.
        /// </summary>
        private bool LoadChartBlock(double Lat, double Lon, int scale, double Cog, bool retry = false, bool headRegionDefined = false)
        {
            ChartSelectorCondition selector = new ChartSelectorCondition(Cog);
            ChartRegionResult result = DBChartRegionsController.GetChartBlock(Lat, Lon, scale, selector, headRegionDefined);
            if (result == null || result.ChartBlock == null)
            {
                return false;
            }
            // Regions folder of the block's head region, under the database root.
            string folderPath = DBChartRegionsController.Path + "charts/" +result.GetPath() + "/regions/";
            if (result != null)
            {
                if (XMLFolder != folderPath)
                {
                    _currentHeadRegion = result.GetPath();
                    this.ImageFolderMiniRegion = DBChartRegionsController.Path + "charts/" + result.GetPath() + "/charts/";
                    XMLFolder = folderPath;
                    activeChartItems.Clear();
                }
                // A block already loaded is not read again, so a slot its XML does not list cannot
                // make GetChartsLatLon rebuild the grid without end.
                if (activeChartItems.Any(ch => ch.RegionName == result.ChartBlock.FileName && ch.Scale == scale))
                {
                    return false;
                }

                if (OnStartLoadingNewRegion != null)
                {
                    this.OnStartLoadingNewRegion(result.ChartBlock.FileName);
                }

                LoadRegionData(result.ChartBlock.FileName, scale);


                result.ChartBlock.InMemory = true;

                if (OnEndLoadingNewRegion != null)
                {
                    this.OnEndLoadingNewRegion();
                }
                return true;
            }

            if (!retry)
            {
                return this.LoadChartBlock(Lat, Lon, scale, Cog, true);
            }
            return false;
        }




        /// <summary>
        /// Converts a lat/lon to screen pixels without an on-screen filter. It extrapolates from a
        /// single reference tile's scale, so points beyond the grid still get coordinates. The
        /// reference is tile [0,0], or the first non-empty tile scanning column by column, together
        /// with its grid pixel origin. North-up subtracts the chart offsets. Other modes rotate
        /// about the grid centre as LatLonToXy does.
        /// </summary>
        public XyPoint LatLonToBorderedXy(LatLonPoint latLon, bool relative)
        {
            if (LastChartBook != null)
            {
                ChartItem pickedBlock = LastChartBook.ChartItems[0, 0];
                int pickedImageWidth = 0;
                int pickedImageHeight = 0;
                if (pickedBlock == null)
                {
                    for (int x = 0; x < LastChartBook.ChartItems.GetLength(1) && pickedBlock == null; x++)
                    {
                        for (int y = 0; y < LastChartBook.ChartItems.GetLength(0); y++)
                        {
                            if (LastChartBook.ChartItems[y, x] != null)
                            {
                                pickedBlock = LastChartBook.ChartItems[y, x];
                                pickedImageWidth = x * ImageWidth;
                                pickedImageHeight = y * ImageHeight;
                                break;
                            }
                        }
                    }
                }
                if (pickedBlock != null)
                {

                    double onePartOfImageY = (pickedBlock.LatNorth - pickedBlock.LatSouth) / (ImageHeight);
                    double onePartOfImageX = (pickedBlock.LonEast - pickedBlock.LonWest) / (ImageWidth);
                    // Example: reference tile 51.9–52.0 north in row 0 and latitude 51.95 gives y
                    // = 100.
                    double y = ((pickedBlock.LatNorth - latLon.Latitude) / onePartOfImageY) + (pickedImageHeight);
                    double x = ((latLon.Longitude - pickedBlock.LonWest) / onePartOfImageX) + (pickedImageWidth);

                    if (LastChartBook.ChartDisplayState == ChartDisplayState.FollowShipNorthUp)
                    {
                        x = x - (LastChartBook.ChartOffsetX);
                        y = y - (LastChartBook.ChartOffsetY);
                    }
                    else
                    {
                        double xValue = x - (LastChartBook.ChartItems.GetLength(1) * ImageWidth / 2.0);
                        double yValue = (LastChartBook.ChartItems.GetLength(0) * ImageHeight / 2.0) - y;
                        var value = XyToRotatedXy((int)xValue, (int)yValue, LastChartBook.COGWithCourseUp, (int)LastChartBook.ChartOffsetX, (int)LastChartBook.ChartOffsetY);
                        x = ScreenInformation.Width / 2 + value.X;
                        y = (int)(ScreenInformation.Height * 0.5) - value.Y;
                    }
                    return new XyPoint((int)x, (int)y);
                }
            }
            return null;
        }
        /// <summary>
        /// Scans tiles row by row for the first one containing the point, or with the point in the
        /// longitude seam between it and its right neighbour. It takes the point's pixel in that
        /// tile and adds the tile's grid origin. Rotated modes then turn the result into screen
        /// orientation about the grid centre. Any result off screen returns null at once, without
        /// trying further tiles.
        /// </summary>
        public XyPoint LatLonToXy(LatLonPoint latlon, bool relative)
        {
            if (LastChartBook != null)
            {
                if (latlon != null)
                {
                    for (int cy = 0; cy < LastChartBook.ChartItems.GetLength(0); cy++)
                    {
                        for (int cx = 0; cx < LastChartBook.ChartItems.GetLength(1); cx++)
                        {
                            ChartItem item = LastChartBook.ChartItems[cy, cx];
                            ChartItem secondItem = null;
                            //if last item then work with already found chartItem
                            if (cx < (LastChartBook.ChartItems.GetLength(1) - 1))
                            {
                                secondItem = LastChartBook.ChartItems[cy, (cx + 1)];
                            }

                            if (item != null)
                            {

                                if ((item.LatLonInItem(latlon) || LatLonBetweenChartItems(item, secondItem, latlon)))
                                {
                                    XyPoint result = item.GetXyForLatLon(latlon, ImageWidth, ImageHeight);
                                    //add for new chartBlockX
                                    result.X = result.X + (cx * ImageWidth);
                                    //add for new chartBlockY
                                    result.Y = result.Y + (cy * ImageHeight);

                                    if (LastChartBook.ChartDisplayState == ChartDisplayState.FollowShipCourseUp || LastChartBook.ChartDisplayState == ChartDisplayState.Free)
                                    {
                                        // Grid pixel relative to the grid centre with y up, which
                                        // is the frame XyToRotatedXy expects. The result is moved
                                        // back to screen pixels around the screen centre.
                                        double xValue = result.X - (ImageWidth * LastChartBook.ChartItems.GetLength(1) / 2);
                                        double yValue = (ImageHeight * LastChartBook.ChartItems.GetLength(0) / 2) - result.Y;
                                        var value = XyToRotatedXy(xValue, yValue, LastChartBook.COGWithCourseUp, (int)LastChartBook.ChartOffsetX, (int)LastChartBook.ChartOffsetY + (int)(ScreenInformation.Height * 0));
                                        result.X = (ScreenInformation.Width / 2) + value.X;
                                        result.Y = (int)(ScreenInformation.Height * 0.5) - value.Y;

                                    }
                                    else if (relative)
                                    {
                                        result.X = result.X - (int)LastChartBook.ChartOffsetX;
                                        result.Y = result.Y - (int)LastChartBook.ChartOffsetY;
                                    }
                                    if (result.X > this.ScreenInformation.Width || result.Y > this.ScreenInformation.Height || result.X < 0 || result.Y < 0)
                                    {
                                        return null;
                                    }
                                    return result;
                                }
                            }

                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True when the longitude lies in the seam from the first tile's east edge to its right
        /// neighbour's west edge, edges included, at latitudes within the first tile. Example: 4.1
        /// and 4.1 matches only longitude 4.1.
        /// </summary>
        private bool LatLonBetweenChartItems(ChartItem first, ChartItem second, LatLonPoint lonPoint)
        {
            if (second == null)
            {
                return false;
            }
            if (lonPoint.Longitude >= first.LonEast && lonPoint.Longitude <= second.LonWest && first.LatNorth >= lonPoint.Latitude && first.LatSouth <= lonPoint.Latitude)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exact grid-index and scale match among tiles already loaded. The first match wins, and
        /// null is returned when none match.
        /// </summary>
        private ChartItem FindChartItem(int posX, int posY, int scale)
        {
            ChartItem foundItem = activeChartItems.Where(ch => ch.Xindex == posX && ch.Yindex == posY && ch.Scale == scale).FirstOrDefault();
            return foundItem;
        }

        /// <summary>
        /// Reads scale_name.xml from the current XMLFolder, e.g. scale 2 and block "B7" gives
        /// 2_B7.xml. LoadChartBlock sets XMLFolder before calling this.
        /// </summary>
        public void LoadRegionData(string path, int scale)
        {
            XDocument doc = XDocument.Load(this.XMLFolder + scale + "_" + path + ".xml");
            ReadXmlData(doc, path, scale);
        }


        /// <summary>
        /// Parses the head file at path and appends its regions to chartBlocks with the given
        /// scale.
        /// </summary>
        public void ReadHeadXml(string path, int scale = 0)
        {
            using (var streamReader = new StreamReader(path))
            {
                XDocument doc = XDocument.Load(path);
                this.ParseHeadXml(doc, scale);
                streamReader.Dispose();
            }
        }
        /// <summary>
        /// Elements are matched by local name, so any namespace on ExportChartRegion is ignored.
        /// Its child elements must have no namespace, and a missing one makes Value throw. The
        /// invariant culture reads a dot as the decimal separator whatever the device locale.
        /// </summary>
        private void ParseHeadXml(XDocument doc, int scale)
        {
            List<XElement> regionItems = doc.Descendants().Where(ch => ch.Name.LocalName == "ExportChartRegion").ToList();
            foreach (XElement regionItem in regionItems)
            {
                ChartBlock item = new ChartBlock();
                item.LatNorth = Double.Parse(regionItem.Element("LatNorth").Value, CultureInfo.InvariantCulture);
                item.LatSouth = Double.Parse(regionItem.Element("LatSouth").Value, CultureInfo.InvariantCulture);
                item.LonWest = Double.Parse(regionItem.Element("LonWest").Value, CultureInfo.InvariantCulture);
                item.LonEast = Double.Parse(regionItem.Element("LonEast").Value, CultureInfo.InvariantCulture);
                item.Scale = scale;
                item.FileName = regionItem.Element("Name").Value;
                item.InMemory = false;
                this.chartBlocks.Add(item);
            }
        }

        /// <summary>
        /// Each ExportChartBlock child is read by local name. Unknown children are ignored, and
        /// missing ones leave the field at its default. Tiles are appended to activeChartItems with
        /// RegionName set to the block name, which LoadChartBlock uses to avoid reading a block
        /// twice.
        /// </summary>
        public void ReadXmlData(XDocument doc, string regionName, int scale)
        {


            List<XElement> chartItems = doc.Descendants().Where(ch => ch.Name.LocalName == "ExportChartBlock").ToList();
            foreach (XElement element in chartItems)
            {
                ChartItem cItem = new ChartItem();
                cItem.Scale = scale;
                List<string> availableRegions = null;
                foreach (XElement elementChartBlock in element.Elements())
                {

                    switch (elementChartBlock.Name.LocalName)
                    {
                        case "LatNorth":
                            cItem.LatNorth = double.Parse(elementChartBlock.Value, CultureInfo.InvariantCulture);
                            break;
                        case "LatSouth":
                            cItem.LatSouth = double.Parse(elementChartBlock.Value, CultureInfo.InvariantCulture);
                            break;
                        case "LonEast":
                            cItem.LonEast = double.Parse(elementChartBlock.Value, CultureInfo.InvariantCulture);
                            break;
                        case "LonWest":
                            cItem.LonWest = double.Parse(elementChartBlock.Value, CultureInfo.InvariantCulture);
                            break;
                        case "Xindex":
                            cItem.Xindex = Int32.Parse(elementChartBlock.Value);
                            break;
                        case "Yindex":
                            cItem.Yindex = Int32.Parse(elementChartBlock.Value);
                            break;
                        case "Regions":
                            // Every ExportChartBlock needs a Regions element: without one
                            // availableRegions stays null and the loop below throws.
                            availableRegions = elementChartBlock.Elements().Select(e => e.Value).ToList();
                            break;
                        case "Default":
                            cItem.DefaultBlockNr = Int32.Parse(elementChartBlock.Value);
                            break;
                    }
                }
                // One installed region name among the tile's names is enough. An empty Regions
                // list counts as not installed.
                bool installed = false;
                foreach (var availableRegion in availableRegions)
                {
                    if (this.InstalledRegions.Contains(availableRegion))
                    {
                        installed = true;
                    }
                }
                if (!installed)
                {
                    // DefaultBlockNr 1 makes CreateImageName return default1.jpg in place of the
                    // tile image.
                    cItem.DefaultBlockNr = 1;
                }
                cItem.RegionName = regionName;
                this.activeChartItems.Add(cItem);


            }

        }

    }
}
