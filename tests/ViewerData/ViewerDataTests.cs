/*
 * Tests the viewer data client against a local HttpListener: parsing the XML snapshot into chart,
 * ship and chart-name fields, the status for a wrong address, GetImage, ViewerDataReceiver events,
 * and the display string extensions. Serve answers requests on a background loop until the
 * listener is disposed.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ParseViewerData;
using Teldanor.Tests.App;
using Xunit;

namespace Teldanor.Tests.ViewerData
{
    public class ViewerDataTests
    {
        const string Snapshot = "<Viewer><ChartInfo><CenterLatitude>51.5</CenterLatitude><CenterLongitude>4.1</CenterLongitude>"
            + "<Scale>25000</Scale><Rotation>12.5</Rotation></ChartInfo><ShipInfo><MMSI>205123456</MMSI><Name>TEST SHIP</Name>"
            + "<Latitude>51.5012</Latitude><Longitude>4.1034</Longitude><COG>45.5</COG></ShipInfo>"
            + "<Charts><string>chart_a.png</string><string>chart_b.png</string></Charts></Viewer>";

        /// <summary>Serves the snapshot at Info/480/800 and 404 elsewhere.</summary>
        static HttpListener Serve(int port, string snapshot = Snapshot)
        {
            var listener = new HttpListener();
            // Bound to a free loopback port; HttpListener prefixes must end with '/'.
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // GetContext throws once the listener is stopped or disposed, and the catch
                    // ends the loop.
                    try { ctx = listener.GetContext(); } catch { return; }
                    byte[] body = Encoding.UTF8.GetBytes(snapshot);
                    // Only the exact path /Info/480/800 gets the body, so any other screen size
                    // gets 404.
                    if (ctx.Request.Url.AbsolutePath == "/Info/480/800") ctx.Response.OutputStream.Write(body, 0, body.Length);
                    else ctx.Response.StatusCode = 404;
                    // Closing the response sends it to the client.
                    ctx.Response.Close();
                }
            });
            return listener;
        }

        [Fact]
        public void FetchesSnapshotFromAddressAndReportsTimeout()
        {
            int port = Loopback.FreePort();
            using var listener = Serve(port);
            // global:: and the full name pick the class ParseViewerData inside the namespace of
            // the same name.
            var parser = new global::ParseViewerData.ParseViewerData { ViewerAddress = "127.0.0.1:" + port };
            var data = parser.GetViewerData(480, 800);
            Assert.Equal(Status.Succes, data.Status);
            Assert.Equal(51.5, data.ChartInfo.CenterLatitude);
            Assert.Equal(4.1, data.ChartInfo.CenterLongitude);
            Assert.Equal(25000, data.ChartInfo.Scale);
            Assert.Equal(12.5, data.ChartInfo.Rotation);
            // The width comes from the requested 480, not from the XML.
            Assert.Equal(480, data.ChartInfo.Width);
            Assert.Equal("205123456", data.ShipInfo.MMSI);
            Assert.Equal("TEST SHIP", data.ShipInfo.Name);
            Assert.Equal(4.1034, data.ShipInfo.Longitude);
            Assert.Equal(45.5, data.ShipInfo.COG);
            // The expected array ends with a null entry after the two names.
            Assert.Equal(new[] { "chart_a.png", "chart_b.png", null }, data.Charts);
            // A width of 481 asks another path, which the server answers with 404, reported as
            // WrongAddress.
            Assert.Equal(Status.WrongAddress, parser.GetViewerData(481, 800).Status);
            // S15: GetImage asks the same address.
            Assert.Equal(new[] { "chart_a.png", "chart_b.png" }, parser.GetImage(480, 800));

            // S14: a good snapshot is raised; a dead address raises the timeout, not a snapshot.
            var receiver = new ViewerDataReceiver();
            int received = 0, timeouts = 0;
            receiver.DataReceived += (s, e) => received++;
            receiver.TimeOutHandler += (s, e) => timeouts++;
            receiver.ViewerAddress = "http://127.0.0.1:" + port;
            receiver.SetScreenDimension(480, 800);
            // Both events have fired by the time SetScreenDimension returns, since the counters
            // are read right after it.
            Assert.Equal((1, 0), (received, timeouts));
            receiver.ViewerAddress = "127.0.0.1:" + Loopback.FreePort();
            receiver.SetScreenDimension(480, 800);
            Assert.Equal((1, 1), (received, timeouts));
        }

        [Fact]
        public void KeepsEveryChartNameOfAReply()
        {
            int port = Loopback.FreePort();
            using var listener = Serve(port, Snapshot.Replace("</Charts>", "<string>chart_c.png</string><string>chart_d.png</string></Charts>"));
            var data = new global::ParseViewerData.ParseViewerData { ViewerAddress = "127.0.0.1:" + port }.GetViewerData(480, 800);
            Assert.Equal(Status.Succes, data.Status);
            // Here there are four names and no null entry.
            Assert.Equal(new[] { "chart_a.png", "chart_b.png", "chart_c.png", "chart_d.png" }, data.Charts);
        }

        [Fact]
        public void FormatsDisplayValues()
        {
            // 360 is shown as N/A, and 45.55 is rounded to one decimal.
            Assert.Equal("N/A", 360.0.ToCogString());
            Assert.Equal("45.6 º", 45.55.ToCogString());
            Assert.Equal("18.5 km/h", 18.52.ToSogString());
            Assert.Equal("N/A", 511.0.ToHeadingString());
            Assert.Equal("1 / 25000", 25000.ToScaleString());
            // 0.5125 × 60 = 30.75 minutes, so 30' and 0.75 × 60 = 45.00 seconds.
            Assert.Equal("52° 30' 45.00\" N", 52.5125.ToLatitudeString());
            // S16: a whole minute carries over instead of showing 60 seconds.
            Assert.Equal("004° 06' 00.00\" E", 4.1.ToLongitudeString());
            // 0.5166666 × 60 = 30.999996 minutes, whose 59.99976 seconds round to 60.00 and carry
            // to 31' 00.00"; the negative value gives S.
            Assert.Equal("51° 31' 00.00\" S", (-51.5166666).ToLatitudeString());
        }
    }
}
