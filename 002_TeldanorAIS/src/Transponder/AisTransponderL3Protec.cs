/*
 * Builds the NMEA sentences that configure this transponder from LocalData: voyage and static
 * data, the inland-waterway static and voyage sentences, and a proprietary MMSI sentence.
 * Admin-level changes are preceded by WritePassword, which sends the stored AdminPassword only
 * while AdminMode is set. Static ship data and the MMSI sentence are written only in AdminMode.
 * PollTransponderData asks the transponder to report its voyage, static and inland data. Two
 * decimals for the inland length, beam and draughts come from FloatFormatter, which is declared
 * beside the other transponder class.
 */
using System;
using System.Text;

namespace Teldanor.AIS.Transponder
{
	/// <summary>
	/// AIS transponder L3-Protec
	/// </summary>
	public class AisTransponderL3Protec : AisTransponder
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public AisTransponderL3Protec()
		{
			Type = Types.TransponderType.L3Protec;
			// This value is sent in plain text inside the password sentence built by
			// WritePassword.
			AdminPassword = "ADMIN_PASSWORD";
		}

		#region Methods

		/// <summary>
		/// Write Voyage Specific Data
		/// </summary>
		protected override void WriteVSD()
		{
			StringBuilder strMessage = new StringBuilder("$CCVSD,", 68);
			
			strMessage.Append(LocalData.ShipType);
			strMessage.Append(",");
			// Unlike the inland sentences, draught here uses the invariant culture with one
			// decimal, so 3.46 becomes "3.5" and 12 becomes "12.0".
			strMessage.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0}", LocalData.Draught));
			strMessage.Append(",");
			strMessage.Append(LocalData.PersonsOnBoard.Total.ToString());
			strMessage.Append(",");
			strMessage.Append(LocalData.Destination.Substring(0, Math.Min(LocalData.Destination.Length, 20)));
			strMessage.Append(",");
			strMessage.Append(LocalData.ETA.Hour.ToString("00"));
			strMessage.Append(LocalData.ETA.Minutes.ToString("00"));
			strMessage.Append("00.00,");
			strMessage.Append(LocalData.ETA.Day.ToString());
			strMessage.Append(",");
			strMessage.Append(LocalData.ETA.Month.ToString());
			strMessage.Append(",");
			strMessage.Append(((int)LocalData.NavigationStatus).ToString());
			strMessage.Append(",");
			strMessage.Append("0");

