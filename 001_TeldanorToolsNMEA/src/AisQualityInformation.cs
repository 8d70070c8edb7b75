/*
 * Quality information flag, low at zero and high at one.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisQualityInformation : byte
    {
        Low = 0,
        High = 1
    }
}
