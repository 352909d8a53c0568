using FENREFEN;
using FENREFEN.Services;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The TalsaRen.Enclosure700.Dome profile set up by the program: DomeManager on
    /// TalsaRenControllerService against the TalsaRen stand-in on 127.0.0.1:5500.
    /// </summary>
    [Collection("FENREFEN start")]
    public class DevicesDome
    {
        [Fact]
        public void DomeAloneConnectsToItsController()
        {
            var stub = Tests.Stubs.TalsaRenTests.StartStub("TalsaRen", "DomeRotation DomeShutter");
            stub.StandardOutput.ReadLine();
            App.DeviceProfiles.TalsaRenController.Settings.IPAddress.Value = "127.0.0.1";
            App.Settings.Device_Dome1 = "TalsaRen.Enclosure700.Dome";
            try
            {
                App.SetupSelectedDevices();
                var dome = App.DomeManager;
                dome.Connect();
                Assert.True(dome.IsConnected);
                Assert.True(App.TalsaRenControllerService.Exists(out var service));
                Assert.True(service.Axis[AxisRole.DomeRotation].Exists);
                Assert.True(service.Axis[AxisRole.DomeShutter].Exists);
            }
            finally
            {
                App.Settings.Device_Dome1 = "none";
                App.SetupSelectedDevices();
                stub.Kill();
            }
        }
    }
}
