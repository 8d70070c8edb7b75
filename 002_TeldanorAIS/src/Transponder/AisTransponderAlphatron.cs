using System;
using System.Linq;
using System.Text;
using Teldanor.AIS.Types;
using Teldanor.AIS.Sentences;

namespace Teldanor.AIS.Transponder
{
    /// <summary>
    /// Transponder that is programmed with standard VSD and SSD sentences and proprietary PIWW
    /// sentences. It has no pre-write, post-write, password or device-specific steps.
    /// </summary>
    public class AisTransponderAlphatron : AisTransponder
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AisTransponderAlphatron()
            : base()
        {
            // Type of transponder
            Type = TransponderType.Alphatron;
            AdminPassword = "";
        }

        /// <summary>
        /// Write VSD data to transponder
        /// </summary>
        protected override void WriteVSD()
        {
            // 68 is only the starting capacity of the builder; longer sentences still build
            // correctly.
            StringBuilder b = new StringBuilder("$CCVSD,", 68);
            // Add ship type
            b.Append(LocalData.ShipType);
            b.Append(",");
            // Add draught
            b.Append(String.Format(new FloatFormatter(), "{0}", LocalData.Draught));
            b.Append(",");
            // Add persons on board
            b.Append(LocalData.PersonsOnBoard.Total.ToString());
            b.Append(",");
            // Add destination
            string destination = LocalData.Destination.Substring(0, Math.Min(LocalData.Destination.Length, 20));
            // The destination is cut to 20 characters and then padded with '@' to exactly 20; for
            // example "ROTTERDAM" gets eleven '@' added after it.
            b.Append(destination.PadRight(20, '@'));
            b.Append(",");
            // Add ETA
            b.Append(LocalData.ETA.Hour.ToString("00"));
            // Hour and minutes give hhmm, and the appended "00.00" adds seconds, so 7:05 becomes
            // "070500.00".
            b.Append(LocalData.ETA.Minutes.ToString("00"));
            b.Append("00.00,");
            // Add ETA month, day
            b.Append(LocalData.ETA.Day.ToString("00"));
            b.Append(",");
            b.Append(LocalData.ETA.Month.ToString("00"));
            b.Append(",");
            // Add navigational status
            b.Append(((int)LocalData.NavigationStatus).ToString());
            b.Append(",");
            // Indicate End of message
            b.Append("0");

            // Send data to transponder
            WriteNmea(b.ToString(), true);
        }

        /// <summary>
        /// Write SSD data to transponder
        /// </summary>
        protected override void WriteSSD()
        {
            StringBuilder b;
            // Without AdminMode no SSD sentence is sent at all, yet Program still resets
            // ChangedSSD afterwards.
            if (AdminMode == true)
            {
                // Install GPS/DGPS Antenna dimensions
                b = new StringBuilder("$CCSSD,");
                // Add call sign
                b.Append(LocalData.CallSign.Substring(0,Math.Min(LocalData.CallSign.Length,7)));
                b.Append(",");
                // Add ship name
                b.Append(LocalData.ShipName.Substring(0, Math.Min(LocalData.ShipName.Length, 20)));
                b.Append(",");
                // Install antenna data - internal GPS/DGPS
                if (LocalData.InternalAntennaFromBow != null) { b.Append(Math.Round(LocalData.InternalAntennaFromBow.Value).ToString()); }
                b.Append(",");
                if (LocalData.InternalAntennaFromBack != null) { b.Append(Math.Round(LocalData.InternalAntennaFromBack.Value).ToString()); }
                b.Append(",");
                if (LocalData.InternalAntennaFromPortBeam != null) { b.Append(Math.Round(LocalData.InternalAntennaFromPortBeam.Value).ToString()); }
                b.Append(",");
                if (LocalData.InternalAntennaFromStarboard != null) { b.Append(Math.Round(LocalData.InternalAntennaFromStarboard.Value).ToString()); }
                b.Append(",");
                // Offset from meridian (indicates that a ship is NOT known as centered!)
                b.Append("0,");
                // GPS antenna in use ("AI" = Internal antenna, "GP" = External (DGPS) antenna 
                b.Append("AI");
                // Write string as nmea string
                WriteNmea(b.ToString(), true);
            }
            // The same sentence is sent a second time with the external antenna dimensions and
            // "GP". The internal set always goes first.
            if (AdminMode == true)
            {
                // Install GPS/DGPS Antenna dimensions
                b = new StringBuilder("$CCSSD,");
                // Add call sign
                b.Append(LocalData.CallSign.Substring(0, Math.Min(LocalData.CallSign.Length, 7)));
                b.Append(",");
                // Add ship name
                b.Append(LocalData.ShipName.Substring(0, Math.Min(LocalData.ShipName.Length, 20)));
                b.Append(",");
                // Install antenna data - external DGPS
                if (LocalData.ExternalAntennaFromBow != null) { b.Append(Math.Round(LocalData.ExternalAntennaFromBow.Value).ToString()); }
                b.Append(",");
                if (LocalData.ExternalAntennaFromBack != null) { b.Append(Math.Round(LocalData.ExternalAntennaFromBack.Value).ToString()); }
                b.Append(",");
                if (LocalData.ExternalAntennaFromPortBeam != null) { b.Append(Math.Round(LocalData.ExternalAntennaFromPortBeam.Value).ToString()); }
                b.Append(",");
                if (LocalData.ExternalAntennaFromStarboard != null) { b.Append(Math.Round(LocalData.ExternalAntennaFromStarboard.Value).ToString()); }
                b.Append(",");
                // Offset from meridian (indicates that a ship is NOT known as centered!)
                b.Append("0,");
                // GPS antenna in use ("AI" = Internal antenna, "GP" = External (DGPS) antenna 
                b.Append("GP");
                // Write string as nmea string
                WriteNmea(b.ToString(), true);
            }
        }

