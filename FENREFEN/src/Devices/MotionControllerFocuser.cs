/*
 * Adapts one axis of a shared motion controller service to the IBasicFocuser interface. The axis
 * index given at construction is used in two ways. Motion commands (home, goto, jog, stop) pass
 * the index to the service. Enable state and status are read from the axis object at
 * `_service.Axis[_axisIndex]`.
 */
using FENREFEN.Services;

namespace FENREFEN.Devices
{
    class MotionControllerFocuser : IBasicFocuser
    {
        IMotionControllerService _service;
        /// <summary>
        /// Used both as the indexer into `_service.Axis` and as the axis argument to the service's
        /// motion calls. It is not range-checked here.
        /// </summary>
        int _axisIndex = 0;

        public MotionControllerFocuser(IMotionControllerService service, int axisIndex, string name)
        {
            _service = service;
            _axisIndex = axisIndex;
            this.Name = name;
        }

        /// <summary>
        /// Connection is checked on the role of the axis this instance drives.
        /// </summary>
        public bool IsConnected { get => _service.IsAxisConnected(_service.Axis[_axisIndex].Role); }

        public bool HasOwnConnection { get => true; }

        public string Name { get; }

        /// <summary>
        /// Connect and Disconnect act on the whole service, not just this axis, while IsConnected
        /// checks only this axis's role.
        /// </summary>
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
            var axis = _service.Axis[_axisIndex];
            if(enable)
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

        public BasicFocuserStatus GetStatus()
        {
            var axis = _service.Axis[_axisIndex];
            // Each call builds a fresh snapshot. Position is the motor position in degrees, and
            // OutputSignal is the axis current.
            BasicFocuserStatus status = new BasicFocuserStatus
            {
                ErrorMessage = axis.ErrorDescription,
                IsEnabled = axis.IsEnergized,
                IsJogging = axis.Jogging,
                IsGotoInProgress = axis.IsGotoInProgress,
                OutputSignal = axis.CurrentAmps,
                Position = axis.MotorPosition.Degs
            };
            return status;
        }

        public void Goto(double pos)
        {
            _service.MotionController_Goto(_axisIndex, pos);
        }

        /// <summary>
        /// The rate is handed to the service unchanged, with no unit conversion in this class.
        /// </summary>
        public void Jog(double jogMicronsPerSecond)
        {
            _service.MotionController_Jog(_axisIndex, jogMicronsPerSecond);
        }

        public void Stop()
        {
            _service.MotionController_Stop(_axisIndex);
        }
    }
}
