/*
 * When a sky target is set, works out a route around the Sun and makes the mount follow it. The
 * target and the Sun are turned into axis positions in one wrap range and handed, with clamped
 * limits and hardstops, to SolarAvoider, whose inner waypoints are queued. Each update,
 * FollowWaypoints swaps the target for the first queued waypoint not yet reached, so the mount
 * visits them in order before the real target. Both methods share the queue, and planning empties
 * it first.
 */
using System;
using System.Collections.Generic;
using TalviRen.Astro;
using Angle = TalviRen.Maths.Angle;

namespace FENREFEN.Mount
{
    /// <summary>
    /// Solar avoidance: a slew to a new target first passes through the waypoints SolarAvoider
    /// finds around the Sun.
    /// </summary>
    public partial class MountManager
    {
        private Queue<SlewWaypoint> _waypoints = new Queue<SlewWaypoint>();

        partial void PlanSolarAvoidance()
        {
            // Emptying first means a disabled or failed plan leaves no route from an earlier
            // target.
            _waypoints.Clear();
            if (!SolarAvoidanceEnabled)
                return;
            DateTime utc = DateTime.UtcNow;
            double jd = AstroTime.JulianDay(utc);
            double lst = Lmst(jd).Rads;
            TargetAxes(utc, out double targetAxis0, out double targetAxis1, out _);
            // The Sun's axis 0 is reranged the same way, so both lie in [AzmWrapMinLimit, +360);
            // with a limit of -180, 270 becomes -90.
            targetAxis0 = Angle.FromDegs(targetAxis0).RerangeDegs(AzmWrapMinLimit.Degs).Degs;
            RaDec sun = new Sun().GetRaDec(jd);
            PxpCore.AppToEnc(lst, jd, sun.Ra.Rads, sun.Dec.Rads, Tsign(sun.Ra.Rads, lst), out double sunTheta, out double sunPhi);
            var axis0 = MotionController.Axis[0];
            var axis1 = MotionController.Axis[1];
            var avoider = new SolarAvoider();
            avoider.SolarAvoidanceRadiusDegs = SolarAvoidanceRadius.Degs;
            // Axis limits are narrowed to that wrap range and to ±90 on axis 1; hardstops lie 30
            // and 6 degrees beyond them.
            avoider.Axis0NegativeLimitDegs = Math.Max(axis0.EffectiveNegativeLimit.Degs, AzmWrapMinLimit.Degs);
            avoider.Axis0PositiveLimitDegs = Math.Min(axis0.EffectivePositiveLimit.Degs, AzmWrapMinLimit.Degs + 360);
            avoider.Axis1NegativeLimitDegs = Math.Max(axis1.EffectiveNegativeLimit.Degs, -90);
            avoider.Axis1PositiveLimitDegs = Math.Min(axis1.EffectivePositiveLimit.Degs, 90);
            avoider.Axis0NegativeHardstopDegs = avoider.Axis0NegativeLimitDegs - 30;
            avoider.Axis0PositiveHardstopDegs = avoider.Axis0PositiveLimitDegs + 30;
            avoider.Axis1NegativeHardstopDegs = avoider.Axis1NegativeLimitDegs - 6;
            avoider.Axis1PositiveHardstopDegs = avoider.Axis1PositiveLimitDegs + 6;
            Angle sunAxis0 = Angle.FromRads(sunPhi).RerangeDegs(AzmWrapMinLimit.Degs);
            List<SlewWaypoint> waypoints = avoider.GetWaypoints(axis0.MotorPosition, axis1.MotorPosition,
                Angle.FromDegs(targetAxis0), Angle.FromDegs(targetAxis1), sunAxis0, Angle.FromRads(sunTheta));
            // A null result means no route, so the slew goes straight to the target.
            if (waypoints == null)
            {
                _log.Warn("Solar avoidance found no route; slewing directly");
                return;
            }
            // The first and last waypoints are the start and end cells.
            for (int i = 1; i < waypoints.Count - 1; i++)
                _waypoints.Enqueue(waypoints[i]);
            _log.Info($"Solar avoidance: {_waypoints.Count} waypoints");
        }

        partial void FollowWaypoints(ref double axis0Degs, ref double axis1Degs, ref double rate0, ref double rate1)
        {
            while (_waypoints.Count > 0)
            {
                SlewWaypoint next = _waypoints.Peek();
                double d0 = next.Axis0Pos.Degs - MotionController.Axis[0].MotorPosition.Degs;
                double d1 = next.Axis1Pos.Degs - MotionController.Axis[1].MotorPosition.Degs;
                // Reached means within the waypoint's radius in axis degrees: d0 = 3 and d1 = 4
                // give 5, which is still outside a radius of 2.
                if (Math.Sqrt(d0 * d0 + d1 * d1) > next.Radius.Degs)
                {
                    axis0Degs = next.Axis0Pos.Degs;
                    axis1Degs = next.Axis1Pos.Degs;
                    // Zero rates make the controller hold the waypoint instead of running on along
                    // it.
                    rate0 = 0;
                    rate1 = 0;
                    return;
                }
                // Once the queue is empty, the real target passes through unchanged.
                _waypoints.Dequeue();
            }
        }
    }
}
