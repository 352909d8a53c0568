using System;
using System.Collections.Concurrent;

using System.IO;
using NLog;
using FENREFEN.Mount.Path;
using FENREFEN.Mount.Targets;
using FENREFEN.Services;
using FENREFEN.Settings.Devices.Mounts;
using TalviRen;
using TalviRen.Astro;
using TalviRen.MotionControl;
using TalviRen.PointXP;
using Angle = TalviRen.Maths.Angle;

namespace FENREFEN.Mount
{
    /// <summary>
    /// Drives one mount. Commands set the target; each Update() (on the mount thread) runs the
    /// queued actions, reads the axes, turns their positions into sky coordinates through the
    /// pointing model, and hands the target's axis positions and rates, with all offsets applied,
    /// to the motion controller.
    /// Axis 0 is the pointing model's phi axis (azimuth or hour angle), axis 1 its theta axis
    /// (altitude or declination); encoder values are radians (PointXP's default scale).
    /// </summary>
    public partial class MountManager
    {
        private static readonly Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>How far (degrees) an axis may be from its target before the mount counts as slewing.</summary>
        private const double SlewThresholdDegs = 10.0 / 3600;
        /// <summary>How long the motion controller may extrapolate a target handed to it.</summary>
        private const double TargetValiditySec = 10;
        private const double SiderealRateArcsecPerSec = 15.041;
        private const string ArtificialPointName = "ARTIFICIAL";

        private readonly object _lock = new object();
        private readonly ConcurrentQueue<Action> _threadActions = new ConcurrentQueue<Action>();
        private readonly MountSettingsBase _settings;
        private MountManagerStatus _latestStatus = new MountManagerStatus();
        private long _updateCount;

        private MountTarget _target;
        private bool _isSkyTarget;
        private bool _stopWhenArrived;
        private bool _updateWrap = true;
        private double _lastAxis0TargetDegs = double.NaN;
        private bool _hasArrived;
        private bool _isJogging;
        private DateTime _jogEndUtc;

        public MountManager(MountSettingsBase settings, bool exists)
        {
            _settings = settings;
            Exists = exists;
            PointXP = new PointXP();
            // The site comes from the program's settings (Core.UpdateFromConfig keeps it current).
            PointXP.Latitude = App.Settings.Latitude.Degs;
            PointXP.Longitude = App.Settings.Longitude.Degs;
            AzmWrapMinLimit = Angle.FromDegs((settings?.UnwrapPositionDegs ?? 0.0) - 180);
        }

        /// <summary>
        /// The manager App holds when no mount is set up: it exists nowhere and never connects.
        /// </summary>
        public static MountManager None()
        {
            return new MountManager(null, false);
        }

        public bool Exists { get; private set; }

        internal MotionControllerServiceBase MotionController { get; set; }

        public PointXP PointXP { get; private set; }

        public PointXPCore PxpCore => PointXP.Core;

        public bool IsConnected => MotionController != null && MotionController.IsConnected;

        public double LastUpdateDurationMsec { get; private set; }

        #region Offsets

        public Offset RaJogAndPulseGuideOffsetDegs { get; } = new Offset();
        public Offset DecJogAndPulseGuideOffsetDegs { get; } = new Offset();
        public Offset PathOffsetDegs { get; } = new Offset();
        public Offset TransverseOffsetDegs { get; } = new Offset();
        public Offset Axis0OffsetDegs { get; } = new Offset();
        public Offset Axis1OffsetDegs { get; } = new Offset();

        public Spiraler Spiraler { get; } = new Spiraler();
        public Angle SpiralGridSpacingX { get; set; } = Angle.FromArcsec(300);
        public Angle SpiralGridSpacingY { get; set; } = Angle.FromArcsec(300);
        public Angle SpiralRaOffset => SpiralGridSpacingX * Spiraler.X;
        public Angle SpiralDecOffset => SpiralGridSpacingY * Spiraler.Y;

        /// <summary>Seconds added to the time at which targets are computed.</summary>
        public double EphemTimeOffsetSec { get; set; }

