/*
 * Weather type codes, from unknown through wind, rain, fog and temperature to flood and forest
 * fire.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisWeatherType : byte
    {
        Unknown = 0,
        Wind = 1,
        Rain = 2,
        SnowAndIce = 3,
        ThunderStorm = 4,
        Fog = 5,
        LowTemperature = 6,
        HighTemperature = 7,
        Flood = 8,
        FireInTheForests = 9
    }
}
