/*
 * Keeps head regions in a HeadRegions.db SQLite file under a given folder: the constructor opens
 * it and ensures the table exists, InsertHeadRegions replaces all rows, and GetHeadRegions returns
 * every region whose box contains a point.
 */
using System;
using System.Collections.Generic;
using SQLite;
using System.IO;
using System.Linq;

namespace Mobile.ChartRegionsDB
{
	public class DBHeadRegions
	{
		public SQLiteConnection Db;

		public DBHeadRegions(string path)
		{
			var dbPath = Path.Combine(path, "HeadRegions.db");
			Db = new SQLiteConnection(dbPath, false);
			Db.CreateTable<HeadRegion>(CreateFlags.AutoIncPK);

		}

		public  void DropTable()
		{
			Db.DropTable<HeadRegion>();
			Db.CreateTable<HeadRegion>(CreateFlags.AutoIncPK);
		}

		public List<HeadRegion> GetHeadRegions(double Lat, double Lon)
		{
			lock (this.Db)
			{
				// Comparisons are strict, so a point exactly on an edge matches no region;
				// overlapping boxes return several rows.
				var result = (Db.Table<HeadRegion>().Where(hr => hr.LatNorth > Lat && hr.LatSouth < Lat && hr.LonWest < Lon && hr.LonEast > Lon)).ToList();
				return result;
			}

		}

		public bool InsertHeadRegions(List<HeadRegion> HeadRegions)
		{
			lock (this.Db)
			{
				// Delete and insert run under the same lock as lookups, so a lookup sees either
				// the old rows or the new ones.
				Db.DeleteAll<HeadRegion>();
				Db.InsertAll(HeadRegions);  
			}
			return true;
		}
	}

	public class HeadRegion
	{
		[AutoIncrement, PrimaryKey]
		public int Id { get; set; }
		public double LatNorth { get; set; }
		public double LatSouth { get; set; }
		public double LonEast { get; set; }
		public double LonWest { get; set; }
		public int Xindex { get; set; }
		public int Yindex { get; set; }

		public string GetRegionFolder()
		{
			return String.Format("{0:0000}", Yindex) + "_" + String.Format("{0:0000}", Xindex);
		}

		public string GetDBRegionName(int scale)
		{
			// Yindex 7, Xindex 12 and scale 2 give 0007_0012_2.db.
			return String.Format("{0:0000}", Yindex) + "_" + String.Format("{0:0000}", Xindex) + "_" +  scale + ".db";
		}
	}



}
