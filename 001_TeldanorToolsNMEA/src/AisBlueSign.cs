/*
 * Blue sign state: not available, not engaged, or engaged in a special manoeuvre.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisBlueSign : byte
    {
        NotAvailable = 0,
        NotEngagedInSpecialManoevre = 1,
        EngagedInSpecialManoevre = 2
    }
}
