/*
 * Registers one handler per HTTP path for the mount, focuser, rotator, dome, fans, heaters, mirror
 * cover, M3, WelteRia, temperature, autofocus and virtual camera routes, and holds the helpers
 * those handlers share. Query parameters are read either through the lazily built ParamParser or
 * through the GetParam/GetOptionalDouble/GetDoubleParam helpers, which report problems as message
 * strings that ErrorResponse turns into a 400. Status text is gathered in the per-module _status
 * builder through the one-argument AddX wrappers. WaitForCondition lets a handler block the
 * request thread until some device state is reached or a timeout passes.
 */
using System;
using System.Threading;
using Nancy;
using Nancy.Responses;
using TalviRen.MotionControl;
using FENREFEN.Services;
using TalviRen;
using TemperatureService = FENREFEN.Services.TemperatureService;

namespace FENREFEN.Server
{
    public partial class MainModule : NancyModule
    {
        /// <summary>
        /// The route table. Nancy makes a new module for every request, so the per-request state
        /// below (the parameter parser, the status text) starts fresh each time.
        /// </summary>
        public MainModule()
        {
            // Routes are bound with Get, except the single Post route for
            // custompath/add_point_list.
            Get["/status"] = Status;

            Get["/mount/connect"] = MountConnect;
            Get["/mount/disconnect"] = MountDisconnect;
            Get["/mount/enable"] = MountEnable;
            Get["/mount/disable"] = MountDisable;
            Get["/mount/stop"] = MountStop;
            Get["/mount/configure"] = MountConfigure;
            Get["/mount/set_slew_time_constant"] = MountSetSlewTimeConstant;
            Get["/mount/set_axis0_wrap_range_min"] = MountSetAxis0WrapRangeMin;
            Get["/mount/goto_ra_dec_apparent"] = MountGotoRaDecApparent;
            Get["/mount/goto_ra_dec_j2000"] = MountGotoRaDec2000;
            Get["/mount/goto_alt_az"] = MountGotoAltAz;
            Get["/mount/goto_coord_pair"] = MountGotoCoordPair;
            Get["/mount/jog"] = MountJog;
            Get["/mount/jog_to_limit"] = MountJogToLimit;
            Get["/mount/offset"] = MountOffset;
            Get["/mount/spiral_offset/new"] = MountSpiralOffsetNew;
            Get["/mount/spiral_offset/reset"] = MountSpiralOffsetReset;
            Get["/mount/spiral_offset/next"] = MountSpiralOffsetNext;
            Get["/mount/spiral_offset/previous"] = MountSpiralOffsetPrevious;
            Get["/mount/park"] = MountPark;
            Get["/mount/set_park_here"] = MountSetParkHere;
            Get["/mount/find_home"] = MountFindHome;
            Get["/mount/tracking_on"] = MountTrackingOn;
            Get["/mount/tracking_off"] = MountTrackingOff;
            Get["/mount/follow_tle"] = MountFollowTle;

            Get["/mount/radecpath/new"] = MountRaDecPathNew;
            Get["/mount/radecpath/add_point"] = MountRaDecPathAddPoint;
            Get["/mount/radecpath/show"] = MountRaDecPathShow;
            Get["/mount/radecpath/apply"] = MountRaDecPathApply;
            Get["/mount/custompath/new"] = MountCustomPathNew;
            // The only route bound to POST; every other path here answers GET.
            Post["/mount/custompath/add_point_list"] = MountCustomPathAddPointList;
            Get["/mount/custompath/apply"] = MountCustomPathApply;

            Get["/mount/model/add_point"] = MountModelAddPoint;
            Get["/mount/model/add_point_at_time"] = MountModelAddPointAtTime;
            Get["/mount/model/get_points"] = MountModelGetPoints;
            Get["/mount/model/delete_point"] = MountModelDeletePoint;
            Get["/mount/model/enable_point"] = MountModelEnablePoint;
            Get["/mount/model/disable_point"] = MountModelDisablePoint;
            Get["/mount/model/add_offset_point"] = MountModelAddOffsetPoint;
            Get["/mount/model/delete_artificial_points"] = MountModelDeleteArtificialPoints;
            Get["/mount/model/clear_points"] = MountModelClearPoints;
            Get["/mount/model/save_as_default"] = MountModelSaveAsDefault;
            Get["/mount/model/save"] = MountModelSave;
            Get["/mount/model/load"] = MountModelLoad;

            Get["/focuser/connect"] = FocuserConnect;
            Get["/focuser/disconnect"] = FocuserDisconnect;
            Get["/focuser/enable"] = FocuserEnable;
            Get["/focuser/disable"] = FocuserDisable;
            Get["/focuser/goto"] = FocuserGoto;
            Get["/focuser/stop"] = FocuserStop;
            Get["/focuser/find_home"] = FocuserFindHome;

            Get["/rotator/connect"] = RotatorConnect;
            Get["/rotator/disconnect"] = RotatorDisconnect;
            Get["/rotator/enable"] = RotatorEnable;
            Get["/rotator/disable"] = RotatorDisable;
            Get["/rotator/goto_mech"] = RotatorGotoMech;
            Get["/rotator/goto_field"] = RotatorGotoField;
            Get["/rotator/offset"] = RotatorOffset;
            Get["/rotator/stop"] = RotatorStop;
            Get["/rotator/find_home"] = RotatorFindHome;
            Get["/rotator/tracking_on"] = RotatorTrackingOn;
            Get["/rotator/tracking_off"] = RotatorTrackingOff;
            Get["/rotator/alt_compensation"] = RotatorAltCompensation;
            Get["/rotator/reverse_positive_direction"] = RotatorReversePositiveDirection;

            Get["/dome/connect"] = DomeConnect;
            Get["/dome/disconnect"] = DomeDisconnect;
            Get["/dome/shutter/enable"] = DomeShutterEnable;
            Get["/dome/shutter/disable"] = DomeShutterDisable;
            Get["/dome/shutter/open"] = DomeShutterOpen;
            Get["/dome/shutter/close"] = DomeShutterClose;
            Get["/dome/shutter/stop"] = DomeShutterStop;
            Get["/dome/shutter/goto"] = DomeShutterGoTo;
            Get["/dome/shutter/jog"] = DomeShutterJog;
            Get["/dome/rotation/goto"] = DomeRotationGoTo;
            Get["/dome/rotation/enable"] = DomeRotationEnable;
            Get["/dome/rotation/disable"] = DomeRotationDisable;
            Get["/dome/rotation/follow"] = DomeRotationFollow;
            Get["/dome/rotation/stop"] = DomeRotationStop;
            Get["/dome/rotation/jog"] = DomeRotationJog;
            Get["/dome/window/enable"] = DomeWindowEnable;
            Get["/dome/window/disable"] = DomeWindowDisable;
            Get["/dome/window/jog"] = DomeWindowJog;
            Get["/dome/window/follow"] = DomeWindowFollow;
            Get["/dome/window/stop"] = DomeWindowStop;
            Get["/dome/window/goto"] = DomeWindowGoTo;
            Get["/dome/fan/on"] = DomeFanOn;
            Get["/dome/fan/off"] = DomeFanOff;

            Get["/fans/connect"] = FansConnect;
            Get["/fans/disconnect"] = FansDisconnect;
            Get["/fans/turn_on"] = FansTurnOn;
            Get["/fans/turn_off"] = FansTurnOff;
            Get["/heaters/connect"] = HeatersConnect;
            Get["/heaters/disconnect"] = HeatersDisconnect;
            Get["/heaters/set_power"] = HeatersSetPower;

            Get["/mirrorcover/connect"] = MirrorCoverConnect;
            Get["/mirrorcover/disconnect"] = MirrorCoverDisconnect;
            Get["/mirrorcover/open"] = MirrorCoverOpen;
            Get["/mirrorcover/close"] = MirrorCoverClose;
            Get["/mirrorcover/stop"] = MirrorCoverStop;
            Get["/mirrorcover/reset_faults"] = MirrorCoverResetFaults;

            Get["/m3/connect"] = M3Connect;
            Get["/m3/disconnect"] = M3Disconnect;
            Get["/m3/goto"] = M3Goto;
            Get["/m3/stop"] = M3Stop;
            Get["/cdk700_047/m3/goto"] = Cdk700_047_M3Goto;
            Get["/cdk700_047/m3/stop"] = Cdk700_047_M3Stop;
            Get["/cdk700_047/m3/status"] = Cdk700_047_M3Status;

            Get["/welteria/standard_ota/connect"] = WelteRiaStandardOtaConnect;
            Get["/welteria/standard_ota/disconnect"] = WelteRiaStandardOtaDisconnect;
            Get["/welteria/large_ota/connect"] = WelteRiaLargeOtaConnect;
            Get["/welteria/large_ota/disconnect"] = WelteRiaLargeOtaDisconnect;

            Get["/temperatures/welvaria"] = TemperaturesWelvaria;
            Get["/external_devices/update"] = ExternalDevicesUpdate;

            Get["/autofocus/start"] = AutofocusStart;
            Get["/autofocus/stop"] = AutofocusStop;
            Get["/autofocus/log"] = AutofocusLog;

            Get["/virtualcamera/take_image"] = VirtualCameraTakeImage;
        }

