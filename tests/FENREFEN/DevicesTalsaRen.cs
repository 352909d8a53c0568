/*
 * Runs the TalsaRen device profiles against a TalsaRen drive process started per test with a
 * space-separated list of drives, driving them mostly through the program's HTTP API. WithStandIn
 * starts that process and waits for its first output line, then selects the requested devices. It
 * also starts a background thread that keeps updating the mount, rotator and headless focus loops
 * until the test body returns, and stops and joins that thread before restoring the simulated
 * mount and killing the process. Status and Num poll the report until a condition holds or time
 * runs out. On a timeout they return the last reading rather than failing, so the assertions that
 * follow decide the outcome.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using FENREFEN;
using FENREFEN.Headless;
using FENREFEN.Services;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// TalsaRen profiles set up by the program (the T600 and WELVARIA mounts through MountManager,
    /// the WELVARIA focuser and rotator, the Enclosure700 dome through DomeManager) on
    /// TalsaRenControllerService, against the TalsaRen stand-in on 127.0.0.1:5500, driven through
    /// the HTTP API that the program's start opened, with the headless loop run here.
    /// </summary>
    [Collection("FENREFEN start")]
    public class DevicesTalsaRen
    {
        /// <summary>
        /// Created on first use and shared by all tests, so its HTTP event handlers are registered
        /// only once however many tests run.
        /// </summary>
        static readonly Lazy<HeadlessFocusControl> _focus = new Lazy<HeadlessFocusControl>(() =>
        {
            var focus = new HeadlessFocusControl();
            focus.RegisterHttpServerEvents();
            return focus;
        });

        /// <summary>The dome drives: 12,322 shutter counts a degree, open at 5 degrees.</summary>
        const string Dome = "DomeRotation:CA[18]=4096 DomeShutter:CA[18]=4096,UI[11]=61611";

        /// <summary>
        /// Selects the devices with the stand-in running the given drives and the headless loop
        /// running, runs the job, then selects the simulated mount and no other device again.
        /// </summary>
        static void WithStandIn(string axes, Action job, string mount = "none", string focuser = "none", string rotator = "none", string dome = "none")
        {
            // The stub's first output line is read before anything connects, as a sign that it is
            // ready.
            var stub = Tests.Stubs.TalsaRenTests.StartStub("TalsaRen", axes);
            stub.StandardOutput.ReadLine();
            App.DeviceProfiles.TalsaRenController.Settings.IPAddress.Value = "127.0.0.1";
            // Sets all four slots and then runs a single setup pass, so each change of selection
            // is applied in one step.
            void Select(string m, string f, string r, string d)
            {
                App.Settings.Device_Mount = m;
                App.Settings.Device_Focuser1 = f;
                App.Settings.Device_Rotator1 = r;
                App.Settings.Device_Dome1 = d;
                App.SetupSelectedDevices();
            }
            Select(mount, focuser, rotator, dome);
            bool done = false;
            // Updates the managers and the focus control every 5 ms, so commands sent through the
            // HTTP API make progress while the test body waits.
            var loop = new Thread(() =>
            {
                while (!done)
                {
                    App.MountManager.Update();
                    App.RotatorManager.Iterate();
                    _focus.Value.Iterate();
                    Thread.Sleep(5);
                }
            });
            loop.Start();
            try
            {
                job();
            }
            finally
            {
                // The flag is set and the thread joined before the devices are deselected, so no
                // update runs while they are being torn down.
                done = true;
                loop.Join();
                Select("Simulator.Mount", "none", "none", "none");
                stub.Kill();
            }
        }

        /// <summary>Reads one key of the status report once it meets the condition, or after the time.</summary>
        static string Status(string key, Func<string, bool> until = null, int msec = 0)
        {
            var sw = Stopwatch.StartNew();
            while (true)
            {
                string value = StandInWelteRia.Report(key);
                // With msec 0 the first reading is returned at once. Otherwise the report is
                // reread every 100 ms until the until condition accepts a value or msec has
                // passed. A null condition never ends the wait early, and a value read at timeout
                // is returned as it is.
                if (sw.ElapsedMilliseconds >= msec || (until?.Invoke(value) ?? false))
                    return value;
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Returns once a reading is within 0.01 of near, or the last reading after msec. For
        /// example, Num("focuser.position", 2000, 5000) returns as soon as 1999.995 is read. Both
        /// the condition and the result are parsed with the invariant culture.
        /// </summary>
        static double Num(string key, double near, int msec) =>
            double.Parse(Status(key, v => Math.Abs(double.Parse(v, CultureInfo.InvariantCulture) - near) < 0.01, msec), CultureInfo.InvariantCulture);

        [Fact]
        public void MountConnectsEnablesSlewsToRaDecAndTracks()
        {
            WithStandIn("MountAxis0 MountAxis1", () =>
            {
                StandInWelteRia.Get("/mount/connect");
                StandInWelteRia.Get("/mount/enable?axis=0");
                StandInWelteRia.Get("/mount/enable?axis=1");
                Assert.Equal("true", Status("mount.axis1.is_enabled", v => v == "true", 2000));
                // No condition and no time limit, so this is a single read of the current sidereal
                // time.
                string lmst = Status("site.lmst_hours");
                // An RA equal to LMST puts the target on the meridian; there the test expects an
                // altitude between 75 and 76 degrees.
                StandInWelteRia.Get("/mount/goto_ra_dec_apparent?ra_hours=" + lmst + "&dec_degs=60");
                Assert.Equal("true", Status("mount.is_tracking", v => v == "true", 30000));
                Assert.InRange(double.Parse(Status("mount.altitude_degs"), CultureInfo.InvariantCulture), 75, 76);
            }, mount: "TalsaRen.T600.Mount");
        }

        [Fact]
        public void FocuserGoesToAPosition()
        {
            WithStandIn("MountAxis0 MountAxis1 Focuser1", () =>
            {
                StandInWelteRia.Get("/focuser/connect");
                StandInWelteRia.Get("/focuser/enable");
                StandInWelteRia.Get("/focuser/goto?target=2000");
                // Precision 2 compares the two values rounded to two decimal places.
                Assert.Equal(2000, Num("focuser.position", 2000, 5000), 2);
                StandInWelteRia.Get("/focuser/goto?target=0");
                // The stop request is passed as an argument, so it is sent before the is_moving
                // report is read.
                Assert.Equal("false", StandInWelteRia.Report("focuser.is_moving", StandInWelteRia.Get("/focuser/stop")));
                // Two readings 300 ms apart have to match, which shows the focuser has stopped.
                // Lying strictly between 1 and 1999 shows it stopped partway from 2000 toward 0.
                double stopped = double.Parse(Status("focuser.position", null, 300), CultureInfo.InvariantCulture);
                Assert.Equal(stopped, double.Parse(Status("focuser.position", null, 300), CultureInfo.InvariantCulture));
                Assert.InRange(stopped, 1, 1999);
            }, mount: "TalsaRen.WELVARIA.Mount", focuser: "TalsaRen.PW1000Instrument.Focuser_1");
        }

        [Fact]
        public void RotatorGoesToAMechanicalAngle()
        {
            WithStandIn("MountAxis0 MountAxis1 Rotator1", () =>
            {
                StandInWelteRia.Get("/rotator/connect");
                StandInWelteRia.Get("/rotator/enable");
                StandInWelteRia.Get("/rotator/goto_mech?degs=30");
                Assert.Equal(30, Num("rotator.mech_position_degs", 30, 5000), 2);
            }, mount: "TalsaRen.WELVARIA.Mount", rotator: "TalsaRen.WELVARIA.Rotator_1");
        }

        [Fact]
        public void DomeAloneConnectsToItsController()
        {
            WithStandIn("DomeRotation DomeShutter", () =>
            {
                // Connects through DomeManager directly rather than through the HTTP API, then
                // checks that the shared controller service has both dome axes by role.
                App.DomeManager.Connect();
                Assert.True(App.DomeManager.IsConnected);
                Assert.True(App.TalsaRenControllerService.Exists(out var service));
                Assert.True(service.Axis[AxisRole.DomeRotation].Exists);
                Assert.True(service.Axis[AxisRole.DomeShutter].Exists);
            }, dome: "TalsaRen.Enclosure700.Dome");
        }

        [Fact]
        public void DomeRotationGoesToAnAzimuth()
        {
            WithStandIn(Dome, () =>
            {
                StandInWelteRia.Get("/dome/connect");
                // The return value is ignored, so a timeout here does not fail the test; the final
                // assertion does.
                Status("dome.is_connected", v => v == "true", 10000);
                StandInWelteRia.Get("/dome/rotation/enable");
                Status("dome.rotation.is_enabled", v => v == "true", 10000);
                StandInWelteRia.Get("/dome/rotation/goto?position_degs=30");
                Assert.Equal(30, Num("dome.rotation.position_degs", 30, 20000), 2);
            }, dome: "TalsaRen.Enclosure700.Dome");
        }

        [Fact]
        public void DomeRotationFollowsTheMount()
        {
            WithStandIn("MountAxis0 MountAxis1 " + Dome, () =>
            {
                StandInWelteRia.Get("/mount/connect");
                StandInWelteRia.Get("/dome/rotation/enable");
                StandInWelteRia.Get("/dome/rotation/goto?position_degs=30");
                // Waits for the dome to reach 30 degrees first, so a move back to 0 can only come
                // from following the mount.
                Num("dome.rotation.position_degs", 30, 5000);
                StandInWelteRia.Get("/dome/rotation/follow");
                Assert.Equal(0, Num("dome.rotation.position_degs", 0, 5000), 2);
            }, mount: "TalsaRen.T600.Mount", dome: "TalsaRen.Enclosure700.Dome");
        }

        [Fact]
        public void ShutterOpensAndCloses()
        {
            WithStandIn(Dome, () =>
            {
                StandInWelteRia.Get("/dome/connect");
                Status("dome.is_connected", v => v == "true", 10000);
                StandInWelteRia.Get("/dome/shutter/enable");
                Status("dome.shutter.is_enabled", v => v == "true", 10000);
                StandInWelteRia.Get("/dome/shutter/open");
                Assert.Equal("true", Status("dome.shutter.is_open", v => v == "true", 20000));
                StandInWelteRia.Get("/dome/shutter/close");
                Assert.Equal("true", Status("dome.shutter.is_closed", v => v == "true", 20000));
            }, dome: "TalsaRen.Enclosure700.Dome");
        }

        [Fact]
        public void EnclosureFanSwitchesAndIsReadBackOnConnect()
        {
            WithStandIn(Dome, () =>
            {
                StandInWelteRia.Get("/dome/connect");
                StandInWelteRia.Get("/dome/fan/on");
                // Gives the fan command time to take effect before disconnecting. After
                // reconnecting the fan is expected to read on, so its state is read back on
                // connect.
                Thread.Sleep(300);
                StandInWelteRia.Get("/dome/disconnect");
                StandInWelteRia.Get("/dome/connect");
                // No condition or time limit, so this is one immediate read after the reconnect.
                Assert.Equal("true", Status("dome.fan0.is_on"));
                StandInWelteRia.Get("/dome/fan/off");
                Assert.Equal("false", Status("dome.fan0.is_on"));
            }, dome: "TalsaRen.Enclosure700.Dome");
        }
    }
}
