/*
 * Plans a sun-avoiding slew as a list of waypoints. GetWaypoints covers the span between the axis
 * hardstops with a grid of 6-degree cells. It blocks and weights any cell near the sun or lying
 * wholly beyond a soft axis limit. An A* search then runs from the telescope's cell to the
 * target's cell, and the simplified path becomes waypoints at cell centres. Both grids are rebuilt
 * on every call, so the public degree fields must be set beforehand.
 */
using TalviRen.Astro;
using TalviRen.Maths;
using TalviRen.PathFinding;
using VelriNor;
using System;
using System.Collections.Generic;

namespace FENREFEN.Mount
{
    internal class SolarAvoider
    {
        /// <summary>
        /// Grid geometry and its matching node grid, replaced on each call to GetWaypoints.
        /// </summary>
        private TalviRen.PathFinding.SkyGrid _skyGrid;
        private TalviRen.PathFinding.PathfindingGrid _pathFindingGrid;
        private TalviRen.Astro.HaDec _startPos;
        private TalviRen.Astro.HaDec _endPos;

        /// <summary>
        /// A cell is blocked when its centre lies closer than this many degrees to the sun.
        /// </summary>
        public double SolarAvoidanceRadiusDegs = 30;
        /// <summary>
        /// Hardstops set the extent of the grid itself, so no cell lies outside them.
        /// </summary>
        public double Axis0NegativeHardstopDegs = 0;
        public double Axis0PositiveHardstopDegs = 0;
        public double Axis1NegativeHardstopDegs = 0;
        public double Axis1PositiveHardstopDegs = 0;
        /// <summary>
        /// Limits only block cells whose whole bounding box lies past them, so a cell straddling a
        /// limit stays passable.
        /// </summary>
        public double Axis0NegativeLimitDegs = 0;
        public double Axis0PositiveLimitDegs = 0;
        public double Axis1NegativeLimitDegs = 0;
        public double Axis1PositiveLimitDegs = 0;

        private void Log(string text)
        {
            System.Diagnostics.Trace.WriteLine(text);
        }

