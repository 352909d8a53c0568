using System;
using FENREFEN.Mount.Targets;
using FENREFEN.Services;
using TalviRen;
using TalviRen.Astro;
using Angle = TalviRen.Maths.Angle;

namespace FENREFEN.Mount
{
    /// <summary>
    /// The mount thread's side of MountManager: reading the axes and driving them to the target.
    /// </summary>
    public partial class MountManager
    {
        private LatLon Site => LatLon.FromDegs(PointXP.Latitude, PointXP.Longitude);

        private Angle Lmst(double jd) => AstroTime.Lmst(jd, Angle.FromDegs(PointXP.Longitude));

        private DateTime EphemUtcNow() => DateTime.UtcNow.AddSeconds(EphemTimeOffsetSec);

        /// <summary>
        /// A German mount picks its pier side from the hour angle; other mounts have one side.
        /// </summary>
        private int Tsign(double raRads, double lstRads) => PxpCore.IsGEM ? PxpCore.GetTsignFromRA(raRads, lstRads) : 1;

        private static bool IsSkyCoordType(CoordType type) => type == CoordType.RaDec2000 || type == CoordType.RaDecApparent;

        private void RequireConnected()
        {
            if (!IsConnected)
                throw new InvalidOperationException("The mount is not connected");
        }

        private void SetTarget(MountTarget target, bool isSkyTarget, bool stopWhenArrived, bool updateWrap)
        {
            RequireConnected();
            if (SolarProximityLimitEnabled)
            {
                double jd = AstroTime.JulianDay(EphemUtcNow());
                RaDec raDec = TargetRaDecApp(target, jd, DateTime.UtcNow);
                Angle sunDistance = SunDistance(raDec, jd);
                if (sunDistance.Degs < MinSolarDistance.Degs)
                    throw new InvalidOperationException($"Target is {sunDistance.Degs:0.0} degs from the Sun; the limit is {MinSolarDistance.Degs:0.0} degs");
            }
            lock (_lock)
            {
                foreach (var axis in MotionController.Axis.MountAxes)
                    axis.Jog(Angle.Zero);
                _isJogging = false;
                _target = target;
                _isSkyTarget = isSkyTarget;
                _stopWhenArrived = stopWhenArrived;
                _updateWrap = updateWrap;
                _lastAxis0TargetDegs = double.NaN;
                _log.Info($"New mount target: {target.GetType().Name}");
                if (isSkyTarget)
                    PlanSolarAvoidance();
            }
        }

        /// <summary>Plans a route around the Sun for the new target (MountManager.SolarAvoidance.cs).</summary>
        partial void PlanSolarAvoidance();

        /// <summary>Replaces the target by the next waypoint while one is left.</summary>
        partial void FollowWaypoints(ref double axis0Degs, ref double axis1Degs, ref double rate0, ref double rate1);

        /// <summary>
        /// Hands the controller a target that starts where the axes are and moves at the jog
        /// rates; where a limit is given (degrees, NaN for none) the axis stops there.
        /// </summary>
        private void SetJogTarget(double rate0DegsPerSec, double rate1DegsPerSec, double limit0Degs, double limit1Degs)
        {
            var target = new MotionControllerTarget();
            target.ReferenceTimeUtc = DateTime.UtcNow;
            target.MaxSecondsFromReferenceTime = 3600;
            double[] rates = { rate0DegsPerSec, rate1DegsPerSec };
            double[] limits = { limit0Degs, limit1Degs };
            for (int i = 0; i < 2; i++)
            {
                double pos = MotionController.Axis[i].MotorPosition.Degs;
                target.AxisPosAtReferenceTime[i] = Angle.FromDegs(pos);
                target.AxisRatePerSec[i] = Angle.FromDegs(rates[i]);
                if (!double.IsNaN(limits[i]) && !double.IsInfinity(limits[i]) && rates[i] != 0)
                    target.MaxSecondsFromReferenceTime = Math.Max(0, (limits[i] - pos) / rates[i]);
            }
            MotionController.SetTarget(target);
            _jogEndUtc = target.ReferenceTimeUtc.AddSeconds(target.MaxSecondsFromReferenceTime);
        }

        private MountManagerStatus ReadPositionNow()
        {
            var status = new MountManagerStatus();
            status.UtcTimestamp = DateTime.UtcNow;
            status.JulianDate = AstroTime.JulianDay(status.UtcTimestamp);
            status.Lmst = Lmst(status.JulianDate);
            lock (_lock) ReadTelescopePosition(status);
            return status;
        }

