/*
 * Load status of a vessel, with zero meaning not available.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisLoadStatus : int
    {
        NotAvailable = 0,
        Loaded = 1,
        Unloaded = 2
    }
}
