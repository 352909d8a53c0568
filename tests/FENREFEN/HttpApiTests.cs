/*
 * Exercises the HTTP API on port 18230 of the server opened at program start, checking status
 * codes, error texts and /status keys. Get turns any response, including an error status, into a
 * (code, body) pair. Status runs App.MountManager.Update for a set time before each /status read,
 * because no other loop advances the mount here. Connected and Arrive build on those two to
 * connect and enable both axes, and to wait until slewing ends. All tests share the running App
 * and server, so mount state left by one test is what the next one starts from.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using FENREFEN;
using ValleRa;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The HTTP API (MainModule) through the server that the program's start opened on the
    /// HttpServer.Port setting, with the headless loop's MountManager.Update run here.
    /// </summary>
    [Collection("FENREFEN start")]
    public class HttpApiTests
    {
        /// <summary>
        /// With no form body the request is a GET, and otherwise a form-urlencoded POST. Any
        /// success is reported as 200. WebClient throws WebException on an error status, and the
        /// catch recovers the real code and the body text from it.
        /// </summary>
        static (int, string) Get(string path, string form = null)
        {
            var web = new WebClient();
            try
            {
                if (form == null) return (200, web.DownloadString("http://127.0.0.1:18230" + path));
                web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return (200, web.UploadString("http://127.0.0.1:18230" + path, form));
            }
            catch (WebException ex)
            {
                var response = (HttpWebResponse)ex.Response;
                return ((int)response.StatusCode, new StreamReader(response.GetResponseStream()).ReadToEnd());
            }
        }

        /// <summary>Runs the mount's loop for a while, then reads one key of the status report.</summary>
        static string Status(string key, int updateMsec = 300)
        {
            var sw = Stopwatch.StartNew();
            // Advances the mount for updateMsec, 300 by default, calling Update about every 5 ms.
            // A longer time gives a slew or tracking more simulated progress before the read.
            while (sw.ElapsedMilliseconds < updateMsec) { App.MountManager.Update(); Thread.Sleep(5); }
            var (code, text) = Get("/status");
            Assert.Equal(200, code);
            // Takes the first line that starts with "key=" and returns the rest of it. For
            // example, "mount.is_slewing=true" gives "true". A key that is not present makes First
            // throw.
            return text.Split('\n').First(l => l.StartsWith(key + "=")).Substring(key.Length + 1);
        }

        /// <summary>
        /// Uses the invariant culture, so a value such as "29.995" parses the same under any system
        /// locale.
        /// </summary>
        static double Num(string key, int updateMsec = 300) => double.Parse(Status(key, updateMsec), System.Globalization.CultureInfo.InvariantCulture);

        static void Connected()
        {
            // Both axes 0 and 1 are enabled, so either axis can move in the tests that follow.
            Get("/mount/connect"); Get("/mount/enable?axis=0"); Get("/mount/enable?axis=1");
            Assert.Equal("true", Status("mount.is_connected"));
        }

        static void Arrive()
        {
            // Up to 300 polls, each running 100 ms of updates, so roughly 30 s of mount time at
            // most. The loop body is empty because the condition does the work, and if the mount
            // is still slewing at the end it returns without failing.
            for (int i = 0; i < 300 && Status("mount.is_slewing", 100) == "true"; i++) { }
        }

        [Fact]
        public void StatusRefreshesAndRejectsABadNumber()
        {
            // A valid autorefresh_sec makes the response carry a Refresh header.
            var request = WebRequest.Create("http://127.0.0.1:18230/status?autorefresh_sec=5");
            using (var response = request.GetResponse())
                Assert.NotNull(response.Headers["Refresh"]);
            // A value that is not a number gets 400 with this exact text, and an unknown path gets
            // 404.
            Assert.Equal((400, "Invalid number for autorefresh_sec"), Get("/status?autorefresh_sec=abc"));
            Assert.Equal(404, Get("/no/such/url").Item1);
        }

        [Fact]
        public void MountConnectDisableConfigureAndStop()
        {
            Connected();
            Get("/mount/disable?axis=1");
            Assert.Equal("false", Status("mount.axis1.is_enabled"));
            Assert.Equal(200, Get("/mount/configure?axis=0&max_acceleration_degs_per_sec_sqr=5&max_velocity_degs_per_sec=10").Item1);
            Get("/mount/enable?axis=1");
            Get("/mount/stop");
            Assert.Equal("false", Status("mount.is_slewing"));
        }

        [Fact]
        public void GotoAltAzRaDecAndCoordPairMoveTheMount()
        {
            Connected();
            Get("/mount/goto_alt_az?alt_degs=60&az_degs=100");
            Arrive();
            Assert.InRange(Num("mount.altitude_degs"), 59.99, 60.01);
            Get("/mount/goto_coord_pair?c0=120&c1=50&type=altaz");
            Arrive();
            Assert.InRange(Num("mount.azimuth_degs"), 119.9, 120.1);
            // The RA is one hour below the local sidereal time, wrapped into 0–24 (hour angle one
            // hour), the same target that the rotator test uses.
            double ra = (Num("site.lmst_hours") + 23) % 24;
            Get("/mount/goto_ra_dec_j2000?ra_hours=" + ra + "&dec_degs=30");
            Arrive();
            // Runs 1000 ms of updates first, so the tracking mount has settled on the target.
            Assert.InRange(Num("mount.dec_j2000_degs", 1000), 29.99, 30.01);
            Assert.Equal("true", Status("mount.is_tracking"));
            Assert.InRange(Num("mount.ra_j2000_hours", 2000), ra - 0.0001, ra + 0.0001); // held there while tracking
        }

        [Fact]
        public void JogTrackingAndParkRoutes()
        {
            Connected();
            Get("/mount/set_park_here");
            // The park position just set is read back as the reference for the jog and the park.
            double az = Num("mount.axis0.position_degs");
            Get("/mount/jog?axis0_degs_per_sec=2&axis1_degs_per_sec=0");
            // Jogging at 2 degrees per second for about 1 s of updates should move the axis well
            // over 0.5 degrees.
            Assert.True(Num("mount.axis0.position_degs", 1000) > az + 0.5);
            Get("/mount/park");
            Arrive();
            // Park must bring axis 0 back to within 0.01 degrees of the position stored by
            // set_park_here.
            Assert.InRange(Num("mount.axis0.position_degs"), az - 0.01, az + 0.01);
            Get("/mount/tracking_on");
            Assert.Equal("true", Status("mount.is_tracking"));
            Get("/mount/tracking_off");
            Assert.Equal("false", Status("mount.is_tracking"));
            Assert.Equal(200, Get("/mount/find_home").Item1);
            Assert.Equal("true", Status("mount.axis0.is_position_initialized"));
        }

        [Fact]
        public void OffsetsAndSpiral()
        {
            Get("/mount/offset?ra_arcsec=30&dec_arcsec=-20");
            Assert.InRange(Num("mount.offsets.ra_arcsec.total"), 29.9, 30.1);
            // Sends the opposite amounts of the first offset.
            Get("/mount/offset?ra_arcsec=-30&dec_arcsec=20");
            Get("/mount/spiral_offset/new?x_step_arcsec=60&y_step_arcsec=60");
            Get("/mount/spiral_offset/next");
            // After a new spiral and one step, the spiral's x index reads 1.
            Assert.Equal("1", Status("mount.spiral_offset.x"));
            Get("/mount/spiral_offset/reset");
        }

        [Fact]
        public void FollowTleAndPaths()
        {
            Connected();
            var (code, text) = Get("/mount/follow_tle?line1=x&line2=y&line3=z");
            Assert.Equal(400, code);
            Assert.StartsWith("Unable to parse TLE", text);

            // The path points are placed around the mount's current Julian date. 0.01 days is 14.4
            // minutes before it and 0.05 days is 72 minutes after it.
            double jd = Num("mount.julian_date");
            Get("/mount/radecpath/new");
            Get($"/mount/radecpath/add_point?jd={jd - 0.01}&ra_j2000_hours=6&dec_j2000_degs=20");
            // Apply with a single point is refused with 400, and the message gives the point
            // count.
            Assert.Equal((400, "Path contains only 1 points. Must have more than 2 points"), Get("/mount/radecpath/apply"));
            Get($"/mount/radecpath/add_point?jd={jd + 0.05}&ra_j2000_hours=6.5&dec_j2000_degs=25");
            // Show prints one line for each of the two points added.
            Assert.Equal(2, Get("/mount/radecpath/show").Item2.Trim().Split('\n').Length);

            Get("/mount/custompath/new?type=altaz");
            // The data field holds rows of "jd,c0,c1" separated by %0A, a URL-encoded newline.
            // With type altaz, c0 is azimuth, as the coord-pair goto above shows.
            Assert.Equal(200, Get("/mount/custompath/add_point_list", $"data={jd - 0.01},200,40%0A{jd + 0.05},220,45").Item1);
            Get("/mount/custompath/apply");
            Arrive();
            // The current jd is one sixth of the way from the first point to the second, where
            // azimuth between 200 and 220 is about 203.3. That value lies inside the asserted
            // 201–206.
            Assert.InRange(Num("mount.azimuth_degs", 1000), 201, 206);
        }

        [Fact]
        public void CustomPathPointListMayEndWithANewline()
        {
            Get("/mount/custompath/new?type=altaz");
            // A trailing encoded newline after the last row must still be accepted with 200.
            Assert.Equal(200, Get("/mount/custompath/add_point_list", "data=1,200,40%0A2,220,45%0A").Item1);
        }

        [Fact]
        public void PointingModelRoutes()
        {
            // An empty model lists as the JSON empty array.
            Assert.Equal((200, "[]"), Get("/mount/model/get_points"));
            Assert.Equal((400, "Missing required parameter: index"), Get("/mount/model/delete_point"));
            Get("/mount/model/save?filename=http_test.pxp");
            Get("/mount/model/load?filename=http_test.pxp");
            // After loading, the status report names the loaded file.
            Assert.Equal("http_test.pxp", Status("mount.model.filename"));
        }

        [Theory]
        [InlineData("/focuser/connect", "Focuser at index 0 does not exist")]
        [InlineData("/rotator/goto_mech?degs=30", "Rotator does not exist")]
        [InlineData("/fans/turn_on", "Fan controller does not exist")]
        [InlineData("/heaters/set_power?role=primary&power=50", "Heater controller does not exist")]
        [InlineData("/mirrorcover/open", "Mirror cover does not exist")]
        [InlineData("/m3/goto?port=2", "M3 device does not exist")]
        [InlineData("/welteria/standard_ota/connect", "WelteRia StandardOta controller not configured")]
        public void DeviceRoutesOfAbsentDevices(string path, string error)
        {
            // No such device is selected in this class, so each route answers 400 with its
            // device's message.
            Assert.Equal((400, error), Get(path));
        }

        [Fact]
        public void DomeTemperaturesExternalDevicesAndAutofocus()
        {
            Assert.Equal(200, Get("/dome/shutter/open").Item1);
            // Only the first line of the report is checked, trimmed.
            Assert.Equal("temperature.primary=0.000", Get("/temperatures/welvaria").Item2.Split('\n')[0].Trim());
            Get("/external_devices/update?name=cam&is_ready_to_observe=false");
            // A single device reported as not ready makes the combined flag false. The next
            // request sets the same device back to ready.
            Assert.Equal("false", Status("external_devices.all_devices_ready_to_observe"));
            Get("/external_devices/update?name=cam&is_ready_to_observe=true");
            Assert.Equal(200, Get("/autofocus/stop").Item1);
            // A client id with no log gets 200 and an empty body.
            Assert.Equal((200, ""), Get("/autofocus/log?client_id=none"));
        }

        [Fact]
        public void JogToLimitEndsAtTheAxisLimit()
        {
            Connected();
            Get("/mount/jog_to_limit?axis=1&degs_per_sec=20");
            Arrive();
            // Jogging axis 1 toward its limit must stop between 90.5 and 91 degrees.
            Assert.InRange(Num("mount.axis1.position_degs"), 90.5, 91);
            // Moves the mount away from the limit and waits until it arrives.
            Get("/mount/goto_alt_az?alt_degs=45&az_degs=0");
            Arrive();
        }

        [Fact]
        public void VirtualCameraImagesTheCatalogueStarsAtTheMountsPosition()
        {
            // The catalogue shipped in FENREFEN's data/Kepler (the README copies it to $HOME/Kepler, where the program looks).
            UCAC4.UCAC4Dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "Kepler");
            Connected();
            Get("/mount/goto_ra_dec_j2000?ra_hours=0.0666667&dec_degs=60.5");
            Arrive();
            byte[] fits = new WebClient().DownloadData("http://127.0.0.1:18230/virtualcamera/take_image");
            // A FITS file starts with an 80-byte SIMPLE card.
            Assert.StartsWith("SIMPLE  = T", System.Text.Encoding.ASCII.GetString(fits, 0, 80));
            // The catalogue's bright star at the field centre saturates the middle of the image (1 arcsec per pixel, the
            // mount within its 10 arcsec slew threshold; pixels 16-bit big-endian, offset 32768).
            int[] pixels = Enumerable.Range(0, 1024 * 1024).Select(i => (fits[2880 + 2 * i] << 8 | fits[2881 + 2 * i]) ^ 0x8000).ToArray();
            // The brightest pixel of the 1024×1024 image must fall in the 25×25 window of rows and
            // columns 500–524 around the centre pixel 512.
            Assert.Equal(pixels.Max(), Enumerable.Range(500, 25).SelectMany(y => Enumerable.Range(500, 25).Select(x => pixels[y * 1024 + x])).Max());
        }
    }
}
