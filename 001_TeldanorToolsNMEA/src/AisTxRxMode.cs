/*
 * Transmit and receive channel combinations over channels A and B.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisTxRxMode : byte
    {
        TxABRxAB = 0,
        TxARxAB = 1,
        TxBRxAB = 2
    }
}
