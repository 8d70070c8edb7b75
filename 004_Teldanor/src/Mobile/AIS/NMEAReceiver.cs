/*
 * Turns NMEA text from a TCP link into AIS target records. For each sentence that TCIPComm raises,
 * the handler filters by sentence id, lets AISParser decode it, and copies the fields through Fill
 * into an AIS_NMEA. Other ships are keyed by MMSI, and the own ship is held in a single record.
 * Link status changes and read errors go out as NmeaReceivedStatus and NmeaReceivedError. The
 * owner calls Connect, then the blocking StartReading, then Disconnect, and calls Quit from
 * another thread to end a read early.
 */
using System;
using System.Collections.Generic;
using AisTransponderModule;
using ChartDll.Mobile;
using Teldanor.Tools.NMEA;
 

namespace Teldanor.Mobile.AIS
{
    /// <summary>
    /// Carries one raw sentence from TCIPComm.
    /// </summary>
    public class NmeaReceivedEventArgs : EventArgs
    {
        public string NmeaSentence;
    }
    /// <summary>
    /// Holds the decoded AIS message type as text.
    /// </summary>
    public class NmeaMessIdReceivedEventArgs : EventArgs
    {
        public string MessageId;
    }
    public class NmeaReceivedErrorEventArgs : EventArgs
    {
        public string Message;
    }
    public class NmeaReceivedStatusEventArgs : EventArgs
    {
        public TCIPCommStatus Status;
    }

    /// <summary>
    /// Reads AIS sentences over a TCIPComm link, parses the VDM (other ships) and VDO (own ship)
    /// sentences that AllowVDM and AllowVDO let through, and keeps one AIS_NMEA row per MMSI: in
    /// AisDataItems and, with StoreInDB, in Db. The own ship is kept in Vdo only. SOG is kept in
    /// km/h, with 102.3 as not available.
    /// </summary>
    public class NMEAReceiver
    {
        public event NmeaVDMReceivedHandler NmeaVDMReceived;
        public event NmeaVDOReceivedHandler NmeaVDOReceived;
        public event NmeaReceivedStatusHandler NmeaReceivedStatus;
        public event NmeaReceivedErrorhandler NmeaReceivedError;

        public bool AllowVDO { get; set; }
        public bool AllowVDM { get; set; }
        public int Range { get; set; }
        public AisDB Db { get; set; }
        public bool StoreInDB { get; set; }
        public TCIPComm TCIPConnection { get; private set; }
        /// <summary>
        /// AisService hands this out to readers; Store changes it only while holding a lock on the
        /// list.
        /// </summary>
        public List<AIS_NMEA> AisDataItems { get; private set; }
        /// <summary>
        /// Null until the first VDO sentence is parsed; later VDO sentences update this same
        /// object.
        /// </summary>
        public AIS_NMEA Vdo { get; private set; }

        /// <summary>
        /// One knot is 1.852 km/h.
        /// </summary>
        private const double KnotsToKmh = 1.852;
        /// <summary>
        /// One parser serves every sentence, so the parts of a multi-part message are joined across
        /// calls.
        /// </summary>
        private AISParser parser = new AISParser();

        public NMEAReceiver()
        {
            AisDataItems = new List<AIS_NMEA>();
            TCIPConnection = new TCIPComm();
            TCIPConnection.NmeaReceived += TCIPConnection_NmeaReceived;
            // Every status change of the link goes straight on to NmeaReceivedStatus.
            TCIPConnection.TCIPStatusChanged += (sender, args) => RaiseStatus(args.Status);
            TCIPConnection.TCIPCommError += TCIPConnection_TCIPCommError;
        }

        public bool Connect(string host, int port)
        {
            TCIPConnection.Host = host;
            TCIPConnection.Port = port;
            // Returns TCIPComm's result; on false the service's reader loop waits a second and
            // tries again.
            return TCIPConnection.Connect();
        }

        /// <summary>
        /// Blocks until the link ends, Quit is called or no data came for about 10 seconds.
        /// </summary>
        public void StartReading()
        {
            TCIPConnection.ReceiveData();
        }

        public void Disconnect()
        {
            TCIPConnection.DisConnect();
        }

        public void Quit()
        {
            TCIPConnection.Quit();
        }

