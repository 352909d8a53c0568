using System;
using TalviRen.Maths;

namespace TalviRen.MotionControl
{
    public class TrapezoidMotionProfile
    {
        /// <summary>
        /// Speed from which constant deceleration stops exactly at the target, v = sqrt(2*d*a),
        /// signed toward the target. Example: d = -8, a = 4 gives -8.
        /// </summary>
        public static double MaxVelocityDecelerateToTarget(double maxDeceleration, double distanceToTarget)
        {
            int targetDirection = Math.Sign(distanceToTarget);
            distanceToTarget = Math.Abs(distanceToTarget);
            maxDeceleration = Math.Abs(maxDeceleration);

            return targetDirection * Math.Sqrt(2 * distanceToTarget * maxDeceleration);
        }

        /// <summary>
        /// Steps one tick toward the target, limiting velocity change to acceleration*deltaTime and
        /// speed to maxDesiredAbsVelocity. deltaTime must be nonzero, as it divides the distance.
        /// </summary>
        public static void TrapezoidNext(double currentPosition, double currentVelocity, double targetPosition, double maxDesiredAbsVelocity, double acceleration, double deltaTime, out double newPosition, out double newVelocity, out bool isFinished)
        {
            isFinished = false;

            double distanceToTarget = targetPosition - currentPosition;

            double deltaVelocity = acceleration * deltaTime;
            double lowVelocity = currentVelocity - deltaVelocity;
            double highVelocity = currentVelocity + deltaVelocity;

            // if velocity was greater than our desired max velocity, we limit movement to go to max velocity
            if (highVelocity > maxDesiredAbsVelocity)
            {
                // Taking the max with lowVelocity keeps the window non-empty when already above
                // the limit, so speed drops by at most one tick's worth per step.
                highVelocity = Math.Max(lowVelocity, maxDesiredAbsVelocity);
            }
            if (lowVelocity < -maxDesiredAbsVelocity)
            {
                lowVelocity = Math.Min(highVelocity, -maxDesiredAbsVelocity);
            }

            // Velocity that lands exactly on the target within this tick.
            double maxVelocityToDecelerateToTarget = distanceToTarget / deltaTime;

            // if maximum velocity we need to travel to destination in this tick within our accelerator limits
            // then we set that to our velocity and we are done
            bool velocityBetweenLowAndHighBounds = (maxVelocityToDecelerateToTarget >= lowVelocity) && (maxVelocityToDecelerateToTarget <= highVelocity);
            bool lessThanDeltaVelocity = (Math.Abs(maxVelocityToDecelerateToTarget) < deltaVelocity);
            // Snap to the target only when that velocity is reachable this tick and small enough
            // to stop from, e.g. distance 0.01, dt 0.1, a*dt 0.5 gives 0.1, which qualifies.
            if (velocityBetweenLowAndHighBounds && lessThanDeltaVelocity)
            {
                newVelocity = maxVelocityToDecelerateToTarget;
                newPosition = targetPosition;
                isFinished = true;
            }
            else
            {
                // if we need to start decelerating to get there
                double newPositionWithSameVelocity = currentPosition + currentVelocity * deltaTime;
                double distanceToTargetNew = targetPosition - newPositionWithSameVelocity;
                double maxVelocityToStayOnPath = MaxVelocityDecelerateToTarget(acceleration, distanceToTargetNew);
                newVelocity = MathUtil.Clamp(maxVelocityToStayOnPath, lowVelocity, highVelocity);

                double distanceToTravel = deltaTime * newVelocity;
                newPosition = currentPosition + distanceToTravel;
            }
        }
    }
}
