/*
 * True heading bounds, 0 to 359, with 511 meaning not available.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisTrueHeadinglimits : ushort
    {
        MinHEA = 0,
        MaxHEA = 359,
        HEANotAvailable = 511
    }
}
