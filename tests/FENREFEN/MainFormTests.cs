using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using FENREFEN;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The main window on the built-in simulated mount, driven through its own controls; the
    /// timers' handlers are called as the window's timers would.
    /// </summary>
    [Collection("FENREFEN start")]
    public class MainFormTests
    {
        private readonly Ralrivik4MainForm _form;

        public MainFormTests(FenrefenStartup start)
        {
            _form = start.Form;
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

        [Fact]
        public void TcpSessionWithTheRunningProgramGetsItsReplies()
        {
            ConnectAndEnable();
            using (var client = new TcpClient("127.0.0.1", 19230))
            {
                var reader = new StreamReader(client.GetStream());
                var writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
                Func<string, string> send = text =>
                {
                    writer.Write(text + "\n");
                    var reply = reader.ReadLineAsync();
                    while (!reply.IsCompleted) Run(0.02);
                    return reply.Result;
                };
                Assert.Equal("beginstatus", send("status"));
                string line, status = "";
                while ((line = reader.ReadLine()) != "endstatus") status += line + "\n";
                Assert.Contains("mount.latitude=45.5", status);

                Assert.Equal("OK", send("gotoaltaz\n200:00:00\n40:00:00"));
                Assert.Equal(40, global::TalviRen.Maths.Angle.FromDms(Get<TextBox>("textBoxGotoAltitude").Text).Degs, 3);
                Assert.True(App.MountManager.IsSlewing);
                Assert.Equal("OK", send("park"));
                Assert.Equal("UNRECOGNIZED", send("nosuchcommand"));
            }
        }
    }
}
