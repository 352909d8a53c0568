/*
 * Adapts one axis of a motion controller service, selected by index, to the rotator interface.
 * Commands go straight to the service. GetStatus builds a fresh status from the axis on each call
 * instead of caching polled data.
 */
using System.Collections.Generic;
using FENREFEN.Services;

namespace FENREFEN.Devices
{
    class MotionControllerRotator : IBasicRotator
    {
        private int _axisIndex;
        private IMotionControllerService _service;

        /// <summary>
        /// Reported as LastGotoID in every status; nothing in this class changes it.
        /// </summary>
        long _gotoID = 1;
        public MotionControllerRotator(IMotionControllerService service, int axisIndex, string name)
        {
            _service = service;
            _axisIndex = axisIndex;
            Name = name;
        }

        /// <summary>
        /// Connect and Disconnect drive the service's own connection, which is why this is true.
        /// </summary>
        public bool HasOwnConnection { get { return true; } }

        public string Name { get; }

        public double MaxJogVelocityDegsPerSec { get { return _service.Axis[_axisIndex].MaxVelPerSec.Degs; } }

        public void Connect()
        {
            _service.Connect();
        }

        public void Disconnect()
        {
            _service.Disconnect();
        }

        public void EnableDisableDrive(bool enable)
        {
            MotionControllerAxis axis = _service.Axis[_axisIndex];
            if (enable)
            {
                axis.Enable();
            }
            else
            {
                axis.Disable();
            }
        }

        public void FindHome()
        {
            _service.MotionController_FindHome(_axisIndex);
        }

        /// <summary>
        /// IsMoving reflects a goto in progress, and OutputSignal carries the axis current in amps
        /// rather than a percentage. StatusID is always 0. An axis error adds its description as
        /// the only entry in Errors.
        /// </summary>
        public BasicRotatorStatus GetStatus()
        {
            MotionControllerAxis axis = _service.Axis[_axisIndex];
            var status = new BasicRotatorStatus
            {
                Errors = new List<string>(),
                HasOwnConnection = true,
                IsConnected = _service.IsAxisConnected(axis.Role),
                IsEnabled = axis.IsEnergized,
                IsPositionInitialized = axis.IsPositionInitialized,
                IsMoving = axis.IsGotoInProgress,
                CanHome = axis.CanHome,
                OutputSignal = axis.CurrentAmps,
                Position = axis.MotorPosition.Degs,
                LastGotoID = _gotoID,
                MCAxis = axis,
                StatusID = 0,
            };

            if (axis.HasError)
            {
                status.Errors.Add(axis.ErrorDescription);
            }

            return status;
        }

        /// <summary>
        /// Returns 0 regardless of which goto was issued.
        /// </summary>
        public long GotoMechPos(double posDegs)
        {
            _service.MotionController_Goto(_axisIndex, posDegs);
            return 0;
        }

        public void Jog(double degsPerSec)
        {
            _service.MotionController_Jog(_axisIndex, degsPerSec);
        }

        public void Stop()
        {
            _service.MotionController_Stop(_axisIndex);
        }
    }
}
