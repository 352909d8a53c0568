using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FENREFEN;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// Starts the program once as its GUI start does (the main window, whose constructor runs
    /// Core.Startup and the TCP server; needs DISPLAY), on a settings folder made here that
    /// selects the built-in simulated mount.
    /// </summary>
    public class FenrefenStartup : IDisposable
    {
        /// <summary>
        /// Tests reach this window's private forms through reflection.
        /// </summary>
        public readonly Ralrivik4MainForm Form;

        public FenrefenStartup()
        {
            // A unique folder per run keeps runs apart; GUI.cfg turns off ConfirmBeforeClosing so
            // that closing the window in Dispose goes ahead without asking.
            var mainDir = Path.Combine(Path.GetTempPath(), "fenrefen-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(mainDir, "Settings"));
            File.WriteAllText(Path.Combine(mainDir, "Settings", "FENREFEN.cfg"),
                "Devices.Mount = Simulator.Mount\nLatitude = 45.5\nHttpServer.Port = 18230\nTcpServer.Port = 19230\n");
            File.WriteAllText(Path.Combine(mainDir, "Settings", "GUI.cfg"), "ConfirmBeforeClosing = false\n");
            // The override must be set before the window is built, since its constructor runs the
            // startup that reads these settings.
            global::TalviRen.Paths.Fenrefen.MainDirOverride = mainDir;
            Form = new Ralrivik4MainForm();
            Form.Show();
            // The whole run's log in one Mono text box slows every append (as the user's Pause does, it is kept back).
            var log = typeof(Ralrivik4MainForm).GetField("_nlogForm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
            ((CheckBox)typeof(global::TalviRen.Forms.NLogForm).GetField("checkBoxPause", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(log)).Checked = true;
        }

        /// <summary>Under Mono a form left undisposed with its owner fails in its finalizer, so the owned forms go first.</summary>
        public void Dispose()
        {
            // The lambda is declared null first so that it can call itself; an owned form's own
            // owned forms are disposed before it.
            Action<System.Windows.Forms.Form> disposeOwned = null;
            disposeOwned = f => { foreach (var owned in f.OwnedForms) { disposeOwned(owned); owned.Dispose(); } };
            disposeOwned(Form);
            // The main window and forms already disposed are skipped; ToList takes a snapshot,
            // since disposing changes OpenForms.
            foreach (var open in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f != Form && !f.IsDisposed).ToList())
                open.Dispose();
            Form.Close();
            Form.Dispose();
            // Forms left undisposed are finalized now, while the display is there; at domain unload Mono's finalizers fail.
            GC.Collect();
            GC.WaitForPendingFinalizers();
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
            // The latitude written to FENREFEN.cfg must reach the mount manager, to six decimal
            // places.
            Assert.Equal(45.5, App.MountManager.PointXP.Latitude, 6);
        }

        [Fact]
        public void SettingsTheProgramSavesReadBack()
        {
            // Saving writes to the fixture's settings file; a fresh settings object loads it back,
            // and Device_Mount still reads the cfg's Simulator.Mount.
            App.Settings.HeightMeters = 1234.5;
            App.Settings.TrySave();
            var reread = new Ralrivik4Settings();
            reread.Load();
            Assert.Equal(1234.5, reread.HeightMeters);
            Assert.Equal("Simulator.Mount", reread.Device_Mount);
        }

        [Fact]
        public void AnUnsetTcpPortSavedByOneInstanceStaysPerInstance()
        {
            var instance = typeof(global::FENREFEN.Program).GetProperty("InstanceNumber");
            // A separate temp DefaultDirectory keeps this test from touching the fixture's
            // settings.
            var settings = new Ralrivik4Settings { DefaultDirectory = Path.Combine(Path.GetTempPath(), "fenrefen-tests-" + Guid.NewGuid().ToString("N")) };
            try
            {
                // Instance 1 loads the defaults and saves them; instance 2 then loads that same
                // folder and must read TcpServerPort as 9222. InstanceNumber is set to 0 again in
                // the finally.
                instance.SetValue(null, 1);
                settings.Load();
                settings.TrySave();
                instance.SetValue(null, 2);
                settings.Load();
                Assert.Equal(9222, settings.TcpServerPort);
            }
            finally
            {
                instance.SetValue(null, 0);
            }
        }

        [Fact]
        public void ChangedDeviceSelectionTearsDownAndSetsUp()
        {
            // Setting "none" tears the simulator and mount manager down, and selecting
            // Simulator.Mount again rebuilds both, which leaves the fixture's selection as it
            // started.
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
        public void TelemetryRowsKeepTheHeadersColumnsWhereTheDecimalSeparatorIsAComma()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator; the original culture is restored in the
            // finally even if the write throws.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { Core.WriteToTelemetryFile(); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            var file = Path.Combine(App.TelemetrySettings.TargetDirectory, "Telemetry.csv");
            // FileShare.ReadWrite lets the read succeed while another handle still has the file
            // open for writing.
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                var lines = reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // Every row after the header must split into as many comma fields as the header; a
                // value written as "45,5" would add a field and fail the test.
                Assert.All(lines.Skip(1), row => Assert.Equal(lines[0].Split(',').Length, row.Split(',').Length));
            }
        }
    }
}
