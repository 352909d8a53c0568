using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using TalviRen.Datastruct;
using TalviRen.Hardware.TalsaRen;
using Xunit;

namespace Tests.Stubs
{
    public class TalsaRenTests : IDisposable
    {
        Process _stub;

        /// <summary>Starts a stand-in program of stubs/ (built with the solution), under Mono off Windows.</summary>
        internal static Process StartStub(string name, string args)
        {
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../stubs", name, "bin/Debug/net48", name + ".exe"));
            bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            // Off Windows the .exe runs through mono, so the exe path becomes mono's first
            // argument, quoted in case it holds spaces.
            var psi = new ProcessStartInfo(windows ? exe : "mono", windows ? args : $"\"{exe}\" {args}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            return Process.Start(psi);
        }

        /// <summary>Starts the stand-in with the given drives and connects 006's client as the service does.</summary>
        TalsaRenClient Connect(string axes)
        {
            int port = Tests.FENREFEN.StandInWelteRia.FreePort();
            _stub = StartStub("TalsaRen", $"--port {port} {axes}");
            _stub.StandardOutput.ReadLine(); // it says where it listens once it does
            var session = new TalsaRenCommSession();
            session.Connect("127.0.0.1", port);
            var client = new TalsaRenClient(session);
            Assert.Equal(Endianness.LittleEndian, client.DetectAndSetEndianness());
            client.SetCyclicMode(true);
            client.RefreshAxisContext();
            return client;
        }

        public void Dispose()
        {
            // xUnit makes a new instance for each test, so this kills only the process that this
            // test started.
            _stub?.Kill();
        }

        [Fact]
        public void MultiAxisMotionAndUdpStatusStream()
        {
            var client = Connect("MountAxis0 MountAxis1");
            client.EnableMotor(0);
            client.EnableMotor(1);
            var move = new TalsaRenMultiMotionCommand();
            move.Add(TalsaRenAxisMotionRequest.Goto(0, 1000, 10000, 20000, 20000));
            // At -200 counts plus 1000 counts/s, axis 1 passes 50 after 0.25 s and 1000 after 1.2
            // s, the window asserted below.
            move.Add(TalsaRenAxisMotionRequest.CspPolynomial(1, 0, -200, 1000, 0)); // -200 counts + 1000 counts/s from now
            client.MultiMoveWithStatus(move);

            var udp = new TalsaRenUdpReceiver();
            udp.Listen("127.0.0.1", 0);
            client.CreateUdpStream("127.0.0.1", ((IPEndPoint)udp.LocalEndPoint).Port);
            // Leaves time for several status datagrams to arrive; the checks below need more than
            // one.
            Thread.Sleep(300);
            TalsaRenStatus status = udp.ReadLatestStatus(client.AxisContext, out int received);
            Assert.True(received > 1);
            Assert.Equal(1000, status.Axis[0].ActualPosCounts);
            Assert.InRange(status.Axis[1].ActualPosCounts, 50, 1000);

            var stop = new TalsaRenMultiMotionCommand();
            stop.Add(TalsaRenAxisMotionRequest.Stop(1, 20000));
            // The position in the Stop's own reply must still hold 50 ms later.
            int stoppedAt = client.MultiMoveWithStatus(stop).Axis[1].ActualPosCounts;
            Thread.Sleep(50);
            Assert.Equal(stoppedAt, client.GetStatus().Axis[1].ActualPosCounts);
            client.CloseUdpStream();
            udp.Close();
        }

        [Fact]
        public void ElmoValuesEncoderFlashAndIoPanel()
        {
            // The single drive is addressed as 1 in the Elmo calls but reads back as Axis[0] in
            // the status.
            var client = Connect("DomeShutter:UI[11]=120000,pos=5");
            Assert.Equal(120000, client.ElmoGetInt(1, "UI[11]"));
            Assert.Equal(4.0f, client.ElmoGetFloat(1, "CL[1]"));
            client.ElmoSetFloat(1, "UF[2]", 1.5f);
            Assert.Equal(1.5f, client.ElmoGetFloat(1, "UF[2]"));
            Assert.Equal(5, client.SetEncoder(1, 777)); // HM[7]: the position the homing event captured
            Assert.Equal(777, client.GetStatus().Axis[0].ActualPosCounts);

            client.ElmoSetInt(1, "UI[10]", 42);
            client.ElmoSaveToFlash(1);
            // Clearing UI[10] between save and load shows that the 42 read afterwards came from
            // flash.
            client.ElmoSetInt(1, "UI[10]", 0);
            client.ElmoLoadFromFlash(1);
            Assert.Equal(42, client.ElmoGetInt(1, "UI[10]"));
            Assert.Throws<Exception>(() => client.ElmoGetInt(2, "UI[10]")); // no drive 2 answers: wrong WKC

            client.SetIoPanelOutputBit(0, 0, true);
            client.GetIoPanelBits(0, out _, out byte outputs);
            // With only output bit 0 set, the output byte reads as 1.
            Assert.Equal(1, outputs);
        }
    }
}
