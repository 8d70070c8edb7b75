/*
 * Holds a transponder's settings in five groups, with one equality check per group and a copy
 * routine. FromOther fills an instance from another by value, so the two stay independent. The
 * Compare methods can then tell which groups differ between two instances, for example a saved
 * copy and an edited one. Draught belongs to both vessel groups, so a change in it makes both
 * CompareVSD and CompareIWWVSD false. PersonsOnBoard is compared in both groups, by its total in
 * VSD and per group in IWW VSD.
 */
namespace Teldanor.AIS.Types
{
    /// <summary>
    /// Settings of a transponder, in the groups that are written and compared together: SSD,
    /// VSD, IWW SSD, IWW VSD and the transponder specific data. Text, ETA and PersonsOnBoard are
    /// never null: a null text is stored as "" and a null ETA as the "not available" ETA.
    /// </summary>
    public class TransponderData
    {
        /// <summary>
        /// Text fields start at "" rather than null, so the getters never return null even before
        /// any setter has run.
        /// </summary>
        private string callSign = "";
        private string shipName = "";
        private string destination = "";
        private string eri = "";
        private string mmsi = "";
        /// <summary>
        /// Starts as the "not available" ETA (day 0, month 0, hour 24, minute 60) from the
        /// parameterless ETA constructor.
        /// </summary>
        private ETA eta = new ETA();

        public TransponderData()
        {
            // Created once here; the setter is private and FromOther copies counts into this
            // object instead of replacing it.
            PersonsOnBoard = new PersonsOnBoard();
        }

        // SSD
        public string CallSign { get { return callSign; } set { callSign = value ?? ""; } }
        public string ShipName { get { return shipName; } set { shipName = value ?? ""; } }
        /// <summary>
        /// Null means no value. With C# lifted ==, two nulls compare equal in CompareSSD, and null
        /// against any number compares unequal.
        /// </summary>
        public double? InternalAntennaFromBow { get; set; }
        public double? InternalAntennaFromBack { get; set; }
        public double? InternalAntennaFromPortBeam { get; set; }
        public double? InternalAntennaFromStarboard { get; set; }
        public double? ExternalAntennaFromBow { get; set; }
        public double? ExternalAntennaFromBack { get; set; }
        public double? ExternalAntennaFromPortBeam { get; set; }
        public double? ExternalAntennaFromStarboard { get; set; }

        // VSD
        public int ShipType { get; set; }
        public double Draught { get; set; }
        /// <summary>
        /// CompareVSD checks only Total. Crew 2 with passengers 3 and crew 3 with passengers 2 both
        /// total 5, so CompareVSD is true while CompareIWWVSD is false.
        /// </summary>
        public PersonsOnBoard PersonsOnBoard { get; private set; }
        public string Destination { get { return destination; } set { destination = value ?? ""; } }
        public ETA ETA { get { return eta; } set { eta = value ?? new ETA(); } }
        public NavigationalStatus NavigationStatus { get; set; }

        // IWW SSD
        public string ERI { get { return eri; } set { eri = value ?? ""; } }
        public int ShipTypeInland { get; set; }
        public double ShipLength { get; set; }
        public double ShipBeam { get; set; }

        // IWW VSD (with Draught and PersonsOnBoard)
        public ReportingRate ReportingRate { get; set; }
        public HazardousCargo HazardousCargo { get; set; }
        public LoadStatus Loaded { get; set; }
        public double AirDraught { get; set; }
        public short AssistingTugs { get; set; }

        // Transponder specific
        public string MMSI { get { return mmsi; } set { mmsi = value ?? ""; } }
        public bool ACRSilentMode { get; set; }
        public BlueSign BlueSign { get; set; }
        public bool InlandMode { get; set; }
        public bool ExternalGPS { get; set; }

        /// <summary>
        /// Returns false for a null other. Strings are compared by value, so case and spacing
        /// count.
        /// </summary>
        public bool CompareSSD(TransponderData other)
        {
            return other != null && CallSign == other.CallSign && ShipName == other.ShipName &&
                InternalAntennaFromBow == other.InternalAntennaFromBow &&
                InternalAntennaFromBack == other.InternalAntennaFromBack &&
                InternalAntennaFromPortBeam == other.InternalAntennaFromPortBeam &&
                InternalAntennaFromStarboard == other.InternalAntennaFromStarboard &&
                ExternalAntennaFromBow == other.ExternalAntennaFromBow &&
                ExternalAntennaFromBack == other.ExternalAntennaFromBack &&
                ExternalAntennaFromPortBeam == other.ExternalAntennaFromPortBeam &&
                ExternalAntennaFromStarboard == other.ExternalAntennaFromStarboard;
        }

