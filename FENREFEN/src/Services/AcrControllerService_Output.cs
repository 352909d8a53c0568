/*
 * Drives a networked motion controller for a two-axis alt-az mount with up to two rotators and two
 * focusers, and serves the same controller's port selector, fan, heater and temperature I/O to
 * their services. Setup and teardown methods record the mount type and the accessories that exist,
 * fill role-to-bit maps and register settings callbacks that push limits, velocities and
 * accelerations into the shared axis objects. Connect brings up the field networks, identifies the
 * mount from its axis 0 scale factor, stops and syncs every axis and then starts the communication
 * loop. Public motion and I/O commands enqueue delegates; each loop pass runs the queued
 * delegates, reads drive status into the axes, acts on enable, disable, home and sync requests,
 * and sends tracking rates, jogs or one step of a homing script. Disconnect raises a terminate
 * flag, waits up to two seconds for the loop to finish and marks every status object disconnected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using NLog;
using FENREFEN.Settings;
using FENREFEN.Settings.Devices;
using FENREFEN.Settings.Devices.Mounts;

namespace FENREFEN.Services
{
    partial class AcrControllerService : MotionControllerServiceBase,
        IMotionControllerService,
        PortSelectorService.IPortSelectorService,
        FanService.IFanService,
        TemperatureService.ITemperatureService,
        HeaterService.IHeaterService
    {
        /// <summary>
        /// When true, the tracking branch of CommLoop sends rates through the controller's Jog or
        /// SetJogVelocityAbs/SetJogDir calls; when false it builds one text line of JOG commands
        /// and sends it with WriteLine.
        /// </summary>
        public bool UseBinaryCommands { get; set; } = true;
        /// <summary>
        /// Read only on the text tracking path: when set, each pass requests a 30 degree
        /// incremental move in the direction of the rate instead of JOG FWD/REV, and both alt-az
        /// axes are flagged in _isInJogAbsMode.
        /// </summary>
        public bool UseJogInc { get; set; } = false;
        /// <summary>
        /// On the binary path, true sends rate, acceleration, deceleration and jerk every pass and
        /// false sends only speed and direction; on the text path, true prepends JOG ACC and JOG
        /// DEC to the command line.
        /// </summary>
        public bool AlwaysSendAccelerations { get; set; } = true;

        /// <summary>
        /// Legacy axis indices into Axis. Drive parameter calls address node i + 1 for index i, and
        /// the focuser and rotator setup methods check the literal values 4/5 and 2/3, which match
        /// these constants.
        /// </summary>
        public const int AXIS_AZIMUTH = 0;
        public const int AXIS_ALTITUDE = 1;
        public const int AXIS_ROTATOR1 = 2;
        public const int AXIS_ROTATOR2 = 3;
        public const int AXIS_FOCUSER1 = 4;
        public const int AXIS_FOCUSER2 = 5;
        public const int MAX_AXES = 6;

        /// <summary>
        /// Only indices below this take part in target following, in the alt-az homing scripts and
        /// in the non-tracking jog branch of CommLoop; it also sizes _altAzFindHomeScript.
        /// </summary>
        public const int MAX_ALTAZ_AXES = 2;

        // Focuser1 speeds.
        public double FocuserVelMicronsPerSec = 300;
        /// <summary>
        /// ApplyMountSettings overwrites either of these fields when the custom config file holds
        /// the matching key; otherwise they keep their current value across calls.
        /// </summary>
        public double FocuserAccelMicronsPerSecSqr = 2000;

        /// <summary>
        /// Null means disconnected: IsConnected tests it, Connect creates it and Disconnect sets it
        /// back to null, including after a failed Connect.
        /// </summary>
        private TalviRen.AcrController _acr;
        /// <summary>
        /// Set by SetupCDK700Mount or SetupPW1000Mount; decides which scale factor Connect accepts,
        /// whether a CAN network must be running, whether encoders are unwound, and which input
        /// bits the homing scripts read.
        /// </summary>
        private AcrMountType _mountType;
        /// <summary>
        /// Chosen in Connect from the latitude sign: 0 in the southern hemisphere, 180 in the
        /// northern. WELVARIA encoder unwinding offsets azimuth by it, and the azimuth homing
        /// script adds 60 to it when no home position is configured.
        /// </summary>
        private double _nowrapAzimuth = 0;
        /// <summary>
        /// Constructed once here; ApplyMountSettings reloads the file on every call so edits take
        /// effect on the next settings change.
        /// </summary>
        private TalviRen.Config.Configuration _pw1000Config;

        /// <summary>
        /// Builds all six axes in fixed index order so the AXIS_* constants index them, and
        /// publishes an initial status for each of the four I/O services so their getters return a
        /// Published object before Connect. The port selector starts with Exists false until
        /// SetupPortSelector.
        /// </summary>
        public AcrControllerService(FENREFEN.Settings.AcrControllerSettings settings)
        {
            _controllerSettings = settings;

            _myAxes = new AxisCollection<MotionControllerAxis>();
            _myAxes.AddAxis(AXIS_AZIMUTH, new MotionControllerAxis(AxisRole.MountAxis0));
            _myAxes.AddAxis(AXIS_ALTITUDE, new MotionControllerAxis(AxisRole.MountAxis1));
            _myAxes.AddAxis(AXIS_ROTATOR1, new MotionControllerAxis(AxisRole.Rotator1));
            _myAxes.AddAxis(AXIS_ROTATOR2, new MotionControllerAxis(AxisRole.Rotator2));
            _myAxes.AddAxis(AXIS_FOCUSER1, new MotionControllerAxis(AxisRole.Focuser1));
            _myAxes.AddAxis(AXIS_FOCUSER2, new MotionControllerAxis(AxisRole.Focuser2));
            Axis = _myAxes;

            _pw1000Config = new TalviRen.Config.Configuration(Path.Combine(TalviRen.Paths.Fenrefen.Settings, "WELVARIA_custom.cfg"));

            // Also reallocated on every Connect, so no homing script survives a reconnect.
            _altAzFindHomeScript = new TalviRen.Scripting.YieldScript[MAX_ALTAZ_AXES];

            _portSelectorStatus = new PortSelectorService.PortSelectorStatus(_statusLocker);
            _portSelectorStatus.Exists = false;  // Not enabled until SetupPortSelector is called
            _portSelectorStatus.Publish();

            // Unlike the other three status objects, this one is constructed with true instead of
            // the shared _statusLocker.
            _tempControllerStatus = new TemperatureService.TempControllerStatus(true);
            _tempControllerStatus.Publish();

            _fanControllerStatus = new FanService.FanControllerStatus(_statusLocker);
            _fanControllerStatus.Publish();

            _heaterControllerStatus = new HeaterService.HeaterControllerStatus(_statusLocker);
            _heaterControllerStatus.Publish();
        }

        /// <summary>
        /// Mount type predicates used by Connect, HandleCommands and the homing scripts; all
        /// compare against the value stored by the Setup*Mount methods.
        /// </summary>
        private bool IsWELVARIA { get { return _mountType == AcrMountType.WELVARIA; } }
        private bool IsCDK700v1 { get { return _mountType == AcrMountType.CDK700v1; } }
        private bool IsCDK700v2 { get { return _mountType == AcrMountType.CDK700v2; } }
        private bool IsAnyCDK700 { get { return IsCDK700v1 || IsCDK700v2; } }

        /// <summary>
        /// Stores the mount type and settings, then registers ApplyMountSettings with the settings
        /// tracker; the returned tracker is kept so TeardownMount can unregister it. Both alt-az
        /// axes are marked homeable because the azimuth and altitude homing scripts accept only the
        /// two CDK700 types.
        /// </summary>
        public void SetupCDK700Mount(AcrMountSettings settings, AcrMountType mountType)
        {
            _mountType = mountType;
            _mountSettings = settings;

            _settingChangedTracker = settings.SetAndTrackChanges(ApplyMountSettings);

            Axis[AXIS_AZIMUTH].CanHome = true;
            Axis[AXIS_ALTITUDE].CanHome = true;
        }

        /// <summary>
        /// Replaces the fan role map with two roles; Fans_SetFan rejects any role not in the map,
        /// and UpdateFanHeaterStatus reports only the mapped roles.
        /// </summary>
        public void SetupCDK700Fans()
        {
            _fanRoleToAcrBit.Clear();
            _fanRoleToAcrBit.Add(FanService.FanRole.M1RearFans, TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.FanZone1Rear);
            _fanRoleToAcrBit.Add(FanService.FanRole.M1SideFans, TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.FanZone2Side);
            _hasFans = true;
        }
        /// <summary>
        /// The mount type is always WELVARIA here, and the alt-az axes are not homeable: their
        /// positions come from the absolute encoders unwound in Connect.
        /// </summary>
        public void SetupPW1000Mount(AcrMountSettings settings)
        {
            _mountType = AcrMountType.WELVARIA;
            _mountSettings = settings;

            _settingChangedTracker = settings.SetAndTrackChanges(ApplyMountSettings);

            Axis[AXIS_AZIMUTH].CanHome = false;
            Axis[AXIS_ALTITUDE].CanHome = false;
        }

        /// <summary>
        /// Stops further settings changes from reaching ApplyMountSettings; the stored mount type
        /// and settings stay as they are.
        /// </summary>
        public void TeardownMount()
        {
            _settingChangedTracker.Unregister();
        }

        /// <summary>
        /// Runs through the settings tracker whenever mount settings change. A custom WELVARIA config
        /// file, if one is present, is applied last and overrides velocity, acceleration and the
        /// altitude limits.
        /// </summary>
        private void ApplyMountSettings()
        {
            // Base values from the settings are written first and overrides from the file
            // afterwards. Each call starts again from the settings, so an axis override removed
            // from the file no longer applies after the next call.
            _log.Info("Applying mount settings");

            var axis0 = Axis[0];
            
            // Software limits are always enabled on both alt-az axes; only their positions come
            // from the settings.
            axis0.HasNegativeSoftwareLimit = true;
            axis0.HasPositiveSoftwareLimit = true;
            axis0.NegativeSoftwareLimit = TalviRen.Maths.Angle.FromDegs(_mountSettings.Axis0.NegativeSoftwareLimitDegs);
            axis0.PositiveSoftwareLimit = TalviRen.Maths.Angle.FromDegs(_mountSettings.Axis0.PositiveSoftwareLimitDegs);            
            axis0.MaxVelPerSec = TalviRen.Maths.Angle.FromDegs(_mountSettings.Axis0.VelocityDegsPerSec);
            axis0.MaxAccPerSecSqr = TalviRen.Maths.Angle.FromDegs(_mountSettings.Axis0.AccelerationDegsPerSecSqr);
            
            var axis1 = Axis[1];
            
            axis1.HasNegativeSoftwareLimit = true;
            axis1.HasPositiveSoftwareLimit = true;
            axis1.NegativeSoftwareLimit = TalviRen.Maths.Angle.FromDegs(_mountSettings.Axis1.NegativeSoftwareLimitDegs);
            axis1.PositiveSoftwareLimit = TalviRen.Maths.Angle.FromDegs(_mountSettings.Axis1.PositiveSoftwareLimitDegs);            
            // With shared motion settings, axis 1 copies axis 0's already-converted velocity and
            // acceleration, so the Axis1 velocity and acceleration settings are ignored; e.g.
            // Axis0 at 5 degs/s gives axis 1 a 5 degs/s maximum whatever Axis1 holds.
            if (_mountSettings.UseSameAxisMotionSettings)
            {
                axis1.MaxVelPerSec = axis0.MaxVelPerSec;
                axis1.MaxAccPerSecSqr = axis0.MaxAccPerSecSqr;                
            }
            else
            {
                axis1.MaxVelPerSec = TalviRen.Maths.Angle.FromDegs(_mountSettings.Axis1.VelocityDegsPerSec);
                axis1.MaxAccPerSecSqr = TalviRen.Maths.Angle.FromDegs(_mountSettings.Axis1.AccelerationDegsPerSecSqr);
            }

            // Connect later sets PathTimeConstant to 0.5 and CommLoop may raise it, so this value
            // holds only until one of those runs or the settings change again.
            PathTimeConstant = _mountSettings.Axis0.ApproachTimeConstantSeconds;

            // Load runs on every call; each key found replaces the matching setting and is listed
            // in the warning, so the warning names exactly the overrides in force.
            _pw1000Config.Load();
            if (_pw1000Config.FileExists)
            {
                var sb = new StringBuilder();
                sb.AppendLine("Custom WELVARIA config file is in use. These settings will be migrated in an upcoming release.");

                sb.AppendLine("The following custom settings are in use:");
                
                // HasDouble yields the value only when the key is present, so missing keys leave
                // the settings-derived values untouched.
                if (_pw1000Config.HasDouble("Axis0VelDegsPerSec", out var axis0VelDegsPerSec))
                {
                    Axis[0].MaxVelPerSec = TalviRen.Maths.Angle.FromDegs(axis0VelDegsPerSec);
                    sb.AppendLine("Axis0VelDegsPerSec");
                }

                if (_pw1000Config.HasDouble("Axis1VelDegsPerSec", out var axis1VelDegsPerSec))
                {
                    Axis[1].MaxVelPerSec = TalviRen.Maths.Angle.FromDegs(axis1VelDegsPerSec);
                    sb.AppendLine("Axis1VelDegsPerSec");
                }
                
                if (_pw1000Config.HasDouble("Axis0AccelDegsPerSecSqr", out var axis0AccelDegsPerSecSqr))
                {
                    Axis[0].MaxAccPerSecSqr = TalviRen.Maths.Angle.FromDegs(axis0AccelDegsPerSecSqr);
                    sb.AppendLine("Axis0AccelDegsPerSecSqr");
                }

                if (_pw1000Config.HasDouble("Axis1AccelDegsPerSecSqr", out var axis1AccelDegsPerSecSqr))
                {
                    Axis[1].MaxAccPerSecSqr = TalviRen.Maths.Angle.FromDegs(axis1AccelDegsPerSecSqr);
                    sb.AppendLine("Axis1AccelDegsPerSecSqr");
                }
                
                // Get writes straight into the public field through ref and returns true when the
                // key was found, so the field keeps its previous value when the key is missing.
                if (_pw1000Config.Get("FocuserVelMicronsPerSec", ref FocuserVelMicronsPerSec))
                {
                    sb.AppendLine("FocuserVelMicronsPerSec");
                }

                if (_pw1000Config.Get("FocuserAccelMicronsPerSecSqr", ref FocuserAccelMicronsPerSecSqr))
                {
                    sb.AppendLine("FocuserAccelMicronsPerSecSqr");
                }
                
                // Only the altitude limits can be overridden from the file; azimuth limits always
                // come from the mount settings.
                if (_pw1000Config.HasDouble("Axis1PositiveSoftwareLimitDegs", out var axis1PositiveSoftwareLimitDegs))
                {
                    Axis[1].PositiveSoftwareLimit = TalviRen.Maths.Angle.FromDegs(axis1PositiveSoftwareLimitDegs);
                    sb.AppendLine("Axis1PositiveSoftwareLimitDegs");
                }

                if (_pw1000Config.HasDouble("Axis1NegativeSoftwareLimitDegs", out var axis1NegativeSoftwareLimitDegs))
                {
                    Axis[1].NegativeSoftwareLimit = TalviRen.Maths.Angle.FromDegs(axis1NegativeSoftwareLimitDegs);
                    sb.AppendLine("Axis1NegativeSoftwareLimitDegs");
                }

                // Raised on every call while the file exists, even when no listed key was found
                // and the message holds only its two header lines.
                TalviRen.Notification.Warning(sb.ToString());
            }
        }

        /// <summary>
        /// Five-role fan map for the WELVARIA type; Clear first so a repeated call does not throw
        /// on duplicate keys.
        /// </summary>
        public void SetupPW1000Fans()
        {
            _fanRoleToAcrBit.Clear();
            _fanRoleToAcrBit.Add(FanService.FanRole.M1RearFans, TalviRen.Hardware.Seldelio.AcrBit.WELVARIA.FanZone1Rear);
            _fanRoleToAcrBit.Add(FanService.FanRole.M2Fans, TalviRen.Hardware.Seldelio.AcrBit.WELVARIA.FanZone2Secondary);
            _fanRoleToAcrBit.Add(FanService.FanRole.M3Fans, TalviRen.Hardware.Seldelio.AcrBit.WELVARIA.FanZone3M3);
            _fanRoleToAcrBit.Add(FanService.FanRole.M1SideFans, TalviRen.Hardware.Seldelio.AcrBit.WELVARIA.FanZone4Side);
            _fanRoleToAcrBit.Add(FanService.FanRole.Cabinet, TalviRen.Hardware.Seldelio.AcrBit.WELVARIA.FanZone5Cabinet);
            _hasFans = true;
        }

        /// <summary>
        /// Heater map with the three mirror heaters; UpdateFanHeaterStatus reports each one as 0 or
        /// 100 percent.
        /// </summary>
        public void SetupCDK700Heaters()
        {
            _heaterRoleToAcrBit.Clear();
            _heaterRoleToAcrBit.Add(HeaterService.HeaterRole.M1Heater, TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.PrimaryHeater);
            _heaterRoleToAcrBit.Add(HeaterService.HeaterRole.M2Heater, TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.SecondaryHeater);
            _heaterRoleToAcrBit.Add(HeaterService.HeaterRole.M3Heater, TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3Heater);
            _hasHeaters = true;
        }

        /// <summary>
        /// Clears the map first, so calling again with includeExtended false drops the six extended
        /// roles added by an earlier call.
        /// </summary>
        public void SetupPW1000Heaters(bool includeExtended)
        {
            _heaterRoleToAcrBit.Clear();
            _heaterRoleToAcrBit.Add(HeaterService.HeaterRole.M1Heater, TalviRen.Hardware.Seldelio.AcrBit.WELVARIA.PrimaryHeater);
            _heaterRoleToAcrBit.Add(HeaterService.HeaterRole.M2Heater, TalviRen.Hardware.Seldelio.AcrBit.WELVARIA.SecondaryHeater);
            _heaterRoleToAcrBit.Add(HeaterService.HeaterRole.M3Heater, TalviRen.Hardware.Seldelio.AcrBit.WELVARIA.M3Heater);

            if (includeExtended) {
                _heaterRoleToAcrBit.Add(HeaterService.HeaterRole.AzmReadHeadHeater, TalviRen.Hardware.Seldelio.AcrBit.WELVARIA.AzmReadHeadHeater);
                _heaterRoleToAcrBit.Add(HeaterService.HeaterRole.AltReadHeadHeater, TalviRen.Hardware.Seldelio.AcrBit.WELVARIA.AltReadHeadHeater);
                _heaterRoleToAcrBit.Add(HeaterService.HeaterRole.Rot1ReadHeadHeater, TalviRen.Hardware.Seldelio.AcrBit.WELVARIA.Rot1ReadHeadHeater);
                _heaterRoleToAcrBit.Add(HeaterService.HeaterRole.Rot2ReadHeadHeater, TalviRen.Hardware.Seldelio.AcrBit.WELVARIA.Rot2ReadHeadHeater);
                _heaterRoleToAcrBit.Add(HeaterService.HeaterRole.CableTrayHeater, TalviRen.Hardware.Seldelio.AcrBit.WELVARIA.CableTrayHeater);
                _heaterRoleToAcrBit.Add(HeaterService.HeaterRole.ShutterActuatorHeater, TalviRen.Hardware.Seldelio.AcrBit.WELVARIA.ShutterActuatorHeater);
            }

            _hasHeaters = true;
        }
        /// <summary>
        /// Turns on temperature polling in UpdateStatus; Clear removes sensor entries left from an
        /// earlier setup.
        /// </summary>
        public void SetupPW1000Temperatures()
        {
            _hasTemperatures = true;
            _tempControllerStatus.Clear();
        }

        /// <summary>
        /// Stops temperature polling and empties the sensor list so no stale readings remain
        /// published.
        /// </summary>
        public void TeardownTemperatures()
        {
            _hasTemperatures = false;
            _tempControllerStatus.Clear();
        }
        /// <summary>
        /// Only stops the fan poll in UpdateStatus; the role map is left as it is.
        /// </summary>
        public void TeardownFans()
        {
            _hasFans = false;
        }

        /// <summary>
        /// Only stops the heater poll in UpdateStatus; the role map is left as it is.
        /// </summary>
        public void TeardownHeaters()
        {
            _hasHeaters = false;
        }

        /// <summary>
        /// Connect runs controller program 1 and marks the selector connected only when this flag
        /// is set before connecting.
        /// </summary>
        public void SetupPortSelector()
        {
            _hasPortSelector = true;
            _portSelectorStatus.Exists = true;
            _portSelectorStatus.Publish();
        }

        public void TeardownPortSelector()
        {
            _hasPortSelector = false;
            _portSelectorStatus.Exists = false;
            _portSelectorStatus.Publish();
        }

        /// <summary>
        /// Accepts only index 4 or 5. The micron settings go through Angle.FromDegs unchanged, so
        /// on focuser axes every Degs value read in this class holds microns; e.g. 300 microns/s
        /// becomes an Angle whose Degs is 300.
        /// </summary>
        public void SetupFocuser(int axisIndex, AcrFocuserSettings settings)
        {
            if (axisIndex != 4 && axisIndex != 5)
            {
                throw new InvalidOperationException("Unsupported focuser axis: " + axisIndex);
            }

            var ourAxis = Axis[axisIndex];
            _focuserSettings[axisIndex] = settings;
            _focuserSettingsChangedTracker[axisIndex] = settings.SetAndTrackChanges(SetupFocuserInnerCallback);

            // Zero marks the scale as unread; ReadFocuserScaleFactorsOnce fills it on the next
            // loop pass once the focuser is configured, and a repeated setup forces a fresh read.
            ourAxis.MotorCountsPerRev = 0; // Read (only once) from the drive

            // Local function handed to the tracker; it closes over this axis and these settings,
            // so each focuser keeps its own callback.
            void SetupFocuserInnerCallback()
            {
                ourAxis.MaxVelPerSec = TalviRen.Maths.Angle.FromDegs(settings.Axis.VelocityMicronsPerSec);
                ourAxis.MaxAccPerSecSqr = TalviRen.Maths.Angle.FromDegs(settings.Axis.AccelerationMicronsPerSecSqr);
                ourAxis.HasPositiveSoftwareLimit = true;
                ourAxis.NegativeSoftwareLimit = TalviRen.Maths.Angle.FromDegs(settings.Axis.NegativeSoftwareLimitMicrons);
                ourAxis.HasNegativeSoftwareLimit = true;
                ourAxis.PositiveSoftwareLimit = TalviRen.Maths.Angle.FromDegs(settings.Axis.PositiveSoftwareLimitMicrons);
                ourAxis.CanHome = true;
            }

            // The configured flag admits the axis to IsAxisConfigured, which gates status polling,
            // request handling and the scale factor read.
            if (axisIndex == AXIS_FOCUSER1)
            {
                _isFocuser1Configured = true;
            }
            else if (axisIndex == AXIS_FOCUSER2)
            {
                _isFocuser2Configured = true;
            }
        }

        /// <summary>
        /// The null-conditional call lets this run even if SetupFocuser never ran for the index;
        /// the stored settings object is kept.
        /// </summary>
        public void TeardownFocuser(int axisIndex)
        {
            if (axisIndex != 4 && axisIndex != 5)
            {
                throw new InvalidOperationException("Unsupported focuser axis: " + axisIndex);
            }

            _focuserSettingsChangedTracker[axisIndex]?.Unregister();

            if (axisIndex == AXIS_FOCUSER1)
            {
                _isFocuser1Configured = false;
            }
            else if (axisIndex == AXIS_FOCUSER2)
            {
                _isFocuser2Configured = false;
            }
        }

        /// <summary>
        /// Accepts only index 2 or 3. Counts per revolution are fixed at 268435456, so UpdateStatus
        /// turns a raw count of 67108864 into 67108864 × 360 / 268435456 = 90 degrees.
        /// </summary>
        public void SetupRotator(int axisIndex, AcrRotatorSettings settings)
        {
            if (axisIndex != 2 && axisIndex != 3)
            {
                throw new InvalidOperationException("Unsupported rotator axis: " + axisIndex);
            }

            var ourAxis = Axis[axisIndex];
            _rotatorSettings[axisIndex] = settings;

            ourAxis.MotorCountsPerRev = 268435456.0;

            // Registered after the counts are set; the callback only updates limits, velocity and
            // acceleration and keeps rotators non-homeable.
            _rotatorSettingsChangedTracker[axisIndex] = settings.SetAndTrackChanges(SetupRotatorInnerCallback);

            void SetupRotatorInnerCallback()
            {
                ourAxis.MaxVelPerSec = TalviRen.Maths.Angle.FromDegs(settings.Axis.VelocityDegsPerSec);
                ourAxis.MaxAccPerSecSqr = TalviRen.Maths.Angle.FromDegs(settings.Axis.AccelerationDegsPerSecSqr);
                ourAxis.HasPositiveSoftwareLimit = true;
                ourAxis.NegativeSoftwareLimit = TalviRen.Maths.Angle.FromDegs(settings.Axis.NegativeSoftwareLimitDegs);
                ourAxis.HasNegativeSoftwareLimit = true;
                ourAxis.PositiveSoftwareLimit = TalviRen.Maths.Angle.FromDegs(settings.Axis.PositiveSoftwareLimitDegs);
                ourAxis.CanHome = false;
            }

            if (axisIndex == AXIS_ROTATOR1)
            {
                _isRotator1Configured = true;
            }
            else if (axisIndex == AXIS_ROTATOR2)
            {
                _isRotator2Configured = true;
            }
        }

        /// <summary>
        /// Unregisters the settings callback and removes the rotator from IsAxisConfigured, so
        /// UpdateStatus and HandleCommands skip it.
        /// </summary>
        public void TeardownRotator(int axisIndex)
        {
            if (axisIndex != 2 && axisIndex != 3)
            {
                throw new InvalidOperationException("Unsupported rotator axis: " + axisIndex);
            }

            _rotatorSettingsChangedTracker[axisIndex].Unregister();

            if (axisIndex == AXIS_ROTATOR1)
            {
                _isRotator1Configured = false;
            }
            else if (axisIndex == AXIS_ROTATOR2)
            {
                _isRotator2Configured = false;
            }
        }

        /// <summary>
        /// Connection is judged only by whether a controller object exists, not by a live query.
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                return _acr != null;
            }
        }

        /// <summary>
        /// Every role gets the same answer: the controller-wide connection state.
        /// </summary>
        public bool IsAxisConnected(AxisRole axisRole)
        {
            return IsConnected;
        }

        /// <summary>
        /// True for every mount type except CDK700v1; CheckCanNetworkForMountType requires a
        /// running CAN network exactly when this is true.
        /// </summary>
        public bool UsesCanIONetwork
        {
            get { return !IsCDK700v1; }
        }

        /// <summary>
        /// Returns at once if already connected. Every step below runs inside one try, and any
        /// exception disconnects and reports, so a failed connect leaves _acr null and no loop
        /// running.
        /// </summary>
        public override void Connect()
        {
            if (IsConnected)
            {
                return;
            }

            // Clears state, pending jog and goto checks and queued alt-az axis commands so nothing
            // from an earlier session acts on the new connection.
            ResetState();
            ClearJogGotoChecks();

            Axis[AXIS_AZIMUTH].ClearAllCommands();
            Axis[AXIS_ALTITUDE].ClearAllCommands();

            _altAzFindHomeScript = new TalviRen.Scripting.YieldScript[MAX_ALTAZ_AXES];
            _focuserHomeScript = new TalviRen.Hardware.Seldelio.AcrFocuserFindHomeScript[MAX_AXES];

            // Southern latitudes use nowrap 0 and an azimuth wrap minimum of -180; all others
            // (including 0) use nowrap 180 and a minimum of 0.
            if (App.Settings.Latitude.Degs < 0)
            {
                _nowrapAzimuth = 0;
                App.MountManager.AzmWrapMinLimit = TalviRen.Maths.Angle.FromDegs(-180);
            }
            else
            {
                _nowrapAzimuth = 180;
                App.MountManager.AzmWrapMinLimit = TalviRen.Maths.Angle.FromDegs(0);
            }

            try
            {
                TalviRen.ComWrappers.IComAcrServer_Channel acrServerAdapter = new TalviRen.Hardware.Seldelio.ComAcrServerAdapter();

                _acr = new TalviRen.AcrController(acrServerAdapter);

                _log.Info(string.Format("Connecting to ACR controller at {0}", _controllerSettings.IPAddress.Value));
                // Connect is given the IPAddress setting object itself; the log line above prints
                // its Value.
                _acr.Connect(_controllerSettings.IPAddress);

                LogAcrUptime();

                // CAN and EPL checks and the drive error clearing all happen before the per-node
                // queries below, and any failure here throws into the catch.
                CheckCanNetworkForMountType();

                StartEplNetwork();

                WaitForEplNetwork();

                ClearBenignErrors();

                ClearRotatorErrors();

                EnableJogMoveInterrupt();

                // Get the reference current to correct for the current out-of-the-box
                for (int i = 0; i < MAX_AXES; ++i)
                {
                    _log.Info(string.Format("Reading reference current for EPL node {0}", i));

                    // Nodes whose status is not 1 or that are not the expected drive type get a
                    // reference current of 0; UpdateStatus passes this value to
                    // GetCurrentMilliampsRms every pass.
                    int nodeStatus = _acr.GetEplNodeStatus(i);
                    if (nodeStatus != 1) // 1 means "connected"
                    {
                        _log.Info(" (skipping - node not connected)");
                        _referenceCurrentMilliamp[i] = 0;
                        continue;
                    }

                    if (!_acr.IsCompax3EplDrive(i))
                    {
                        _log.Info(" (skipping - not a Compax3 drive)");
                        _referenceCurrentMilliamp[i] = 0;
                        continue;
                    }

                    // The status and type checks above take the zero-based axis index, while drive
                    // parameter reads take node numbers starting at 1, so axis 0 is node 1.
                    int nodeNum = i + 1;
                    int referenceCurrentMilliamps = (int)_acr.GetCompax3Value(nodeNum, TalviRen.Hardware.Seldelio.Compax3Parameter.ReferenceCurrentMilliamps);

                    _log.Info(string.Format("Reference current = {0} mA", referenceCurrentMilliamps));
                    _referenceCurrentMilliamp[i] = referenceCurrentMilliamps;
                }

                // The axis 0 position scale factor identifies the mount. About 44444 means a
                // CDK700 at 16,000,000 counts per revolution; about 745650–745660 means a WELVARIA
                // at 2^28 counts. Anything else refuses to connect.
                double ppu = _acr.GetParam(TalviRen.Hardware.Seldelio.AcrParameter.PositionScaleFactor(0));

                if (ppu > 44444 && ppu < 44445)
                {
                    // A scale factor that matches the other mount family throws, so a wrong driver
                    // choice fails the connection instead of moving with the wrong counts per
                    // revolution.
                    if (!IsAnyCDK700)
                    {
                        throw new Exception(string.Format("Mount is configured as a {0}, but seems to be a CDK700. Is the correct mount driver selected?", _mountType));
                    }

                    Axis[AXIS_AZIMUTH].MotorCountsPerRev = 16000000.0;
                    Axis[AXIS_ALTITUDE].MotorCountsPerRev = 16000000.0; 
                }
                else if (ppu > 745650 && ppu < 745660)
                {
                    if (!IsWELVARIA)
                    {
                        throw new Exception(string.Format("Mount is configured as a {0}, but seems to be a WELVARIA. Is the correct mount driver selected?", _mountType));
                    }

                    Axis[AXIS_AZIMUTH].MotorCountsPerRev = 268435456.0;
                    Axis[AXIS_ALTITUDE].MotorCountsPerRev = 268435456.0;
                }
                else
                {
                    throw new Exception(string.Format("Unrecognized mount with PPU = {0}", ppu));
                }

                // Stop commands go to all six axes before any wait, so every axis decelerates at
                // once; the following loop then polls each JogActive bit every 100 ms until it
                // clears.
                for (int i = 0; i < MAX_AXES; ++i)
                {
                    _log.Info(string.Format("Stopping axis {0}", i));
                    _acr.JogOff(i);
                }

                for (int i = 0; i < MAX_AXES; ++i)
                {
                    _log.Info(string.Format("Waiting for axis {0} to stop", i));

                    while (_acr.GetBit(TalviRen.Hardware.Seldelio.AcrBit.JogActive(i)))
                    {
                        Thread.Sleep(100);
                    }
                }

                // WELVARIA positions are known after unwinding the absolute encoders; CDK700 axes
                // read back the initialized flag that a completed homing run stored in the
                // controller.
                if (IsWELVARIA)
                {
                    UnwindAbsoluteEncoders();
                }

                if (IsAnyCDK700)
                {
                    Axis[0].IsPositionInitialized = _acr.HasEncoderBeenInitialized(0);
                    Axis[1].IsPositionInitialized = _acr.HasEncoderBeenInitialized(1);
                }

                // Jog acceleration and deceleration for the two alt-az axes come from
                // MaxAccPerSecSqr, so mount settings must already be applied; jerk uses
                // _jerkDegsPerSec3 (500 by default).
                for (int i = 0; i < 2; ++i)
                {
                    double accelDegsPerSec = Axis[i].MaxAccPerSecSqr.Degs;

                    _log.Info($"Axis {i}: Setting initial accel to {accelDegsPerSec}");
                    _acr.SetJogAcceleration(i, accelDegsPerSec);

                    _acr.SetJogDeceleration(i, accelDegsPerSec);

                    _log.Info($"Axis {i}: Setting initial jerk to {_jerkDegsPerSec3}");
                    _acr.SetJogJerk(i, _jerkDegsPerSec3);
                }

                // Syncing every axis aligns jog coordinates with the current position before any
                // motion command is sent.
                for (int i = 0; i < MAX_AXES; ++i)
                {
                    _log.Info($"Syncing jog coordinates for axis {i}");                                            
                    _acr.SyncJogCoordinatesForStoppedAxis(i);
                }

                // Starting value for the tracking correction time; CommLoop raises it when passes
                // run slowly.
                PathTimeConstant = 0.5;

                // Controller program 1 is started only when a port selector was set up.
                if (_hasPortSelector)
                {
                    _acr.RunProgram(1);

                    _portSelectorStatus.IsConnected = true;
                    _portSelectorStatus.Publish();
                }

                if (_hasFans)
                {
                    _fanControllerStatus.IsConnected = true;
                    _fanControllerStatus.Publish();
                }

                if (_hasHeaters)
                {
                    _heaterControllerStatus.IsConnected = true;
                    _heaterControllerStatus.Publish();
                }

                // Auto-enable motors as requested
                if (_mountSettings != null && _mountSettings.AutoEnableMotorsOnConnect)
                {
                    // Each auto-enable has its own try, so a failing motor only raises a warning
                    // and the remaining steps of Connect still run.
                    _log.Info($"Auto-enabling mount motors");
                    try
                    {
                        Axis[0].Enable();
                        Axis[1].Enable();
                    }
                    catch (Exception ex)
                    {
                        TalviRen.Notification.Warning("Error auto-enabling mount motors: " + ex.Message);                        
                    }
                }
                
                // A focuser or rotator without stored settings yields null, which ?? turns into
                // false, so its motor is not auto-enabled.
                if (_focuserSettings[AXIS_FOCUSER1]?.AutoEnableMotorsOnConnect.Value ?? false)
                {
                    _log.Info($"Auto-enabling focuser1 motor");
                    try
                    {
                        Axis[AXIS_FOCUSER1].Enable();
                    }
                    catch (Exception ex)
                    {
                        TalviRen.Notification.Warning("Error auto-enabling focuser1 motor: " + ex.Message);                        
                    }
                }

                if (_focuserSettings[AXIS_FOCUSER2]?.AutoEnableMotorsOnConnect.Value ?? false)
                {
                    _log.Info($"Auto-enabling focuser2 motor");
                    try
                    {
                        Axis[AXIS_FOCUSER2].Enable();
                    }
                    catch (Exception ex)
                    {
                        TalviRen.Notification.Warning("Error auto-enabling focuser2 motor: " + ex.Message);                        
                    }
                }
                
                if (_rotatorSettings[AXIS_ROTATOR1]?.AutoEnableMotorsOnConnect.Value ?? false)
                {
                    _log.Info($"Auto-enabling rotator1 motor");
                    try
                    {
                        Axis[AXIS_ROTATOR1].Enable();
                    }
                    catch (Exception ex)
                    {
                        TalviRen.Notification.Warning("Error auto-enabling rotator1 motor: " + ex.Message);                        
                    }
                }
                
                if (_rotatorSettings[AXIS_ROTATOR2]?.AutoEnableMotorsOnConnect.Value ?? false)
                {
                    _log.Info($"Auto-enabling rotator2 motor");
                    try
                    {
                        Axis[AXIS_ROTATOR2].Enable();
                    }
                    catch (Exception ex)
                    {
                        TalviRen.Notification.Warning("Error auto-enabling rotator2 motor: " + ex.Message);                        
                    }
                }

                // Started last, so the loop only runs once every earlier step has succeeded.
                StartCommLoop();
            }
            catch (Exception ex)
            {
                // Disconnect runs first so _acr is null before the exception is reported.
                Disconnect();
                OnExceptionOccurred(ex);
            }
        }

        /// <summary>
        /// Sets the JogMoveInterrupt bit on all six axes during Connect, before any jog is sent.
        /// </summary>
        void EnableJogMoveInterrupt()
        {
            for (int i = 0; i < MAX_AXES; ++i)
            {
                _acr.SetBit(TalviRen.Hardware.Seldelio.AcrBit.JogMoveInterrupt(i), true);
            }
        }

        /// <summary>
        /// Checks only axes 0 to 3. A reset is followed by a busy poll for up to 500 ms; if the
        /// reset has not completed by then the method moves on without reporting it.
        /// </summary>
        void ClearBenignErrors()
        {
            for (int i = 0; i < 4; ++i)
            {
                if (_acr.HasBenignError(i))
                {
                    _log.Info($"Clearning benign error code on axis {i}");

                    _acr.ResetDrive(i);

                    var sw = Stopwatch.StartNew();
                    while (sw.ElapsedMilliseconds < 500)
                    {
                        if (_acr.IsResetComplete(i))
                        {
                            _log.Info($"Error cleared after {sw.ElapsedMilliseconds} milliseconds");
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The loop value 2 or 3 goes to the drive calls; axisNum = i - 1 only numbers the message,
        /// so index 2 is reported as Rotator1 and 3 as Rotator2. Resets wait up to 500 ms like
        /// ClearBenignErrors.
        /// </summary>
        void ClearRotatorErrors()
        {
            for (int i = 2; i < 4; ++i)
            {
                int axisNum = i - 1;
                int errorCode = _acr.GetCompax3ErrorCode(i);
                string description = TalviRen.Hardware.Seldelio.Compax3ErrorCodes.GetDescription(errorCode);

                if (errorCode != 0)
                {
                    TalviRen.Notification.Warning(string.Format(
                        "Rotator{0} was reporting error code {1} ({2}). This error will be cleared automatically.",
                        axisNum, errorCode, description));

                    _acr.ResetDrive(i);

                    var sw = Stopwatch.StartNew();
                    while (sw.ElapsedMilliseconds < 500)
                    {
                        if (_acr.IsResetComplete(i))
                        {
                            _log.Info($"Error cleared after {sw.ElapsedMilliseconds} milliseconds");
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks CommLoop to stop and waits up to 20 × 100 ms for _terminated, then publishes every
        /// status as disconnected and closes the link. When called from CommLoop's catch,
        /// _terminated is already true, so the wait ends at once instead of the loop thread waiting
        /// on itself.
        /// </summary>
        public override void Disconnect()
        {
            if (_acr != null)
            {
                _terminateRequested = true;
                for (int i = 0; i < 20; ++i)
                {
                    if (_terminated)
                    {
                        break;
                    }

                    Thread.Sleep(100);
                }

                _portSelectorStatus.IsConnected = false;
                _portSelectorStatus.Publish();

                _fanControllerStatus.IsConnected = false;
                _fanControllerStatus.Publish();
                
                _heaterControllerStatus.IsConnected = false;
                _heaterControllerStatus.Publish();

                _tempControllerStatus.IsConnected = false;
                _tempControllerStatus.Publish();

                _acr.Disconnect();
            }

            _acr = null;
        }

        /// <summary>
        /// Queued delegates run on the loop thread, in order, at the start of the next pass and
        /// before status is read.
        /// </summary>
        public void EnqueueCommand(System.Action<TalviRen.AcrController> command)
        {
            lock (_commandQueueLock)
            {
                _commandQueue.Enqueue(command);
            }
        }

        /// <summary>
        /// Returns the text accumulated since the previous call and empties the buffer under the
        /// same lock CommLoop appends under, so no text is returned twice.
        /// </summary>
        public string GetReceivedText()
        {
            lock (_receivedTextLock)
            {
                string text = _receivedText.ToString();
                _receivedText.Clear();
                return text;
            }
        }

        #region PortSelectorService.IPortSelectorService

        /// <summary>
        /// Returns the published snapshot rather than the status object the loop is still writing.
        /// </summary>
        public PortSelectorService.PortSelectorStatus PortSelector_GetStatus()
        {
            return _portSelectorStatus.Published;
        }

        /// <summary>
        /// Runs on the loop thread: the motor fault is cleared first, then port 1 sets the
        /// clockwise request bit and port 2 the counter-clockwise one; any other number only clears
        /// the fault.
        /// </summary>
        public void PortSelector_GotoPort(int portNumber)
        {
            this.EnqueueCommand(acr => {
                TalviRen.Hardware.Seldelio.M3Util.ClearM3MotorFault(acr);
                if (portNumber == 1)
                {
                    _acr.SetBit(TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3MonitorRequestCw, true);
                }
                else if (portNumber == 2)
                {
                    _acr.SetBit(TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3MonitorRequestCcw, true);
                }
            });
        }

        /// <summary>
        /// Queued like GotoPort, so a stop is sent in order after any move already queued.
        /// </summary>
        public void PortSelector_Stop()
        {
            this.EnqueueCommand(acr => {
                acr.SetBit(TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3MonitorRequestStop, true);
            });
        }

        #endregion

        #region FanService.IFanService

        public FanService.FanControllerStatus Fans_GetStatus()
        {
            return _fanControllerStatus.Published;
        }

        /// <summary>
        /// The role is looked up on the caller's thread, so an unmapped role throws immediately
        /// with the list of supported roles; only the bit write itself is queued.
        /// </summary>
        public void Fans_SetFan(FanService.FanRole role, bool isOn)
        {
            int acrBit;
            if (_fanRoleToAcrBit.TryGetValue(role, out acrBit))
            {
                EnqueueCommand(acr => acr.SetBit(acrBit, isOn));
            }
            else
            {
                string supportedRolesStr = TalviRen.StringUtil.ArrayToString(_fanRoleToAcrBit.Keys.ToArray());
                throw new InvalidOperationException(string.Format(
                    "Fan role not supported: '{0}'. Supported fan types are: {1}",
                    role, supportedRolesStr));
            }
        }

        #endregion

        /// <summary>
        /// The clock is read as an int and reinterpreted as uint so values past int.MaxValue stay
        /// positive; days are milliseconds / 86,400,000, e.g. a read of -1 becomes 4,294,967,295
        /// ms, about 49.710 days.
        /// </summary>
        void LogAcrUptime()
        {
            int systemClock = _acr.GetParamInt(TalviRen.Hardware.Seldelio.AcrParameter.GlobalSystemClock);
            uint uintSystemClock = unchecked((uint)systemClock);
            double days = uintSystemClock / (24 * 60 * 60 * 1000.0);

            _log.Info(string.Format("ACR controller uptime: {0} msec ({1:0.000} days)", uintSystemClock, days));
        }

        /// <summary>
        /// Axes 0 and 1 always count as configured; rotator and focuser axes only after their Setup
        /// method has run.
        /// </summary>
        bool IsAxisConfigured(int axisNum)
        {
            if (axisNum == AXIS_ROTATOR1 && !_isRotator1Configured)
            {
                return false;
            }
            else if (axisNum == AXIS_ROTATOR2 && !_isRotator2Configured)
            {
                return false;
            }
            else if (axisNum == AXIS_FOCUSER1 && !_isFocuser1Configured)
            {
                return false;
            }
            else if (axisNum == AXIS_FOCUSER2 && !_isFocuser2Configured)
            {
                return false;
            }

            return true;
        }

        void UpdateStatus()
        {
            _log.Debug("Check EPL network");

            // Always check whether the EPL network is running
            // *IMPORTANTLY* if it's not running, get out of the loop to avoid piling
            // commands up into the buffer
            if (!_acr.IsEplNetworkRunning)
            {
                throw new Exception("EPL network is not running");
            }

            // Axes that are not configured are skipped entirely, so their status fields keep
            // whatever values they had.
            for (int i = 0; i < MAX_AXES; ++i)
            {
                if (!IsAxisConfigured(i))
                {
                    continue;
                }

                _log.Debug($"Check energized and errors, axis {i}");

                var axis = Axis[i];

                // The old IsEnergized value is passed to the logger before being overwritten, so
                // the log sees the transition.
                bool driveEnabled = _acr.IsDriveEnabled(i);

                LogIfEnergizedStateChanged(i, axis.IsEnergized, driveEnabled);

                axis.IsEnergized = driveEnabled;

                // Monitoring is armed by HandleCommands when a CDK700 axis is enabled. Bit 0x04 of
                // status word 1 ends it and clears IsEnergizing; the "initializing" notice appears
                // only if the first check is not yet commutated and "fully enabled" only after at
                // least one earlier check, so an axis commutated at the first check gets neither.
                if (_monitorCommutationForAxis[i])
                {
                    try
                    {
                        int nodeNum = i + 1;
                        int statusWord1 = _acr.GetStatusWord1(nodeNum);
                        bool isCommutated = (statusWord1 & 0x04) > 0;
                        if (isCommutated)
                        {
                            _monitorCommutationForAxis[i] = false;

                            axis.IsEnergizing = false;

                            if (_numCommutationChecks[i] > 0)
                            {
                                TalviRen.Notification.Info(string.Format("Axis{0} fully enabled", i));
                            }
                        }
                        else
                        {
                            if (_numCommutationChecks[i] == 0)
                            {
                                TalviRen.Notification.Info(string.Format("Axis{0} initializing; please wait...", i));
                            }
                        }

                        _numCommutationChecks[i]++;
                    }
                    catch (Exception ex)
                    {
                        // A failed read stops monitoring for this axis so the warning is not
                        // repeated every pass; IsEnergizing is not cleared here.
                        _monitorCommutationForAxis[i] = false;

                        TalviRen.Notification.Warning(string.Format(
                            "Axis{0}: Error checking commutation status: {1}", i, ex.Message));
                    }
                }

                // An energized axis always clears its error; a de-energized one clears
                // IsEnergizing and asks the drive for its error list.
                if (axis.IsEnergized)
                {
                    axis.HasError = false;
                }
                else
                {
                    axis.IsEnergizing = false;

                    bool onlyBenignErrorsPresent = true;
                    bool haveErrors;
                    string[] errorDescriptions;
                    _acr.GetCompax3DriveErrors(i, onlyBenignErrorsPresent, out haveErrors, out errorDescriptions);

                    if (haveErrors)
                    {
                        // These descriptions can be on multiple lines, but for the web interface
                        // we need a single line
                        string errorDescriptionsStr = string.Join(", ", errorDescriptions);
                        
                        // The description is written only when the error is new or its text
                        // changed.
                        if (!axis.HasError || axis.ErrorDescription != errorDescriptionsStr)
                        {
                            axis.ErrorDescription = errorDescriptionsStr;
                            axis.HasError = true;
                        }
                    }
                    else
                    {
                        axis.HasError = false;
                    }
                }


                // Position in degrees is raw counts × 360 / counts per revolution: 4,000,000
                // counts on a CDK700 (16,000,000 per rev) is 90 degrees, and 134217728 on a
                // WELVARIA (2^28) is 180.
                axis.MotorCountsRaw = _acr.GetActualPositionTicks(i);
                axis.MotorServoFollowingErrorCounts_TargetMinusActual = _acr.GetFollowingError(i);

                DateTime nowUtc = DateTime.UtcNow;

                TalviRen.Maths.Angle posPrev = axis.MotorPosition;
                DateTime posTimePrevUtc = axis.PositionTimestampUtc;

                axis.MotorPosition = TalviRen.Maths.Angle.FromDegs(axis.MotorCountsRaw * 360.0 / axis.MotorCountsPerRev);
                axis.PositionTimestampUtc = nowUtc;

                // Exponential smoothing with weight 0.1 on the newest sample: a previous estimate
                // of 1.0 deg/s and an instantaneous 2.0 deg/s give 0.9 × 1.0 + 0.1 × 2.0 = 1.1
                // deg/s. deltaT spans from the previous pass's timestamp.
                double deltaT = (axis.PositionTimestampUtc - posTimePrevUtc).TotalSeconds;
                double tau = 0.1;
                TalviRen.Maths.Angle vInst = (axis.MotorPosition - posPrev) / deltaT;
                axis.EstimatedMotorVelocityPerSec = ((1 - tau) * axis.EstimatedMotorVelocityPerSec) + (tau * vInst);

                axis.SetpointGeneratorVelocityPerSec = TalviRen.Maths.Angle.FromDegs(_acr.GetInstantaneousJogVelocity(i));

                // DistToTarget is actual minus target, so a positive value means the axis is
                // ahead; the non-fast tracking path turns 0.01 deg ahead with a 0.5 s time
                // constant into a -0.02 deg/s correction.
                if (IsFollowingTarget && i < MAX_ALTAZ_AXES)
                {
                    axis.DistToTarget = axis.MotorPosition - CurrentTarget.AxisPosAtTime(i, nowUtc);
                    
                    axis.TargetPositionNow = CurrentTarget.AxisPosAtTime(i, DateTime.UtcNow);
                    axis.TargetVelocityNow = CurrentTarget.AxisRatePerSec[i];
                }
                else
                {
                    axis.DistToTarget = TalviRen.Maths.Angle.Zero;
                    axis.TargetPositionNow = TalviRen.Maths.Angle.Zero;
                    axis.TargetVelocityNow = TalviRen.Maths.Angle.Zero;
                }

                // The drive reports milliamps relative to the reference current read at Connect (0
                // for skipped nodes); dividing by 1000 gives amps.
                axis.CurrentAmps = _acr.GetCurrentMilliampsRms(i, _referenceCurrentMilliamp[i]) / 1000.0;
            }

            // Accessory I/O is polled after all axes, each only when its Setup method has run.
            if (_hasPortSelector)
            {
                _log.Debug("Get M3 status");
                UpdateM3Status();
            }

            if (_hasTemperatures)
            {
                _log.Debug("Get temperatures");
                UpdateTemperatureStatus();
            }

            if (_hasFans || _hasHeaters)
            {
                _log.Debug("Get fans/heaters");
                UpdateFanHeaterStatus();
            }
        }

        /// <summary>
        /// Logs only transitions. On a transition to disabled it reads nine flag words and writes
        /// each as a 32-bit binary string grouped in fours, to show why the drive dropped out.
        /// </summary>
        void LogIfEnergizedStateChanged(int axisNum, bool wasEnergized, bool isEnergized)
        {
            if (wasEnergized == isEnergized)
            {
                return;
            }

            string wasEnergizedStr = wasEnergized ? "Enabled" : "Disabled";
            string isEnergizedStr = isEnergized ? "Enabled" : "Disabled";
            _log.Info($"Axis {axisNum} went from {wasEnergizedStr} to {isEnergizedStr}");

            if (!isEnergized)
            {
                int axisFlags1 = _acr.GetParamInt(TalviRen.Hardware.Seldelio.AcrParameter.PrimaryAxisFlags(axisNum));
                int axisFlags2 = _acr.GetParamInt(TalviRen.Hardware.Seldelio.AcrParameter.SecondaryAxisFlags(axisNum));
                int axisFlags3 = _acr.GetParamInt(TalviRen.Hardware.Seldelio.AcrParameter.TertiaryAxisFlags(axisNum));
                int axisFlags4 = _acr.GetParamInt(TalviRen.Hardware.Seldelio.AcrParameter.QuaternaryAxisFlags(axisNum));
                int axisFlags5 = _acr.GetParamInt(TalviRen.Hardware.Seldelio.AcrParameter.QuinaryAxisFlags(axisNum));
                int axisFlags6 = _acr.GetParamInt(TalviRen.Hardware.Seldelio.AcrParameter.SenaryAxisFlags(axisNum));

                int driveErrorFlags = _acr.GetParamInt(TalviRen.Hardware.Seldelio.AcrParameter.AriesDriveErrorFlags(axisNum));
                int driveStatus1Flags = _acr.GetParamInt(TalviRen.Hardware.Seldelio.AcrParameter.AriesDriveStatus1Flags(axisNum));
                int driveStatus2Flags = _acr.GetParamInt(TalviRen.Hardware.Seldelio.AcrParameter.AriesDriveStatus2Flags(axisNum));

                
                _log.Info($"  axisFlags1: {TalviRen.StringUtil.ToBinaryString(axisFlags1, 32, 4)}");
                _log.Info($"    (leftmost bit = Jog Lockout, rightmost bit = Not In Position)");
                
                _log.Info($"  axisFlags2: {TalviRen.StringUtil.ToBinaryString(axisFlags2, 32, 4)}");
                
                _log.Info($"  axisFlags3: {TalviRen.StringUtil.ToBinaryString(axisFlags3, 32, 4)}");
                
                _log.Info($"  axisFlags4: {TalviRen.StringUtil.ToBinaryString(axisFlags4, 32, 4)}");
                _log.Info($"    (leftmost bit = Latched Excess Position Error, rightmost bit = Ethernet Alarm On Drive Fault)");
                
                _log.Info($"  axisFlags5: {TalviRen.StringUtil.ToBinaryString(axisFlags5, 32, 4)}");
                
                _log.Info($"  axisFlags6: {TalviRen.StringUtil.ToBinaryString(axisFlags6, 32, 4)}");

                _log.Info($"  driveErrorFlags: {TalviRen.StringUtil.ToBinaryString(driveErrorFlags, 32, 4)}");
                _log.Info($"  driveStatus1Flags: {TalviRen.StringUtil.ToBinaryString(driveStatus1Flags, 32, 4)}");
                _log.Info($"  driveStatus2Flags: {TalviRen.StringUtil.ToBinaryString(driveStatus2Flags, 32, 4)}");
            }
        }

        /// <summary>
        /// Reads all six selector bits in one batched request. The clockwise limit takes precedence
        /// over the counter-clockwise one, and -1 means neither limit is active.
        /// </summary>
        void UpdateM3Status()
        {
            Dictionary<int, bool> bits = _acr.GetBitsByIndex(new int[] {
                TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3CwLimitPort1,
                TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3CcwLimitPort2,
                TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3MonitorMotionAborted,
                TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3MonitorMotionComplete,
                TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3MonitorMotionTimedOut,
                TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3MotorStart,
                });

            if (bits[TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3CwLimitPort1])
            {
                _portSelectorStatus.CurrentPort = 1;
            }
            else if (bits[TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3CcwLimitPort2])
            {
                _portSelectorStatus.CurrentPort = 2;
            }
            else
            {
                _portSelectorStatus.CurrentPort = -1;
            }

            // Status text priority is aborted, complete, timed out, moving, then position; e.g.
            // with the complete bit and the clockwise limit both set the text is "Move complete.
            // At port 1".
            if (bits[TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3MonitorMotionAborted])
            {
                _portSelectorStatus.StatusString = "Move aborted";
            }
            else if (bits[TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3MonitorMotionComplete])
            {
                _portSelectorStatus.StatusString = "Move complete. At port " + _portSelectorStatus.CurrentPort;
            }
            else if (bits[TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3MonitorMotionTimedOut])
            {
                _portSelectorStatus.StatusString = "Move timed out";
            }
            else if (bits[TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.M3MotorStart])
            {
                _portSelectorStatus.StatusString = "Moving";
            }
            else if (_portSelectorStatus.CurrentPort == -1)
            {
                _portSelectorStatus.StatusString = "Between ports";
            }
            else
            {
                _portSelectorStatus.StatusString = "At port " + _portSelectorStatus.CurrentPort;
            }

            _portSelectorStatus.Publish();
        }

        /// <summary>
        /// Four parameters are read and each sensor entry is allocated by role on every pass, so
        /// the published list always holds exactly these four roles.
        /// </summary>
        void UpdateTemperatureStatus()
        {
            double ambientTempC = _acr.GetParam(TalviRen.Hardware.Seldelio.AcrParameter.AmbientTemperature);
            double m1TempC = _acr.GetParam(TalviRen.Hardware.Seldelio.AcrParameter.PrimaryMirrorTemperature);
            double m2TempC = _acr.GetParam(TalviRen.Hardware.Seldelio.AcrParameter.SecondaryMirrorTemperature);
            double m3TempC = _acr.GetParam(TalviRen.Hardware.Seldelio.AcrParameter.M3MirrorTemperature);

            var ambientTempStatus = _tempControllerStatus.Allocate(TemperatureService.TempSensorRole.Ambient);
            var m1TempStatus = _tempControllerStatus.Allocate(TemperatureService.TempSensorRole.M1Mirror);
            var m2TempStatus = _tempControllerStatus.Allocate(TemperatureService.TempSensorRole.M2Mirror);
            var m3TempStatus = _tempControllerStatus.Allocate(TemperatureService.TempSensorRole.M3Mirror);

            SetTemperatureStatus(ambientTempC, ambientTempStatus);
            SetTemperatureStatus(m1TempC, m1TempStatus);
            SetTemperatureStatus(m2TempC, m2TempStatus);
            SetTemperatureStatus(m3TempC, m3TempStatus);

            // Connected is set on each successful poll; Disconnect and TeardownTemperatures are
            // what clear it.
            _tempControllerStatus.IsConnected = true;
            _tempControllerStatus.Publish();
        }

        /// <summary>
        /// Fan and heater bits go in one array, fans first, so one GetBits call serves both; with 2
        /// fans and 3 heaters, fanStart is 2, bits[0..1] are fans and bits[2..4] heaters, and index
        /// 3 lands in heaterStatuses[1].
        /// </summary>
        void UpdateFanHeaterStatus()
        {
            var fanRoles = _fanRoleToAcrBit.Keys.ToArray();
            var heaterRoles = _heaterRoleToAcrBit.Keys.ToArray();

            var fanStatuses = new FanService.FanStatus[fanRoles.Length];
            var heaterStatuses = new HeaterService.HeaterStatus[heaterRoles.Length];
            int[] bits = new int[fanRoles.Length + heaterRoles.Length];
            int fanStart = fanRoles.Length;

            for (int i = 0; i < bits.Length; ++i)
            {
                if (i < fanStart)
                {
                    var role = fanRoles[i];
                    var status = _fanControllerStatus.Allocate(role);
                    fanStatuses[i] = status;
                    // The role came from this same dictionary's keys, so the lookup finds it and
                    // fills bits[i] directly.
                    _fanRoleToAcrBit.TryGetValue(role, out bits[i]);
                }
                else
                {
                    var role = heaterRoles[i - fanStart];
                    var status = _heaterControllerStatus.Allocate(role);
                    heaterStatuses[i - fanStart] = status;
                    _heaterRoleToAcrBit.TryGetValue(role, out bits[i]);
                }
            }           

            bool[] powerStates = _acr.GetBits(bits);

            for (int i = 0; i < powerStates.Length; ++i)
            {
                if (i < fanStart)
                {
                    fanStatuses[i].IsOn = powerStates[i];
                }
                else
                {
                    // Heaters are only switched on or off, so power is reported as 100 or 0.
                    heaterStatuses[i - fanStart].PowerPercent = powerStates[i] ? 100 : 0;
                }
            }

            _fanControllerStatus.Publish();
            _heaterControllerStatus.Publish();
        }

        /// <summary>
        /// Values outside -60 to +140 °C are stored as invalid with a reason; the endpoints
        /// themselves are valid, e.g. -60 is valid and -60.1 is "Too low".
        /// </summary>
        static internal void SetTemperatureStatus(double tempC, TemperatureService.TempSensorStatus tempStatus)
        {
            if (tempC < -60)
            {
                tempStatus.SetInvalidTemperatureC(tempC, "Too low");
            }
            else if (tempC > +140)
            {
                tempStatus.SetInvalidTemperatureC(tempC, "Too high");
            }
            else
            {
                tempStatus.SetValidTemperatureC(tempC);
            }
        }

        /// <summary>
        /// One pass runs queued commands, reads text, updates status, checks finished jogs and
        /// gotos, handles axis requests, then sends tracking rates or steps homing and jogs. Any
        /// exception ends the loop and disconnects; a requested stop jogs every axis off first.
        /// </summary>
        protected override void CommLoop()
        {
            try
            {
                var sw = Stopwatch.StartNew();

                // Both handshake flags are cleared as the loop starts; Disconnect sets
                // _terminateRequested and waits for _terminated.
                _terminateRequested = false;
                _terminated = false;
                while (!_terminateRequested)
                {
                    // Runs every pass but does work only while a configured focuser still has a
                    // zero scale.
                    ReadFocuserScaleFactorsOnce();

                    _log.Debug($"Begin processing command queue ({_commandQueue.Count} entires)");

                    // The queue is drained into a local list under the lock and run after
                    // releasing it, so callers are never blocked behind slow controller calls and
                    // a command may enqueue another without deadlocking.
                    var commands = new List<System.Action<TalviRen.AcrController>>();

                    lock (_commandQueueLock)
                    {
                        while (_commandQueue.Count > 0)
                        {
                            commands.Add(_commandQueue.Dequeue());
                        }
                    }

                    foreach (var command in commands)
                    {
                        command(_acr);
                    }

                    _log.Debug("Finished processing command queue");

                    // Once the buffer passes 50,000 characters the oldest 25,000 are dropped, e.g.
                    // 50,100 characters shrink to 25,100.
                    lock (_receivedTextLock)
                    {
                        string text = _acr.Read();
                        _receivedText.Append(text);

                        if (_receivedText.Length > 50000)
                        {
                            _receivedText.Remove(0, 25000);
                        }
                    }

                    _log.Debug("Begin updating status");
                    // Status comes before request handling and motion, so every decision below
                    // uses positions read this pass.
                    UpdateStatus();

                    CheckJogsAndGotos();

                    _log.Debug("Finished updating status. Begin processing requests.");
                    HandleCommands();

                    // Tracking rates are computed only while following a target inside its time
                    // window; otherwise the else branch drives homing, jogs or stops.
                    if (IsFollowingTarget && CurrentTarget.IsWithinTimeWindow)
                    {
                        double[] targetRateDegsPerSec = new double[MAX_ALTAZ_AXES];

                        for (int i = 0; i < MAX_ALTAZ_AXES; ++i)
                        {
                            var axis = Axis[i];

                            // In fast approach the target position is clamped into the software
                            // limits with its rate set to zero when clamped, and the calculator
                            // gets position plus following error, the setpoint generator velocity
                            // and the axis limits.
                            if (_useFastApproach)
                            {
                                double targetPosDegs = CurrentTarget.AxisPosAtTime(i, axis.PositionTimestampUtc).Degs;
                                double targetRatePerSecDegs = CurrentTarget.AxisRatePerSec[i].Degs;
                                if (axis.HasNegativeSoftwareLimit && targetPosDegs < axis.NegativeSoftwareLimit.Degs)
                                {
                                    targetPosDegs = axis.NegativeSoftwareLimit.Degs;
                                    targetRatePerSecDegs = 0;
                                }
                                if (axis.HasPositiveSoftwareLimit && targetPosDegs > axis.PositiveSoftwareLimit.Degs)
                                {
                                    targetPosDegs = axis.PositiveSoftwareLimit.Degs;
                                    targetRatePerSecDegs = 0;
                                }

                                double actualPosDegs = axis.MotorPosition.Degs + axis.MotorServoFollowingError_TargetMinusActual.Degs;
                                double inst_vel_deg_sec = axis.SetpointGeneratorVelocityPerSec.Degs;
                                double max_vel_deg_sec = axis.MaxVelPerSec.Degs;
                                double max_accel_deg_sec_sqr = axis.MaxAccPerSecSqr.Degs;

                                targetRateDegsPerSec[i] = TalviRen.MotionControl.VelocityControl.CalcTargetRate(
                                    targetPosDegs, targetRatePerSecDegs,
                                    actualPosDegs, inst_vel_deg_sec, max_vel_deg_sec, max_accel_deg_sec_sqr,
                                    PathTimeConstant);
                            }
                            else
                            {
                                // Otherwise the target rate gets a correction proportional to the
                                // distance: the offset is removed at a rate of distance /
                                // PathTimeConstant.
                                double extraVelDegsPerSec = -axis.DistToTarget.Degs / PathTimeConstant;
                                targetRateDegsPerSec[i] = CurrentTarget.AxisRatePerSec[i].Degs + extraVelDegsPerSec;
                            }                                 
                        }

                        // Clamp to max vel
                        targetRateDegsPerSec[0] = TalviRen.Maths.MathUtil.Clamp(targetRateDegsPerSec[0], -Axis[0].MaxVelPerSec.Degs, Axis[0].MaxVelPerSec.Degs);
                        targetRateDegsPerSec[1] = TalviRen.Maths.MathUtil.Clamp(targetRateDegsPerSec[1], -Axis[1].MaxVelPerSec.Degs, Axis[1].MaxVelPerSec.Degs);

                        // Don't move into a limit.
                        if (targetRateDegsPerSec[0] > 0 && Axis[0].PositiveSoftwareLimitExceeded) { targetRateDegsPerSec[0] = 0; }
                        // Motion into an exceeded limit is blocked, but a rate that moves back out
                        // of the limit still passes.
                        if (targetRateDegsPerSec[0] < 0 && Axis[0].NegativeSoftwareLimitExceeded) { targetRateDegsPerSec[0] = 0; }
                        if (targetRateDegsPerSec[1] > 0 && Axis[1].PositiveSoftwareLimitExceeded) { targetRateDegsPerSec[1] = 0; }
                        if (targetRateDegsPerSec[1] < 0 && Axis[1].NegativeSoftwareLimitExceeded) { targetRateDegsPerSec[1] = 0; }

                        // Records the rates after clamping and limit blocking, i.e. what is
                        // actually sent below.
                        Axis[0].VelocityPerSecSentToDrive = TalviRen.Maths.Angle.FromDegs(targetRateDegsPerSec[0]);
                        Axis[1].VelocityPerSecSentToDrive = TalviRen.Maths.Angle.FromDegs(targetRateDegsPerSec[1]);

                        if (UseBinaryCommands)
                        {
                            for (int i = 0; i < 2; ++i)
                            {
                                // After an absolute or incremental jog, a JOG OFF is sent once
                                // before the first rate command, and the flag is cleared.
                                if (_isInJogAbsMode[i])
                                {
                                    _acr.WriteLine(string.Format(CultureInfo.InvariantCulture, "JOG OFF AXIS{0}", i));
                                    _isInJogAbsMode[i] = false; // We already sent the JogOff, no need to do it again
                                }

                                if (AlwaysSendAccelerations)
                                {
                                    _acr.Jog(i,
                                        targetRateDegsPerSec[i],
                                        Axis[i].MaxAccPerSecSqr.Degs,
                                        Axis[i].MaxAccPerSecSqr.Degs,
                                        _jerkDegsPerSec3);
                                }
                                else
                                {
                                    _acr.SetJogVelocityAbs(i, System.Math.Abs(targetRateDegsPerSec[i]));
                                    _acr.SetJogDir(i, System.Math.Sign(targetRateDegsPerSec[i]));
                                }
                            }
                        }
                        else
                        {
                            // The text path splits each rate into sign and magnitude; e.g. -0.5
                            // deg/s becomes JOG VEL 0.5 and JOG REV, while a zero rate sends speed
                            // 0 with FWD.
                            int az_sign = System.Math.Sign(targetRateDegsPerSec[0]);
                            int alt_sign = System.Math.Sign(targetRateDegsPerSec[1]);
                            double az_speed_deg_s = System.Math.Abs(targetRateDegsPerSec[0]);
                            double alt_speed_deg_s = System.Math.Abs(targetRateDegsPerSec[1]);
                            double az_accel_deg_s_2 = Axis[0].MaxAccPerSecSqr.Degs;
                            double alt_accel_deg_s_2 = Axis[1].MaxAccPerSecSqr.Degs;
                            // With UseJogInc the move is ±30 degrees, or 0 when the rate is
                            // exactly zero.
                            double az_inc_deg = az_sign * 30;
                            double alt_inc_deg = alt_sign * 30;

                            string cmd = "";

                            if (AlwaysSendAccelerations)
                            {
                                cmd += string.Format(CultureInfo.InvariantCulture, "JOG ACC AXIS0 {0} AXIS1 {1} : ", az_accel_deg_s_2, alt_accel_deg_s_2);
                                cmd += string.Format(CultureInfo.InvariantCulture, "JOG DEC AXIS0 {0} AXIS1 {1} : ", az_accel_deg_s_2, alt_accel_deg_s_2);
                            }

                            cmd += string.Format(CultureInfo.InvariantCulture, "JOG VEL AXIS0 {0} AXIS1 {1} : ", az_speed_deg_s, alt_speed_deg_s);

                            if (UseJogInc)
                            {
                                _isInJogAbsMode[0] = true;
                                _isInJogAbsMode[1] = true;
                                cmd += string.Format(CultureInfo.InvariantCulture, "JOG INC AXIS0 ({0}) AXIS1 ({1}) : ", az_inc_deg, alt_inc_deg);
                            }
                            else
                            {
                                // The initial "OFF" is always replaced: negative rates give REV,
                                // all others FWD.
                                string az_dir_str = "OFF";
                                if (az_sign < 0)
                                {
                                    az_dir_str = "REV";
                                }
                                else
                                {
                                    az_dir_str = "FWD";
                                }

                                string alt_dir_str = "OFF";
                                if (alt_sign < 0)
                                {
                                    alt_dir_str = "REV";
                                }
                                else
                                {
                                    alt_dir_str = "FWD";
                                }

                                cmd += "JOG " + az_dir_str + " AXIS0 : JOG " + alt_dir_str + " AXIS1 : ";
                            }

                            _acr.WriteLine(cmd);
                        }                        
                    }
                    else
                    {
                        // Per alt-az axis the priority is a running homing script, then a jog on
                        // an energized axis, then JogOff; the stop is resent every idle pass and
                        // the recorded drive velocity is zeroed.
                        for (int i = 0; i < MAX_ALTAZ_AXES; ++i)
                        {
                            if (i < _altAzFindHomeScript.Length && _altAzFindHomeScript[i] != null)
                            {
                                // Step advances the script by one yield; false means it finished
                                // or broke off, so the slot is emptied.
                                bool isRunning = _altAzFindHomeScript[i].Step();
                                if (!isRunning)
                                {
                                    _altAzFindHomeScript[i] = null;
                                }
                            }
                            else if (Axis[i].Jogging && Axis[i].IsEnergized)
                            {
                                double jogRateMotorCountsPerSec = Axis[i].AngleToMotorCounts(Axis[i].JogRatePerSec);

                                HandleAxisJog(i);
                            }
                            else
                            {
                                _acr.JogOff(i);
                                Axis[i].VelocityPerSecSentToDrive = TalviRen.Maths.Angle.Zero;
                            }
                        }

                        // Only indices 4 and 5 are stepped here. A throwing focuser script is
                        // logged, reported and dropped so the loop keeps running.
                        for (int i = AXIS_FOCUSER1; i <= AXIS_FOCUSER2; ++i)
                        {
                            if (_focuserHomeScript[i] != null)
                            {
                                try
                                {
                                    bool isRunning = _focuserHomeScript[i].Step();
                                    if (!isRunning)
                                    {
                                        _focuserHomeScript[i] = null;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _log.Error("Homing error: " + ex.Message);
                                    TalviRen.Notification.Error("Homing error", ex.Message, ex);
                                    _focuserHomeScript[i] = null;
                                }
                            }
                        }
                    }

                    _log.Debug($"End tracking loop. CommLoop took {CommLoopTimeMsec} msec");

                    // Loop time runs from the stopwatch restart at the end of the previous pass;
                    // the debug line above still prints the previous pass's value.
                    CommLoopTimeMsec = sw.Elapsed.TotalMilliseconds;
                    CommLoopMsecStats.Add(CommLoopTimeMsec);

                    // After more than 10 samples, if twice the mean pass time exceeds the path
                    // time constant it is raised to 2.1 × mean: a 300 ms mean gives 0.6 s > 0.5 s,
                    // so the constant becomes 0.63 s. This code only ever raises it.
                    if (CommLoopMsecStats.NumSamples > 10 && (CommLoopMsecStats.Mean * 2.0 / 1000.0) > PathTimeConstant)
                    {
                        double newPathTimeConstant = CommLoopMsecStats.Mean * 2.1 / 1000.0;
                        TalviRen.Notification.Warning(string.Format(
                            "AcrController: slow communication loop time ({0:0.0} msec). Increasing path time constant from {1:0.00} to {2:0.00}",
                            CommLoopMsecStats.Mean, PathTimeConstant, newPathTimeConstant));

                        PathTimeConstant = newPathTimeConstant;
                    }

                    CommLoopTimeMeanMsec = CommLoopMsecStats.Mean;
                    CommLoopTimeStdDevMsec = CommLoopMsecStats.StdDevP;
                    CommLoopTimeNumSamples = CommLoopMsecStats.NumSamples;

                    sw = Stopwatch.StartNew();
                }

                // Reached only when a stop was requested; all six axes are jogged off before the
                // thread ends.
                for (int i = 0; i < MAX_AXES; ++i)
                {
                    _acr.JogOff(i);
                }
            }
            catch (Exception ex)
            {
                // Set before Disconnect so Disconnect's wait for the loop ends immediately.
                _terminated = true;

                Disconnect();
                OnExceptionOccurred(ex);
            }

            _terminated = true;
        }

        /// <summary>
        /// Counts per revolution become 360 × the encoder scaling factor, so UpdateStatus' counts ×
        /// 360 / MotorCountsPerRev reduces to counts / factor; e.g. factor 10 gives 3600 and 1000
        /// counts read as 100.
        /// </summary>
        private void ReadFocuserScaleFactorsOnce()
        {
            // It's safe to use the focuser settings in this thread since this will execute during
            // the timespan when the settings have been set up and are not being torn down.

            if (_isFocuser1Configured && Axis[AXIS_FOCUSER1].MotorCountsPerRev == 0)
            {
                Axis[AXIS_FOCUSER1].MotorCountsPerRev = 360f * _acr.GetEncoderScalingFactor(AXIS_FOCUSER1);
            }
            if (_isFocuser2Configured && Axis[AXIS_FOCUSER2].MotorCountsPerRev == 0)
            {
                Axis[AXIS_FOCUSER2].MotorCountsPerRev = 360f * _acr.GetEncoderScalingFactor(AXIS_FOCUSER2);
            }
        }

        /// <summary>
        /// Requests on unconfigured rotator or focuser axes are left pending rather than handled.
        /// </summary>
        void HandleCommands()
        {
            for (int i = 0; i < MAX_AXES; ++i)
            {
                if (!IsAxisConfigured(i))
                {
                    continue;
                }

                HandleCommands(i);
            }
        }

        /// <summary>
        /// Requests are handled in the order enable, disable, home, sync, and each flag is cleared
        /// once acted on, so a request set during the pass is seen on the next one.
        /// </summary>
        void HandleCommands(int axisNum)
        {
            var axis = Axis[axisNum];

            if (axis.EnableRequested)
            {
                _log.Info($"Enabling Axis {axisNum}");

                // Focusers use the one-argument reset-and-enable; all other axes pass false as the
                // second argument.
                if (axisNum == AXIS_FOCUSER1 || axisNum == AXIS_FOCUSER2)
                {
                    _acr.ResetAndEnableDrive(axisNum);
                }
                else
                {
                    _acr.ResetAndEnableDrive(axisNum, false);
                }

                // On CDK700 mounts the axis stays in the energizing state until UpdateStatus sees
                // the commutation bit.
                if (IsAnyCDK700)
                {
                    _monitorCommutationForAxis[axisNum] = true;
                    axis.IsEnergizing = true;
                    _numCommutationChecks[axisNum] = 0;
                }

                // Syncing after enabling makes the next jog start from the axis's current
                // position.
                _acr.SyncJogCoordinatesForStoppedAxis(axisNum);

                axis.EnableRequested = false;
            }

            if (axis.DisableRequested)
            {
                _log.Info($"Disabling Axis {axisNum}");

                _acr.StopAndDisableDrive(axisNum);
                // Dropping the script reference ends homing without calling its cancel handlers;
                // the drive has already been stopped and disabled above.
                if (axisNum == AXIS_AZIMUTH || axisNum == AXIS_ALTITUDE)
                {
                    _altAzFindHomeScript[axisNum] = null;
                }
                else
                {
                    _focuserHomeScript[axisNum] = null;
                }
                axis.DisableRequested = false;
            }

            if (axis.FindHomeRequested)
            {
                // Requests on axes that cannot home are dropped silently. Following is stopped
                // first so tracking does not override the homing motion. Alt-az axes get the
                // CDK700 scripts; focusers get a controller-side script.
                if (axis.CanHome)
                {
                    // Abort any Goto in progress
                    if (IsFollowingTarget)
                    {
                        Stop();
                    }

                    if (axisNum == AXIS_AZIMUTH)
                    {
                        _altAzFindHomeScript[AXIS_AZIMUTH] = new TalviRen.Scripting.YieldScript(FindHomeCDK700AzmScript);
                    }
                    else if (axisNum == AXIS_ALTITUDE)
                    {
                        _altAzFindHomeScript[AXIS_ALTITUDE] = new TalviRen.Scripting.YieldScript(FindHomeCDK700AltScript);
                    }
                    else if (axisNum == AXIS_FOCUSER1)
                    {
                        _focuserHomeScript[axisNum] = CreateFocuserHomeScript(TalviRen.Hardware.Seldelio.AcrAxis.Focuser1);
                    }
                    else if (axisNum == AXIS_FOCUSER2)
                    {
                        _focuserHomeScript[axisNum] = CreateFocuserHomeScript(TalviRen.Hardware.Seldelio.AcrAxis.Focuser2);
                    }
                }

                axis.FindHomeRequested = false;
            }

            // The sync value is sent as a RES command with the value in degrees (microns on
            // focusers) formatted by FormatDoubleStrict.
            if (axis.SyncRequested)
            {
                axis.SyncRequested = false;
                _acr.WriteLine($"RES AXIS{axisNum} " + TalviRen.StringUtil.FormatDoubleStrict(axis.SyncValue.Degs));
            }

            _log.Debug("Finished processing requests. Begin tracking loop");
        }

        /// <summary>
        /// Turns a signed jog rate into an absolute move toward the software limit in that
        /// direction at the rate's magnitude; e.g. -2 deg/s with a -90 degree limit sends JOG VEL 2
        /// and JOG ABS -90. A rate of exactly zero counts as positive.
        /// </summary>
        void HandleAxisJog(int axis)
        {
            double jogPosDegs = 0;
            double jogRateDegsPerSec = Axis[axis].JogRatePerSec.Degs; // May be overridden below

            bool isMoveOk;

            if (jogRateDegsPerSec < 0)
            {
                // If the axis is already beyond the limit in the jog direction the move is
                // skipped, so a jog can only move back inside.
                if (Axis[axis].StdPosition < Axis[axis].NegativeSoftwareLimit)
                {
                    isMoveOk = false;
                }
                else
                {
                    isMoveOk = true;
                    jogRateDegsPerSec = -jogRateDegsPerSec;
                    jogPosDegs = Axis[axis].NegativeSoftwareLimit.Degs;
                }
            }
            else
            {
                if (Axis[axis].StdPosition > Axis[axis].PositiveSoftwareLimit)
                {
                    isMoveOk = false;
                }
                else
                {
                    isMoveOk = true;
                    jogPosDegs = Axis[axis].PositiveSoftwareLimit.Degs;
                }
            }

            if (isMoveOk)
            {
                _isInJogAbsMode[axis] = true;
                _acr.WriteLine(string.Format(CultureInfo.InvariantCulture,
                    "JOG VEL AXIS{0} ({1:0.00000}) : JOG ABS AXIS{2} ({3:0.00000})",
                    axis, jogRateDegsPerSec, axis, jogPosDegs));
            }
        }


        /// <summary>
        /// When no CAN network is expected, a running one throws because it points to the wrong
        /// driver; otherwise start failure, node failure or a network not running each throw.
        /// </summary>
        void CheckCanNetworkForMountType()
        {
            TalviRen.Hardware.Seldelio.AcrCanNetworkStatus status = _acr.GetCanNetworkStatus();

            if (!UsesCanIONetwork)
            {
                if (status.CanNetworkOperational)
                {
                    throw new Exception("This type of mount should not have a running CAN network. Do you need to select the driver for CDK700 #5 and higher?");
                }

                return;
            }

            if (status.CanNetworkStartFailed)
            {
                throw new Exception("CAN I/O network start failed");
            }

            if (status.CanNetworkNodeFailure)
            {
                throw new Exception("CAN I/O network node failed");
            }

            if (!status.CanNetworkOperational)
            {
                throw new Exception("CAN I/O network is not running");
            }

            _log.Info("CAN I/O network is running");
        }

        /// <summary>
        /// Only starts the network when it is not already running, so reconnects leave a running
        /// network alone.
        /// </summary>
        void StartEplNetwork()
        {
            if (!_acr.IsEplNetworkRunning)
            {
                _log.Info("Starting EPL network");
                _acr.StartEplNetwork();
            }
        }

        /// <summary>
        /// Polls the network bits in one batched read for up to 8 seconds: operational returns,
        /// start failure or node failure throws at once, and running out of time throws as well.
        /// </summary>
        void WaitForEplNetwork()
        {
            Stopwatch sw = Stopwatch.StartNew();

            while (sw.ElapsedMilliseconds < 8000)
            {
                Dictionary<int, bool> eplNetworkBits = _acr.GetBitsByIndex(new int[] {
                    TalviRen.Hardware.Seldelio.AcrBit.EplNetworkOperational,
                    TalviRen.Hardware.Seldelio.AcrBit.EplNetworkNodeFailure,
                    TalviRen.Hardware.Seldelio.AcrBit.EplNetworkResetting,
                    TalviRen.Hardware.Seldelio.AcrBit.EplNetworkStartFailed,
                    TalviRen.Hardware.Seldelio.AcrBit.EplNetworkStarting });

                if (eplNetworkBits[TalviRen.Hardware.Seldelio.AcrBit.EplNetworkOperational])
                {
                    _log.Info("EPL network operational");
                    return;
                }

                if (eplNetworkBits[TalviRen.Hardware.Seldelio.AcrBit.EplNetworkStartFailed] ||
                    eplNetworkBits[TalviRen.Hardware.Seldelio.AcrBit.EplNetworkNodeFailure])
                {
                    _log.Error("EPL network failed to start");
                    _log.Error($"EplNetworkStartFailed = {eplNetworkBits[TalviRen.Hardware.Seldelio.AcrBit.EplNetworkStartFailed]}");
                    _log.Error($"EplNetworkNodeFailure = {eplNetworkBits[TalviRen.Hardware.Seldelio.AcrBit.EplNetworkNodeFailure]}");

                    throw new Exception("EPL network failed to start");
                }
            }

            _log.Error("Timed out waiting for EPL network to start");
            throw new Exception("Timed out waiting for EPL network to start");
        }

        /// <summary>
        /// The initialization flag of axis 0 is read before unwrapping. Axes 0 to 3 are then marked
        /// initialized, and the azimuth offset by _nowrapAzimuth is applied only when the flag was
        /// still clear.
        /// </summary>
        void UnwindAbsoluteEncoders()
        {
            if (!IsWELVARIA)
            {
                return;
            }

            // Handle the WELVARIA's absolute encoder stuff

            int axisNum = 0;

            bool hasBeenInitialized = _acr.HasEncoderBeenInitialized(axisNum);

            TalviRen.Hardware.Seldelio.PW1000Util.UnwrapAllEncoders(_acr, true);

            Axis[0].IsPositionInitialized = true;
            Axis[1].IsPositionInitialized = true;
            Axis[2].IsPositionInitialized = true;
            Axis[3].IsPositionInitialized = true;

            if (!hasBeenInitialized)
            {
                // No need to do this again if we Disconnect/Connect again
                TalviRen.Hardware.Seldelio.PW1000Util.OffsetEncoder(_acr, 0, _nowrapAzimuth);
            }
        }

        /// <summary>
        /// Throws when the controller reports its halt button pressed.
        /// </summary>
        void CheckEmergencyStop()
        {
            if (_acr.IsHaltButtonPressed)
            {
                throw new Exception("Halt button pressed");
            }
        }

        /// <summary>
        /// Runs as a YieldScript stepped once per CommLoop pass: it first drives to the
        /// counter-clockwise region edge (NoWrap), then hunts the home edge with reversing, slowing
        /// passes, then stops, rewrites the encoder and marks the axis initialized. CDK700v1 inputs
        /// are read inverted through XOR, e.g. a raw true reads as false.
        /// </summary>
        IEnumerator FindHomeCDK700AzmScript(TalviRen.Scripting.YieldScript context)
        {
            int cwRegionBit;
            int ccwRegionBit;
            int homeBit;
            bool needToInvertInputs; // for breakout box only, not WELVARIA

            if (IsCDK700v2)
            {
                cwRegionBit = TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.AzmCwRegion;
                ccwRegionBit = TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.AzmCcwRegion;
                homeBit = TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.AzmHomeMask;
                needToInvertInputs = false;
            }
            else if (IsCDK700v1)
            {
                cwRegionBit = TalviRen.Hardware.Seldelio.AcrBit.CDK700.AzmCwRegion;
                ccwRegionBit = TalviRen.Hardware.Seldelio.AcrBit.CDK700.AzmCcwRegion;
                homeBit = TalviRen.Hardware.Seldelio.AcrBit.CDK700.AzmHomeMask;
                needToInvertInputs = true;
            }
            else
            {
                throw new InvalidOperationException("Azimuth axis homing not support on mount type " + _mountType);
            }

            // IMPORTANT NOTE!
            // Update the relevant homing and nowrap instructions in the Help file if you change these numbers
            // Update the help file in RALRIVIK3 as well, since it presently contains the same instructions
            double maxDistToSearchForNoWrap = 359;
            // Search distances are 359 degrees for NoWrap and 180 degrees per home pass.
            double maxDistToSearchForHome = 180;

            // Search speeds are capped at 10 deg/s; the final approach speed 10/3600 is about
            // 0.00278 deg/s.
            double findNowrapDegsPerSec = System.Math.Min(10, _mountSettings.Axis0.VelocityDegsPerSec);
            double findHomeInitialDegsPerSec = System.Math.Min(10, _mountSettings.Axis0.VelocityDegsPerSec);
            double findHomeFinalDegsPerSec = 10.0 / 3600;
            int finalApproachDir = 1; // either +1 or -1

            double homePosInitDegs;

            // A configured home position is used unless it still equals its default; otherwise
            // home becomes nowrap + 60, i.e. 240 degrees in the northern hemisphere and 60 in the
            // southern.
            if (_mountSettings.Axis0.HomePositionDegs?.ValueEqualsDefault == false)
            {
                homePosInitDegs = _mountSettings.Axis0.HomePositionDegs;
            }
            else
            {
                homePosInitDegs = _nowrapAzimuth + 60.0;
            }


            int axisNum = AXIS_AZIMUTH;



            // Run when OnStop cancels the script: the azimuth jog is stopped and its jog-abs flag
            // cleared, with a stop failure only reported.
            context.AddCancelHandler(() =>
            {
                try
                {
                    _acr.JogOff(axisNum);
                }
                catch (Exception ex)
                {
                    TalviRen.Notification.Error(string.Format("Error stopping axis {0}: {1}", axisNum, ex.Message));
                }
                _isInJogAbsMode[axisNum] = false;
            });

            _log.Info($"Axis{AXIS_AZIMUTH}: Begin finding home");

            // Find NoWrap on first pass by searching in either the + or - direction

            TalviRen.Notification.Info($"Axis{AXIS_AZIMUTH}: Searching for NoWrap");

            // Acceleration and speed are set before the incremental move so it uses the search
            // speed rather than an earlier jog's.
            _acr.SetJogAcceleration(AXIS_AZIMUTH, Axis[AXIS_AZIMUTH].MaxAccPerSecSqr.Degs);

            _acr.SetJogVelocityAbs(AXIS_AZIMUTH, findNowrapDegsPerSec);

            bool desiredCcwRegionBitState;
            // If the counter-clockwise region bit (after inversion) reads set, the axis moves
            // positive until it clears; otherwise negative until it sets. Either way the loop
            // below ends at a transition of that bit.
            if (_acr.GetBit(ccwRegionBit) ^ needToInvertInputs)
            {
                // First search for NoWrap position in the positive direction
                TalviRen.Notification.Info($"Axis{AXIS_AZIMUTH}: Moving positive towards NoWrap");

                // To exit the loop, we first need the "ccw" bit to turn off, although in the standard
                // geometry that wouldn't happen until we are past the cable wrap a long time.
                // If the user seems to have swapped the sensors, just change this bit state from OFF to ON

                desiredCcwRegionBitState = false;

                _acr.JogInc(AXIS_AZIMUTH, maxDistToSearchForNoWrap);
            }
            else
            {
                TalviRen.Notification.Info($"Axis{AXIS_AZIMUTH}: Moving negative towards NoWrap");

                // To exit the loop, we first need the "ccw" bit to turn on to handle a user-swapped sensor

                desiredCcwRegionBitState = true;

                _acr.JogInc(AXIS_AZIMUTH, -maxDistToSearchForNoWrap);
            }

            _isInJogAbsMode[AXIS_AZIMUTH] = true;

            // Time budget is 10 percent above the nominal travel time: 359 degrees at 10 deg/s
            // allows 39.49 s. On timeout the drive is stopped and disabled.
            double maxTimeSeconds = maxDistToSearchForNoWrap / findNowrapDegsPerSec * 1.1;
            var sw = Stopwatch.StartNew();
            while (((_acr.GetBit(ccwRegionBit) ^ needToInvertInputs) != desiredCcwRegionBitState))
            {
                if (sw.Elapsed.TotalSeconds > maxTimeSeconds)
                {
                    TalviRen.Notification.Error($"Axis{AXIS_AZIMUTH}: Finding NoWrap timed out after " +
                        $"{sw.Elapsed.TotalSeconds:0.0} seconds." +
                        Environment.NewLine +
                        $"Please use caution before trying to home again to ensure that cables to not " +
                        $"wrap excessively.");

                    _acr.StopAndDisableDrive(AXIS_AZIMUTH);
                    yield break;
                }

                // Each yield hands control back to CommLoop; the next Step resumes here on the
                // next pass.
                yield return 0;
            }

            _acr.JogOff(AXIS_AZIMUTH);

            // The NoWrap position is kept only for the final report of the sensor's distance from
            // it.
            double noWrapPosDegs = Axis[AXIS_AZIMUTH].MotorPosition.Degs;
            TalviRen.Notification.Info($"Axis{AXIS_AZIMUTH}: Found NoWrap at raw position {noWrapPosDegs:0.000000} degs");

            yield return 0;

            // Determine which direction to go to get to "home"

            int homeDir = 1;
            // The home bit's current state picks the first direction: set means positive, clear
            // means negative.
            bool lastHomeBit = _acr.GetBit(homeBit) ^ needToInvertInputs;
            if (!lastHomeBit)
            {
                homeDir = -1;
            }

            double findHomeDegsPerSec = findHomeInitialDegsPerSec;

            // Continue moss to find the home setting
            _acr.SetJogVelocityAbs(AXIS_AZIMUTH, findHomeDegsPerSec);

            _acr.JogInc(AXIS_AZIMUTH, homeDir * maxDistToSearchForHome);

            // Initial budget is 50 percent above the nominal travel: 180 degrees at 10 deg/s gives
            // 27 s. Each home edge then extends the deadline to 20 s past the elapsed time.
            maxTimeSeconds = maxDistToSearchForHome / findHomeInitialDegsPerSec * 1.5;
            sw = Stopwatch.StartNew();
            double homeSensorFoundDegs = 0;

            while (true)
            {
                if (sw.Elapsed.TotalSeconds > maxTimeSeconds)
                {
                    TalviRen.Notification.Error($"Axis{AXIS_AZIMUTH}: Finding Home timed out after " +
                        $"{sw.Elapsed.TotalSeconds:0.0} seconds." +
                        Environment.NewLine +
                        $"Please use caution before trying to home again to ensure that cables to not " +
                        $"wrap excessively.");

                    _acr.StopAndDisableDrive(AXIS_AZIMUTH);
                    yield break;
                }

                // On every home bit edge the position is recorded, the direction reverses and the
                // speed drops to 0.33 ×, floored at the final speed: 10 deg/s reaches the floor
                // after eight cuts. At final speed the search ends on an edge crossed while moving
                // in finalApproachDir (+1); an edge crossed moving negative reverses once more.
                bool newHomeBit = _acr.GetBit(homeBit) ^ needToInvertInputs;
                if (newHomeBit != lastHomeBit)
                {
                    homeSensorFoundDegs = Axis[AXIS_AZIMUTH].MotorPosition.Degs;

                    if (System.Math.Abs(findHomeDegsPerSec) <= findHomeFinalDegsPerSec)
                    {
                        if (System.Math.Sign(homeDir) == System.Math.Sign(finalApproachDir))
                        {
                            break;
                        }
                    }
                    else
                    {
                        findHomeDegsPerSec = System.Math.Max(findHomeDegsPerSec * 0.33, findHomeFinalDegsPerSec);
                    }

                    homeDir = -homeDir;
                    _acr.SetJogVelocityAbs(AXIS_AZIMUTH, findHomeDegsPerSec);
                    _acr.JogInc(AXIS_AZIMUTH, homeDir * maxDistToSearchForHome);

                    TalviRen.Notification.Info(
                        $"Axis{AXIS_AZIMUTH}: Home sensor changed from " +
                        $"{lastHomeBit} to {newHomeBit} at position {homeSensorFoundDegs:0.0000}. " +
                        $"New dir={homeDir} at {findHomeDegsPerSec:0.000} dps");

                    maxTimeSeconds = sw.Elapsed.TotalSeconds + 20;
                }

                lastHomeBit = newHomeBit;
                yield return 0;
            }

            // The homing drive must be fully stopped before the encoder is rewritten; JogActive is
            // polled each pass for up to 3 s, and a timeout ends the script without changing the
            // encoder.
            _acr.JogOff(AXIS_AZIMUTH);
            _log.Info($"Axis{AXIS_AZIMUTH}: Sending JogOff");

            // Wait for drive to slow down and stop before we reset origin, enable drive, etc.
            Stopwatch timeWaitingForStop = Stopwatch.StartNew();
            while (true)
            {
                bool isJogActive = _acr.GetBit(TalviRen.Hardware.Seldelio.AcrBit.JogActive(AXIS_AZIMUTH));

                _log.Info($"Axis{AXIS_AZIMUTH}: JogActive={isJogActive} at time {timeWaitingForStop.ElapsedMilliseconds} ms");

                if (!isJogActive)
                {
                    break;
                }

                if (timeWaitingForStop.ElapsedMilliseconds > 3000)
                {
                    TalviRen.Notification.Error($"Axis{AXIS_AZIMUTH} homing FAILED: Waited too long for axis to come to a stop");
                    yield break;
                }

                yield return 0;
            }

            // Stop, disable the drive, and set up a new encoder origin

            _acr.SetDriveEnabled(AXIS_AZIMUTH, false);
            // The encoder is set while the drive is disabled, so the home edge position becomes
            // homePosInitDegs.
            _acr.SetEncoderScaled(AXIS_AZIMUTH, homePosInitDegs);

            // Toggling the drive enable state appears to clear the stepper-step-lost error.
            _acr.SetDriveEnabled(AXIS_AZIMUTH, true);

            // Checks the enabled state up to ten times back to back; if it never reads enabled the
            // script still continues without a message.
            for (int i = 0; i < 10; ++i)
            {
                if (_acr.IsDriveEnabled(AXIS_AZIMUTH))
                {
                    TalviRen.Notification.Info($"Axis{AXIS_AZIMUTH}: Motor re-enabled on iteration {i}");
                    break;
                }
            }

            // Jog coordinates are synced to the new encoder value, and the stored initialization
            // flag lets a later Connect mark the axis initialized without homing again.
            _acr.SyncJogCoordinatesForStoppedAxis(AXIS_AZIMUTH);
            _acr.SetEncoderInitializationStatus(AXIS_AZIMUTH, true);

            Axis[AXIS_AZIMUTH].IsPositionInitialized = true;

            TalviRen.Notification.Info($"Axis{AXIS_AZIMUTH}: Homing complete! " +
                $"Encoder position changed from {homeSensorFoundDegs:0.0000} to {homePosInitDegs:0.0000} degs. " +
                $"Sensor was {(homeSensorFoundDegs - noWrapPosDegs):0.000} degrees from NoWrap");
        }

        /// <summary>
        /// Altitude homing on CDK700 mounts, also stepped per loop pass. It hunts the home edge
        /// with reversing, slowing passes like the azimuth script, reverses at the lower and upper
        /// limits, and aborts once both limits have been hit.
        /// </summary>
        IEnumerator FindHomeCDK700AltScript(TalviRen.Scripting.YieldScript context)
        {
            int homeBitNumber;
            int lowerLimitBitNumber;
            int upperLimitBitNumber;
            bool needToInvertInputs; // for breakout box only, not WELVARIA

            if (IsCDK700v2)
            {
                homeBitNumber = TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.AltHomeMask;
                lowerLimitBitNumber = TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.AltLowerLimit;
                upperLimitBitNumber = TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.AltUpperLimit;
                needToInvertInputs = false;
            }
            else if (IsCDK700v1)
            {
                homeBitNumber = TalviRen.Hardware.Seldelio.AcrBit.CDK700.AltHomeMask;
                lowerLimitBitNumber = TalviRen.Hardware.Seldelio.AcrBit.CDK700.AltLowerLimit;
                upperLimitBitNumber = TalviRen.Hardware.Seldelio.AcrBit.CDK700.AltUpperLimit;
                needToInvertInputs = true;
            }
            else
            {
                throw new InvalidOperationException("Altitude axis homing not supported on mount type " + _mountType);
            }

            // False only when the lower limit input serves as the home sensor, since reversing
            // there would undo the search.
            bool reverseAtLowerLimit = true;

            // IMPORTANT NOTE!
            // Update the relevant homing and nowrap instructions in the Help file if you change these numbers
            // Update the help file in RALRIVIK3 as well, since it presently contains the same instructions
            double maxDistToSearchForHome = 50.0;

            // Slew speed for axis 1 follows the same sharing rule as ApplyMountSettings.
            double axis1SlewSpeedDegsPerSec = _mountSettings.Axis0.VelocityDegsPerSec;
            if (!_mountSettings.UseSameAxisMotionSettings)
            {
                axis1SlewSpeedDegsPerSec = _mountSettings.Axis1.VelocityDegsPerSec;
            }

            double findHomeInitialDegsPerSec = System.Math.Min(10, axis1SlewSpeedDegsPerSec);
            double findHomeFinalDegsPerSec = 10.0 / 3600;
            double homePosInitDegs = _mountSettings.Axis1.HomePositionDegs;

            double maxDirectionReversalSeconds = 30;

            int axisNum = AXIS_ALTITUDE;
            int finalApproachDir = 1; // either +1 or -1

            // With the alternate sensor the lower limit input becomes the home input (v2 bit
            // first, replaced by the v1 bit on CDK700v1), with a slower search of 2 deg/s down to
            // 0.01 deg/s over up to 80 degrees, a separate home position and a 200 s allowance
            // after reversals.
            if (_mountSettings.Axis1.UseAlternateSensorForHoming?.Value ?? false)
            {
                homeBitNumber = TalviRen.Hardware.Seldelio.AcrBit.CDK700WF.AltLowerLimit;
                if (IsCDK700v1)
                {
                    homeBitNumber = TalviRen.Hardware.Seldelio.AcrBit.CDK700.AltLowerLimit;
                }
                reverseAtLowerLimit = false;
                maxDistToSearchForHome = 80.0;
                findHomeInitialDegsPerSec = 2;
                findHomeFinalDegsPerSec = 0.01;
                homePosInitDegs = _mountSettings.Axis1.NegativeLimitHomeInitDegs.Value;
                maxDirectionReversalSeconds = 200;
            }

            // Same cancel behaviour as the azimuth script, for the altitude axis.
            context.AddCancelHandler(() =>
            {
                try
                {
                    _acr.JogOff(axisNum);
                }
                catch (Exception ex)
                {
                    TalviRen.Notification.Error(string.Format("Error stopping axis {0}: {1}", axisNum, ex.Message));
                }
                _isInJogAbsMode[axisNum] = false;
            });

            TalviRen.Notification.Info($"Axis {axisNum}: homing");

            // Determine which direction to go to get to "home"

            int homeDir = 1;
            // All three sensor bits are read in one batched request and inverted on CDK700v1, here
            // and on every pass below.
            bool[] sensorBits = _acr.GetBits(new int[] { homeBitNumber, lowerLimitBitNumber, upperLimitBitNumber });
            bool lastHomeBit = sensorBits[0] ^ needToInvertInputs;
            bool lastLowerLimitBit = sensorBits[1] ^ needToInvertInputs;
            bool lastUpperLimitBit = sensorBits[2] ^ needToInvertInputs;
            if (!lastHomeBit)
            {
                homeDir = -1;
            }

            double findHomeDegsPerSec = findHomeInitialDegsPerSec;

            double accDegsPerSecSqr = Axis[axisNum].MaxAccPerSecSqr.Degs;
            _acr.SetJogAcceleration(axisNum, accDegsPerSecSqr);

            _acr.SetJogVelocityAbs(axisNum, findHomeDegsPerSec);

            _acr.JogInc(axisNum, homeDir * maxDistToSearchForHome);

            // Flagging jog-abs mode makes a later tracking pass send JOG OFF before its first rate
            // command.
            _isInJogAbsMode[axisNum] = true;

            var sw = Stopwatch.StartNew();
            double homeSensorFoundDegs = 0;
            bool hasSeenUpperLimit = false;
            bool hasSeenLowerLimit = false;

            // Budget is 2.5 × the nominal travel time: 50 degrees at 10 deg/s gives 12.5 s, and
            // the alternate sensor's 80 degrees at 2 deg/s gives 100 s.
            double maxTimeSeconds = maxDistToSearchForHome / findHomeInitialDegsPerSec * 2.5;

            while (true)
            {
                if (sw.Elapsed.TotalSeconds > maxTimeSeconds)
                {
                    TalviRen.Notification.Error($"Axis{axisNum}: Finding Home timed out after {sw.Elapsed.TotalSeconds:0.0} seconds.");
                    _acr.StopAndDisableDrive(axisNum);
                    yield break;
                }

                sensorBits = _acr.GetBits(new int[] { homeBitNumber, lowerLimitBitNumber, upperLimitBitNumber });
                
                bool newHomeBit = sensorBits[0] ^ needToInvertInputs;
                bool newLowerLimitBit = sensorBits[1] ^ needToInvertInputs;
                bool newUpperLimitBit = sensorBits[2] ^ needToInvertInputs;

                // After any home edge the deadline becomes maxDirectionReversalSeconds measured
                // from the start of the search, since the stopwatch is not restarted.
                if (newHomeBit != lastHomeBit)
                {
                    homeSensorFoundDegs = Axis[axisNum].MotorPosition.Degs;

                    if (System.Math.Abs(findHomeDegsPerSec) <= findHomeFinalDegsPerSec)
                    {
                        if (System.Math.Sign(homeDir) == System.Math.Sign(finalApproachDir))
                        {
                            break;
                        }
                    }
                    else
                    {
                        findHomeDegsPerSec = System.Math.Max(findHomeDegsPerSec * 0.33, findHomeFinalDegsPerSec);
                    }

                    homeDir = -homeDir;
                    _acr.SetJogVelocityAbs(axisNum, findHomeDegsPerSec);
                    _acr.JogInc(axisNum, homeDir * maxDistToSearchForHome);

                    TalviRen.Notification.Info($"Axis{axisNum}: Home sensor changed from {lastHomeBit} to {newHomeBit} " +
                        $"at position {homeSensorFoundDegs:0.0000}. New dir={homeDir} at {findHomeDegsPerSec:0.000} dps");

                    // If the sensitivity is too great, the user might be able to get the sensor
                    // to trip while far away from the actual sensor.
                    // Go into a "no more wait time till stop" mode
                    maxTimeSeconds = maxDirectionReversalSeconds;
                }

                // A rising edge of a limit while moving toward it reverses the search once per
                // limit; reaching the second limit after the first ends the script with only a jog
                // stop and no encoder change.
                if (!hasSeenLowerLimit && !lastLowerLimitBit && newLowerLimitBit && reverseAtLowerLimit && homeDir < 0)
                {
                    hasSeenLowerLimit = true;

                    if (hasSeenUpperLimit && hasSeenLowerLimit)
                    {
                        // Ran into hard limit without finding home. Probably wasn't a software
                        // limit, otherwise this wouldn't be possible. Stop and don't try to
                        // re-enable software limits
                        _acr.JogOff(axisNum);

                        TalviRen.Notification.Info($"Axis{axisNum}: Moved to both lower and upper limit. Home sensor may not be responding. Aborting...");

                        yield break;
                    }

                    homeDir = -homeDir;
                    _acr.JogInc(axisNum, homeDir * maxDistToSearchForHome);

                    TalviRen.Notification.Info($"Axis{axisNum}: Hit lower limit. Reversing");
                }

                if (!hasSeenUpperLimit && !lastUpperLimitBit && newUpperLimitBit && homeDir > 0)
                {
                    hasSeenUpperLimit = true;

                    if (hasSeenUpperLimit && hasSeenLowerLimit)
                    {
                        // Ran into hard limit without finding home. Probably wasn't a software
                        // limit, otherwise this wouldn't be possible. Stop and don't try to
                        // re-enable software limits
                        _acr.JogOff(axisNum);

                        TalviRen.Notification.Info($"Axis{axisNum}: Moved to both lower and upper limit. Home sensor may not be responding. Aborting...");

                        yield break;
                    }

                    homeDir = -homeDir;
                    _acr.JogInc(axisNum, homeDir * maxDistToSearchForHome);

                    TalviRen.Notification.Info($"Axis{axisNum}: Hit upper limit. Reversing");
                }

                lastHomeBit = newHomeBit;
                lastLowerLimitBit = newLowerLimitBit;
                lastUpperLimitBit = newUpperLimitBit;

                yield return 0;
            }

            // Same stop, encoder rewrite and re-enable sequence as the azimuth script, using this
            // axis's home position.
            _acr.JogOff(axisNum);
            _log.Info($"Axis{axisNum}: Sending JogOff");

            // Wait for drive to slow down and stop before we reset origin, enable drive, etc.
            Stopwatch timeWaitingForStop = Stopwatch.StartNew();
            while (true)
            {
                bool isJogActive = _acr.GetBit(TalviRen.Hardware.Seldelio.AcrBit.JogActive(axisNum));

                _log.Info($"Axis{axisNum}: JogActive={isJogActive} at time {timeWaitingForStop.ElapsedMilliseconds} ms");

                if (!isJogActive)
                {
                    break;
                }

                if (timeWaitingForStop.ElapsedMilliseconds > 3000)
                {
                    TalviRen.Notification.Error($"Axis{axisNum} homing FAILED: Waited too long for axis to come to a stop");
                    yield break;
                }

                yield return 0;
            }

            // Stop, disable the drive, and set up a new encoder origin

            _acr.SetDriveEnabled(axisNum, false);
            _acr.SetEncoderScaled(axisNum, homePosInitDegs);

            // Toggling the drive enable state appears to clear the stepper-step-lost error.
            _acr.SetDriveEnabled(axisNum, true);

            for (int i = 0; i < 10; ++i)
            {
                if (_acr.IsDriveEnabled(axisNum))
                {
                    TalviRen.Notification.Info($"Axis{axisNum}: Motor re-enabled on iteration {i}");
                    break;
                }
            }

            _acr.SyncJogCoordinatesForStoppedAxis(axisNum);
            _acr.SetEncoderInitializationStatus(axisNum, true);

            Axis[axisNum].IsPositionInitialized = true;

            TalviRen.Notification.Info($"Axis{axisNum}: Homing complete! " +
                $"Encoder position changed from {homeSensorFoundDegs:0.0000} to " +
                $"{homePosInitDegs:0.0000} degs.");
        }

        /// <summary>
        /// Cancels only the alt-az homing scripts not already cancelling, which runs their cancel
        /// handlers; focuser scripts are left alone.
        /// </summary>
        protected override void OnStop()
        {
            for (int i = 0; i < MAX_ALTAZ_AXES; ++i)
            {
                var script = _altAzFindHomeScript[i];
                if (script != null && !script.IsCancelling)
                {
                    TalviRen.Notification.Info($"Aborting homing process on axis {i}");
                    script.Cancel();
                }
            }
        }

        #region TemperatureService.ITemperatureService, HeaterService.IHeaterService

        public TemperatureService.TempControllerStatus Temps_GetStatus()
        {
            return _tempControllerStatus.Published;
        }

        public HeaterService.HeaterControllerStatus Heaters_GetStatus()
        {
            return _heaterControllerStatus.Published;
        }

        /// <summary>
        /// Any power above 0 switches the heater on and 0 or below switches it off, e.g. 1 percent
        /// is fully on. Unmapped roles throw on the caller's thread.
        /// </summary>
        public void Heaters_SetPower(HeaterService.HeaterRole role, int power0to100)
        {
            int acrBit;
            if (_heaterRoleToAcrBit.TryGetValue(role, out acrBit))
            {
                bool isOn = power0to100 > 0;
                EnqueueCommand(acr => acr.SetBit(acrBit, isOn));
            }
            else
            {
                string supportedRolesStr = TalviRen.StringUtil.ArrayToString(_heaterRoleToAcrBit.Keys.ToArray());
                throw new InvalidOperationException(string.Format(
                    "Heater role not supported: '{0}'. Supported heater types are: {1}",
                    role, supportedRolesStr));
            }
        }

        #endregion

        #region MotionControllerBase

        /// <summary>
        /// Clears the goto flag first; on axes that cannot home the request is dropped.
        /// </summary>
        public void MotionController_FindHome(int axisIndex)
        {
            Axis[axisIndex].IsGotoInProgress = false;
            if (Axis[axisIndex].CanHome)
            {
                Axis[axisIndex].FindHome();
            }
        }

        /// <summary>
        /// The queued delegate syncs jog coordinates, asks CheckGotoLimits for an adjusted target,
        /// rejects moves reported as heading further past a limit, sends full velocity and
        /// acceleration with a zero fifth argument, and arms _doCheckGoto so the flag clears when
        /// the jog stops.
        /// </summary>
        public void MotionController_Goto(int axisIndex, double targetDegsOrMicrons)
        {
            _log.Info($"ACR axis {axisIndex}: Goto {targetDegsOrMicrons}");

            // Queue up a request to position the axis using our driver's methods

            EnqueueCommand(controller =>
            {
                var axis = Axis[axisIndex];

                controller.SyncJogCoordinatesForStoppedAxis(axisIndex);

                bool wasModified;
                bool outLimitReached;
                MotionControllerService.MotionControllerHelper.CheckGotoLimits(
                    targetDegsOrMicrons, axis,
                    out double targetAdjusted, out wasModified, out outLimitReached);

                if (outLimitReached)
                {
                    _log.Info("Rejecting goto that would move farther from a limit");
                    return;
                }

                double accDegsPerSecSqr = 0;

                axis.IsGotoInProgress = true;
                controller.SetJogParams(axisIndex,
                    axis.MaxVelPerSec.Degs,
                    axis.MaxAccPerSecSqr.Degs,
                    axis.MaxAccPerSecSqr.Degs,
                    accDegsPerSecSqr);

                controller.JogAbs(axisIndex, targetAdjusted);

                _doCheckGoto[axisIndex] = true;
            });
        }

        /// <summary>
        /// The queued delegate clamps the rate to the axis maximum. Zero stops the axis; otherwise
        /// the axis moves toward ±100000 after CheckGotoLimits adjusts it, at the clamped speed,
        /// and _doCheckJog is armed.
        /// </summary>
        public void MotionController_Jog(int axisIndex, double degsOrMicronsPerSec)
        {
            _log.Debug($"ACR axis {axisIndex}: Jog {degsOrMicronsPerSec}");
                        
            // Queue up a request to position the axis using our driver's methods

            EnqueueCommand(controller =>
            {
                var axis = Axis[axisIndex];

                // Limit magnitude of jog rate to be below current max rate

                degsOrMicronsPerSec = TalviRen.Maths.MathUtil.Clamp(degsOrMicronsPerSec, -axis.MaxVelPerSec.Degs, axis.MaxVelPerSec.Degs);

                if (degsOrMicronsPerSec == 0)
                {
                    controller.JogOff(axisIndex);
                }
                else
                {                    
                    // A sign of +1 or -1 picks +100000 or -100000 as the far endpoint passed to
                    // the limit check.
                    double dummyTarget = System.Math.Sign(degsOrMicronsPerSec) * 100000;

                    // Using -infinity or +infinity as the jog destination generates devide by zero error
                    // So pick a position that is ugly enough thar we should never be within a few micron
                    // or arcseconds of this position since we check software limits on Connect.
                    // We've already pre-checked limits, so we shouldn't see this position anyway.

                    bool wasModified;
                    bool outLimitReached;
                    MotionControllerService.MotionControllerHelper.CheckGotoLimits(
                        dummyTarget, axis,
                        out double targetAdjusted, out wasModified, out outLimitReached);
                    
                    if (outLimitReached)
                    {
                        _log.Info("Rejecting jog that would move farther from a limit");
                        return;
                    }

                    double accDegsPerSecSqr = 0;
                    double vel = System.Math.Abs(degsOrMicronsPerSec);
                    controller.SetJogParams(axisIndex, 
                        vel,
                        axis.MaxAccPerSecSqr.Degs,
                        axis.MaxAccPerSecSqr.Degs,
                        accDegsPerSecSqr);
                    controller.JogAbs(axisIndex, targetAdjusted);

                    _doCheckJog[axisIndex] = true;
                }                
            });
        }

        /// <summary>
        /// The role overloads map each role to its legacy index and call the index overloads.
        /// </summary>
        public void MotionController_FindHome(AxisRole axisRole)
        {
            MotionController_FindHome(_myAxes.RoleToLegacyIndex(axisRole));
        }

        public void MotionController_Goto(AxisRole axisRole, double targetDegsOrMicrons)
        {
            MotionController_Goto(_myAxes.RoleToLegacyIndex(axisRole), targetDegsOrMicrons);
        }

        public void MotionController_Jog(AxisRole axisRole, double degsOrMicronsPerSec)
        {
            MotionController_Jog(_myAxes.RoleToLegacyIndex(axisRole), degsOrMicronsPerSec);
        }

        public void MotionController_Stop(AxisRole axisRole)
        {
            MotionController_Stop(_myAxes.RoleToLegacyIndex(axisRole));
        }

        /// <summary>
        /// Runs every pass after UpdateStatus; axes that do not exist are skipped.
        /// </summary>
        private void CheckJogsAndGotos()
        {
            for (int i = 0; i < Axis.Length; ++i)
            {
                var axis = Axis[i];

                // Don't even try if axis is unformtive
                if (!axis.Exists)
                {
                    continue;
                }

                if (_doCheckGoto[i])
                {
                    CheckGoto(i);
                }
                if (_doCheckJog[i])
                {
                    CheckJog(i);
                }
            }
        }

        /// <summary>
        /// Called from Connect so no check from an earlier session fires on the new one.
        /// </summary>
        private void ClearJogGotoChecks()
        {
            for (int i = 0; i < MAX_AXES; ++i)
            {
                _doCheckJog[i] = false;
                _doCheckGoto[i] = false;
            }
        }

        /// <summary>
        /// Once the axis's jog stops, the goto flag is cleared and the check disarmed.
        /// </summary>
        private void CheckJog(int axisIndex)
        {            
            bool isJogging = _acr.GetBit(TalviRen.Hardware.Seldelio.AcrBit.JogActive(axisIndex));
            if (!isJogging)
            {
                Axis[axisIndex].IsGotoInProgress = false;
                _doCheckJog[axisIndex] = false;
            }
        }

        /// <summary>
        /// Same rule as CheckJog, for moves started by MotionController_Goto.
        /// </summary>
        private void CheckGoto(int axisIndex)
        {               
            bool isJogging = _acr.GetBit(TalviRen.Hardware.Seldelio.AcrBit.JogActive(axisIndex));
            if (!isJogging)
            {
                Axis[axisIndex].IsGotoInProgress = false;
                _doCheckGoto[axisIndex] = false;
            }
        }

        /// <summary>
        /// Queued, so the stop runs after any move already waiting in the queue.
        /// </summary>
        public void MotionController_Stop(int axisIndex)
        {
            EnqueueCommand(controller =>
            {
                controller.JogOff(axisIndex);
                Axis[axisIndex].IsGotoInProgress = false;
            });
        }

        #endregion

        /// <summary>
        /// Jerk in degrees per second cubed, sent at Connect and on every binary tracking jog when
        /// AlwaysSendAccelerations is set.
        /// </summary>
        double _jerkDegsPerSec3 = 500;
        /// <summary>
        /// Selects VelocityControl.CalcTargetRate over the proportional correction in the tracking
        /// branch.
        /// </summary>
        bool _useFastApproach = true;

        /// <summary>
        /// Written by callers under _commandQueueLock and drained only by CommLoop.
        /// </summary>
        Queue<System.Action<TalviRen.AcrController>> _commandQueue = new Queue<System.Action<TalviRen.AcrController>>();
        object _commandQueueLock = new object();

        /// <summary>
        /// One slot per alt-az axis; non-null means a homing script is running and will be stepped
        /// each non-tracking pass.
        /// </summary>
        TalviRen.Scripting.YieldScript[] _altAzFindHomeScript = new TalviRen.Scripting.YieldScript[MAX_ALTAZ_AXES];
        /// <summary>
        /// Sized for all six axes, but only indices 4 and 5 are stepped.
        /// </summary>
        TalviRen.Hardware.Seldelio.AcrFocuserFindHomeScript[] _focuserHomeScript = new TalviRen.Hardware.Seldelio.AcrFocuserFindHomeScript[MAX_AXES];
        /// <summary>
        /// Guarded by _receivedTextLock; CommLoop appends and GetReceivedText drains.
        /// </summary>
        StringBuilder _receivedText = new StringBuilder();
        object _receivedTextLock = new object();

        AcrControllerSettings _controllerSettings;
        AcrFocuserSettings[] _focuserSettings = new AcrFocuserSettings[MAX_AXES];
        TalviRen.Config.SettingChangedTracker[] _focuserSettingsChangedTracker = new TalviRen.Config.SettingChangedTracker[MAX_AXES];
        AcrRotatorSettings[] _rotatorSettings = new AcrRotatorSettings[MAX_AXES];
        TalviRen.Config.SettingChangedTracker[] _rotatorSettingsChangedTracker = new TalviRen.Config.SettingChangedTracker[MAX_AXES];
        AcrMountSettings _mountSettings;
        TalviRen.Config.SettingChangedTracker _settingChangedTracker;
        /// <summary>
        /// Set whenever an absolute or incremental jog is issued on an axis; the binary tracking
        /// path sends JOG OFF once and clears it.
        /// </summary>
        bool[] _isInJogAbsMode = new bool[6];
        /// <summary>
        /// Per-axis reference currents read at Connect; 0 for nodes that were not connected or not
        /// the expected drive type.
        /// </summary>
        double[] _referenceCurrentMilliamp = new double[6];

        /// <summary>
        /// Commutation watch per axis, armed on CDK700 enable and cleared once commutated or on a
        /// read error; the count decides which notices appear.
        /// </summary>
        bool[] _monitorCommutationForAxis = new bool[6];
        int[] _numCommutationChecks = new int[6];

        /// <summary>
        /// Armed by queued jog and goto commands and cleared by CheckJog and CheckGoto when the
        /// axis stops.
        /// </summary>
        bool[] _doCheckJog = new bool[6];
        bool[] _doCheckGoto = new bool[6];


        bool _hasPortSelector = false;
        PortSelectorService.PortSelectorStatus _portSelectorStatus;

        /// <summary>
        /// Rebuilt by the Setup fan and heater methods; lookups and status polls use only the roles
        /// present.
        /// </summary>
        Dictionary<FanService.FanRole, int> _fanRoleToAcrBit = new Dictionary<FanService.FanRole, int>();
        FanService.FanControllerStatus _fanControllerStatus;
        bool _hasFans = false;

        Dictionary<HeaterService.HeaterRole, int> _heaterRoleToAcrBit = new Dictionary<HeaterService.HeaterRole, int>();
        HeaterService.HeaterControllerStatus _heaterControllerStatus;
        bool _hasHeaters = false;

        TemperatureService.TempControllerStatus _tempControllerStatus;
        bool _hasTemperatures = false;

        bool _isRotator1Configured = false;
        bool _isRotator2Configured = false;
        bool _isFocuser1Configured = false;
        bool _isFocuser2Configured = false;
        AxisCollection<MotionControllerAxis> _myAxes;

        NLog.Logger _log = NLog.LogManager.GetLogger("AcrControllerService");
        /// <summary>
        /// Handshake between Disconnect and CommLoop: the first asks the loop to stop, the second
        /// reports that it has.
        /// </summary>
        bool _terminateRequested = false;
        bool _terminated = false;

        /// <summary>
        /// Shared by the port selector, fan and heater status objects.
        /// </summary>
        object _statusLocker = new object();
    }
}
