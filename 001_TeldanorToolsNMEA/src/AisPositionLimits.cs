/*
 * Latitude and longitude bounds scaled by 600000 per degree, so the NotAvailable values are 91 and
 * 181 degrees.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisPositionLimits : int
    {
        MinLon = -108000000,
        MinLat = -54000000,
        MaxLat = 54000000,
        NotAvailableLat = 54600000,
        MaxLon = 108000000,
        NotAvailableLon = 108600000 //181*600000
    }
}
