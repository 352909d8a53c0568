using System;
using System.Diagnostics;
using NLog;

using FENREFEN.Devices;
using FENREFEN.Devices.Profiles;
using FENREFEN.Mount;
using FENREFEN.Settings.Devices;

namespace FENREFEN.Rotator
{
    /// <summary>
    /// Monitors several states of a device.
    /// </summary>
    internal class RotatorManager
    {
        /// <summary>
        /// Gets the last field angle seen on our device.
        /// </summary>
        /// <value>A double in degrees.</value>
        public double FieldAngleHereDegs { get => _lastFieldAngleHereDegs; }
        private double _lastFieldAngleHereDegs = 0;

        /// <summary>
        /// Gets a bool that is true when command/routines are in progress 
        /// to move the rotator to the target position.
        /// </summary>
        public bool IsSlewingToTarget { get => (_currentMotionType == RotatorMotionType.GotoFieldInProgress || _currentMotionType == RotatorMotionType.GotoMechInProgress); }

        /// <summary>
        /// Gets a bool that is true while the rotator follows the sky field.
        /// </summary>
        public bool IsTrackingEnabled
        {
            get
            {
                RotatorMotionType motionType = CurrentMotionType;
                return motionType == RotatorMotionType.Tracking
                    || motionType == RotatorMotionType.GotoFieldInProgress
                    || motionType == RotatorMotionType.JoggingField;
            }
        }

        public bool AltCompensationEnabled { get; set; } = false;

        public bool ReverseAltCompensation { get; set; } = false;

        public bool ReversePositiveDirection { get; set; } = false;

        public bool DerotateWithPathRate { get; set; } = false;

        /// <summary>
        /// Gets the rate in arcsec/sec at which the derotation package is tracking.
        /// </summary>
        public double FieldRateArcsecPerSec { get; private set; } = 0;

        /// <summary>
        /// Gets the rate in arcsec/sec for the mount's altitude axis.
        /// </summary>
        public double AltRateArcsecPerSec { get; private set; } = 0;

        public RotatorMotionType CurrentMotionType
        {
            get
            {
                return _currentMotionType;
            }
            private set
            {
                if (value != _currentMotionType)
                {
                    Trace.WriteLine($"Rotator: CurrentMotionType changed from {_currentMotionType} to {value}");
                    _currentMotionType = value;
                }
            }
        }
        private RotatorMotionType _currentMotionType = RotatorMotionType.Stopped;

        //
        // State that's needed on each polling iteration to figure out what has happened:
        //
        private Stopwatch _timeSinceLastGotoStarted = new Stopwatch();

        //
        // Settings and device status we instantiate at the start of each motion/derotation iteration
        //
        private MountDeviceProfile _mountDeviceUsedToSetOptions = null;
        private DeviceProfile _telescopeDeviceUsedToSetOptions = null;

        private NLog.Logger _logger;

        public RotatorManager()
        {
            _logger = NLog.LogManager.GetLogger("FENREFEN.Rotator");
        }

        public int SelectedRotatorIndex { get; set; }
        public bool HasMultipleRotators { 
            get 
            {
                int countRotators = 0;

                if (App.Rotator.Exists(0, out _))
                {
                    countRotators += 1;
                }

                if (App.Rotator.Exists(1, out _))
                {
                    countRotators += 1;
                }

                return (countRotators > 1);
            }
        }
        bool IsNasmythPort2 { get => (SelectedRotatorIndex == 1); }

