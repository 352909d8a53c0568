using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;
using TalviRenMaestro;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The Maestro client that MaestroControllerService drives, against the Gold Maestro stand-in
    /// (stubs/GoldMaestro) on 127.0.0.1 with four of the six axes.
    /// </summary>
    public class DevicesMaestro
    {
        [Fact]
        public void ConnectsEnablesMovesAndReadsDriveCommands()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "GoldMaestro")))
                dir = Path.GetDirectoryName(dir);
            string exe = Path.Combine(dir, "stubs", "GoldMaestro", "bin", "Debug", "net48", "GoldMaestroStandIn.exe");
            var standIn = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {port} a01 a02 a03 a04")
                { UseShellExecute = false, RedirectStandardOutput = true });
            standIn.StandardOutput.ReadLine();
            var maestro = new MaestroClient();
            try
            {
                maestro.Connect("127.0.0.1:" + port);
                Assert.NotNull(maestro.Axis[3]);
                Assert.Null(maestro.Axis[4]);

                Assert.Equal(OperationMode.PreOperationalMode, maestro.GetOperationMode());
                maestro.EnableOperationalMode();
                Assert.Equal(OperationMode.OperationalMode, maestro.GetOperationMode());

                var axis = maestro.Axis[1];
                axis.EnableMotor();
                axis.Goto(400, 1000);
                Thread.Sleep(100);
                var moving = maestro.GetBulkStatusByAxisIndex(null).Axis[1];
                Assert.True(moving.IsMotorEnabled);
                Assert.True(moving.AxisStatus.HasFlag(MC_STATE_SINGLE.DISCRETE_MOTION));
                Assert.InRange(moving.PosCounts, 1, 399);
                Thread.Sleep(500);
                Assert.Equal(400, maestro.GetBulkStatusByAxisIndex(new[] { 1 }).Axis[1].PosCounts);

                Assert.Equal(24, axis.GetElmoInt("CA[41]=24"));
                Assert.Equal(24, axis.GetElmoInt("CA[41]"));
            }
            finally
            {
                maestro.Disconnect();
                standIn.Kill();
            }
        }
    }
}
