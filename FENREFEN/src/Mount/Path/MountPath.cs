using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TalviRen;
using TalviRen.Maths;

namespace FENREFEN.Mount.Path
{
    /// <summary>
    /// A list of coordinates for the mount to go to at specific times
    /// </summary>
    public class MountPath
    {
        public CoordType CoordType { get; private set; } = CoordType.RaDecApparent;
        private List<CoordPair> _mountPathPoints = new List<CoordPair>();
        private List<CoordPair> _mountPathPointsOrderedByTime;

        /// <summary>
        /// The coordinate type is fixed at construction; every point added later takes this type.
        /// </summary>
        public MountPath(CoordType coordType)
        {
            CoordType = coordType;
        }

        public MountPath Clone()
        {
            MountPath clone = new MountPath(CoordType);
            // Copies the point list but not the points themselves; the sorted cache starts empty
            // in the clone and is rebuilt on first use.
            clone._mountPathPoints = new List<CoordPair>(_mountPathPoints);
            return clone;
        }

        /// <summary>
        /// Parses the mount path from text, throwing FormatException if there is a problem with formatting.
        /// </summary>
        public static MountPath FromText(string text, CoordType coordType)
        {
            MountPath path = new MountPath(coordType);
            int lineNum = 0;
            // Splitting on newline alone leaves a trailing carriage return on Windows text, which
            // the Trim calls below remove before tokenizing.
            string[] lines = text.Split('\n');
            foreach (string line in lines)
            {
                lineNum++;

                // Allow empty lines, mostly to help with pasting multi-line data
                if (line.Trim() == "")
                {
                    continue;
                }

                // Fields are separated by one or more spaces; tabs are not separators, so a
                // tab-separated line counts as fewer than 3 fields.
                string[] tokens = Regex.Split(line.Trim(), @" +");
                if (tokens.Length != 3)
                {
                    throw new FormatException(string.Format("Error on line {0}: each line must have 3 fields, but this line had {1}", lineNum, tokens.Length));
                }

                double jd;
                Angle coord0;
                Angle coord1;
                try
                {
                    jd = StringUtil.ParseDoubleStrict(tokens[0]);                    
                    // Hour-angle style first fields (directional, apparent and J2000 RA/Dec) are read as
                    // h:m:s; every other coordinate type reads the first field as d:m:s. The
                    // second field is always d:m:s.
                    if (coordType == CoordType.Directional || coordType == CoordType.RaDecApparent || coordType == CoordType.RaDec2000)
                    {
                        coord0 = Angle.FromHms(tokens[1]);
                    }
                    else
                    {
                        coord0 = Angle.FromDms(tokens[1]);
                    }
                    coord1 = Angle.FromDms(tokens[2]);
                }
                catch (Exception)
                {
                    // Any parse failure is reported with the line number only; the inner exception
                    // is dropped.
                    throw new FormatException(string.Format("Error on line {0}: invalid numeric format", lineNum));
                }

                // Points need not be in time order; Get sorts them.
                path.Add(jd, coord0, coord1);
            }

            return path;
        }

        public List<CoordPair> MountPathPointsOrderedByTime
        {
            get
            {
                // The sorted copy is built lazily and cleared by every mutation, so Add and Clear
                // must keep setting it to null.
                if (_mountPathPointsOrderedByTime == null)
                {
                    _mountPathPointsOrderedByTime = _mountPathPoints.OrderBy(p => p.JulianDay).ToList();
                }
                return _mountPathPointsOrderedByTime;
            }
            private set { _mountPathPointsOrderedByTime = value; }
        }

        public int NumPoints
        {
            get { return _mountPathPoints.Count; }
        }

        public void Clear()
        {
            _mountPathPoints.Clear();
            _mountPathPointsOrderedByTime = null;
        }

        public void Add(double jd, Angle coord0, Angle coord1)
        {
            CoordPair newPoint = new CoordPair(CoordType, coord0, coord1, jd);
            _mountPathPoints.Add(newPoint);
            _mountPathPointsOrderedByTime = null;
        }

        /// <summary>
        /// Gets the mount position for the specified date/time, using linear interpolation between points.
        /// </summary>
        public CoordPair Get(double julianDay)
        {
            // At least two points are required even though the clamping branches below would only
            // need one.
            if (MountPathPointsOrderedByTime.Count < 2)
            {
                throw new InvalidOperationException("Path must have at least two points");
            }

            CoordPairLinearInterpolator interpolator = new CoordPairLinearInterpolator();
            interpolator.JulianDay = julianDay;

            // Try to find the two points which the given julian day is in between
            int previousIndex = 0;
            // Finds the first point strictly later than julianDay. Points with equal times land
            // before it, so a query exactly on a point uses that point as the previous one with
            // factor 0.
            while (previousIndex < MountPathPointsOrderedByTime.Count && MountPathPointsOrderedByTime[previousIndex].JulianDay <= julianDay)
            {
                previousIndex++;
            }

            if (previousIndex == 0)
            {
                // Not found, because it's before the first one
                interpolator.PreviousPoint = null;
                interpolator.NextPoint = MountPathPointsOrderedByTime[previousIndex];
                // Before the first point the position is held at the first point rather than
                // extrapolated.
                interpolator.InterpolationFactor = 1;
            }
            else if (previousIndex == MountPathPointsOrderedByTime.Count)
            {
                // Not found, because it's after the last one
                interpolator.PreviousPoint = MountPathPointsOrderedByTime[previousIndex - 1];
                interpolator.NextPoint = null;
                // After the last point the position is held at the last point.
                interpolator.InterpolationFactor = 0;
            }
            else
            {
                interpolator.PreviousPoint = MountPathPointsOrderedByTime[previousIndex - 1];
                interpolator.NextPoint = MountPathPointsOrderedByTime[previousIndex];
                double jdRange = interpolator.NextPoint.JulianDay - interpolator.PreviousPoint.JulianDay;
                double jdDifference = julianDay - interpolator.PreviousPoint.JulianDay;
                // Example: points at JD 10 and 12, query 10.5 gives factor 0.25. Duplicate times
                // never reach here with a zero range, because the scan passes all equal points.
                interpolator.InterpolationFactor = jdDifference / jdRange;
            }

            return new CoordPair(CoordType, interpolator.Coord0, interpolator.Coord1, julianDay);
        }
    }
}