        /// <summary>
        /// Set compensation options according to the mount and telescope that are in use.
        /// </summary>
        void SetOptionsForDriver()
        {
            MountDeviceProfile mount = App.ActiveDeviceProfiles.Mount;
            DeviceProfile tele = App.ActiveDeviceProfiles.Telescope;

            // Options are recomputed only when the active mount or telescope profile changes. Note
            // that this also overwrites any value set directly on AltCompensationEnabled or
            // ReversePositiveDirection.
            if (mount == _mountDeviceUsedToSetOptions && tele == _telescopeDeviceUsedToSetOptions)
            {
                return;
            }
            
            if ((mount == App.DeviceProfiles.AcrPW1000Mount) ||
                (mount == App.DeviceProfiles.MaestroPW700Mount) ||
                (mount == App.DeviceProfiles.MaestroPW1000Mount) ||
                (mount == App.DeviceProfiles.TalsaRenPW1000Mount) ||
                (mount == App.DeviceProfiles.TalsaRenPW700Mount))
            {
                // A rotator on a PW1000PF needs these settings so field rate compensation 
                // computation matches physical rotation.
                if (tele == App.DeviceProfiles.PW1000PF)
                {
                    AltCompensationEnabled = false;
                    ReversePositiveDirection = false;
                }
                else
                {
                    // Other telescopes need these extra options for field rate compensation 
                    // computation to match physical rotation.
                    AltCompensationEnabled = true;
                    ReversePositiveDirection = true;
                }
            }
            else if (mount == App.DeviceProfiles.AcrCdk700v2Mount || mount == App.DeviceProfiles.AcrCdk700v1Mount)
            {
                AltCompensationEnabled = false;
                ReversePositiveDirection = true;
            }
            else if (App.ActiveDeviceProfiles.Mount == App.DeviceProfiles.NoMount)
            {
                AltCompensationEnabled = false;
                ReversePositiveDirection = false;
            }
            else
            {
                AltCompensationEnabled = false;
                ReversePositiveDirection = false;
            }

            _logger.Info($"Applied derotation settings for mount {mount} and telescope {tele}: AltCompensationEnabled={AltCompensationEnabled}, ReversePositiveDirection={ReversePositiveDirection}");

            _mountDeviceUsedToSetOptions = mount;
            _telescopeDeviceUsedToSetOptions = tele;
        }

        public bool SelectedRotatorExists()
        {
            return SelectedRotatorExists(out _);
        }

        public bool SelectedRotatorExists(out IBasicRotator rotator)
        {
            if (HasMultipleRotators)
            {
                return App.Rotator.Exists(SelectedRotatorIndex, out rotator);
            }

            // Select just one rotator (deal with the case where there are two possible indexes)
            if (App.Rotator.Exists(0, out rotator))
            {
                return true;
            }

            return App.Rotator.Exists(1, out rotator);
        }

        private void RunOnSelectedRotator(Action<IBasicRotator> action)
        {
            if (SelectedRotatorExists(out IBasicRotator rot))
            {
                action(rot);
            }
        }

        public void EnableMotor()
        {
            RunOnSelectedRotator((IBasicRotator rot) =>
            {
                rot.EnableDisableDrive(true);
            });
        }

        public void DisableMotor()
        {
            RunOnSelectedRotator((IBasicRotator rot) =>
            {
                rot.EnableDisableDrive(false);
            });
        }

        public void FindHome()
        {
            _logger.Info("Homing rotator");
            // Stopping first sets the state to Stopped, so the derotation loop does not command a
            // rate while homing.
            Stop();

            RunOnSelectedRotator((IBasicRotator rot) =>
            {
                rot.FindHome();
            });
        }

        public void Connect()
        {
            RunOnSelectedRotator((IBasicRotator rot) =>
            {
                rot.Connect();
            });
        }

        public void Disconnect()
        {
            RunOnSelectedRotator((IBasicRotator rot) =>
            {
                rot.Disconnect();
            });
        }

        public void EnableDerotation()
        {
            CurrentMotionType = RotatorMotionType.Tracking;
        }

        public void SetTrackingRate(double degsPerSec)
        {
            RunOnSelectedRotator((IBasicRotator rot) =>
            {
                if (degsPerSec == 0)
                {
                    rot.Stop();
                }
                else
                {
                    rot.Jog(degsPerSec);
                }
                CurrentMotionType = RotatorMotionType.Tracking;
            });
        }

        public void Jog(double degsPerSec)
        {
            RunOnSelectedRotator((IBasicRotator rot) =>
            {
                rot.Jog(degsPerSec);

                // A jog started while following the field remembers that, so EndJog can return to
                // Tracking instead of Stopped.
                if (CurrentMotionType == RotatorMotionType.Tracking || CurrentMotionType == RotatorMotionType.GotoFieldInProgress || CurrentMotionType == RotatorMotionType.JoggingField)
                {
                    CurrentMotionType = RotatorMotionType.JoggingField;
                }
                else
                {
                    CurrentMotionType = RotatorMotionType.JoggingMech;
                }
            });
        }

