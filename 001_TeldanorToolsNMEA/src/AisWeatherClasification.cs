/*
 * Weather severity class: unknown, slight, medium or heavy.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisWeatherClasification : byte
    {
        Unknown = 0,
        Slight = 1,
        Medium = 2,
        Heavy = 3
    }
}
