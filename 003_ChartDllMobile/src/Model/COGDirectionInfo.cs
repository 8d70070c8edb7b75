/*
 * Maps course-over-ground angles in degrees to the eight compass-like COGDirection values.
 * CreateCOGDirectionList builds one COGDirectionInfo per direction, each holding one or more
 * degree ranges. IsValid then checks whether a given course falls within any of an entry's ranges,
 * with a tolerance band at both ends.
 */
using System.Collections.Generic;

namespace ChartDll.Mobile.Model {
    public class COGDirectionInfo {
        public COGDirection COGDirection { get; set; }
        public List<COGRegion> Regions { get; set; }

        public COGDirectionInfo() {
            Regions = new List<COGRegion>();
        }

        /// <summary>
        /// Returns true if COG lies strictly inside any region after widening it by 5 degrees on
        /// each side. A null COG makes both lifted comparisons false, so the result is false. An
        /// empty Regions list also gives false.
        /// </summary>
        public bool IsValid(double? COG) {
            foreach(COGRegion cogR in Regions) {
                // The widening makes neighbouring directions overlap: a COG of 33 matches
                // MiddleTop (-5 to 35) and also RightTop (25 to 65).
                double startVal = cogR.Minimum - 5;
                double endVal = cogR.Maximum + 5;

                // The bounds are exclusive, so a COG of exactly 35 does not match MiddleTop
                // through the 0 to 30 region.
                if (startVal < COG && endVal > COG) {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Builds eight entries, one for each direction except Invalid. Together their ranges cover
        /// 0 to 360 degrees in 30 or 60 degree sectors.
        /// </summary>
        public static Dictionary<COGDirection, COGDirectionInfo> CreateCOGDirectionList() {

            Dictionary<COGDirection, COGDirectionInfo> dCOGInfo = new Dictionary<COGDirection, COGDirectionInfo>();
            COGDirectionInfo cogInfo;

            cogInfo = new COGDirectionInfo();

            cogInfo.COGDirection = COGDirection.MiddleTop;
            // MiddleTop needs two ranges because its sector wraps through north, from 330 to 360
            // and from 0 to 30.
            cogInfo.Regions.Add(new COGRegion() { Minimum = 0, Maximum = 30});
            cogInfo.Regions.Add(new COGRegion() { Minimum = 330, Maximum = 360 });
            // Dictionary.Add throws on a duplicate key, so each direction may be added only once.
            dCOGInfo.Add(cogInfo.COGDirection, cogInfo);

            cogInfo = new COGDirectionInfo();

            cogInfo.COGDirection = COGDirection.RightTop;
            cogInfo.Regions.Add(new COGRegion() { Minimum = 30, Maximum = 60});
            dCOGInfo.Add(cogInfo.COGDirection, cogInfo);
                
            cogInfo = new COGDirectionInfo();

            cogInfo.COGDirection = COGDirection.RightMiddle;
            cogInfo.Regions.Add(new COGRegion() { Minimum = 60, Maximum = 120});
            dCOGInfo.Add(cogInfo.COGDirection, cogInfo);

            cogInfo = new COGDirectionInfo();

            cogInfo.COGDirection = COGDirection.RightBottom;
            cogInfo.Regions.Add(new COGRegion() { Minimum = 120, Maximum = 150});
            dCOGInfo.Add(cogInfo.COGDirection, cogInfo);

            cogInfo = new COGDirectionInfo();

            cogInfo.COGDirection = COGDirection.MiddleBottom;
            cogInfo.Regions.Add(new COGRegion() { Minimum = 150, Maximum = 210});
            dCOGInfo.Add(cogInfo.COGDirection, cogInfo);

            cogInfo = new COGDirectionInfo();

            cogInfo.COGDirection = COGDirection.LeftBottom;
            cogInfo.Regions.Add(new COGRegion() { Minimum = 210, Maximum = 240});
            dCOGInfo.Add(cogInfo.COGDirection, cogInfo);


            cogInfo = new COGDirectionInfo();
            cogInfo.COGDirection = COGDirection.LeftMiddle;
            cogInfo.Regions.Add(new COGRegion() { Minimum = 240, Maximum = 300});
            dCOGInfo.Add(cogInfo.COGDirection, cogInfo);

            cogInfo = new COGDirectionInfo();
            cogInfo.COGDirection = COGDirection.LeftTop;
            cogInfo.Regions.Add(new COGRegion() { Minimum = 300, Maximum = 330});
            dCOGInfo.Add(cogInfo.COGDirection, cogInfo);

            return dCOGInfo;
        
        }

    }
}
