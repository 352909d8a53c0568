/*
 * Exercises the hardware protocol layer against in-process TCP servers, helper processes and a
 * simulated axis. The tests cover AUX, TalsaRen and AMC packet framing with checks, Elmo text
 * replies, refused connections, the comm-error log target, the find-home script, the shutter
 * program on a drive, joystick mapping, and serial AUX over a pseudo-terminal. ServeOnce and
 * ServeCut start a loopback listener and return its port at once, then serve one connection on a
 * background task, so the caller connects after they return. Static joystick configuration set
 * here stays set after the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using TalviRen.Datastruct;
using TalviRen.Hardware;
using TalviRen.Hardware.Elmo;
using TalviRen.Hardware.Solvavo;
using TalviRen.Hardware.TalsaRen;
using TalviRen.MotionControl;
using TalviRen.Scripting;
using Xunit;

namespace Tests.TalviRen
{
    public class HardwareTests
    {
        /// <summary>Accepts one connection on 127.0.0.1 and answers each request with reply(request).</summary>
        internal static int ServeOnce(Func<byte[], byte[]> reply, int port = 0)
        {
            // Port 0 lets the system pick a free port, read back from LocalEndpoint once Start has
            // run.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            // Serving runs on a pool task so the caller can connect meanwhile; AcceptSocket blocks
            // until it does.
            Task.Run(() =>
            {
                using (var s = listener.AcceptSocket())
                {
                    var buf = new byte[256];
                    int n;
                    // Receive returns 0 when the client closes, ending the loop; each chunk read
                    // counts as one request, so a request split across reads reaches reply in
                    // pieces.
                    while ((n = s.Receive(buf)) > 0)
                    {
                        // Take(n) passes only the bytes received; a null reply sends nothing back.
                        byte[] r = reply(buf.Take(n).ToArray());
                        if (r != null) s.Send(r);
                    }
                }
                // After its single connection the listener stops, so its port is freed.
                listener.Stop();
            });
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>Accepts one connection on 127.0.0.1, answers the first request with the start of a reply and closes it.</summary>
        internal static int ServeCut(byte[] start, int port = 0)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            // Start is retried up to 100 times, 20 ms apart; on the 101st failure the filter is
            // false and the SocketException escapes.
            for (int i = 0; ; i++)
                try { listener.Start(); break; }
                catch (SocketException) when (i < 100) { System.Threading.Thread.Sleep(20); } // a previous test's server may still hold the port
            Task.Run(() =>
            {
                using (var s = listener.AcceptSocket())
                {
                    // The request's content is ignored; after it arrives the partial reply is sent
                    // and disposing the socket closes the connection mid-reply.
                    s.Receive(new byte[256]);
                    s.Send(start);
                }
                listener.Stop();
            });
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Fact]
        public void AuxAxisClientReadsValuesAndRejectsBadChecksum()
        {
            // The first request gets a good reply; corrupt is set afterwards, so every later reply
            // has its last byte inverted.
            bool corrupt = false;
            int port = ServeOnce(req =>
            {
                // These asserts run on the server task; a failure there ends that task, so the
                // client sees no reply rather than the assert itself.
                var p = AuxPacket.FromBytes(req);
                Assert.True(p.HasGoodChecksum);
                Assert.Equal(new byte[] { 2, 13 }, p.DataBytes);
                var b = new EndianStructBuilder(Endianness.LittleEndian);
                b.AddInt32(-1234);
                b.AddInt32(0x13);    // motion state Moving, motor enabled
                // The reply goes from the request's receiver back to Computer with the same
                // command, in PCPort framing.
                var reply = new AuxPacket(p.ReceiverAddress, AuxAddress.Computer, p.Command, b.GetBytes()).ToBytes(SolvavoProtocolMode.PCPort).ToArray();
                if (corrupt) reply[reply.Length - 1] ^= 0xFF;
                corrupt = true;
                return reply;
            });
            // One retry and a 300 ms read timeout keep the failing call below short.
            using (var aux = new AuxCommSession(true, 50, "Test") { NumRetries = 1, PacketReadTimeoutMsec = 300 })
            {
                aux.ConnectTcp("127.0.0.1", port);
                var axis = new WelteRiaAxisClient(aux, AuxAddress.Focuser);
                // Both values come from the little-endian payload in request order: the position,
                // then the status word.
                object[] v = axis.GetValues(WelteRiaAxisValue.Position, WelteRiaAxisValue.StatusWord);
                Assert.Equal(-1234, (int)v[0]);
                var sw = WelteRiaAxisClient.ParseStatusWord((int)v[1]);
                Assert.Equal(MotionState.Moving, sw.MotionState);
                Assert.True(sw.IsMotorEnabled);
                // The retry also gets a corrupted reply, so the call ends in TimeoutException.
                Assert.Throws<TimeoutException>(() => axis.GetValues(WelteRiaAxisValue.Position, WelteRiaAxisValue.StatusWord));
            }
        }

        [Fact]
        public void TalsaRenPacketRoundTripsAndShortMessageIsRejected()
        {
            var sent = new TalsaRenPacket(7, 1001, new byte[] { 1, 2, 3 });
            // Command, payload and a valid checksum must survive ToBytes and FromBytes with
            // little-endian order.
            var got = TalsaRenPacket.FromBytes(sent.ToBytes(), Endianness.LittleEndian);
            Assert.Equal(1001, got.Command);
            Assert.Equal(new byte[] { 1, 2, 3 }, got.Payload);
            Assert.True(got.HasValidChecksum);
            // Only 8 bytes of the message are passed, which FromBytes must reject.
            Assert.Throws<ArgumentException>(() => TalsaRenPacket.FromBytes(sent.ToBytes().Take(8).ToArray(), Endianness.LittleEndian));
        }

        [Fact]
        public void SdoCatalogueFindsTheUserFloatByItsAddress()
        {
            // Init fills the static catalogue before any lookup; FindByIndex must return the very
            // same instance.
            TalsaRenSdoObjects.Init();
            var uf = TalsaRenSdoObjects.UserFloat;
            Assert.Same(uf, TalsaRenSdoObjects.FindByIndex(uf.Index, uf.Subindex));
        }

        [Fact]
        public void TalsaRenEndiannessProbeCutByClosedConnectionThrows()
        {
            int port = ServeCut(new byte[] { 0xEC, 0x07 });
            var session = new TalsaRenCommSession();
            session.Connect("127.0.0.1", port);
            // Running the probe on a task with a 5 s wait turns a probe that blocks forever into a
            // failed assertion instead of a hung run; an inner assert failure faults the task and
            // Wait rethrows it.
            var probe = Task.Run(() => Assert.Throws<System.IO.IOException>(() => session.DetermineEndianness()));
            Assert.True(probe.Wait(5000), "the probe still reads after the controller closed the connection");
            session.Disconnect();
        }

        [Fact]
        public void ElmoSessionParsesValueAndDriveError()
        {
            int port = ServeOnce(req =>
            {
                // Each request is an ASCII command ending in a carriage return; the reply echoes
                // it, then gives "-42;" for PX and "?21;" for anything else.
                string cmd = Encoding.ASCII.GetString(req).TrimEnd('\r');
                return Encoding.ASCII.GetBytes(cmd + "\r" + (cmd == "PX" ? "-42;" : "?21;"));
            });
            // With one attempt the error reply is not retried.
            var elmo = new ElmoCommSession { NumAttempts = 1 };
            elmo.ConnectWithCustomCommunicator(new TcpCommunicator("127.0.0.1", port));
            Assert.Equal(-42, elmo.GetInt("PX"));
            // A reply starting with "?" becomes an ElmoException carrying the number after it.
            var ex = Assert.Throws<ElmoException>(() => elmo.SendCommand("MO=1"));
            Assert.Equal(21, ex.ElmoErrorCode);
            elmo.Disconnect();
        }

        [Fact]
        public void CommunicatorToAClosedPortFailsToOpen()
        {
            // The port is taken and released at once, so nothing listens on it and Open must fail.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var comm = new TcpCommunicator("127.0.0.1", port);
            Assert.Throws<SocketException>(() => comm.Open());
        }

        [Fact]
        public void CommErrorLogWritesTheTriggeringMessageOnce()
        {
            // MemoryTarget keeps each rendered message, here only its text.
            var memory = new NLog.Targets.MemoryTarget { Layout = "${message}" };
            var config = new NLog.Config.LoggingConfiguration();
            // The warning must be written once, and the info message before it must also reach the
            // inner target.
            config.AddRuleForAllLevels(new global::TalviRen.Logging.LastNMessagesTarget(null, memory), "ElmoCommSession");
            // A separate LogFactory keeps this configuration out of the global NLog setup.
            var log = new NLog.LogFactory(config).GetLogger("ElmoCommSession");
            log.Info("before");
            log.Warn("fault");
            log.Info("after");
            Assert.Single(memory.Logs.Where(m => m == "fault"));
            Assert.Contains("before", memory.Logs);
        }

        /// <summary>An axis that moves one hundredth of its speed per status read; the home sensor is on above HomeAt.</summary>
        class SimAxis : FindHomeAxisAdapter
        {
            /// <summary>
            /// Positions are in encoder units; starting at 50000, above HomeAt, the sensor reads
            /// on.
            /// </summary>
            public double Pos = 50000, Target = 50000, Vel, HomeAt = 10000, Encoder;
            public override FindHomeAxisAdapterStatus GetStatus(params FindHomeAxisAdapterValueID[] values)
            {
                // Each status read moves Pos toward Target by at most Vel/100 and never past it,
                // so motion advances only as the script polls.
                double d = Target - Pos;
                Pos += Math.Sign(d) * Math.Min(Math.Abs(d), Vel / 100);
                // Because of that Min the move ends exactly on Target, so the exact comparison
                // clears IsMoveInProgress.
                return new FindHomeAxisAdapterStatus { Position = Pos, HomeSensor = Pos > HomeAt, IsMotorEnabled = true, IsMoveInProgress = Pos != Target };
            }
            /// <summary>
            /// Stopping sets the target to the current position, so the next read reports no move.
            /// </summary>
            public override void Stop() => Target = Pos;
            public override void Goto(double target, double vel) { Target = target; Vel = vel; }
            /// <summary>
            /// The value the script writes is recorded for the final check.
            /// </summary>
            public override void SetEncoder(double position) => Encoder = position;
            public override void SetPositiveSoftwareLimitEnabled(bool isEnabled) { }
            public override void SetNegativeSoftwareLimitEnabled(bool isEnabled) { }
            public override void SetPositiveSoftwareLimitPosition(double value) { }
            public override void SetNegativeSoftwareLimitPosition(double value) { }
        }

        [Fact]
        public void FindHomeScriptSteppedToSuccess()
        {
            var axis = new SimAxis();
            // The defaults supply the speeds and EncoderValueToSetAfterHoming that the script
            // uses.
            var p = FindHomeScriptParams.Series5FocuserDefaults;
            var script = new FindHomeScript(axis) { Params = p };
            bool succeeded = false;
            script.FindHomeSucceeded += () => succeeded = true;
            // Held as the base type so Step can replace it; the loop ends when Step sets it to
            // null or after 10 s.
            YieldScript s = script;
            var sw = System.Diagnostics.Stopwatch.StartNew();
            while (s != null && sw.ElapsedMilliseconds < 10000)
                YieldScript.Step(ref s);
            Assert.True(succeeded);
            Assert.Equal(p.EncoderValueToSetAfterHoming, axis.Encoder);
            // The sensor edge is at 10000; the encoder position recorded there must lie within 200
            // units of it.
            Assert.InRange(script.OldEncoderPositionAtHome, 9800, 10200);
        }

        /// <summary>Enabling the dome shutter as the TalsaRen service does: the watchdog's auto-close flag on the drive (TalsaRen stand-in) is acknowledged.</summary>
        [Fact]
        public void ShutterAutoCloseAcknowledgedOnTheDrive()
        {
            int port = Tests.FENREFEN.StandInWelteRia.FreePort();
            // The arguments set the DomeShutter drive's UI[3] and UI[8]; UI[8] starts at 1, so the
            // final 0 shows it was cleared.
            var stub = Tests.Stubs.TalsaRenTests.StartStub("TalsaRen", $"--port {port} DomeShutter:UI[3]=99000003,UI[8]=1");
            try
            {
                // Waiting for the first output line makes sure the process is listening before the
                // connection.
                stub.StandardOutput.ReadLine();
                var session = new TalsaRenCommSession();
                session.Connect("127.0.0.1", port);
                var client = new TalsaRenClient(session);
                // The byte order is found before the drive is read.
                client.DetectAndSetEndianness();
                var drive = new TalsaRenElmoGetterSetter(client, 1);
                // UI[3] holds a program ID whose name must be "Shutter watchdog".
                Assert.Equal("Shutter watchdog", ElmoOnBoardPrograms.GetNameOfProgramID(drive.GetInt("UI[3]")));
                ElmoOnBoardPrograms.AcknowledgeAutoClose(drive);
                ElmoOnBoardPrograms.SetMotorLockout(drive, false);
                Assert.Equal(0, drive.GetInt("UI[8]"));
            }
            finally
            {
                // Killing in finally keeps a failed assertion from leaving the process running.
                stub.Kill();
            }
        }

        /// <summary>The joystick form's path: poll the WinMM driver (no joystick off Windows), pick the F710 mapping by axis count.</summary>
        [Fact]
        public void JoystickDriverPollsAndF710MappingFollowsMode()
        {
            var driver = new global::TalviRen.Joystick.WinMMJoystickDriver();
            driver.Poll();
            // On Unix no device may be reported; elsewhere the count must match the polled
            // Joysticks list.
            Assert.Equal(Environment.OSVersion.Platform == PlatformID.Unix ? 0 : driver.Joysticks.Count, driver.DeviceCount);
            // The mapping follows the static Configuration: d-pad up/down is axis 5 in one mode
            // and 6 in the other.
            global::TalviRen.Hardware.Joystick.LogitechF710Joystick.Configuration = global::TalviRen.Hardware.Joystick.LogitechF710Configuration.DirectInputMode;
            Assert.Equal(5, global::TalviRen.Hardware.Joystick.LogitechF710Joystick.AxisDPadUpDown);
            global::TalviRen.Hardware.Joystick.LogitechF710Joystick.Configuration = global::TalviRen.Hardware.Joystick.LogitechF710Configuration.XInput;
            Assert.Equal(6, global::TalviRen.Hardware.Joystick.LogitechF710Joystick.AxisDPadUpDown);
        }

        [Fact]
        public void AmcPacketRoundTripsAndBadDataCrcIsRejected()
        {
            var crc = new global::TalviRen.Hardware.Amc.AmcCrc16();
            crc.AddBytes(Encoding.ASCII.GetBytes("123456789"));
            Assert.Equal(0x31C3, crc.Crc); // CRC-16/CCITT, start 0
            // One data word matches the two data bytes.
            var packet = new global::TalviRen.Hardware.Amc.AmcPacket { Address = 0x3F, Command = 2, NumDataWords = 1, DataBytes = new byte[] { 0x12, 0x34 } };
            byte[] bytes = packet.GetBytes().ToArray();
            var parsed = global::TalviRen.Hardware.Amc.AmcPacket.FromBytes(bytes);
            Assert.Equal(new byte[] { 0x12, 0x34 }, parsed.DataBytes);
            bytes[bytes.Length - 3] ^= 1;
            Assert.Throws<FormatException>(() => global::TalviRen.Hardware.Amc.AmcPacket.FromBytes(bytes));
        }

        /// <summary>
        /// Serial AUX as the SOLVAVO service opens it (RTS/CTS on): a socat pty pair to the AUX stand-in
        /// (stubs/WelteRiaAux --tty); Mono's SerialPort cannot open a pty, the communicator falls back.
        /// </summary>
        [Fact]
        public void AuxSessionOverPseudoTerminalGetsVersion()
        {
            // A unique temporary directory keeps link names from clashing between runs.
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "auxpty" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            string a = System.IO.Path.Combine(dir, "a"), b = System.IO.Path.Combine(dir, "b");
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Parent directories are climbed from the output directory until one holds the stubs
            // folder.
            while (!System.IO.Directory.Exists(System.IO.Path.Combine(root, "stubs")))
                root = System.IO.Path.GetDirectoryName(root);
            string exe = System.IO.Path.Combine(root, "stubs", "WelteRiaAux", "bin", "Debug", "net48", "WelteRiaAuxStandIn.exe");
            // socat links two raw, non-echoing pseudo-terminals and exposes them as symlinks a and
            // b.
            var socat = System.Diagnostics.Process.Start("socat", $"pty,raw,echo=0,link={a} pty,raw,echo=0,link={b}");
            System.Diagnostics.Process stub = null;
            var aux = new AuxCommSession(false, 20, string.Empty);
            try
            {
                while (!System.IO.File.Exists(b)) System.Threading.Thread.Sleep(20);
                // The helper runs under mono on end b, with output redirected so its first line
                // can be awaited.
                stub = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", $"\"{exe}\" --tty {b}")
                    { UseShellExecute = false, RedirectStandardOutput = true });
                stub.StandardOutput.ReadLine(); // serving
                // The client opens end a; bytes pass through socat to the helper.
                aux.Connect(a);
                Assert.Equal("1.4.17", new WelteRiaBaseControllerClient(aux).GetVersion().ToString());
            }
            finally
            {
                // The client disconnects first, then the helper (null if it never started) and
                // socat are killed.
                aux.Disconnect();
                stub?.Kill();
                socat.Kill();
            }
        }
    }
}
