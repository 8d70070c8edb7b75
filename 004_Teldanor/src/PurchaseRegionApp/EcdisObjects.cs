/*
 * Maps the EcdisObjects SQLite table, one row per named object with its position, code, region and
 * type, and adds a plain latitude and longitude pair.
 */
using System;
using SQLite;

namespace Teldanor.MobileNav
{
    [Table("EcdisObjects")]
    public class EcdisObjects
    {
        /// <summary>
        /// The key is assigned by SQLite on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public float Lat { get; set; }

        public float Lon { get; set; }

        public string Object { get; set; }

        public string ObjectName { get; set; }

        public string Code { get; set; }

        public string Regio { get; set; }

        /// <summary>
        /// 1 marks a place that can be picked in the places list.
        /// </summary>
        public int Type { get; set; }
    }
}

namespace PurchaseRegionApp
{
    public class LatLonPoint
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
