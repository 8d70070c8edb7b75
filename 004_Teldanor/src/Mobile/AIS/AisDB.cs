/*
 * Stores AIS targets in ais.db inside Folder. A read-write connection serves inserts, updates and
 * lookups, and a read-only one serves area queries. DropTable deletes the file, so it goes before
 * OpenConnection, and CreateTables goes after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Android.Util;
using Aniktos;
using System.IO;
using ChartDll.Mobile.Model;

namespace Teldanor.Mobile.AIS
{
    public class AisDB
    {
        public SQLiteConnection SqlConn;
        public SQLiteConnection ReadSqlConn;

        private string folder;
        public string Folder
        {
            get { return folder; }
            set { folder = value; }
        }

        public AisDB(string dbFolder)
        {
            folder = dbFolder;

        }

        public AisDB()
        {
        }


        public void OpenConnection()
        {
            SqlConn = new SQLiteConnection(Path.Combine(folder, "ais.db"), false);
            // The false argument is sqlite-net's storeDateTimeAsTicks, so DateTime columns are
            // kept as text.
            ReadSqlConn = new SQLiteConnection(Path.Combine(folder, "ais.db"), SQLiteOpenFlags.ReadOnly, false);
        }
        public void CloseConnection()
        {
            SqlConn.Close();
            ReadSqlConn.Close();
        }

        public void CreateTables()
        {
            SqlConn.CreateTable<AIS_NMEA>();
        }
        public void DropTable()
        {
            if (File.Exists(Path.Combine(folder, "ais.db")))
            {
                File.Delete(Path.Combine(folder, "ais.db"));
            }


        }

        public int AddTarget(AIS_NMEA aisObject)
        {
            int retVal;
            // Locking on the write connection serializes inserts and updates that come from
            // different threads.
            lock (SqlConn)
            {
                retVal = SqlConn.Insert(aisObject);
            }
            return retVal;
        }
        public int UpdateTarget(AIS_NMEA aisObject)
        {
            int retVal;
            lock (SqlConn)
            {
                retVal = SqlConn.Update(aisObject);
            }
            return retVal;
        }
        internal AIS_NMEA FindTarget(uint userId)
        {
            string userIdStr = userId.ToString();
            // UserId is a text column, so the number is compared as its decimal string; the result
            // is null when no row matches.
            return SqlConn.Table<AIS_NMEA>().Where(v => v.UserId.Equals(userIdStr)).FirstOrDefault();
        }

        public List<AIS_NMEA> GetObjects(LatLonPoint latlon1,LatLonPoint latlon2)
        {
            List<AIS_NMEA> retVal = new List<AIS_NMEA>();
            try
            {
                // latlon1 is the north-west corner: latlon1 (52, 4) with latlon2 (51, 5) keeps
                // latitude 51 to 52 and longitude 4 to 5. Rows last seen 900 seconds or more ago
                // are left out.
                retVal = ReadSqlConn.Query<AIS_NMEA>("SELECT * FROM ais_nmea WHERE (Latitude <= ? AND Longitude >= ?) AND (Latitude >= ? AND Longitude <= ?) AND ( strftime('%s','now') - strftime('%s',LastSeen)) < 900 ",
                    latlon1.Latitude, latlon1.Longitude, latlon2.Latitude, latlon2.Longitude);
                return retVal;
            }
            catch (Exception ex)
            {
                // Any failure is logged, and the empty list is returned.
                Log.Error("AisDB",ex.Message);
            }
            return retVal;

        }
    }
}