        /// <summary>
        /// Write IWW SSD data to transponder
        /// </summary>
        protected override void WriteIWWSSD()
        {
            StringBuilder b = new StringBuilder("$PIWWSSD,");
            // Europan ship classification number
            b.Append(LocalData.ERI);
            b.Append(",");
            // Inland ship type number
            b.Append(LocalData.ShipTypeInland.ToString());
            b.Append(",");
            // Ship inland length
            b.Append(String.Format(new FloatFormatter(), "{0}", LocalData.ShipLength));
            b.Append(",");
            // Ship inland beam
            b.Append(String.Format(new FloatFormatter(), "{0}", LocalData.ShipBeam));
            b.Append(",");
            // Add non inland data, not used, just add zeroes
            b.Append("0,0,0"); 

            // Send data to transponder
            WriteNmea(b.ToString(), true);
        }

        /// <summary>
        /// Write IWW VSD data to transponder
        /// </summary>
        protected override void WriteIWWVSD()
        {
            // Written under the name WriteIWWVSD, but the sentence header is PIWWIVD.
            StringBuilder b = new StringBuilder("$PIWWIVD,");
            // Add reporting rate
            b.Append(((int)LocalData.ReportingRate).ToString());
            b.Append(",");
            // Hazardous cargo indicator
            b.Append(((int)LocalData.HazardousCargo).ToString());
            b.Append(",");
            // Ship loaded indicator
            b.Append(((int)LocalData.Loaded).ToString());
            b.Append(",");
            // Ship draught
            b.Append(String.Format(new FloatFormatter(), "{0}", LocalData.Draught));
            b.Append(",");
            // Ship air draught
            b.Append(String.Format(new FloatFormatter(), "{0}", LocalData.AirDraught));
            b.Append(",");
            // Assiting tugs
            b.Append(LocalData.AssistingTugs.ToString());
            b.Append(",");
            // Persons on board - crew, passangers
            b.Append(LocalData.PersonsOnBoard.Crew.ToString());
            b.Append(",");
            b.Append(LocalData.PersonsOnBoard.Passengers.ToString());
            b.Append(",");
            // Persons on board - staff
            b.Append(LocalData.PersonsOnBoard.Staff.ToString());

            // Send data to transponder
            WriteNmea(b.ToString(), true);
        }

        /// <summary>
        /// Write device specific data to transponder
        /// </summary>
        protected override void WriteTransponderSpecific()
        {
            // No specific data to write
        }

        /// <summary>
        /// Write device admin password to transponder
        /// </summary>
        protected override void WritePassword()
        {
            // No password commands
        }

        /// <summary>
        /// To be run before any AIS data is written to the transponder
        /// </summary>
        protected override void PreWrite()
        {
            // No pre write needed
        }

        /// <summary>
        /// To be run after any AIS data has been written to the transponder
        /// </summary>
        protected override void PostWrite()
        {
            // No post write needed
        }

        /// <summary>
        /// Request polling of data from transponder
        /// </summary>
        public override void PollTransponderData()
        {
            // Sent LRF first to wake up transponder
            WriteNmea("$AIAIQ,LRF", true);
            // Send polling for SSD data
            WriteNmea("$AIAIQ,SSD", true);
            // Send polling for VSD data
            WriteNmea("$AIAIQ,VSD", true);
            // Send polling for IWW SSD data
            WriteNmea("$AIAIQ,IWWSSD", true);
            // Send polling for IWW VSD data
            WriteNmea("$AIAIQ,IWWVSD", true);
            // Send polling for IWW additional data
            WriteNmea("$AIAIQ,IWWIVD", true);
        }
    }
}
