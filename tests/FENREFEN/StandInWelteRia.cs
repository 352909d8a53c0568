using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using FENREFEN;
using FENREFEN.Services.FanService;
using FENREFEN.Services.HeaterService;
using FENREFEN.Settings;
using TalviRen.Hardware.Solvavo;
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
        internal static void WaitFor(Func<bool> done, int ms = 15000)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < ms) Thread.Sleep(50);
        }

        internal static Process Start(string folder, string exe, string args)
        {
            string path = System.IO.Path.GetFullPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../stubs", folder, "bin/Debug/net48", exe + ".exe"));
            var stub = Process.Start(new ProcessStartInfo("mono", $"\"{path}\" {args}") { UseShellExecute = false, RedirectStandardOutput = true });
            stub.StandardOutput.ReadLine();
            return stub;
        }

        [Fact]
        public void LargeOtaControllerRunsM3FansHeatersTemperaturesAndMirrorCover()
        {
            int port = Tests.Nancy.NancyHostTests.FreePort();
            var stub = Start("WelteRiaAux", "WelteRiaAuxStandIn", port.ToString());
            var controller = App.DeviceProfiles.WelteRiaController_LargeOta.Settings;
            controller.ConnectionMethod.Value = ConnectionMethod.Ethernet;
            controller.IPAddress.Value = "127.0.0.1:" + port;
            var s = App.Settings;
            s.Device_OtaAccessory1 = App.DeviceProfiles.WelteRiaOtaAccessory_LargeOta.ConfigID;
            s.Device_MirrorCover1 = App.DeviceProfiles.WelteRiaMirrorCover_LargeOta.ConfigID;
            try
            {
                App.SetupSelectedDevices();
                Assert.True(App.WelteRiaControllerService_LargeOta.Exists(out var service));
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
                WaitFor(() => heaters.GetStatus().GetHeater(heater).PowerPercent > 0);
                Assert.True(heaters.GetStatus().GetHeater(heater).IsOn);

                WaitFor(() => App.TemperatureInterfaces.GetAllValidTempSensors().Count > 0);
                Assert.NotEmpty(App.TemperatureInterfaces.GetAllValidTempSensors());

                Assert.True(App.MirrorCover.Exists(out var cover));
                cover.Open();
                WaitFor(() => cover.GetStatus().OverallState == ShutterOverallState.Open, 20000);
                Assert.Equal(ShutterOverallState.Open, cover.GetStatus().OverallState);
            }
            finally
            {
                s.Device_OtaAccessory1 = "none";
                s.Device_MirrorCover1 = "none";
                App.SetupSelectedDevices();
                stub.Kill();
            }
        }
    }
}
