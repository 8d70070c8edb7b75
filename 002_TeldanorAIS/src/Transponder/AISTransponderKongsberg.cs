using System;
using System.Text;
using Teldanor.AIS.Types;

namespace Teldanor.AIS.Transponder
{
    /// <summary>
    ///		Transponder API implementation of Kongsberg transponders.
    /// </summary>
    public class AisTransponderKongsberg : AisTransponder
    {
        public AisTransponderKongsberg()
        {
            Type = TransponderType.KongsbergTransponder;
            // Transpondertype dependent parameters
            AdminPassword = "";
        }

        #region Nmea handling
        /*************************************************
         * Nmea line writing
         *************************************************/

        protected override void WriteVSD()
        {
            // Text fields are not upper-cased. Each field can only be changed together with its
            // comma.
            StringBuilder data = new StringBuilder("$CCVSD,", 68);
            data.Append(LocalData.ShipType);													// Ship Type
            data.Append(",");
            data.Append(string.Format(new FloatFormatter(), "{0}", LocalData.Draught));			// Max Draught
            data.Append(",");
            data.Append(LocalData.PersonsOnBoard.Total.ToString());								// Persons on Board
            data.Append(",");
            // Destination is cut to 20 characters. An empty value gives an empty field, and a null
            // one is stored as empty.
            data.Append(LocalData.Destination.Substring(0, Math.Min(LocalData.Destination.Length, 20)));						// Destination
            data.Append(",");
            // Hour and minute are zero-padded and followed directly by the seconds text, so 23:00
            // becomes "230000.00".
            data.Append(LocalData.ETA.Hour.ToString("00"));										// ETA Hour
            data.Append(LocalData.ETA.Minutes.ToString("00"));									// ETA Min
            data.Append("00.00,");																// ETA Sec
            data.Append(LocalData.ETA.Day.ToString());											// ETA Day
            data.Append(",");
            data.Append(LocalData.ETA.Month.ToString());										// ETA Month
            data.Append(",");
            data.Append(((int)LocalData.NavigationStatus).ToString());							// Status 
            data.Append(",");
            // The last field is always sent as 0.
            data.Append("0");
            WriteNmea(data.ToString(), true);
        }

        /// <summary>
        /// Two SSD sentences, both only in admin mode: the first carries the internal antenna
        /// offsets tagged "AI", the second the external ones tagged "GP".
        /// </summary>
        protected override void WriteSSD()
        {
            if (AdminMode)
            {
                StringBuilder data = new StringBuilder("$CCSSD,");
                // Call sign is cut to 7 characters and ship name to 20, with the case left
                // unchanged.
                data.Append(LocalData.CallSign.Substring(0, Math.Min(LocalData.CallSign.Length, 7)));                                             // Call Sign
                data.Append(",");
                data.Append(LocalData.ShipName.Substring(0, Math.Min(LocalData.ShipName.Length, 20)));                                             // Ship Name
                data.Append(",");
                // A null offset leaves its field empty but keeps the comma, so the field count
                // does not change. Rounding is half-to-even, so 6.5 gives "6".
                if (LocalData.InternalAntennaFromBow != null)
                {
                    data.Append(Math.Round((Double)LocalData.InternalAntennaFromBow).ToString());        // Antenna Distance To Bow
                }
                data.Append(",");
                if (LocalData.InternalAntennaFromBack != null)
                {
                    data.Append(Math.Round((Double)LocalData.InternalAntennaFromBack).ToString());       // Antenna Distance To Stern
                }
                data.Append(",");
                if (LocalData.InternalAntennaFromPortBeam != null)
                {
                    data.Append(Math.Round((Double)LocalData.InternalAntennaFromPortBeam).ToString());   // Antenna Distance To Port Beam
                }
                data.Append(",");
                if (LocalData.InternalAntennaFromStarboard != null)
                {
                    data.Append(Math.Round((Double)LocalData.InternalAntennaFromStarboard).ToString());  // Antenna Distance To StarBoard Beam
                }
                data.Append(",");
                data.Append("0,");                                             // AIS Position Accuracy : 10m
                data.Append("AI");                                              // Source: internal antenna
                WriteNmea(data.ToString(), true);
            }

            // Same layout as the sentence above, filled from the external antenna offsets.
            if (AdminMode)
            {
                StringBuilder data = new StringBuilder("$CCSSD,");
                data.Append(LocalData.CallSign.Substring(0, Math.Min(LocalData.CallSign.Length, 7)));                                             // Call Sign
                data.Append(",");
                data.Append(LocalData.ShipName.Substring(0, Math.Min(LocalData.ShipName.Length, 20)));                                             // Ship Name
                data.Append(",");
                if (LocalData.ExternalAntennaFromBow != null)
                {
                    data.Append(Math.Round((Double)LocalData.ExternalAntennaFromBow).ToString());        // Antenna Distance To Bow
                }
                data.Append(",");
                if (LocalData.ExternalAntennaFromBack != null)
                {
                    data.Append(Math.Round((Double)LocalData.ExternalAntennaFromBack).ToString());       // Antenna Distance To Stern
                }
                data.Append(",");
                if (LocalData.ExternalAntennaFromPortBeam != null)
                {
                    data.Append(Math.Round((Double)LocalData.ExternalAntennaFromPortBeam).ToString());   // Antenna Distance To Port Beam
                }
                data.Append(",");
                if (LocalData.ExternalAntennaFromStarboard != null)
                {
                    data.Append(Math.Round((Double)LocalData.ExternalAntennaFromStarboard).ToString());  // Antenna Distance To StarBoard Beam
                }
                data.Append(",");
                data.Append("0,");                                             // AIS Position Accuracy : 10m
                data.Append("GP");                                              // positions from GPS 
                WriteNmea(data.ToString(), true);
            }
        }

