/*
 * Class B flag telling whether the unit has DSC functionality.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisClassBDSCFlag : byte
    {
        NoDSCFunctionality = 0,
        HasDSCFunctionality = 1
    }
}
