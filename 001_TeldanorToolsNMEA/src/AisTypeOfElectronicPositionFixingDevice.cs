/*
 * Kind of position fixing device, such as GPS, GLONASS, Galileo or a surveyed position; zero is
 * undefined.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisTypeOfElectronicPositionFixingDevice : byte
    {
        Undefine = 0,
        GPS = 1,
        GLONASS = 2,
        GPSGLONASSCombo = 3,
        Loran_C = 4,
        Chayka = 5,
        IntegratedNavigationSystem = 6,
        Surveyed = 7,
        Galileo = 8,
        NotUsed = 9
    }
}
