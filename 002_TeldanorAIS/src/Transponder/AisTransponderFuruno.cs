/*
 * Builds the NMEA sentences that send this transponder its voyage, static, inland-waterway and
 * device-specific settings from LocalData, and the query sentences that ask it to report them
 * back. Each Write method assembles one comma-separated sentence and passes it to WriteNmea with
 * true. Static ship data goes out only in AdminMode, as two sentences: one for the internal
 * antenna and one for the external antenna. FloatFormatter, declared after the transponder class,
 * renders the fractional fields with two decimals and a period separator, whatever culture the
 * process runs under.
 */
using System;
using System.Text;

namespace Teldanor.AIS.Transponder
{
	/// <summary>
	/// AIS-transponder Furuno
	/// </summary>
	public class AisTransponderFuruno : AisTransponder
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public AisTransponderFuruno()
		{
			Type = Types.TransponderType.Furuno;
			AdminPassword = "";
		}

		#region Methods

		/// <summary>
		/// Write Voyage Specific Data
		/// </summary>
		protected override void WriteVSD()
		{
			// Field order after the header is ship type, draught, persons on board, destination,
			// ETA time, ETA day, ETA month, navigation status and a trailing fixed 0.
			StringBuilder strMessage = new StringBuilder("$CCVSD,", 68);

			strMessage.Append(LocalData.ShipType);
			strMessage.Append(",");
			// FloatFormatter ignores the format string and always yields two decimals, so a
			// draught of 3.5 becomes "3.50" and 12 becomes "12.00".
			strMessage.Append(string.Format(new FloatFormatter(), "{0}", LocalData.Draught));
			strMessage.Append(",");
			strMessage.Append(LocalData.PersonsOnBoard.Total.ToString());
			strMessage.Append(",");
			// Destination is cut to its first 20 characters, and a shorter one is sent whole; a
			// null Destination would throw here.
			strMessage.Append(LocalData.Destination.Substring(0, Math.Min(LocalData.Destination.Length, 20)));
			strMessage.Append(",");
			// Hour and minutes are zero-padded and a literal seconds part is added, so 9:05
			// becomes "090500.00"; day and month that follow are not padded.
			strMessage.Append(LocalData.ETA.Hour.ToString("00"));
			strMessage.Append(LocalData.ETA.Minutes.ToString("00"));
			strMessage.Append("00.00,");
			strMessage.Append(LocalData.ETA.Day.ToString());
			strMessage.Append(",");
			strMessage.Append(LocalData.ETA.Month.ToString());
			strMessage.Append(",");
			// The enum is sent as its numeric value, not its name.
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
			// The sentence for the internal antenna ("AI") is written only in AdminMode; otherwise
			// WriteSSD sends nothing at all.
			if (AdminMode)
			{
				strMessage = new StringBuilder("$CCSSD,");
				strMessage.Append(LocalData.CallSign.Substring(0, Math.Min(LocalData.CallSign.Length, 7)));
				strMessage.Append(",");
				strMessage.Append(LocalData.ShipName.Substring(0, Math.Min(LocalData.ShipName.Length, 20)));
				strMessage.Append(",");
				// A null offset leaves its field empty, so a ship with no internal antenna offsets
				// sends ",,,,"; non-null values are rounded to whole numbers with Math.Round's
				// default to-even rule, so 2.5 gives 2.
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

			// Same layout as the block above, but filled from the external antenna offsets and
			// tagged "GP", so in AdminMode two SSD sentences are always written in this order.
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
			StringBuilder strMessage = new StringBuilder("$PIWWSSD,", 68);
			strMessage.Append(LocalData.ERI);
			strMessage.Append(",");
			strMessage.Append(LocalData.ShipTypeInland);
			strMessage.Append(",");
			// Length and beam go through FloatFormatter, so each has two decimals.
			strMessage.Append(string.Format(new FloatFormatter(), "{0}", LocalData.ShipLength));
			strMessage.Append(",");
			strMessage.Append(string.Format(new FloatFormatter(), "{0}", LocalData.ShipBeam));
			strMessage.Append(",");
            // The last three fields are always sent as zeros.
            strMessage.Append("0,0,0");
			WriteNmea(strMessage.ToString(), true);
		}
		/// <summary>
		/// Write IWW Voyage Specific Data
		/// </summary>
		protected override void WriteIWWVSD()
		{
			StringBuilder strMessage = new StringBuilder("$PIWWIVD,", 68);
			// Reporting rate, hazardous cargo and loaded state are sent as their numeric enum
			// values.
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
			string strMessage = @"$PFuruno,IMS,";

			// Inland mode selects 2 and otherwise 1, followed by the blue-sign state as its
			// integer value, e.g. "...,IMS,2,1".
			if (LocalData.InlandMode)
				strMessage += "2,";
			else
				strMessage += "1,";

			strMessage += (int)LocalData.BlueSign;

			WriteNmea(strMessage, true);
		}

		/// <summary>
		/// Write Password with Level
		/// </summary>
		protected override void WritePassword()
		{
		}

		/// <summary>
		/// Transponder Actions Prior to Writing
		/// </summary>
		protected override void PreWrite()
		{
			// WritePassword writes nothing for this transponder, so PreWrite sends no sentence.
			WritePassword();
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
			// Six query sentences are sent back to back, one for each sentence type the
			// transponder is asked to report.
			WriteNmea("$AIAIQ,LRF", true);
			WriteNmea("$AIAIQ,SSD", true);
			WriteNmea("$AIAIQ,VSD", true);
			WriteNmea("$AIAIQ,IWWSSD", true);
			WriteNmea("$AIAIQ,IWWVSD", true);
			WriteNmea("$AIAIQ,IWWIVD", true);
		}
		#endregion Methods
	}

	public class FloatFormatter : IFormatProvider, ICustomFormatter
	{
		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			// The requested format and provider are ignored, and every argument becomes "0.00" in
			// en-US, so the decimal separator is always a period and never a comma that would
			// split an NMEA field.
			return string.Format(enUsCulture, "{0:0.00}", arg);
		}

		public object GetFormat(Type formatType)
		{
			// Any other requested formatter type gets null, which makes string.Format fall back to
			// its default formatting.
			if (formatType != typeof(ICustomFormatter))
				return null;

			return this;
		}

		/// <summary>
		/// The en-US culture is fetched once for each instance and reused for every Format call.
		/// </summary>
		private System.Globalization.CultureInfo enUsCulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
	}
}
