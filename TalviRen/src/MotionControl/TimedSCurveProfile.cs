/*
 * Advances a one-axis motion through a schedule of constant-jerk phases in fixed time steps,
 * integrating jerk into acceleration, velocity and position. The caller sets the nine phase
 * durations T0 to T8. Step picks the jerk for the phase that holds CurrentTime and updates the
 * Current* state in place, so that state must be reset before the object is reused. Step returns
 * false once CurrentTime reaches the sum of all durations.
 */
using System.Linq;
using TalviRen.Maths;

namespace TalviRen.MotionControl
{
    public class TimedSCurveProfile
    {
        public double Jerk { get; set; }
        public double MaxAcceleration { get; set; }
        public double MaxVelocity { get; set; }
        public double CurrentJerk { get; set; }

        public double CurrentAcceleration { get; set; }
        public double CurrentVelocity { get; set; }
        public double CurrentPosition { get; set; }
        public double CurrentTime { get; set; }

        public double T0 { get; set; }
        public double T1 { get; set; }
        public double T2 { get; set; }
        public double T3 { get; set; }
        public double T4 { get; set; }
        public double T5 { get; set; }
        public double T6 { get; set; }
        public double T7 { get; set; }
        public double T8 { get; set; }

        /// <summary>
        /// Recomputed from all nine durations on every read.
        /// </summary>
        public double EndTime { get { return new[]{T0, T1, T2, T3, T4, T5, T6, T7, T8}.Sum(); } }

        public bool Step(double deltaTime)
        {
            // By phase, the jerk runs 0, +J, 0, -J, 0, -J, 0, +J, 0; the bounds are running sums,
            // so a zero-length phase is skipped. E.g. with T0 = 0, T1 = 1 and Jerk 2, the jerk at
            // time 0.5 is 2.
            if (CurrentTime < Sum(T0))
                CurrentJerk = 0;
            else if (CurrentTime < Sum(T0, T1))
                CurrentJerk = Jerk;
            else if (CurrentTime < Sum(T0, T1, T2))
                CurrentJerk = 0;
            else if (CurrentTime < Sum(T0, T1, T2, T3))
                CurrentJerk = -Jerk;
            else if (CurrentTime < Sum(T0, T1, T2, T3, T4))
                CurrentJerk = 0;
            else if (CurrentTime < Sum(T0, T1, T2, T3, T4, T5))
                CurrentJerk = -Jerk;
            else if (CurrentTime < Sum(T0, T1, T2, T3, T4, T5, T6))
                CurrentJerk = 0;
            else if (CurrentTime < Sum(T0, T1, T2, T3, T4, T5, T6, T7))
                CurrentJerk = Jerk;
            else if (CurrentTime < Sum(T0, T1, T2, T3, T4, T5, T6, T7, T8))
                CurrentJerk = 0;
            else
                return false;

            // Each update uses the value just computed: with jerk 2 and dt 0.1 from rest, the
            // first step gives acceleration 0.2, velocity 0.02 and position 0.002.
            CurrentAcceleration += CurrentJerk * deltaTime;
            // this is important, as we can get non-symetric acceleration from integration error, which can accumulate in position
            if (MaxAcceleration != 0)
                CurrentAcceleration = MathUtil.Clamp(CurrentAcceleration, -MaxAcceleration, MaxAcceleration);

            // A limit of zero turns off the clamp, for acceleration and for velocity alike.
            CurrentVelocity += CurrentAcceleration * deltaTime;
            if (MaxVelocity != 0)
                CurrentVelocity = MathUtil.Clamp(CurrentVelocity, -MaxVelocity, MaxVelocity);

            CurrentPosition += CurrentVelocity * deltaTime;
            // Time moves on after the state, so each step's phase comes from the time at its
            // start, and the last step can pass EndTime.
            CurrentTime += deltaTime;
            
            return true;
        }

        double Sum(params double[] args)
        {
            return args.Sum();
        }
    }
}