        /// <summary>Time step (seconds) over which the target's direction of motion is measured.</summary>
        public double CalcPathVectorDeltaSec { get; set; } = 1.0;

        /// <summary>Axis 0 targets are put into [AzmWrapMinLimit, AzmWrapMinLimit + 360).</summary>
        public Angle AzmWrapMinLimit { get; set; }

        public void ResetOffsetsToZero()
        {
            RaJogAndPulseGuideOffsetDegs.Reset();
            DecJogAndPulseGuideOffsetDegs.Reset();
            PathOffsetDegs.Reset();
            TransverseOffsetDegs.Reset();
            Axis0OffsetDegs.Reset();
            Axis1OffsetDegs.Reset();
            Spiraler.Reset();
        }

        #endregion

        #region Sun

        public bool SolarProximityLimitEnabled { get; set; }
        public Angle MinSolarDistance { get; set; } = Angle.FromDegs(30);
        public bool SolarAvoidanceEnabled { get; set; }
        public Angle SolarAvoidanceRadius { get; set; } = Angle.FromDegs(30);

        #endregion

        #region Live state (from the latest update)

        public MountManagerStatus GetLatestStatus() => _latestStatus;

        public Angle TeleRaApparent => _latestStatus.TeleRaApparent;
        public Angle TeleDecApparent => _latestStatus.TeleDecApparent;
        public Angle TeleAzimuth => _latestStatus.TeleAzimuth;
        public Angle TeleAltitude => _latestStatus.TeleAltitude;
        public Angle LstNow => _latestStatus.Lmst;
        public Angle FieldAngleAtCurrentPosition => _latestStatus.FieldAngleAtCurrentPosition;
        public Angle FieldAngleRateAtTargetPerSec => _latestStatus.FieldAngleRateAtTargetPerSec;
        public bool IsSlewing => _latestStatus.IsSlewing;
        public bool IsTracking => _latestStatus.IsTracking;

        #endregion

        #region Life cycle

        public void Connect()
        {
            if (!Exists || MotionController == null)
                throw new InvalidOperationException("No mount is set up");
            _log.Info("Connecting to mount");
            MotionController.Connect();
        }

        public void Disconnect()
        {
            if (MotionController == null)
                return;
            _log.Info("Disconnecting from mount");
            StopMount();
            MotionController.Disconnect();
        }

        /// <summary>
        /// Queues an action to run at the start of the next Update(), on the mount thread.
        /// </summary>
        public void RunOnThread(Action action)
        {
            _threadActions.Enqueue(action);
        }

        public void Update()
        {
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            while (_threadActions.TryDequeue(out Action action))
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Error in queued mount action");
                    Notification.Error("Mount: " + ex.Message);
                }
            }

            var status = new MountManagerStatus();
            status.UtcTimestamp = DateTime.UtcNow;
            status.JulianDate = AstroTime.JulianDay(status.UtcTimestamp);
            status.UpdateCount = ++_updateCount;
            status.Lmst = Lmst(status.JulianDate);
            var sun = new Sun().GetRaDec(status.JulianDate);

            if (IsConnected)
            {
                lock (_lock)
                {
                    ReadTelescopePosition(status);
                    if (_target != null && !_isJogging)
                        UpdateTarget(status, sun);
                }
            }
            status.SolarDistance = Angle.SphericalDistance(status.TeleRaApparent, status.TeleDecApparent, sun.Ra, sun.Dec);

