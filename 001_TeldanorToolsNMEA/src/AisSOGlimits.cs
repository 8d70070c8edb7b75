/*
 * Speed-over-ground bounds; 1023, one past MaxSOG, means no speed is available.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisSOGlimits : ushort
    {
        MinSOG = 0,
        MaxSOG = 1022,
        SOGNotAvailable = 1023
    }
}
