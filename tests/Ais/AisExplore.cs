using System;
using System.IO;
using System.Threading;
using Android.StandIn;
using Android.Widget;
using Teldanor.Tests.App;
using Xamarin.InAppBilling;
using Xunit;
using Xunit.Abstractions;

namespace Teldanor.Tests.Ais
{
    [Collection("Device")]
    public class AisExplore
    {
        readonly ITestOutputHelper output;
        public AisExplore(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Explore()
        {
            var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/AisDevice/sample.nmea"));
            using var stop = new CancellationTokenSource(TimeSpan.FromSeconds(60));
            var log = new StringWriter();
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start(); int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port; listener.Stop();
            AisDevice.Program.ServeSentences(port, lines, 500, log, stop.Token);
            AisDevice.Program.ServeConfiguration(53001, log, stop.Token);
            BillingHandler.AddTestPurchase("ais", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            try
            {
                using var app = new AppRun();
                output.WriteLine(Device.Describe());
                app.Tap("tbtnAIS");
                output.WriteLine(Device.Describe());
                Device.Type(app.View<EditText>("txtHostAis"), "127.0.0.1");
                Device.Type(app.View<EditText>("txtPortAis"), port.ToString());
                Device.Type(app.View<EditText>("txtAisRange"), "2");
                Device.Run(() => app.View<CheckBox>("chkbxAisActive").Checked = true);
                app.Tap("btnSaveAisSettings");
                Thread.Sleep(4000);
                Device.WaitIdle();
                output.WriteLine(Device.Describe());
                output.WriteLine(log.ToString());
                foreach (var e in Device.Errors) output.WriteLine(e.ToString());
            }
            finally { BillingHandler.ClearTestPurchases(); stop.Cancel(); }
        }
    }
}
