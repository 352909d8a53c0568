/*
 * Drives a dome's rotation, shutter and window axes through an assigned motion controller service
 * and reports their positions relative to the mount axes. MotionController is not set by the
 * constructor and must be assigned before any motion call. RotationFollowMount and
 * WindowFollowMount set the follow flags only when App.MountManager reports a connected mount. The
 * matching stop methods clear those flags, and the rotation-enable setter reaches them through its
 * stop. Shutter positions are converted between a 0–1 fraction and degrees using the controller's
 * closed and open shutter positions.
 */
using NLog;
using System;
using FENREFEN.Services;
using FENREFEN.Settings.Devices.Dome;
using AltaNix;
using TalviRen.Maths;

namespace FENREFEN.Dome
{
    #region Dome Manager

    /// <summary>
    /// Thin wrapper that routes enclosure commands to the shared motion controller. Shutter, fan,
    /// homing and offset features work only when that controller is a TalsaRenControllerService;
    /// otherwise those calls do nothing or return zero.
    /// </summary>
    public class DomeManager
    {
        FENREFEN.Settings.Devices.Dome.DomeSettings _domeSettings;

        /// <summary>
        /// Special function used to create an empty dome.
        /// </summary>
        /// <returns></returns>
        public static DomeManager None() { return new DomeManager(null, false); }

        Logger _log = LogManager.GetLogger("DomeManager");

        /// <summary>
        /// `exists` defaults to true, so only None() or an explicit false produces an absent dome.
        /// </summary>
        public DomeManager(FENREFEN.Settings.Devices.Dome.DomeSettings domeSettings, bool exists = true)
        {
            this.Exists = exists;
            _domeSettings = domeSettings;
        }

        /// <summary>
        /// Gets a value indicating whether a dome exists in the current configuration.
        /// </summary>
        public bool Exists { get; }

        /// <summary>
        /// Gets a value indicating whether the dome (motion controller) is currently connected.
        /// </summary>
        public bool IsConnected { get => MotionController?.IsConnected ?? false; }

