using System.Linq;
using FENREFEN;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The ACR.WELVARIA.Mount profile and its instrument focuser set up by the program on
    /// AcrControllerService, against the ACR stand-in on 127.0.0.1:5006: mount, focuser, fans, M3.
    /// </summary>
    [Collection("FENREFEN start")]
    public class StandInAcr
    {
        [Fact]
        public void WelvariaMountConnectsAndRunsItsFocuserFansAndM3()
        {
            var stub = StandInWelteRia.Start("Acr", "AcrStandIn", "welvaria");
            App.DeviceProfiles.AcrController.Settings.IPAddress.Value = "127.0.0.1";
            var s = App.Settings;
            s.Device_Mount = App.DeviceProfiles.AcrPW1000Mount.ConfigID;
            s.Device_Focuser1 = App.DeviceProfiles.AcrPW1000InstrumentFocuser1.ConfigID;
            try
            {
                App.SetupSelectedDevices();
                var mount = App.MountManager;
                mount.Connect();
                StandInWelteRia.WaitFor(() => mount.IsConnected);
                Assert.True(mount.IsConnected);
                mount.SetAxisEnabled(0, true);

                Assert.True(App.Focuser.Exists(0, out var focuser));
                focuser.EnableDisableDrive(true);
                StandInWelteRia.WaitFor(() => focuser.GetStatus().IsEnabled);
                focuser.Goto(1500);
                StandInWelteRia.WaitFor(() => System.Math.Abs(focuser.GetStatus().Position - 1500) < 1);
                Assert.InRange(focuser.GetStatus().Position, 1499, 1501);

                Assert.True(App.FanController.Exists(out var fans));
                var role = fans.GetStatus().Fans.First().Role;
                fans.SetFan(role, true);
                StandInWelteRia.WaitFor(() => fans.GetStatus().GetByRole(role).IsOn);
                Assert.True(fans.GetStatus().GetByRole(role).IsOn);

                Assert.True(App.M3.Exists(out var m3));
                m3.GotoPort(2);
                StandInWelteRia.WaitFor(() => m3.GetStatus().CurrentPort == 2, 30000);
                Assert.Equal(2, m3.GetStatus().CurrentPort);
            }
            finally
            {
                s.Device_Mount = "Simulator.Mount";
                s.Device_Focuser1 = "none";
                App.SetupSelectedDevices();
                stub.Kill();
            }
        }
    }
}
