/*
 * Exercises the program's windows in xUnit tests. Each test reads a named private field by
 * reflection, presses buttons with PerformClick, and then checks what the window shows or the
 * state of the shared App services. Tests that involve motion first connect the simulated mount,
 * then call RunUntil to pump the mount's updates and the Windows Forms message loop while polling
 * a condition until it holds or times out. Several tests switch the configured mount or controller
 * to a device served by a separately started stub and restore the simulator settings in a finally
 * block, so later tests find the simulated mount again. Because the tests share static App state,
 * they sit in one xUnit collection, whose tests run one at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FENREFEN;
using FENREFEN.Forms;
using FENREFEN.GUI.Forms;
using TalviRen.Astro;
using TalviRen.Drivers.Camera;
using Xunit;
using Angle = global::TalviRen.Maths.Angle;
using ucDoubleUpDown = global::TalviRen.UserControls.ucDoubleUpDown;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The windows the main window's menus open, each driven through its own controls
    /// (needs DISPLAY), on the simulated mount the program's start sets up.
    /// </summary>
    [Collection("FENREFEN start")]
    public class FormsTests
    {
        /// <summary>
        /// Looks up a non-public instance field on the object's runtime type and casts its value.
        /// GetField returns null for a misspelled name, so the call then throws
        /// NullReferenceException, and a wrong T throws InvalidCastException. Private fields
        /// declared only in a base class are not found by this lookup.
        /// </summary>
        static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        /// <summary>
        /// Button.PerformClick raises Click synchronously, but only when the button can be
        /// selected, that is, visible and enabled. That is why each test shows its form before
        /// clicking.
        /// </summary>
        static void Click(object form, string button) => Field<Button>(form, button).PerformClick();

        /// <summary>
        /// Yields every nested control depth-first, each parent before its own children.
        /// MainWindowMenuItemsOpenTheirWindows uses it to find a button anywhere inside a modal
        /// window.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<Control> Descendants(Control c) =>
            c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Descendants(x)));

        /// <summary>Runs the mount's updates and the windows' timers until done or timed out.</summary>
        static bool RunUntil(Func<bool> done, int timeoutMsec = 30000)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMsec)
            {
                // Updating the mount first means the condition sees fresh status. DoEvents then
                // runs pending messages, including form timers, so timer-driven window code
                // advances on this test thread.
                App.MountManager.Update();
                Application.DoEvents();
                if (done()) return true;
                // The short sleep keeps the loop from spinning, so polls come roughly every 5 ms
                // plus the work above.
                Thread.Sleep(5);
            }
            // Returns false on timeout. Callers wrap the call in Assert.True, so a timeout fails
            // the test.
            return false;
        }

        static void ConnectMount()
        {
            App.MountManager.Connect();
            // Enables both mount axes, 0 and 1, right after connecting.
            App.MountManager.SetAxisEnabled(0, true);
            App.MountManager.SetAxisEnabled(1, true);
            // Waits until the mount reports it is connected and LstNow is non-zero. Later tests
            // place their targets relative to LstNow.
            Assert.True(RunUntil(() => App.MountManager.IsConnected && App.MountManager.LstNow.Rads != 0));
        }

        [Fact]
        public void SelectedTargetButtonsRaiseTheirEvents()
        {
            // SelectedTargetForm needs an owner form. The nested using blocks dispose the form
            // first, then the owner.
            using (var owner = new Form())
            using (var form = new SelectedTargetForm(owner))
            {
                var raDec = RaDec.FromHoursDegs(5.5, -5);
                form.TargetName = "M42";
                form.TargetRaDec = raDec;
                // Clearing the rows before adding one means the grid must end with exactly one
                // row, which is checked below.
                form.ClearRows();
                form.AddRow("Name", "M42");
                form.Show();
                bool gotoClicked = false;
                RaDec added = null, synced = null;
                form.GotoClicked += () => gotoClicked = true;
                // The handler keeps the coordinates only when the name passed is "M42", so one
                // assertion checks both arguments.
                form.AddToModelClicked += (name, rd) => added = name == "M42" ? rd : null;
                form.SyncClicked += rd => synced = rd;
                Click(form, "buttonGoto");
                Click(form, "buttonAddToModel");
                Click(form, "buttonSync");
                Assert.True(gotoClicked);
                // Assert.Same compares references, so the events must pass on the very RaDec
                // object that was assigned to TargetRaDec.
                Assert.Same(raDec, added);
                Assert.Same(raDec, synced);
                Assert.Equal(1, Field<DataGridView>(form, "gridDetails").Rows.Count);
            }
        }

        [Fact]
        public void FindTargetFindsABrightStarAndTheMountGoesThere()
        {
            ConnectMount();
            using (var form = new FindTargetForm())
            {
                form.Show();
                double selectedRa = double.NaN;
                // RaDec2000Selected delivers RA in radians, which is why the check below goes
                // through Angle.FromRads.
                form.RaDec2000Selected += (ra, dec) => selectedRa = ra;
                // Forwards the form's goto request to the mount as J2000 coordinates.
                form.GotoRaDec += (ra, dec) => App.MountManager.GotoRaDec2000(RaDec.FromRads(ra, dec));
                Field<TextBox>(form, "textBoxSearch").Text = "vega";
                Click(form, "buttonSearch");
                var results = Field<ListView>(form, "listViewResults");
                // The lowercase query "vega" must produce a first row whose text is exactly
                // "Vega".
                Assert.Equal("Vega", results.Items[0].Text);
                // The selection event has fired by the time the search returns. Vega's J2000 RA is
                // about 18.615 h, which falls inside the 18.61 to 18.62 range.
                Assert.InRange(Angle.FromRads(selectedRa).Hours, 18.61, 18.62);
                Click(form, "buttonGoto");
                // Tracking starts once the slew has finished, so this wait covers the whole goto.
                Assert.True(RunUntil(() => App.MountManager.IsTracking));
                // The mount's target is apparent of date; converting it back to J2000 at the
                // current Julian day makes it comparable with the selected RA.
                RaDec target = App.MountManager.GetLatestStatus().TargetRaDecAppNow.JDToJ2000(AstroTime.JulianDay());
                // A tolerance of 1e-4 rad is about 20.6 arcseconds.
                Assert.InRange(Math.Abs(target.Ra.Rads - selectedRa), 0, 1e-4);

                // The second search reuses the same ListView field read earlier, so its Items
                // reflect the new results.
                Field<TextBox>(form, "textBoxSearch").Text = "m31";
                Click(form, "buttonSearch");
                Assert.Contains(results.Items.Cast<ListViewItem>(), i => i.Text.Contains("Andromeda"));
            }
            App.MountManager.StopMount();
        }

        [Fact]
        public void NetworkTimeShowsTheClockErrorOfAnSntpServer()
        {
            // Binding to port 0 lets the system choose a free loopback port, which is read back
            // and typed into the form below.
            using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            using (var form = new NetworkTimeForm())
            {
                // A server on this machine whose clock is 10 s ahead.
                var thread = new Thread(() =>
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    // Receive blocks this background thread until the form's query arrives.
                    byte[] request = server.Receive(ref from);
                    var reply = new byte[48];
                    reply[0] = 0x1C;
                    reply[1] = 2;
                    System.Text.Encoding.ASCII.GetBytes("LOCL").CopyTo(reply, 12);
                    // Counts seconds since 1900-01-01, the NTP time base, from a clock 10 s ahead
                    // of this machine.
                    double secs = (DateTime.UtcNow.AddSeconds(10) - new DateTime(1900, 1, 1)).TotalSeconds;
                    // Packs the whole seconds into the high 32 bits and the fraction, scaled by
                    // 2^32, into the low 32 bits. For example, a fraction of 0.5 becomes
                    // 0x80000000.
                    byte[] stamp = BitConverter.GetBytes(((ulong)Math.Floor(secs) << 32) | (ulong)((secs % 1) * 4294967296.0));
                    // Reversing the little-endian bytes from BitConverter gives the big-endian
                    // order NTP packets use.
                    Array.Reverse(stamp);
                    // Echoes the client's transmit timestamp from request offset 40 into the
                    // reply's originate field at offset 24. The receive (32) and transmit (40)
                    // fields get the same stamp, so the server appears to take no processing time
                    // and the measured offset is close to the 10 s shift.
                    Array.Copy(request, 40, reply, 24, 8);
                    Array.Copy(stamp, 0, reply, 32, 8);
                    Array.Copy(stamp, 0, reply, 40, 8);
                    server.Send(reply, reply.Length, from);
                });
                thread.Start();
                form.Show();
                Field<TextBox>(form, "textBoxServer").Text = "127.0.0.1:" + ((IPEndPoint)server.Client.LocalEndPoint).Port;
                Click(form, "buttonQuery");
                // Waits at most 2 s for the server thread to finish sending.
                thread.Join(2000);
                string text = Field<TextBox>(form, "textBoxResult").Text;
                // Exactly one line of the result must start with "Clock error", or Single throws.
                string error = text.Split('\n').Single(l => l.StartsWith("Clock error"));
                // Takes the text after the first colon and parses its first space-separated token
                // with the invariant culture. For example, a line "Clock error: 10003.2 ..."
                // yields 10003.2.
                double ms = double.Parse(error.Split(':')[1].Trim().Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
                // Allows 100 ms either side of the 10 s shift.
                Assert.InRange(ms, 9900, 10100);
            }
        }

        [Fact]
        public void CameraParametersFullFrameAtBinningAndOK()
        {
            using (var form = new CameraParametersForm())
            {
                form.ExpParams = new ExposureParameters(1000, 800);
                form.Show();
                Field<ucDoubleUpDown>(form, "numericBinning").IntValue = 2;
                Field<ucDoubleUpDown>(form, "numericExposureSec").DoubleValue = 2.5;
                // Full frame is pressed after the binning is set, so the frame is computed at
                // binning 2. The 1000 given first to the constructor, halved, is the 500 expected
                // below.
                Click(form, "buttonFullFrame");
                Click(form, "buttonOK");
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(500, form.ExpParams.SubframeWidthBinned);
                Assert.Equal(2.5, form.ExpParams.ExposureLengthSeconds);

                // Resets DialogResult so the next assertion shows whether the second OK sets it
                // again.
                form.DialogResult = DialogResult.None;
                // A left edge of 600 with the full-frame width makes the subframe run past the
                // sensor edge, so OK must leave DialogResult at None.
                Field<ucDoubleUpDown>(form, "numericLeft").IntValue = 600;
                Click(form, "buttonOK");
                Assert.Equal(DialogResult.None, form.DialogResult);
            }
        }

        [Fact]
        public void EdgeControllerTesterGetsTheStatusWithTheToken()
        {
            // The stub's arguments are the chosen port and the token "secret".
            int port = StandInWelteRia.FreePort();
            var stub = Tests.Stubs.TalsaRenTests.StartStub("EdgeController", port + " secret");
            // Reading one line of the stub's output waits until it is ready before the form
            // connects.
            stub.StandardOutput.ReadLine();
            try
            {
                using (var form = new EdgeControllerClientTesterForm())
                {
                    form.Show();
                    Field<TextBox>(form, "textBoxHost").Text = "127.0.0.1:" + port;
                    Field<TextBox>(form, "textBoxToken").Text = "secret";
                    Click(form, "buttonSend");
                    // With the matching token the response carries "focuserStatus"; with a wrong
                    // one it must begin with "Error".
                    Assert.Contains("focuserStatus", Field<TextBox>(form, "textBoxResponse").Text);
                    Field<TextBox>(form, "textBoxToken").Text = "wrong";
                    Click(form, "buttonSend");
                    Assert.StartsWith("Error", Field<TextBox>(form, "textBoxResponse").Text);
                }
            }
            finally
            {
                // Killing the stub in finally keeps its process from outliving a failed test.
                stub.Kill();
            }
        }

        [Fact]
        public void SiteInfoShowsTheSiteAndTheSun()
        {
            using (var form = new SiteInfoForm())
            {
                form.Show();
                string text = Field<TextBox>(form, "textBoxInfo").Text;
                // Expects a latitude of 45.5 degrees, formatted by ToDms, after the exact label
                // and padding the window writes.
                Assert.Contains("Latitude:    " + Angle.FromDegs(45.5).ToDms(), text);
                Assert.Contains("Sun:  RA ", text);
                Assert.Contains("Moon: RA ", text);
            }
        }

        /// <summary>The day/night and hours to sunset or sunrise that Site info, the sunrise/sunset tester and
        /// the dew-heater manager show, at the default site in the afternoon (sun 23 degrees up) and at midnight.</summary>
        [Fact]
        public void SunriseSunsetTellsDayFromNight()
        {
            var site = new LatLon(Angle.FromDegs(33.87047), Angle.FromDegs(-118.247083));
            // The first three arguments are all zero. The afternoon case is 22:15 UTC at this
            // site.
            var afternoon = global::FENREFEN.Services.TempManager.SunRiseSet.GetNextSunriseSunsetWithBuffer(0, 0, 0, new DateTime(2026, 12, 13, 22, 15, 0, DateTimeKind.Utc), site);
            // The night case is 08:00 UTC, eight hours later than the afternoon case on the
            // following date.
            var midnight = global::FENREFEN.Services.TempManager.SunRiseSet.GetNextSunriseSunsetWithBuffer(0, 0, 0, new DateTime(2026, 12, 14, 8, 0, 0, DateTimeKind.Utc), site);
            // Rounding to one decimal accepts a computed time within about 0.05 h, or 3 minutes,
            // of 2.4 h and 6.9 h.
            Assert.Equal((2.4, false), (Math.Round(afternoon.nextDawnDuskHours, 1), afternoon.night));
            Assert.Equal((6.9, true), (Math.Round(midnight.nextDawnDuskHours, 1), midnight.night));
        }

        /// <summary>A published temperature or fan status keeps the reading it was published with while the sensor or fan changes.</summary>
        [Fact]
        public void PublishedTemperatureStatusKeepsItsReading()
        {
            var status = new global::FENREFEN.Services.TemperatureService.TempControllerStatus();
            var sensor = status.Allocate(global::FENREFEN.Services.TemperatureService.TempSensorRole.Ambient);
            // Sets a valid 10 °C reading before publishing, so the snapshot holds it.
            sensor.SetValidTemperatureC(10);
            status.Publish();
            // Changes the live sensor to an invalid 20 °C reading after publishing; the published
            // copy must still show 10 °C and valid.
            sensor.SetInvalidTemperatureC(20, "stale");
            Assert.Equal((10.0, true), (status.Published.Temps.Single().Temperature.Celsius, status.Published.Temps.Single().HasValidTemprature));
            var fans = new global::FENREFEN.Services.FanService.FanControllerStatus(new object());
            fans.Allocate(global::FENREFEN.Services.FanService.FanRole.M1RearFans).IsOn = true;
            fans.Publish();
            // GetByRole returns the live fan entry, so switching it off must not change the
            // already published status.
            fans.GetByRole(global::FENREFEN.Services.FanService.FanRole.M1RearFans).IsOn = false;
            Assert.True(fans.Published.Fans.Single().IsOn);
        }

        [Fact]
        public void AsteroidCometFormHasTheMountFollowTheElements()
        {
            ConnectMount();
            using (var form = new AsteroidCometForm())
            {
                form.Show();
                // Sets the orbital elements: perihelion distance 2.5 AU, eccentricity 0.1 and
                // inclination 10 degrees.
                Field<ucDoubleUpDown>(form, "numericPerihelionAu").DoubleValue = 2.5;
                Field<ucDoubleUpDown>(form, "numericEccentricity").DoubleValue = 0.1;
                Field<ucDoubleUpDown>(form, "numericInclination").DoubleValue = 10;
                Click(form, "buttonCompute");
                // Takes the single result line that starts with "RA apparent" and parses the text
                // after its colon as hours, minutes and seconds.
                string raLine = Field<TextBox>(form, "textBoxPosition").Text.Split('\n').Single(l => l.StartsWith("RA apparent"));
                Angle ra = Angle.FromHms(raLine.Substring(raLine.IndexOf(':') + 1).Trim());
                Click(form, "buttonFollow");
                // The mount's target stays null until the Follow command reaches it.
                Assert.True(RunUntil(() => App.MountManager.GetLatestStatus().TargetRaDecAppNow != null));
                // Allows 60 arcseconds, since the followed target keeps being updated after the
                // position was computed.
                Assert.InRange(Math.Abs((App.MountManager.GetLatestStatus().TargetRaDecAppNow.Ra - ra).TotalArcsec), 0, 60);
            }
            App.MountManager.StopMount();
        }

        [Fact]
        public void MultiStepGotoGoesThroughItsSteps()
        {
            ConnectMount();
            using (var form = new MultiStepGotoForm())
            {
                form.Show();
                // A dwell of zero seconds means the steps follow each other without waiting.
                Field<NumericUpDown>(form, "numericDwellSec").Value = 0;
                Angle lst = App.MountManager.LstNow;
                // An RA of LST minus 1 h puts the first target at hour angle +1 h; the second
                // step, at LST plus 1 h, is at −1 h, so the two lie on opposite sides of the
                // meridian.
                form.SetTarget(new RaDec(lst - Angle.FromHours(1), Angle.FromDegs(30)));
                Click(form, "buttonAdd");
                form.SetTarget(new RaDec(lst + Angle.FromHours(1), Angle.FromDegs(40)));
                Click(form, "buttonAdd");
                Click(form, "buttonStart");
                var status = Field<Label>(form, "labelStatus");
                Assert.True(RunUntil(() => status.Text == "All steps done", 60000));
                // With precision 0 both values are rounded to whole degrees, so the final
                // declination must be within about half a degree of the last step's 40.
                Assert.Equal(40, App.MountManager.TeleDecApparent.Degs, 0);
            }
            App.MountManager.StopMount();
        }

        [Fact]
        public void BuildPointingModelMakesItsGridAndNeedsACamera()
        {
            using (var owner = new Form())
            using (var form = new BuildPointingModelForm(owner))
            {
                form.Show();
                Field<TextBox>(form, "textBoxAltitudes").Text = "30, 60";
                Field<ucDoubleUpDown>(form, "numericPointsPerRing").IntValue = 6;
                Click(form, "buttonGenerate");
                var grid = Field<DataGridView>(form, "gridPoints");
                // Two altitudes times six points per ring gives 12 rows.
                Assert.Equal(12, grid.Rows.Count);
                var custom = Field<AddCustomPointForm>(form, "_addCustomPointForm");
                // Calls the private Add handler directly with null arguments because the
                // custom-point window is never shown. It adds one row to the same grid, which
                // makes 13.
                custom.GetType().GetMethod("ButtonAdd_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(custom, new object[] { null, null });
                Assert.Equal(13, grid.Rows.Count);
                // Start with no camera connected must refuse to run and say why in the status
                // label.
                Click(form, "buttonStart");
                Assert.False(form.IsRunning);
                Assert.Equal("No camera connected", Field<Label>(form, "labelStatus").Text);
            }
        }

        [Fact]
        public void PreSlewWaypointGoesViaTheWaypointToTheTarget()
        {
            ConnectMount();
            using (var form = new PreSlewWaypointForm())
            {
                form.Show();
                // An RA of LST plus one hour gives a target at hour angle −1 h, at declination 20
                // degrees.
                Field<TextBox>(form, "textBoxRa").Text = (App.MountManager.LstNow + Angle.FromHours(1)).ToHms();
                Field<TextBox>(form, "textBoxDec").Text = Angle.FromDegs(20).ToDms();
                Click(form, "buttonSlew");
                var status = Field<Label>(form, "labelStatus");
                // The status must report the waypoint before the mount continues to the target.
                Assert.True(RunUntil(() => status.Text.StartsWith("Waypoint passed"), 60000));
                // The waypoint is expected at altitude 60 and azimuth 180 degrees, each within 0.1
                // degree.
                Assert.InRange(App.MountManager.TeleAltitude.Degs, 59.9, 60.1);
                Assert.InRange(App.MountManager.TeleAzimuth.Degs, 179.9, 180.1);
                // After the waypoint, the mount must reach the target and track within half a
                // degree of declination 20.
                Assert.True(RunUntil(() => App.MountManager.IsTracking && Math.Abs(App.MountManager.TeleDecApparent.Degs - 20) < 0.5, 60000));
            }
            App.MountManager.StopMount();
        }

        [Fact]
        public void SlewDemoSlewsAboveTheMinimumAltitudeUntilStopped()
        {
            ConnectMount();
            using (var form = new SlewDemoForm())
            {
                form.Show();
                // A minimum altitude of 60 degrees confines each random slew; the 59.9 lower bound
                // below allows 0.1 degree under it.
                Field<NumericUpDown>(form, "numericMinAlt").Value = 60;
                Field<NumericUpDown>(form, "numericDwellSec").Value = 0;
                Click(form, "buttonStart");
                var status = Field<Label>(form, "labelStatus");
                // Waits up to 90 s for the status to reach the third slew.
                Assert.True(RunUntil(() => status.Text.StartsWith("Slew 3:"), 90000));
                Assert.InRange(App.MountManager.TeleAltitude.Degs, 59.9, 85.1);
                Click(form, "buttonStop");
                // Stop sets the status text synchronously, so no wait is needed.
                Assert.Equal("Stopped", status.Text);
            }
        }

        [Fact]
        public void TrackingScatterPlotGathersTheErrorWhileShown()
        {
            ConnectMount();
            // TrackHere makes the current position the target. The wait below requires both axes
            // within 1 arcsecond of it, so the plot starts from settled tracking.
            App.MountManager.TrackHere();
            var axes = App.MountManager.MotionController.Axis;
            Assert.True(RunUntil(() => App.MountManager.IsTracking && Math.Abs(axes[0].DistToTarget.TotalArcsec) < 1 && Math.Abs(axes[1].DistToTarget.TotalArcsec) < 1, 60000));
            using (var form = new TrackingScatterPlotForm())
            {
                form.Show();
                var label = Field<Label>(form, "labelRms");
                // Waits until the label reports 4 points gathered.
                Assert.True(RunUntil(() => label.Text.StartsWith("4 points")));
                // Takes the number between "axis 0 " and the next double quote, the arcsecond
                // sign. For example, "axis 0 1.23\"" gives 1.23.
                double rms0 = double.Parse(label.Text.Split(new[] { "axis 0 " }, StringSplitOptions.None)[1].Split('"')[0], System.Globalization.CultureInfo.InvariantCulture);
                Assert.InRange(rms0, 0, 60);
                Click(form, "buttonClear");
                // Clear must empty both the label and the points of the first curve.
                Assert.Equal("", label.Text);
                Assert.Equal(0, Field<ZedGraph.ZedGraphControl>(form, "graph").GraphPane.CurveList[0].Points.Count);
            }
            App.MountManager.StopMount();
        }

        [Fact]
        public void MountPathGraphDrawsTheTargetAndTelescopePaths()
        {
            ConnectMount();
            App.MountManager.TrackHere();
            Assert.True(RunUntil(() => App.MountManager.IsTracking, 60000));
            using (var form = new MountPathGraphForm())
            {
                form.Show();
                var curves = Field<ZedGraph.ZedGraphControl>(form, "graph").GraphPane.CurveList;
                // Needs at least three points so the third point of each curve, index 2, can be
                // compared.
                Assert.True(RunUntil(() => curves["Target"].Points.Count >= 3));
                ZedGraph.PointPair target = curves["Target"].Points[2], telescope = curves["Telescope"].Points[2];
                // While tracking, the target and telescope paths must coincide within 0.5 on each
                // graph axis.
                Assert.InRange(Math.Abs(target.X - telescope.X), 0, 0.5);
                Assert.InRange(Math.Abs(target.Y - telescope.Y), 0, 0.5);
                Click(form, "buttonClear");
                Assert.Equal(0, curves["Telescope"].Points.Count);
            }
            App.MountManager.StopMount();
        }

        [Fact]
        public void MotionControllerTesterMovesAFocuserAxisOfTheAcrController()
        {
            // Starts a stub controller process for the ACR profile.
            var stub = StandInWelteRia.Start("Acr", "AcrStandIn", "welvaria");
            // Points the ACR controller at loopback and selects the ACR mount and focuser
            // profiles; SetupSelectedDevices then applies them.
            App.DeviceProfiles.AcrController.Settings.IPAddress.Value = "127.0.0.1";
            App.Settings.Device_Mount = App.DeviceProfiles.AcrPW1000Mount.ConfigID;
            App.Settings.Device_Focuser1 = App.DeviceProfiles.AcrPW1000InstrumentFocuser1.ConfigID;
            try
            {
                App.SetupSelectedDevices();
                App.MountManager.Connect();
                Assert.True(RunUntil(() => App.MountManager.IsConnected));
                // Enables the drive of focuser 0 so its axis shows as enabled in the tester.
                Assert.True(App.Focuser.Exists(0, out var focuser));
                focuser.EnableDisableDrive(true);
                Assert.True(App.AcrControllerService.Exists(out var acr));
                using (var form = new MotionControllerServiceTesterForm())
                {
                    form.SetMotionController(acr);
                    form.Show();
                    // The tester's status lists axis 4 as Focuser1, which the waits below look
                    // for.
                    Field<NumericUpDown>(form, "numericAxis").Value = 4;
                    Field<ucDoubleUpDown>(form, "numericTarget").DoubleValue = 1500;
                    var status = Field<TextBox>(form, "textBoxStatus");
                    Assert.True(RunUntil(() => status.Text.Contains("(Focuser1): enabled")));
                    Click(form, "buttonGoto");
                    // The position appears with four decimals once the goto to 1500 completes.
                    Assert.True(RunUntil(() => status.Text.Contains("(Focuser1): enabled  position 1500.0000")));
                }
            }
            finally
            {
                // Puts back the simulated mount and no focuser, and re-applies the settings before
                // killing the stub, so later tests use the simulator.
                App.Settings.Device_Mount = "Simulator.Mount";
                App.Settings.Device_Focuser1 = "none";
                App.SetupSelectedDevices();
                stub.Kill();
            }
        }

        [Fact]
        public void ElmoTuningReadsAndWritesTheGainsOfAnLMountDrive()
        {
            using (var standIn = new Tests.Stubs.ElmoStandIn())
            {
                var controller = App.DeviceProfiles.ElmoController.Settings;
                // Connects the controller over Ethernet to the in-process stub's loopback port.
                controller.ConnectionMethod.Value = global::FENREFEN.Settings.ConnectionMethod.Ethernet;
                controller.IPAddress.Value = "127.0.0.1:" + standIn.Port;
                App.Settings.Device_Mount = App.DeviceProfiles.ElmoL600Mount.ConfigID;
                try
                {
                    App.SetupSelectedDevices();
                    App.MountManager.Connect();
                    Assert.True(RunUntil(() => App.MountManager.IsConnected));
                    using (var form = new ElmoTuningForm())
                    {
                        form.Show();
                        var status = Field<Label>(form, "labelStatus");
                        Click(form, "buttonRead");
                        Assert.True(RunUntil(() => status.Text == "Read from drive"));
                        // A non-zero PositionKp shows that the read brought values from the drive.
                        Assert.NotEqual(0, form.Parameters.PositionKp);
                        // The fourth numeric edits VelocityKi, as the final assertion shows.
                        Field<ucDoubleUpDown[]>(form, "numerics")[3].DoubleValue = 25;
                        Click(form, "buttonWrite");
                        Assert.True(RunUntil(() => status.Text == "Written to drive"));
                        // Zeroing the field before reading again means the 25 checked below must
                        // come back from the drive.
                        Field<ucDoubleUpDown[]>(form, "numerics")[3].DoubleValue = 0;
                        Click(form, "buttonRead");
                        Assert.True(RunUntil(() => status.Text == "Read from drive"));
                        Assert.Equal(25, form.Parameters.VelocityKi);
                    }
                }
                finally
                {
                    // Restores the simulated mount even when an assertion fails.
                    App.Settings.Device_Mount = "Simulator.Mount";
                    App.SetupSelectedDevices();
                }
            }
        }

        /// <summary>Runs act with the Maestro T600 mount connected to the Gold Maestro stand-in.</summary>
        static void WithMaestroMount(Action act)
        {
            int port = StandInWelteRia.FreePort();
            // The stub gets the chosen port followed by four further arguments.
            var stub = StandInWelteRia.Start("GoldMaestro", "GoldMaestroStandIn", port + " a01 a02 a03 a04");
            App.DeviceProfiles.MaestroController.Settings.IPAddress.Value = "127.0.0.1:" + port;
            App.Settings.Device_Mount = App.DeviceProfiles.MaestroT600Mount.ConfigID;
            try
            {
                App.SetupSelectedDevices();
                App.MountManager.Connect();
                Assert.True(RunUntil(() => App.MountManager.IsConnected));
                // Runs the test body only after the mount has connected. The finally block
                // restores the simulator and kills the stub whether or not the body fails.
                act();
            }
            finally
            {
                App.Settings.Device_Mount = "Simulator.Mount";
                App.SetupSelectedDevices();
                stub.Kill();
            }
        }

        [Fact]
        public void MaestroDriverOptionsStartAndStopTheMaestroLog() => WithMaestroMount(() =>
        {
            // The log directory comes from the controller settings and is checked on disk below.
            string logs = App.DeviceProfiles.MaestroController.Settings.StatusLogDirectory;
            using (var form = new MaestroDriverOptionsForm())
            {
                form.Show();
                Field<TextBox>(form, "textBoxDescription").Text = "formtest";
                Click(form, "buttonStartLog");
                // Waits for a non-empty file whose name ends in the description followed by .csv.
                Assert.True(RunUntil(() => Directory.Exists(logs) && Directory.GetFiles(logs, "*formtest.csv").Any(f => new FileInfo(f).Length > 0)));
                Click(form, "buttonStopLog");
                Assert.Equal("Logging stopped", Field<Label>(form, "labelStatus").Text);
            }
        });

        [Fact]
        public void MaestroExperimentalOptionsShowAndApplyTheServiceOptions() => WithMaestroMount(() =>
        {
            Assert.True(App.MaestroControllerService.Exists(out var maestro));
            using (var form = new MaestroExperimentalFeaturesForm())
            {
                form.Show();
                var useAux = Field<CheckBox>(form, "checkBoxUseAuxTimestamp");
                // The checkbox must start from the service's current value.
                Assert.Equal(maestro.UseAuxTimestampIfAvailable, useAux.Checked);
                useAux.Checked = !useAux.Checked;
                Field<NumericUpDown>(form, "numericFastRoundTripAttempts").Value = 7;
                // Apply must copy both the toggled checkbox and the attempts count of 7 to the
                // service.
                Click(form, "buttonApply");
                Assert.Equal(useAux.Checked, maestro.UseAuxTimestampIfAvailable);
                Assert.Equal(7, maestro.NumAttemptsToGetFastRoundTrip);
            }
        });

        /// <summary>
        /// Matches menu and item text exactly, one dropdown level deep. Single throws if a name is
        /// absent or appears twice.
        /// </summary>
        static void ClickMenu(Form main, string menu, string item) => main.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == menu)
            .DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == item).PerformClick();

        [Fact]
        public void MainWindowMenuItemsOpenTheirWindows()
        {
            // The main window is the one the program's start opened.
            var main = Application.OpenForms.OfType<Ralrivik4MainForm>().Single();
            Action<string, string> click = (menu, item) => ClickMenu(main, menu, item);
            // A window counts as open only if its exact type matches and it is visible.
            Func<Type, bool> isOpen = type => Application.OpenForms.Cast<Form>().Any(f => f.GetType() == type && f.Visible);
            // A modal window is answered from the message loop once shown: the camera prompt by going on without one.
            var modal = new System.Collections.Generic.List<Form>();
            // ShowDialog runs its own message loop, which raises Application.Idle. This handler
            // therefore runs while a modal window blocks the menu click, and it lets the click
            // return.
            EventHandler idle = (sender, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    // Records each modal window so their order can be checked and they can be
                    // disposed afterwards.
                    modal.Add(form);
                    var goOn = Descendants(form).OfType<Button>().FirstOrDefault(b => b.Text == "Continue without camera");
                    if (goOn != null) goOn.PerformClick(); else form.Close();
                }
            };
            Application.Idle += idle;
            try
            {
                // Each entry names the top-level menu, the item and the window type it must show.
                // The item text doubles as the assertion message.
                foreach (var (menu, item, type) in new[]
                {
                    ("File", "View active hardware", typeof(ActiveDevicesForm)),
                    ("Mount", "Offsets", typeof(OffsetCoordinatesForm)),
                    ("Mount", "Axis positions", typeof(AxisPositionForm)),
                    ("Mount", "Tracking error scatter plot", typeof(TrackingScatterPlotForm)),
                    ("Mount", "Current target path graph", typeof(MountPathGraphForm)),
                    ("Mount", "Multi-step goto", typeof(MultiStepGotoForm)),
                    ("Mount", "Set pre-slew waypoint", typeof(PreSlewWaypointForm)),
                    ("Mount", "Slew demo", typeof(SlewDemoForm)),
                    ("Mount", "Dynamic leveling", typeof(DynamicLevelForm)),
                    ("Mount", "Site info", typeof(SiteInfoForm)),
                    ("Targets", "Find targets", typeof(FindTargetForm)),
                    ("Targets", "Track asteroid/comet", typeof(AsteroidCometForm)),
                    ("Targets", "Track satellite", typeof(SatelliteForm)),
                    ("Model", "Build pointing model", typeof(BuildPointingModelForm)),
                    ("Model", "Polar alignment monitor", typeof(PolarAlignmentForm)),
                    ("Camera", "Filter wheel control", typeof(AscomFilterWheelForm)),
                    ("Tools", "Network time", typeof(NetworkTimeForm)),
                    ("Tools", "L-Mount tuning", typeof(ElmoTuningForm)),
                    ("Tools", "Maestro driver options", typeof(MaestroDriverOptionsForm)),
                    ("Tools", "Maestro experimental options", typeof(MaestroExperimentalFeaturesForm)),
                    ("Tools", "EdgeController client", typeof(EdgeControllerClientTesterForm)),
                    ("Tools", "ACR terminal", typeof(AcrTerminalForm)),
                    ("Tools", "ACR controller settings", typeof(AcrControllerOptionsForm)),
                    ("Tools", "L-Mount terminal", typeof(ElmoTerminalForm)),
                    ("Tools", "Jog dome", typeof(global::AltaNix.SingleInstanceForm)),
                    ("Tools", "Sunrise/sunset tester", typeof(SunRiseSetTesterForm)),
                })
                {
                    click(menu, item);
                    Assert.True(isOpen(type), item);
                }
                click("Help", "About");
                click("File", "Settings...");
                // Exactly three modal windows must have appeared, in this order. The themed
                // message box came from one of the earlier menu items.
                Assert.Equal(new[] { typeof(global::AltaNix.Forms.ThemedMessageBox), typeof(AboutForm), typeof(global::FENREFEN.GUI.Settings.SettingsForm) }, modal.Select(f => f.GetType()));

                var m42 = RaDec.FromHoursDegs(5.5, -5);
                // Invokes the main window's private sky-view click handler with M42's alt-az,
                // RA/Dec and hour-angle coordinates and its name, which must open the
                // selected-target window.
                main.GetType().GetMethod("SkyViewer_SkyViewerMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main,
                    new object[] { new AltAz(Angle.FromDegs(40), Angle.FromDegs(200)), m42, m42.ToHaDec(App.MountManager.LstNow), "M42", false, 0.0 });
                Assert.True(isOpen(typeof(SelectedTargetForm)));
            }
            finally
            {
                // Unhooks the idle handler first so it cannot close windows in later tests.
                Application.Idle -= idle;
                // Hides every other visible window so later tests start with only the main window
                // shown.
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != main && f.Visible).ToList())
                    form.Hide();
                // The camera prompt is left undisposed by its caller; under Mono its finalizer would fail.
                modal.ForEach(f => f.Dispose());
            }
        }

        /// <summary>Tools, Temperature regulation; connected to the program's sensors (WelteRia stand-in), its M1 heater button warms the mirror, which its status and graph show.</summary>
        [Fact]
        public void TemperatureRegulationWindowHeatsM1AndGraphsItsTemperature()
        {
            // Sets up the large-OTA controller stub and, through the settings callback, selects
            // its OTA accessory.
            var stub = StandInWelteRia.SetUp(App.DeviceProfiles.WelteRiaController_LargeOta, s => s.Device_OtaAccessory1 = App.DeviceProfiles.WelteRiaOtaAccessory_LargeOta.ConfigID);
            Form form = null;
            try
            {
                Assert.True(App.WelteRiaControllerService_LargeOta.Exists(out var service));
                service.Connect();
                // Waits until the program has at least one valid temperature sensor before opening
                // the window.
                Assert.True(RunUntil(() => App.TemperatureInterfaces.GetAllValidTempSensors().Count > 0));
                ClickMenu(Application.OpenForms.OfType<Ralrivik4MainForm>().Single(), "Tools", "Temperature regulation");
                // The menu opens the window without returning it, so it is found among the open
                // forms.
                form = Application.OpenForms.OfType<global::FENREFEN.GUI.TempManager.DewHeaterManagerMainForm>().Single();
                // Ticking this connects the window to the program's services so its buttons act on
                // them.
                Field<CheckBox>(form, "checkBoxConnectFenrefen").Checked = true;
                Click(form, "buttonHeater1On");
                var m1 = Field<ZedGraph.LineItem>(form, "_m1Line").Points;
                // Waits until the newest M1 point exceeds the first by more than 0.3, showing the
                // heater has warmed the mirror.
                Assert.True(RunUntil(() => m1.Count > 1 && m1[m1.Count - 1].Y > m1[0].Y + 0.3));
                Assert.True(App.HeaterController.Exists(out var heaters));
                Assert.Equal(100, heaters.GetStatus().GetHeater(global::FENREFEN.Services.HeaterService.HeaterRole.M1Heater).PowerPercent);
                // The status shows the same last M1 reading with two decimals.
                Assert.Contains($"Primary:       {m1[m1.Count - 1].Y:0.00} C", Field<TextBox>(form, "textBoxStatus").Text);
                Assert.Contains("Heater1:       On", Field<TextBox>(form, "textBoxStatus").Text);
                Assert.Equal(0, Field<ZedGraph.LineItem>(form, "_backplateLine").Points.Count); // no backplate sensor: no curve
            }
            finally
            {
                // Closes the window before tearing down the stub, and does so even when an
                // assertion fails.
                form?.Close();
                StandInWelteRia.TearDown(stub);
            }
        }
    }
}