        /// <summary>
        /// Turns the axis positions into sky coordinates through the pointing model.
        /// </summary>
        private void ReadTelescopePosition(MountManagerStatus status)
        {
            double phiEnc = MotionController.Axis[0].MotorPosition.Rads;
            double thetaEnc = MotionController.Axis[1].MotorPosition.Rads;
            double lst = status.Lmst.Rads;
            double jd = status.JulianDate;
            var pxp = PxpCore;
            pxp.EnctoApp(lst, jd, thetaEnc, phiEnc, out double raApp, out double decApp);
            pxp.EnctoC(lst, jd, thetaEnc, phiEnc, out double ra2000, out double dec2000);
            pxp.EncToAltAz(thetaEnc, phiEnc, out double alt, out double az);
            status.TeleRaApparent = Angle.FromRads(raApp);
            status.TeleDecApparent = Angle.FromRads(decApp);
            status.TeleRa2000 = Angle.FromRads(ra2000);
            status.TeleDec2000 = Angle.FromRads(dec2000);
            status.TeleAltitude = Angle.FromRads(alt);
            status.TeleAzimuth = Angle.FromRads(az);
            status.TeleHa = (status.Lmst - status.TeleRaApparent).RerangeHours(0, 24);
            status.FieldAngleAtCurrentPosition = FieldAngle(raApp, decApp, jd, lst);
            // A jog ends where its target ends (at the limit for a jog to limit).
            status.IsSlewing = _isJogging && status.UtcTimestamp < _jogEndUtc;
        }

        private void UpdateTarget(MountManagerStatus status, RaDec sun)
        {
            DateTime utc = status.UtcTimestamp;
            TargetAxes(utc, out double axis0, out double axis1, out RaDec raDecApp);
            TargetAxes(utc.AddSeconds(1), out double axis0Next, out double axis1Next, out _);
            double rate0 = Angle.FromDegs(axis0Next - axis0).RerangeDegs(-180).Degs;
            double rate1 = axis1Next - axis1;
            if (_target.CoordType != CoordType.Raw)
                axis0 = WrapAxis0(axis0);
            if (PxpCore.IsAltAz && _settings != null && axis1 < _settings.MinimumAltitudeDegs)
            {
                axis1 = _settings.MinimumAltitudeDegs;
                rate1 = 0;
            }
            FollowWaypoints(ref axis0, ref axis1, ref rate0, ref rate1);

            var target = new MotionControllerTarget();
            target.ReferenceTimeUtc = utc;
            target.MaxSecondsFromReferenceTime = TargetValiditySec;
            target.AxisPosAtReferenceTime[0] = Angle.FromDegs(axis0);
            target.AxisPosAtReferenceTime[1] = Angle.FromDegs(axis1);
            target.AxisRatePerSec[0] = Angle.FromDegs(rate0);
            target.AxisRatePerSec[1] = Angle.FromDegs(rate1);
            MotionController.SetTarget(target);

            double dist0 = axis0 - MotionController.Axis[0].MotorPosition.Degs;
            double dist1 = axis1 - MotionController.Axis[1].MotorPosition.Degs;
            status.IsSlewing = Math.Abs(dist0) > SlewThresholdDegs || Math.Abs(dist1) > SlewThresholdDegs;
            status.IsTracking = !status.IsSlewing && _isSkyTarget;
            status.TargetRaDecAppNow = raDecApp;

            if (raDecApp != null)
            {
                double lst = status.Lmst.Rads;
                double jd = status.JulianDate;
                double dtSec = CalcPathVectorDeltaSec;
                status.FieldAngleAtTarget = FieldAngle(raDecApp.Ra.Rads, raDecApp.Dec.Rads, jd, lst);
                Angle fieldAngleNext = FieldAngle(raDecApp.Ra.Rads, raDecApp.Dec.Rads, jd + 1 / 86400.0, lst + Angle.FromArcsec(SiderealRateArcsecPerSec).Rads);
                status.FieldAngleRateAtTargetPerSec = (fieldAngleNext - status.FieldAngleAtTarget).RerangeDegs(-180);
                double jdEphem = AstroTime.JulianDay(utc.AddSeconds(EphemTimeOffsetSec));
                status.FieldAngleOfPath = PathAngle(jdEphem, dtSec);
                status.FieldAngleRateOfPathPerSec = (PathAngle(jdEphem + dtSec / 86400.0, dtSec) - status.FieldAngleOfPath).RerangeDegs(-180) / dtSec;

                if (SolarProximityLimitEnabled && Angle.SphericalDistance(raDecApp.Ra, raDecApp.Dec, sun.Ra, sun.Dec).Degs < MinSolarDistance.Degs)
                {
                    Notification.Warning("Mount stopped: the target came too close to the Sun");
                    StopMount();
                    return;
                }
            }

            if (_stopWhenArrived && !status.IsSlewing)
            {
                _log.Info("Mount arrived; stopping");
                StopMount();
            }
        }

