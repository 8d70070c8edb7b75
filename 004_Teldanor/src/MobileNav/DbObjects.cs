using System;
using System.Collections.Generic;
using System.IO;
using SQLite;
using Android.Util;
using ChartDll.Mobile.Model;

namespace Teldanor.MobileNav
{
    /// <summary>
    /// Read-only access to the chart objects (buoys and place names) in "objects.db" inside the
    /// given folder. A missing file gives empty results.
    /// </summary>
    public class DbObjects
    {
        private string dbPath;

        public DbObjects(string dbFolder)
        {
            dbPath = Path.Combine(dbFolder, "objects.db");
        }

        /// <summary>
        /// Objects inside the box from the north-west corner latlon1 to the south-east corner
        /// latlon2. TEXTS objects come only with texts, all other objects (buoys) only with buoys.
        /// </summary>
        public List<EcdisObjects> GetObjects(LatLonPoint latlon1, LatLonPoint latlon2, bool buoys, bool texts)
        {
            return Query("SELECT * FROM EcdisObjects WHERE (Lat <= ? AND Lon >= ?) AND (Lat >= ? AND Lon <= ?) AND ((Object = 'TEXTS' AND ?) OR (Object <> 'TEXTS' AND ?))",
                latlon1.Latitude, latlon1.Longitude, latlon2.Latitude, latlon2.Longitude, texts, buoys);
        }

        /// <summary>
        /// The place names that can be picked: TEXTS objects of type 1.
        /// </summary>
        public IEnumerable<EcdisObjects> GetPlaces()
        {
            return Query("SELECT * FROM EcdisObjects WHERE Object = 'TEXTS' AND Type = ?", 1);
        }

        private List<EcdisObjects> Query(string sql, params object[] args)
        {
            try
            {
                using (var conn = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadOnly, false))
                {
                    return conn.Query<EcdisObjects>(sql, args);
                }
            }
            catch (Exception ex)
            {
                Log.Error("DbObjects", ex.Message);
            }
            return new List<EcdisObjects>();
        }
    }
}
