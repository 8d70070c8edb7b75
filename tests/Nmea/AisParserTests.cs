/*
 * Feeds NMEA AIVDM and AIVDO sentences to AISParser and checks the typed message each gives and
 * its decoded fields. Vdm passes every sentence of a message to one parser in order and casts the
 * message of the last result. Multi-part messages therefore rely on the parser keeping earlier
 * parts between calls. The tests cover single and multi-part messages, lost parts, own-ship VDO,
 * bad checksums, malformed or mis-tagged sentences and many message families, including binary
 * messages 8 and 26.
 */
using System.Linq;
using Teldanor.Tools.NMEA;
using Xunit;

namespace Teldanor.Tests.Nmea
{
    public class AisParserTests
    {
        /// <summary>
        /// A complete single-part sentence: count 1, number 1, empty sequence id, channel A and 0
        /// fill bits before the checksum.
        /// </summary>
        const string SampleA = "!AIVDM,1,1,,A,13`l7@03isPDPHPMdmh9Uoe:00S8,0*01";

        // Message 5 in three parts (sequence 5)
        static readonly string[] Type5 =
        {
            "!AIVDM,3,1,5,A,53`l7@02;=`10C7;?@0pu8@h,0*1C",
            "!AIVDM,3,2,5,A,T<Q@00000000001?7PI545Hf,0*51",
            "!AIVDM,3,3,5,A,N6DSm51DQ0C@00000000000,2*01",
        };

        /// <summary>
        /// vdm holds only the last parser result. If that is null, because input was incomplete or
        /// rejected, reading Message throws and the test fails. IsType demands exactly T, not a
        /// subclass.
        /// </summary>
        static T Vdm<T>(AISParser parser, params string[] sentences) where T : AisMessage
        {
            AisVDMMessage vdm = null;
            foreach (string s in sentences)
                vdm = parser.ParseVDM(s);
            return Assert.IsType<T>(vdm.Message);
        }

        [Fact]
        public void SingleSentenceVdmGivesTypedMessage()
        {
            var m = Vdm<AisMessage_1_2_3>(new AISParser(), SampleA);
            Assert.Equal(1, m.MessageType);
            Assert.Equal(244123456u, m.UserId);
            Assert.Equal(AisNavigationalStatus.UnderWayUsingEngine, m.NavigationalStatus);
            // Rot 10.04 agrees with the AIS rate-of-turn formula applied to raw 15: (15 / 4.733)²
            // ≈ 10.04.
            Assert.Equal(15, m.AISRot);
            Assert.Equal(10.04, m.Rot, 2);
            Assert.Equal(12.3, m.Sog, 4);
            Assert.Equal(AisPositionAccuracy.high, m.PositionAccuracy);
            // Raw positions are in 1/10000 minute, so each is divided by 600000: 2687760 / 600000
            // = 4.4796 and 31143360 / 600000 = 51.9056.
            Assert.Equal(2687760, m.AisLongitude);
            Assert.Equal(31143360, m.AisLatitude);
            Assert.Equal(4.4796, m.Longitude, 4);
            Assert.Equal(51.9056, m.Latitude, 4);
            Assert.Equal(245.5, m.Cog, 4);
            Assert.Equal(246, m.TrueHeading);
            Assert.Equal(37, m.TimeStamp);
            Assert.Equal(AisBlueSign.NotAvailable, m.BlueSign);
            Assert.Equal(AisRAIMFlag.NotInUse, m.RaimFlag);
            Assert.Equal(2248, m.CommunicationState);
        }