        /// <summary>The response timestamps, e.g. 2021-03-04 05:06:07.1234567 (the form ParamParser names).</summary>
        private const string TIMESTAMP_FORMAT = "yyyy-MM-dd HH:mm:ss.fffffff";
        /// <summary>
        /// Static, so the assembly version is read once per process and shared by every module
        /// instance rather than per request.
        /// </summary>
        private static readonly Version _appVersion = typeof(MainModule).Assembly.GetName().Version;
        /// <summary>
        /// Cached string form, so each status reply reuses the same text instead of formatting the
        /// version again.
        /// </summary>
        private static readonly string _appVersionString = _appVersion.ToString();

        private ParamParser _paramParser;
        /// <summary>
        /// Built on first use and bound to this module, so a request that never reads parameters
        /// never builds one.
        /// </summary>
        private ParamParser paramParser => _paramParser ?? (_paramParser = new ParamParser(this));

        /// <summary>The status text that Status() builds through the AddX writers.</summary>
        private StatusBuilder _status;

        /// <summary>
        /// Each wrapper forwards to the same-named overload that takes the builder by ref, so
        /// whatever that overload does to the builder, including replacing it, is kept in the
        /// _status field for the rest of the request.
        /// </summary>
        private void AddString(string name, string value) => AddString(name, value, ref _status);
        private void AddInt(string name, int value) => AddInt(name, value, ref _status);
        private void AddDouble(string name, double value) => AddDouble(name, value, ref _status);
        private void AddBool(string name, bool value) => AddBool(name, value, ref _status);
        private void AddOffsets(string name, Offset offset, double scaleFactor) => AddOffsets(name, offset, scaleFactor, ref _status);
        private void AddAxisStatus(string prefix, string axisName, MotionControllerAxis axis) => AddAxisStatus(prefix, axisName, axis, ref _status);
        private void AddWelteRiaStatus(string name, VolatileProperty<WelteRiaControllerService> welteria) => AddWelteRiaStatus(name, welteria, ref _status);

