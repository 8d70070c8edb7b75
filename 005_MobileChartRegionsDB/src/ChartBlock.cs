/*
 * Describes one chart block row stored through SQLite: its bounding box, scale, grid indexes and
 * file name, with the names of the regions that use it kept as one colon-joined string that the
 * methods split, edit and rejoin.
 */
using SQLite;
using System;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;

namespace Mobile.ChartRegionsDB
{
	public class ChartBlock
	{
		[PrimaryKey]
		public int Id { get; set; }
		public int Scale { get; set; }
		public double LatNorth { get; set; }
		public double LatSouth { get; set; }
		public double LonWest { get; set; }
		public double LonEast { get; set; }
		public int Xindex { get; set; }
		public int Yindex { get; set; }
		public string FileName { get; set; }
		public bool InMemory { get; set; }
		public string ProductIds { get; set; }

		public List<string> GetProductIds()
		{
			if (ProductIds == null)
			{
				return new List<string>();
			}
			// For example "A:B" gives ["A", "B"].
			return ProductIds.Split(':').ToList();
		}

		public void AddRegionName(string RegionName)
		{
			List<string> products = new List<string>();
			products = GetProductIds();
			// No duplicate check is made, so adding a name already present stores it twice.
			products.Add(RegionName);
			UpdateProductIds(products);
		}

		public void RemoveRegionName(string RegionName)
		{
			List<string> products = new List<string>();
			products = GetProductIds();
			products.Remove(RegionName);
			UpdateProductIds(products);
		}

		private void UpdateProductIds(List<string> products)
		{
			ProductIds = string.Join(":", products);
		}
	}
}
