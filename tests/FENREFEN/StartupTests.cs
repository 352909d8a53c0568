using System;
using System.IO;
using System.Net.Sockets;
using FENREFEN;
using FENREFEN.Server;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// Runs the program's start-up (Core.Startup) once, on a settings folder made here that
    /// selects the built-in simulated mount.
    /// </summary>
    public class FenrefenStartup
    {
        public FenrefenStartup()
        {
            var mainDir = Path.Combine(Path.GetTempPath(), "fenrefen-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(mainDir, "Settings"));
            File.WriteAllText(Path.Combine(mainDir, "Settings", "FENREFEN.cfg"),
                "Devices.Mount = Simulator.Mount\nLatitude = 45.5\nHttpServer.Port = 18230\nTcpServer.Port = 19230\n");
            global::TalviRen.Paths.Fenrefen.MainDirOverride = mainDir;
            Core.Startup();
        }
    }

    [CollectionDefinition("FENREFEN start")]
    public class FenrefenStartCollection : ICollectionFixture<FenrefenStartup> { }

    [Collection("FENREFEN start")]
    public class StartupTests
    {
        [Fact]
        public void StartupSetsUpTheSimulatedMountTheSettingsSelect()
        {
            Assert.Same(App.DeviceProfiles.SimulatedMount, App.ActiveDeviceProfiles.Mount);
            Assert.True(App.SimulatedMountService.Exists(out var simulator));
            Assert.Same(simulator, App.MountManager.MotionController);
            Assert.Equal(45.5, App.MountManager.PointXP.Latitude, 6);
        }

        [Fact]
        public void SettingsTheProgramSavesReadBack()
        {
            App.Settings.HeightMeters = 1234.5;
            App.Settings.TrySave();
            var reread = new Ralrivik4Settings();
            reread.Load();
            Assert.Equal(1234.5, reread.HeightMeters);
            Assert.Equal("Simulator.Mount", reread.Device_Mount);
        }

        [Fact]
        public void ChangedDeviceSelectionTearsDownAndSetsUp()
        {
            App.Settings.Device_Mount = "none";
            App.SetupSelectedDevices();
            Assert.False(App.SimulatedMountService.Exists());
            Assert.False(App.MountManager.Exists);

            App.Settings.Device_Mount = "Simulator.Mount";
            App.SetupSelectedDevices();
            Assert.True(App.SimulatedMountService.Exists());
            Assert.True(App.MountManager.Exists);
        }

        [Fact]
        public void TcpServerAnswersOnTheConfiguredPort()
        {
            var server = new TcpServer();
            server.StartListening();
            try
            {
                using (var client = new TcpClient("127.0.0.1", 19230))
                using (var reader = new StreamReader(client.GetStream()))
                using (var writer = new StreamWriter(client.GetStream()) { AutoFlush = true })
                {
                    writer.WriteLine("status");
                    Assert.Equal("beginstatus", reader.ReadLine());
                    string line, status = "";
                    while ((line = reader.ReadLine()) != "endstatus")
                    {
                        status += line + "\n";
                    }
                    Assert.Contains("mount.latitude=45.5", status);

                    writer.WriteLine("nosuchcommand");
                    Assert.Equal("UNRECOGNIZED", reader.ReadLine());
                }
            }
            finally
            {
                server.StopListening();
            }
        }
    }
}
