/*
 * Power mode flag; here zero is high and one is low.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisPowerMode : byte
    {
        high = 0,
        low = 1,
    }
}
