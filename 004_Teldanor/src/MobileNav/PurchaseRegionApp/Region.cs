using System.Collections.Generic;

namespace Teldanor.MobileNav.PurchaseRegionApp
{
    /// <summary>
    /// One chart region of the catalogue. ProductId is the store's product id and the id the
    /// chart blocks list under Regions. Dates are text as Convert.ToDateTime reads them.
    /// </summary>
    public class Region
    {
        public string ProductId { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string experationDate { get; set; }
        public string lastAvailableUpdate { get; set; }
        public string lastUpdated { get; set; }
        public bool downloaded { get; set; }
        public double centerLat { get; set; }
        public double centerLon { get; set; }
    }

    /// <summary>
    /// The long description shown in a region's detail panel.
    /// </summary>
    public class RegionExtraInfo
    {
        public string productid { get; set; }
        public string fullDescription { get; set; }
    }

    /// <summary>
    /// Result of an unzip: whether it finished, and the chart folders ("0012_0007") it held.
    /// </summary>
    public class UnzipDirResult
    {
        public bool success;
        public List<string> directories = new List<string>();
    }
}
