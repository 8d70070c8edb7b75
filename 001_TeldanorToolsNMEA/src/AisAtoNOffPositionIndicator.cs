/*
 * Flag telling whether an aid to navigation is on or off position.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisAtoNOffPositionIndicator : byte
    {
        OnPosition = 0,
        OffPosition = 1
    }
}
