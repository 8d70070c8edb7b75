/*
 * Class B unit kind, with SOTDMA at zero and CS at one.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisClassBUnitFlag : byte
    {
        SOTDMA = 0,
        CS = 1
    }
}
