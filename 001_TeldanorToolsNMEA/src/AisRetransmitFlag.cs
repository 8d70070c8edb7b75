/*
 * Flag telling whether a message was retransmitted, at one.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisRetransmitFlag : byte
    {
        NoRetransmit = 0,
        Retransmitted = 1
    }
}
