using System;
using System.Text;
using Teldanor.AIS.Types;

namespace Teldanor.AIS.Transponder
{
	/// <summary>
	///		Transponder API implementation of ACR Nauticast transponders.
	/// </summary>
	public class AisTransponderACRNauticast : AisTransponder
	{
		public AisTransponderACRNauticast()
		{
            Type = TransponderType.NauticastTransponder;
            // Transpondertype dependent parameters
            AdminPassword = "NAUTIC";
		}

		#region Nmea handling
		/*************************************************
		 * Nmea line writing
		 *************************************************/
		
		protected override void WriteVSD()
		{
			// Text fields are not upper-cased in this driver. Field order follows the VSD layout.
			StringBuilder data = new StringBuilder("$CCVSD,", 68);
			data.Append(LocalData.ShipType);													// Ship Type
			data.Append(",");
			data.Append(string.Format(new FloatFormatter(), "{0}", LocalData.Draught));			// Max Draught
			data.Append(",");
			data.Append(LocalData.PersonsOnBoard.Total.ToString());								// Persons on Board
			data.Append(",");
			// Destination is cut to 20 characters, so a 30-character value sends its first 20. A
			// null value is stored as empty.
			data.Append(LocalData.Destination.Substring(0, Math.Min(LocalData.Destination.Length, 20)));						// Destination
			data.Append(",");
			// Zero-padded hour and minute join the seconds text, so 7:45 becomes "074500.00".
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
                // Call sign is cut to 7 characters and ship name to 20, with the case unchanged.
                data.Append(LocalData.CallSign.Substring(0, Math.Min(LocalData.CallSign.Length, 7)));                                             // Call Sign
                data.Append(",");
                data.Append(LocalData.ShipName.Substring(0, Math.Min(LocalData.ShipName.Length, 20)));                                             // Ship Name
                data.Append(",");
                // A null offset gives an empty field while the comma stays. Rounding is
                // half-to-even, so 0.5 gives "0".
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
		
		/// <summary>
		/// Only the $PIWWSPW form is sent, and only in admin mode. Its last field here is "60.0",
		/// where the SRT driver sends "9".
		/// </summary>
		protected override void WritePassword()
		{
            if (AdminMode)
            {
                WriteNmea("$PIWWSPW,E,1," + AdminPassword + ",60.0", true);
            }
		}

		protected override void WriteIWWSSD()
		{
			StringBuilder data = new StringBuilder("$PIWWSSD,", 68);
			// ERI and inland type are sent unchanged. Front draught, rear draught and cargo nature
			// are always 0.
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
		/// Writes $PIWWIVD. Crew, passengers and staff are sent as separate fields.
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
			// Silent mode chooses between "SIL" and "ACT". One of the two is sent on every write,
			// whether or not admin mode is on.
			if (LocalData.ACRSilentMode)
			{
				WriteNmea("$PNAUSTO,1,1,SIL", true);
			}
			else
			{
				WriteNmea("$PNAUSTO,1,1,ACT", true);
			}
            // MMSI is written only in admin mode.
            if (AdminMode)
            {
                WriteNmea("$PNAUMID," + LocalData.MMSI, true);
            }
		}

		/// <summary>
		/// The password goes first so that the admin sentences that follow can be accepted.
		/// </summary>
		protected override void PreWrite()
		{
			WritePassword();
		}

		protected override void PostWrite()
			{
				
			}

		/// <summary>
		/// Requests the stored sentences, then sends empty inland, DAC and scrambling-key sentences
		/// to clear those fields.
		/// </summary>
		public override void PollTransponderData()
		{
			WriteNmea("$PNAURCS,TSI", true);
			WriteNmea("$PNAURCS,VSD", true);
			WriteNmea("$PNAURCS,SSD", true);
			WriteNmea("$PNAURCS,ASD", true);	// Base Station Data
			WriteNmea("$PNAURCS,MID", true);
			WriteNmea("$PIWWSSD,,,,,,,", true); // Clear Fields
			WriteNmea("$PIWWIVD,,,,,,,,", true);
			WriteNmea("$PIWWVSD,,,,,,,,", true);
			WriteNmea("$PNAUDAC,,,", true);
			// Clears scrambling key slots 1 and 2.
			WriteNmea("$PNAUSCR,1,,,", true);	// Clear Scrambling keys
			WriteNmea("$PNAUSCR,2,,,", true);
		}
	}
}
