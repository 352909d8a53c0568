/*
 * Drives the L500 mount through the program's MountManager against a drive process whose port
 * comes from the ElmoStandIn class fixture, which all tests in the class share. WithLMount points
 * the shared controller settings at that port, selects and connects the mount, enables both axes
 * and waits for them. It then hands the controller service to the test body and selects the
 * simulated mount again afterwards. Every wait goes through RunUntil, which calls
 * MountManager.Update and pumps window messages between checks, so the mount manager advances on
 * the test thread while the test waits.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FENREFEN;
using FENREFEN.Forms;
using FENREFEN.Services;
using TalviRen.Astro;
using TalviRen.UserControls;
using Tests.Stubs;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The L-mount profile set up by the program (Elmo.L500.Mount with the shared Elmo.Controller) on
    /// ElmoControllerService, over Ethernet to the Elmo drive stand-in (stubs/Elmo) on 127.0.0.1.
    /// </summary>
    [Collection("FENREFEN start")]
    public class DevicesElmo : IClassFixture<ElmoStandIn>
    {
        /// <summary>
        /// Injected by xUnit; it supplies the port the drive process listens on.
        /// </summary>
        readonly ElmoStandIn _standIn;
        public DevicesElmo(ElmoStandIn standIn) { _standIn = standIn; }

        /// <summary>
        /// Returns true as soon as done holds and false after timeoutMsec; callers assert the
        /// result. One call passes a condition that never holds, just to keep updating for a fixed
        /// time.
        /// </summary>
        static bool RunUntil(Func<bool> done, int timeoutMsec = 20000)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMsec)
            {
                App.MountManager.Update();
                // Pumps the Windows Forms message queue so that forms, and any work posted to the
                // UI thread, make progress during the wait.
                Application.DoEvents();
                if (done()) return true;
                Thread.Sleep(10);
            }
            return false;
        }

        /// <summary>Selects the L500 mount on the stand-in, connects and enables it, runs the job, selects the simulator again.</summary>
        void WithLMount(Action<ElmoControllerService> job)
        {
            var controller = App.DeviceProfiles.ElmoController.Settings;
            // Ethernet to the fixture's port on the loopback address is how the shared controller
            // reaches the drive process.
            controller.ConnectionMethod.Value = global::FENREFEN.Settings.ConnectionMethod.Ethernet;
            controller.IPAddress.Value = "127.0.0.1:" + _standIn.Port;
            controller.AutoBackUpDriveParameters.Value = false;
            App.Settings.Device_Mount = "Elmo.L500.Mount";
            try
            {
                App.SetupSelectedDevices();
                App.MountManager.Connect();
                // Exists both checks that setup created the service and returns it for the axis
                // checks and the test body.
                Assert.True(App.ElmoControllerService.Exists(out var service));
                Assert.True(service.IsConnected);
                App.MountManager.SetAxisEnabled(0, true);
                App.MountManager.SetAxisEnabled(1, true);
                // Both axes have to report energized within the default 20 s before the test body
                // runs.
                Assert.True(RunUntil(() => service.Axis[0].IsEnergized && service.Axis[1].IsEnergized));
                job(service);
            }
            finally
            {
                // Restoring the simulated mount in finally keeps the shared App state usable for
                // the rest of the collection even when the test body fails.
                App.Settings.Device_Mount = "Simulator.Mount";
                App.SetupSelectedDevices();
            }
        }

        [Fact]
        public void LMountConnectsEnablesGoesToAStarAndTracksIt()
        {
            WithLMount(service =>
            {
                // On the meridian, 30 degrees past the zenith to the north: inside both axes' software limits.
                App.MountManager.GotoRaDecApp(RaDec.FromRads(App.MountManager.LstNow.Rads, (App.MountManager.PointXP.Latitude + 30) * Math.PI / 180));
                Assert.True(RunUntil(() => App.MountManager.IsTracking));
                double before = service.Axis[0].MotorPosition.Degs;
                // A condition that never holds runs the update loop for a full second of tracking.
                RunUntil(() => false, 1000);
                Assert.True(App.MountManager.IsTracking);
                // A change in axis 0's motor position over that second shows that tracking moves
                // the axis.
                Assert.NotEqual(before, service.Axis[0].MotorPosition.Degs);
            });
        }

        [Fact]
        public void LMountFindsHomeOnBothAxes()
        {
            WithLMount(service =>
            {
                // Homing is started through the program's HTTP API; both axes get up to 60 s to
                // initialise their positions.
                StandInWelteRia.Get("/mount/find_home");
                Assert.True(RunUntil(() => service.Axis[0].IsPositionInitialized && service.Axis[1].IsPositionInitialized, 60000));
                // The index mark reads 0 (no home position set); the axis stops past it from the L-mount homing speed (10 degrees/s
                // at SD 10: 5 degrees), the azimuth searching it below its region sensor's edge, the altitude above.
                Assert.True(RunUntil(() => Math.Abs(service.Axis[0].EstimatedMotorVelocityPerSec.Degs) + Math.Abs(service.Axis[1].EstimatedMotorVelocityPerSec.Degs) < 0.01));
                Assert.InRange(service.Axis[0].MotorPosition.Degs, -5.5, -4.5);
                Assert.InRange(service.Axis[1].MotorPosition.Degs, 4.5, 5.5);
            });
        }

        [Fact]
        public void TerminalSendsARawCommandToTheChosenDriveAndShowsTheReply()
        {
            WithLMount(service =>
            {
                using (var form = new ElmoTerminalForm())
                {
                    form.Show();
                    // The terminal and the axis radio button are private fields read by
                    // reflection, so renaming either field in ElmoTerminalForm breaks this test.
                    var terminal = (ucTextTerminal)typeof(ElmoTerminalForm).GetField("terminal", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    ((RadioButton)typeof(ElmoTerminalForm).GetField("radioButtonAxis1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).Checked = true;
                    // The test expects the drive's reply to SN[4] to contain 40101, and its reply
                    // to XQ to contain ERROR.
                    terminal.CommandText = "SN[4]";
                    terminal.EnterCommand();
                    Assert.True(RunUntil(() => terminal.OutputText.Contains("40101")));
                    terminal.CommandText = "XQ";
                    terminal.EnterCommand();
                    Assert.True(RunUntil(() => terminal.OutputText.Contains("ERROR")));
                }
            });
        }

        [Fact]
        public void Cdk700_047_M3GoesToThePortInTheDriveUserVariableAndReportsIt()
        {
            WithLMount(service =>
            {
                // Calls the HTTP endpoint on port 18230 directly: first it asks for M3 port 2,
                // then it reads the status text.
                var web = new WebClient();
                web.DownloadString("http://127.0.0.1:18230/cdk700_047/m3/goto?port=2");
                // Waits for the controller service to report the new M3 port before reading the
                // status, so the status reflects the finished move.
                Assert.True(RunUntil(() => service.CurrentM3Port == 2));
                string status = web.DownloadString("http://127.0.0.1:18230/cdk700_047/m3/status");
                Assert.Contains("m3.port=2", status);
                Assert.Contains("m3.status=OK", status);
            });
        }
    }
}
