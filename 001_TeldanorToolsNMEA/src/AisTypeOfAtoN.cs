using System;

namespace Teldanor.Tools.NMEA
{
    /// <summary>
    /// Aids-to-Navigation Type Enumerator 
    /// </summary>
    public enum AisTypeOfAtoN : byte
    {
        /// <summary>
        /// Type not specified 
        /// </summary>
        Default = 0,
        /// <summary>
        /// Reference point 
        /// </summary>
        ReferencePoint = 1,
        /// <summary>
        /// RACON (radar transponder marking a navigation hazard) 
        /// </summary>
        RACON = 2,
        /// <summary>
        /// Fixed structure off shore, such as oil platforms, wind farms, rigs etc. 
        /// </summary>
        FixedStructure = 3,
        /// <summary>
        /// Spare 
        /// </summary>
        Spare = 4,
        /// <summary>
        /// Light, without sectors 
        /// </summary>
        LightWithoutSector = 5,
        /// <summary>
        /// Light, with sectors 
        /// </summary>
        LightWithSector = 6,
        /// <summary>
        /// Leading light – front 
        /// </summary>
        LeadingLightFront = 7,
        /// <summary>
        /// Leading light – rear 
        /// </summary>
        LeadingLightRear = 8,
        /// <summary>
        /// Beacon, Cardinal N 
        /// </summary>
        BeaconCardinalN = 9,
        /// <summary>
        /// Beacon, Cardinal E 
        /// </summary>
        BeaconCardinalE = 10,
        /// <summary>
        /// Beacon, Cardinal S 
        /// </summary>
        BeaconCardinalS = 11,
        /// <summary>
        /// Beacon, Cardinal W
        /// </summary>
        BeaconCardinalW = 12,
        /// <summary>
        /// Beacon, Port hand
        /// </summary>
        BeaconPortHand = 13,
        /// <summary>
        /// Beacon, Starboard hand 
        /// </summary>
        BeaconStarBoardHand = 14,
        /// <summary>
        /// Beacon, Preferred Channel port hand 
        /// </summary>
        BeaconPreferredChannelPortHand = 15,
        /// <summary>
        /// Beacon, Preferred Channel starboard hand
        /// </summary>
        BeaconPreferredChannelStarBoardHand = 16,
        /// <summary>
        /// Beacon, Isolated danger 
        /// </summary>
        BeaconIsolatedDanger = 17,
        /// <summary>
        /// Beacon, Safe water 
        /// </summary>
        BeaconSafeWater = 18,
        /// <summary>
        /// Beacon, Special mark
        /// </summary>
        BeaconSpecialMark = 19,
        /// <summary>
        /// Cardinal mark N 
        /// </summary>
        CardinalMarkN = 20,
        /// <summary>
        /// Cardinal mark E 
        /// </summary>
        CardinalMarkE = 21,
        /// <summary>
        /// Cardinal mark S 
        /// </summary>
        CardinalMarkS = 22,
        /// <summary>
        /// Cardinal mark W
        /// </summary>
        CardinalMarkW = 23,
        /// <summary>
        /// Port hand mark 
        /// </summary>
        PortHandMark = 24,
        /// <summary>
        /// Starboard hand mark 
        /// </summary>
        StarBoardHandMark = 25,
        /// <summary>
        /// Preferred Channel port hand 
        /// </summary>
        PreferredChannelPortHand = 26,
        /// <summary>
        /// Preferred Channel starboard hand 
        /// </summary>
        PreferredChannelStarBoardHand = 27,
        /// <summary>
        /// Isolated danger 
        /// </summary>
        IsolatedDanger = 28,
        /// <summary>
        /// Safe water 
        /// </summary>
        SafeWater = 29,
        /// <summary>
        /// Special mark 
        /// </summary>
        SpecialMark = 30,
        /// <summary>
        /// Light Vessel / LANBY / Rigg
        /// </summary>
        LightVessel = 31
    }
}
