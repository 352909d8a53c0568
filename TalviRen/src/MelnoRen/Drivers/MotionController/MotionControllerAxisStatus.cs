/*
 * Holds one snapshot of a motion-controller axis: controller clock time, motor and axis encoder
 * positions in ticks, following error, limit and home sensor states, calibration flag and motor
 * current in amps.
 */
namespace MelnoRen.Drivers.MotionController
{
    public class MotionControllerAxisStatus
    {
        public double ControllerClockSeconds { get; private set; }
        public double MotorEncoderPositionTicks { get; private set; }
        public double AxisEncoderPositionTicks { get; set; }
        public double AxisEncoderTicksPerRev { get; set; }
        public double MotorFollowingErrorTicks { get; set; }
        public bool NegativeLimitSensorTiggered { get; set; }
        public bool PositiveLimitSensorTriggered { get; set; }
        public bool IsPositionCalibrated { get; set; }
        public object HomeSensorState { get; set; }
        public double MotorCurrentAmps { get; set; }
    }
}