        /// <summary>
        /// A read error on a socket that is no longer connected means the link is lost.
        /// </summary>
        private void TCIPConnection_TCIPCommError(object sender, TCIPCommErrorEventArgs args)
        {
            if (NmeaReceivedError != null)
                NmeaReceivedError(this, new NmeaReceivedErrorEventArgs { Message = args.Message });
            if (!TCIPConnection.IsConnected)
            {
                // Status is set before the event is raised because the service's handler reads
                // TCIPConnection.Status, not the event argument.
                TCIPConnection.Status = TCIPCommStatus.cmNoConnection;
                RaiseStatus(TCIPCommStatus.cmNoConnection);
            }
        }

        private void RaiseStatus(TCIPCommStatus status)
        {
            if (NmeaReceivedStatus != null)
                NmeaReceivedStatus(this, new NmeaReceivedStatusEventArgs { Status = status });
        }

        private void TCIPConnection_NmeaReceived(object sender, NmeaReceivedEventArgs args)
        {
            string line = args.NmeaSentence.Trim();
            // For "!AIVDM,1,1,,A,..." the characters at positions 3 to 5 give "VDM"; a line of six
            // characters or fewer gets an empty id and is dropped.
            string id = line.Length > 6 ? line.Substring(3, 3) : "";
            bool vdo = id == "VDO";
            // Only VDO with AllowVDO, or VDM with AllowVDM, passes; both flags are false until
            // set.
            if (!(vdo && AllowVDO) && !(id == "VDM" && AllowVDM))
                return;
            try
            {
                AisVDMMessage vdm = vdo ? parser.ReadVDO(line, true) : parser.ReadVDM(line, true);
                // Null while a multi-part message is incomplete, or for a bad checksum.
                if (vdm == null)
                    return;
                AisMessage message = vdm.Message;
                var idArgs = new NmeaMessIdReceivedEventArgs { MessageId = message.MessageType.ToString() };
                if (vdo)
                {
                    // Reusing the earlier record keeps fields that this message type does not
                    // carry, such as a name from an earlier report.
                    var own = Vdo ?? new AIS_NMEA();
                    Fill(own, message);
                    Vdo = own;
                    if (NmeaVDOReceived != null)
                        NmeaVDOReceived(this, idArgs);
                }
                else
                {
                    Store(message);
                    if (NmeaVDMReceived != null)
                        NmeaVDMReceived(this, idArgs);
                }
            }
            catch (Exception ex)
            {
                // A parse or database failure is reported through this event and the sentence is
                // skipped, instead of the exception being thrown back into TCIPComm.
                if (NmeaReceivedError != null)
                    NmeaReceivedError(this, new NmeaReceivedErrorEventArgs { Message = ex.Message });
            }
        }

        /// <summary>
        /// Updates the target with this MMSI, or adds it, in the list and the database.
        /// </summary>
        private void Store(AisMessage message)
        {
            string userId = message.UserId.ToString();
            AIS_NMEA target;
            // The lock covers find, add and fill, so two sentences for one MMSI cannot add two
            // records; the database write happens outside it.
            lock (AisDataItems)
            {
                target = AisDataItems.Find(t => t.UserId == userId);
                if (target == null)
                {
                    // When a target is first seen in this run, its stored row is loaded, so the Id
                    // is kept and the row is updated rather than inserted again.
                    target = (StoreInDB ? Db.FindTarget(message.UserId) : null) ?? new AIS_NMEA();
                    AisDataItems.Add(target);
                }
                Fill(target, message);
            }
            if (StoreInDB)
            {
                // A record with Id 0 has no database row yet.
                if (target.Id == 0)
                    Db.AddTarget(target);
                else
                    Db.UpdateTarget(target);
            }
        }

