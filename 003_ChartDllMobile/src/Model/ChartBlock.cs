namespace ChartDll.Mobile.Model
{
    /// <summary>
    /// Bounds use the same inclusive north/south/west/east convention as ChartItem.
    /// </summary>
    public class ChartBlock
    {
        public int Scale { get; set; }
        public double LatNorth { get; set; }
        public double LatSouth { get; set; }
        public double LonWest { get; set; }
        public double LonEast { get; set; }

        public string FileName { get; set; }
        /// <summary>
        /// True if file loaded into memory already
        /// </summary>
        public bool InMemory { get; set; }
    }
}
