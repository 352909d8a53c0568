/*
 * Exercises the main window against the simulated mount by reaching its private controls and
 * handlers through reflection, clicking buttons and menu items, and then reading back the
 * MountManager and the window's status grid, graphs and labels. The window comes from the
 * collection fixture, so every test acts on one window and one MountManager, and slews, tracking,
 * offsets and settings left by one test carry into the next. No timers run here, so Run calls the
 * mount-manager and refresh tick handlers in a loop with Application.DoEvents to advance mount
 * updates and display for a wall-clock time. Answering hooks Application.Idle so that paths which
 * open a modal message box can be answered without blocking.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using AltaNix.Forms;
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
        /// <summary>
        /// The single window shared by every test in the collection; it is neither created nor
        /// disposed here.
        /// </summary>
        private readonly Ralrivik4MainForm _form;

        public MainFormTests(FenrefenStartup start)
        {
            _form = start.Form;
        }

        /// <summary>
        /// Reads a private instance field by name; a misspelt name makes GetField return null and
        /// the call throw NullReferenceException, and a wrong T fails at the cast.
        /// </summary>
        private T Get<T>(string name) => (T)typeof(Ralrivik4MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_form);

        /// <summary>
        /// Invokes a private event handler with a null sender and EventArgs.Empty, so a handler
        /// that reads sender sees null.
        /// </summary>
        private void Call(string method) => typeof(Ralrivik4MainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(_form, new object[] { null, EventArgs.Empty });

        /// <summary>Runs the mount-manager and refresh timers' handlers for the given time.</summary>
        private void Run(double seconds)
        {
            // Busy loop with no sleep: each pass runs one mount-manager tick, then one refresh
            // tick, so the number of ticks in the given seconds depends on machine speed rather
            // than on a timer interval.
            var sw = Stopwatch.StartNew();
            while (sw.Elapsed.TotalSeconds < seconds)
            {
                Call("timerUpdateMountManager_Tick");
                Call("timerRefresh_Tick");
                // Lets queued window messages, including calls marshalled from other threads, run
                // between ticks.
                Application.DoEvents();
            }
        }

        private void ConnectAndEnable()
        {
            // Button.PerformClick does nothing unless the button can be selected, which needs it
            // and its parents visible, so the tab holding the mount buttons is brought to the
            // front before they are clicked.
            Get<TabControl>("tabControlLeft").SelectedTab = Get<TabPage>("tabPageMount");
            Get<Button>("buttonConnect").PerformClick();
            Get<Button>("buttonEnableAxis0").PerformClick();
            Get<Button>("buttonEnableAxis1").PerformClick();
            // As in MountTests' FollowEndsOn: without refraction the read-back place is exact also where Mars or the Pleiades have set.
            App.MountManager.PointXP.EnableRefraction = false;
            // Half a second of ticks lets the connect and both enables take effect before callers
            // check the mount's state.
            Run(0.5);
        }

        /// <summary>Clicks the main menu item at the end of this path of item texts.</summary>
        private void Menu(params string[] path)
        {
            ToolStripItemCollection items = Get<MenuStrip>("menuTop").Items;
            ToolStripMenuItem item = null;
            // Each text must equal an item's Text exactly at its level; First throws
            // InvalidOperationException when none matches, and an empty path leaves item null, so
            // the click below throws.
            foreach (var text in path)
            {
                item = items.OfType<ToolStripMenuItem>().First(i => i.Text == text);
                items = item.DropDownItems;
            }
            item.PerformClick();
        }

        /// <summary>Runs act and answers the first message box it opens with that button; returns the box's message.</summary>
        private static string Answering(string button, Action act)
        {
            string message = null;
            EventHandler idle = null;
            // A modal box blocks act until it is closed, so the answer is given from
            // Application.Idle, which the box's own message loop raises once it is shown.
            idle = (sender, e) =>
            {
                var box = Application.OpenForms.OfType<ThemedMessageBox>().FirstOrDefault(f => f.Visible);
                // Idle fires often; until a visible box exists, the handler returns and waits for
                // the next idle.
                if (box == null) return;
                // Unhooked before the click, so the click that closes the box and later idle
                // events do not run the handler again; if act opens no box, message stays null.
                Application.Idle -= idle;
                message = box.Message;
                Func<Control, Control[]> all = null;
                // Flattens the control tree depth-first, each control followed by its descendants,
                // so a button nested inside panels is still found.
                all = c => c.Controls.Cast<Control>().SelectMany(d => new[] { d }.Concat(all(d))).ToArray();
                all(box).OfType<Button>().First(b => b.Text == button).PerformClick();
            };
            Application.Idle += idle;
            act();
            return message;
        }

        /// <summary>
        /// Searches the grid's rows first, then the _allMountStatusItems list, so a row not
        /// currently shown in the grid is still found; returns the second cell as a string (null if
        /// it holds another type) and throws when no row has that label.
        /// </summary>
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

            // The 0.3 s of ticks lets the disconnect reach the mount manager and the refresh
            // disable the buttons.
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
            // Precision 3 compares after rounding both values to 3 decimals, so the altitude must
            // have changed by at least about a thousandth of a degree.
            Assert.NotEqual(before, App.MountManager.GetLatestStatus().TeleAltitude.Degs, 3);
            // One more refresh tick after the last mount tick, so the grid shows the same status
            // that GetLatestStatus returns for the comparison below.
            Call("timerRefresh_Tick");
            Assert.Equal(App.MountManager.GetLatestStatus().TeleRa2000.ToHms(), StatusRow("Tele RA (J2000)"));
            // The refresh ticks during the slew are expected to have added points to the first
            // error curve.
            Assert.True(Get<ZedGraph.ZedGraphControl>("graphError").GraphPane.CurveList[0].Points.Count > 0);

            // Stopped so the next test does not start while this slew is still running.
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
            // Precision 0 rounds both values to whole degrees, so an altitude such as 59.7 passes.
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
            // Read first, because the offset is shared state that an earlier test may have
            // changed.
            double start = App.MountManager.EphemTimeOffsetSec;
            Get<NumericUpDown>("numericDeltaTime").Value = 10;
            Call("buttonPlusTime_Click");
            Call("buttonPlusTime_Click");
            Call("buttonMinusTime_Click");
            // With a 10 s step, plus, plus, minus gives +10+10-10, a net shift of start + 10.
            Assert.Equal(start + 10, App.MountManager.EphemTimeOffsetSec, 6);
        }

        [Fact]
        public void WrapRegionBelowTheBoundaryIsAppliedAndShown()
        {
            // Brings the advanced tab to the front so the cyclic button below can be clicked.
            Get<TabControl>("tabControlLeft").SelectedTab = Get<TabPage>("tabPageMountAdvanced");
            Get<global::TalviRen.UserControls.ucDoubleUpDown>("numericAzmRangeBoundary").DoubleValue = 90;
            var direction = Get<global::TalviRen.UserControls.ucCyclicButton>("buttonAzmRangeDirection");
            while ((int)direction.Value != -1) direction.PerformClick();
            Call("buttonApplyWrapRegion_Click");
            // A 90-degree boundary with direction -1 gives a 360-degree region ending at the
            // boundary: from 90 - 360 = -270 up to 90.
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
            // Tabs of devices that are not set up are taken out of the window, so the Focus page
            // is no longer among its pages.
            Assert.DoesNotContain(Get<TabPage>("tabPageFocus"), left.TabPages.Cast<TabPage>());
        }

        [Fact]
        public void TcpSessionWithTheRunningProgramGetsItsReplies()
        {
            ConnectAndEnable();
            // Port 19230 on the loopback address is where the running program's TCP server
            // listens.
            using (var client = new TcpClient("127.0.0.1", 19230))
            {
                var reader = new StreamReader(client.GetStream());
                var writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
                // Sends one newline-terminated command and waits for one reply line, running ticks
                // and the message loop while the read is pending instead of blocking this thread.
                Func<string, string> send = text =>
                {
                    writer.Write(text + "\n");
                    var reply = reader.ReadLineAsync();
                    while (!reply.IsCompleted) Run(0.02);
                    return reply.Result;
                };
                // The status reply is a block opened by beginstatus and closed by endstatus; the
                // lines in between are gathered as key=value text.
                Assert.Equal("beginstatus", send("status"));
                string line, status = "";
                while ((line = reader.ReadLine()) != "endstatus") status += line + "\n";
                Assert.Contains("mount.latitude=45.5", status);

                // Command lines are azimuth then altitude, so 200:00:00 is azimuth and 40:00:00 is
                // the altitude that appears in the goto altitude box.
                Assert.Equal("OK", send("gotoaltaz\n200:00:00\n40:00:00"));
                Assert.Equal(40, global::TalviRen.Maths.Angle.FromDms(Get<TextBox>("textBoxGotoAltitude").Text).Degs, 3);
                var slew = Stopwatch.StartNew();
                while (Math.Abs(App.MountManager.TeleAltitude.Degs - 40) > 0.01 && slew.Elapsed.TotalSeconds < 60) Run(0.1);
                Assert.InRange(App.MountManager.TeleAltitude.Degs, 39.99, 40.01);
                Assert.Equal("OK", send("park"));
                Assert.Equal("UNRECOGNIZED", send("nosuchcommand"));
            }
        }

        [Fact]
        public void SyncMakesTheMountReportTheEnteredPosition()
        {
            ConnectAndEnable();
            // Stopped first so the mount is still while the position is read and synced.
            Get<Button>("buttonStop").PerformClick();
            Run(0.3);
            var before = App.MountManager.GetLatestStatus();
            Action<double> sync = decDegs =>
            {
                Get<TextBox>("textBoxRa").Text = before.TeleRaApparent.ToHms();
                Get<TextBox>("textBoxDec").Text = global::TalviRen.Maths.Angle.FromDegs(decDegs).ToDms();
                Get<RadioButton>("radioRaDecApparent").Checked = true;
                // The sync handler asks for confirmation in a message box, answered here with OK.
                Answering("OK", () => Call("buttonSync_Click"));
                Run(0.3);
            };
            sync(before.TeleDecApparent.Degs + 0.5);
            // Tolerance 0.0005 degree is 1.8 arcseconds.
            Assert.Equal(before.TeleDecApparent.Degs + 0.5, App.MountManager.GetLatestStatus().TeleDecApparent.Degs, 0.0005);
            // Syncs back to the original Dec so later tests see the mount where it was.
            sync(before.TeleDecApparent.Degs);
        }

        [Fact]
        public void AddToModelConfirmsTheEnteredTargetAndThePointXPGateKeepsThePointOut()
        {
            ConnectAndEnable();
            int points = App.MountManager.PointXP.NumCalPoints;
            Get<TextBox>("textBoxRa").Text = "05:55:10";
            Get<TextBox>("textBoxDec").Text = "45:00:00";
            Get<RadioButton>("radioRaDecJ2000").Checked = true;
            Assert.Contains("RA: 05:55:10", Answering("Add to model", () => Call("buttonAddToModel_Click")));
            // Answering the confirmation with Add to model still leaves the calibration point
            // count unchanged.
            Assert.Equal(points, App.MountManager.PointXP.NumCalPoints);
        }

        [Fact]
        public void FindHomeFromTheMountMenuNeedsBothAxesEnabledAndThenHomes()
        {
            ConnectAndEnable();
            var axes = App.MountManager.MotionController.Axis;
            // Both axes are marked uninitialized so finding home has work to do and its success
            // can be seen.
            axes[0].IsPositionInitialized = axes[1].IsPositionInitialized = false;
            Get<Button>("buttonDisableAxis1").PerformClick();
            Run(0.3);
            Assert.Equal("Axis 1 must be enabled before finding home", Answering("OK", () => Menu("Mount", "Find home")));
            Get<Button>("buttonEnableAxis1").PerformClick();
            Run(0.3);
            // Called without Answering, so with both axes enabled this path must open no modal
            // box, or the test would block here.
            Menu("Mount", "Find home");
            Run(0.3);
            Assert.True(axes[0].IsPositionInitialized && axes[1].IsPositionInitialized);
        }

        [Fact]
        public void SetParkHereThenParkReturnsThere()
        {
            ConnectAndEnable();
            double alt = App.MountManager.GetLatestStatus().TeleAltitude.Degs;
            // Stores the current position as park, confirmed in the box.
            Answering("Set Park", () => Menu("Mount", "Set park position"));
            // Goes 5 degrees higher at the same azimuth, so going to park must come back down by
            // that amount.
            Get<TextBox>("textBoxGotoAltitude").Text = global::TalviRen.Maths.Angle.FromDegs(alt + 5).ToDms();
            Get<TextBox>("textBoxGotoAzimuth").Text = App.MountManager.GetLatestStatus().TeleAzimuth.ToDms();
            Call("buttonGotoAltAz_Click");
            Run(3);
            Menu("Mount", "Go to park position");
            Run(5);
            // Tolerance 0.05 degree.
            Assert.Equal(alt, App.MountManager.GetLatestStatus().TeleAltitude.Degs, 0.05);
        }

        [Fact]
        public void SpiralButtonsStepByTheGridSpacingEntered()
        {
            Get<NumericUpDown>("numericSpiralOffsetArcmin").Value = 2;
            Call("buttonSpiralNext_Click");
            // The first spiral step moves one grid spacing along a single axis, so the absolute RA
            // and Dec offsets add up to the 2 arcminutes entered.
            Assert.Equal(2, Math.Abs(App.MountManager.SpiralRaOffset.TotalArcmin) + Math.Abs(App.MountManager.SpiralDecOffset.TotalArcmin), 6);
            Call("buttonSpiralReset_Click");
            Assert.Equal(0, App.MountManager.SpiralRaOffset.TotalArcmin);
        }

        [Fact]
        public void SlewTimeConstantIsAppliedToTheMotionController()
        {
            var controller = App.MountManager.MotionController;
            double before = controller.PathTimeConstant;
            var numeric = Get<NumericUpDown>("numericSlewTimeConstant");
            numeric.Value = 0.25m;
            Call("buttonApplySlewTimeConstant_Click");
            Assert.Equal(0.25, controller.PathTimeConstant, 6);
            // Restores the previous time constant so later tests slew as before.
            numeric.Value = (decimal)before;
            Call("buttonApplySlewTimeConstant_Click");
        }

        [Fact]
        public void TrackingGraphShowsTheRmsCurvesWhenAsked()
        {
            var showRms = Get<CheckBox>("checkBoxShowRms");
            showRms.Checked = true;
            // The checkbox's handler sets the curves' visibility at once, with no tick needed.
            Assert.True(Get<ZedGraph.LineItem[]>("_axisRmsArcsec").All(c => c.IsVisible));
            showRms.Checked = false;
            Assert.False(Get<ZedGraph.LineItem[]>("_axisRmsArcsec").Any(c => c.IsVisible));
        }

        [Fact]
        public void NotificationFromAnotherThreadShowsInTheNotificationWindowAndTheLogOpens()
        {
            Menu("Debug", "Raise notification from thread");
            // Ticks and the message loop run so the notification marshalled from the other thread
            // reaches the window.
            Run(1.5);
            var notifications = Get<global::AltaNix.NotificationForm>("_notificationForm");
            Assert.True(notifications.Visible);
            Assert.Contains(notifications.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>(), i => i.SubItems[2].Text == "This is a notification from another thread");
            Menu("File", "Log");
            Assert.True(Get<global::AltaNix.NLogForm>("_nlogForm").Visible);
        }

        [Fact]
        public void TcpServerMenuItemsStopAndStartListening()
        {
            // The server is already listening, so a second StartListening fails to bind the port.
            Assert.Throws<SocketException>(() => App.TcpServer.StartListening());
            Menu("Tools", "Stop TCP server");
            // After stopping, nothing accepts on the port and the connection is refused.
            Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", 19230));
            Menu("Tools", "Start TCP server");
            using (var client = new TcpClient("127.0.0.1", 19230)) Assert.True(client.Connected);
        }

        /// <summary>Tools, Run AutoTuner disconnects the mount and starts AutoTuner from its folder beside the program, which keeps running (its window open) until killed.</summary>
        [Fact]
        public void RunAutoTunerDisconnectsAndStartsAutoTuner()
        {
            ConnectAndEnable();
            string exe = Path.Combine(global::TalviRen.Paths.CurrentExecutableDir, "AutoTuner", "AutoTuner.exe");
            Answering("Disconnect and run AutoTuner", () => Menu("Tools", "Run AutoTuner"));
            Run(0.3);
            Assert.False(App.MountManager.IsConnected);
            // Finds the started process by reading each process's /proc/<pid>/cmdline, which only
            // exists on Linux; processes whose file cannot be read are skipped, and Single
            // requires exactly one match.
            var autoTuner = Process.GetProcesses().Single(p => { try { return File.ReadAllText($"/proc/{p.Id}/cmdline").Contains(exe); } catch (IOException) { return false; } });
            try
            {
                // WaitForExit(10000) returning false means AutoTuner was still running after 10 s;
                // it is killed in finally so it does not outlive the test.
                Assert.False(autoTuner.WaitForExit(10000));
            }
            finally
            {
                autoTuner.Kill();
            }
        }

        [Fact]
        public void StartTrackingButtonTracksHere()
        {
            ConnectAndEnable();
            Get<Button>("buttonStop").PerformClick();
            Run(0.3);
            Get<Button>("buttonTrackingOn").PerformClick();
            Run(0.3);
            Assert.True(App.MountManager.IsTracking);
        }

        [Fact]
        public void ClickOnTheSkyChartFillsTheGotoFieldsAndShowsTheSelectedTarget()
        {
            var chart = (global::AltaNix.Controls.ucSkyViewer)Get<TabPage>("tabPageSkyViewer").Controls[0];
            // Screen point of altitude pi/2 radians, the zenith.
            var zenith = chart.AltAzToXY(Math.PI / 2, 0);
            // OnMouseClick is protected, so it is invoked through reflection to raise the chart's
            // click as a real click would.
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(chart, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)zenith.X, (int)zenith.Y, 0) });
            // The zenith's Dec equals the site latitude, 45.5, compared after rounding to whole
            // degrees.
            Assert.Equal(45.5, global::TalviRen.Maths.Angle.FromDms(Get<TextBox>("textBoxDec").Text).Degs, 0);
            Assert.True(Get<Form>("_selectedTargetForm").Visible);
        }

        /// <summary>Mars is on the sky chart at its J2000 place; clicked there and sent by the selected-target window's Goto, the mount follows it.</summary>
        [Fact]
        public void MarsClickedOnTheSkyChartIsFollowedByGoto()
        {
            ConnectAndEnable();
            var chart = (global::AltaNix.Controls.ucNewSkyViewer)Get<TabPage>("tabPageSkyViewer").Controls[0];
            chart.Invalidate();
            // Renders the chart once off screen, so its paint code runs before Objects and
            // AltAzToXY are used.
            using (var bitmap = new System.Drawing.Bitmap(chart.Width, chart.Height)) chart.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, chart.Width, chart.Height));
            var mars = chart.Objects.Single(o => o.Name == "Mars");
            // Mars's J2000 place is turned into alt-az for the chart's observer and Julian day,
            // then into the pixel to click.
            var p = chart.AltAzToXY(mars.RaDec.ToAltAz(chart.ObserverLocation, chart.JulianDay));
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(chart, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)p.X, (int)p.Y, 0) });
            var selected = Get<global::FENREFEN.Forms.SelectedTargetForm>("_selectedTargetForm");
            ((Button)selected.GetType().GetField("buttonGoto", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(selected)).PerformClick();

            // A separate ephemeris for Mars, against which the mount's apparent place is checked.
            var ephemeris = new global::FENREFEN.Mount.Targets.SolarSystemMountTarget(global::FENREFEN.Mount.PlanetNames.Mars, App.Settings.Site, App.Settings.HeightMeters);
            Func<global::TalviRen.Astro.RaDec, double> arcsecFromMount = raDec =>
                global::TalviRen.Maths.Angle.SphericalDistance(App.MountManager.TeleRaApparent, App.MountManager.TeleDecApparent, raDec.Ra, raDec.Dec).TotalArcsec;
            var sw = Stopwatch.StartNew();
            while (!(App.MountManager.IsTracking && arcsecFromMount(ephemeris.GetRaDecApparent(App.MountManager.GetLatestStatus().JulianDate)) < 2) && sw.Elapsed.TotalSeconds < 60) Run(0.1);
            Assert.InRange(arcsecFromMount(ephemeris.GetRaDecApparent(App.MountManager.GetLatestStatus().JulianDate)), 0, 2);
            // The chart's J2000 place precessed to now must also lie within 5 arcseconds of the
            // mount.
            Assert.InRange(arcsecFromMount(mars.RaDec.J2000ToNow()), 0, 5);
            App.MountManager.StopMount();
        }

        /// <summary>With the mount on the Pleiades, the virtual eyepiece shows the catalogue's Alcyone where it lies from the mount's position.
        /// Sent on to RA 22h Dec +10, where the catalogue has no stars, the field stays empty, and back on the Pleiades Alcyone returns.</summary>
        [Fact]
        public void VirtualEyepieceShowsTheCatalogueStarsAtTheMountsPosition()
        {
            // The catalogue shipped in FENREFEN's data/Kepler (the README copies it to $HOME/Kepler, where the program looks).
            global::ValleRa.UCAC4.UCAC4Dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "Kepler");
            ConnectAndEnable();
            // Each goto runs at least one 0.1 s pass, then waits up to 60 s until the mount tracks
            // with its J2000 Dec within 1e-4 degree (0.36 arcseconds) of the target.
            Action<string, string, double> gotoJ2000 = (ra, dec, decDegs) =>
            {
                Get<TextBox>("textBoxRa").Text = ra;
                Get<TextBox>("textBoxDec").Text = dec;
                Get<RadioButton>("radioRaDecJ2000").Checked = true;
                Call("buttonGotoRaDec_Click");
                var sw = Stopwatch.StartNew();
                do Run(0.1); while (!(App.MountManager.IsTracking && Math.Abs(App.MountManager.GetLatestStatus().TeleDec2000.Degs - decDegs) < 1e-4) && sw.Elapsed.TotalSeconds < 60);
            };
            // 24:06:00 is 24.1 degrees, the value passed for the settle check.
            gotoJ2000("03:47:24", "24:06:00", 24.1);
            Menu("Targets", "Virtual eyepiece");
            Run(0.3);
            var form = Get<global::AltaNix.Forms.VirtualEyepieceForm>("_virtualEyepieceForm");
            var eyepiece = form.VirtualEyepiece;
            Action alcyoneShown = () =>
            {
                using (var bitmap = new System.Drawing.Bitmap(eyepiece.Width, eyepiece.Height))
                {
                    eyepiece.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, eyepiece.Width, eyepiece.Height));
                    // Alcyone (RA 3h47m29.08s, Dec +24d06m18.5s) is 69.6" east and 18.5" north of the centre: at 2.5" a pixel, 28 left and 7 up.
                    Assert.Equal(System.Drawing.Color.White.ToArgb(), bitmap.GetPixel(eyepiece.Width / 2 - 28, eyepiece.Height / 2 - 7).ToArgb());
                }
            };
            alcyoneShown();
            gotoJ2000("22:00:00", "10:00:00", 10);
            // The star list is checked directly rather than through the drawn pixels.
            Assert.Empty(eyepiece.StarField.Stars);
            gotoJ2000("03:47:24", "24:06:00", 24.1);
            alcyoneShown();
            // Hidden and the mount stopped so later tests start without the window or tracking.
            form.Hide();
            App.MountManager.StopMount();
        }

        [Fact]
        public void ShowFullMountStatusShowsEveryStatusRow()
        {
            Menu("Mount", "Show full mount status");
            // Shows the full status when the grid holds exactly as many rows as the list of every
            // status item.
            Assert.Equal(Get<System.Collections.Generic.List<DataGridViewRow>>("_allMountStatusItems").Count, Get<DataGridView>("dataGridMountStatus").Rows.Count);
        }
    }
}
