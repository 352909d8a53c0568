using System.Diagnostics;
using System.Threading;
using FENREFEN;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The EdgeController.General.Focuser profile set up by the program (EdgeControllerFocuser on
    /// EdgeControllerClient) against the edge controller stand-in, with a bearer token.
    /// </summary>
    [Collection("FENREFEN start")]
    public class DevicesEdgeController
    {
        [Fact]
        public void FocuserConnectsAndGoesToAPosition()
        {
            int port = Tests.Nancy.NancyHostTests.FreePort();
            var stub = Tests.Stubs.TalsaRenTests.StartStub("EdgeController", port + " secret");
            stub.StandardOutput.ReadLine();
            var settings = App.DeviceProfiles.EdgeControllerFocuser.Settings;
            settings.IPAddress.Value = "127.0.0.1:" + port;
            settings.BearerToken.Value = "secret";
            App.Settings.Device_Focuser1 = App.DeviceProfiles.EdgeControllerFocuser.ConfigID;
            try
            {
                App.SetupSelectedDevices();
                Assert.True(App.Focuser.Exists(0, out var focuser));
                focuser.Connect();
                Assert.True(focuser.IsConnected);
                focuser.Goto(1000);
                var sw = Stopwatch.StartNew();
                while (System.Math.Abs(focuser.GetStatus().Position - 1000) > 1 && sw.ElapsedMilliseconds < 10000) Thread.Sleep(50);
                Assert.InRange(focuser.GetStatus().Position, 999, 1001);
            }
            finally
            {
                App.Settings.Device_Focuser1 = "none";
                App.SetupSelectedDevices();
                stub.Kill();
            }
        }
    }
}
