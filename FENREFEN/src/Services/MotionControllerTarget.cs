using TalviRen.Maths;
using System;

namespace FENREFEN.Services
{
    // Describes a target that an axis can follow.
    // Assumes movement is linear
    class MotionControllerTarget
    {
        public DateTime ReferenceTimeUtc;
        public Angle[] AxisPosAtReferenceTime = new Angle[2];
        public Angle[] AxisRatePerSec = new Angle[2];
        public double MaxSecondsFromReferenceTime;

        // True if the target is current according to the requirements of the controller.
        public bool IsWithinTimeWindow => Math.Abs((DateTime.UtcNow - ReferenceTimeUtc).TotalSeconds) < MaxSecondsFromReferenceTime;

        // Get target position for the specified time
        public Angle PosAtTime(DateTime utc, Angle pos, Angle rate)
        {
            // Extrapolation is clamped to ±MaxSecondsFromReferenceTime, so a stale target holds
            // its last valid position instead of running away. E.g. max 5 s, 8 s after reference:
            // pos + rate*5.
            double extrapolateSec = (utc - ReferenceTimeUtc).TotalSeconds;
            if (extrapolateSec < -MaxSecondsFromReferenceTime)
                extrapolateSec = -MaxSecondsFromReferenceTime;
            if (extrapolateSec > MaxSecondsFromReferenceTime)
                extrapolateSec = MaxSecondsFromReferenceTime;
            // Linear model: position = reference position + rate * clamped seconds.
            return pos + (rate * extrapolateSec);
        }

        // Get the target position of an axis at the specified time
        public Angle AxisPosAtTime(int axis, DateTime utc)
        {
            // axis must be 0 or 1; other values throw IndexOutOfRangeException from the
            // two-element arrays.
            return PosAtTime(utc, AxisPosAtReferenceTime[axis], AxisRatePerSec[axis]);
        }

        // Figure out which [x] of [1, 2] axes to look at (0-based) as make sense. Throws if axis does not make
        // sense for a mount.
        public static int AxisToMountAxisNum(MotionControllerAxis axis)
        {
            int axisNum;
            switch (axis.Role)
            {
                case AxisRole.MountAxis0:
                    axisNum = 0;
                    break;
                case AxisRole.MountAxis1:
                    axisNum = 1;
                    break;
                default:
                    // Only the two mount axis roles map to a target index; any other role is
                    // rejected here rather than reading the wrong array slot.
                    throw new ArgumentException(string.Format("Unable to get moving target parameter for axis type {0}", axis.Role));
            }
            return axisNum;
        }
    }
}
