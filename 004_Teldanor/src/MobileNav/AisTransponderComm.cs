using Android.Util;
using Teldanor.AIS;
using Teldanor.AIS.Types;
using Teldanor.Mobile.AIS;
using Teldanor.MobileNav.AIS;
using System;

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

        public AisTransponderComm(AisVoyage aisVoyage, string host = "localhost", int port = 53001)
        {
            this.aisVoyage = aisVoyage;
            AisTransponder = new AisTransponderManager();
            transponderType = SetTransponderType(aisVoyage.Transponder);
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
                new System.Threading.Thread(tcpComm.ReceiveData) { IsBackground = true }.Start();
        }
        /// <summary>
        /// Maps the stored transponder name to its type. An unknown or null name falls back to
        /// acrNauticast, and the match is case-sensitive, so "Saab" would not match "SAAB".
        /// </summary>
        public TransponderType SetTransponderType(string transponderName)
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

        internal void PollForData()
        {
            // Re-initialises with the mapped type on every poll, so a changed Transponder name
            // takes effect.
            AisTransponder.InitTransponder(SetTransponderType(aisVoyage.Transponder));
            AisTransponder.PollTransponderData();
        }

        void tcpComm_NmeaReceived(object sender, NmeaReceivedEventArgs args)
        {
            Parse(args.NmeaSentence);
        }

        private void Parse(String p)
        {

            // The sentence name: "$PIWWSSD,..." gives "PIWWSSD".
            var line = p.Trim().TrimStart('$', '!').Split(',', '*')[0];

            if (line == "PIWWSSD")
            {
            }
            else if (line == "PIWWVSD")
            {
            }           
            else if (line.EndsWith("VSD"))
            {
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
            }
            else if (line == "PNAUDAC")
            {
                //Ignore this line.
            }
            else if (line == "PIWWIVD")
            {
            }
            else if (line.EndsWith("PSTT"))
            {
            }
            else if (line == "PL3A")
            {
            }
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