        /// <summary>
        /// Returns null when the search throws or finds no path, otherwise one waypoint per node of
        /// the simplified path.
        /// </summary>
        public List<SlewWaypoint> GetWaypoints(Angle teleAxis0,Angle teleAxis1, Angle targetAxis0,Angle targetAxis1, Angle sunAxis0, Angle sunAxis1)
        {
            List<SlewWaypoint> waypoints = new List<SlewWaypoint>();

            HaDec currentPos = new HaDec(teleAxis0, teleAxis1);
            HaDec goalPos = new HaDec(targetAxis0, targetAxis1);

            double cellSizeDegs = 6;

            _skyGrid = new TalviRen.PathFinding.SkyGrid(cellSizeDegs, cellSizeDegs, Axis0NegativeHardstopDegs, Axis0PositiveHardstopDegs, Axis1NegativeHardstopDegs, Axis1PositiveHardstopDegs);
            _pathFindingGrid = new TalviRen.PathFinding.PathfindingGrid(_skyGrid.NumXBoxes, _skyGrid.NumYBoxes);

            Log($"Sun axis0={sunAxis0.Degs} axis1={sunAxis1.Degs}");

            for (int y =0;y < _skyGrid.NumYBoxes;y++)
            {
                for (int x=0; x < _skyGrid.NumXBoxes;x++)
                {
                    _skyGrid.IndexToMidPosition(x,y, out double midAxis0, out double midAxis1);
                    // Out arguments come back as axis0 minimum, axis1 maximum, axis0 maximum,
                    // axis1 minimum, so the names follow that order.
                    _skyGrid.IndexToBoundingBox(x, y, out double axis0Min, out double axis1Max, out double axis0Max, out double axis1Min);
                    Angle axis0 = Angle.FromDegs(midAxis0);
                    Angle axis1 = Angle.FromDegs(midAxis1);

                    bool impassable = false;
                    float weight = 0;

                    Angle sunDist = Angle.SphericalDistance(sunAxis0, sunAxis1, axis0, axis1);
                    if (sunDist.Degs < SolarAvoidanceRadiusDegs)
                    {
                        impassable = true;
                        // The weight rises toward the sun: a centre 20 degrees away gives 9800 and
                        // one 5 degrees away gives 9950.
                        weight += 10000f - 10f * (float)sunDist.Degs;
                    }

                    if (axis1Max < Axis1NegativeLimitDegs)
                    {
                        impassable = true;
                        // Adds how far the box's nearest edge lies past the limit: a limit of -80
                        // with axis1Max -86 adds 6.
                        weight += (float)(Axis1NegativeLimitDegs - axis1Max);
                    }

                    if (axis1Min > Axis1PositiveLimitDegs)
                    {
                        impassable = true;
                        weight += (float)(axis1Min - Axis1PositiveLimitDegs);
                    }

                    if (axis0Max < Axis0NegativeLimitDegs)
                    {
                        impassable = true;
                        weight += (float)(Axis0NegativeLimitDegs - axis0Max);
                    }

                    if (axis0Min > Axis0PositiveLimitDegs)
                    {
                        impassable = true;
                        weight += (float)(axis0Min - Axis0PositiveLimitDegs);
                    }

                    // A cell can breach several rules at once, and its weights then add up.
                    var node = _pathFindingGrid.Nodes[x, y];
                    node.IsWalkable = !impassable;
                    node.Weight = weight;
                }
            }

            // Start and end cells are taken from the actual positions, not from cell centres.
            _skyGrid.PositionToIndexes(teleAxis0.Degs, teleAxis1.Degs, out int startIndexX, out int startIndexY);
            _skyGrid.PositionToIndexes(targetAxis0.Degs, targetAxis1.Degs, out int endIndexX, out int endIndexY);

            var stopwatch = System.Diagnostics.Stopwatch.StartNew();

            AStarPathFinder pathFinder = new AStarPathFinder();
            // With no heuristic, the search expands by cost alone, like Dijkstra's algorithm.
            pathFinder.Heuristic = AStarHeuristics.NoHeuristic;
            pathFinder.BeginSearchAtEndpoint = false;
            // The telescope may already sit in a blocked cell, near the sun or past a limit, and
            // the search must still leave it.
            pathFinder.AllowStartingInsideObstacle = true;
            pathFinder.MaxIterations = 999999;
            pathFinder.TurnPenalty=1f;

            List<PathfindingNode> path;

            try
            {
                path = pathFinder.FindPath(startIndexX, startIndexY, endIndexX, endIndexY, _pathFindingGrid);
                Log($"Visited {pathFinder.NumVisitedNodes} nodes. Final cost: {pathFinder.FinalCost}");
            }
            catch (Exception ex)
            {
                Log($"Error: {ex.Message}");
                // Null tells the caller there is no planned route; the timing is not logged on
                // this path.
                return null;
            }

            stopwatch.Stop();

            Log($"Found path in {stopwatch.Elapsed.TotalMilliseconds} ms");

            if (path==null)
            {
                Log($"No path found");
                return null;
            }

            List<PathfindingNode> path2 = AStarPathFinder.SimplifyPath(path);

            foreach (PathfindingNode node in path2)
            {
                SlewWaypoint waypoint = new SlewWaypoint();
                _skyGrid.IndexToMidPosition(node.X, node.Y, out double axis0, out double axis1);
                waypoint.Axis0Pos = Angle.FromDegs(axis0);
                waypoint.Axis1Pos = Angle.FromDegs(axis1);
                // Each waypoint gets the same fixed 5-degree radius.
                waypoint.Radius = Angle.FromDegs(5);

                waypoints.Add(waypoint);

            }

            return waypoints;
        }
    }
}
