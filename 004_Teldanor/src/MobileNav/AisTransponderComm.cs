using Android.Util;
using Teldanor.AIS;
using Teldanor.AIS.Types;
using Teldanor.Mobile.AIS;
using Teldanor.MobileNav.AIS;
using System;
using System.Globalization;

namespace Teldanor.MobileNav
{
    /// <summary>
    /// Programs the transponder and listens for its sentences over a TCP link to the given host and
    /// port (port 53001 on the device itself).
    /// </summary>
    public class AisTransponderComm
    {
        private AisVoyage aisVoyage;

        public AisVoyage AisVoyage
        {
            get { return aisVoyage; }
            set { aisVoyage = value; }
        }
        public AisTransponderManager AisTransponder;
        public TCIPComm tcpComm;
        private TransponderType transponderType;
        private System.Threading.Thread reader;

        public AisTransponderComm(AisVoyage aisVoyage, string host = "localhost", int port = 53001)
        {
            this.aisVoyage = aisVoyage;
            AisTransponder = new AisTransponderManager();
            transponderType = GetTransponderType(aisVoyage.Transponder);
            // WriteNmea is subscribed before the connection is made. Any sentence written in the
            // meantime is only logged, because SendDataToTransponder drops it while the link is
            // down.
            AisTransponder.WriteNmea += SendDataToTransponder;
            tcpComm = new TCIPComm();
            tcpComm.Port = port;
            tcpComm.Host = host;
            tcpComm.NmeaReceived += tcpComm_NmeaReceived;
            // Connect returns false on failure; then the owner finds tcpComm not connected. The
            // reader runs until the transponder is silent for about 10 seconds.
            if (tcpComm.Connect())
            {
                reader = new System.Threading.Thread(tcpComm.ReceiveData) { IsBackground = true };
                reader.Start();
            }
        }
        /// <summary>
        /// Maps the stored transponder name to its type. An unknown or null name falls back to
        /// acrNauticast, and the match is case-sensitive, so "Saab" would not match "SAAB".
        /// </summary>
        public TransponderType GetTransponderType(string transponderName)
        {
            var transponderType = TransponderType.acrNauticast;
            if (transponderName == "ACRNauticast") transponderType = TransponderType.acrNauticast;
            else if (transponderName == "Alphatron") transponderType = TransponderType.Alphatron;
            else if (transponderName == "Furuno") transponderType = TransponderType.Furuno;
            else if (transponderName == "Kongsberg") transponderType = TransponderType.Kongsberg;
            else if (transponderName == "L3Protec") transponderType = TransponderType.L3Protec;
            else if (transponderName == "SAAB") transponderType = TransponderType.Saab;
            else if (transponderName == "SRT") transponderType = TransponderType.SRT;
            return transponderType;
        }

