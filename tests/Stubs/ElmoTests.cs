using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using TalviRen.Hardware.Elmo;
using Xunit;

namespace Tests.Stubs
{
    /// <summary>
    /// Starts the Elmo drive stand-in (stubs/Elmo) on 127.0.0.1 with a pseudo-terminal per axis, and
    /// opens 006's ElmoCommSession to it as the L-mount service and AutoTuner do: TCP per axis port,
    /// UDP per axis address (with the stream sync AutoTuner runs first), and serial.
    /// </summary>
    public class ElmoStandIn : IDisposable
    {
        readonly Process _process;
        public readonly int Port, UdpPort;
        public readonly string Pty = Path.Combine(Path.GetTempPath(), "elmo-test-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "-axis");

        public ElmoStandIn() : this(0) { }

        /// <summary>udpPort 0: a free port for TCP and UDP; else the UDP port the client names (AutoTuner's Mount.ElmoPort).</summary>
        protected ElmoStandIn(int udpPort)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = UdpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            if (udpPort != 0)
                UdpPort = udpPort;
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "Elmo")))
                dir = Path.GetDirectoryName(dir);
            string exe = Path.Combine(dir, "stubs", "Elmo", "bin", "Debug", "net48", "ElmoStandIn.exe");
            string args = $"--port {Port} --udp-port {UdpPort} --pty {Pty}";
            bool mono = Environment.OSVersion.Platform == PlatformID.Unix;
            _process = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + args)
                { UseShellExecute = false, RedirectStandardOutput = true });
            _process.StandardOutput.ReadLine(); // listening
        }

        public void Dispose() => _process.Kill();
    }

    public class ElmoTests : IClassFixture<ElmoStandIn>
    {
        readonly ElmoStandIn _standIn;
        public ElmoTests(ElmoStandIn standIn) { _standIn = standIn; }

        [Fact]
        public void ParameterWriteIsEchoedReadBackAndRestoredFromFlash()
        {
            var elmo = new ElmoCommSession("Axis0");
            elmo.ConnectUdp("127.0.0.1", _standIn.UdpPort);
            elmo.SyncCommStream();
            elmo.SendCommand("MO=1");
            var crcBeforeSave = Assert.Throws<ElmoException>(() => elmo.GetString("OV[52]"));
            Assert.Equal(ElmoErrorCodes.CrcNotValid, crcBeforeSave.ElmoErrorCode);

            ElmoRequest set = elmo.SendReceiveThrow("KP[2]=0.00035")[0];
            Assert.Equal("KP[2]=0.00035", Encoding.ASCII.GetString(set.EchoBytes));
            Assert.Equal(0.00035, elmo.GetDouble("KP[2]"), 9);

            ElmoController.SaveToFlash(elmo);
            elmo.GetString("OV[52]");
            elmo.SetValue("KP[2]", 0.001);
            ElmoController.LoadFromFlash(elmo);
            Assert.Equal(0.00035, elmo.GetDouble("KP[2]"), 9);
            Assert.Equal(1, elmo.GetInt("MO"));
            elmo.Disconnect();
        }

        [Fact]
        public void UnknownCommandAnswersBadCommandOverSerialAndSessionGoesOn()
        {
            var elmo = new ElmoCommSession("Axis1");
            elmo.ConnectSerial(_standIn.Pty + "1", false);
            var unknown = Assert.Throws<ElmoException>(() => elmo.GetInt("ZZ"));
            Assert.Equal(2, unknown.ElmoErrorCode);
            var badIndex = Assert.Throws<ElmoException>(() => elmo.GetDouble("KP[7]"));
            Assert.Equal(3, badIndex.ElmoErrorCode);
            Assert.Equal(16777216, elmo.GetInt("CA[18]"));
            elmo.Disconnect();
        }
    }
}
