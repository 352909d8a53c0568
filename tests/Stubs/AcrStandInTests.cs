using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using TalviRen;
using TalviRen.Hardware.Seldelio;
using Xunit;

namespace Tests.Stubs
{
    /// <summary>
    /// Starts the ACR stand-in (stubs/Acr, a WELVARIA controller) on 127.0.0.1:5006 and connects 006's AcrController to
    /// it over its own TCP adapter, then starts the EPL network as AcrControllerService's connect does.
    /// </summary>
    public sealed class AcrStandIn : IDisposable
    {
        readonly Process _process;
        public readonly AcrController Acr = new AcrController();

        public AcrStandIn()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "Acr")))
                dir = Path.GetDirectoryName(dir);
            string exe = Path.Combine(dir, "stubs", "Acr", "bin", "Debug", "net48", "AcrStandIn.exe");
            bool mono = Environment.OSVersion.Platform == PlatformID.Unix;
            _process = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + "welvaria")
                { UseShellExecute = false, RedirectStandardOutput = true });
            _process.StandardOutput.ReadLine(); // listening
            Acr.Connect("127.0.0.1");
            Acr.StartEplNetwork();
            while (!Acr.IsEplNetworkRunning)
                Thread.Sleep(20);
        }

        public void Dispose()
        {
            Acr.Disconnect();
            _process.Kill();
            _process.WaitForExit();
        }
    }

    public class AcrStandInTests : IClassFixture<AcrStandIn>
    {
        readonly AcrController _acr;
        public AcrStandInTests(AcrStandIn standIn) { _acr = standIn.Acr; }

        [Fact]
        public void FocuserEnablesJogsAndGoesBackToItsStart()
        {
            Assert.True(_acr.IsCompax3EplDrive(4));
            _acr.ResetAndEnableDrive(4);
            Assert.True(_acr.IsDriveEnabled(4));
            int start = _acr.GetActualPositionTicks(4);
            _acr.Jog(4, 300, 2000, 2000, 0);
            Thread.Sleep(200);
            int moving = _acr.GetActualPositionTicks(4);
            Assert.True(_acr.IsJogActive(4));
            Thread.Sleep(200);
            Assert.True(_acr.GetActualPositionTicks(4) > moving && moving > start);
            Assert.Equal(4, _acr.GetStatusWord1(5) & 4);    // commutated
            _acr.JogAbs(4, start / _acr.GetEncoderScalingFactor(4));
            for (int i = 0; i < 150 && _acr.IsJogActive(4); i++)
                Thread.Sleep(20);
            Assert.Equal(start, _acr.GetActualPositionTicks(4));
            _acr.StopAndDisableDrive(4);
            Assert.False(_acr.IsDriveEnabled(4));
        }

        [Fact]
        public void FastStatusRecordCarriesPositionsAndTemperatures()
        {
            var fast = new AcrFastStatusConnection();
            fast.Subscribe("127.0.0.1", 20);
            try
            {
                var status = AcrFastStatusConnection.ParseStatus(fast.ReadStatus(true), false, false, true, false, false, true);
                Assert.Equal(_acr.GetActualPositionTicks(0), status.Group[0, 0]);
                Assert.Equal(_acr.GetParam(AcrParameter.AmbientTemperature), status.Group[5, 3], 3);
                Assert.Equal(1, status.Group[7, 2]);     // EPL node of rotator 1 found
            }
            finally
            {
                fast.Unsuscribe();
            }
        }

        [Fact]
        public void Compax3ObjectsAreReadAndWrittenOverEpl()
        {
            Assert.Equal(8000, (int)_acr.GetCompax3Value(1, Compax3Parameter.ReferenceCurrentMilliamps));
            Assert.Equal(0.25, _acr.GetCommutationOffset(3), 6);
            Assert.Equal("ALTITUDE MOTOR", _acr.GetMotorName(2).Trim());
            _acr.SetMotorName(2, "ALT DIRECT DRIVE 2");
            Assert.Equal("ALT DIRECT DRIVE 2", _acr.GetMotorName(2).Trim());
        }
    }
}
