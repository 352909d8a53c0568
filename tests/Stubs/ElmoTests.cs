using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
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

        public ElmoCommSession Tcp(int axis)
        {
            var elmo = new ElmoCommSession("Axis" + axis);
            // disableDelayedAck: false, as TcpCommunicator's delayed-ACK option is a Windows-only socket call
            elmo.ConnectTcp("127.0.0.1", Port + axis, false);
            return elmo;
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
        public void MotorOnThenMoveIsReadWhileMovingAndEndsOnTarget()
        {
            ElmoCommSession elmo = _standIn.Tcp(0);
            elmo.SendCommand("MO=0");
            var off = Assert.Throws<ElmoException>(() => elmo.SendCommand("BG"));
            Assert.Equal(ElmoErrorCodes.MotorMustBeOn, off.ElmoErrorCode);

            elmo.SendCommand("MO=1");
            int countsPerDeg = elmo.GetInt("CA[18]") / 360;
            int start = elmo.GetInt("PX");
            int target = start + 5 * countsPerDeg;
            elmo.SetValue("SP", 10 * countsPerDeg);
            elmo.SetValue("AC", 20 * countsPerDeg);
            elmo.SetValue("DC", 20 * countsPerDeg);
            elmo.SetValue("PA", target);
            elmo.SendCommand("BG");
            Thread.Sleep(100);
            Assert.Equal(2, elmo.GetInt("MS"));
            Assert.InRange(elmo.GetInt("PX"), start + 1, target - 1);
            Assert.True(elmo.GetInt("VX") > 0);

            var timer = Stopwatch.StartNew();
            while (elmo.GetInt("MS") != 0 && timer.ElapsedMilliseconds < 3000)
                Thread.Sleep(20);
            Assert.InRange(elmo.GetInt("PX"), target - 200, target + 200);
            Assert.True(new ElmoStatusRegister(elmo.GetInt("SR")).MotorEnabled);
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

        /// <summary>
        /// A current sine from the signal generator, its current and velocity recorded and fitted as
        /// the frequency sweep does (ElmoRecorder's commands): the plant (a mass with friction behind the current loop's lag) gives
        /// velocity lagging the current by a little more than 90 degrees (as the sweep expects), and 12 dB less gain at four times the frequency.
        /// </summary>
        [Fact]
        public void RecorderCaptureOfSignalGeneratorSineShowsPlantResponse()
        {
            ElmoCommSession elmo = _standIn.Tcp(0);
            var generator = new ElmoSignalGenerator(elmo) { ControlMode = ElmoSignalGenerator.ControlModeType.Current, Units = ElmoSignalGenerator.UnitsType.CurrentAmps };
            generator.SetupWave();
            double[] gainDb = new double[2];
            for (int i = 0; i < 2; i++)
            {
                double hz = i == 0 ? 4 : 16;
                generator.ChangeFrequencyAmplitude(hz, 1);
                Thread.Sleep(300);
                elmo.ClearRequests();
                foreach (string command in new[] { "RR=0", "RV[1]=29", "RV[2]=2", "RP[3]=0", "RC=3", "RG=" + (int)Math.Ceiling(10000 / hz / 250), "RL=500", "RR=2" })
                    elmo.AddCommandRequest(command);
                elmo.SendReceiveThrow();
                var timer = Stopwatch.StartNew();
                while (new ElmoStatusRegister(elmo.GetInt("SR")).RecorderStatus != ElmoRecorderStatus.RecordingComplete && timer.ElapsedMilliseconds < 5000)
                    Thread.Sleep(50);

                elmo.ClearRequests();
                elmo.AddSetValueRequest("TW[81]", 3);
                ElmoRequest[] ws = { elmo.AddDoubleRequest("WS[91]"), elmo.AddDoubleRequest("WS[92]"), elmo.AddDoubleRequest("WS[93]"), elmo.AddDoubleRequest("WS[94]"), elmo.AddDoubleRequest("WS[100]") };
                elmo.SendReceiveThrow();
                double phaseDegs = (Math.Atan2(ws[0].ResponseAsDouble, ws[1].ResponseAsDouble) - Math.Atan2(ws[2].ResponseAsDouble, ws[3].ResponseAsDouble)) * 180 / Math.PI;
                gainDb[i] = 20 * Math.Log10(Math.Sqrt(Math.Pow(ws[2].ResponseAsDouble, 2) + Math.Pow(ws[3].ResponseAsDouble, 2)) / Math.Sqrt(Math.Pow(ws[0].ResponseAsDouble, 2) + Math.Pow(ws[1].ResponseAsDouble, 2)));
                Assert.InRange((phaseDegs % 360 + 540) % 360 - 180, -100, -80);
                Assert.True(ws[4].ResponseAsDouble > 0.9);
            }
            generator.Stop();
            elmo.SendCommand("MO=0");
            elmo.SendCommand("UM=5");
            Assert.InRange(gainDb[0] - gainDb[1], 11, 13);
            elmo.Disconnect();
        }

        [Fact]
        public void HomingFindsRegionSensorAndIndexMarkAndSetsPosition()
        {
            ElmoCommSession elmo = _standIn.Tcp(1);
            elmo.SendCommand("MO=1");
            Assert.False(ElmoController.IsEncoderInitialized(elmo));
            var homing = new ElmoHomingScript(elmo) { SetMotorTicks = 1000 };
            homing.SetLMountAltitudeDefaultSettings();
            homing.VelDegsPerSec = 20;
            homing.AccelDegsPerSecSqr = 40;
            var timer = Stopwatch.StartNew();
            while (homing.Step() && timer.ElapsedMilliseconds < 10000)
                Thread.Sleep(20);

            Assert.Equal(ElmoHomingScriptState.Succeeded, homing.State);
            Assert.True(ElmoController.IsEncoderInitialized(elmo));
            int countsPerDeg = elmo.GetInt("CA[18]") / 360;
            Assert.InRange(elmo.GetInt("PX") - 1000, 0, 6 * countsPerDeg);
            elmo.Disconnect();
        }
    }
}