        [Fact]
        public void MultiPartMessageIsJoinedOnlyWhenNoPartIsLost()
        {
            var parser = new AISParser();
            // Part 1 of 2 gives null, because the parser holds it until part 2 with sequence id 3
            // arrives.
            Assert.Null(parser.ParseVDM("!AIVDM,2,1,3,B,C39Lg000I8;KPp7b<v07d6nPLNT8HB,0*76"));
            // The second call returns the joined message 19.
            var m = Assert.IsType<AisMessage_19>(parser.ParseVDM("!AIVDM,2,2,3,B,6@`00000000000BP`2QQ20,0*72").Message);
            Assert.Equal(211234560u, m.UserId);
            Assert.Equal(10.0, m.Sog, 4);
            Assert.Equal(9.9876, m.Longitude, 4);
            Assert.Equal(53.5432, m.Latitude, 4);
            Assert.Equal(12.3, m.Cog, 4);
            Assert.Equal(13, m.TrueHeading);
            Assert.Equal(45, m.TimeStamp);
            Assert.Equal("NORDLICHT", m.Name);
            Assert.Equal(37, m.TypeOfShip);
            Assert.Equal(new ushort[] { 10, 5, 3, 2 }, new[] { m.PosrefA, m.PosrefB, m.PosrefC, m.PosrefD });
            Assert.Equal(AisTypeOfElectronicPositionFixingDevice.GPS, m.PositionFixingDevice);
            Assert.Equal(AisDTEFlag.Available, m.Dte);

            // Part 2 of 3 lost: parts 1 and 3 give no message, as VDM or VDO.
            Assert.Null(parser.ParseVDM(Type5[0]));
            Assert.Null(parser.ParseVDM(Type5[2]));
            // A new parser keeps the VDO case apart from the parts the VDM parser still holds.
            var vdo = new AISParser();
            // The checksum is the XOR of the characters between ! and *. M (0x4D) XOR O (0x4F) is
            // 0x02, so the VDM checksums 1C and 01 become 1E and 03 here.
            Assert.Null(vdo.ParseVDO("!AIVDO,3,1,5,A,53`l7@02;=`10C7;?@0pu8@h,0*1E"));
            Assert.Null(vdo.ParseVDO("!AIVDO,3,3,5,A,N6DSm51DQ0C@00000000000,2*03"));

            // The last part's fill bits count: message 26's communication state is the last 20
            // bits before them.
            var m26 = Vdm<AisMessage_26>(parser, "!AIVDM,2,1,7,A,J02E342ck@0000,0*62", "!AIVDM,2,2,7,A,0000000008<3T,2*40");
            Assert.Equal(AisCommunicationStateSelectorFlag.ITDMA, m26.CommunicationStateSelectorFlag);
            Assert.Equal(12345, m26.CommunicationState);
            // BinaryDataSlot1 is 14 bytes, 112 bits, and BinaryDataSlot2 stays null because no
            // further slot's bits follow.
            Assert.Equal(14, m26.BinaryDataSlot1.Length);
            Assert.Equal(new byte[] { 0xAB, 0xCD, 0 }, m26.BinaryDataSlot1.Take(3));
            Assert.Null(m26.BinaryDataSlot2);
            // A second slot is the 224 bits after the first.
            m26 = Vdm<AisMessage_26>(parser, "!AIVDM,1,1,,A,J02E342ck@000000000000000B=000000000000008<3T,2*78");
            // The 28 bytes of the second slot are the 224 bits divided by 8, and no third slot
            // follows.
            Assert.Equal(28, m26.BinaryDataSlot2.Length);
            Assert.Equal(new byte[] { 0x12, 0x34, 0 }, m26.BinaryDataSlot2.Take(3));
            Assert.Null(m26.BinaryDataSlot3);
        }

        [Fact]
        public void OwnShipVdo()
        {
            var parser = new AISParser();
            // ParseVDO accepts !AIVDO and returns the same message classes as ParseVDM.
            var m = Assert.IsType<AisMessage_1_2_3>(parser.ParseVDO("!AIVDO,1,1,,A,13aaW?mP000DVG0MhC0>4?wp0000,0*42").Message);
            Assert.Equal(244999999u, m.UserId);
            Assert.Equal(AisNavigationalStatus.Moored, m.NavigationalStatus);
            // The AIS not-available values come back raw: AISRot -128, AisCog 3600, TrueHeading
            // 511 and TimeStamp 60.
            Assert.Equal(-128, m.AISRot);
            Assert.Equal(0, m.Sog);
            Assert.Equal(4.5, m.Longitude, 6);
            Assert.Equal(52.0, m.Latitude, 6);
            Assert.Equal(3600, m.AisCog);
            Assert.Equal(511, m.TrueHeading);
            Assert.Equal(60, m.TimeStamp);
        }

        [Fact]
        public void BadSentencesAreRejected()
        {
            var parser = new AISParser();
            // A wrong checksum makes ParseVDM return null instead of throwing, unlike the two
            // cases below.
            Assert.Null(parser.ParseVDM(SampleA.Replace("*01", "*02")));
            // Too few comma fields throw AisParserException.
            Assert.Throws<AisParserException>(() => parser.ParseVDM("!AIVDM,1,1"));
            // This VDO sentence has a valid checksum, and ParseVDO reads it in OwnShipVdo, yet
            // ParseVDM throws on its tag.
            var e = Assert.Throws<AisParserException>(() => parser.ParseVDM("!AIVDO,1,1,,A,13aaW?mP000DVG0MhC0>4?wp0000,0*42"));
            Assert.Equal("missing vdm identifier", e.Message);
        }

