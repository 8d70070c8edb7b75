/*
 * Selects whether the communication state is SOTDMA or ITDMA.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisCommunicationStateSelectorFlag : byte
    {
        SOTDMA = 0,
        ITDMA = 1
    }
}
