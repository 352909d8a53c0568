using System;

using NLog;

using TalviRen.Maths;

namespace FENREFEN.Services.MotionControllerService {
    internal class LinearPositionGenerator : IPositionGenerator {
        public DateTime ReferenceTimeUtc; // time at which generator has the start position
        public Angle AxisPosAtReferenceTime; // start position of generator
        public Angle AxisRatePerSec; // rate of change of position

        /// <summary>
        /// Absolute maximum amount of time to spend away from the zero = at-time position.
        /// </summary>
        /// <remarks>
        /// A negative value means "forever".
        /// </remarks>
        public double MaxSecondsFromReferenceTime;

        /// <summary>
        /// Create a generator to go to a target position at a given rate, starting from a given
        /// position and time.
        /// </summary>
        public LinearPositionGenerator(DateTime utc, Angle posAtReferenceTime, Angle ratePerSec, double maxSeconds = -1) {
            ReferenceTimeUtc = utc;
            AxisPosAtReferenceTime = posAtReferenceTime;
            AxisRatePerSec = ratePerSec;
            MaxSecondsFromReferenceTime = maxSeconds;
        }

        /// <summary>
        /// True if we are still within the "safe to use" time window for predictive locations.
        /// </summary>
        public bool IsWithinTimeWindow {
            get {
                // A negative limit means there is no window, so every time is accepted.
                if (MaxSecondsFromReferenceTime < 0) {
                    return true;
                }

                // Abs makes the window apply both before and after the reference time.
                return Math.Abs((DateTime.UtcNow - ReferenceTimeUtc).TotalSeconds) < MaxSecondsFromReferenceTime;
            }
        }

        /// <summary>
        /// Calculate corresponding command position and velocity at the specified time.
        /// </summary>
        /// <remarks>
        /// Calculations to ensure the response is constraied to a window around the ReferenceTimeUtc.
        /// <para/>
        /// If the reference time is exceeded (either forward or backward in time), the returned
        /// position and velocity are not allowed to go past a maximum position and velocity. In practice this
        /// means when the reference time is exceeded, the command position is stopped at the corresponding
        /// position at the time limit.
        /// </remarks>
        public void PosVelAtUtcTime(DateTime utc, out Angle pos, out Angle vel) {
            // Seconds from the reference time
            double dtSeconds = (utc - ReferenceTimeUtc).TotalSeconds;

            // Clamping to the window freezes both position and velocity at the window edge.
            vel = AxisRatePerSec;
            if (MaxSecondsFromReferenceTime >= 0) {
                if (dtSeconds < -MaxSecondsFromReferenceTime) {
                    dtSeconds = -MaxSecondsFromReferenceTime;
                    vel = Angle.Zero; // No longer moving since we cannot predict it
                }

                if (dtSeconds > MaxSecondsFromReferenceTime) {
                    dtSeconds = MaxSecondsFromReferenceTime;
                    vel = Angle.Zero; // No longer moving since we cannot predict it
                }
            }

            // Example: at 10 deg, 0.5 deg/s, 30 s limit and a request 40 s later, the result is 25
            // deg with zero velocity.
            pos = AxisPosAtReferenceTime + AxisRatePerSec * dtSeconds;
        }
    }
}
