using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FENREFEN;
using FENREFEN.Headless;
using SimpleFits;
using TalviRen.Drivers.Camera;
using Xunit;
using static Tests.FENREFEN.StandInWelteRia;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The WelteRia Series 5 focuser and rotator profiles set up by the program on its StandardOTA
    /// controller (WelteRiaControllerService), against the AUX bus stand-in over TCP.
    /// </summary>
    [Collection("FENREFEN start")]
    public class DevicesWelteRia
    {
        /// <summary>
        /// Fixes the controller profile to StandardOta. The lambda only sets which device slot to
        /// fill, and the caller owns the returned Process until TearDown.
        /// </summary>
        static Process StandardOta(Action<Ralrivik4Settings> select) => SetUp(App.DeviceProfiles.WelteRiaController_StandardOta, select);

        [Fact]
        public void FocuserConnectsEnablesAndGoesToAPosition()
        {
            var process = StandardOta(s => s.Device_Focuser1 = App.DeviceProfiles.WelteRiaSeries5Focuser1.ConfigID);
            try
            {
                Assert.True(App.Focuser.Exists(0, out var focuser));
                focuser.Connect();
                // One stopwatch bounds both waits, so the 20000 ms limit in the Goto loop counts
                // from before Connect and includes the time spent connecting.
                var sw = Stopwatch.StartNew();
                while (!focuser.IsConnected && sw.ElapsedMilliseconds < 5000) Thread.Sleep(50);
                Assert.True(focuser.IsConnected);
                // The drive is enabled before Goto, and the end of the test checks that it is
                // still enabled after the move.
                focuser.EnableDisableDrive(true);
                focuser.Goto(1500);
                while (System.Math.Abs(focuser.GetStatus().Position - 1500) > 1 && sw.ElapsedMilliseconds < 20000) Thread.Sleep(50);
                // The ±1 range matches the loop's exit test, so a loop that ended by arriving
                // always passes here.
                Assert.InRange(focuser.GetStatus().Position, 1499, 1501);
                Assert.True(focuser.GetStatus().IsEnabled);
            }
            finally
            {
                TearDown(process);
            }
        }

        /// <summary>The HTTP focuser routes, with the headless loop's focuser control publishing the status.</summary>
        [Fact]
        public void FocuserRoutesStopAGotoAndFindHome()
        {
            var stub = StandardOta(s => s.Device_Focuser1 = App.DeviceProfiles.WelteRiaSeries5Focuser1.ConfigID);
            // The control is registered on the HTTP server's events, and Iterate must keep running
            // for the focuser status to be published to /status.
            var control = new HeadlessFocusControl();
            control.RegisterHttpServerEvents();
            // A plain flag read by the loop thread and set in finally. The thread exits on its
            // next 50 ms check.
            bool done = false;
            new Thread(() => { while (!done) { control.Iterate(); Thread.Sleep(50); } }).Start();
            try
            {
                Get("/focuser/connect");
                WaitFor(() => Report("focuser.is_connected") == "true");
                Get("/focuser/enable");
                // Report with a second argument reads the key from that response body. A far
                // target of 20000 keeps the focuser moving when the Stop request arrives.
                Assert.Equal("true", Report("focuser.is_moving", Get("/focuser/goto?target=20000")));
                // The Stop response itself must already report the focuser as no longer moving.
                Assert.Equal("false", Report("focuser.is_moving", Get("/focuser/stop")));
                Thread.Sleep(500);
                // After 500 ms to settle, the position must be above 1 and at most 10000, so the
                // focuser moved but stopped well short of 20000.
                Assert.InRange(Num("focuser.position"), 1, 10000);

                Get("/focuser/find_home");
                WaitFor(() => Math.Abs(Num("focuser.position") - 2400) < 1, 30000); // the encoder value set after homing
                Assert.InRange(Num("focuser.position"), 2399, 2401);
            }
            finally
            {
                done = true;
                TearDown(stub);
            }
        }

        /// <summary>
        /// /autofocus/start with no focuser, then with the focuser and no camera: each run ends at once with its reason in
        /// the client's log; and the window's refresh writes the AutoFocus client configuration once a focuser is set up.
        /// </summary>
        [Fact]
        public void AutofocusEndsWithoutACameraAndTheClientConfigurationIsWritten()
        {
            // Starts autofocus for client c1, waits until it stops running and returns the
            // client's log split on '\n'. A log that ends in a newline therefore gives a final
            // empty element.
            string[] Run() { Get("/autofocus/start?client_id=c1"); WaitFor(() => Report("autofocus.is_running") == "false"); return Get("/autofocus/log?client_id=c1").Split('\n'); }
            // Runs before StandardOta, so no focuser is set up yet.
            Assert.Contains("Autofocus ended: no focuser connected", Run());

            var stub = StandardOta(s => s.Device_Focuser1 = App.DeviceProfiles.WelteRiaSeries5Focuser1.ConfigID);
            var form = Application.OpenForms.OfType<Ralrivik4MainForm>().Single();
            try
            {
                Get("/focuser/connect");
                WaitFor(() => Report("focuser.is_connected") == "true");
                // Exactly these three elements, so the c1 log holds only this run's lines and not
                // the earlier "no focuser" line.
                Assert.Equal(new[] { "Autofocus started", "Autofocus ended: no camera connected", "" }, Run());
                Assert.Equal("false", Report("autofocus.success"));

                // The file is deleted and the private flag is reset by reflection, so the next
                // refresh of the window has to write the file again.
                File.Delete(global::TalviRen.Paths.AutoFocusClientConfigFile);
                typeof(Ralrivik4MainForm).GetField("_hasWrittenAutoFocusConfig", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, false);
                // Application.DoEvents lets the form's timers and messages run while the test
                // waits for the file.
                WaitFor(() => { Application.DoEvents(); return File.Exists(global::TalviRen.Paths.AutoFocusClientConfigFile); });
                // 18230 is the HTTP port that the other tests in the collection call.
                Assert.Contains("ServerPort=18230", File.ReadAllLines(global::TalviRen.Paths.AutoFocusClientConfigFile));
            }
            finally
            {
                TearDown(stub);
            }
        }

        /// <summary>A camera driver that is not connected; each exposure is ready at once with a value above 32767.</summary>
        class Camera : CameraDriver
        {
            public override void Connect() => IsConnected = true;
            public override void Disconnect() => IsConnected = false;
            public override void Dispose() { }
            /// <summary>
            /// The exposure is ready for download at once, so autofocus never waits on it.
            /// </summary>
            public override void BeginExposure(ExposureParameters parameters) => ExposureState = ExposureState.ReadyForDownload;
            public override void AbortExposure() => ExposureState = ExposureState.Idle;
            /// <summary>
            /// A 1×2 image, [100, 40000]. 40000 does not fit a signed 16-bit value, so reading it
            /// back unchanged shows that the saved series was not clipped.
            /// </summary>
            public override int[,] DownloadImageYX() { ExposureState = ExposureState.Idle; return new[,] { { 100, 40000 } }; }
            public override ExposureState ExposureState { get; protected set; }
        }

        /// <summary>
        /// /autofocus/start connects the configured camera, saves the focus series without clipping it, and shows no
        /// best position of an earlier run while it runs.
        /// </summary>
        [Fact]
        public void AutofocusConnectsTheCameraAndSavesTheSeries()
        {
            var stub = StandardOta(s => s.Device_Focuser1 = App.DeviceProfiles.WelteRiaSeries5Focuser1.ConfigID);
            var camera = new Camera();
            // Removed again in finally before TearDown, so later tests see no camera.
            App.Camera.Set(camera);
            App.HttpServer.AutofocusBestPosition = 1234; // as an earlier run leaves it
            string folder = Path.Combine(global::TalviRen.Paths.Fenrefen.Images, "AutoFocus");
            try
            {
                Get("/focuser/connect");
                WaitFor(() => Report("focuser.is_connected") == "true");
                Get("/focuser/enable");
                // The response to start must already report 0, so the 1234 left from a run is
                // cleared when a new run begins.
                Assert.Equal("0", Report("autofocus.best_position", Get("/autofocus/start?client_id=c1")));
                WaitFor(() => Report("autofocus.is_running") == "false", 60000);
                // The log must contain the save of frame _05, so the series ran to at least five
                // saved frames.
                Assert.Contains("Saved " + Path.Combine(folder, "AutoFocus_05.fit"), Get("/autofocus/log?client_id=c1"));
                // Pixel [0,1] of the first frame must still hold 40000 after the FITS round trip.
                Assert.Equal(40000, new FitsImage(Path.Combine(folder, "AutoFocus_01.fit")).PixelsYX[0, 1]);
            }
            finally
            {
                App.Camera.Remove(camera);
                TearDown(stub);
            }
        }

        /// <summary>
        /// The HTTP rotator routes while the simulated mount tracks, with the headless loop's mount
        /// update and rotator iteration run here.
        /// </summary>
        [Fact]
        public void RotatorRoutesGoToMechanicalAndFieldAnglesAndDerotate()
        {
            var stub = StandardOta(s => s.Device_Rotator1 = App.DeviceProfiles.WelteRiaSeries5Rotator1.ConfigID);
            bool done = false;
            // Runs the mount update and rotator iteration every 5 ms until done. It is joined in
            // finally.
            var loop = new Thread(() => { while (!done) { App.MountManager.Update(); App.RotatorManager.Iterate(); Thread.Sleep(5); } });
            loop.Start();
            try
            {
                Get("/rotator/connect");
                WaitFor(() => Report("rotator.is_connected") == "true");
                Get("/rotator/enable");
                Get("/rotator/goto_mech?degs=-20");
                WaitFor(() => Report("rotator.is_slewing") == "false" && Report("rotator.is_moving") == "false");
                // Allows ±0.01 degrees around the mechanical target of -20.
                Assert.InRange(Num("rotator.mech_position_degs"), -20.01, -19.99);

                Get("/mount/connect"); Get("/mount/enable?axis=0"); Get("/mount/enable?axis=1");
                // The RA is one hour less than the local sidereal time, wrapped into 0–24. For
                // example, LMST 0.5 gives 23.5, which is an hour angle of one hour.
                Get("/mount/goto_ra_dec_j2000?ra_hours=" + (Num("site.lmst_hours") + 23) % 24 + "&dec_degs=30");
                // The field angle goto below happens only after the mount is tracking.
                WaitFor(() => Report("mount.is_tracking") == "true", 60000);
                Get("/rotator/goto_field?degs=100");
                WaitFor(() => Report("rotator.is_slewing") == "false", 30000);
                Assert.InRange(Num("rotator.field_angle_degs"), 99.9, 100.1);
                // The offset of -15 is applied to the field angle of 100, so the expected result
                // is 85 ± 0.2.
                Get("/rotator/offset?degs=-15");
                WaitFor(() => Report("rotator.is_slewing") == "false", 30000);
                double field = Num("rotator.field_angle_degs"), mech = Num("rotator.mech_position_degs");
                Assert.InRange(field, 84.8, 85.2);
                // Over 5 s of tracking, the field angle must stay within 0.01 degrees while the
                // mechanical position changes. This shows that the rotator is derotating.
                Thread.Sleep(5000);
                Assert.InRange(Num("rotator.field_angle_degs") - field, -0.01, 0.01);
                Assert.NotEqual(mech, Num("rotator.mech_position_degs"));
                Assert.Equal("true", Report("rotator.is_tracking_enabled"));
            }
            finally
            {
                // The rotator is stopped before the loop ends, and Join makes sure no Iterate call
                // runs after TearDown.
                Get("/rotator/stop");
                done = true;
                loop.Join();
                TearDown(stub);
            }
        }
    }
}
