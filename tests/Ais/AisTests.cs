using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using Teldanor.Tests.App;
using Xamarin.InAppBilling;
using Xunit;

namespace Teldanor.Tests.Ais
{
    /// <summary>
    /// The AIS path through the app: the test plays the transponder on loopback with the AIS
    /// device stand-in and its sample sentences (own ship 244670001 at 51.5 N 4.1 E, 5 kn).
    /// </summary>
    [Collection("Device")]
    public class AisTests
    {
        static readonly string[] Sample = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/AisDevice/sample.nmea"));

        /// <summary>The app with the "ais" purchase and the device serving the sample; all ended on Dispose.</summary>
        sealed class AisRun : IDisposable
        {
            readonly CancellationTokenSource stop = new CancellationTokenSource(TimeSpan.FromSeconds(90));
            public readonly StringWriter Config = new StringWriter();
            public readonly AppRun App;

            public AisRun(bool purchase = true)
            {
                if (purchase)
                    BillingHandler.AddTestPurchase("ais", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                App = new AppRun();
            }

            public int Serve(int port = 0)
            {
                port = port == 0 ? Loopback.FreePort() : port;
                AisDevice.Program.ServeSentences(port, Sample, 500, TextWriter.Null, stop.Token);
                return port;
            }

            public void ServeConfig() { AisDevice.Program.ServeConfiguration(53001, Config, stop.Token); }

            /// <summary>The sample served on the FT312D bridge's port, AIS on, the own ship shown.</summary>
            public void ConnectBridge()
            {
                Serve(53000);
                Connect(0, ft312d: true);
                Assert.True(Until(() => Text("txtLat") != ""), Device.Describe());
            }

            /// <summary>AIS switched on in the settings dialog: 127.0.0.1 at the port, or the FT312D bridge.</summary>
            public void Connect(int port, string range = "2", bool ft312d = false, bool vdo = true)
            {
                App.Tap("tbtnAIS");
                Device.Type(App.View<EditText>("txtHostAis"), "127.0.0.1");
                Device.Type(App.View<EditText>("txtPortAis"), port.ToString());
                Device.Type(App.View<EditText>("txtAisRange"), range);
                Device.Run(() => { App.View<CheckBox>("chkbxAisActive").Checked = true; App.View<CheckBox>("chkbxAndroidAccessoryFT312D").Checked = ft312d; App.View<CheckBox>("chkbxAllowVDO").Checked = vdo; });
                App.Tap("btnSaveAisSettings");
            }

            public void Dispose()
            {
                App.Dispose();
                stop.Cancel();
                BillingHandler.ClearTestPurchases();
                // The next test starts with no toasts; Describe then counts from none.
                lock (Device.Toasts) Device.Toasts.Clear();
                Device.Describe();
            }
        }