        [Fact]
        public void SampleFamiliesDecode()
        {
            var parser = new AISParser();
            var b = Vdm<AisMessage_18>(parser, "!AIVDM,1,1,,B,B52MJh00>6g<<nKAMF0pCwb5oP06,0*15");
            Assert.Equal(338123456u, b.UserId);
            Assert.Equal(5.6, b.Sog, 4);
            Assert.Equal(AisPositionAccuracy.low, b.PositionAccuracy);
            // Negative longitude and latitude come from the signed position fields.
            Assert.Equal(-70.6123, b.Longitude, 4);
            Assert.Equal(-33.0456, b.Latitude, 4);
            Assert.Equal(90.0, b.Cog, 4);
            Assert.Equal(511, b.TrueHeading);
            Assert.Equal(20, b.TimeStamp);
            Assert.Equal(AisClassBDSCFlag.HasDSCFunctionality, b.ClassBDSCFlag);
            Assert.Equal(AisRAIMFlag.InUse, b.RaimFlag);
            Assert.Equal(AisCommunicationStateSelectorFlag.ITDMA, b.CommunicationStateSelectorFlag);
            Assert.Equal(393222, b.CommunicationState);

            // Message 4: RAIM at bit 148, communication state 149..167.
            var d = Vdm<AisMessage_4_11>(parser, "!AIVDM,1,1,,A,402E341vQHdN?PBp1hMhC?702B=5,0*04");
            Assert.Equal(2442000u, d.UserId);
            // The UTC fields are joined with two-digit padding so the whole date and time are
            // compared at once.
            Assert.Equal("2024-05-17 12:30:15", $"{d.UtcYear}-{d.UtcMonth:00}-{d.UtcDay:00} {d.UtcHour:00}:{d.UtcMinute:00}:{d.UtcSecond:00}");
            Assert.Equal(4.1234, d.Longitude, 4);
            Assert.Equal(52.0001, d.Latitude, 4);
            Assert.Equal(AisTypeOfElectronicPositionFixingDevice.Surveyed, d.PositionFixingDevice);
            Assert.Equal(AisRAIMFlag.InUse, d.RaimFlag);
            Assert.Equal(74565, d.CommunicationState);

            var e = Vdm<AisMessage_14>(parser, "!AIVDM,1,1,,A,>3`dU0A=@u8n1L58pTpL,2*3F");
            Assert.Equal(244000001u, e.UserId);
            // SafetyText is compared exactly, so no padding may remain at its end.
            Assert.Equal("STORM WARNING", e.SafetyText);

            // Message 22: Lat2 is 17 bits, the flags and zone follow it.
            var f = Vdm<AisMessage_22>(parser, "!AIVDM,1,1,,A,F02E3422N2P85o1t>0723g4:0000,0*7A");
            Assert.Equal(2087, f.ChannelA);
            Assert.Equal(2088, f.ChannelB);
            Assert.Equal(AisPowerMode.low, f.Power);
            Assert.Equal(new[] { 5.0, 53.0, 3.0, 51.0 }, new[] { f.Longitude1, f.Latitude1, f.Longitude2, f.Latitude2 });
            Assert.Equal(AisDestinationIndicator.BroadCast, f.AddressedOrBroadcast);
            Assert.Equal(AisChannelBandwith.SpareBandWidth, f.ChannelABandwidth);
            Assert.Equal(AisChannelBandwith.DefaultBandWidth, f.ChannelBBandwidth);
            Assert.Equal(4, f.TransitionalZoneSize);
        }