			WriteNmea(strMessage.ToString(), true);
		}

		/// <summary>
		/// Write Static Ship Data
		/// </summary>
		protected override void WriteSSD()
		{
			StringBuilder strMessage;
			// As with the other transponder, two SSD sentences go out in AdminMode, internal
			// antenna ("AI") first and external ("GP") second, and none otherwise.
			if (AdminMode)
			{
				strMessage = new StringBuilder("$CCSSD,");
				strMessage.Append(LocalData.CallSign.Substring(0, Math.Min(LocalData.CallSign.Length, 7)));
				strMessage.Append(",");
				strMessage.Append(LocalData.ShipName.Substring(0, Math.Min(LocalData.ShipName.Length, 20)));
				strMessage.Append(",");
				// A null offset leaves an empty field; values are rounded to whole numbers with
				// to-even rounding, so 2.5 gives 2.
				if (LocalData.InternalAntennaFromBow != null)
					strMessage.Append(Math.Round((double)LocalData.InternalAntennaFromBow).ToString());

				strMessage.Append(",");
				if (LocalData.InternalAntennaFromBack != null)
					strMessage.Append(Math.Round((double)LocalData.InternalAntennaFromBack).ToString());

				strMessage.Append(",");
				if (LocalData.InternalAntennaFromPortBeam != null)
					strMessage.Append(Math.Round((double)LocalData.InternalAntennaFromPortBeam).ToString());

				strMessage.Append(",");
				if (LocalData.InternalAntennaFromStarboard != null)
					strMessage.Append(Math.Round((double)LocalData.InternalAntennaFromStarboard).ToString());
				
				strMessage.Append(",");
				strMessage.Append("0,");
				strMessage.Append("AI"); //Internal
				WriteNmea(strMessage.ToString(), true);
			}

			if (AdminMode)
			{
				strMessage = new StringBuilder("$CCSSD,");
				strMessage.Append(LocalData.CallSign.Substring(0, Math.Min(LocalData.CallSign.Length, 7)));
				strMessage.Append(",");
				strMessage.Append(LocalData.ShipName.Substring(0, Math.Min(LocalData.ShipName.Length, 20)));
				strMessage.Append(",");
				if (LocalData.ExternalAntennaFromBow != null)
					strMessage.Append(Math.Round((double)LocalData.ExternalAntennaFromBow).ToString());

				strMessage.Append(",");
				if (LocalData.ExternalAntennaFromBack != null)
					strMessage.Append(Math.Round((double)LocalData.ExternalAntennaFromBack).ToString());

				strMessage.Append(",");
				if (LocalData.ExternalAntennaFromPortBeam != null)
					strMessage.Append(Math.Round((double)LocalData.ExternalAntennaFromPortBeam).ToString());

				strMessage.Append(",");
				if (LocalData.ExternalAntennaFromStarboard != null)
					strMessage.Append(Math.Round((double)LocalData.ExternalAntennaFromStarboard).ToString());

				strMessage.Append(",");
				strMessage.Append("0,");
				strMessage.Append("GP"); //External
				WriteNmea(strMessage.ToString(), true);
			}
		}

		/// <summary>
		/// Write IWW Static Specific Data
		/// </summary>
		protected override void WriteIWWSSD()
		{
			// The inland ship type is sent through ToString, and length and beam go through
			// FloatFormatter with two decimals.
			StringBuilder strMessage = new StringBuilder("$PIWWSSD,");
			strMessage.Append(LocalData.ERI);
			strMessage.Append(",");
			strMessage.Append(LocalData.ShipTypeInland.ToString());
			strMessage.Append(",");
			strMessage.Append(string.Format(new FloatFormatter(), "{0}", LocalData.ShipLength));
			strMessage.Append(",");
			strMessage.Append(string.Format(new FloatFormatter(), "{0}", LocalData.ShipBeam));
			strMessage.Append(",");
            strMessage.Append("0,0,0");
			// The password sentence is written just before the static inland sentence, so in
			// AdminMode it always comes first on the line; outside AdminMode only the static
			// sentence is sent.
			WritePassword();
			WriteNmea(strMessage.ToString(), true);
		}

		/// <summary>
		/// Write IWW Voyage Specific Data
		/// </summary>
		protected override void WriteIWWVSD()
		{
			StringBuilder strMessage = new StringBuilder("$PIWWIVD,");
			strMessage.Append(((int)LocalData.ReportingRate).ToString());
			strMessage.Append(",");
			strMessage.Append(((int)LocalData.HazardousCargo).ToString());
			strMessage.Append(",");
			strMessage.Append(((int)LocalData.Loaded).ToString());
			strMessage.Append(",");
			strMessage.Append(string.Format(new FloatFormatter(), "{0}", LocalData.Draught));
			strMessage.Append(",");
			strMessage.Append(string.Format(new FloatFormatter(), "{0}", LocalData.AirDraught));
			strMessage.Append(",");
			strMessage.Append(LocalData.AssistingTugs.ToString());
			strMessage.Append(",");
			strMessage.Append(LocalData.PersonsOnBoard.Crew.ToString());
			strMessage.Append(",");
			strMessage.Append(LocalData.PersonsOnBoard.Passengers.ToString());
			strMessage.Append(",");
			strMessage.Append(LocalData.PersonsOnBoard.Staff.ToString());
			WriteNmea(strMessage.ToString(), true);
		}

		/// <summary>
		/// Write Transponder Specific Data
		/// </summary>
		protected override void WriteTransponderSpecific()
		{
			// Outside AdminMode this method writes nothing.
			if (AdminMode)
			{
				WritePassword();
				// The MMSI is appended through string concatenation, so it appears exactly as
				// LocalData.MMSI renders as text.
				WriteNmea("$PL3A,MMSI," + LocalData.MMSI, true);
			}
		}

		/// <summary>
		/// Write Password with Level
		/// </summary>
		protected override void WritePassword()
		{
			// The sentence carries the stored AdminPassword between fixed fields, e.g.
			// "$PIWWSPW,E,1,<password>,1".
			if (AdminMode)
			{
				WriteNmea("$PIWWSPW,E,1," + AdminPassword + ",1", true);
			}
		}

		/// <summary>
		/// Transponder Actions Prior to Writing
		/// </summary>
		protected override void PreWrite()
		{
		}

		/// <summary>
		/// Transponder Actions After Writing
		/// </summary>
		protected override void PostWrite()
		{
		}

		/// <summary>
		/// Poll Transponder Data
		/// </summary>
		public override void PollTransponderData()
		{
			// Voyage and static data are requested with standard queries, while the three inland
			// sentences are requested through the proprietary PL3A query.
			WriteNmea("$MKAIQ,VSD", true);
			WriteNmea("$MKAIQ,SSD", true);
			WriteNmea("$PL3A,QRY,IWWIVD", true);
			WriteNmea("$PL3A,QRY,IWWSSD", true);
			WriteNmea("$PL3A,QRY,IWWOP", true);
		}
		#endregion Methods
	}
}
