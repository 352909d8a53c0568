using System;
using System.Collections.Generic;
using System.Linq;

namespace TalviRen.Maths
{
    /// <summary>
    /// Linear interpolator class
    /// </summary>
    public class LinearInterpolator
    {
        /// <summary>
        /// Kept sorted by X whenever _isSorted is true. ValueAt sorts again lazily after an Add.
        /// </summary>
        private List<(double X, double Y)> _points;
        private bool _isSorted = true;

        public LinearInterpolator()
        {
            _points = new List<(double X, double Y)>();
            _isSorted = true;
        }

        public IEnumerable<(double X, double Y)> Points => _points;

        public LinearInterpolator(List<(double X, double Y)> points)
        {
            // Copies the caller's list, so later changes to it do not reach the interpolator.
            _points = points.OrderBy(p => p.X).ToList();
            _isSorted = true;
        }

        public void Clear()
        {
            // An empty interpolator makes ValueAt throw, because First() needs at least one point.
            _points.Clear();
        }

        /// <summary>
        /// Add a new x, y pair
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void Add(double x, double y)
        {
            _points.Add((x, y));
            _isSorted = false; // Mark as unsorted whenever a new point is added
        }

        /// <summary>
        /// Number of elements within the interpolator
        /// </summary>
        public int Count => _points.Count;

        /// <summary>
        /// Get the y-value for a particular x
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double ValueAt(double x)
        {
            // Ensure the points are sorted in ascending order of X
            if (!_isSorted)
            {
                // OrderBy is a stable sort, so points with the same X keep the order they were
                // added in.
                _points = _points.OrderBy(p => p.X).ToList();
                _isSorted = true;
            }

            // Handle edge cases where x is outside the defined range
            if (x <= _points.First().X)
            {
                return _points.First().Y;
            }
            else if (x >= _points.Last().X)
            {
                return _points.Last().Y;
            }

            // Linear interpolation for internal points
            for (int i = 0; i < _points.Count - 1; i++)
            {
                // Ends are inclusive, so a value of x on a shared point matches the earlier
                // interval first. Both intervals give the same y.
                if (x >= _points[i].X && x <= _points[i + 1].X)
                {
                    double x1 = _points[i].X;
                    double y1 = _points[i].Y;
                    double x2 = _points[i + 1].X;
                    double y2 = _points[i + 1].Y;

                    // Straight line intersecting points (x1, y1) and (x2, y2)
                    double dy = y2 - y1;
                    double dx = x2 - x1;
                    if (dx == 0)
                    {
                        // Handle the special case where (x1, y1) and (x2, y2) have the same X
                        // In this case, just return y1, because (x1 == x2 && x1 == x)
                        return y1;
                    }
                    return y1 + (y2 - y1) * ((x - x1) / (x2 - x1));
                }
            }

            throw new InvalidOperationException("Interpolation failed to find the appropriate interval.");
        }
    }
}