        protected override void WriteIWWSSD()
        {
            // ERI is sent as it is, with no case change or length limit. The last three fields are
            // always 0.
            StringBuilder data = new StringBuilder("$PIWWSSD,");
            data.Append(LocalData.ERI);                                                // ERI ID
            data.Append(",");
            data.Append(LocalData.ShipTypeInland.ToString());                                   // Ship Type
            data.Append(",");
            data.Append(string.Format(new FloatFormatter(), "{0}", LocalData.ShipLength));      // Ship Length
            data.Append(",");
            data.Append(string.Format(new FloatFormatter(), "{0}", LocalData.ShipBeam));        // Ship Beam
            data.Append(",");
            data.Append("0,0,0");                                                               // Front Draught, Rear Draught, Nature Of Cargo
            WriteNmea(data.ToString(), true);
        }

        /// <summary>
        /// Writes $PIWWIVD. Enum fields are sent as their integer values.
        /// </summary>
        protected override void WriteIWWVSD()
        {
            StringBuilder data = new StringBuilder("$PIWWIVD,", 68);
            data.Append(((int)LocalData.ReportingRate).ToString());      // Reporting Rate
            data.Append(",");
            data.Append(((int)LocalData.HazardousCargo).ToString());     // Hazardous cargo
            data.Append(",");
            data.Append(((int)LocalData.Loaded).ToString());             // Laden or Ballast
            data.Append(",");
            data.Append(string.Format(new FloatFormatter(), "{0}", LocalData.Draught));    // Draught
            data.Append(",");
            data.Append(string.Format(new FloatFormatter(), "{0}", LocalData.AirDraught)); // Air Draught
            data.Append(",");
            data.Append(LocalData.AssistingTugs.ToString());       // Assisting Tugs
            data.Append(",");
            data.Append(LocalData.PersonsOnBoard.Crew.ToString());  // Crew Total
            data.Append(",");
            data.Append(LocalData.PersonsOnBoard.Passengers.ToString());  // Passengers Total
            data.Append(",");
            data.Append(LocalData.PersonsOnBoard.Staff.ToString());        // Staff Total
            WriteNmea(data.ToString(), true);
        }

        #endregion

        /*************************************************
         * Transponder Type specific implementations
         *************************************************/
        protected override void WriteTransponderSpecific()
        {
            
            // MMSI is sent through $PSTXS, and only in admin mode. Outside admin mode this method
            // writes nothing.
            if (AdminMode)
            {
                WriteNmea("$PSTXS,MMSI," + LocalData.MMSI, true);
            }
        }

        /// <summary>
        /// This driver sends no password and does nothing before or after a write.
        /// </summary>
        protected override void WritePassword()
        { }
        
        protected override void PreWrite()
        {
        }

        protected override void PostWrite()
        {

        }

        /// <summary>
        /// Each stored item is queried separately. Inland data uses $PSTXQ, while SSD and VSD use
        /// the $SNAIQ form.
        /// </summary>
        public override void PollTransponderData()
        {
            WriteNmea("$PSTXQ,STATVOY", true);              // ETA & Destination
            WriteNmea("$PSTXQ,MMSI", true);                 // MMSI number
            WriteNmea("$PSTXQ,IMO", true);                  // IMO Number
            WriteNmea("$PSTXQ,PIWWSSD", true);              // Static ship data (inland)
            WriteNmea("$PSTXQ,PIWWIVD", true);              // Vessel data (inland)
            WriteNmea("$SNAIQ,SSD", true);                  // Static ship data
            WriteNmea("$SNAIQ,VSD", true);                  // Voyage related ship data
        }
    }
}