        /// <summary>
        /// Axis positions (degrees, axis 0 not yet wrapped) of the target at the given time, with
        /// every offset applied; raDecApp is the target's own apparent RA/Dec (null for alt/az or
        /// raw targets).
        /// </summary>
        private void TargetAxes(DateTime utc, out double axis0Degs, out double axis1Degs, out RaDec raDecApp)
        {
            double jd = AstroTime.JulianDay(utc);
            double jdEphem = AstroTime.JulianDay(utc.AddSeconds(EphemTimeOffsetSec));
            double lst = Lmst(jd).Rads;
            double thetaEnc, phiEnc;
            CoordType type = _target.CoordType;
            raDecApp = null;
            if (type == CoordType.Raw)
            {
                CoordPair pair = _target.GetCoordPair(jdEphem);
                phiEnc = pair.Coord0.Rads;
                thetaEnc = pair.Coord1.Rads;
            }
            else if (type == CoordType.ObservedAltAz || type == CoordType.TopocentricAltAz)
            {
                CoordPair pair = _target.GetCoordPair(jdEphem);
                AltAzToEnc(pair.Coord1.Rads, pair.Coord0.Rads, type == CoordType.TopocentricAltAz, out thetaEnc, out phiEnc);
            }
            else
            {
                raDecApp = TargetRaDecApp(_target, jdEphem, utc);
                RaDec pointing = ApplySkyOffsets(raDecApp, jdEphem);
                PxpCore.AppToEnc(lst, jd, pointing.Ra.Rads, pointing.Dec.Rads, Tsign(pointing.Ra.Rads, lst), out thetaEnc, out phiEnc);
            }
            axis0Degs = Angle.FromRads(phiEnc).Degs + Axis0OffsetDegs.TotalOffset;
            axis1Degs = Angle.FromRads(thetaEnc).Degs + Axis1OffsetDegs.TotalOffset;
        }

        /// <summary>
        /// The target's apparent RA/Dec, or for alt/az and raw targets the RA/Dec they point at.
        /// </summary>
        private RaDec TargetRaDecApp(MountTarget target, double jdEphem, DateTime utc)
        {
            double jd = AstroTime.JulianDay(utc);
            if (target.CoordType == CoordType.RaDecApparent)
                return target.GetRaDecApparent(jdEphem);
            CoordPair pair = target.GetCoordPair(jdEphem);
            if (target.CoordType == CoordType.RaDec2000)
                return new RaDec(pair.Coord0, pair.Coord1).J2000ToJD(jd);
            double thetaEnc = pair.Coord1.Rads, phiEnc = pair.Coord0.Rads;
            if (target.CoordType != CoordType.Raw)
                AltAzToEnc(pair.Coord1.Rads, pair.Coord0.Rads, target.CoordType == CoordType.TopocentricAltAz, out thetaEnc, out phiEnc);
            PxpCore.EnctoApp(Lmst(jd).Rads, jd, thetaEnc, phiEnc, out double ra, out double dec);
            return RaDec.FromRads(ra, dec);
        }

        /// <summary>
        /// Where the axes must be to see this alt/az; a topocentric (airless) altitude is raised by
        /// refraction first, an observed one is used as it is.
        /// </summary>
        private void AltAzToEnc(double altRads, double azRads, bool addRefraction, out double thetaEnc, out double phiEnc)
        {
            var pxp = PxpCore;
            double theta = Math.PI / 2 - altRads;
            if (addRefraction)
                pxp.Refract(ref theta, true);
            var horizon = pxp.SphericaltoRect(theta, -azRads);
            pxp.TtoEncwithErrors(pxp.XtoT(horizon), 1, out thetaEnc, out phiEnc);
        }