        public void JogMaxVelocity(int direction)
        {
            RunOnSelectedRotator((IBasicRotator rot) =>
            {
                // Only the direction is kept from the argument, so any positive value gives full
                // positive speed and zero gives a zero-rate jog.
                direction = Math.Sign(direction);
                Jog(direction * rot.MaxJogVelocityDegsPerSec);
            });
        }

        public void EndJog()
        {
            RunOnSelectedRotator((IBasicRotator rot) =>
            {
                rot.Stop();

                if (CurrentMotionType == RotatorMotionType.JoggingField)
                {
                    CurrentMotionType = RotatorMotionType.Tracking;
                }
                else
                {
                    CurrentMotionType = RotatorMotionType.Stopped;
                }
            });
        }

        public void GotoMechPos(double posDegs)
        {
            _logger.Info($"Rotator goto mechanical {posDegs} degrees");
            RunOnSelectedRotator((IBasicRotator rot) =>
            {
                CurrentMotionType = RotatorMotionType.GotoMechInProgress;
                _timeSinceLastGotoStarted.Restart();
                rot.GotoMechPos(posDegs);
            });
        }

        public void GotoFieldAngle(double targetFieldAngleDegs)
        {
            if (!SelectedRotatorExists(out IBasicRotator rotator))
            {
                return;
            }

            _logger.Info($"Rotator goto field angle {targetFieldAngleDegs} degrees");
            var status = rotator.GetStatus();
            double mechDegs = ConvertFieldAngle(fromMechToSky: false, targetFieldAngleDegs);


            // A full field rotation starting from a real field angle position at the mid point 
            // of the travel range is going to, in the worst case, push one limit away but also 
            // push the opposite limit closer to us. 
            //
            // One bad way to go to a field angle is just to use the returned value without worrying 
            // about travel limits.
            //
            // Another bad way to go to a field position is to apply a final rerange operation to 
            // fit the travel range, because that may well fail to actually move the rotator to the 
            // correct physical sky position.
            //
            // A better way to go to a physical angle is to find the closest mechanical solution that fits inside
            // the travel limits, and pick the closer of 2 options.  This may only matter occasionally, but 
            // often matters during guiding tests when we rotate repeatedly by 180 degrees.
            //
            // If during a goto the rotator doesn't reach a good position we can miss a speed detection window
            // during a guiding test, so improving how often this 180 degree move is sensible is important.
            //
            double min = -180;
            double max = +180;

            // If we're a device that has a limit concept we can do a better job resolving which is 
            // the best equivalent mechanical position to move to to reach the target on sky.
            //
            if (status.HasMCAxis)
            {
                var mcAxis = status.MCAxis;

                if (mcAxis.HasEffectiveNegativeLimit && mcAxis.HasEffectivePositiveLimit)
                {
                    // The ±180 window is centred on the middle of the travel limits, so the chosen
                    // solution is the equivalent angle furthest from both limits. For example,
                    // limits of -90 and +270 give a midpoint of 90 and a window from -90 to 270.
                    double midPoint = (mcAxis.EffectiveNegativeLimit.Degs + mcAxis.EffectivePositiveLimit.Degs) / 2.0;
                    min = midPoint - 180;
                    max = midPoint + 180;
                }
            }

            // Any angle that is 360 degrees apart from mechDegs reaches the same sky angle, so
            // reranging into the window only chooses which of those equivalent positions to use.
            mechDegs = TalviRen.Maths.MathUtil.Rerange(mechDegs, min, max);
            _logger.Info($"  Initial approach: goto mechanical {mechDegs} degrees");

            RunOnSelectedRotator((IBasicRotator rot) =>
            {
                CurrentMotionType = RotatorMotionType.GotoFieldInProgress;
                _timeSinceLastGotoStarted.Restart();
                rot.GotoMechPos(mechDegs);
            });
        }

