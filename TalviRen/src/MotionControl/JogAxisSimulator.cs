/*
 * Holds the state of one jogged axis as settable properties: limits, target velocity, position,
 * velocity, acceleration and elapsed time. Step takes an interval, or falls back to
 * DefaultSamplingInterval when given none.
 */
namespace TalviRen.MotionControl
{
    public class JogAxisSimulator
    {
        #region Constructors

        public JogAxisSimulator()
        {
            this.DefaultSamplingInterval = 0.001;
        }

        #endregion
        #region Fields

        #endregion
        #region Properties

        public double MaxVelocity { get; set; }
        public double MaxAcceleration { get; set; }
        public double Jerk { get; set; }
        public double TargetVelocity { get; set; }
        public double CurrentPosition { get; set; }
        public double CurrentVelocity { get; set; }
        public double CurrentAcceleration { get; set; }
        public double RunningTime { get; set; }
        public double DefaultSamplingInterval { get; set; }

        #endregion
        #region Methods

        public void Step()
        {
            // Parameterless steps all go through Step(double), so changing DefaultSamplingInterval
            // affects every later call.
            Step(DefaultSamplingInterval);
        }

        public void Step(double deltaTime)
        {
            // Gap still to close; positive when TargetVelocity exceeds CurrentVelocity (target 5,
            // current 2 gives 3).
            double deltaV = this.TargetVelocity - this.CurrentVelocity;
        }

        #endregion
    }
}
