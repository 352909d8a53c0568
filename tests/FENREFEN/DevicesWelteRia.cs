using System.Diagnostics;
using System.Threading;
using FENREFEN;
using FENREFEN.Settings;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The WelteRia Series 5 focuser profile set up by the program on its StandardOTA controller
    /// (WelteRiaControllerService), against the AUX bus stand-in over TCP.
    /// </summary>
    [Collection("FENREFEN start")]
    public class DevicesWelteRia
    {
        [Fact]
        public void FocuserConnectsEnablesAndGoesToAPosition()
        {
            int port = Tests.Nancy.NancyHostTests.FreePort();
            string exe = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,
                "../../../../stubs/WelteRiaAux/bin/Debug/net48/WelteRiaAuxStandIn.exe"));
            var process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {port}") { UseShellExecute = false, RedirectStandardOutput = true });
            process.StandardOutput.ReadLine();
            var controller = App.DeviceProfiles.WelteRiaController_StandardOta.Settings;
            controller.ConnectionMethod.Value = ConnectionMethod.Ethernet;
            controller.IPAddress.Value = "127.0.0.1:" + port;
            App.Settings.Device_Focuser1 = App.DeviceProfiles.WelteRiaSeries5Focuser1.ConfigID;
            try
            {
                App.SetupSelectedDevices();
                Assert.True(App.Focuser.Exists(0, out var focuser));
                focuser.Connect();
                var sw = Stopwatch.StartNew();
                while (!focuser.IsConnected && sw.ElapsedMilliseconds < 5000) Thread.Sleep(50);
                Assert.True(focuser.IsConnected);
                focuser.EnableDisableDrive(true);
                focuser.Goto(1500);
                while (System.Math.Abs(focuser.GetStatus().Position - 1500) > 1 && sw.ElapsedMilliseconds < 20000) Thread.Sleep(50);
                Assert.InRange(focuser.GetStatus().Position, 1499, 1501);
                Assert.True(focuser.GetStatus().IsEnabled);
            }
            finally
            {
                App.Settings.Device_Focuser1 = "none";
                App.SetupSelectedDevices();
                process.Kill();
            }
        }
    }
}
