/*
 * Loads chart-region data from XML into SQLite and finds the chart block that covers a position.
 * OpenDb opens the head-region database under Path and, when MiniRegions.xml is present, replaces
 * the head-region table from it. GetChartBlock takes the head regions containing the point, picks
 * one with FindHeadRegion, then opens that region's per-scale database and looks up the block.
 * Path must be set and OpenDb called before GetChartBlock, which uses the connection OpenDb
 * creates.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;



namespace Mobile.ChartRegionsDB
{
	public class ChartRegionsController
	{
		private DBHeadRegions _headRegions;

		/// <summary>
		/// Head region chosen by the last GetChartBlock call; passing headRegionDefined as true
		/// reuses it.
		/// </summary>
		private HeadRegion _region;
		public string Path {get; set;}

		public void OpenDb()
		{
			try
			{
				_headRegions = new DBHeadRegions(Path);
				var mapString = Path + "/MiniRegions.xml";
				if (File.Exists(mapString))
				{
					// A file that cannot be read rolls the table back, so the regions stored before stay.
					_headRegions.Db.RunInTransaction(() => { _headRegions.DropTable(); SaveMiniRegionXmlToDb(mapString); });
					// The file is deleted only after the transaction commits; if reading it
					// throws, control jumps to the catch and the file stays for the next OpenDb.
					File.Delete(mapString);
				}
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Returns the only region when there is one and null for an empty list; with several, it
		/// places the point inside their combined box and takes the smallest or largest grid index
		/// on each axis, optionally swayed by course over ground.
		/// </summary>
		public HeadRegion FindHeadRegion(double Lat, double Lon, List<HeadRegion> headRegions, ChartSelectorCondition selectorCondition)
		{
			if (headRegions.Count() == 1)
			{
				return headRegions.FirstOrDefault();
			}

			if (headRegions.Count() > 1)
			{
				HeadRegion regionReturn;
				
				HeadRegion region2 = null;
				foreach (var h in headRegions)
				{
					region2 = GetCollapsedDBHeadRegion(h, region2);
				}
				// latMove is the percent of the box height from the north edge and lonMove the
				// percent of its width from the west edge; for a box from 60 to 50 N and 10 to 20
				// E with the point at 58, 17, latMove is 20 and lonMove 70, giving northFlag true
				// and eastFlag false.
				var latMove = (region2.LatNorth - Lat) / (region2.LatNorth - region2.LatSouth) * 100;
				var lonMove = (100 - (((region2.LonEast - Lon) / (region2.LonEast - region2.LonWest)) * 100));
				var northFlag = false;
				if (latMove < 50)
				{
					northFlag = true;
				}
				var eastFlag = false;
				if (lonMove < 50)
				{
					eastFlag = true;
				}
				
				if (selectorCondition.UseCourse)
				{
					// In the middle band a roughly northward course sets northFlag and a southward
					// one clears it; other courses, including exactly 0, keep the half-based
					// value, while the outer 30 percent on either side decides by position alone.
					if (latMove > 30 && latMove < 70)
					{
						if ((selectorCondition.Cog > 0 && selectorCondition.Cog < 70) || (selectorCondition.Cog < 360 && selectorCondition.Cog > 290))
						{
							northFlag = true;
						}
						else if ((selectorCondition.Cog > 110 && selectorCondition.Cog < 250))
						{
							northFlag = false;
						}
					}
					else if (latMove <= 30)
					{
						northFlag = true;
					}
					else
					{
						northFlag = false;
					}

					// Across longitude a course between 20 and 160 clears eastFlag and one between
					// 200 and 340 sets it; outside the middle band the western 30 percent sets it.
					if (lonMove > 30 && lonMove < 70)
					{
						if (selectorCondition.Cog > 20 && selectorCondition.Cog < 160)
						{
							eastFlag = false;
						}
						else if (selectorCondition.Cog > 200 & selectorCondition.Cog < 340)
						{
							eastFlag = true;
						}
					}
					else if (lonMove <= 30)
					{
						eastFlag = true;
					}
					else
					{
						eastFlag = false;
					}
				}


				// northFlag picks the smallest Yindex and eastFlag the smallest Xindex; otherwise
				// the largest is used.
				int y = 0;
				if (northFlag)
				{
					y = headRegions.Select(hr => hr.Yindex).Min();
				}
				else
				{
					y = headRegions.Select(hr => hr.Yindex).Max();
				}
				int x = 0;
				if (eastFlag)
				{
					x = headRegions.Select(hr => hr.Xindex).Min();
				}
				else
				{
					x = headRegions.Select(hr => hr.Xindex).Max();
				}

				// If no region has exactly that index pair, FirstOrDefault yields null.
				regionReturn = headRegions.Where(hr => hr.Xindex == x && hr.Yindex == y).FirstOrDefault();
				return regionReturn;
			}
			return null;
		}

		/// <summary>
		/// Returns the other argument when one is null; otherwise a new region holding only the
		/// bounds, with Id and indexes left at zero.
		/// </summary>
		public HeadRegion GetCollapsedDBHeadRegion(HeadRegion region1, HeadRegion region2)
		{
			if (region1 == null)
			{
				return region2;
			}

			if (region2 == null)
			{
				return region1;
			}

			List<HeadRegion> hrs = new List<HeadRegion>();
			hrs.Add(region1);
			hrs.Add(region2);
			// The combined box spans both regions, whatever order they come in.
			var hnew = new HeadRegion();
			hnew.LatNorth = hrs.Max(h => h.LatNorth);
			hnew.LatSouth = hrs.Min(h => h.LatSouth);

			hnew.LonEast = hrs.Max(h => h.LonEast);
			hnew.LonWest = hrs.Min(h => h.LonWest);

			return hnew;
		}

		public ChartRegionResult GetChartBlock(double Lat, double Lon, int scale, ChartSelectorCondition selectorCondition, bool headRegionDefined = false)
		{
			
			var regions = _headRegions.GetHeadRegions(Lat, Lon);
			if (!headRegionDefined)
			{
				_region = FindHeadRegion(Lat, Lon, regions, selectorCondition);
			}

			if (_region == null)
			{
				return null;
			}
			var path = _region.GetRegionFolder();

			DBChartRegions dbChartRegions = null;
			try
			{
				// The database folder comes from the region's grid indexes, e.g. Yindex 7 and
				// Xindex 12 give charts/0007_0012/DB/.
				dbChartRegions = new DBChartRegions(Path + "/charts/" + path + "/DB/", scale);
				// A per-scale database that reports NeedInsert is not queried; the caller gets
				// null as when no region is found.
				if (dbChartRegions.NeedInsert)
				{
					return null;
				}

				var chartBlock = dbChartRegions.GetChartBlock(Lat, Lon);

				return new ChartRegionResult { ChartBlock = chartBlock, XIndex = _region.Xindex, YIndex = _region.Yindex };
			}
			finally
			{
				// The connection serves this lookup alone; an error reaches the caller.
				dbChartRegions?.Db.Close();
			}
		}

		public void InsertRegionXmls(List<string> regionsFolder, string packageName)
		{
			foreach (var regionName in regionsFolder)
			{
				for (var scale = 0; scale < 3; scale++)
				{
					InsertRegionXml(regionName, packageName, scale);
				}

			}
		}

		public void InsertRegionXml(string regionName, string packageName, int scale)
		{
			
				var dbChartRegions = new DBChartRegions(Path + "/charts/" + regionName + "/DB/", scale);

				try
				{
					// packageName arrives in SaveRegionXmlToDb's regionName parameter and is added
					// to each block's ProductIds.
					SaveRegionXmlToDb(dbChartRegions, packageName, Path + "/charts/" + regionName + "/regions/"+scale+"_ChartRegions.xml", scale);
				}
				finally
				{
					dbChartRegions.Db.Close();
				}
		}

		public void SaveMiniRegionXmlToDb(string path)
		{
			if (_headRegions != null)
			{
				using (StreamReader s = new StreamReader(path))
				{
					XDocument doc = XDocument.Load(path);
					ParseMiniRegionXml(doc);
					s.Dispose();
				}
			}
		}

		public void SaveRegionXmlToDb(DBChartRegions DBChartRegion, string regionName, string path, int scale = 0)
		{
			using (StreamReader s = new StreamReader(path))
			{
				XDocument doc = XDocument.Load(path);
				DBChartRegion.SaveObjects(ParseHeadXml(doc, regionName, scale), regionName);
				s.Dispose();
			}
		}

		private void ParseMiniRegionXml(XDocument doc)
		{
			// Elements are matched by local name at any depth, but children are looked up without
			// a namespace; a missing child makes .Value throw, which in OpenDb rolls the import
			// back.
			var node = doc.Descendants().Where(mhBlock => mhBlock.Name.LocalName == "MiniRegion").ToList();
			List<HeadRegion> HeadRegions = new List<HeadRegion>();
			foreach (var n in node)
			{
				var headRegion = new HeadRegion();
				headRegion.LatNorth = Double.Parse(n.Element("LatNorth").Value, CultureInfo.InvariantCulture);
				headRegion.LatSouth = Double.Parse(n.Element("LatSouth").Value, CultureInfo.InvariantCulture);
				headRegion.LonWest = Double.Parse(n.Element("LonWest").Value, CultureInfo.InvariantCulture);
				headRegion.LonEast = Double.Parse(n.Element("LonEast").Value, CultureInfo.InvariantCulture);
				headRegion.Xindex = Int32.Parse(n.Element("Xindex").Value, CultureInfo.InvariantCulture);
				headRegion.Yindex = Int32.Parse(n.Element("Yindex").Value, CultureInfo.InvariantCulture);
				HeadRegions.Add(headRegion);
			}
			_headRegions.InsertHeadRegions(HeadRegions);

		}
		private List<ChartBlock> ParseHeadXml(XDocument doc, string regionName, int scale)
		{
			var node = doc.Descendants().Where(ch => ch.Name.LocalName=="ExportChartRegion").ToList();
			List<ChartBlock> ChartBlocks = new List<ChartBlock>();
			foreach (var n in node)
			{
				var chartBlock = new ChartBlock();
				chartBlock.LatNorth = Double.Parse(n.Element("LatNorth").Value, CultureInfo.InvariantCulture);
				chartBlock.LatSouth = Double.Parse(n.Element("LatSouth").Value, CultureInfo.InvariantCulture);
				chartBlock.LonWest = Double.Parse(n.Element("LonWest").Value, CultureInfo.InvariantCulture);
				chartBlock.LonEast = Double.Parse(n.Element("LonEast").Value, CultureInfo.InvariantCulture);
				chartBlock.Scale = scale;
				chartBlock.Xindex = Int32.Parse(n.Element("Xindex").Value);
				chartBlock.Yindex = Int32.Parse(n.Element("Yindex").Value);
				chartBlock.FileName = n.Element("Name").Value;
				chartBlock.AddRegionName(regionName);
				// The Id is the number after the first underscore in the file name, e.g. "C_123"
				// gives 123; a name without an underscore throws.
				chartBlock.Id = Int32.Parse(chartBlock.FileName.Split('_')[1]);
				chartBlock.InMemory = false;
				ChartBlocks.Add(chartBlock);
			}
			return ChartBlocks;

		}

		/// <summary>
		/// Calls RemoveRegion on each listed head region's database for scales 0 to 2 and gathers
		/// the strings every call returns.
		/// </summary>
		public List<string> RemoveRegion(string regionId, List<string> headRegions)
		{
			var updatedChartBlocks = new List<string>();
			
			foreach (var headRegion in headRegions)
			{
				for (int scale = 0; scale < 3; scale++)
				{
					var dbChartRegions = new DBChartRegions(Path + "/charts/" + headRegion + "/DB/", scale);
					updatedChartBlocks.AddRange(dbChartRegions.RemoveRegion(regionId, scale, headRegion));
					dbChartRegions.Db.Close();
				}
			}

			return updatedChartBlocks;
		}
	}

	public class ChartRegionResult
	{
		public ChartBlock ChartBlock { get; set; }
		public int XIndex { get; set; }
		public int YIndex { get; set; }

		public string GetPath()
		{
			// Same four-digit zero-padded Y_X form as GetRegionFolder, e.g. YIndex 7 and XIndex 12
			// give 0007_0012.
			return String.Format("{0:0000}", YIndex) + "_" + String.Format("{0:0000}", XIndex);
		}
	}
}
