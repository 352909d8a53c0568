using Angle = TalviRen.Maths.Angle;

namespace FENREFEN.Mount
{
    /// <summary>
    /// A point (axis positions) that a slew passes through; it counts as passed once both axes
    /// are within Radius of it.
    /// </summary>
    public class SlewWaypoint
    {
        public Angle Axis0Pos;
        public Angle Axis1Pos;
        public Angle Radius;
    }
}
