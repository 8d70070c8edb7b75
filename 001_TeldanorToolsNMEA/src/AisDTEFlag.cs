/*
 * DTE flag; zero means available and one means not available.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisDTEFlag : byte
    {
        Available = 0,
        NotAvailable = 1
    }
}
