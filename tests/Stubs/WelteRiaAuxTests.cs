using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using TalviRen.Hardware.Solvavo;
using Xunit;

namespace Tests.Stubs
{
    /// <summary>
    /// Starts the WelteRia AUX stand-in (stubs/WelteRiaAux) on 127.0.0.1 and connects an AuxCommSession
    /// to it over TCP, made as WelteRiaControllerService makes its own.
    /// </summary>
    public sealed class WelteRiaAuxStandIn : IDisposable
    {
        readonly Process _process;
        public readonly AuxCommSession Aux = new AuxCommSession(true, 50, "_test");

        public WelteRiaAuxStandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder. If the root is reached without finding
            // stubs/WelteRiaAux, the null directory makes Path.Combine throw.
            while (!Directory.Exists(Path.Combine(dir, "stubs", "WelteRiaAux")))
                dir = Path.GetDirectoryName(dir);
            string exe = Path.Combine(dir, "stubs", "WelteRiaAux", "bin", "Debug", "net48", "WelteRiaAuxStandIn.exe");
            // Only Unix platform ids go through mono; the quoted exe path then comes before the
            // port argument.
            bool mono = Environment.OSVersion.Platform == PlatformID.Unix;
            _process = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + port)
                { UseShellExecute = false, RedirectStandardOutput = true });
            _process.StandardOutput.ReadLine(); // listening
            Aux.ConnectTcp("127.0.0.1", port);
        }

        public void Dispose()
        {
            // The session disconnects before the process is killed, so it closes from its own
            // side.
            Aux.Disconnect();
            _process.Kill();
        }
    }

    public class WelteRiaAuxTests : IClassFixture<WelteRiaAuxStandIn>
    {
        readonly AuxCommSession _aux;
        public WelteRiaAuxTests(WelteRiaAuxStandIn standIn) { _aux = standIn.Aux; }

        [Fact]
        public void ControllerAnswersVersionQueryAndAxisBoardsAreDetected()
        {
            var controller = new WelteRiaBaseControllerClient(_aux, AuxAddress.Autodetect);
            AuxVersion broadcastVersion;
            // Assigned back so that the queries below go to the detected address rather than
            // Autodetect.
            controller.Address = controller.GetControllerAddress(out broadcastVersion);

            Assert.Equal(AuxAddress.OtaController, controller.Address);
            Assert.Equal(broadcastVersion.ToString(), controller.GetVersion().ToString());
            AuxVersion axisVersion;
            Assert.True(controller.LookForPassthruDevice(AuxAddress.Focuser, out axisVersion));
            Assert.True(axisVersion.Major > 0);
            // No board answers at Foc13, so the lookup must report false.
            Assert.False(controller.LookForPassthruDevice(AuxAddress.Foc13, out axisVersion));
        }
    }
}