            _latestStatus = status;
            LastUpdateDurationMsec = stopwatch.Elapsed.TotalMilliseconds;
        }

        #endregion

        #region Motion commands

        public void GotoRaDecApp(RaDec raDecApp)
        {
            SetTarget(new RaDecMountTarget(raDecApp), true, false, false);
        }

        public void GotoRaDec2000(RaDec raDec2000)
        {
            GotoRaDecApp(raDec2000.J2000ToJD(AstroTime.JulianDay(EphemUtcNow())));
        }

        /// <summary>
        /// Goes to an alt/az that the mount is to read as it stands (no refraction is added), and
        /// holds there.
        /// </summary>
        public void GotoAltAzUnrefracted(AltAz altAz)
        {
            GotoCoordPair(CoordType.ObservedAltAz, altAz.Az, altAz.Alt);
        }

        /// <summary>
        /// Goes to a fixed pair: raw axis positions (axis0, axis1), or alt/az given as (az, alt).
        /// </summary>
        public void GotoCoordPair(CoordType coordType, Angle coord0, Angle coord1)
        {
            var target = new FixedCoordPairMountTarget(new CoordPair(coordType, coord0, coord1));
            SetTarget(target, IsSkyCoordType(coordType), false, false);
        }

        /// <summary>
        /// Tracks the apparent RA/Dec the mount points at now.
        /// </summary>
        public void TrackHere()
        {
            RequireConnected();
            var status = ReadPositionNow();
            GotoRaDecApp(RaDec.FromRads(status.TeleRaApparent.Rads, status.TeleDecApparent.Rads));
        }

        public void StopMount()
        {
            lock (_lock)
            {
                _target = null;
                _isJogging = false;
                _lastAxis0TargetDegs = double.NaN;
                if (MotionController != null)
                {
                    foreach (var axis in MotionController.Axis.MountAxes)
                        axis.Jog(Angle.Zero);
                    MotionController.Stop();
                }
            }
        }

        public void Park()
        {
            if (_settings == null)
                throw new InvalidOperationException("No mount is set up");
            var target = new FixedCoordPairMountTarget(new CoordPair(CoordType.ObservedAltAz,
                Angle.FromDegs(_settings.ParkAzimuthDegs), Angle.FromDegs(_settings.ParkAltitudeDegs)));
            SetTarget(target, false, true, false);
        }

        public void SetParkHere()
        {
            if (_settings == null)
                throw new InvalidOperationException("No mount is set up");
            RequireConnected();
            var status = ReadPositionNow();
            _settings.ParkAltitudeDegs.Set(status.TeleAltitude.Degs);
            _settings.ParkAzimuthDegs.Set(status.TeleAzimuth.Degs);
            _settings.TrySave();
        }

        /// <summary>
        /// Finds home on both axes (-1) or on axis 0 or 1.
        /// </summary>
        public void FindHome(int axis)
        {
            RequireConnected();
            StopMount();
            for (int i = 0; i < 2; i++)
            {
                if (axis == -1 || axis == i)
                    MotionController.Axis[i].FindHome();
            }
        }

        /// <summary>
        /// Moves both axes at the given rates (degrees per second) until told otherwise; zero on
        /// both stops.
        /// </summary>
        public void JogAxes(double axis0DegsPerSec, double axis1DegsPerSec)
        {
            RequireConnected();
            lock (_lock)
            {
                _target = null;
                _isJogging = axis0DegsPerSec != 0 || axis1DegsPerSec != 0;
                MotionController.Axis[0].Jog(Angle.FromDegs(axis0DegsPerSec));
                MotionController.Axis[1].Jog(Angle.FromDegs(axis1DegsPerSec));
                if (_isJogging)
                    SetJogTarget(axis0DegsPerSec, axis1DegsPerSec, double.NaN, double.NaN);
                else
                    MotionController.Stop();
            }
        }

        /// <summary>
        /// Moves one axis at the given rate until it reaches its limit in that direction.
        /// </summary>
        public void JogToLimit(int axis, double degsPerSec)
        {
            RequireConnected();
            var mcAxis = MotionController.Axis[axis];
            lock (_lock)
            {
                _target = null;
                _isJogging = true;
                mcAxis.JogToLimit(Angle.FromDegs(degsPerSec));
                double[] rates = new double[2];
                rates[axis] = degsPerSec;
                double[] limits = { double.NaN, double.NaN };
                limits[axis] = (degsPerSec > 0 ? mcAxis.EffectivePositiveLimit : mcAxis.EffectiveNegativeLimit).Degs;
                SetJogTarget(rates[0], rates[1], limits[0], limits[1]);
            }
        }

        public void SetAxisEnabled(int axis, bool enabled)
        {
            RequireConnected();
            if (enabled)
                MotionController.Axis[axis].Enable();
            else
                MotionController.Axis[axis].Disable();
        }

        public void SetMountParams(int axis, Angle maxAccPerSecSqr, Angle maxVelPerSec)
        {
            RequireConnected();
            MotionController.Axis[axis].MaxAccPerSecSqr = maxAccPerSecSqr;
            MotionController.Axis[axis].MaxVelPerSec = maxVelPerSec;
        }

        /// <summary>
        /// Moves the RA/Dec offset at the guide rate (half sidereal) for the given time.
        /// Directions: 0 north, 1 south, 2 east, 3 west.
        /// </summary>
        public void PulseGuide(int direction, int durationMsec)
        {
            if (direction < 0 || direction > 3)
                throw new ArgumentOutOfRangeException(nameof(direction), "Direction must be 0 (north), 1 (south), 2 (east) or 3 (west)");
            double distanceDegs = 0.5 * SiderealRateArcsecPerSec / 3600 * durationMsec / 1000.0;
            Offset offset = direction < 2 ? DecJogAndPulseGuideOffsetDegs : RaJogAndPulseGuideOffsetDegs;
            double sign = (direction == 0 || direction == 2) ? 1 : -1;
            offset.AddGradualOffsetOverTime(sign * distanceDegs, durationMsec / 1000.0);
        }

        public void FollowSatellite(Satellite satellite)
        {
            SetTarget(new SatelliteMountTarget(satellite, Site, App.Settings.HeightMeters), true, false, false);
        }

        public void FollowSolarSystemTarget(PlanetNames body)
        {
            SetTarget(new SolarSystemMountTarget(body, Site, App.Settings.HeightMeters), true, false, false);
        }

        public void FollowAsteroidComet(OrbitalElements elements)
        {
            SetTarget(new AsteroidCometMountTarget(elements, Site, App.Settings.HeightMeters), true, false, false);
        }

        /// <summary>
        /// Follows a timed path. With updateWrap, axis 0 is put back into the wrap range at every
        /// update; otherwise it keeps moving continuously from where it started.
        /// </summary>
        public void FollowPath(MountPath path, bool updateWrap)
        {
            if (path.NumPoints < 2)
                throw new InvalidOperationException("Path must have at least two points");
            SetTarget(new PathMountTarget(path), IsSkyCoordType(path.CoordType), false, updateWrap);
        }

        /// <summary>
        /// Tells the model that the mount points at this apparent RA/Dec now, by moving the
        /// encoder zero points.
        /// </summary>
        public void SyncApparent(RaDec raDecApp)
        {
            RequireConnected();
            double jd = AstroTime.JulianDay(DateTime.UtcNow);
            var pxp = PxpCore;
            pxp.AppToEnc(Lmst(jd).Rads, jd, raDecApp.Ra.Rads, raDecApp.Dec.Rads, Tsign(raDecApp.Ra.Rads, Lmst(jd).Rads), out double thetaEnc, out double phiEnc);
            double phiNow = MotionController.Axis[0].MotorPosition.Rads;
            double thetaNow = MotionController.Axis[1].MotorPosition.Rads;
            pxp.PhiEncOffset -= Angle.FromRads(phiEnc - phiNow).RerangeDegs(-180).Rads;
            pxp.ThetaEncOffset -= thetaEnc - thetaNow;
            _log.Info($"Synced to {raDecApp}");
        }

        #endregion

        #region Pointing model

        /// <summary>
        /// Adds a model point: the mount points at this J2000 RA/Dec now.
        /// </summary>
        public void AddToModel(double ra2000Rads, double dec2000Rads)
        {
            RequireConnected();
            AddToModel(MotionController.Axis[0].MotorPosition.Rads, MotionController.Axis[1].MotorPosition.Rads,
                ra2000Rads, dec2000Rads, DateTime.UtcNow, true);
        }

        /// <summary>
        /// Adds a model point: at the given time the axes read phiEnc (axis 0) and thetaEnc
        /// (axis 1), in radians, while pointing at the J2000 RA/Dec.
        /// </summary>
        public void AddToModel(double phiEncRads, double thetaEncRads, double ra2000Rads, double dec2000Rads, DateTime positionTimeUtc, bool enabled)
        {
            double jd = AstroTime.JulianDay(positionTimeUtc);
            int numBefore = PointXP.NumCalPoints;
            PointXP.AddCalPoint(phiEncRads, thetaEncRads, ra2000Rads, dec2000Rads, Lmst(jd).Rads, jd,
                positionTimeUtc.ToString("HH:mm:ss"), positionTimeUtc.ToString("yyyy-MM-dd"));
            if (PointXP.NumCalPoints == numBefore)
            {
                _log.Warn("The pointing model did not accept the point");
                return;
            }
            PointXP.set_UseCalPoint((short)PointXP.NumCalPoints, enabled);
            Recalibrate();
        }

        /// <summary>
        /// Adds a made-up point that shifts axis 0 by offsetDegs at the given alt/az, for an empty
        /// model. Returns the point's (1-based) index.
        /// </summary>
        public int AddArtificialOffsetToModel(double offsetDegs, double altDegs, double azmDegs)
        {
            double jd = AstroTime.JulianDay(DateTime.UtcNow);
            RaDec raDecApp = AltAz.FromDegs(altDegs, azmDegs).ToHaDec(Site.Latitude).ToRaDec(Lmst(jd));
            RaDec raDec2000 = raDecApp.JDToJ2000(jd);
            AddToModel(Angle.FromDegs(azmDegs + offsetDegs).Rads, Angle.FromDegs(altDegs).Rads, raDec2000.Ra.Rads, raDec2000.Dec.Rads, DateTime.UtcNow, true);
            int index = PointXP.NumCalPoints;
            if (index > 0)
                PxpCore.CalPoints[index].Name = ArtificialPointName;
            return index;
        }

        public void RemoveArtificalModelPoints()
        {
            for (int i = PxpCore.NumCalPoints; i >= 1; i--)
            {
                if (PxpCore.CalPoints[i].Name == ArtificialPointName)
                    PointXP.RemoveCalPoint((short)i);
            }
            Recalibrate();
        }

        public void SaveModel(string filename)
        {
            Directory.CreateDirectory(Paths.Fenrefen.Mount);
            PointXP.SaveFile(System.IO.Path.Combine(Paths.Fenrefen.Mount, filename));
        }

        public void LoadModel(string filename)
        {
            LoadModelFile(System.IO.Path.Combine(Paths.Fenrefen.Mount, filename));
        }

        public void SaveModelAsDefault()
        {
            Directory.CreateDirectory(Paths.Fenrefen.Mount);
            PointXP.SaveFile(Paths.Fenrefen.DefaultPointingModel);
        }

        /// <summary>
        /// Loads the default model if one has been saved; otherwise the model stays as it is.
        /// </summary>
        public void LoadDefaultPointingModel()
        {
            if (File.Exists(Paths.Fenrefen.DefaultPointingModel))
                LoadModelFile(Paths.Fenrefen.DefaultPointingModel);
        }

        private void LoadModelFile(string path)
        {
            // The site and geometry belong to this program's settings, not to the file.
            var pxp = PxpCore;
            double latitude = pxp.Latitude, longitude = pxp.Longitude;
            bool isAltAz = pxp.IsAltAz, isGem = pxp.IsGEM;
            PointXP.LoadFile(path);
            pxp.Latitude = latitude;
            pxp.Longitude = longitude;
            pxp.IsAltAz = isAltAz;
            pxp.IsGEM = isGem;
            Recalibrate();
            _log.Info($"Loaded pointing model {path} with {pxp.NumCalPoints} points");
        }

        private void Recalibrate()
        {
            if (PxpCore.NumCalPoints == 0)
                return;
            PxpCore.Calibrate();
            PxpCore.CalPointErrors();
        }

        #endregion
    }
}
