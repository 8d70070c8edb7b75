/*
 * Class B band flag: upper marine band only, or the whole band.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisClassBBandFlag : byte
    {
        OnlyUpperMarineBand = 0,
        WholeMarineBand = 1
    }
}
