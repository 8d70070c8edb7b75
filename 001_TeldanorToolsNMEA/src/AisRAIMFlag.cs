/*
 * Flag telling whether RAIM is in use, at one.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisRAIMFlag : byte
    {
        NotInUse = 0,
        InUse = 1
    }
}