        private static void Fill(AIS_NMEA target, AisMessage message)
        {
            // LastSeen is UTC for the age check in AisDB.GetObjects; Update is local clock time
            // for display.
            target.UserId = message.UserId.ToString();
            target.LastSeen = DateTime.UtcNow;
            target.Update = DateTime.Now.ToString("HH:mm:ss");

            // The type checks are separate ifs, not else-ifs, so a message that matches several of
            // these types fills each group.
            var position = message as ALatLonMessage;
            if (position != null)
            {
                target.Latitude = position.Latitude;
                target.Longitude = position.Longitude;
            }
            var course = message as ACourseSpeedMessage;
            if (course != null)
            {
                target.Cog = course.Cog;
                // A speed of 10 knots is stored as 18.52; the not-available code is stored as
                // 102.3.
                target.Sog = course.AisSog == (ushort)AisSOGlimits.SOGNotAvailable ? 102.3 : course.Sog * KnotsToKmh;
            }
            var heading = message as AAISShipPositionMessage;
            if (heading != null)
            {
                target.TrueHeading = heading.TrueHeading;
                target.TimeStamp = heading.TimeStamp;
            }
            var classA = message as AisMessage_1_2_3;
            if (classA != null)
            {
                target.Rot = classA.Rot;
                target.NavigationalStatus = (byte)classA.NavigationalStatus;
                target.BlueSign = (byte)classA.BlueSign;
            }
            var classB = message as AisMessage_19;
            if (classB != null)
            {
                target.Name = classB.Name;
                target.TypeOfShipImo = classB.TypeOfShip;
                SetDimensions(target, classB.PosrefA, classB.PosrefB, classB.PosrefC, classB.PosrefD);
            }
            // An ETA of month 3, day 7, 9:05 is stored as "03/07 09:05".
            var voyage = message as AisMessage_5;
            if (voyage != null)
            {
                target.Name = voyage.Name;
                target.CallSign = voyage.CallSign;
                target.Destination = voyage.Destination;
                target.IMO = voyage.IMO.ToString();
                target.TypeOfShipImo = voyage.TypeOfShip;
                target.Depth = voyage.Draught;
                SetDimensions(target, voyage.PosrefA, voyage.PosrefB, voyage.PosrefC, voyage.PosrefD);
                // Month 0, day 0, hour 24 and minute 60 mean not available.
                if (voyage.EtaMonth >= 1 && voyage.EtaMonth <= 12 && voyage.EtaDay >= 1 && voyage.EtaHour < 24 && voyage.EtaMinute < 60)
                    target.Eta = string.Format("{0:00}/{1:00} {2:00}:{3:00}", voyage.EtaMonth, voyage.EtaDay, voyage.EtaHour, voyage.EtaMinute);
            }
            var staticB = message as AisMessage_24;
            if (staticB != null)
            {
                // Part 0 carries only the name; the other part carries call sign, ship type and
                // dimensions.
                if (staticB.PartNumber == 0)
                {
                    target.Name = staticB.Name;
                }
                else
                {
                    target.CallSign = staticB.CallSign;
                    target.TypeOfShipImo = staticB.TypeOfShip;
                    SetDimensions(target, staticB.PosrefA, staticB.PosrefB, staticB.PosrefC, staticB.PosrefD);
                }
            }
            var binary = message as AisMessage_8;
            if (binary != null)
            {
                // Inland static data overwrites Depth, Lenght and Width set by other messages; a
                // length of 85.6 m is stored as 86.
                var inland = binary.Data as AisFunctionMessage_200_10;
                if (inland != null)
                {
                    target.TypeOfShipInland = inland.TypeOfShipInland;
                    target.DangerousCargo = (byte)inland.HazardousCargo;
                    target.Loaded = (byte)inland.Loaded;
                    target.Depth = inland.Draught;
                    target.Lenght = (int)Math.Round(inland.Length);
                    target.Width = (int)Math.Round(inland.Beam);
                }
                var persons = binary.Data as AisFunctionMessage_200_55;
                if (persons != null)
                {
                    target.CrewMembersOnBoard = persons.CrewMembers;
                    target.PassengersOnBoard = persons.Passengers;
                    target.ShipBoardPersonnelOnBoard = persons.ShipBoardPersonnel;
                    // Persons is the sum of the three counts: 2 crew, 10 passengers and 1
                    // shipboard staff give 13.
                    target.Persons = persons.CrewMembers + persons.Passengers + persons.ShipBoardPersonnel;
                }
            }
        }

        /// <summary>
        /// Distances from the reference point to bow, stern, port and starboard, in m.
        /// </summary>
        private static void SetDimensions(AIS_NMEA target, int a, int b, int c, int d)
        {
            target.PosrefA = a;
            target.PosrefB = b;
            target.PosrefC = c;
            target.PosrefD = d;
            // With A 50, B 20, C 5 and D 7 the length is 70 and the width is 12.
            target.Lenght = a + b;
            target.Width = c + d;
        }
    }
}
