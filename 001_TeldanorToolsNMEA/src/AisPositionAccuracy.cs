/*
 * Position accuracy flag, low at zero and high at one.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisPositionAccuracy : byte
    {
        low = 0,
        high = 1
    }
}
