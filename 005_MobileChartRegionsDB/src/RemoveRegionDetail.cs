/*
 * Collects the folder and file paths chosen for removal; the constructor starts both lists empty,
 * so callers can add to them at once.
 */
using System.Collections.Generic;

namespace Mobile.ChartRegionsDB 
{   
    /// <summary>
    /// 削除対象ファイル一覧
    /// Chart（背景タイル）とRegion（陸部分）は一緒にしてしまう
    /// 詳しく言うと、RegionIDが他のものになっているものは消さない
    /// </summary>
    public class RemoveRegionDetail 
    {
        public RemoveRegionDetail() { 

            Folders = new List<string>();
            Files = new List<string>();
        }
        public List<string> Folders { get; set; }
        public List<string> Files { get; set;}
    }
}
