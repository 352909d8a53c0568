using System;
using TalviRen.Hardware.Solvavo;

namespace FENREFEN.Services
{
    partial class WelteRiaControllerService
    {
        /// <summary>
        /// Reads position, status word, following error and output signal of one focuser or
        /// rotator axis into Axis[axisIndex], and whether its goto handler runs; an axis that is
        /// not set up is left as it is.
        /// </summary>
        private void UpdateAxisStatus(int axisIndex, WelteRiaAxisClient client)
        {
            if (client == null)
            {
                return;
            }

            var vals = client.GetValues(new[] {
                WelteRiaAxisValue.ActualPosition,
                WelteRiaAxisValue.StatusWordCode,
                WelteRiaAxisValue.MotorServoFollowingError_TargetMinusActual,
                WelteRiaAxisValue.OutputSignal });
            var timestamp = DateTime.UtcNow;
            var statusWord = WelteRiaAxisClient.ParseStatusWord(Convert.ToInt32(vals[1]));

            var axis = Axis[axisIndex];
            axis.IsEnergized = statusWord.IsMotorEnabled;
            axis.IsGotoInProgress = _axisMotionHandler[axisIndex].MotionType == AxisMotionType.GotoFixed;
            axis.HasError = Convert.ToInt32(statusWord.ErrorCode) != 0;
            axis.ErrorDescription = "Motor error: " + statusWord.ErrorCode;
            axis.MotorCountsRaw = Convert.ToDouble(vals[0]);
            axis.MotorServoFollowingErrorCounts_TargetMinusActual = Convert.ToDouble(vals[2]);
            axis.CurrentAmps = Convert.ToDouble(vals[3]);
            axis.MotorPosition = axis.MotorCountsToAngle(axis.MotorCountsRaw);
            axis.StdPosition = axis.MotorPosition;
            axis.PositionTimestampUtc = timestamp;
        }
    }
}
