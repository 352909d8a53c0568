/*
 * Holds the live state of one motion axis together with its pending command flags. A service loop
 * writes position, velocity, target distance and limit data into the public fields. Callers such
 * as Enable, Disable, FindHome, Sync and the jog methods only set request flags and values for
 * that loop to read later. Derived properties merge software and controller limits into effective
 * bounds and convert between angles and motor counts using MotorCountsPerRev.
 */
using System;
using TalviRen.Maths;
using TalviRen;
using RollingStatsCalculator = TalviRen.Maths.RollingStatsCalculator;

namespace FENREFEN.Services
{
    class MotionControllerAxis
    {
        public MotionControllerAxis(AxisRole role)
        {
            Role = role;
        }

        // Physical role the axis plays. Read-only publicly.
        public AxisRole Role { get; internal set; }

        /// <summary>
        /// When false, ToString appends a not-present marker to the role name.
        /// </summary>
        public bool Exists = true;

        public bool HasError = false;
        private string _errorDescription = null;
        public string ErrorDescription
        {
            get
            {
                // The stored description is kept but hidden while HasError is false, and it shows
                // again if HasError is set without a new description.
                if (!HasError)
                    return null;
                return _errorDescription;
            }
            set => _errorDescription = value;
        }

        public bool IsEnergized;
        public bool IsEnergizing = false;
        public bool? IsEmergencyStopPressed = null;
        public bool IsPositionInitialized;
        public PositionSavedState PositionSavedState = PositionSavedState.NotApplicable;

        /// <summary>
        /// Angle.Invalid serves as an unset marker: while it holds, StdPosition reports
        /// MotorPosition instead.
        /// </summary>
        private Angle _stdPosition = Angle.Invalid;

        // Position of the axis, as reported by the drive controller
        public Angle MotorPosition;
        // Raw counts as reported by the drive controller - this is a more robust representation of position
        public double MotorCountsPerRev;
        public double MotorCountsRaw;
        public double MotorServoFollowingErrorCounts_TargetMinusActual;
        public Angle EstimatedMotorVelocityPerSec;

        public Angle SetpointGeneratorVelocityPerSec;
        public DateTime PositionTimestampUtc;
        private Angle _distToTarget;
        public long DistToTargetNumUpdates = 0;
        /// <summary>
        /// MaxAgeSeconds is one second, so DistToTargetArcsecRms is a rolling figure over that
        /// window rather than over all history.
        /// </summary>
        private RollingStatsCalculator _distToTargetStatsArcsec = new RollingStatsCalculator()
        {
            MaxAgeSeconds = 1.0
        };
        public double DistToTargetArcsecRms
        {
            get;
            private set;
        }
        public Angle DistToTarget
        {
            get => _distToTarget;
            // Every assignment counts as an update and feeds the rolling RMS, including the zeros
            // written while no target is followed. For example, a distance of 0.001° adds a 3.6
            // arcsec sample.
            set 
            {
                _distToTarget = value;
                DistToTargetNumUpdates++;
                _distToTargetStatsArcsec.Add(_distToTarget.TotalArcsec);
                DistToTargetArcsecRms = _distToTargetStatsArcsec.Rms;
            }
        }
        public Angle TargetPositionNow;
        public Angle TargetVelocityNow;

        public Angle VelocityPerSecSentToDrive;
        public double CurrentAmps;

        public bool CanHome = false;
        public bool CanDisableMotor = true;
        public bool HasPositiveControllerLimit = false;
        public bool HasNegativeControllerLimit = false;
        public bool HasPositiveSoftwareLimit = false;
        public bool HasNegativeSoftwareLimit = false;
        public Angle PositiveControllerLimit;
        public Angle NegativeControllerLimit;
        public Angle PositiveSoftwareLimit = Angle.Zero;
        public Angle NegativeSoftwareLimit = Angle.Zero;
        /// <summary>
        /// Both comparisons are inclusive, so sitting exactly on a limit already counts as
        /// exceeded. The simulator uses these checks to zero any velocity that would push further
        /// past the limit.
        /// </summary>
        public bool PositiveSoftwareLimitExceeded => HasPositiveSoftwareLimit && MotorPosition >= PositiveSoftwareLimit;
        public bool NegativeSoftwareLimitExceeded => HasNegativeSoftwareLimit && MotorPosition <= NegativeSoftwareLimit;
        public bool HasEffectiveNegativeLimit => HasNegativeSoftwareLimit || HasNegativeControllerLimit;
        public bool HasEffectivePositiveLimit => HasPositiveSoftwareLimit || HasPositiveControllerLimit;
        // The most negative encoder value than we are allowed to move to. -inf if no effective limit.
        public Angle EffectiveNegativeLimit
        {
            get
            {
                // With both limits present, the larger (less negative) one is stricter and wins:
                // software -170° and controller -180° yield -170°.
                if (HasNegativeSoftwareLimit && HasNegativeControllerLimit)
                {
                    if (NegativeSoftwareLimit > NegativeControllerLimit)
                    {
                        return NegativeSoftwareLimit;
                    }
                    else
                    {
                        return NegativeControllerLimit;
                    }
                }
                else if (HasNegativeSoftwareLimit)
                {
                    return NegativeSoftwareLimit;
                }
                else if (HasNegativeControllerLimit)
                {
                    return NegativeControllerLimit;
                }
                else
                {
                    // Negative infinity lets callers compare against the limit without first
                    // checking HasEffectiveNegativeLimit.
                    return Angle.FromRads(double.NegativeInfinity);
                }
            }
        }
        // The most positive encoder value than we are allowed to move to. +inf if no effective limit.
        public Angle EffectivePositiveLimit
        {
            get
            {
                // This mirrors the negative case: the smaller positive limit wins, so software
                // 170° and controller 180° yield 170°.
                if (HasPositiveSoftwareLimit && HasPositiveControllerLimit)
                {
                    if (PositiveSoftwareLimit < PositiveControllerLimit)
                    {
                        return PositiveSoftwareLimit;
                    }
                    else
                    {
                        return PositiveControllerLimit;
                    }
                }
                else if (HasPositiveSoftwareLimit)
                {
                    return PositiveSoftwareLimit;
                }
                else if (HasPositiveControllerLimit)
                {
                    return PositiveControllerLimit;
                }
                else
                {
                    return Angle.FromRads(double.PositiveInfinity);
                }
            }
        }

