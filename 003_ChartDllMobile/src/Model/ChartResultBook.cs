/*
 * Carries the result of a chart lookup. It holds the result state, a rows-by-columns grid of image
 * names and chart items, pixel offsets, the display mode, scale and course information. The
 * relative offsets subtract the chart offset only in FollowShipNorthUp mode. GetCompleteRegion
 * builds the geographic bounds of the whole grid from its top-left and bottom-right cells. When
 * either corner cell is empty, it scans all of the non-null items instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ChartDll.Mobile.Model
{
    public class ChartResultBook
    {
        public LatLonPoint CurrentPosition { get; set; }

        public ChartResultBook()
        {
            ChartDisplayState = ChartDisplayState.Normal;
        }

        public ChartResult State { get; set; }
        public String[,] Images { get; set; }
        public ChartItem[,] ChartItems { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }

        /// <summary>
        /// In Normal and FollowShipCourseUp modes the raw OffsetX is returned. In FollowShipNorthUp
        /// mode ChartOffsetX is subtracted, so an OffsetX of 120 with a ChartOffsetX of 20 gives
        /// 80.
        /// </summary>
        public double RelativeOffsetX
        {
            get
            {
                if (OffsetX == double.NaN) return double.NaN;
                if (ChartDisplayState == ChartDisplayState.FollowShipCourseUp || ChartDisplayState == ChartDisplayState.Normal) return OffsetX;
                return OffsetX - ChartOffsetX;
            }
        }

        public ChartDisplayState ChartDisplayState { get; set; }

        /// <summary>
        /// Follows the same mode rule as RelativeOffsetX, using the Y values.
        /// </summary>
        public double RelativeOffsetY
        {
            get
            {
                if (OffsetY == double.NaN) return double.NaN;
                if (ChartDisplayState == ChartDisplayState.FollowShipCourseUp || ChartDisplayState == ChartDisplayState.Normal) return OffsetY;
                return OffsetY - ChartOffsetY;
            }
        }

        public double ChartOffsetX { get; set; }
        public double ChartOffsetY { get; set; }

        public COGDirection COGDirection { get; set; }
        public int Scale { get; set; }
        public double? COGWithCourseUp { get; set; }

        /// <summary>
        /// Returns null when ChartItems is null. Otherwise it takes north and west from cell [0,0]
        /// and south and east from the last cell. These are the grid's top-left and bottom-right
        /// corners.
        /// </summary>
        public ChartRegion GetCompleteRegion()
        {
            if (ChartItems != null)
            {
                // Dimension 0 counts rows and dimension 1 counts columns, so the last cell is at
                // [rows-1, columns-1].
                int columns = ChartItems.GetLength(1);
                int rows = ChartItems.GetLength(0);

                double latNorth = double.NaN;
                double lonWest = double.NaN;

                double latSouth = double.NaN;
                double lonEast = double.NaN;

                // An empty top-left cell means the grid is not fully filled. North becomes the
                // largest LatNorth and west the smallest LonWest over all non-null items. If every
                // item is null, Max and Min throw on the empty sequence.
                if (ChartItems[0, 0] == null)
                {
                    var rr = ConvertToListChartItems(ChartItems);

                    latNorth = (from r in (from r in rr
                                        where r != null
                                        select r) select r.LatNorth).Max();

                    lonWest = (from r in (from r in rr
                                        where r != null
                                        select r) select r.LonWest).Min();
                }
                else
                {
                    latNorth = ChartItems[0, 0].LatNorth;
                    lonWest = ChartItems[0, 0].LonWest;
                }

                // Handles an empty bottom-right cell the same way, using the smallest LatSouth and
                // the largest LonEast over all non-null items.
                if (ChartItems[rows-1, columns-1] == null)
                {
                    var rr = ConvertToListChartItems(ChartItems);

                    latSouth = (from r in (from r in rr
                                        where r != null
                                        select r) select r.LatSouth).Min();

                    lonEast = (from r in (from r in rr
                                        where r != null
                                        select r) select r.LonEast).Max();
                }
                else
                {
                    latSouth = ChartItems[rows-1, columns-1].LatSouth;
                    lonEast = ChartItems[rows-1, columns-1].LonEast;
                }

                return new ChartRegion() { LatNorth = latNorth, LatSouth = latSouth, LonEast = lonEast, LonWest = lonWest };
            }

            return null;
        }

        /// <summary>
        /// Lazily yields every cell in row-major order, nulls included, so callers must filter out
        /// the nulls. Each query enumerates the grid again from the start.
        /// </summary>
        private IEnumerable<ChartItem> ConvertToListChartItems(ChartItem[,] ChartItems)
        {
            for (int i = 0; i < ChartItems.GetLength(0); i++)
            {
                for (int k = 0; k < ChartItems.GetLength(1); k++)
                {
                    yield return ChartItems[i, k];
                }
            }
        }
    }
}
