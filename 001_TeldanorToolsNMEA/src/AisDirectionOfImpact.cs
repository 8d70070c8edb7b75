/*
 * Direction of impact: unknown, upstream or downstream, or toward either bank.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisDirectionOfImpact : byte
    {
        Unknown = 0,
        Upstream = 1,
        Downstream = 2,
        ToTheLeftBank = 3,
        ToTheRightBank = 4
    }
}
