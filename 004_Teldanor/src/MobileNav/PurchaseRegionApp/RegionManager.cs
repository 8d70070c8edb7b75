using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Android.Util;
using Teldanor.Mobile.MobileNav;

namespace Teldanor.MobileNav.PurchaseRegionApp
{
    /// <summary>
    /// The region catalogue, read from Regions.xml in the data folder: a list of Region elements
    /// as XmlSerializer writes a List&lt;Region&gt; (root ArrayOfRegion).
    /// </summary>
    public class RegionManager
    {
        private const string CatalogueFile = "Regions.xml";

        /// <summary>
        /// Every region of the catalogue; an empty list when the file is missing or unreadable.
        /// </summary>
        public List<Region> GetAllRegions()
        {
            string path = Path.Combine(Global.TeldanorFolder.AbsolutePath, CatalogueFile);
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    return (List<Region>)new XmlSerializer(typeof(List<Region>)).Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                Log.Error("RegionManager", ex.Message);
            }
            return new List<Region>();
        }
    }
}
