using System.Diagnostics;
using System.Threading;
using FENREFEN;
using FENREFEN.Mount;
using Xunit;
using Angle = TalviRen.Maths.Angle;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The TalsaRen.T600.Mount profile set up by the program and driven through MountManager and
    /// TalsaRenControllerService against the TalsaRen stand-in on 127.0.0.1:5500.
    /// </summary>
    [Collection("FENREFEN start")]
    public class DevicesTalsaRen
    {
        [Fact]
        public void MountConnectsEnablesAndMovesItsAxesTowardTheTarget()
        {
            var stub = Tests.Stubs.TalsaRenTests.StartStub("TalsaRen", "MountAxis0:CA[18]=1000000 MountAxis1:CA[18]=1000000");
            stub.StandardOutput.ReadLine();
            App.DeviceProfiles.TalsaRenController.Settings.IPAddress.Value = "127.0.0.1";
            App.Settings.Device_Mount = "TalsaRen.T600.Mount";
            try
            {
                App.SetupSelectedDevices();
                var mount = App.MountManager;
                mount.Connect();
                Assert.True(mount.IsConnected);
                mount.SetAxisEnabled(0, true);
                mount.SetAxisEnabled(1, true);
                mount.GotoCoordPair(CoordType.Raw, Angle.FromDegs(10), Angle.FromDegs(40));
                var sw = Stopwatch.StartNew();
                var axis = mount.MotionController.Axis;
                while (sw.ElapsedMilliseconds < 3000)
                {
                    mount.Update();
                    Thread.Sleep(5);
                }
                Assert.InRange(axis[0].MotorPosition.Degs, 0.01, 10);
                Assert.InRange(axis[1].MotorPosition.Degs, 0.01, 40);
            }
            finally
            {
                App.Settings.Device_Mount = "Simulator.Mount";
                App.SetupSelectedDevices();
                stub.Kill();
            }
        }
    }
}
