using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TalviRen.Hardware.Solvavo;
using TalviRen.MotionControl;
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
            while (!Directory.Exists(Path.Combine(dir, "stubs", "WelteRiaAux")))
                dir = Path.GetDirectoryName(dir);
            string exe = Path.Combine(dir, "stubs", "WelteRiaAux", "bin", "Debug", "net48", "WelteRiaAuxStandIn.exe");
            bool mono = Environment.OSVersion.Platform == PlatformID.Unix;
            _process = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + port)
                { UseShellExecute = false, RedirectStandardOutput = true });
            _process.StandardOutput.ReadLine(); // listening
            Aux.ConnectTcp("127.0.0.1", port);
        }

        public void Dispose()
        {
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
            controller.Address = controller.GetControllerAddress(out broadcastVersion);

            Assert.Equal(AuxAddress.OtaController, controller.Address);
            Assert.Equal(broadcastVersion.ToString(), controller.GetVersion().ToString());
            AuxVersion axisVersion;
            Assert.True(controller.LookForPassthruDevice(AuxAddress.Focuser, out axisVersion));
            Assert.True(axisVersion.Major > 0);
            Assert.False(controller.LookForPassthruDevice(AuxAddress.Foc13, out axisVersion));
        }

        [Fact]
        public void FocuserGotoMovesToTargetOnceEnabled()
        {
            var focuser = new WelteRiaAxisClient(_aux, AuxAddress.Focuser);
            focuser.DisableMotor();
            var refused = Assert.Throws<WelteRiaResponseException>(() => focuser.Goto(5000, 20000, 100000));
            Assert.Equal(WelteRiaCommandResult.CMD_ERR_FAILED, refused.ResultCode);

            focuser.EnableMotor();
            int start = (int)focuser.GetValues(WelteRiaAxisValue.ActualPosition)[0];
            focuser.Goto(start + 20000, 20000, 100000);
            Thread.Sleep(100);
            var moving = focuser.GetValues(WelteRiaAxisValue.ActualPosition, WelteRiaAxisValue.StatusWordCode);
            Assert.Equal(MotionState.Moving, WelteRiaAxisClient.ParseStatusWord((int)moving[1]).MotionState);
            Assert.InRange((int)moving[0], start + 1, start + 19999);

            Thread.Sleep(1200);
            var done = focuser.GetValues(WelteRiaAxisValue.ActualPosition, WelteRiaAxisValue.StatusWordCode,
                WelteRiaAxisValue.MotorServoFollowingError_TargetMinusActual);
            var status = WelteRiaAxisClient.ParseStatusWord((int)done[1]);
            Assert.Equal(MotionState.Done, status.MotionState);
            Assert.True(status.IsMotorEnabled);
            Assert.Equal(start + 20000, (int)done[0]);
            Assert.Equal(0f, (float)done[2]);
        }

        [Fact]
        public void FanSwitchesOnAndOff()
        {
            var outputs = new WelteRiaHeaterFanClient(_aux) { Address = AuxAddress.OtaController };

            outputs.TurnOn(3);
            outputs.TurnOn(1, 10, 40);
            Assert.Equal(new[] { false, true, false, true, false }, outputs.GetOnOffStatus());
            outputs.TurnOff(3);
            Assert.Equal(new[] { false, true, false, false, false }, outputs.GetOnOffStatus());
        }
    }
}
