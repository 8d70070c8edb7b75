/*
 * Holds integer grid positions and image counts plus double offsets as plain settable properties,
 * with no logic or validation; each value stays zero until a caller sets it.
 */
namespace ChartDll.Mobile.Model
{
    public class ChartBlockCreateInfo
    {
        public int posX { get; set; }
        public int posY { get; set; }
        public int TotalNrImagesWidth { get; set; }
        public int TotalNrImagesHeight { get; set; }
        public int ImageLeftNr { get; set; }
        public int ImageUpNr { get; set; }
        public double ShipOffsetX { get; set; }
        public double ShipOffsetY { get; set; }
        public double ChartOffsetX { get; set; }
        public double ChartOffsetY { get; set; }
    }
}