        /// <summary>A query-string parameter, or null when it is absent.</summary>
        private string GetParam(string name)
        {
            var value = Request.Query[name];
            // Nancy's query value reports HasValue false for a name that is not in the query
            // string, which is turned into null here.
            return value.HasValue ? value.ToString() : null;
        }

        private bool HasParam(string name) => Request.Query[name].HasValue;

        /// <summary>A 400 answer with the message as its text, like a ParamParser error.</summary>
        private Response ErrorResponse(string message) => new TextResponse(HttpStatusCode.BadRequest, message);

        /// <summary>exists is false when the parameter is absent; error is set when it is present but no number.</summary>
        private void GetOptionalDouble(string name, out double value, out bool exists, out string error)
        {
            string text = GetParam(name);
            // Preset to 0 so the out value is defined when the parameter is absent and the parse
            // below never runs.
            value = 0;
            exists = text != null;
            // The && short-circuits, so parsing runs only for a present value; e.g. ?x=1.5 gives
            // value 1.5 and no error, ?x=abc gives exists true and the "must be a number" message,
            // and no x gives exists false with no error.
            error = exists && !StringUtil.TryParseDoubleStrict(text, out value) ? $"Value of parameter '{name}' must be a number" : null;
        }

        private bool GetDoubleParam(string name, out double value, out string error)
        {
            // Builds on the optional reader, then turns an absent parameter into an error of its
            // own.
            GetOptionalDouble(name, out value, out bool exists, out error);
            if (!exists)
                error = $"Missing required parameter '{name}'";
            // True only when the parameter was present and parsed, so callers can use value right
            // away and send error back otherwise.
            return error == null;
        }

        /// <summary>Polls until the condition holds or the time is up; true if it held.</summary>
        private static bool WaitForCondition(Func<bool> condition, int timeoutMsec)
        {
            var stopwatch = Stopwatch.StartNew();
            // The condition is tested before the clock, so one that already holds returns true
            // even with a timeout of 0.
            while (!condition())
            {
                // Strictly greater than the timeout, and reached only after a further failed test,
                // so the condition always gets one more check after each sleep; e.g. with 100 ms
                // the last check can come a little after the 100 ms mark.
                if (stopwatch.ElapsedMilliseconds > timeoutMsec)
                    return false;
                // Blocks the request thread in 10 ms steps between checks.
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>A sensor that is missing reads as 0, as the temperatures handler promises.</summary>
        private static double GetSensorTempOrZero(TemperatureService.TempSensorRole role, ref TempSensors temps) =>
            temps.sensors.TryGetValue(role, out var sensor) ? sensor.Temperature.Celsius : 0;
    }
}
