using System;
using System.Diagnostics;
using System.Threading;
using FENREFEN;
using FENREFEN.Mount;
using FENREFEN.Services;
using Xunit;
using Angle = TalviRen.Maths.Angle;

namespace Tests.FENREFEN
{
    /// <summary>
    /// TalsaRen profiles set up by the program (the T600 mount through MountManager, the
    /// Enclosure700 dome through DomeManager) on TalsaRenControllerService, against the TalsaRen
    /// stand-in on 127.0.0.1:5500.
    /// </summary>
    [Collection("FENREFEN start")]
    public class DevicesTalsaRen
    {
        /// <summary>Selects the device with the stand-in running the given drives, runs the job, selects "none" again.</summary>
        static void WithStandIn(string axes, Action<string> select, string configID, Action job)
        {
            var stub = Tests.Stubs.TalsaRenTests.StartStub("TalsaRen", axes);
            stub.StandardOutput.ReadLine();
            App.DeviceProfiles.TalsaRenController.Settings.IPAddress.Value = "127.0.0.1";
            select(configID);
            try
            {
                App.SetupSelectedDevices();
                job();
            }
            finally
            {
                select("none");
                App.SetupSelectedDevices();
                stub.Kill();
            }
        }

        [Fact]
        public void MountConnectsEnablesAndMovesItsAxesTowardTheTarget()
        {
            WithStandIn("MountAxis0:CA[18]=1000000 MountAxis1:CA[18]=1000000", id => App.Settings.Device_Mount = id, "TalsaRen.T600.Mount", () =>
            {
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
            });
            App.Settings.Device_Mount = "Simulator.Mount";
            App.SetupSelectedDevices();
        }

        [Fact]
        public void DomeAloneConnectsToItsController()
        {
            WithStandIn("DomeRotation DomeShutter", id => App.Settings.Device_Dome1 = id, "TalsaRen.Enclosure700.Dome", () =>
            {
                App.DomeManager.Connect();
                Assert.True(App.DomeManager.IsConnected);
                Assert.True(App.TalsaRenControllerService.Exists(out var service));
                Assert.True(service.Axis[AxisRole.DomeRotation].Exists);
                Assert.True(service.Axis[AxisRole.DomeShutter].Exists);
            });
        }
    }
}
