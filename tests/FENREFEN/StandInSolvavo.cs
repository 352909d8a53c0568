using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FENREFEN;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The SOLVAVO IRF90 focuser and rotator, and the Delta-T dew controller, set up by the program on
    /// their serial services, against the AUX bus stand-in on the far end of a socat pseudo-terminal pair.
    /// </summary>
    [Collection("FENREFEN start")]
    public class StandInSolvavo
    {
        /// <summary>
        /// A random name under the temp folder keeps runs apart; socat creates the two symlinks
        /// name0 and name1, and raw with echo=0 passes bytes through unchanged without echoing them
        /// back.
        /// </summary>
        static (Process socat, Process stub, string tty) StartOnPty()
        {
            string link = Path.Combine(Path.GetTempPath(), "aux-" + Guid.NewGuid().ToString("N"));
            var socat = Process.Start(new ProcessStartInfo("socat",
                $"pty,raw,echo=0,link={link}0 pty,raw,echo=0,link={link}1") { UseShellExecute = false });
            StandInWelteRia.WaitFor(() => File.Exists(link + "1"), 5000);
            return (socat, StandInWelteRia.Start("WelteRiaAux", "WelteRiaAuxStandIn", $"--tty {link}1"), link + "0");
        }

        /// <summary>The SOLVAVO controller on the stand-in, the IRF90 focuser selected and connected over HTTP.</summary>
        static void WithIrfFocuser(Action job)
        {
            var (socat, stub, tty) = StartOnPty();
            // The serial port is set before SetupSelectedDevices, so that the controller service
            // built there opens the pty.
            App.DeviceProfiles.SolvavoController_1.Settings.SerialPort.Value = tty;
            App.Settings.Device_Focuser1 = App.DeviceProfiles.SolvavoIRF90Focuser.ConfigID;
            try
            {
                App.SetupSelectedDevices();
                StandInWelteRia.Get("/focuser/connect");
                StandInWelteRia.WaitFor(() => StandInAcr.Status("focuser.is_connected") == "true");
                job();
            }
            finally
            {
                App.Settings.Device_Focuser1 = "none";
                App.SetupSelectedDevices();
                stub.Kill();
                socat.Kill();
            }
        }

        [Fact]
        public void IrfFocuserStopsThroughTheHttpApi() => WithIrfFocuser(() =>
        {
            double start = StandInAcr.Num("focuser.position");
            // The target is 3000 steps past the start, and the test waits until the focuser has
            // gone more than 100, so that the stop lands mid-move.
            StandInWelteRia.Get("/focuser/goto?target=" + (start + 3000));
            StandInWelteRia.WaitFor(() => StandInAcr.Num("focuser.position") > start + 100);
            StandInWelteRia.Get("/focuser/stop");
            // Status with 1000 ms pumps the loops for a full second before is_moving is sampled.
            Assert.Equal("false", StandInAcr.Status("focuser.is_moving", 1000));
            double stopped = StandInAcr.Num("focuser.position");
            // The second reading must be within ±1 of the first and capped at start+2999. With
            // start 0 and stopped at 640 the range is 639..641; had it reached 3000 the range
            // would be 2999..2999, and the test fails.
            Assert.InRange(StandInAcr.Num("focuser.position"), stopped - 1, Math.Min(stopped + 1, start + 2999));
        });

        [Fact]
        public void IrfFocuserHomedDuringAGotoNoLongerReportsTheGoto() => WithIrfFocuser(() =>
        {
            double start = StandInAcr.Num("focuser.position");
            StandInWelteRia.Get("/focuser/goto?target=" + (start + 3000));
            StandInWelteRia.WaitFor(() => StandInAcr.Num("focuser.position") > start + 100);
            // Homing is sent while the goto is still running; the test checks only that is_moving
            // ends up false.
            StandInWelteRia.Get("/focuser/find_home");
            StandInWelteRia.WaitFor(() => StandInAcr.Status("focuser.is_moving") == "false");
            Assert.Equal("false", StandInAcr.Status("focuser.is_moving"));
        });

        [Fact]
        public void SolvavoFansSwitchAndTemperaturesReadThroughTheHttpApi() => WithIrfFocuser(() =>
        {
            // All fans are switched off first, so turning on role m1 is what makes fan1 report on.
            StandInWelteRia.Get("/fans/turn_off");
            StandInWelteRia.WaitFor(() => StandInAcr.Status("fan.fan1.is_on") == "false");
            Assert.Equal("false", StandInAcr.Status("fan.fan1.is_on"));
            StandInWelteRia.Get("/fans/turn_on?roles=m1");
            StandInWelteRia.WaitFor(() => StandInAcr.Status("fan.fan1.is_on") == "true");
            Assert.Equal("true", StandInAcr.Status("fan.fan1.is_on"));
            Assert.Equal("M1Mirror", StandInAcr.Status("temperature.sensor1.role"));
            // The m1 sensor (sensor1) must report a reading in the range -20..40 °C.
            Assert.InRange(StandInAcr.Num("temperature.sensor1.temperature_c"), -20, 40);
        });

        [Fact]
        public void IrfFocuserAndRotatorMoveOverASerialLine()
        {
            var (socat, stub, tty) = StartOnPty();
            App.DeviceProfiles.SolvavoController_1.Settings.SerialPort.Value = tty;
            var s = App.Settings;
            s.Device_Focuser1 = App.DeviceProfiles.SolvavoIRF90Focuser.ConfigID;
            // The focuser and rotator share the one controller and its pty.
            s.Device_Rotator1 = App.DeviceProfiles.SolvavoIRF90Rotator.ConfigID;
            try
            {
                App.SetupSelectedDevices();
                Assert.True(App.Focuser.Exists(0, out var focuser));
                // The focuser is connected through its device object, not the HTTP route.
                focuser.Connect();
                StandInWelteRia.WaitFor(() => focuser.IsConnected);
                focuser.EnableDisableDrive(true);
                focuser.Goto(1500);
                StandInWelteRia.WaitFor(() => Math.Abs(focuser.GetStatus().Position - 1500) < 1);
                Assert.InRange(focuser.GetStatus().Position, 1499, 1501);

                Assert.True(App.Rotator.Exists(0, out var rotator));
                rotator.EnableDisableDrive(true);
                // The mechanical goto is in degrees, with a 0.01° tolerance.
                rotator.GotoMechPos(20);
                StandInWelteRia.WaitFor(() => Math.Abs(rotator.GetStatus().Position - 20) < 0.01);
                Assert.InRange(rotator.GetStatus().Position, 19.99, 20.01);
            }
            finally
            {
                s.Device_Focuser1 = "none";
                s.Device_Rotator1 = "none";
                App.SetupSelectedDevices();
                stub.Kill();
                socat.Kill();
            }
        }

        [Fact]
        public void DeltaTHeaterSwitchesAndTemperaturesReadOverASerialLine()
        {
            var (socat, stub, tty) = StartOnPty();
            App.DeviceProfiles.DeltaTOtaAccessory.Settings.SerialPort.Value = tty;
            var s = App.Settings;
            s.Device_OtaAccessory1 = App.DeviceProfiles.DeltaTOtaAccessory.ConfigID;
            try
            {
                App.SetupSelectedDevices();
                Assert.True(App.DeltaTControllerService.Exists(out var service));
                // The service is connected explicitly; the heater list is polled until it has
                // entries before the first one is used.
                service.Connect();
                Assert.True(App.HeaterController.Exists(out var heaters));
                StandInWelteRia.WaitFor(() => heaters.GetStatus().Heaters.Any());
                var heater = heaters.GetStatus().Heaters.First().Role;
                // At 50 % the heater must report on, and at 0 % off again.
                heaters.SetPower(heater, 50);
                StandInWelteRia.WaitFor(() => heaters.GetStatus().GetHeater(heater).IsOn);
                Assert.True(heaters.GetStatus().GetHeater(heater).IsOn);
                heaters.SetPower(heater, 0);
                StandInWelteRia.WaitFor(() => !heaters.GetStatus().GetHeater(heater).IsOn);
                Assert.False(heaters.GetStatus().GetHeater(heater).IsOn);
                // Temperature sensors are read across all temperature interfaces.
                StandInWelteRia.WaitFor(() => App.TemperatureInterfaces.GetAllValidTempSensors().Count > 0);
                Assert.NotEmpty(App.TemperatureInterfaces.GetAllValidTempSensors());
            }
            finally
            {
                s.Device_OtaAccessory1 = "none";
                App.SetupSelectedDevices();
                stub.Kill();
                socat.Kill();
            }
        }
    }
}
