using System;
using TalviRen.Hardware.Seldelio;

namespace FENREFEN.Services
{
    partial class AcrControllerService
    {
        /// <summary>
        /// Homes a focuser at its configured velocity, slowing to a tenth of it; afterwards the
        /// home position reads 0 and the limits are those of its settings.
        /// </summary>
        private AcrFocuserFindHomeScript CreateFocuserHomeScript(AcrAxis acrAxis)
        {
            int axisIndex = acrAxis == AcrAxis.Focuser1 ? AXIS_FOCUSER1 : AXIS_FOCUSER2;
            var settings = _focuserSettings[axisIndex].Axis;
            var script = new AcrFocuserFindHomeScript(_acr, acrAxis)
            {
                InitialSpeedUnitsPerSecond = settings.VelocityMicronsPerSec,
                FinalSpeedUnitsPerSecond = settings.VelocityMicronsPerSec / 10.0,
                SetEncoderAfterHoming = true,
                EncoderValueToSetAfterHoming = 0.0,
                SetLimitsAfterHoming = true,
                NegativeLimitToSetAfterHoming = settings.NegativeSoftwareLimitMicrons,
                PositiveLimitToSetAfterHoming = settings.PositiveSoftwareLimitMicrons,
            };
            script.MessageLogged += (msg) => _log.Info($"Homing ACR axis {axisIndex}: {msg}");
            return script;
        }

        public void MotionController_Follow(AxisRole followerAxisRole, AxisRole leaderAxisRole)
        {
            throw new NotSupportedException("Axis following is not supported by this controller");
        }
    }
}
