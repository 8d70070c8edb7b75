/*
 * Flag telling whether an aid to navigation is real or virtual.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisVirtualAtoNFlag : byte
    {
        RealAtoN = 0,
        VirtualAtoN = 1
    }
}
