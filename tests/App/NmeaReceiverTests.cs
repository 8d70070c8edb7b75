using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ChartDll.Mobile.Model;
using Teldanor.Mobile.AIS;
using Xunit;

namespace Teldanor.Tests.App
{
    public class NmeaReceiverTests
    {
        [Fact]
        public void ReadsSentencesFromSocketIntoAisDb()
        {
            using var folder = new TempFolder();
            var db = new AisDB(folder.Path);
            db.OpenConnection();
            db.CreateTables();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var receiver = new NMEAReceiver { AllowVDM = true, AllowVDO = true, Db = db, StoreInDB = true };
            Assert.True(receiver.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
            using var server = listener.AcceptTcpClient();
            var reader = new Thread(receiver.StartReading);
            reader.Start();

            // A class A report, a class B report in two parts, the first report again (an update of
            // the same MMSI, not a new row), a SAR aircraft at 120 kn and, last, the own ship.
            string sentences = "!AIVDM,1,1,,A,13`l7@03isPDPHPMdmh9Uoe:00S8,0*01\r\n" +
                "!AIVDM,2,1,3,B,C39Lg000I8;KPp7b<v07d6nPLNT8HB,0*76\r\n!AIVDM,2,2,3,B,6@`00000000000BP`2QQ20,0*72\r\n" +
                "!AIVDM,1,1,,A,13`l7@03isPDPHPMdmh9Uoe:00S8,0*01\r\n!AIVDM,1,1,,A,91b5kFiu1pPDVG0MhC03Q7P20000,0*5D\r\n!AIVDO,1,1,,A,13aaW?mP000DVG0MhC0>4?wp0000,0*42\r\n";
            byte[] data = Encoding.ASCII.GetBytes(sentences);
            server.GetStream().Write(data, 0, data.Length);
            for (int i = 0; i < 100 && receiver.Vdo == null; i++)
                Thread.Sleep(50);
            receiver.Quit();
            reader.Join();
            listener.Stop();

            var rows = db.SqlConn.Table<AIS_NMEA>().OrderBy(r => r.UserId).ToList();
            Assert.Equal(new[] { "111244123", "211234560", "244123456" }, rows.Select(r => r.UserId));
            Assert.Equal(3, receiver.AisDataItems.Count);
            var a = rows[2];
            Assert.Equal((51.9056, 4.4796, 245.5), (Math.Round(a.Latitude, 4), Math.Round(a.Longitude, 4), a.Cog));
            Assert.Equal(12.3 * 1.852, a.Sog, 6);
            // Message 9 gives whole knots.
            Assert.Equal(222.2, Math.Round(rows[0].Sog, 1));
            Assert.Equal(37, rows[1].TypeOfShipImo);
            Assert.Equal(15, rows[1].Lenght);
            // Stored in UTC, so the 15-minute window of the box query keeps all three.
            Assert.Equal(3, db.GetObjects(new LatLonPoint(54, 4), new LatLonPoint(51, 10)).Count);
            Assert.Equal(("244999999", 52.0, 4.5, 0.0), (receiver.Vdo.UserId, receiver.Vdo.Latitude, receiver.Vdo.Longitude, receiver.Vdo.Sog));
            db.CloseConnection();
        }
    }
}
