/*
 * Station type codes from 0 to 10; a larger value cast to this type has no named member.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisStationType : int
    {
        AllTypesOfMobiles = 0,
        ReservedForFutureUse1 = 1,
        AllTypesOfClassBMobiles = 2,
        SARAirbornMobileStation = 3,
        AtoNStation = 4,
        ClassBShipBornMobileStation = 5,
        InlandWaterways = 6,
        RegionalUse1 = 7,
        RegionalUse2 = 8,
        RegionalUse3 = 9,
        ForFutureuse2 = 10
    }
}
