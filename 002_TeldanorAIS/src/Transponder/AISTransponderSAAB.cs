using System;
using System.Text;
using Teldanor.AIS.Types;

namespace Teldanor.AIS.Transponder
{
	/// <summary>
	///		Transponder API implementation of SAAB transponders.
	/// </summary>
	public class AisTransponderSAAB : AisTransponder
	{
		public AisTransponderSAAB()
		{
            Type = TransponderType.SaabTransponder;
            // Transpondertype dependent parameters
            AdminPassword = "";
			
		}

		#region Nmea handling
		/*************************************************
		 * Nmea line writing
		 *************************************************/

		protected override void WriteVSD()
		{
			// Unlike the SRT driver, text fields here are not upper-cased, so they go out in the
			// case they were entered.
			StringBuilder data = new StringBuilder("$CCVSD,", 68);
			data.Append(LocalData.ShipType);													// Ship Type
			data.Append(",");
			data.Append(string.Format(new FloatFormatter(), "{0}", LocalData.Draught));			// Max Draught
			data.Append(",");
			data.Append(LocalData.PersonsOnBoard.Total.ToString());								// Persons on Board
			data.Append(",");
			// Destination is cut to at most 20 characters. An empty value leaves the field blank,
			// and a null one is stored as empty.
			data.Append(LocalData.Destination.Substring(0, Math.Min(LocalData.Destination.Length, 20)));						// Destination
			data.Append(",");
			// Hour and minute are zero-padded and joined to the seconds text, so 14:30 becomes
			// "143000.00".
			data.Append(LocalData.ETA.Hour.ToString("00"));										// ETA Hour
			data.Append(LocalData.ETA.Minutes.ToString("00"));									// ETA Min
			data.Append("00.00,");																// ETA Sec
			data.Append(LocalData.ETA.Day.ToString());											// ETA Day
			data.Append(",");
			data.Append(LocalData.ETA.Month.ToString());										// ETA Month
			data.Append(",");
			data.Append(((int)LocalData.NavigationStatus).ToString());							// Status
			data.Append(",");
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
                // A null offset leaves an empty field but keeps its comma. Math.Round rounds
                // halves to even, so 4.5 gives "4".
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
			StringBuilder data = new StringBuilder("$PIWWSSD,", 68);
			// ERI and inland ship type are appended as they are, with no length limit. The last
			// three fields are always 0.
			data.Append(LocalData.ERI);												// ERI ID
			data.Append(",");
			data.Append(LocalData.ShipTypeInland);									// Ship Type
			data.Append(",");
			data.Append(string.Format(new FloatFormatter(), "{0}", LocalData.ShipLength));                  // Ship Length
			data.Append(",");
			data.Append(string.Format(new FloatFormatter(), "{0}", LocalData.ShipBeam));                    // Ship Beam
			data.Append(",");
            data.Append("0,0,0");																// Front Draught, Rear Draught, Nature Of Cargo
			WriteNmea(data.ToString(), true);
		}

		/// <summary>
		/// Writes $PIWWIVD. Enum fields are sent as their integer values.
		/// </summary>
		protected override void WriteIWWVSD()
		{
			StringBuilder data = new StringBuilder("$PIWWIVD,", 68);
			data.Append(((int)LocalData.ReportingRate).ToString());     // Reporting Rate
			data.Append(",");
			data.Append(((int)LocalData.HazardousCargo).ToString());    // Hazardous cargo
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
			
		}

		/// <summary>
		/// This driver sends no password and does nothing before or after a write.
		/// </summary>
		protected override void WritePassword()
        { }

		protected override void PreWrite()
        { }

		protected override void PostWrite()
        { }

		public override void PollTransponderData()
		{
			// Both $PSTT,101 setup sentences are sent before the queries so that the replies that
			// follow are limited to the ones wanted.
			WriteNmea("$PSTT,101,143", true);	// Set the transponder to talk to us even when the display is at the ships name
			WriteNmea("$PSTT,101,146", true);   // only output the relevant sentences

			WriteNmea("$AIAIQ,LRF", true);		// Lat / Lon
			WriteNmea("$AIAIQ,SSD", true);		// Static ship data
			WriteNmea("$AIAIQ,VSD", true);		// Voyage related ship data

			// Inland data is queried with the $PIWWAIQ form, not $AIAIQ.
			WriteNmea("$PIWWAIQ,SSD", true); // Inland static ship data  
			WriteNmea("$PIWWAIQ,VSD", true); // Inland voyage related ship data  
			WriteNmea("$PIWWAIQ,IVD", true); // Inland vessel data

			// $PSTT,101 with no argument is sent after all queries.
			WriteNmea("$PSTT,101", true); // Time Out
			// Clear Fields
			WriteNmea("$PIWWVSD,,,,,,,,", true);
			// Empty inland sentences are sent after polling, with every field left blank.
			WriteNmea("$PIWWSSD,,,,,,,", true);
		}
	}
}
