/*
 * Unit-tests AisTransponderManager without a device: the sentences it programs and polls for each
 * TransponderType, sync states between local and remote settings, and null fields or a removed
 * subscriber. Manager builds a manager with sample settings and gathers every sentence from
 * WriteNmea into a list. WithChecksum rebuilds a sentence body with checksum and line ending, and
 * the asserts compare against it.
 */
using System.Collections.Generic;
using System.Linq;
using Teldanor.AIS;
using Teldanor.AIS.Types;
using Xunit;

namespace Teldanor.Tests.Transponder
{
    public class TransponderTests
    {
        /// <summary>
        /// A manager for the brand in admin mode, with the sample voyage filled in the way the app
        /// fills it (member by member); every written sentence lands in sent.
        /// </summary>
        static AisTransponderManager Manager(TransponderType type, List<string> sent)
        {
            var manager = new AisTransponderManager();
            // Subscribed before any other call, so every sentence the manager writes afterwards is
            // gathered.
            manager.WriteNmea += sent.Add;
            manager.InitTransponder(type);
            manager.TransponderAdminMode = true;
            // The members are set on the object the getter returns, one by one.
            TransponderData d = manager.TransponderSettings;
            d.CallSign = "PD1234";
            d.ShipName = "Nordlicht";
            d.MMSI = "244123456";
            d.ShipType = 79;
            d.ShipTypeInland = 8010;
            d.Draught = 2.5;
            d.AirDraught = 7;
            d.ShipLength = 85;
            d.ShipBeam = 9.5;
            d.ERI = "02312345";
            d.PersonsOnBoard.Crew = 3;
            d.PersonsOnBoard.Staff = 1;
            d.Destination = "Rotterdam";
            d.ETA = new ETA(17, 5, 14, 30);
            d.Loaded = LoadStatus.Loaded;
            d.ReportingRate = ReportingRate.Normal;
            d.InlandMode = true;
            d.ExternalAntennaFromBack = 0;
            d.ExternalAntennaFromStarboard = 0;
            d.InternalAntennaFromBack = 0;
            d.InternalAntennaFromStarboard = 0;
            return manager;
        }

        static string WithChecksum(string body)
        {
            // XORs every character after the leading '$'; for "$A" the sum is 'A' = 0x41, giving
            // "$A*41\r\n".
            int sum = 0;
            foreach (char c in body.Substring(1))
                sum ^= c;
            return body + "*" + sum.ToString("X2") + "\r\n";
        }

        [Theory]
        [InlineData(TransponderType.acrNauticast, "$PIWWSPW,E,1,NAUTIC,60.0*25|$PNAUSTO,1,1,ACT*38|$PNAUMID,244123456*53|$CCSSD,PD1234,Nordlicht,,0,,0,0,AI*21|$CCSSD,PD1234,Nordlicht,,0,,0,0,GP*3E|$CCVSD,79,2.50,4,Rotterdam,143000.00,17,5,0,0*17|$PIWWIVD,0,0,1,2.50,7.00,0,3,0,1*5D|$PIWWSSD,02312345,8010,85.00,9.50,0,0,0*79")]
        [InlineData(TransponderType.Kongsberg, "$PSTXS,MMSI,244123456*73")]
        [InlineData(TransponderType.L3Protec, "$PIWWSPW,E,1,ADMIN_PASSWORD,1*07|$PL3A,MMSI,244123456*41|$CCVSD,79,2.5,4,Rotterdam,143000.00,17,5,0,0*27")]
        [InlineData(TransponderType.Furuno, "$PFuruno,IMS,2,0*1C")]
        [InlineData(TransponderType.Alphatron, "$CCVSD,79,2.50,4,Rotterdam@@@@@@@@@@@,143000.00,17,05,0,0*67")]
        [InlineData(TransponderType.SRT, "$PIWWSPW,E,1,00000000,9*00|$AISPW,E,1,00000000,9*11|$CCSSD,PD1234,NORDLICHT,,0,,0,0,AI")]
        [InlineData(TransponderType.Saab, "$CCSSD,PD1234,Nordlicht,,0,,0,0,AI*21|$CCVSD,79,2.50,4,Rotterdam,143000.00,17,5,0,0*17")]
        public void ProgramWritesEachBrandsSentences(TransponderType type, string expected)
        {
            var sent = new List<string>();
            Manager(type, sent).ProgramTransponder(true);

            // Each sentence must end in the checksum of its body and CRLF; one without '*' makes
            // Substring throw and fails the test.
            foreach (string s in sent)
                Assert.Equal(WithChecksum(s.Substring(0, s.IndexOf('*'))), s);
            string[] lines = expected.Split('|');
            // Only this type is held to the exact list and order; for the others each expected
            // line need only start some sent sentence, so extras and any order pass and a line may
            // leave out its checksum.
            if (type == TransponderType.acrNauticast)
                Assert.Equal(lines.Select(l => l + "\r\n"), sent);
            foreach (string line in lines)
                Assert.Contains(sent, s => s.StartsWith(line));
        }

