/*
 * Course-over-ground bounds; 3600, one past MaxCOG, means no course is available.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisCOGlimits : ushort
    {
        MinCOG = 0,
        MaxCOG = 3599,
        COGNotAvailable = 3600
    }
}
