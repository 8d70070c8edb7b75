using System;
using System.Text;
using Teldanor.AIS.Types;

namespace Teldanor.AIS.Transponder
{
	/// <summary>
	///		Implementation of the AIS Transponder API for SRT transponders.
	/// </summary>
	public class AisTransponderSRT : AisTransponder
	{
		public AisTransponderSRT()
		{
            Type = TransponderType.SRTTransponder;
            // Transpondertype dependent parameters
            AdminPassword = "00000000";
		}

		#region Nmea handling
		/*************************************************
		 * Nmea line writing
		 *************************************************/
		 
		protected override void WriteVSD()
		{
			// Builds the voyage-related sentence. Field order must match the sentence layout, so a
			// field can only be added or removed together with its comma.
			StringBuilder data = new StringBuilder("$CCVSD,");
			data.Append(LocalData.ShipType);								// Ship Type
			data.Append(",");
			data.Append(string.Format(new FloatFormatter(), "{0}", LocalData.Draught));		// Max Draught
			data.Append(",");
			data.Append(LocalData.PersonsOnBoard.Total.ToString());			// Persons on Board
			data.Append(",");
			// Destination is upper-cased and cut to at most 20 characters. A 25-character name
			// sends only its first 20, and an empty one leaves the field blank. A null Destination
			// is stored as empty.
			data.Append(LocalData.Destination.ToUpper().Substring(0, Math.Min(LocalData.Destination.Length, 20)));					// Destination
			data.Append(",");
			// Hour and minute are zero-padded to two digits and run straight into the seconds text
			// with no comma between them. For example, 9:05 becomes "090500.00".
			data.Append(LocalData.ETA.Hour.ToString("00"));					// ETA Hour
			data.Append(LocalData.ETA.Minutes.ToString("00"));				// ETA Min
			data.Append("00.00,");											// ETA Sec
			data.Append(LocalData.ETA.Day.ToString());						// ETA Day
			data.Append(",");
			data.Append(LocalData.ETA.Month.ToString());					// ETA Month
			data.Append(",");
			data.Append(((int)LocalData.NavigationStatus).ToString());		// Status
			data.Append(",");
            // The last field is always sent as 0.
            data.Append("0");
			WriteNmea(data.ToString(), true);
		}

		/// <summary>
		/// Sends two SSD sentences, both only in admin mode: the first carries the internal antenna
		/// offsets tagged "AI", the second the external ones tagged "GP". Nothing is written
		/// outside admin mode.
		/// </summary>
		protected override void WriteSSD()
		{
            if (AdminMode)
            {
                StringBuilder data = new StringBuilder("$CCSSD,");
                // Call sign is upper-cased and cut to 7 characters, and ship name to 20. A null
                // value is stored as empty.
                data.Append(LocalData.CallSign.ToUpper().Substring(0, Math.Min(LocalData.CallSign.Length, 7)));                                             // Call Sign
                data.Append(",");
                data.Append(LocalData.ShipName.ToUpper().Substring(0, Math.Min(LocalData.ShipName.Length, 20)));                                             // Ship Name
                data.Append(",");
                // A null offset leaves its field empty while the comma is still written, so the
                // field count stays fixed. Math.Round rounds halves to even, so 2.5 gives "2" and
                // 3.5 gives "4".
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
                data.Append(LocalData.CallSign.ToUpper().Substring(0, Math.Min(LocalData.CallSign.Length, 7)));                                             // Call Sign
                data.Append(",");
                data.Append(LocalData.ShipName.ToUpper().Substring(0, Math.Min(LocalData.ShipName.Length, 20)));                                             // Ship Name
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

		/// <summary>
		/// Builds the $PIWWIVD sentence even though the method is named for VSD. Enum fields are
		/// sent as their integer values.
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
            // Crew, passengers and staff are sent separately here. WriteVSD sends only their
            // total.
            data.Append(LocalData.PersonsOnBoard.Crew.ToString());  // Crew Total
            data.Append(",");
            data.Append(LocalData.PersonsOnBoard.Passengers.ToString());  // Passengers Total
            data.Append(",");
            data.Append(LocalData.PersonsOnBoard.Staff.ToString());        // Staff Total
            WriteNmea(data.ToString(), true);
		}
        
        /// <summary>
        /// ERI is upper-cased with no length limit. Front draught, rear draught and cargo nature
        /// are always sent as 0.
        /// </summary>
        protected override void WriteIWWSSD()
		{
			StringBuilder data = new StringBuilder("$PIWWSSD,");
			data.Append(LocalData.ERI.ToUpper());                                               // ERI ID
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
		
		#endregion
		
		/*************************************************
		 * Transponder Type specific implementations
		 *************************************************/
		protected override void WriteTransponderSpecific()
		{

		}

		/// <summary>
		/// In admin mode the password goes out in two sentence forms, $PIWWSPW and $AISPW. Outside
		/// admin mode nothing is sent.
		/// </summary>
		protected override void WritePassword()
		{
            if (AdminMode)
            {
                WriteNmea("$PIWWSPW,E,1," + AdminPassword + ",9", true);
                WriteNmea("$AISPW,E,1," + AdminPassword + ",9", true);
            }
		}

		/// <summary>
		/// The password sentences are sent before any data sentence, so the write starts with them.
		/// </summary>
		protected override void PreWrite()
		{
			WritePassword();
		}

		protected override void PostWrite()
		{
			
		}

		/// <summary>
		/// Queries the device for each stored sentence type. It only sends the requests; the
		/// replies are not read here.
		/// </summary>
		public override void PollTransponderData()
		{
			WriteNmea("$DUAIQ,PIWWSPR", true);
			WriteNmea("$DUAIQ,SSD", true);
			WriteNmea("$DUAIQ,VSD", true);
			WriteNmea("$DUAIQ,PIWWSSD", true); // Static ship data   
			WriteNmea("$DUAIQ,PIWWVSD", true); // Voyage related ship data 
			WriteNmea("$DUAIQ,PIWWIVD", true); // Inland vessel data 
		}
	}
}
