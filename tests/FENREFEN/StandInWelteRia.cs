using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using FENREFEN;
using FENREFEN.Devices.Profiles;
using FENREFEN.GUI.Controls;
using FENREFEN.Services.FanService;
using FENREFEN.Services.HeaterService;
using FENREFEN.Settings;
using TalviRen.Hardware.Solvavo;
using VelriNor;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The WelteRia LargeOTA controller's devices set up by the program (OTA accessory, mirror cover,
    /// M3 port selector) on WelteRiaControllerService, against the AUX bus stand-in over TCP.
    /// </summary>
    [Collection("FENREFEN start")]
    public class StandInWelteRia
    {
        /// <summary>
        /// This polls every 50 ms until done is true or ms (default 15 s) has passed, and it
        /// returns quietly on timeout, so the caller's following assertion is what reports a
        /// failure.
        /// </summary>
        internal static void WaitFor(Func<bool> done, int ms = 15000)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < ms) Thread.Sleep(50);
        }

        /// <summary>
        /// Port 18230 is the HttpServer.Port written by FenrefenStartup; a new WebClient is made
        /// per call, and a non-success reply throws WebException.
        /// </summary>
        internal static string Get(string path) => new WebClient().DownloadString("http://127.0.0.1:18230" + path);

        /// <summary>One key of the status report: of the text given, or of a new /status.</summary>
        internal static string Report(string key, string report = null)
        {
            // The report is key=value lines; matching "key=" rather than key alone stops
            // "fan.fan1.is_on" from matching a longer key that begins with it.
            // "mount.azimuth_degs=285.000\r" yields "285.000", as Trim also drops a trailing \r. A
            // missing key throws from First.
            return (report ?? Get("/status")).Split('\n').First(l => l.StartsWith(key + "=")).Substring(key.Length + 1).Trim();
        }

        /// <summary>
        /// Unlike StandInAcr.Num, this reads without pumping any update loops.
        /// </summary>
        internal static double Num(string key) => double.Parse(Report(key), CultureInfo.InvariantCulture);

        internal static int FreePort()
        {
            var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        internal static Process Start(string folder, string exe, string args)
        {
            // The path goes four levels up from the test output folder to
            // stubs/<folder>/bin/Debug/net48/<exe>.exe, which is run under mono.
            string path = System.IO.Path.GetFullPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../stubs", folder, "bin/Debug/net48", exe + ".exe"));
            var stub = Process.Start(new ProcessStartInfo("mono", $"\"{path}\" {args}") { UseShellExecute = false, RedirectStandardOutput = true });
            stub.StandardOutput.ReadLine();
            return stub;
        }

        /// <summary>Points the controller at a new stand-in and sets up the devices that select chooses.</summary>
        internal static Process SetUp(WelteRiaControllerDeviceProfile controller, Action<Ralrivik4Settings> select)
        {
            int port = FreePort();
            var stub = Start("WelteRiaAux", "WelteRiaAuxStandIn", port.ToString());
            controller.Settings.ConnectionMethod.Value = ConnectionMethod.Ethernet;
            controller.Settings.IPAddress.Value = "127.0.0.1:" + port;
            select(App.Settings);
            App.SetupSelectedDevices();
            return stub;
        }

        internal static void TearDown(Process stub)
        {
            var s = App.Settings;
            // The chained assignment sets all four slots to "none"; the mount slot is left as it
            // is.
            s.Device_Focuser1 = s.Device_Rotator1 = s.Device_OtaAccessory1 = s.Device_MirrorCover1 = "none";
            App.SetupSelectedDevices();
            stub.Kill();
        }

        /// <summary>
        /// Selects the LargeOTA accessory and mirror cover; the tests then look up M3, fans,
        /// heaters and temperatures through App.
        /// </summary>
        static Process SetUpLargeOta() => SetUp(App.DeviceProfiles.WelteRiaController_LargeOta, s =>
        {
            s.Device_OtaAccessory1 = App.DeviceProfiles.WelteRiaOtaAccessory_LargeOta.ConfigID;
            s.Device_MirrorCover1 = App.DeviceProfiles.WelteRiaMirrorCover_LargeOta.ConfigID;
        });

        [Fact]
        public void LargeOtaControllerRunsM3FansHeatersTemperaturesAndMirrorCover()
        {
            var stub = SetUpLargeOta();
            try
            {
                Assert.True(App.WelteRiaControllerService_LargeOta.Exists(out var service));
                // The service is connected directly, and M3 is waited on until it reports
                // connected before the port change.
                service.Connect();
                Assert.True(App.M3.Exists(out var m3));
                WaitFor(() => m3.GetStatus().IsConnected);
                m3.GotoPort(2);
                WaitFor(() => m3.GetStatus().CurrentPort == 2);
                Assert.Equal(2, m3.GetStatus().CurrentPort);

                Assert.True(App.FanController.Exists(out var fans));
                var role = fans.GetStatus().Fans.First().Role;
                fans.SetFan(role, true);
                WaitFor(() => fans.GetStatus().GetByRole(role).IsOn);
                Assert.True(fans.GetStatus().GetByRole(role).IsOn);

                Assert.True(App.HeaterController.Exists(out var heaters));
                var heater = heaters.GetStatus().Heaters.First().Role;
                heaters.SetPower(heater, 40);
                // The wait is on PowerPercent rising above zero; IsOn is then asserted.
                WaitFor(() => heaters.GetStatus().GetHeater(heater).PowerPercent > 0);
                Assert.True(heaters.GetStatus().GetHeater(heater).IsOn);

                WaitFor(() => App.TemperatureInterfaces.GetAllValidTempSensors().Count > 0);
                Assert.NotEmpty(App.TemperatureInterfaces.GetAllValidTempSensors());

                Assert.True(App.MirrorCover.Exists(out var cover));
                cover.Open();
                // The cover gets 20 s to report fully open.
                WaitFor(() => cover.GetStatus().OverallState == ShutterOverallState.Open, 20000);
                Assert.Equal(ShutterOverallState.Open, cover.GetStatus().OverallState);
            }
            finally
            {
                TearDown(stub);
            }
        }

        [Fact]
        public void MirrorCoverRoutesOpenStopCloseAndResetFaults()
        {
            var stub = SetUpLargeOta();
            try
            {
                Get("/mirrorcover/connect");
                WaitFor(() => Report("mirrorcover.is_connected") == "true");
                Get("/mirrorcover/open");
                // Stopping during Opening must leave the cover PartlyOpen, a state that a finished
                // open or close would not report.
                WaitFor(() => Report("mirrorcover.overall_state_name") == "Opening");
                Get("/mirrorcover/stop");
                WaitFor(() => Report("mirrorcover.overall_state_name") == "PartlyOpen");
                Assert.Equal("PartlyOpen", Report("mirrorcover.overall_state_name"));
                Get("/mirrorcover/close");
                WaitFor(() => Report("mirrorcover.overall_state_name") == "Closed", 20000);
                // The final state is read from the body that reset_faults returns, so that route
                // both runs and returns a status report.
                Assert.Equal("Closed", Report("mirrorcover.overall_state_name", Get("/mirrorcover/reset_faults")));
            }
            finally
            {
                TearDown(stub);
            }
        }

        [Fact]
        public void FanAndHeaterRoutesAndTemperaturesInTheStatusReport()
        {
            var stub = SetUpLargeOta();
            try
            {
                Get("/fans/connect");
                // This waits for at least one sensor and for the fan connection together, before
                // any fan route is used.
                WaitFor(() => Report("temperature.num_sensors") != "0" && Report("fan.is_connected") == "true");
                // With no roles, turn_on switches both fans on; turning off role m1rear then
                // affects only fan2 (M1RearFans), and fan1 stays on.
                Get("/fans/turn_on");
                WaitFor(() => Report("fan.fan2.is_on") == "true");
                Get("/fans/turn_off?roles=m1rear");
                WaitFor(() => Report("fan.fan2.is_on") == "false");
                Assert.Equal("M1RearFans", Report("fan.fan2.role"));
                Assert.Equal("true", Report("fan.fan1.is_on"));

                Assert.Equal("M1Mirror", Report("temperature.sensor0.role"));
                // The m1 mirror reading is recorded first, then heating m1 at 40 % must raise
                // sensor0 by more than 0.2 °C.
                double mirror = Num("temperature.sensor0.temperature_c");
                Get("/heaters/set_power?role=m1&power=40");
                WaitFor(() => Report("heater.heater1.power_pct") == "40");
                WaitFor(() => Num("temperature.sensor0.temperature_c") > mirror + 0.2);
                Assert.True(Num("temperature.sensor0.temperature_c") > mirror + 0.2);
            }
            finally
            {
                TearDown(stub);
            }
        }

        /// <summary>The three VelriNor forms from the mirror-cover tab's Tools menu, on the controller's shutter board.</summary>
        [Fact]
        public void MirrorCoverTabOpensTheShutterFormsInEngineeringMode()
        {
            var stub = SetUpLargeOta();
            // The tab is hosted in a new plain form and shown, so that its menu can be displayed
            // against it.
            var form = new Form();
            var tab = new ucMirrorCoverControl { Dock = DockStyle.Fill };
            form.Controls.Add(tab);
            form.Show();
            try
            {
                Get("/mirrorcover/connect");
                WaitFor(() => Report("mirrorcover.is_connected") == "true");
                // Exactly one menu button must be among the tab's direct child controls; otherwise
                // Single throws.
                var menu = tab.Controls.OfType<global::AltaNix.Controls.ucMenuButton>().Single().Menu;
                menu.Show(tab, Point.Empty);
                // Outside engineering mode the "Low-level control" item is shown as not Available.
                Assert.False(menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Low-level control").Available);
                menu.Close();

                App.IsEngineeringModeEnabled = true;
                menu.Show(tab, Point.Empty);
                // Once engineering mode is on, each of the three items is clicked, and each must
                // open its own form.
                foreach (var text in new[] { "Low-level control", "Demo mode", "Adjust limits" })
                    menu.Items.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();
                // Pending window messages are processed before OpenForms is checked.
                Application.DoEvents();
                Assert.Single(Application.OpenForms.OfType<DemoModeForm>());
                Assert.Single(Application.OpenForms.OfType<SetLimitsForm>());
                var lowLevel = Application.OpenForms.OfType<LowLevelControlForm>().Single();
                Tests.VelriNor.VelriNorTests.Click(lowLevel, "Status");
                // The status text is read from the low-level form's multiline text box after its
                // Status button is clicked.
                Assert.Contains("Lim: STATUS_CLOSED", Tests.VelriNor.VelriNorTests.Find<TextBox>(lowLevel, c => c.Multiline).Text);
            }
            finally
            {
                App.IsEngineeringModeEnabled = false;
                // The list is copied with ToList because closing a form removes it from OpenForms
                // during the loop.
                foreach (var open in Application.OpenForms.Cast<Form>().ToList())
                    open.Close();
                TearDown(stub);
            }
        }
    }
}
