using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FENREFEN;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The main window on the built-in simulated mount (needs DISPLAY), driven through its own
    /// controls; the timers' handlers are called as the window's timers would.
    /// </summary>
    public class MainFormFixture : IDisposable
    {
        public readonly Ralrivik4MainForm Form;

        public MainFormFixture()
        {
            var mainDir = Path.Combine(Path.GetTempPath(), "fenrefen-form-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(mainDir, "Settings"));
            File.WriteAllText(Path.Combine(mainDir, "Settings", "FENREFEN.cfg"),
                "Devices.Mount = Simulator.Mount\nLatitude = 45.5\nHttpServer.Port = 18240\nTcpServer.Port = 19240\n");
            File.WriteAllText(Path.Combine(mainDir, "Settings", "GUI.cfg"), "ConfirmBeforeClosing = false\n");
            global::TalviRen.Paths.Fenrefen.MainDirOverride = mainDir;
            Form = new Ralrivik4MainForm();
            Form.Show();
        }

        public void Dispose() { Form.Close(); Form.Dispose(); }
    }

    public class MainFormTests : IClassFixture<MainFormFixture>
    {
        private readonly Ralrivik4MainForm _form;

        public MainFormTests(MainFormFixture fixture)
        {
            _form = fixture.Form;
        }

        private T Get<T>(string name) => (T)typeof(Ralrivik4MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_form);

        private void Call(string method) => typeof(Ralrivik4MainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(_form, new object[] { null, EventArgs.Empty });

        /// <summary>Runs the mount-manager and refresh timers' handlers for the given time.</summary>
        private void Run(double seconds)
        {
            var sw = Stopwatch.StartNew();
            while (sw.Elapsed.TotalSeconds < seconds)
            {
                Call("timerUpdateMountManager_Tick");
                Call("timerRefresh_Tick");
                Application.DoEvents();
            }
        }

        private void ConnectAndEnable()
        {
            Get<Button>("buttonConnect").PerformClick();
            Get<Button>("buttonEnableAxis0").PerformClick();
            Get<Button>("buttonEnableAxis1").PerformClick();
            Run(0.5);
        }

        private string StatusRow(string label) => Get<DataGridView>("dataGridMountStatus").Rows.Cast<DataGridViewRow>()
            .Concat(Get<System.Collections.Generic.List<DataGridViewRow>>("_allMountStatusItems"))
            .First(r => (string)r.Cells[0].Value == label).Cells[1].Value as string;

        [Fact]
        public void ConnectEnablesTheMountButtonsAndDisconnectDisablesThem()
        {
            ConnectAndEnable();
            Assert.True(App.MountManager.IsConnected);
            Assert.False(Get<Button>("buttonConnect").Enabled);
            Assert.True(Get<Button>("buttonStop").Enabled);
            Assert.Contains("Mount:", Get<Button>("buttonStatusBarMount").Text);

            Get<Button>("buttonDisconnect").PerformClick();
            Run(0.3);
            Assert.False(App.MountManager.IsConnected);
            Assert.False(Get<Button>("buttonStop").Enabled);
        }

        [Fact]
        public void GotoRaDecFromTheGotoTabMovesTheMountAndTheStatusRowsAndGraphFollow()
        {
            ConnectAndEnable();
            var before = App.MountManager.GetLatestStatus().TeleAltitude.Degs;
            Get<TextBox>("textBoxRa").Text = "05:55:10";
            Get<TextBox>("textBoxDec").Text = "45:00:00";
            Get<RadioButton>("radioRaDecJ2000").Checked = true;
            Call("buttonGotoRaDec_Click");
            Run(3);
            Assert.NotEqual(before, App.MountManager.GetLatestStatus().TeleAltitude.Degs, 3);
            Call("timerRefresh_Tick");
            Assert.Equal(App.MountManager.GetLatestStatus().TeleRa2000.ToHms(), StatusRow("Tele RA (J2000)"));
            Assert.True(Get<ZedGraph.ZedGraphControl>("graphError").GraphPane.CurveList[0].Points.Count > 0);

            Get<Button>("buttonStop").PerformClick();
            Run(1);
            Assert.False(App.MountManager.IsSlewing);
        }

        [Fact]
        public void GotoAltAzMovesTheMountToThatAltitude()
        {
            ConnectAndEnable();
            Get<TextBox>("textBoxGotoAltitude").Text = "60:00:00";
            Get<TextBox>("textBoxGotoAzimuth").Text = "120:00:00";
            Call("buttonGotoAltAz_Click");
            Run(8);
            Assert.Equal(60, App.MountManager.GetLatestStatus().TeleAltitude.Degs, 0);
        }

        [Fact]
        public void AxisDisableButtonDeEnergizesThatAxis()
        {
            ConnectAndEnable();
            Get<Button>("buttonDisableAxis1").PerformClick();
            Run(0.5);
            Assert.False(App.MountManager.MotionController.Axis[1].IsEnergized);
            Assert.Equal("False", StatusRow("Axis1 Enabled"));
        }

        [Fact]
        public void TimeOffsetButtonsShiftTheEphemerisTime()
        {
            double start = App.MountManager.EphemTimeOffsetSec;
            Get<NumericUpDown>("numericDeltaTime").Value = 10;
            Call("buttonPlusTime_Click");
            Call("buttonPlusTime_Click");
            Call("buttonMinusTime_Click");
            Assert.Equal(start + 10, App.MountManager.EphemTimeOffsetSec, 6);
        }

        [Fact]
        public void WrapRegionBelowTheBoundaryIsAppliedAndShown()
        {
            Get<TabControl>("tabControlLeft").SelectedTab = Get<TabPage>("tabPageMountAdvanced");
            Get<global::TalviRen.UserControls.ucDoubleUpDown>("numericAzmRangeBoundary").DoubleValue = 90;
            var direction = Get<global::TalviRen.UserControls.ucCyclicButton>("buttonAzmRangeDirection");
            while ((int)direction.Value != -1) direction.PerformClick();
            Call("buttonApplyWrapRegion_Click");
            Assert.Equal(-270, App.MountManager.AzmWrapMinLimit.Degs, 6);
            Assert.Equal("-270.000 to 90.000 degs", Get<Label>("labelAzmRegionValues").Text);
        }

        [Fact]
        public void StatusBarButtonJumpsToItsTabAndAbsentDevicesHaveNoTab()
        {
            var left = Get<TabControl>("tabControlLeft");
            left.SelectedTab = Get<TabPage>("tabPageGoto");
            Get<Button>("buttonStatusBarMount").PerformClick();
            Assert.Same(Get<TabPage>("tabPageMount"), left.SelectedTab);
            Run(0.3);
            Assert.DoesNotContain(Get<TabPage>("tabPageFocus"), left.TabPages.Cast<TabPage>());
        }
    }
}
