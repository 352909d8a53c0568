/*
 * Sends HTTP GET requests to a RALRIVIK server and, for most calls, turns the key=value text it
 * returns into a Ralrivik4Status. Request is the single path to the network: it joins
 * ServerUrlBase with a path, raises MakingRequest, fetches the text with
 * Net.WebUtils.HttpGetString under ServerTimeoutMsec, then raises ReceivedResponse.
 * RequestAndGetStatus and GetStatus pass that text to ParseStatus, which fills every status field
 * from fixed keys. Each command method, including the RA/Dec path methods, only builds a path and
 * query string before going through RequestAndGetStatus.
 */
using System;
using TalviRen.Config;

namespace TalviRen.SDK
{
    public class Ralrivik4Comm
    {
        /// <summary>
        /// The defaults point at port 8220 on the local machine with a 4000 ms timeout. Request
        /// reads both properties on every call, so a change made after construction applies to the
        /// next request.
        /// </summary>
        public Ralrivik4Comm()
        {
            ServerUrlBase = "http://localhost:8220/";
            ServerTimeoutMsec = 4000;
        }

        /// <summary>
        /// MakingRequest receives the full URL before the HTTP call. ReceivedResponse receives the
        /// raw text only after HttpGetString has returned. Both are skipped when no handler is
        /// attached.
        /// </summary>
        public event MakingRequestHandler MakingRequest;
        public event ReceivedResponseHandler ReceivedResponse;
        public string ServerUrlBase { get; set; }
        public int ServerTimeoutMsec { get; set; }

        public delegate void MakingRequestHandler(string fullUrl);
        public delegate void ReceivedResponseHandler(string response);

        /// <summary>
        /// Call RALRIVIK's status method, which returns status information in a list of key-value pairs
        /// that have been parsed into a Ralrivik4Status object
        /// </summary>
        public Ralrivik4Status GetStatus()
        {
            // This gives the same result as RequestAndGetStatus("/status"), but it takes the route
            // through GetStatusText.
            var statusText = GetStatusText();
            return ParseStatus(statusText);
        }

        /// <summary>
        /// Builds a Ralrivik4Status from the key-value text; every key listed below is read.
        /// </summary>
        private static Ralrivik4Status ParseStatus(string statusText)
        {
            ConfigFileDict statusDict = new ConfigFileDict();
            statusDict.LoadFromString(statusText);

            // The helpers convert with no fallback. Convert.ToBoolean accepts only "true" or
            // "false" in any letter case, so a value such as "1" throws FormatException.
            // Convert.ToInt32 likewise throws on a value such as "1.5". One bad value therefore
            // makes the whole parse fail.
            Func<string, bool> GetBool = (keyName) => Convert.ToBoolean(statusDict[keyName]);
            Func<string, int> GetInt = (keyName) => Convert.ToInt32(statusDict[keyName]);
            Func<string, double> GetDouble = (keyName) => StringUtil.ParseDoubleStrict(statusDict[keyName]);

            var status = new Ralrivik4Status();
            status.Site.LatitudeDegs = GetDouble("site.latitude_degs");
            status.Site.LongitudeDegs = GetDouble("site.longitude_degs");
            status.Site.HeightMeters = GetDouble("site.height_meters");
            status.Site.LmstHours = GetDouble("site.lmst_hours");

            status.Mount.IsConnected = GetBool("mount.is_connected");
            status.Mount.Geometry = GetInt("mount.geometry");
            status.Mount.RaApparentHours = GetDouble("mount.ra_apparent_hours");
            status.Mount.DecApparentDegs = GetDouble("mount.dec_apparent_degs");
            status.Mount.RaJ2000Hours = GetDouble("mount.ra_j2000_hours");
            status.Mount.DecJ2000Degs = GetDouble("mount.dec_j2000_degs");
            status.Mount.TargetRaApparentHours = GetDouble("mount.target_ra_apparent_hours");
            status.Mount.TargetDecApparentDegs = GetDouble("mount.target_dec_apparent_degs");
            status.Mount.AzimuthDegs = GetDouble("mount.azimuth_degs");
            status.Mount.AltitudeDegs = GetDouble("mount.altitude_degs");
            status.Mount.IsSlewing = GetBool("mount.is_slewing");
            status.Mount.IsTracking = GetBool("mount.is_tracking");
            status.Mount.FieldAngleHereDegs = GetDouble("mount.field_angle_here_degs");
            status.Mount.FieldAngleAtTargetDegs = GetDouble("mount.field_angle_at_target_degs");
            status.Mount.FieldAngleRateAtTargetDegsPerSec = GetDouble("mount.field_angle_rate_at_target_degs_per_sec");
            // Only indices 0 and 1 are read, using keys such as mount.axis0.position_degs and
            // mount.axis1.position_degs. Axis must already hold at least two elements.
            for (int i = 0; i < 2; i++)
            {
                status.Mount.Axis[i].IsEnabled = GetBool($"mount.axis{i}.is_enabled");
                status.Mount.Axis[i].RmsErrorArcsec = GetDouble($"mount.axis{i}.rms_error_arcsec");
                status.Mount.Axis[i].DistToTargetArcsec = GetDouble($"mount.axis{i}.dist_to_target_arcsec");
                status.Mount.Axis[i].ServoErrorArcsec = GetDouble($"mount.axis{i}.servo_error_arcsec");
                status.Mount.Axis[i].PositionDegs = GetDouble($"mount.axis{i}.position_degs");
            }
            // The model filename is the only field copied as text, with no conversion.
            status.Mount.Model.Filename = statusDict["mount.model.filename"];
            status.Mount.Model.NumPointsTotal = GetInt("mount.model.num_points_total");
            status.Mount.Model.NumPointsEnabled = GetInt("mount.model.num_points_enabled");
            status.Mount.Model.RmsErrorArcsec = GetDouble("mount.model.rms_error_arcsec");

            status.Focuser.IsConnected = GetBool("focuser.is_connected");
            status.Focuser.IsEnabled = GetBool("focuser.is_enabled");
            status.Focuser.Position = GetDouble("focuser.position");
            status.Focuser.IsMoving = GetBool("focuser.is_moving");

            status.Rotator.IsConnected = GetBool("rotator.is_connected");
            status.Rotator.IsEnabled = GetBool("rotator.is_enabled");
            status.Rotator.MechPositionDegs = GetDouble("rotator.mech_position_degs");
            status.Rotator.FieldAngleDegs = GetDouble("rotator.field_angle_degs");
            status.Rotator.IsMoving = GetBool("rotator.is_moving");
            status.Rotator.IsSlewing = GetBool("rotator.is_slewing");

            status.M3.Port = GetInt("m3.port");

            return status;
        }

