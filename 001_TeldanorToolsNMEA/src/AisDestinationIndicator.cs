/*
 * Whether a message is broadcast or addressed, at zero and one.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisDestinationIndicator : byte
    {
        BroadCast = 0,
        Addressed = 1
    }
}
