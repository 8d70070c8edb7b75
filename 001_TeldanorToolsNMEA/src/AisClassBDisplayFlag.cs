/*
 * Class B flag telling whether the unit has an integrated display.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisClassBDisplayFlag : byte
    {
        NoDisplayAvailable = 0,
        IntegratedDisplay = 1
    }
}