        /// <summary>
        /// ETA is compared field by field, not by reference. Two instances with separate ETA
        /// objects holding the same four values compare equal.
        /// </summary>
        public bool CompareVSD(TransponderData other)
        {
            return other != null && ShipType == other.ShipType && Draught == other.Draught &&
                PersonsOnBoard.Total == other.PersonsOnBoard.Total && Destination == other.Destination &&
                ETA.Day == other.ETA.Day && ETA.Month == other.ETA.Month &&
                ETA.Hour == other.ETA.Hour && ETA.Minutes == other.ETA.Minutes &&
                NavigationStatus == other.NavigationStatus;
        }

        /// <summary>
        /// The doubles are compared with exact ==, so the values must be identical to compare
        /// equal.
        /// </summary>
        public bool CompareIWWSSD(TransponderData other)
        {
            return other != null && ERI == other.ERI && ShipTypeInland == other.ShipTypeInland &&
                ShipLength == other.ShipLength && ShipBeam == other.ShipBeam;
        }

        /// <summary>
        /// Unlike CompareVSD, this compares crew, passengers and staff one by one.
        /// </summary>
        public bool CompareIWWVSD(TransponderData other)
        {
            return other != null && ReportingRate == other.ReportingRate &&
                HazardousCargo == other.HazardousCargo && Loaded == other.Loaded &&
                Draught == other.Draught && AirDraught == other.AirDraught &&
                AssistingTugs == other.AssistingTugs &&
                PersonsOnBoard.Crew == other.PersonsOnBoard.Crew &&
                PersonsOnBoard.Passengers == other.PersonsOnBoard.Passengers &&
                PersonsOnBoard.Staff == other.PersonsOnBoard.Staff;
        }

        /// <summary>
        /// MMSI is compared as text, so "0211" and "211" differ.
        /// </summary>
        public bool CompareTransponderSpecific(TransponderData other)
        {
            return other != null && MMSI == other.MMSI && ACRSilentMode == other.ACRSilentMode &&
                BlueSign == other.BlueSign && InlandMode == other.InlandMode &&
                ExternalGPS == other.ExternalGPS;
        }

        /// <summary>
        /// Copies every value of other into this instance; ETA is copied into a new ETA and the
        /// persons into this instance's PersonsOnBoard, so nothing is shared with other.
        /// </summary>
        public void FromOther(TransponderData other)
        {
            // other must not be null; its first member access would throw.
            CallSign = other.CallSign;
            ShipName = other.ShipName;
            InternalAntennaFromBow = other.InternalAntennaFromBow;
            InternalAntennaFromBack = other.InternalAntennaFromBack;
            InternalAntennaFromPortBeam = other.InternalAntennaFromPortBeam;
            InternalAntennaFromStarboard = other.InternalAntennaFromStarboard;
            ExternalAntennaFromBow = other.ExternalAntennaFromBow;
            ExternalAntennaFromBack = other.ExternalAntennaFromBack;
            ExternalAntennaFromPortBeam = other.ExternalAntennaFromPortBeam;
            ExternalAntennaFromStarboard = other.ExternalAntennaFromStarboard;
            ShipType = other.ShipType;
            Draught = other.Draught;
            // Copying the counts keeps this PersonsOnBoard separate from other's, so later edits
            // to one do not show in the other.
            PersonsOnBoard.Crew = other.PersonsOnBoard.Crew;
            PersonsOnBoard.Passengers = other.PersonsOnBoard.Passengers;
            PersonsOnBoard.Staff = other.PersonsOnBoard.Staff;
            Destination = other.Destination;
            // A new ETA is built so that changes to other.ETA's fields do not reach this instance.
            ETA = new ETA(other.ETA.Day, other.ETA.Month, other.ETA.Hour, other.ETA.Minutes);
            NavigationStatus = other.NavigationStatus;
            ERI = other.ERI;
            ShipTypeInland = other.ShipTypeInland;
            ShipLength = other.ShipLength;
            ShipBeam = other.ShipBeam;
            ReportingRate = other.ReportingRate;
            HazardousCargo = other.HazardousCargo;
            Loaded = other.Loaded;
            AirDraught = other.AirDraught;
            AssistingTugs = other.AssistingTugs;
            MMSI = other.MMSI;
            ACRSilentMode = other.ACRSilentMode;
            BlueSign = other.BlueSign;
            InlandMode = other.InlandMode;
            ExternalGPS = other.ExternalGPS;
        }
    }
}