        [Theory]
        [InlineData(TransponderType.Acr_Nauticast, "$PNAURCS,TSI|$PNAURCS,VSD|$PNAURCS,SSD|$PNAURCS,ASD|$PNAURCS,MID|$PIWWSSD,,,,,,,|$PIWWIVD,,,,,,,,|$PIWWVSD,,,,,,,,|$PNAUDAC,,,|$PNAUSCR,1,,,|$PNAUSCR,2,,,")]
        [InlineData(TransponderType.Alphatron, "$AIAIQ,LRF|$AIAIQ,SSD|$AIAIQ,VSD|$AIAIQ,IWWSSD|$AIAIQ,IWWVSD|$AIAIQ,IWWIVD")]
        [InlineData(TransponderType.Furuno, "$AIAIQ,LRF|$AIAIQ,SSD|$AIAIQ,VSD|$AIAIQ,IWWSSD|$AIAIQ,IWWVSD|$AIAIQ,IWWIVD")]
        [InlineData(TransponderType.KongsbergTransponder, "$PSTXQ,STATVOY|$PSTXQ,MMSI|$PSTXQ,IMO|$PSTXQ,PIWWSSD|$PSTXQ,PIWWIVD|$SNAIQ,SSD|$SNAIQ,VSD")]
        [InlineData(TransponderType.L3Protec, "$MKAIQ,VSD|$MKAIQ,SSD|$PL3A,QRY,IWWIVD|$PL3A,QRY,IWWSSD|$PL3A,QRY,IWWOP")]
        [InlineData(TransponderType.SaabTransponder, "$PSTT,101,143|$PSTT,101,146|$AIAIQ,LRF|$AIAIQ,SSD|$AIAIQ,VSD|$PIWWAIQ,SSD|$PIWWAIQ,VSD|$PIWWAIQ,IVD|$PSTT,101|$PIWWVSD,,,,,,,,|$PIWWSSD,,,,,,,")]
        [InlineData(TransponderType.SRTTransponder, "$DUAIQ,PIWWSPR|$DUAIQ,SSD|$DUAIQ,VSD|$DUAIQ,PIWWSSD|$DUAIQ,PIWWVSD|$DUAIQ,PIWWIVD")]
        public void PollSendsEachBrandsQueries(TransponderType type, string expected)
        {
            var sent = new List<string>();
            Manager(type, sent).PollTransponderData();
            // Polling is compared exactly, in order, with checksum and CRLF added to each expected
            // body.
            Assert.Equal(expected.Split('|').Select(WithChecksum), sent);
        }

        [Fact]
        public void LocalAndRemoteChangesAreTrackedAndRemoteIsTakenOver()
        {
            var manager = Manager(TransponderType.acrNauticast, new List<string>());
            var local = new TransponderData();
            // FromOther copies the settings, so only the ship name differs, and that belongs to
            // the SSD sentence.
            local.FromOther(manager.TransponderSettings);
            local.ShipName = "Nordstern";
            manager.TransponderSettings = local;
            Assert.Equal(TransponderDataState.LocalChanged, manager.TransponderSSDSync);
            Assert.Equal(TransponderDataState.Ready, manager.TransponderVSDSync);

            var remote = new TransponderData();
            remote.FromOther(manager.TransponderSettings);
            remote.ShipName = "Other";
            remote.ETA = new ETA(1, 6, 8, 0);
            // The remote differs in name, which is already changed locally (SSD becomes Changed),
            // and in ETA, which only the remote changed (VSD becomes RemoteChanged).
            manager.TransponderSettingsRemote = remote;
            Assert.Equal(TransponderDataState.Changed, manager.TransponderSSDSync);
            Assert.Equal(TransponderDataState.RemoteChanged, manager.TransponderVSDSync);
            Assert.Equal(TransponderDataState.Ready, manager.TransponderIWWSSDSync);

            // Another spelling of the same brand keeps the transponder and its state.
            manager.InitTransponder(TransponderType.NauticastTransponder);
            Assert.Equal(TransponderDataState.Changed, manager.TransponderSSDSync);

            // Takes the remote values into the local settings, returning both states to Ready.
            manager.TransponderSettingsTakeOverRemote();
            Assert.Equal("Other", manager.TransponderSettings.ShipName);
            Assert.Equal(6, manager.TransponderSettings.ETA.Month);
            Assert.Equal(TransponderDataState.Ready, manager.TransponderSSDSync);
            Assert.Equal(TransponderDataState.Ready, manager.TransponderVSDSync);
            remote.ETA.Month = 7;
            // Month is set both on remote and on what the manager holds as remote, so the check
            // holds either way; local keeping 6 shows the takeover did not share the ETA object.
            manager.TransponderSettingsRemote.ETA.Month = 7;
            Assert.Equal(6, manager.TransponderSettings.ETA.Month);
        }

        [Fact]
        public void MissingEtaTextOrSubscriberDoesNotStopTheWrite()
        {
            var sent = new List<string>();
            var manager = Manager(TransponderType.Furuno, sent);
            // With ETA, destination and name null the write still goes on: the expected VSD
            // sentence has an empty destination and zero ETA fields.
            manager.TransponderSettings.ETA = null;
            manager.TransponderSettings.Destination = null;
            manager.TransponderSettings.ShipName = null;
            manager.ProgramTransponder(true);
            Assert.Contains(WithChecksum("$CCVSD,79,2.50,4,,246000.00,0,0,0,0"), sent);
            Assert.Contains(sent, s => s.StartsWith("$PIWWSSD,"));

            // With no subscriber left, polling must return without throwing for the test to pass.
            manager.WriteNmea -= sent.Add;
            manager.PollTransponderData();
        }
    }
}
