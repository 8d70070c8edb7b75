/*
 * Keeps one SQLite database per chart scale, holding ChartBlock rows that each cover a lat/lon box
 * and list the product ids using them. Lookups find blocks by point or id, the save methods merge
 * a product id into stored rows or insert new ones, and RemoveRegion strips a product id and
 * yields the files of blocks left with none. All queries share the connection Db under a lock on
 * it, which is reentrant, so save methods can call the getters while holding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SQLite;
using System.Diagnostics;
using System.IO;

namespace Mobile.ChartRegionsDB
{
    public class DBChartRegions
    {
        /// <summary>
        /// True only when the constructor found no database file and built an empty table.
        /// </summary>
        public bool NeedInsert { get; set; }        

        public SQLite.SQLiteConnection Db;
        private Stopwatch _timer = new Stopwatch();
        public DBChartRegions(string path, int scale)
        {
            
            // For example path "/data" and scale 50000 give "/data/ChartRegion_50000.db".
            var dbName = Path.Combine(path, "ChartRegion_" + scale + ".db");
            if (!File.Exists(dbName))
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                NeedInsert = true;                
            }
            else
            {
                NeedInsert = false;               
            }
            // Opening the connection creates the file when absent, so the table is rebuilt only
            // for a new file and an existing database keeps its rows.
            Db = new SQLite.SQLiteConnection(dbName, false);
            if (NeedInsert)
            {
                DropTable();
            }
        }

        public ChartBlock GetChartBlock(double Lat, double Lon)
        {
            lock (Db)
            {
                // Bounds are inclusive, so a point on an edge shared by two blocks matches
                // whichever row comes first; null when no block contains the point.
                var charblock = Db.Table<ChartBlock>()
                .Where(cb => cb.LatNorth >= Lat && cb.LatSouth <= Lat && cb.LonEast >= Lon && cb.LonWest <= Lon)
                .FirstOrDefault();
                return charblock;
            }
        }

        public void DropTable()
        {
            Db.DropTable<ChartBlock>();
            // ImplicitPK makes the Id property the primary key, which GetObject, GetObjects and
            // DeleteObject depend on.
            Db.CreateTable<ChartBlock>(CreateFlags.ImplicitPK);            
        }

        public ChartBlock GetObject(int id)
        {
            lock (Db)
            {
                return Db.Table<ChartBlock>().FirstOrDefault(x => x.Id == id);
            }
        }

        public IEnumerable<ChartBlock> GetObjects(List<int> ids)
        {
            var result = new List<ChartBlock>();            
            lock (Db)
            {
                // Ids are queried in batches of 200 to keep each IN list short; for 450 ids the
                // ranges are 0–199, 200–399 and 400–449, and a count that is a multiple of 200, or
                // zero, ends with an empty batch.
                var per = 200;
                for (int i = 0; i <= ids.Count / 200 ; i++)
                {
                    if ((per * (i + 1)) > ids.Count)
                    {
                        per = ids.Count - per * (i);
                    }
                    var tmpIds = ids.GetRange(i * 200, per);
                    result.AddRange(Db.Table<ChartBlock>().Where(x => tmpIds.Contains(x.Id)).ToList());
                }
                
            }

            return result;

        }

        /// <summary>
        /// An iterator, so nothing runs until the result is enumerated; rows are deleted as items
        /// are read, and the shared rows are only written by UpdateAll once enumeration passes the
        /// first loop.
        /// </summary>
        public IEnumerable<string> RemoveRegion(string Regionid,int scale, string HeadRegionId)
        {
            //まず計測対象を抜き出す
            List<ChartBlock> UpdateItems = new List<ChartBlock>();
            Dictionary<int, List<int>> FoldersForStaticMap = new Dictionary<int, List<int>>();
            lock (Db)
            {
                // The SQL LIKE match also finds ids that merely contain Regionid (r1 in r10), so
                // the rows are filtered on the whole id.
                foreach (ChartBlock x in Db.Table<ChartBlock>().Where(s => s.ProductIds.Contains(Regionid)).ToList().Where(s => s.GetProductIds().Contains(Regionid)))
                {
                    // Blocks still used by another product just lose this id; blocks used only by
                    // it yield their region xml path and are deleted.
                    if (x.GetProductIds().Count() > 1)
                    {
                        x.RemoveRegionName(Regionid);
                        UpdateItems.Add(x);
                    }
                    else
                    {
                        yield return HeadRegionId + "/regions/" + x.Scale+"_" + x.FileName + ".xml";

                        //Xの循環が前提にある
                        if (FoldersForStaticMap.ContainsKey(x.Xindex))
                        {                        
                            FoldersForStaticMap[x.Xindex].Add(x.Yindex);
                        }
                        else {

                            FoldersForStaticMap.Add(x.Xindex, new List<int> { x.Yindex });
                        }

                        Db.Delete(x);
                    }
                }
                Db.UpdateAll(UpdateItems);
            }

            foreach (KeyValuePair<int, List<int>> kv in FoldersForStaticMap)
            {
                foreach (int topImg in kv.Value)
                {
                    // Each deleted block yields a 10 by 10 grid of image names, for example Xindex
                    // 120 and Yindex 340 give X 120–129 with Y 340–349, 100 names.
                    for (int i = kv.Key; i < kv.Key + 10; i++)
                    {
                        for (int j = topImg; j < topImg + 10; j++)
                        {
                            yield return CreateImageName(i, j, scale, HeadRegionId);
                        }
                    }
                }
            }
        }

        private string CreateImageName(int posX, int posY, int scale, string headRegionId) {


            // For posX 12345, posY 678, scale 5 and head "H" this gives
            // "H/charts/678/123/5_00000006780000012345.jpg": the folder uses posX/100 by integer
            // division and the name pads Y then X to ten digits.
            return headRegionId + "/charts/" + posY + "/" + posX / 100 + "/" + scale + "_" + String.Format("{0:0000000000}", posY) + String.Format("{0:0000000000}", posX) + ".jpg";
        }

        public void SaveObjects(List<ChartBlock> items, string ProductId)
        {
            
            lock (Db)
            {

                //id RegionId Xindex Yindex ProductIds TopLeft TopRight TopLeftMercator Scale Mercator LatNorth LonWest LatSouth LonEast

                /**
                 *ここでは色々なパフォーマンス向上のため、countで比較したりしない方がいい、
                 *(Observable.ToArrayで、中身だけ返却されてきているようです)
                 */

                
                List<ChartBlock> registerList = items;
                List<ChartBlock> updateList = new List<ChartBlock>();
                _timer.Start();
                var ids = items.Select(p => p.Id).ToList();
                var existingChartBlocks = GetObjects(ids);

                foreach (var chBlock in existingChartBlocks)
                {
                    // For a stored row only its product list changes; the other fields of the
                    // incoming item are not written.
                    if (!chBlock.GetProductIds().Contains(ProductId))
                    {
                        chBlock.AddRegionName(ProductId);
                        updateList.Add(chBlock);
                    }

                    var item = items.Where(blk => blk.Id == chBlock.Id).FirstOrDefault();
                    if (item != null)
                    {
                        // registerList is the caller's items list itself, so these removals also
                        // shrink the list the caller passed in.
                        registerList.Remove(item);
                    }

                }
                
                // What remains are items whose Id had no stored row.
                Db.InsertAll(registerList);
                Db.UpdateAll(updateList);
            }
        }

        public int SaveObject(ChartBlock item)
        {
            ChartBlock existingObj;
            
            lock (Db)
            {
                existingObj = GetObject(item.Id);
                
                if (existingObj != null)
                {
                    // The whole ProductIds string of the new item is treated as a single product
                    // id.
                    if (!existingObj.GetProductIds().Contains(item.ProductIds))
                    {
                        existingObj.AddRegionName(item.ProductIds);
                    }
                    // The row is updated even when the id was already present; the result is the
                    // count of rows written.
                    return Db.Update(existingObj);  
                }
                else
                {
                    return Db.Insert(item); 
                }                
            }
        }

        public int DeleteObject(ChartBlock item)
        {
            lock (Db)
            {
                // Deletes by primary key only, so just item.Id matters.
                return Db.Delete<ChartBlock>(item.Id);
            }
        }

    }
}
