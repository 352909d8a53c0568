/*
 * Defines the abstract axis operations a home search drives: reading status, jogging to a target
 * at a velocity, stopping, rewriting the encoder position and setting both software limits.
 */
namespace TalviRen.Hardware
{
    /// <summary>
    /// Result of GetStatus; the ACR adapter only ever fills the two software-limit flags, leaving
    /// the other fields at their defaults.
    /// </summary>
    public class FindHomeAxisAdapterStatus
    {
        public bool IsNegativeSoftwareLimitEnabled;
        public bool IsPositiveSoftwareLimitEnabled;
        public bool HomeSensor;
        public double Position;
        public bool IsMotorEnabled;
        public bool IsMoveInProgress;
        public string MotorError;
    }

    public abstract class FindHomeAxisAdapter
    {
        public abstract FindHomeAxisAdapterStatus GetStatus(params FindHomeAxisAdapterValueID[] values);

        public abstract void Stop();

        public abstract void Goto(double target, double vel);

        public abstract void SetEncoder(double position);

        public abstract void SetPositiveSoftwareLimitEnabled(bool isEnabled);

        public abstract void SetNegativeSoftwareLimitEnabled(bool isEnabled);

        public abstract void SetPositiveSoftwareLimitPosition(double value);

        public abstract void SetNegativeSoftwareLimitPosition(double value);
    }
}
