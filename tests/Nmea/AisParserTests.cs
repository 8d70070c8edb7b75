using Teldanor.Tools.NMEA;
using Xunit;

namespace Teldanor.Tests.Nmea
{
    public class AisParserTests
    {
        const string SampleA = "!AIVDM,1,1,,A,13`l7@03isPDPHPMdmh9Uoe:00S8,0*01";

        [Fact]
        public void SingleSentenceVdmGivesTypedMessage()
        {
            AisVDMMessage vdm = new AISParser().ParseVDM(SampleA);
            var m = Assert.IsType<AisMessage_1_2_3>(vdm.Message);
            Assert.Equal(1, m.MessageType);
            Assert.Equal(244123456u, m.UserId);
            Assert.Equal(AisNavigationalStatus.UnderWayUsingEngine, m.NavigationalStatus);
            Assert.Equal(15, m.AISRot);
            Assert.Equal(10.04, m.Rot, 2);
            Assert.Equal(12.3, m.Sog, 4);
            Assert.Equal(AisPositionAccuracy.high, m.PositionAccuracy);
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
    }
}
