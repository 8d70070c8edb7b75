/*
 * Selects default or spare channel bandwidth, at zero and one.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisChannelBandwith : byte
    {
        DefaultBandWidth = 0,
        SpareBandWidth = 1
    }
}
