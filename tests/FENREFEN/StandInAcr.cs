using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FENREFEN;
using FENREFEN.Headless;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The ACR.WELVARIA.Mount profile and its instrument focuser set up by the program on
    /// AcrControllerService, against the ACR stand-in on 127.0.0.1:5006: mount, focuser, fans, M3.
    /// </summary>
    [Collection("FENREFEN start")]
    public class StandInAcr
    {
        /// <summary>
        /// The shared startup fixture, injected by xUnit through the collection; it is used only to
        /// reach the main window's private forms.
        /// </summary>
        readonly FenrefenStartup _start;
        public StandInAcr(FenrefenStartup start) { _start = start; }

        /// <summary>The focuser routes reach the focuser through the headless start's focus control.</summary>
        static readonly HeadlessFocusControl Focus = Register();
        /// <summary>
        /// Built and hooked to the HTTP server's events once, in the static initializer, so every
        /// test in the class shares one focus control; Status iterates it on each pass.
        /// </summary>
        static HeadlessFocusControl Register() { var focus = new HeadlessFocusControl(); focus.RegisterHttpServerEvents(); return focus; }

        /// <summary>Runs the headless loop's updates for a while, then reads one key of the status report.</summary>
        internal static string Status(string key, int msec = 200)
        {
            // This is a busy loop of msec milliseconds with a 5 ms sleep per pass, so the default
            // 200 ms gives roughly 40 rounds of updates; the report is read only after the loop
            // ends, so a larger msec gives the devices longer to settle before the sample.
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < msec) { App.MountManager.Update(); App.RotatorManager.Iterate(); Focus.Iterate(); Thread.Sleep(5); }
            return StandInWelteRia.Report(key);
        }

        /// <summary>
        /// Invariant culture keeps "285.000" parsing the same whatever the thread culture; a value
        /// that isn't numeric throws FormatException, and a key missing from the report throws from
        /// Report's First.
        /// </summary>
        internal static double Num(string key, int msec = 200) => double.Parse(Status(key, msec), CultureInfo.InvariantCulture);

        /// <summary>The ACR stand-in as the given controller, the mount (and rotator) selected and connected over HTTP.</summary>
        static void WithAcrMount(string controller, string mount, Action job, string rotator = "none")
        {
            var stub = StandInWelteRia.Start("Acr", "AcrStandIn", controller);
            App.DeviceProfiles.AcrController.Settings.IPAddress.Value = "127.0.0.1";
            App.Settings.Device_Mount = mount;
            App.Settings.Device_Rotator1 = rotator;
            try
            {
                App.SetupSelectedDevices();
                // The mount is connected through the program's own HTTP route; WaitFor gives up
                // silently after 15 s, so a failed connect surfaces as the job's first failing
                // assertion or parse.
                StandInWelteRia.Get("/mount/connect");
                StandInWelteRia.WaitFor(() => Status("mount.is_connected") == "true");
                job();
            }
            finally
            {
                App.Settings.Device_Mount = "Simulator.Mount";
                App.Settings.Device_Rotator1 = "none";
                App.SetupSelectedDevices();
                stub.Kill();
            }
        }

        [Fact]
        public void WelvariaMountSlewsAndTracksThroughTheHttpApi() => WithAcrMount("welvaria", "ACR.WELVARIA.Mount", () =>
        {
            // Both axes, 0 and 1, are enabled before the goto is sent.
            StandInWelteRia.Get("/mount/enable?axis=0");
            StandInWelteRia.Get("/mount/enable?axis=1");
            StandInWelteRia.Get("/mount/goto_alt_az?alt_degs=35&az_degs=285");
            // This waits up to 20 s for both axes to reach the target within 0.01°; the separate
            // assert afterwards turns a timeout into a failure here.
            StandInWelteRia.WaitFor(() => Math.Abs(Num("mount.altitude_degs") - 35) < 0.01 && Math.Abs(Num("mount.azimuth_degs") - 285) < 0.01, 20000);
            Assert.InRange(Num("mount.azimuth_degs"), 284.99, 285.01);
            // The RA/Dec slew keeps the current RA and raises Dec by one degree, e.g. 20.3 → 21.3;
            // FormattableString.Invariant keeps a decimal point in the query under any culture.
            double dec = Num("mount.dec_j2000_degs") + 1;
            StandInWelteRia.Get(FormattableString.Invariant($"/mount/goto_ra_dec_j2000?ra_hours={Num("mount.ra_j2000_hours")}&dec_degs={dec}"));
            // Tracking on with slewing off marks the RA/Dec goto as finished.
            StandInWelteRia.WaitFor(() => Status("mount.is_tracking") == "true" && Status("mount.is_slewing") == "false", 20000);
            Assert.InRange(Num("mount.dec_j2000_degs"), dec - 0.01, dec + 0.01);
        });

        [Fact]
        public void Cdk700MountFindsItsHomeThroughTheHttpApi() => WithAcrMount("cdk700v2", "ACR.CDK700v2.Mount", () =>
        {
            // Axis 1 starts uninitialized on this variant, which is what makes the effect of
            // find_home observable.
            Assert.Equal("false", Status("mount.axis1.is_position_initialized"));
            StandInWelteRia.Get("/mount/enable?axis=1");
            StandInWelteRia.Get("/mount/find_home?axis=1");
            StandInWelteRia.WaitFor(() => Status("mount.axis1.is_position_initialized") == "true", 20000);
            Assert.Equal("true", Status("mount.axis1.is_position_initialized"));
        });

        [Fact]
        public void FirstCdk700MountFindsItsAzimuthHomeThroughTheHttpApi() => WithAcrMount("cdk700v1", "ACR.CDK700v1.Mount", () =>
        {
            StandInWelteRia.Get("/mount/enable?axis=0");
            StandInWelteRia.Get("/mount/find_home?axis=0");
            // The azimuth home on this variant gets 40 s, twice the wait of the other slews.
            StandInWelteRia.WaitFor(() => Status("mount.axis0.is_position_initialized") == "true", 40000);
            Assert.Equal("true", Status("mount.axis0.is_position_initialized"));
        });

        [Fact]
        public void WelvariaHeaterWarmsItsMirrorThroughTheHttpApi() => WithAcrMount("welvaria", "ACR.WELVARIA.Mount", () =>
        {
            // The m1 heater role shows in the status report as heater1.
            StandInWelteRia.Get("/heaters/set_power?role=m1&power=100");
            StandInWelteRia.WaitFor(() => Status("heater.heater1.is_on") == "true");
            Assert.Equal("100", Status("heater.heater1.power_pct"));
            // Temperatures come from the body of /temperatures/welvaria, passed to Report as the
            // text to search; each call makes a new request, so both sides of the comparison are
            // fresh.
            Func<string, double> temp = key => double.Parse(StandInWelteRia.Report(key, StandInWelteRia.Get("/temperatures/welvaria")), CultureInfo.InvariantCulture);
            StandInWelteRia.WaitFor(() => temp("temperature.primary") > temp("temperature.ambient") + 1.5);
            Assert.True(temp("temperature.primary") > temp("temperature.ambient") + 1.5);
        });

        [Fact]
        public void WelvariaRotatorGoesToAnAngleThroughTheHttpApi() => WithAcrMount("welvaria", "ACR.WELVARIA.Mount", () =>
        {
            // The rotator profile is selected through WithAcrMount's last argument,
            // "ACR.WELVARIA.Rotator_1".
            StandInWelteRia.Get("/rotator/enable");
            StandInWelteRia.WaitFor(() => Status("rotator.is_enabled") == "true");
            StandInWelteRia.Get("/rotator/goto_mech?degs=60");
            StandInWelteRia.WaitFor(() => Math.Abs(Num("rotator.mech_position_degs") - 60) < 0.01);
            Assert.InRange(Num("rotator.mech_position_degs"), 59.99, 60.01);
        }, "ACR.WELVARIA.Rotator_1");

        /// <summary>
        /// Reads a private instance field by name through reflection; GetField returns null for an
        /// unknown name, so that case throws NullReferenceException, and a field of another type
        /// fails the cast.
        /// </summary>
        static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        [Fact]
        public void TerminalWindowSendsALineAndShowsTheReply() => WithAcrMount("welvaria", "ACR.WELVARIA.Mount", () =>
        {
            // The terminal form comes from the main window's private field and must be shown for
            // its control to run.
            var form = Field<global::FENREFEN.GUI.Forms.AcrTerminalForm>(_start.Form, "_acrTerminalForm");
            form.Show();
            var terminal = Field<global::TalviRen.UserControls.ucTextTerminal>(form, "ucTextTerminal");
            terminal.CommandText = "P7042";
            terminal.EnterCommand();
            // Application.DoEvents pumps window messages on each poll so the reply can reach the
            // control; the expected output is the echoed command line followed by the reply line.
            StandInWelteRia.WaitFor(() => { Application.DoEvents(); return terminal.OutputText.Contains("P7042" + Environment.NewLine + "11803"); });
            form.Hide();
            Assert.Contains("P7042" + Environment.NewLine + "11803", terminal.OutputText);
        });

        [Fact]
        public void OptionsWindowSwitchesTheMountToTextJogCommands() => WithAcrMount("welvaria", "ACR.WELVARIA.Mount", () =>
        {
            Assert.True(App.AcrControllerService.Exists(out var acr));
            var form = Field<global::FENREFEN.Forms.AcrControllerOptionsForm>(_start.Form, "_acrOptionsForm");
            // This waits, pumping messages, until the options form holds the very service instance
            // the program created.
            StandInWelteRia.WaitFor(() => { Application.DoEvents(); return form.Acr == acr; });
            // Unchecking the box changes acr.UseBinaryCommands at once (asserted next), so the
            // goto below runs with text jog commands.
            Field<CheckBox>(form, "checkBoxUseBinaryJogCommands").Checked = false;
            Assert.False(acr.UseBinaryCommands);
            StandInWelteRia.Get("/mount/enable?axis=0");
            StandInWelteRia.Get("/mount/enable?axis=1");
            StandInWelteRia.Get("/mount/goto_alt_az?alt_degs=32&az_degs=283");
            StandInWelteRia.WaitFor(() => Math.Abs(Num("mount.azimuth_degs") - 283) < 0.01);
            // The wait covers azimuth only; altitude is checked after it.
            Assert.InRange(Num("mount.altitude_degs"), 31.99, 32.01);
        });

        [Fact]
        public void WelvariaMountConnectsAndRunsItsFocuserFansAndM3()
        {
            // Without WithAcrMount, this test selects the mount and focuser profiles itself and
            // drives the device objects directly rather than over HTTP.
            var stub = StandInWelteRia.Start("Acr", "AcrStandIn", "welvaria");
            App.DeviceProfiles.AcrController.Settings.IPAddress.Value = "127.0.0.1";
            var s = App.Settings;
            s.Device_Mount = App.DeviceProfiles.AcrPW1000Mount.ConfigID;
            s.Device_Focuser1 = App.DeviceProfiles.AcrPW1000InstrumentFocuser1.ConfigID;
            try
            {
                App.SetupSelectedDevices();
                var mount = App.MountManager;
                // Connection goes through the mount manager, and IsConnected is polled directly,
                // without Status's update pumping.
                mount.Connect();
                StandInWelteRia.WaitFor(() => mount.IsConnected);
                Assert.True(mount.IsConnected);
                // Only axis 0 is enabled in this test.
                mount.SetAxisEnabled(0, true);

                Assert.True(App.Focuser.Exists(0, out var focuser));
                // The drive is enabled and reported enabled before the goto to 1500 is sent;
                // position must land within ±1.
                focuser.EnableDisableDrive(true);
                StandInWelteRia.WaitFor(() => focuser.GetStatus().IsEnabled);
                focuser.Goto(1500);
                StandInWelteRia.WaitFor(() => System.Math.Abs(focuser.GetStatus().Position - 1500) < 1);
                Assert.InRange(focuser.GetStatus().Position, 1499, 1501);

                Assert.True(App.FanController.Exists(out var fans));
                var role = fans.GetStatus().Fans.First().Role;
                fans.SetFan(role, true);
                StandInWelteRia.WaitFor(() => fans.GetStatus().GetByRole(role).IsOn);
                Assert.True(fans.GetStatus().GetByRole(role).IsOn);

                Assert.True(App.M3.Exists(out var m3));
                m3.GotoPort(2);
                // The M3 port change gets 30 s.
                StandInWelteRia.WaitFor(() => m3.GetStatus().CurrentPort == 2, 30000);
                Assert.Equal(2, m3.GetStatus().CurrentPort);
            }
            finally
            {
                s.Device_Mount = "Simulator.Mount";
                s.Device_Focuser1 = "none";
                App.SetupSelectedDevices();
                stub.Kill();
            }
        }
    }
}