        static bool Until(Func<bool> done, int seconds = 15)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!Device.Run(done))
            {
                if (DateTime.UtcNow > end)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        static string Text(string idName) { return Device.Run(() => ((TextView)Device.Find(idName))?.Text); }

        /// <summary>What the AIS overlay shows: its drawings, one an entry.</summary>
        static Android.Graphics.Bitmap.Drawing[] Overlay()
        {
            return Device.Run(() => (((ImageView)Device.Find("OvlAIS")).Drawable as Android.Graphics.Drawables.BitmapDrawable)?.Bitmap.Drawn.ToArray() ?? new Android.Graphics.Bitmap.Drawing[0]);
        }

        static bool Toast(string text) { lock (Device.Toasts) return Device.Toasts.Contains(text); }

        [Fact]
        public void AisButtonsHiddenWithoutPurchase()
        {
            using var run = new AisRun(purchase: false);
            Assert.Null(Device.Find("tbtnAIS"));
            Assert.Null(Device.Find("tbtnAisInfo"));
        }

        [Fact]
        public void OwnShipPositionComesFromVdo()
        {
            using var run = new AisRun();
            run.Connect(run.Serve());
            Assert.True(Until(() => Text("txtLat") == "51° 30' 00.00\" N"), Device.Describe());
            Assert.Equal("004° 06' 00.00\" E", Text("txtLon"));
            Assert.Equal("9.3 km/h", Text("txtSog"));
            Assert.Equal("90.0 º", Text("txtCog"));
        }

        [Fact]
        public void TargetsInRangeAreDrawnAndATouchInAisInfoModeShowsTheirData()
        {
            using var run = new AisRun();
            run.Connect(run.Serve());
            // Range 2 km: the class A and B targets about 0.8 km off are drawn, with SOG in km/h;
            // the one 4.4 km off is not.
            Assert.True(Until(() => Overlay().Any(d => d.What.StartsWith("text 'SCHELDEMEEUW / 7.8 km/h / 200.0"))), string.Join("\n", Overlay().Select(d => d.What)));
            Assert.Contains(Overlay(), d => d.What.StartsWith("text 'OOSTERLICHT / 14.8 km/h / 45.0"));
            Assert.DoesNotContain(Overlay(), d => d.What.Contains("KREEKRAK") || d.What.Contains("244670004"));

            run.App.Tap("tbtnAisInfo");
            // A target lookup that meets the receiver writing the AIS database finds none and the
            // overlay keeps its last drawing; a person touches again, and so does the test.
            string screen = "";
            for (int i = 0; i < 20 && !screen.Contains("\ndialog"); i++, Thread.Sleep(250))
            {
                var drawn = Overlay();
                int name = Array.FindIndex(drawn, d => d.What.StartsWith("text 'OOSTERLICHT"));
                if (name > 0)
                    Device.Touch(Device.Find("OvlView"), drawn[name - 1].X, drawn[name - 1].Y);
                screen = Device.Describe();
            }
            string dialog = screen.Substring(screen.IndexOf("\ndialog") + 1);
            Assert.Contains("244670002 | OOSTERLICHT | ROTTERDAM", dialog);
            Assert.DoesNotContain("SCHELDEMEEUW", dialog);
            Assert.Empty(Device.Errors);
        }

        [Fact]
        public void TargetsAreDrawnWithoutAnOwnShipVdo()
        {
            using var run = new AisRun();
            Device.GiveFix(51.5, 4.1, 0, 0);
            run.Connect(run.Serve(), vdo: false);
            Assert.True(Until(() => Overlay().Any(d => d.What.StartsWith("text 'OOSTERLICHT"))), Device.Describe());
        }

        static void OpenVoyageDialog(AisRun run)
        {
            run.App.Tap("tbtnMenu");
            Device.PickMenuItem("popupVoyageData");
        }

        /// <summary>Waits until Reload has filled the dialog again: about 10 s, until the transponder is silent.</summary>
        static bool Reloaded()
        {
            return Until(() => Device.Find("imgReload") != null, 30);
        }

        /// <summary>
        /// AIS on through the bridge, the transponder holding these sentences as the last of their
        /// kinds, and the voyage dialog open with SAAB picked and an ENI.
        /// </summary>
        static void OpenVoyageDialogOnSaab(AisRun run, string held)
        {
            run.ConnectBridge();
            run.ServeConfig();
            using (var client = new TcpClient("127.0.0.1", 53001))
            {
                client.GetStream().Write(System.Text.Encoding.ASCII.GetBytes(held));
                Assert.True(Until(() => run.Config.ToString().Contains(held.TrimEnd().Split("\r\n").Last())));
            }
            OpenVoyageDialog(run);
            Device.Pick(run.App.View<Spinner>("spTransponder"), 5);
            Device.Type(run.App.View<EditText>("txtENI"), "02345678");
        }

        [Fact]
        public void VoyageDataIsSentAsTheChosenBrandWritesItAndReloadReadsItBack()
        {
            using var run = new AisRun();
            run.ConnectBridge();

            // Filled from the own ship's static data (VDO message 5).
            OpenVoyageDialog(run);
            Assert.Equal(new[] { "244670001", "PD4567", "ZEEAREND" }, new[] { Text("txtMMSI"), Text("txtCallSign"), Text("txtShipName") });
            Device.Type(run.App.View<EditText>("txtENI"), "02345678");
            Device.Pick(run.App.View<Spinner>("spTransponder"), 5);
            run.App.Tap("btnVoyageTab");
            string eta = Text("txtEta");
            run.App.Tap("txtEta");
            run.App.Tap("btnDateTimePickerOk");
            Assert.Equal(eta, Text("txtEta"));
            // No transponder listening: not sent.
            run.App.Tap("btnOkAisVoyageSettings");
            Assert.True(Until(() => Toast("No connection with the transponder!")));

            run.ServeConfig();
            OpenVoyageDialog(run);
            run.App.Tap("btnOkAisVoyageSettings");
            Assert.True(Until(() => Toast("Data sent to transponder!") && run.Config.ToString().Contains("PIWWSSD")), run.Config.ToString());
            Assert.Equal(new[] { "$CCSSD,PD4567,ZEEAREND,,0,,0,0,AI*6E  checksum ok", "$CCSSD,PD4567,ZEEAREND,,0,,0,0,GP*71  checksum ok",
                "$CCVSD,79,2.60,0,VLISSINGEN,163000.00,14,7,0,0*49  checksum ok", "$PIWWIVD,0,0,0,2.60,0.00,0,0,0,0*5A  checksum ok",
                "$PIWWSSD,02345678,8000,60.00,0.00,0,0,0*76  checksum ok" }, run.Config.ToString().Split(Environment.NewLine).Take(5));

            // Two fields changed, then Reload: SAAB's queries are answered with what was programmed.
            OpenVoyageDialog(run);
            Device.Type(run.App.View<EditText>("txtCallSign"), "PA1111");
            Device.Type(run.App.View<EditText>("txtENI"), "09999999");
            run.App.Tap("imgReload");
            Assert.True(Reloaded(), run.Config.ToString());
            Assert.Null(Device.Find("pgbLoadingData"));
            Assert.Contains("$AIAIQ,SSD*", run.Config.ToString());
            Assert.Contains("answer $AISSD,PD4567,ZEEAREND,,0,,0,0,GP*", run.Config.ToString());
            Assert.Equal(new[] { "PD4567", "02345678" }, new[] { Text("txtCallSign"), Text("txtENI") });
            Assert.Empty(Device.Errors);
        }

        [Fact]
        public void ReloadLeavesTheFieldsOfAReplyThatCannotBeReadAsTheyWere()
        {
            using var run = new AisRun();
            // The transponder holds an SSD and the empty $PIWWSSD that SAAB's poll clears it with.
            OpenVoyageDialogOnSaab(run, "$CCSSD,PA1111,NOORDSTER,,0,,0,0,GP*3A\r\n$PIWWSSD,,,,,,,*71\r\n");
            run.App.Tap("imgReload");
            Assert.True(Reloaded(), run.Config.ToString());
            Assert.Contains("answer $PIWWSSD,,,,,,,*71", run.Config.ToString());
            // The brand polled stays.
            Assert.Equal(new[] { "PA1111", "NOORDSTER", "02345678", "SAAB" }, new[] { Text("txtCallSign"), Text("txtShipName"), Text("txtENI"), Device.Run(() => run.App.View<Spinner>("spTransponder").SelectedItem.ToString()) });
            Assert.Empty(Device.Errors);
        }

        [Fact]
        public void ReloadWithClearedFieldsAnEtaHour24AndAnUnlistedReportingRateFillsTheDialogAndOkSaves()
        {
            using var run = new AisRun();
            // The transponder holds an ETA at hour 24, the not-available hour, and a reporting rate the list lacks.
            OpenVoyageDialogOnSaab(run, "$CCVSD,79,2.60,0,VLISSINGEN,240000.00,14,7,0,0*4B\r\n$PIWWIVD,1,0,0,2.60,0.00,0,0,0,0*5B\r\n");
            Device.Type(run.App.View<EditText>("txtMMSI"), "");
            run.App.Tap("btnVoyageTab");
            Device.Type(run.App.View<EditText>("txtDraught"), "");
            run.App.Tap("imgReload");
            Assert.True(Reloaded(), run.Config.ToString());
            Assert.Equal("2.6", Text("txtDraught"));
            run.App.Tap("btnShipSettingsTab");
            Assert.Equal("Normal", Device.Run(() => run.App.View<Spinner>("spRepRate").SelectedItem?.ToString()));
            run.App.Tap("btnOkAisVoyageSettings");
            Assert.Null(Device.Find("btnOkAisVoyageSettings"));
            Assert.Empty(Device.Errors);
        }

        [Fact]
        public void VoyageIsSavedAsShownOnALocaleWithADecimalCommaAndItsInlandShipTypeIsShownAgain()
        {
            using var run = new AisRun();
            run.ConnectBridge();
            var culture = Device.Run(() => System.Globalization.CultureInfo.CurrentCulture);
            Device.Run(() => System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("nl-NL"));
            try
            {
                OpenVoyageDialog(run);
                Device.Type(run.App.View<EditText>("txtENI"), "02345678");
                Device.Pick(run.App.View<Spinner>("spShipTypeEri"), 3);
                run.App.Tap("btnVoyageTab");
                Assert.Equal("2.6", Text("txtDraught"));
                run.App.Tap("btnOkAisVoyageSettings");
                Assert.Equal(2.6f, Device.Run(() => Android.App.Application.Context.GetSharedPreferences("AisVoyageSettings", Android.Content.FileCreationMode.Private).GetFloat("draught", 0)));

                // The own ship's data carries no inland type: the saved one is shown.
                OpenVoyageDialog(run);
                Assert.Equal("Pleasure craft", Device.Run(() => run.App.View<Spinner>("spShipTypeEri").SelectedItem.ToString()));
            }
            finally
            {
                Device.Run(() => System.Globalization.CultureInfo.CurrentCulture = culture);
            }
            Assert.Empty(Device.Errors);
        }

        [Fact]
        public void RefusedConnectionShowsErrorAndSwitchesAisOff()
        {
            using var run = new AisRun();
            // A range that is no number gives the default.
            run.Connect(Loopback.FreePort(), range: "2 km");
            Assert.True(Until(() => Toast("No Connection with AIS Host!!!")), Device.Describe());
            Device.WaitIdle();
            Thread.Sleep(1500);
            lock (Device.Toasts) Assert.Single(Device.Toasts, "No Connection with AIS Host!!!");
            Assert.Contains("periaisdisabled", Device.Describe());
            Assert.False(Device.Run(() => Android.App.Application.Context.GetSharedPreferences("MyAisAppSettings", Android.Content.FileCreationMode.Private).GetBoolean("aisActive", true)));
            Assert.Empty(Device.Errors);
        }

        [Fact]
        public void SavingTheSettingsAgainWhileOnBindsTheTransponderServiceAgain()
        {
            using var run = new AisRun();
            var log = new StringWriter();
            Device.Log = log;
            run.Connect(run.Serve());
            Assert.True(Until(() => Text("txtLat") != ""), Device.Describe());
            // Saved again while on: AIS restarts, and with it the transponder service it stops.
            run.App.Tap("tbtnAIS");
            run.App.Tap("btnSaveAisSettings");
            string[] transponder;
            lock (log) transponder = log.ToString().Split(Environment.NewLine).Where(l => l.StartsWith("D/AisTransponderService:")).ToArray();
            Assert.Equal("D/AisTransponderService: AisTransponderService started", transponder.Last());
            Assert.Empty(Device.Errors);
        }
    }
}
