using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FENREFEN;
using FENREFEN.Devices.Profiles;
using TalviRen.Hardware.Solvavo;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The main window's device tabs, each with its device selected through App's set-up and its
    /// stand-in running, driven through the tab's own controls; the window's and the tab's timers
    /// are run here as they would tick.
    /// </summary>
    [Collection("FENREFEN start")]
    public class MainFormTabsTests
    {
        /// <summary>
        /// The one window built by the collection's startup fixture, shared by every test in the
        /// collection.
        /// </summary>
        private readonly Ralrivik4MainForm _form;

        public MainFormTabsTests(FenrefenStartup start)
        {
            _form = start.Form;
        }

        /// <summary>
        /// Reads an instance field by name, public or not, and casts it to T.
        /// </summary>
        private static T Get<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        /// <summary>
        /// Invokes an instance method by name. The timer handlers are called with a null sender and
        /// EventArgs.Empty.
        /// </summary>
        private static void Call(object o, string method, params object[] args) =>
            o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);

        /// <summary>
        /// A depth-first search through the control tree: a child is returned if it is a Button
        /// with this text, and otherwise its own children are searched. Select is lazy, so the
        /// search stops at the first match in child order, and it returns null when nothing
        /// matches.
        /// </summary>
        private static Button Button(Control root, string text) =>
            root.Controls.Cast<Control>().Select(c => c is Button b && b.Text == text ? b : Button(c, text)).FirstOrDefault(b => b != null);

        /// <summary>
        /// Calls the protected OnMouseDown or OnMouseUp with the left button, so a control can be
        /// held down and released later, which PerformClick cannot do.
        /// </summary>
        private static void Mouse(Control c, bool down) => typeof(Control).GetMethod(down ? "OnMouseDown" : "OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });

        /// <summary>Runs the window's and the tab's timers until done or the time is up.</summary>
        private void RunUntil(Control tab, Func<bool> done, int ms = 15000)
        {
            // A do-while loop, so at least one round of ticks runs even when done is already true.
            // The tests pass () => true to get exactly one round.
            var sw = Stopwatch.StartNew();
            do
            {
                // Order of each round: mount update, window refresh, tab refresh. Then DoEvents
                // handles queued messages before the 20 ms pause.
                Call(_form, "timerUpdateMountManager_Tick", null, EventArgs.Empty);
                Call(_form, "timerRefresh_Tick", null, EventArgs.Empty);
                Call(tab, "timerRefresh_Tick", null, EventArgs.Empty);
                Application.DoEvents();
                Thread.Sleep(20);
            } while (!done() && sw.ElapsedMilliseconds < ms);
            // One more tab tick after the loop, so the labels show the final state before the
            // caller reads them.
            Call(tab, "timerRefresh_Tick", null, EventArgs.Empty);
        }

        /// <summary>The window shows the device's tab once the device is set up; it is selected as a user would.</summary>
        private T Tab<T>(string page, string control) where T : Control
        {
            // The window's refresh adds the page for a device that was just set up, before the
            // page is selected.
            Call(_form, "timerRefresh_Tick", null, EventArgs.Empty);
            var left = Get<TabControl>(_form, "tabControlLeft");
            left.SelectedTab = Get<TabPage>(_form, "tabPageMount"); // under Mono a removed selected page leaves its index selected
            left.SelectedTab = Get<TabPage>(_form, page);
            // Fails if the page was not added and so could not be selected.
            Assert.Same(Get<TabPage>(_form, page), left.SelectedTab);
            return Get<T>(_form, control);
        }

        [Fact]
        public void FocusTabMovesTheEdgeFocuser()
        {
            int port = StandInWelteRia.FreePort();
            var stub = Tests.Stubs.TalsaRenTests.StartStub("EdgeController", port + " secret");
            stub.StandardOutput.ReadLine();
            var settings = App.DeviceProfiles.EdgeControllerFocuser.Settings;
            settings.IPAddress.Value = "127.0.0.1:" + port;
            settings.BearerToken.Value = "secret";
            App.Settings.Device_Focuser1 = App.DeviceProfiles.EdgeControllerFocuser.ConfigID;
            try
            {
                App.SetupSelectedDevices();
                var tab = Tab<Control>("tabPageFocus", "ucFocusControl1");
                Button(tab, "Connect").PerformClick();
                Get<global::TalviRen.UserControls.ucDoubleUpDown>(tab, "numericTargetPosition").DoubleValue = 1000;
                Button(tab, "Goto").PerformClick();
                Assert.True(App.Focuser.Exists(0, out var focuser));
                // Waits until the focuser is within 1 of the target of 1000, or until RunUntil's
                // 15 s limit.
                RunUntil(tab, () => Math.Abs(focuser.GetStatus().Position - 1000) < 1);
                Assert.Contains("position 1000.0", Get<Label>(tab, "labelStatus").Text);
                Get<global::TalviRen.UserControls.ucDoubleUpDown>(tab, "numericTargetPosition").DoubleValue = 5000;
                Button(tab, "Goto").PerformClick();
                // Once the focuser is past 1100 on the way to 5000, Stop is pressed while it is
                // still moving.
                RunUntil(tab, () => focuser.GetStatus().Position > 1100);
                Button(tab, "Stop").PerformClick();
                double stopped = focuser.GetStatus().Position;
                RunUntil(tab, () => false, 500);
                // After 500 ms more, the focuser must be near where it stopped and below 4000, so
                // it did not carry on toward 5000.
                Assert.InRange(focuser.GetStatus().Position, stopped - 50, 4000);
            }
            finally
            {
                // Clears the selection and runs the setup again, so the focuser and its tab are
                // gone for later tests.
                App.Settings.Device_Focuser1 = "none";
                App.SetupSelectedDevices();
                stub.Kill();
            }
        }

        [Fact]
        public void RotateTabMovesTheWelteRiaRotator()
        {
            WithWelteRia(App.DeviceProfiles.WelteRiaController_StandardOta, s => s.Device_Rotator1 = App.DeviceProfiles.WelteRiaSeries5Rotator1.ConfigID, () =>
            {
                var tab = Tab<Control>("tabPageRotate", "ucRotatorControl1");
                Button(tab, "Connect").PerformClick();
                Assert.True(App.RotatorManager.SelectedRotatorExists(out var rotator));
                RunUntil(tab, () => rotator.GetStatus().IsConnected);
                Button(tab, "Enable").PerformClick();
                Get<global::TalviRen.UserControls.ucDoubleUpDown>(tab, "numericMechPosDegs").DoubleValue = 30;
                Button(tab, "Goto").PerformClick();
                // The tab's status label, not the driver, must show the target of 30 degrees and
                // the enabled state.
                RunUntil(tab, () => Get<Label>(tab, "labelStatus").Text.Contains("position 30.000 degs, enabled"));
                Assert.Contains("position 30.000 degs, enabled", Get<Label>(tab, "labelStatus").Text);
            });
        }

        [Fact]
        public void M3TabSwitchesThePort()
        {
            WithWelteRia(App.DeviceProfiles.WelteRiaController_LargeOta, s => s.Device_OtaAccessory1 = App.DeviceProfiles.WelteRiaOtaAccessory_LargeOta.ConfigID, () =>
            {
                var tab = Tab<Control>("tabPageM3", "ucM3Control1");
                Button(tab, "Connect").PerformClick();
                Assert.True(App.M3.Exists(out var m3));
                RunUntil(tab, () => m3.GetStatus().IsConnected);
                Get<NumericUpDown>(tab, "numericPort").Value = 2;
                Button(tab, "Goto port").PerformClick();
                // Waits until the M3 reports port 2 and is no longer between ports.
                RunUntil(tab, () => m3.GetStatus().CurrentPort == 2 && !m3.GetStatus().IsBetweenPorts);
                Assert.StartsWith("At port 2", Get<Label>(tab, "labelStatus").Text);
            });
        }

        [Fact]
        public void TemperatureTabConnectsSwitchesTheFansAndListsTheTemperatures()
        {
            WithWelteRia(App.DeviceProfiles.WelteRiaController_LargeOta, s => s.Device_OtaAccessory1 = App.DeviceProfiles.WelteRiaOtaAccessory_LargeOta.ConfigID, () =>
            {
                var tab = Tab<Control>("tabPageTemperature", "ucTempControl1");
                // One round of ticks so the tab builds its connection panel before the panel is
                // looked up.
                RunUntil(tab, () => true);
                // Single asserts that exactly one connection panel is listed.
                var panel = Get<System.Collections.IDictionary>(tab, "_tempInterfaceToConnectionPanel").Values.Cast<Control>().Single();
                Get<Button>(panel, "buttonConnect").PerformClick();
                Assert.True(App.FanController.Exists(out var fans));
                // Waits for both the connection and at least one row in the temperature grid.
                RunUntil(tab, () => fans.GetStatus().IsConnected && Get<DataGridView>(tab, "dataGridTemperatures").Rows.Count > 0);
                Get<Button>(tab, "buttonFansOn").PerformClick();
                RunUntil(tab, () => fans.GetStatus().Fans.All(f => f.IsOn));
                Assert.True(fans.GetStatus().Fans.All(f => f.IsOn));
                // The second cell of the first row must hold a reading rather than "No value".
                Assert.NotEqual("No value", Get<DataGridView>(tab, "dataGridTemperatures").Rows[0].Cells[1].Value);
            });
        }

        [Fact]
        public void MirrorCoverTabOpensTheCover()
        {
            WithWelteRia(App.DeviceProfiles.WelteRiaController_LargeOta, s => s.Device_MirrorCover1 = App.DeviceProfiles.WelteRiaMirrorCover_LargeOta.ConfigID, () =>
            {
                var tab = Tab<Control>("tabPageMirrorCover", "ucMirrorCoverControl1");
                RunUntil(tab, () => true);
                Get<Button>(tab, "buttonConnect").PerformClick();
                Assert.True(App.MirrorCover.Exists(out var cover));
                // The Open button is enabled only once the tab has seen the connected cover, so
                // the test waits for it.
                RunUntil(tab, () => Get<Button>(tab, "buttonOpen").Enabled);
                Get<Button>(tab, "buttonOpen").PerformClick();
                RunUntil(tab, () => cover.GetStatus().OverallState == ShutterOverallState.Open, 20000);
                Assert.Equal(ShutterOverallState.Open, cover.GetStatus().OverallState);
                // The tab's status control must also show shutter 1 as open.
                Assert.Equal(ShutterSingleState.Open, Get<global::AltaNix.Controls.ucMirrorCoverStatus>(tab, "ucMirrorCoverStatus").Shutter1State);
            });
        }

        [Fact]
        public void DomeTabJogWindowAndEnclosureParametersReachTheTalsaRenDome()
        {
            var stub = Tests.Stubs.TalsaRenTests.StartStub("TalsaRen", "DomeRotation:CA[18]=4096 DomeShutter:CA[18]=4096,UI[11]=61611");
            stub.StandardOutput.ReadLine();
            App.DeviceProfiles.TalsaRenController.Settings.IPAddress.Value = "127.0.0.1";
            App.Settings.Device_Dome1 = "TalsaRen.Enclosure700.Dome";
            try
            {
                App.SetupSelectedDevices();
                var tab = Tab<Control>("tabPageDome", "ucDomeControl1");
                var dome = App.DomeManager;
                Button(tab, "Connect").PerformClick();
                Button(tab, "Enable").PerformClick();
                // Waits until the rotation axis is energized after Connect and Enable.
                RunUntil(tab, () => dome.MotionController.Axis.DomeRotation.IsEnergized);
                Get<global::TalviRen.UserControls.ucDoubleUpDown>(tab, "numericAzimuthDegs").DoubleValue = 30;
                Button(tab, "Goto").PerformClick();
                // Arrival counts as within 0.005 degrees of 30.
                RunUntil(tab, () => Math.Abs(dome.MotionController.Axis.DomeRotation.StdPosition.Degs - 30) < 0.005);
                Assert.StartsWith("Azimuth 30.00 degs", Get<Label>(tab, "labelStatus").Text);
                Button(tab, "Open shutter").PerformClick();
                // Above 0.999 of fully open, the label is expected to read 100%.
                RunUntil(tab, () => dome.GetDomeShutterPositionFraction() > 0.999);
                Assert.Contains("Shutter 100% open", Get<Label>(tab, "labelStatus").Text);

                // The menu handler shows the jog window, which the window keeps in _domeJogForm.
                // Its first control's first child is the jog panel.
                Call(_form, "jogDomeToolStripMenuItem_Click", null, EventArgs.Empty);
                var jog = Get<Form>(_form, "_domeJogForm").Controls[0].Controls[0];
                var right = Get<global::TalviRen.UserControls.ucDirectionButtons>(jog, "directionButtons").buttonRight;
                // Waits up to 1 s for the right button to become enabled.
                RunUntil(jog, () => right.Enabled, 1000);
                Assert.True(right.Enabled);
                // Holds the right button until the dome passes 30.5 degrees, for at most 5 s, and
                // then releases it. The position must stay below 40, so the release stopped the
                // jog.
                Mouse(right, true);
                RunUntil(jog, () => dome.MotionController.Axis.DomeRotation.StdPosition.Degs > 30.5, 5000);
                Mouse(right, false);
                Assert.InRange(dome.MotionController.Axis.DomeRotation.StdPosition.Degs, 30.5, 40);

                Button(tab, "Enclosure parameters...").PerformClick();
                // Finds the most recently opened Enclosure Parameters form, so the second call
                // finds the dialog opened second.
                Func<Control> parameters = () => Application.OpenForms.Cast<Form>().Last(f => f.Text == "Enclosure Parameters").Controls[0].Controls[0];
                var first = parameters();
                // Waits until the dialog has loaded its axis parameters before a field is edited.
                RunUntil(tab, () => Get<object>(first, "axisParameters") != null, 5000);
                Get<NumericUpDown>(first, "numericShutterTimeout").Value = 20000;
                Get<Button>(first, "buttonSave").PerformClick();
                // After Save, the second dialog must read back 20000, so the value went to the
                // dome and came back.
                Thread.Sleep(500);
                Button(tab, "Enclosure parameters...").PerformClick();
                var second = parameters();
                RunUntil(tab, () => Get<object>(second, "axisParameters") != null, 5000);
                Assert.Equal(20000, Get<NumericUpDown>(second, "numericShutterTimeout").Value);
                Get<Button>(second, "buttonClose").PerformClick();
            }
            finally
            {
                Get<Form>(_form, "_domeJogForm").Hide();
                App.Settings.Device_Dome1 = "none";
                App.SetupSelectedDevices();
                stub.Kill();
            }
        }

        /// <summary>Selects the WelteRia devices on the controller, with the AUX bus stand-in running, for the job.</summary>
        private static void WithWelteRia(WelteRiaControllerDeviceProfile controller, Action<Ralrivik4Settings> select, Action job)
        {
            var stub = StandInWelteRia.SetUp(controller, select);
            try
            {
                job();
            }
            finally
            {
                StandInWelteRia.TearDown(stub);
            }
        }
    }
}
