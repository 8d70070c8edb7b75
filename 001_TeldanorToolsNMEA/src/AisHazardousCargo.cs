/*
 * Hazardous cargo marking: zero to three blue cones or lights, a B flag, or unknown.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisHazardousCargo : int
    {
        BlueConesAndLights0 = 0,
        BlueConesAndLights1 = 1,
        BlueConesAndLights2 = 2,
        BlueConesAndLights3 = 3,
        BFlag = 4,
        Unknown = 5
    }
}