        /// <summary>
        /// The simulator's CommLoop acts on EnableRequested, DisableRequested and FindHomeRequested
        /// and resets each flag after handling it. SyncValue only matters while SyncRequested is
        /// set.
        /// </summary>
        public bool EnableRequested;
        public bool DisableRequested;
        public bool FindHomeRequested;
        public bool SyncRequested;
        public Angle SyncValue;

        public bool Jogging;
        public Angle JogRatePerSec;
        public bool JogToLimitRequested;

        public bool IsGotoInProgress = false;

        NLog.Logger _log = NLog.LogManager.GetLogger("MotionController");
        public void Enable()
        {
            // Enable only logs and raises the request; IsEnergized changes later, when the service
            // loop handles the flag.
            _log.Info(string.Format("{0}: Enable axis requested", Role));
            EnableRequested = true;
        }
        public void Disable()
        {
            _log.Info(string.Format("{0}: Disable axis requested", Role));
            DisableRequested = true;
        }
        internal void FindHome()
        {
            FindHomeRequested = true;
        }
        internal void Sync(Angle newValue)
        {
            SyncValue = newValue;
            SyncRequested = true;
        }
        /// <summary>
        /// A zero rate stops jogging, and any nonzero rate starts jogging or updates its rate.
        /// </summary>
        internal void Jog(Angle ratePerSec)
        {
            JogRatePerSec = ratePerSec;
            if (ratePerSec == Angle.Zero)
            {
                Jogging = false;
            }
            else
            {
                Jogging = true;
            }
        }
        /// <summary>
        /// Unlike Jog, a zero rate here still sets JogToLimitRequested.
        /// </summary>
        internal void JogToLimit(Angle ratePerSec)
        {
            JogRatePerSec = ratePerSec;
            JogToLimitRequested = true;
        }
        /// <summary>
        /// Clears the pending requests and stops jogging, but leaves JogToLimitRequested,
        /// JogRatePerSec, SyncValue and IsGotoInProgress as they are. The simulator calls this for
        /// both axes on each Connect.
        /// </summary>
        public void ClearAllCommands()
        {
            EnableRequested = false;
            DisableRequested = false;
            FindHomeRequested = false;
            SyncRequested = false;
            Jogging = false;
        }
        public Angle StdPosition
        {
            get
            {
                if (_stdPosition == Angle.Invalid)
                {
                    return MotorPosition;
                }
                else
                {
                    return _stdPosition;
                }
            }
            set => _stdPosition = value;
        }
        public Angle MotorServoFollowingError_TargetMinusActual
        {
            get
            {
                // With no counts-per-rev value, for example before a service sets it, the
                // conversion would divide by zero, so zero error is reported instead.
                if (MotorCountsPerRev == 0)
                {
                    return Angle.Zero;
                }
                return MotorCountsToAngle(MotorServoFollowingErrorCounts_TargetMinusActual);
            }
        }
        public Angle MaxVelPerSec { get; set; }
        public Angle MaxAccPerSecSqr { get; set; }

        /// <summary>
        /// The conversion goes through revolutions: at 16,000,000 counts per rev, 90° is 0.25 rev,
        /// which gives 4,000,000 counts.
        /// </summary>
        public double AngleToMotorCounts(Angle angle)
        {
            return angle.Revs * MotorCountsPerRev;
        }
        public int AngleToIntMotorCounts(Angle angle)
        {
            return MathUtil.RoundInt(AngleToMotorCounts(angle));
        }
        public Angle MotorCountsToAngle(double counts)
        {
            // Inverse of AngleToMotorCounts: 4,000,000 counts at 16,000,000 per rev is 0.25 rev,
            // which is 90°.
            return Angle.FromRevs(counts / MotorCountsPerRev);
        }

        public override string ToString()
        {
            var text = $"{Role}";
            if (Exists == false)
            {
                text += " (not present)";
            }
            return text;
        }
    }
}