        public bool PushData()
        {
            
            // Unlike PollForData, an unknown name skips InitTransponder here, so the manager keeps
            // whatever type it had before.
            if (aisVoyage.Transponder == "ACRNauticast")
                AisTransponder.InitTransponder(TransponderType.acrNauticast);
            else if (aisVoyage.Transponder == "Alphatron")
                AisTransponder.InitTransponder(TransponderType.Alphatron);
            else if (aisVoyage.Transponder == "Furuno")
                AisTransponder.InitTransponder(TransponderType.Furuno);
            else if (aisVoyage.Transponder == "Kongsberg")
                AisTransponder.InitTransponder(TransponderType.Kongsberg);
            else if (aisVoyage.Transponder == "L3Protec")
                AisTransponder.InitTransponder(TransponderType.L3Protec);
            else if (aisVoyage.Transponder == "SAAB")
                AisTransponder.InitTransponder(TransponderType.Saab);
            else if (aisVoyage.Transponder == "SRT")
                AisTransponder.InitTransponder(TransponderType.SRT);
            
            // Admin mode is set before the settings are filled in.
            AisTransponder.TransponderAdminMode = true;
            SettingsFromVoyage();

            try
            {
                // Failures are logged and reported only as false, so callers never see the
                // exception.
                AisTransponder.ProgramTransponder(true); // true=Active transponder
                return true;
            }
            catch(Exception ex)
            {
                Log.Info("AisTransponderStringBuilder", ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Fills the transponder settings from the voyage.
        /// </summary>
        private void SettingsFromVoyage()
        {
            AisTransponder.TransponderSettings.AirDraught = aisVoyage.AirDraught;
            AisTransponder.TransponderSettings.BlueSign = aisVoyage.StatusBlueSign;
            AisTransponder.TransponderSettings.CallSign = aisVoyage.CallSign;
            // The MMSI is handed over as its decimal text.
            AisTransponder.TransponderSettings.MMSI = aisVoyage.MMSI.ToString();
            AisTransponder.TransponderSettings.ShipTypeInland = aisVoyage.ShipTypeEri;
            AisTransponder.TransponderSettings.ShipType = aisVoyage.ShipTypeImo;
            AisTransponder.TransponderSettings.ShipName = aisVoyage.ShipName;
            AisTransponder.TransponderSettings.ShipLength = aisVoyage.Length;
            AisTransponder.TransponderSettings.ShipBeam = aisVoyage.Beam;
            AisTransponder.TransponderSettings.PersonsOnBoard.Crew = aisVoyage.Crew;
            AisTransponder.TransponderSettings.PersonsOnBoard.Passengers = aisVoyage.Passengers;
            AisTransponder.TransponderSettings.PersonsOnBoard.Staff = aisVoyage.SupportingPersonnel;
            AisTransponder.TransponderSettings.NavigationStatus = aisVoyage.NavStat;
            AisTransponder.TransponderSettings.HazardousCargo = aisVoyage.HazardousCargo;
            AisTransponder.TransponderSettings.ETA = aisVoyage.ETA;
            // This cast truncates silently if AssistingTugs does not fit in a short.
            AisTransponder.TransponderSettings.AssistingTugs = (short)aisVoyage.AssistingTugs;
            AisTransponder.TransponderSettings.ERI = aisVoyage.ENI; //ERI, ENI
            AisTransponder.TransponderSettings.Destination = aisVoyage.Destination;
            AisTransponder.TransponderSettings.Loaded = aisVoyage.Loaded;
            AisTransponder.TransponderSettings.Draught = aisVoyage.Draught;
            // Inland mode is always on, and the antenna offsets are always written as 0. Whatever
            // the transponder had before is overwritten.
            AisTransponder.TransponderSettings.InlandMode = true;
            AisTransponder.TransponderSettings.ACRSilentMode = false;
            AisTransponder.TransponderSettings.ExternalGPS = false;
            AisTransponder.TransponderSettings.ExternalAntennaFromBack = 0;
            AisTransponder.TransponderSettings.ExternalAntennaFromStarboard = 0;
            AisTransponder.TransponderSettings.InternalAntennaFromBack = 0;
            AisTransponder.TransponderSettings.InternalAntennaFromStarboard = 0;
            Teldanor.AIS.Types.ReportingRate reportingRate;
            AisTransponder.TransponderSettings.ReportingRate = Enum.TryParse(aisVoyage.ReportingRate, out reportingRate) ? reportingRate : Teldanor.AIS.Types.ReportingRate.Normal;
        }

        internal void PollForData()
        {
            // Re-initialises with the mapped type on every poll, so a changed Transponder name
            // takes effect.
            AisTransponder.InitTransponder(GetTransponderType(aisVoyage.Transponder));
            // The replies are read over the voyage's own values, so a field nothing answers stays.
            SettingsFromVoyage();
            AisTransponder.TransponderSettingsRemote = AisTransponder.TransponderSettings;
            AisTransponder.PollTransponderData();
        }

        /// <summary>
        /// Waits until the transponder has fallen silent (the reader ends about 10 seconds after the
        /// last reply), takes its replies over and copies them into the voyage, the reverse of
        /// SettingsFromVoyage.
        /// </summary>
        internal void PullData()
        {
            if (reader != null)
                reader.Join();
            AisTransponder.TransponderSettingsTakeOverRemote();
            var settings = AisTransponder.TransponderSettings;
            aisVoyage.AirDraught = settings.AirDraught;
            aisVoyage.StatusBlueSign = settings.BlueSign;
            aisVoyage.CallSign = settings.CallSign;
            aisVoyage.MMSI = Convert.ToInt32(settings.MMSI);
            aisVoyage.ShipTypeEri = settings.ShipTypeInland;
            aisVoyage.ShipTypeImo = settings.ShipType;
            aisVoyage.ShipName = settings.ShipName;
            aisVoyage.Length = settings.ShipLength;
            aisVoyage.Beam = settings.ShipBeam;
            aisVoyage.Crew = settings.PersonsOnBoard.Crew;
            aisVoyage.Passengers = settings.PersonsOnBoard.Passengers;
            aisVoyage.SupportingPersonnel = settings.PersonsOnBoard.Staff;
            aisVoyage.NavStat = settings.NavigationStatus;
            aisVoyage.HazardousCargo = settings.HazardousCargo;
            // A voyage without an ETA went out as the "not available" ETA, month 0.
            aisVoyage.ETA = settings.ETA.Month == 0 ? null : settings.ETA;
            aisVoyage.AssistingTugs = settings.AssistingTugs;
            aisVoyage.ENI = settings.ERI;
            aisVoyage.Destination = settings.Destination;
            aisVoyage.Loaded = settings.Loaded;
            aisVoyage.Draught = settings.Draught;
            aisVoyage.ReportingRate = settings.ReportingRate.ToString();
        }

        void tcpComm_NmeaReceived(object sender, NmeaReceivedEventArgs args)
        {
            try
            {
                Parse(args.NmeaSentence);
            }
            catch (Exception ex)
            {
                // A reply that cannot be read leaves its fields as they were: Parse hands the
                // remote settings over only once the whole reply is read.
                Log.Info("AisTransponderStringBuilder", ex.Message);
            }
        }

        /// <summary>
        /// Reads a reply's fields into the remote settings, the inverse of what the transponder
        /// library writes for that sentence.
        /// </summary>
        private void Parse(String p)
        {

            // The sentence name: "$PIWWSSD,..." gives "PIWWSSD".
            var line = p.Trim().TrimStart('$', '!').Split(',', '*')[0];
            // f[1] is the first field after the name.
            var f = p.Trim().Split('*')[0].Split(',');
            var remote = new TransponderData();
            remote.FromOther(AisTransponder.TransponderSettingsRemote);

            if (line == "PIWWSSD")
            {
                remote.ERI = f[1];
                remote.ShipTypeInland = Convert.ToInt32(f[2]);
                remote.ShipLength = Convert.ToDouble(f[3], CultureInfo.InvariantCulture);
                remote.ShipBeam = Convert.ToDouble(f[4], CultureInfo.InvariantCulture);
            }
            else if (line == "PIWWVSD")
            {
                // The transponder library writes $PIWWVSD only with empty fields, to clear them:
                // there is nothing to read.
            }           
            else if (line.EndsWith("VSD"))
            {
                remote.ShipType = Convert.ToInt32(f[1]);
                remote.Draught = Convert.ToDouble(f[2], CultureInfo.InvariantCulture);
                // f[3], the persons on board, is the sum of the counts $PIWWIVD carries. Alphatron
                // pads the destination with '@'.
                remote.Destination = f[4].TrimEnd('@');
                remote.ETA = new ETA(Convert.ToInt16(f[6]), Convert.ToInt16(f[7]), Convert.ToInt16(f[5].Substring(0, 2)), Convert.ToInt16(f[5].Substring(2, 2)));
                remote.NavigationStatus = (Teldanor.AIS.Types.NavigationalStatus)Convert.ToByte(f[8]);
            }
            else if (line == "PNAUSCA")
            {
                //Ignore this line.
            }
            else if (line == "PNAUSCD")
            {
                //Ignore this line
            }
            else if (line == "PNAUTSI")
            {
                //Ignore this line.
            }
            else if (line == "PNAUMID")
            {
                //Ignore this line.
            }
            else if (line == "PNAUASD")
            {
                //Ignore this line.
            }
            else if (line.EndsWith("SSD"))
            {
                remote.CallSign = f[1];
                remote.ShipName = f[2];
                // The antenna offsets: f[8] "AI" for the internal antenna, "GP" for the external.
                if (f[8] == "AI")
                {
                    remote.InternalAntennaFromBow = Offset(f[3]);
                    remote.InternalAntennaFromBack = Offset(f[4]);
                    remote.InternalAntennaFromPortBeam = Offset(f[5]);
                    remote.InternalAntennaFromStarboard = Offset(f[6]);
                }
                else
                {
                    remote.ExternalAntennaFromBow = Offset(f[3]);
                    remote.ExternalAntennaFromBack = Offset(f[4]);
                    remote.ExternalAntennaFromPortBeam = Offset(f[5]);
                    remote.ExternalAntennaFromStarboard = Offset(f[6]);
                }
            }
            else if (line == "PNAUDAC")
            {
                //Ignore this line.
            }
            else if (line == "PIWWIVD")
            {
                remote.ReportingRate = (Teldanor.AIS.Types.ReportingRate)Convert.ToInt32(f[1]);
                remote.HazardousCargo = (Teldanor.AIS.Types.HazardousCargo)Convert.ToInt32(f[2]);
                remote.Loaded = (LoadStatus)Convert.ToInt32(f[3]);
                remote.Draught = Convert.ToDouble(f[4], CultureInfo.InvariantCulture);
                remote.AirDraught = Convert.ToDouble(f[5], CultureInfo.InvariantCulture);
                remote.AssistingTugs = Convert.ToInt16(f[6]);
                remote.PersonsOnBoard.Crew = Convert.ToInt32(f[7]);
                remote.PersonsOnBoard.Passengers = Convert.ToInt32(f[8]);
                remote.PersonsOnBoard.Staff = Convert.ToInt32(f[9]);
            }
            else if (line.EndsWith("PSTT"))
            {
            }
            else if (line == "PL3A")
            {
                // L3 writes the MMSI as $PL3A,MMSI,<mmsi>.
                if (f[1] == "MMSI")
                {
                    remote.MMSI = Convert.ToInt32(f[2]).ToString();
                }
            }

            AisTransponder.TransponderSettingsRemote = remote;
        }

        /// <summary>
        /// An antenna offset of an SSD reply; an empty field is no offset.
        /// </summary>
        private static double? Offset(string field)
        {
            return field == "" ? (double?)null : Convert.ToDouble(field, CultureInfo.InvariantCulture);
        }

        private void SendDataToTransponder(String line)
        {
            Log.Info("AisTransponderStringBuilder", line);
            // When there is no connection the line is dropped rather than queued.
            if (tcpComm.IsConnected == true)
            {
                tcpComm.Send(line);
            }
        }
    }
}
