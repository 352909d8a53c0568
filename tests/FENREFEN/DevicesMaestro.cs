/*
 * Tests the Maestro devices two ways: through the program's setup and HTTP API, and through
 * MaestroClient alone. Each test runs against a GoldMaestro drive process started on a free port.
 * StartStandIn launches that process with a space-separated list of axes, each axis name
 * optionally followed by colon-separated settings. WithStandIn points the shared controller
 * settings at the process, selects the device through a caller-supplied delegate, sets up and runs
 * the test body, then always deselects and kills the process. The delegate receives none at
 * teardown, so each caller decides what none means for its slots.
 */
using System;
using System.Diagnostics;
using System.Threading;
using FENREFEN;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;
using TalviRenMaestro;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The Maestro profiles (T600 mount through the HTTP API, WELVARIA focuser and rotator) on
    /// MaestroControllerService, and the Maestro client it drives, against the Gold Maestro stand-in
    /// (stubs/GoldMaestro) on 127.0.0.1.
    /// </summary>
    [Collection("FENREFEN start")]
    public class DevicesMaestro
    {
        /// <summary>Starts the stand-in with the given axes on a free port.</summary>
        static Process StartStandIn(string axes, out int port)
        {
            // The free port goes back through out, so callers can point the controller settings at
            // the port the process listens on.
            port = StandInWelteRia.FreePort();
            return StandInWelteRia.Start("GoldMaestro", "GoldMaestroStandIn", $"{port} {axes}");
        }

        /// <summary>Selects the device with the stand-in running the given axes, runs the job, selects "none" again.</summary>
        static void WithStandIn(string axes, Action<string> select, string configID, Action job)
        {
            var standIn = StartStandIn(axes, out int port);
            // The address is set before the device is selected and set up, so the setup pass
            // connects to this process.
            App.DeviceProfiles.MaestroController.Settings.IPAddress.Value = "127.0.0.1:" + port;
            select(configID);
            try
            {
                App.SetupSelectedDevices();
                job();
            }
            finally
            {
                // The delegate receives none here and turns it into whatever selection the caller
                // wants restored.
                select("none");
                App.SetupSelectedDevices();
                standIn.Kill();
            }
        }

        [Fact]
        public void T600MountConnectsEnablesSlewsAndTracks()
        {
            WithStandIn("a01:CA[18]=100000000:CA[41]=24:in1<0:in2>0 a02:CA[18]=100000000", id => App.Settings.Device_Mount = id, "Maestro.T600.Mount", () =>
            {
                StandInWelteRia.Get("/mount/connect"); StandInWelteRia.Get("/mount/enable?axis=0"); StandInWelteRia.Get("/mount/enable?axis=1");
                Assert.Equal("true", StandInAcr.Status("mount.axis0.is_enabled"));
                StandInWelteRia.Get("/mount/goto_alt_az?alt_degs=60&az_degs=30");
                // The loop body is empty: its condition rereads mount.is_slewing until it is no
                // longer true, at most 300 times.
                for (int i = 0; i < 300 && StandInAcr.Status("mount.is_slewing", 100) == "true"; i++) { }
                Assert.InRange(StandInAcr.Num("mount.altitude_degs"), 59.99, 60.01);
                // The RA is the local mean sidereal time plus 23 hours, modulo 24, which is one
                // hour less than LMST; for example, LMST 0.5 gives 23.5.
                StandInWelteRia.Get("/mount/goto_ra_dec_j2000?ra_hours=" + (StandInAcr.Num("site.lmst_hours") + 23) % 24 + "&dec_degs=30");
                for (int i = 0; i < 300 && StandInAcr.Status("mount.is_slewing", 100) == "true"; i++) { }
                // Axis 0's position is read before and after the later declination read; a change
                // between the two shows the mount is tracking.
                double az = StandInAcr.Num("mount.axis0.position_degs");
                Assert.InRange(StandInAcr.Num("mount.dec_j2000_degs", 2000), 29.99, 30.01);
                Assert.NotEqual(az, StandInAcr.Num("mount.axis0.position_degs"));
                Assert.Equal("true", StandInAcr.Status("mount.is_connected"));
            });
            // WithStandIn set the mount slot to none at teardown, so the simulated mount is
            // selected again here.
            App.Settings.Device_Mount = "Simulator.Mount";
            App.SetupSelectedDevices();
        }

        /// <summary>The WELVARIA mount with its instrument focuser and rotator selected, on a stand-in with axes a01-a04.</summary>
        static void WithWelvaria(Action job)
        {
            WithStandIn("a01:CA[18]=100000000:CA[41]=24:in1<0:in2>0 a02:CA[18]=100000000 a03:CA[18]=100000000:CA[41]=24:in1<0:in2>0 a04:in1>709270", id =>
            {
                // At teardown, none becomes the simulated mount for the mount slot and none for
                // the focuser and rotator. Any other id selects that mount together with the fixed
                // focuser and rotator profiles.
                App.Settings.Device_Mount = id == "none" ? "Simulator.Mount" : id;
                App.Settings.Device_Focuser1 = id == "none" ? "none" : "Maestro.PW1000Instrument.Focuser_1";
                App.Settings.Device_Rotator1 = id == "none" ? "none" : "Maestro.WELVARIA.Rotator_1";
            }, "Maestro.WELVARIA.Mount", job);
        }

        /// <summary>
        /// Polls every 20 ms until done holds or msec has passed, then asserts done once more, so a
        /// condition that turns true just after the time limit still passes.
        /// </summary>
        static void Until(Func<bool> done, int msec = 10000)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < msec) Thread.Sleep(20);
            Assert.True(done());
        }

        [Fact]
        public void WelvariaFocuserMovesAndFindsHome()
        {
            WithWelvaria(() =>
            {
                // Exists with index 0 has to find the focuser that WithWelvaria selected.
                Assert.True(App.Focuser.Exists(0, out var focuser));
                focuser.Connect();
                focuser.EnableDisableDrive(true);
                // Connect and enable only send requests; the test waits until the status reports
                // the drive enabled.
                Until(() => focuser.GetStatus().IsEnabled);
                focuser.Goto(1000);
                Until(() => Math.Abs(focuser.GetStatus().Position - 1000) < 0.01);
                focuser.FindHome();
                // Homing counts as done when the controller service's Axis[3] reports an
                // initialised position within 60 s; the test then expects the focuser to settle
                // within 1 of 2000.
                Until(() => App.MaestroControllerService.Exists(out var service) && service.Axis[3].IsPositionInitialized, 60000);
                Until(() => Math.Abs(focuser.GetStatus().Position - 2000) < 1);
            });
        }

        [Fact]
        public void WelvariaRotatorMoves()
        {
            WithWelvaria(() =>
            {
                Assert.True(App.Rotator.Exists(0, out var rotator));
                rotator.Connect();
                rotator.EnableDisableDrive(true);
                Until(() => rotator.GetStatus().IsEnabled);
                rotator.GotoMechPos(30);
                Until(() => Math.Abs(rotator.GetStatus().Position - 30) < 0.01);
            });
        }

        [Fact]
        public void ConnectsEnablesMovesAndReadsDriveCommands()
        {
            // Four axes with no settings. Axis is indexed from 0, so Axis[3] exists and Axis[4] is
            // null.
            var standIn = StartStandIn("a01 a02 a03 a04", out int port);
            var maestro = new MaestroClient();
            try
            {
                maestro.Connect("127.0.0.1:" + port);
                Assert.NotNull(maestro.Axis[3]);
                Assert.Null(maestro.Axis[4]);

                // The client starts in pre-operational mode and is switched to operational mode
                // before any axis is enabled or moved.
                Assert.Equal(OperationMode.PreOperationalMode, maestro.GetOperationMode());
                maestro.EnableOperationalMode();
                Assert.Equal(OperationMode.OperationalMode, maestro.GetOperationMode());

                var axis = maestro.Axis[1];
                axis.EnableMotor();
                axis.Goto(400, 1000);
                // After 100 ms the move to 400 counts is expected to be under way: the motor
                // enabled, the axis in discrete motion, and the position strictly between 1 and
                // 399 counts.
                Thread.Sleep(100);
                // Bulk status is read here with null and below with an index list; both results
                // are looked up by axis index 1.
                var moving = maestro.GetBulkStatusByAxisIndex(null).Axis[1];
                Assert.True(moving.IsMotorEnabled);
                Assert.True(moving.AxisStatus.HasFlag(MC_STATE_SINGLE.DISCRETE_MOTION));
                Assert.InRange(moving.PosCounts, 1, 399);
                Thread.Sleep(500);
                // After a further 500 ms the axis is expected to sit exactly on the target.
                Assert.Equal(400, maestro.GetBulkStatusByAxisIndex(new[] { 1 }).Axis[1].PosCounts);

                // GetElmoInt returns 24 both for the assignment and for the plain query, so the
                // value written is the value read back.
                Assert.Equal(24, axis.GetElmoInt("CA[41]=24"));
                Assert.Equal(24, axis.GetElmoInt("CA[41]"));
            }
            finally
            {
                maestro.Disconnect();
                standIn.Kill();
            }
        }
    }
}
