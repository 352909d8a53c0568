/*
 * Tests the edge-controller focuser profile against a stub process started on a free port with a
 * bearer token. WithEdgeFocuser starts the stub, waits for its first output line, points the
 * profile's settings at it, selects and sets up the focuser, and runs the test body. Afterwards it
 * always deselects the focuser and kills the stub unless the stub has already exited. The test
 * bodies drive the focuser through HTTP requests and read its state back from the status report.
 */
using System;
using System.Diagnostics;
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
        /// <summary>
        /// Static so a test body can kill the stub process that WithEdgeFocuser started.
        /// </summary>
        static Process _stub;

        static void WithEdgeFocuser(Action job)
        {
            int port = StandInWelteRia.FreePort();
            var stub = _stub = Tests.Stubs.TalsaRenTests.StartStub("EdgeController", port + " secret");
            // Blocks until the stub writes its first line of output, which is taken as the signal
            // that it is ready.
            stub.StandardOutput.ReadLine();
            var settings = App.DeviceProfiles.EdgeControllerFocuser.Settings;
            settings.IPAddress.Value = "127.0.0.1:" + port;
            settings.BearerToken.Value = "secret";
            // The address and token are set on the profile before it is selected, so the setup
            // pass below uses them.
            App.Settings.Device_Focuser1 = App.DeviceProfiles.EdgeControllerFocuser.ConfigID;
            try
            {
                App.SetupSelectedDevices();
                job();
            }
            finally
            {
                App.Settings.Device_Focuser1 = "none";
                App.SetupSelectedDevices();
                if (!stub.HasExited) stub.Kill();
            }
        }

        [Fact]
        public void FocuserReportsMovingAndStopsThroughTheHttpApi() => WithEdgeFocuser(() =>
        {
            StandInWelteRia.Get("/focuser/connect");
            StandInWelteRia.Get("/focuser/goto?target=3000");
            Assert.Equal("true", StandInAcr.Status("focuser.is_moving"));
            StandInWelteRia.Get("/focuser/stop");
            Assert.Equal("false", StandInAcr.Status("focuser.is_moving"));
            double stopped = StandInAcr.Num("focuser.position");
            // The position has to stay within 0.01 of the first reading and lie strictly inside 1
            // to 2999, which means the focuser stopped partway toward 3000.
            Assert.InRange(StandInAcr.Num("focuser.position"), Math.Max(1, stopped - 0.01), Math.Min(2999, stopped + 0.01));
        });

        [Fact]
        public void StoppedControllerLeavesTheFocuserDisconnectedWithItsError() => WithEdgeFocuser(() =>
        {
            StandInWelteRia.Get("/focuser/connect");
            Assert.Equal("true", StandInAcr.Status("focuser.is_connected"));
            // Killing the stub and waiting for it to exit cuts the connection; the finally block
            // in WithEdgeFocuser then skips Kill because HasExited is true.
            _stub.Kill();
            _stub.WaitForExit();
            Assert.Equal("false", StandInAcr.Status("focuser.is_connected"));
            Assert.Equal("true", StandInWelteRia.Report("focuser.has_error"));
        });
    }
}
