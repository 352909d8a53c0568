using System;

namespace TalviRen.Maths
{
    /// <summary>
    /// Computes rectangles that enclose a triangle or a thick line segment. The input must have at
    /// least 2 or 3 points.
    /// </summary>
    public class MinimumBoundingRectangle
    {
        /// <summary>
        /// Changes the caller's array in place: the points come back translated and rotated.
        /// </summary>
        public static (double, double)[] FindBoundingRectangleForTriangle((double, double)[] points)
        {
            // step one, translate the points to the origin
            double translationX = points[0].Item1;
            double translationY = points[0].Item2;
            for (int i = 0; i < points.Length; i++)
            {
                points[i].Item1 -= translationX;
                points[i].Item2 -= translationY;
            }

            // step two, rotate around the origin so that one line of the triangle is aligned with the x axis
            double rotationAngle = Math.Atan2(points[1].Item2, points[1].Item1);
            points[1] = RotatePoint(points[1], -rotationAngle);
            points[2] = RotatePoint(points[2], -rotationAngle);
            // now 'min x' point is at (points[0].Item1, points[0].Item2), and maybe also point[2].
            // maybe 'max x' point is at (point[1].Item1, points[0].Item2) and maybe also at point[2].

            (double, double) q1 = (Math.Min(points[0].Item1, points[2].Item1), points[0].Item2);
            (double, double) q2 = (Math.Max(points[1].Item1, points[2].Item1), points[0].Item2);
            (double, double) q3 = (q2.Item1, points[2].Item2);
            (double, double) q4 = (q1.Item1, points[2].Item2);

            // unrotate the points back
            q1 = RotatePoint(q1, rotationAngle);
            q2 = RotatePoint(q2, rotationAngle);
            q3 = RotatePoint(q3, rotationAngle);
            q4 = RotatePoint(q4, rotationAngle);

            (double, double)[] retVal = new (double, double)[] { q1, q2, q3, q4 };

            // translate the points back
            for (int i = 0; i < retVal.Length; i++)
            {
                retVal[i].Item1 += translationX;
                retVal[i].Item2 += translationY;
            }

            return retVal;
        }

        /// <summary>
        /// Also changes the caller's array. The rectangle extends width/2 to each side of the
        /// segment from points[0] to points[1], with no extension past the ends.
        /// </summary>
        public static (double, double)[] MakeBoundingRectangleAroundLine((double, double)[] points, double width)
        {
            // step one, translate the points to the origin
            double translationX = points[0].Item1;
            double translationY = points[0].Item2;
            for (int i = 0; i < points.Length; i++)
            {
                points[i].Item1 -= translationX;
                points[i].Item2 -= translationY;
            }

            // step two, rotate around the origin so that line goes directly in the +x direction.
            double rotationAngle = Math.Atan2(points[1].Item2, points[1].Item1);
            points[1] = RotatePoint(points[1], -rotationAngle);

            (double, double) q1 = (points[0].Item1, width / 2);
            (double, double) q2 = (points[1].Item1, width / 2);
            (double, double) q3 = (points[1].Item1, -width / 2);
            (double, double) q4 = (points[0].Item1, -width / 2);

            // unrotate the points back
            q1 = RotatePoint(q1, rotationAngle);
            q2 = RotatePoint(q2, rotationAngle);
            q3 = RotatePoint(q3, rotationAngle);
            q4 = RotatePoint(q4, rotationAngle);

            (double, double)[] retVal = new (double, double)[] { q1, q2, q3, q4 };

            // translate the points back
            for (int i = 0; i < retVal.Length; i++)
            {
                retVal[i].Item1 += translationX;
                retVal[i].Item2 += translationY;
            }

            return retVal;
        }

        /// <summary>
        /// Rotates counter-clockwise about the origin by angle radians.
        /// </summary>
        public static (double, double) RotatePoint((double, double) point, double angle)
        {
            double cosTheta = Math.Cos(angle);
            double sinTheta = Math.Sin(angle);
            double xRotated = point.Item1 * cosTheta - point.Item2 * sinTheta;
            double yRotated = point.Item1 * sinTheta + point.Item2 * cosTheta;
            return (xRotated, yRotated);
        }
    }
}