        [Fact]
        public void OwnFamiliesDecode()
        {
            var parser = new AISParser();
            // A new parser gets all three Type5 parts in order with none lost, so message 5 is
            // joined.
            var m5 = Vdm<AisMessage_5>(parser, Type5);
            Assert.Equal(9123456u, m5.IMO);
            Assert.Equal("PD1234", m5.CallSign);
            Assert.Equal("NORDLICHT", m5.Name);
            Assert.Equal(79, m5.TypeOfShip);
            Assert.Equal(new ushort[] { 60, 25, 5, 4 }, new[] { m5.PosrefA, m5.PosrefB, m5.PosrefC, m5.PosrefD });
            Assert.Equal(new byte[] { 5, 17, 14, 30 }, new[] { m5.EtaMonth, m5.EtaDay, m5.EtaHour, m5.EtaMinute });
            // Draught 2.5 follows from a raw field in tenths of a metre.
            Assert.Equal(2.5, m5.Draught, 6);
            Assert.Equal("ROTTERDAM", m5.Destination);

            // Each message 24 sentence here is one part on its own: the first gives the name, and
            // the second gives type, call sign and dimensions.
            var a24 = Vdm<AisMessage_24>(parser, "!AIVDM,1,1,,A,H39Lg00pu8@hT<Q@00000000000,2*11");
            Assert.Equal("NORDLICHT", a24.Name);
            var b24 = Vdm<AisMessage_24>(parser, "!AIVDM,1,1,,A,H39Lg04U123000041ijkl01@5320,0*6A");
            Assert.Equal(211234560u, b24.UserId);
            Assert.Equal(37, b24.TypeOfShip);
            Assert.Equal("DA1234", b24.CallSign);
            Assert.Equal(new ushort[] { 10, 5, 3, 2 }, new[] { b24.PosrefA, b24.PosrefB, b24.PosrefC, b24.PosrefD });

            // Message 7 with two of four pairs: the missing pairs read as 0.
            var m7 = Vdm<AisMessage_7_13>(parser, "!AIVDM,1,1,,A,702E340r=1l1<Ujt0P,4*51");
            // DestinationID4 is compared too, so the last of the missing pairs is checked as 0.
            Assert.Equal(new[] { 244123456, 1, 211234560, 2, 0 }, new[] { m7.DestinationID1, m7.SequenceNr1, m7.DestinationID2, m7.SequenceNr2, m7.DestinationID4 });

            // Message 8's Data has a type picked by DAC and FI, here 200 and 10.
            var fi10 = Assert.IsType<AisFunctionMessage_200_10>(Vdm<AisMessage_8>(parser, "!AIVDM,1,1,,A,83`l7@0j2d<dtLdu=Ab@ggaA7lP0,0*6E").Data);
            Assert.Equal(200, fi10.DAC);
            Assert.Equal(10, fi10.FI);
            Assert.Equal(new[] { 85.0, 9.5, 2.5 }, new[] { fi10.Length, fi10.Beam, fi10.Draught });
            Assert.Equal(8010, fi10.TypeOfShipInland);
            Assert.Equal(AisHazardousCargo.BlueConesAndLights1, fi10.HazardousCargo);
            Assert.Equal(AisLoadStatus.Loaded, fi10.Loaded);
            // FI 55 of the same DAC gives another class. Its counts are compared in the order
            // crew, passengers and shipboard personnel.
            var fi55 = Assert.IsType<AisFunctionMessage_200_55>(Vdm<AisMessage_8>(parser, "!AIVDM,1,1,,A,83`l7@0j=h<0H0P00000,0*4D").Data);
            Assert.Equal(new[] { 3, 12, 1 }, new[] { fi55.CrewMembers, fi55.Passengers, fi55.ShipBoardPersonnel });

            // Message 9: SOG in whole knots.
            var m9 = Vdm<AisMessage_9>(parser, "!AIVDM,1,1,,A,91b5kFiu1pPDVG0MhC03Q7P20000,0*5D");
            Assert.Equal(500, m9.Altitude);
            Assert.Equal(120, m9.Sog);
            Assert.Equal(4.5, m9.Longitude, 6);
            Assert.Equal(90.0, m9.Cog, 4);
            Assert.Equal(AisDTEFlag.NotAvailable, m9.Dte);

            var m15 = Vdm<AisMessage_15>(parser, "!AIVDM,1,1,,A,?02E340r=1l0D00,2*0D");
            Assert.Equal(244123456u, m15.DestinationId1);
            Assert.Equal(5, m15.MessageId11);
            // An absent second destination reads as 0.
            Assert.Equal(0u, m15.DestinationId2);

            var m17 = Vdm<AisMessage_17>(parser, "!AIVDM,1,1,,A,A02E3402`htt02@<0j4@4SAFID<Q,0*7D");
            Assert.Equal(4.5, m17.Longitude, 6);
            Assert.Equal(52.0, m17.Latitude, 6);
            Assert.Equal(12, m17.Data.StationId);
            // Message 17's Data holds the station id and its data words, each shown word fitting
            // in 24 bits.
            Assert.Equal(new uint[] { 0x123456, 0x654321 }, m17.Data.DataWords);

            var m20 = Vdm<AisMessage_20>(parser, "!AIVDM,1,1,,A,D02E3406@f>4,2*0A");
            // OffsetNumber2 of 0 shows the second slot block is absent.
            Assert.Equal(new[] { 100, 2, 7, 225, 0 }, new int[] { m20.OffsetNumber1, m20.NumberOfSlots1, m20.TimeOut1, m20.Increment1, m20.OffsetNumber2 });

            var m23 = Vdm<AisMessage_23>(parser, "!AIVDM,1,1,,A,G02E3402sPv703Q1oR600000I80,2*5A");
            Assert.Equal(new[] { 5.0, 53.0, 3.0, 51.0 }, new[] { m23.Longitude1, m23.Latitude1, m23.Longitude2, m23.Latitude2 });
            // Compared in the order station type, Tx/Rx mode, reporting interval and quiet time.
            Assert.Equal(new[] { 6, 1, 9, 2 }, new[] { m23.StationType, m23.TxRxMode, m23.ReportingInterval, m23.QuietTime });
        }
    }
}
