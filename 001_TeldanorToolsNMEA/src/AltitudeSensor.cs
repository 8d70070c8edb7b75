namespace Teldanor.Tools.NMEA
{
    /// <summary>
    /// Bit value saying where the altitude of message 9 comes from.
    /// </summary>
    public enum AltitudeSensor : byte
    {
        GNSS = 0,
        Barometric = 1
    }
}