        /// <summary>
        /// Call the RALRIVIK method to lookup the status. Returns a string in a key-value pair format:
        /// key1=value1
        /// key2=value2
        /// </summary>
        public string GetStatusText()
        {
            // The "/status" path is appended to ServerUrlBase by Request.
            var response = Request("/status");
            return response;
        }

        /// <summary>
        /// This API call starts tracking and makes RALRIVIK track the object defined in the
        /// given Two-Line Element (TLE) lines
        /// </summary>
        public Ralrivik4Status FollowTle(string line1, string line2, string line3)
        {
            // Each TLE line is percent-encoded so that its spaces and reserved characters cannot
            // break the query string. For example, "A B" is sent as "A%20B". All three lines are
            // sent, including any that are empty.
            var parms = $"line1={Uri.EscapeDataString(line1)}&line2={Uri.EscapeDataString(line2)}&line3={Uri.EscapeDataString(line3)}";
            return RequestAndGetStatus($"/mount/follow_tle?{parms}");
        }

        /// <summary>
        /// Starts a new definition of an RA/Dec path
        /// </summary>
        public Ralrivik4Status MountRaDecPathNew()
        {
            return RequestAndGetStatus("/mount/radecpath/new");
        }

        /// <summary>
        /// Add a path point to the mount definition
        /// </summary>
        public Ralrivik4Status MountRaDecPathAddPoint(double jd, double ra2000Hours, double dec2000Degs)
        {
            // The numbers are formatted with StringUtil.FormatDoubleStrict and are not
            // URI-escaped, so their text goes into the query exactly as formatted.
            var jdStr = StringUtil.FormatDoubleStrict(jd);
            var raStr = StringUtil.FormatDoubleStrict(ra2000Hours);
            var decStr = StringUtil.FormatDoubleStrict(dec2000Degs);
            var parms = $"jd={jdStr}&ra_j2000_hours={raStr}&dec_j2000_degs={decStr}";
            return RequestAndGetStatus($"/mount/radecpath/add_point?{parms}");
        }

        /// <summary>
        /// Finish a mount definition and start following it
        /// </summary>
        public Ralrivik4Status MountRaDecPathApply()
        {
            return RequestAndGetStatus("/mount/radecpath/apply");
        }

        /// <summary>
        /// Make a direct HTTP request to url
        /// </summary>
        public string Request(string urlPath)
        {
            var url = ServerUrlBase.TrimEnd('/') + urlPath;
            MakingRequest?.Invoke(url);
            var response = Net.WebUtils.HttpGetString(url, ServerTimeoutMsec);
            ReceivedResponse?.Invoke(response);
            return response;
        }

        /// <summary>
        /// Make a direct HTTP request which returns a status (eg function "mount/follow_tle")
        /// </summary>
        public Ralrivik4Status RequestAndGetStatus(string urlPath)
        {
            // The reply goes through the same ParseStatus as GetStatus. A missing or malformed key
            // makes this method fail even though the server has already received and acted on the
            // request.
            var response = Request(urlPath);
            return ParseStatus(response);
        }
    }
}
