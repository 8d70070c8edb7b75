/*
 * Navigational status codes. Values 12 to 14 have no member, so casting such a value gives an
 * unnamed value; 15 means not defined.
 */
namespace Teldanor.Tools.NMEA
{
    public enum AisNavigationalStatus : byte
    {
        UnderWayUsingEngine = 0,
        AtAnchor = 1,
        NotUnderCommand = 2,
        RestrictedManouvrability = 3,
        ConstrainedByHerDraught = 4,
        Moored = 5,
        Aground = 6,
        EngagedInFishing = 7,
        UnderWaySailing = 8,
        ReservedForSpecialCargoHSC = 9,
        ReservedForSpecialCargoWIG = 10,
        Reserved = 11,
        NotDefined = 15
    }
}
