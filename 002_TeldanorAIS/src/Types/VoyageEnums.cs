/*
 * Value sets for the voyage data that AisVoyage holds: navigational status, hazardous cargo, load
 * status and blue sign. ReportingRate is not used by AisVoyage, which keeps the rate as a string.
 * A raw code with no member still casts to an unnamed value rather than failing.
 */
namespace Teldanor.AIS.Types
{
    /// <summary>
    /// Same codes as the AIS navigational status; 15 means not defined.
    /// </summary>
    public enum NavigationalStatus : byte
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
        /// <summary>
        /// Codes 12 to 14 have no member, so casting one of them gives an unnamed
        /// NavigationalStatus.
        /// </summary>
        Reserved = 11,
        NotDefined = 15
    }

    public enum HazardousCargo : int
    {
        BlueConesAndLights0 = 0,
        BlueConesAndLights1 = 1,
        BlueConesAndLights2 = 2,
        BlueConesAndLights3 = 3,
        BFlag = 4,
        Unknown = 5
    }

    public enum LoadStatus : int
    {
        NotAvailable = 0,
        Loaded = 1,
        Unloaded = 2
    }

    public enum BlueSign : byte
    {
        NotAvailable = 0,
        NotEngagedInSpecialManoevre = 1,
        EngagedInSpecialManoevre = 2
    }

    /// <summary>
    /// Reporting rate written in $PIWWIVD
    /// </summary>
    public enum ReportingRate : int
    {
        /// <summary>
        /// Normal is the only member; any other rate cast in stays unnamed.
        /// </summary>
        Normal = 0
    }
}