        public void GotoOffset(double relativeMovementDegs)
        {
            if (!SelectedRotatorExists(out _))
            {
                return;
            }

            GotoFieldAngle(_lastFieldAngleHereDegs + relativeMovementDegs);
        }

        public void Stop()
        {
            CurrentMotionType = RotatorMotionType.Stopped;

            RunOnSelectedRotator((IBasicRotator rot) =>
            {
                rot.Stop();
            });
        }


        // Converts between the rotator's mechanical position and the field angle on the sky,
        // using the latest mount status and the active device options.
        public double ConvertFieldAngle(bool fromMechToSky, double targetSkyAngleDegs)
        {
            if (!SelectedRotatorExists(out IBasicRotator rotator))
            {
                // With no rotator, 0 is returned, which cannot be told apart from a real angle of
                // 0.
                return 0;
            }

            MountManagerStatus mstate = App.MountManager.GetLatestStatus();
            BasicRotatorStatus rotState = rotator.GetStatus();

            //
            // Account for our current mechanical position performed with latest mount status updates
            // and available device options
            //
            double optCompensationDegs = 0;

            if (AltCompensationEnabled)
            {
                optCompensationDegs = mstate.TeleAltitude.Degs;
            }

            // Nasmyth port 2 compensates in the opposite direction
            if (IsNasmythPort2)
            {
                // The altitude term is negated after it is chosen, so at port 2 it is applied with
                // the opposite sign even when AltCompensationEnabled is false. In that case the
                // term is zero, so the negation has no effect.
                optCompensationDegs = -optCompensationDegs;
            }

            // The difference between where the mount is pointed and where the rotated mount is pointed
            double target = mstate.FieldAngleAtTarget.Degs;

            target += FieldAngleOffsetDegs;

            // With the default sign of -1, a positive mechanical move lowers the sky angle.
            // ReversePositiveDirection flips this.
            int sign = -1;
            if (ReversePositiveDirection)
            {
                sign = 1;
            }

            if (fromMechToSky)
            {
                // Compute an estimated true sky FA value for where 
                // the rotator is at right now (maybe passed prediction)
                double here = target + sign * rotState.Position + optCompensationDegs;
                return here;
            }
            else
            {
                // Convert back to mech coordinates
                double degs = sign * (targetSkyAngleDegs - target - optCompensationDegs);
                return degs;
            }
        }

        public RotatorSettings GetActiveRotatorSettings()
        {
            // This is indexed the same way as SelectedRotatorExists. With one rotator it falls
            // back to whichever profile is non-null, and returns null when there is none.
            if (HasMultipleRotators)
            {
                // Return settings for rotator index 0 or 1
                if (SelectedRotatorIndex == 0)
                {
                    return App.ActiveDeviceProfiles.Rotator1.RotatorSettings;
                }

                return App.ActiveDeviceProfiles.Rotator2.RotatorSettings;
            }

            // Return settings for rotator index 0 unless this isn't the active rotator profile 
            // - then the rotator 2 profile is active.
            //
            if (App.ActiveDeviceProfiles.Rotator1 != null)
            {
                return App.ActiveDeviceProfiles.Rotator1.RotatorSettings;
            }
            else if (App.ActiveDeviceProfiles.Rotator2 != null)
            {
                return App.ActiveDeviceProfiles.Rotator2.RotatorSettings;
            }

            return null;
        }

        public double FieldAngleOffsetDegs
        { 
            get
            {
                RotatorSettings settings = GetActiveRotatorSettings();

                // No active rotator profile case:
                if (settings == null)
                {
                    return 0;
                }

                return settings.PositionAngleOffsetDegs;
            }

            set
            {
                RotatorSettings settings = GetActiveRotatorSettings();
                if (settings != null)
                {
                    settings.PositionAngleOffsetDegs.Value = value;
                }
            }
        }

        public void TrySaveRotatorSettings()
        {
            RotatorSettings settings = GetActiveRotatorSettings();
            if (settings != null)
            {
                settings.TrySave();
            }
        }