        /// <summary>
        /// The RA/Dec to point at: the target moved by the RA/Dec (jog, guide and spiral) offsets
        /// and by the offsets along and across its path. RA offsets are on the sky.
        /// </summary>
        private RaDec ApplySkyOffsets(RaDec raDecApp, double jdEphem)
        {
            double eastDegs = RaJogAndPulseGuideOffsetDegs.TotalOffset + SpiralRaOffset.Degs;
            double northDegs = DecJogAndPulseGuideOffsetDegs.TotalOffset + SpiralDecOffset.Degs;
            double along = PathOffsetDegs.TotalOffset;
            double across = TransverseOffsetDegs.TotalOffset;
            if (along != 0 || across != 0)
            {
                double pathAngle = PathAngle(jdEphem, CalcPathVectorDeltaSec).Rads;
                eastDegs += along * Math.Sin(pathAngle) + across * Math.Cos(pathAngle);
                northDegs += along * Math.Cos(pathAngle) - across * Math.Sin(pathAngle);
            }
            double decDegs = raDecApp.Dec.Degs + northDegs;
            double cosDec = Math.Max(Math.Cos(Angle.FromDegs(decDegs).Rads), 1e-6);
            return new RaDec(Angle.FromDegs(raDecApp.Ra.Degs + eastDegs / cosDec), Angle.FromDegs(decDegs));
        }

        /// <summary>
        /// Direction in which the target moves on the sky, from north toward east (zero for a
        /// target that holds still in RA/Dec).
        /// </summary>
        private Angle PathAngle(double jdEphem, double dtSec)
        {
            if (_target == null || !IsSkyCoordType(_target.CoordType))
                return Angle.Zero;
            DateTime utc = AstroTime.JulianDayToDateTimeUtc(jdEphem).AddSeconds(-EphemTimeOffsetSec);
            RaDec a = TargetRaDecApp(_target, jdEphem, utc);
            RaDec b = TargetRaDecApp(_target, jdEphem + dtSec / 86400.0, utc.AddSeconds(dtSec));
            double east = (b.Ra - a.Ra).RerangeDegs(-180).Rads * Math.Cos(a.Dec.Rads);
            double north = (b.Dec - a.Dec).Rads;
            return Angle.FromRads(Math.Atan2(east, north));
        }

        /// <summary>
        /// Angle between the direction of increasing Dec and the direction of increasing axis 1
        /// at this apparent RA/Dec, through the pointing model.
        /// </summary>
        private Angle FieldAngle(double raRads, double decRads, double jd, double lstRads)
        {
            const double step = 1e-5;
            int tsign = Tsign(raRads, lstRads);
            PxpCore.AppToEnc(lstRads, jd, raRads, decRads, tsign, out double theta0, out double phi0);
            PxpCore.AppToEnc(lstRads, jd, raRads, decRads + step, tsign, out double theta1, out double phi1);
            double dPhi = Angle.FromRads(phi1 - phi0).RerangeDegs(-180).Rads * Math.Cos(theta0);
            return Angle.FromRads(Math.Atan2(dPhi, theta1 - theta0));
        }

        /// <summary>
        /// A new target's axis 0 is put into the wrap range. While it is followed without wrap
        /// updates, axis 0 moves on continuously from its last value (across the wrap point) as
        /// long as it stays inside the axis limits.
        /// </summary>
        private double WrapAxis0(double axis0Degs)
        {
            double wrapped = Angle.FromDegs(axis0Degs).RerangeDegs(AzmWrapMinLimit.Degs).Degs;
            if (!_updateWrap && !double.IsNaN(_lastAxis0TargetDegs))
            {
                double continued = _lastAxis0TargetDegs + Angle.FromDegs(wrapped - _lastAxis0TargetDegs).RerangeDegs(-180).Degs;
                var axis = MotionController.Axis[0];
                if (continued > axis.EffectiveNegativeLimit.Degs && continued < axis.EffectivePositiveLimit.Degs)
                    wrapped = continued;
            }
            _lastAxis0TargetDegs = wrapped;
            return wrapped;
        }

        private Angle SunDistance(RaDec raDecApp, double jd)
        {
            RaDec sun = new Sun().GetRaDec(jd);
            return Angle.SphericalDistance(raDecApp.Ra, raDecApp.Dec, sun.Ra, sun.Dec);
        }
    }
}