        /// <summary>
        /// Gets/sets the (singleton) motion controller used to drive the dome.
        /// </summary>
        internal IMotionControllerService MotionController { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the dome is following the mount.
        /// </summary>
        public bool IsRotationFollowing { get; internal set; }
        /// <summary>
        /// Set by WindowFollowMount and cleared by StopDomeWindow.
        /// </summary>
        public bool IsWindowFollowing { get; internal set; }

        public void Connect()
        {
            if (!this.Exists)
            {
                _log.Warn("Unable to connect: no dome configured");
                return;
            }

            // An existing connection returns early. With no controller assigned, IsConnected is
            // false and the following call throws NullReferenceException.
            if (this.IsConnected) return;

            _log.Info("Connecting to dome");
            MotionController.Connect();
        }

        public void Disconnect()
        {
            _log.Info("Disconnecting from dome");
            // The null-conditional call means Disconnect with no controller only logs.
            MotionController?.Disconnect();
        }

        /// <summary>
        /// Any controller that is not TalsaRenControllerService yields a zero offset.
        /// </summary>
        public Angle GetDomeToMountOffset()
        {
            Angle offset = Angle.Zero;

            var talsaren = MotionController as TalsaRenControllerService;
            if (talsaren != null)
            {
                offset = talsaren.DomeToMountAzimuthOffset;
            }

            return offset;
        }

        /// <summary>
        /// The result is dome rotation minus the configured offset minus mount axis 0. For example,
        /// 100° − 10° − 85° gives 5°. It is zero with no connected mount or a non-TalsaRen
        /// controller, which cannot be told apart from true alignment.
        /// </summary>
        public Angle GetCurrentDomeToMountDistance()
        {
            Angle distance = Angle.Zero;

            if (App.MountManager.Exists && App.MountManager.IsConnected)
            {
                var talsaren = MotionController as TalsaRenControllerService;
                if (talsaren != null)
                {
                    distance = talsaren.Axis[AxisRole.DomeRotation].StdPosition -
                        this.GetDomeToMountOffset() -
                        talsaren.Axis[AxisRole.MountAxis0].StdPosition;
                }
            }
            return distance;
        }

        /// <summary>
        /// The result is window position minus mount axis 1. Unlike the rotation distance, no
        /// offset is applied.
        /// </summary>
        public Angle GetCurrentWindowToMountDistance()
        {
            Angle distance = Angle.Zero;

            if (App.MountManager.Exists && App.MountManager.IsConnected)
            {
                var talsaren = MotionController as TalsaRenControllerService;
                if (talsaren != null)
                {
                    distance = talsaren.Axis[AxisRole.DomeWindow].StdPosition -
                               talsaren.Axis[AxisRole.MountAxis1].StdPosition;
                }
            }
            return distance;
        }

        /// <summary>
        /// This reads only the window axis but still returns zero when no mount is connected.
        /// </summary>
        public Angle GetCurrentWindowPosition()
        {
            if (App.MountManager.Exists && App.MountManager.IsConnected)
            {
                var talsaren = MotionController as TalsaRenControllerService;
                if (talsaren != null)
                {
                    return talsaren.Axis[AxisRole.DomeWindow].StdPosition;
                }
            }
            return Angle.Zero;
        }

        public void OpenShutter()
        {
            TalsaRenControllerService talsaren = this.MotionController as TalsaRenControllerService;
            if (talsaren != null)
            {
                talsaren.OpenShutter();
            }
        }

        public void CloseShutter()
        {
            TalsaRenControllerService talsaren = this.MotionController as TalsaRenControllerService;
            if (talsaren != null)
            {
                talsaren.CloseShutter();
            }
        }
        /// <summary>
        /// Returns false for other controller types, the same value as a fan that is off.
        /// </summary>
        public bool GetEnclosureFanState()
        {

            TalsaRenControllerService talsaren = this.MotionController as TalsaRenControllerService;
            if (talsaren != null)
            {
                return talsaren.GetEnclosureFanState();
            }
            return false;
        }

        public void SetEnclosureFanState(bool state)
        {
            TalsaRenControllerService talsaren = this.MotionController as TalsaRenControllerService;
            if (talsaren != null)
            {
                talsaren.SetEnclosureFanState(state);
            }
        }

        public void JogDomeShutter(double degreesPerSecond)
        {
            // Unlike the TalsaRen-only methods, these motion calls dereference MotionController
            // directly and throw if no controller has been assigned.
            this.MotionController.MotionController_Jog(AxisRole.DomeShutter, degreesPerSecond);
        }

        /// <summary>
        /// positionPercentage is on a 0–100 scale. It is divided by 100 and then clamped by the
        /// conversion method. With closed at 0° and open at 90°, 50 gives a 45° target, and 150
        /// clamps to fully open.
        /// </summary>
        public void GoToDomeShutter(double positionPercentage)
        {
            this.MotionController.MotionController_Goto(AxisRole.DomeShutter,
                                                        this.GetDomeShutterTargetPositionFromFraction(positionPercentage / 100.0));
        }

        public void StopDomeShutter()
        {
            this.MotionController.MotionController_Stop(AxisRole.DomeShutter);
        }

        public void JogDomeRotation(double degreesPerSecond)
        {
            this.MotionController.MotionController_Jog(AxisRole.DomeRotation, degreesPerSecond);
        }

        /// <summary>
        /// Clearing the follow flag first keeps it consistent with the stopped axis, and the
        /// axis-enable setter relies on this.
        /// </summary>
        public void StopDomeRotation()
        {
            this.IsRotationFollowing = false;
            this.MotionController.MotionController_Stop(AxisRole.DomeRotation);
        }

        public void JogDomeWindow(double degreesPerSecond)
        {
            this.MotionController.MotionController_Jog(AxisRole.DomeWindow, degreesPerSecond);
        }

        /// <summary>
        /// targetDegrees goes to the controller as is. Only the shutter goto converts from a
        /// fraction.
        /// </summary>
        public void GoToDomeWindow(double targetDegrees)
        {
            this.MotionController.MotionController_Goto(AxisRole.DomeWindow, targetDegrees);
        }

        public void GoToDomeRotation(double targetDegrees)
        {
            this.MotionController.MotionController_Goto(AxisRole.DomeRotation, targetDegrees);
        }

        public void StopDomeWindow()
        {
            this.IsWindowFollowing = false;
            this.MotionController.MotionController_Stop(AxisRole.DomeWindow);
        }

        /// <summary>
        /// Rotation is slaved to mount axis 0, whereas WindowFollowMount pairs the window with
        /// mount axis 1.
        /// </summary>
        public void RotationFollowMount()
        {
            if (App.MountManager.Exists && App.MountManager.IsConnected)
            {
                this.IsRotationFollowing = true;
                this.MotionController.MotionController_Follow(AxisRole.DomeRotation,
                                                              AxisRole.MountAxis0);
            }
            else
            {
                _log.Warn("Unable to follow mount: no mount connected");
            }
        }

        public void WindowFollowMount()
        {
            if (App.MountManager.Exists && App.MountManager.IsConnected)
            {
                this.IsWindowFollowing = true;
                this.MotionController.MotionController_Follow(AxisRole.DomeWindow,
                                                              AxisRole.MountAxis1);
            }
            else
            {
                _log.Warn("Unable to follow mount: no mount connected");
            }
        }

        public double GetDomeShutterPositionFraction()
        {
            double degree =
            App.DomeManager?
              .MotionController?
              .Axis[AxisRole.DomeShutter]?
              .MotorPosition.Degs ?? 0.00;


            // Example: closed at 10° and open at 100° with the motor at 55° gives (55 − 10) / 90 =
            // 0.5.
            double closedPos = 0;
            double openPos = 1;
            TalsaRenControllerService talsaren = App.DomeManager.MotionController as TalsaRenControllerService;
            if (talsaren != null)
            {
                closedPos = talsaren.ShutterClosedPosition.Degs;
                openPos = talsaren.ShutterOpenPosition.Degs;
            }

            // Without TalsaRen the range is 0 to 1 and the raw degrees are returned. Equal closed
            // and open positions divide by zero, and unlike the inverse method there is no guard.
            // The result is not clamped.
            return (degree - closedPos) / (openPos - closedPos);
        }

        /// <summary>
        /// The fraction is clamped to 0–1 before scaling. With closed at 10° and open at 100°, 0.5
        /// gives 55°, and −0.2 gives 10°.
        /// </summary>
        public double GetDomeShutterTargetPositionFromFraction(double fraction)
        {
            fraction = MathUtil.Clamp(fraction, 0.0, 1.0);

            double closedPos = 0.0;
            double openPos = 1.0;
            var talsaren = App.DomeManager?.MotionController as TalsaRenControllerService;
            if (talsaren != null)
            {
                closedPos = talsaren.ShutterClosedPosition.Degs;
                openPos = talsaren.ShutterOpenPosition.Degs;
            }

            // Because double.Epsilon is the smallest positive double, only an exactly zero range
            // passes this test. In that case closedPos is returned.
            if (Math.Abs(openPos - closedPos) < double.Epsilon)
                return closedPos;

            return closedPos + fraction * (openPos - closedPos);
        }

        /// <summary>
        /// This scales a rate by the shutter range in degrees. With a 90° range, 0.1 per second
        /// gives 9°/s. A range where open is below closed gives a negative result, which keeps the
        /// direction. It returns zero for non-TalsaRen controllers or a zero range.
        /// </summary>
        public double FractionPerSecondToDegreesPerSecond(double fractionPerSecond)
        {
            var talsaren = App.DomeManager?.MotionController as TalsaRenControllerService;
            if (talsaren == null)
                return 0.0;

            double range = talsaren.ShutterOpenPosition.Degs - talsaren.ShutterClosedPosition.Degs;
            if (Math.Abs(range) < double.Epsilon)
                return 0.0;

            return fractionPerSecond * range;
        }

        /// <summary>
        /// This is the inverse of FractionPerSecondToDegreesPerSecond. With a 90° range, 9°/s gives
        /// 0.1 per second, and the zero fallbacks are the same.
        /// </summary>
        public double DegreesPerSecondToFractionPerSecond(double degreesPerSecond)
        {
            var talsaren = App.DomeManager?.MotionController as TalsaRenControllerService;
            if (talsaren == null)

                return 0.0;

            double range = talsaren.ShutterOpenPosition.Degs - talsaren.ShutterClosedPosition.Degs;
            if (Math.Abs(range) < double.Epsilon)
                return 0.0;

            return degreesPerSecond / range;
        }

        /// <summary>
        /// Nothing happens if the drive already has the requested state. Otherwise rotation is
        /// stopped first, which also ends following, before the drive is switched.
        /// </summary>
        internal void SetRotationAxisEnabled(bool enable)
        {
            var axis = this.MotionController.Axis[AxisRole.DomeRotation];
            if (axis.IsEnergized != enable)
            {
                this.StopDomeRotation();

                if (enable)
                {
                    axis.Enable();
                }
                else
                {
                    axis.Disable();
                }
            }
        }

        /// <summary>
        /// This has the same state check and stop-before-switch order as the rotation axis, applied
        /// to the shutter.
        /// </summary>
        internal void SetShutterAxisEnabled(bool enable)
        {
            var axis = this.MotionController.Axis[AxisRole.DomeShutter];
            if (axis.IsEnergized != enable)
            {
                this.StopDomeShutter();

                if (enable)
                {
                    axis.Enable();
                }
                else
                {
                    axis.Disable();
                }
            }
        }

        /// <summary>
        /// Unlike the rotation and shutter setters, no stop is issued here and IsWindowFollowing is
        /// left unchanged.
        /// </summary>
        internal void SetWindowAxisEnabled(bool enable)
        {
            var axis = this.MotionController.Axis[AxisRole.DomeWindow];
            if (axis.IsEnergized != enable)
            {

                if (enable)
                {
                    axis.Enable();
                }
                else
                {
                    axis.Disable();
                }
            }
        }

        /// <summary>
        /// This does nothing for controllers other than TalsaRenControllerService.
        /// </summary>
        internal void HomeRotationAxis()
        {
            var talsaren = this.MotionController as TalsaRenControllerService;
            if (talsaren !=  null)
            {
                talsaren.HomeDomeRotationAxis();
            }
        }
    }

    #endregion

}