        public void Iterate()
        {
            if (!SelectedRotatorExists(out IBasicRotator rot))
            {
                return;
            }

            SetOptionsForDriver();
            BasicRotatorStatus rotState = rot.GetStatus();

            if (!rotState.IsConnected)
                return;

            // The current mechanical position in real sky values
            _lastFieldAngleHereDegs = ConvertFieldAngle(fromMechToSky: true, 0);

            //
            // Update the state machine based on the latest rotator state:
            //
            if ((CurrentMotionType == RotatorMotionType.GotoMechInProgress) && (_timeSinceLastGotoStarted.ElapsedMilliseconds > 1000) && !rotState.IsMoving)
            {
                CurrentMotionType = RotatorMotionType.Stopped;
            }
            // The 1000 ms grace period keeps a goto from being declared finished before the device
            // has started moving. Without it, a status read in the first poll could still show
            // IsMoving false. A finished field goto then hands over to Tracking rather than
            // Stopped.
            if ((CurrentMotionType == RotatorMotionType.GotoFieldInProgress) && (_timeSinceLastGotoStarted.ElapsedMilliseconds > 1000) && !rotState.IsMoving)
            {
                _logger.Info("Rotator GotoField finished, transition to Tracking");
                CurrentMotionType = RotatorMotionType.Tracking;
            }


            //
            // Derotate;
            //
            MountManagerStatus mstate = App.MountManager.GetLatestStatus();

            // Latest value for the mount's effective rotator rate at the target position
            double fieldRateArcsecPerSec = mstate.FieldAngleRateAtTargetPerSec.TotalArcsec;

            // Alternatively use the field angle rate along the mount's path
            if (DerotateWithPathRate)
            {
                fieldRateArcsecPerSec = mstate.FieldAngleRateOfPathPerSec.TotalArcsec;
            }

            FieldRateArcsecPerSec = fieldRateArcsecPerSec;

            // Altitude axis rate in arcsec/sec, used when altitude compensation is enabled
            double altRateArcsecPerSec = 0;

            // The altitude rate is zero unless the mount is tracking a target. Index 1 of
            // AxisRatePerSec is the rate read here as the altitude axis.
            if (App.MountManager.IsTracking &&
                (App.MountManager.MotionController.CurrentTarget != null)
                )
            {
                // Read from the mount's current target
                altRateArcsecPerSec = App.MountManager.MotionController.CurrentTarget.AxisRatePerSec[1].TotalArcsec;
            }

            AltRateArcsecPerSec = altRateArcsecPerSec;

            //
            // Add values to produce a total derotation rate:
            //

            double trackingRateArcsecPerSec = 0;

            // A rate is only commanded while in Tracking. Gotos and jogs are left alone, and
            // SetTrackingRate itself puts the state back to Tracking.
            if (CurrentMotionType == RotatorMotionType.Tracking)
            {
                // Convert to a derotation rate:
                if (AltCompensationEnabled)
                {
                    // Except at Nasmyth port 2, the altitude rate is applied with the opposite sign
                    if (!IsNasmythPort2)
                    {
                        altRateArcsecPerSec = -altRateArcsecPerSec;
                    }

                    // If we want to compensate for tele alt, compensate: this is only true for certain hardware setups 
                    if (ReverseAltCompensation)
                    {
                        altRateArcsecPerSec = -altRateArcsecPerSec;
                    }
                    trackingRateArcsecPerSec = trackingRateArcsecPerSec + altRateArcsecPerSec;
                }

                // Setting the rotator device tracking rate in the opposite direction to rotation will compensate:
                if (ReversePositiveDirection)
                {
                    // The field rate is subtracted when ReversePositiveDirection is set and added
                    // otherwise, matching the sign used in ConvertFieldAngle.
                    trackingRateArcsecPerSec = trackingRateArcsecPerSec - fieldRateArcsecPerSec;
                }
                else
                {
                    trackingRateArcsecPerSec = trackingRateArcsecPerSec + fieldRateArcsecPerSec;
                }

                // The sum is built in arcsec/sec and the device takes degrees/sec, so it is
                // divided by 3600; for example, a field rate of 36 arcsec/sec gives a jog of 0.01
                // deg/sec. A total of exactly zero stops the drive instead of jogging at zero.
                SetTrackingRate(trackingRateArcsecPerSec / 3600.0);
            }
        }
    }
}
