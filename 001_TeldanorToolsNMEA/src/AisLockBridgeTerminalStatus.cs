/*
 * Operating status of a lock, bridge or terminal; three means not available.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisLockBridgeTerminalStatus : byte
    {
        Operational = 0,
        LimitedOperation = 1,
        OutOfOrder = 2,
        NotAvailable = 3
    }
}
