using System;
using System.Collections.Generic;

namespace TalviRen.PathFinding
{
	/// <summary>Estimated remaining cost from (x, y) to the goal; it must not overestimate.</summary>
	public delegate float AStarHeuristic(int x, int y, int goalX, int goalY);

	public static class AStarHeuristics
	{
		/// <summary>No estimate: the search expands by cost so far alone (Dijkstra).</summary>
		public static float NoHeuristic(int x, int y, int goalX, int goalY)
		{
			return 0f;
		}
	}

	/// <summary>
	/// A* search over a PathfindingGrid, moving to the 8 neighbours (diagonals cost sqrt 2 and may
	/// not cut the corner of an unwalkable node). Entering a node also costs its Weight, and each
	/// change of direction costs TurnPenalty.
	/// </summary>
	public class AStarPathFinder
	{
		private static readonly int[] Dx = { 1, 1, 0, -1, -1, -1, 0, 1 };
		private static readonly int[] Dy = { 0, 1, 1, 1, 0, -1, -1, -1 };

		private bool _escaping;

		public AStarHeuristic Heuristic { get; set; } = AStarHeuristics.NoHeuristic;

		/// <summary>Search from the end back to the start (the path returned still runs start to end).</summary>
		public bool BeginSearchAtEndpoint { get; set; }

		/// <summary>
		/// If the start node is unwalkable, the path may leave it through other unwalkable nodes
		/// (paying their Weight); once on walkable nodes it stays on them.
		/// </summary>
		public bool AllowStartingInsideObstacle { get; set; }

		public int MaxIterations { get; set; } = 100000;
		public float TurnPenalty { get; set; }
		public int NumVisitedNodes { get; private set; }
		public float FinalCost { get; private set; }

		/// <summary>
		/// The nodes from start to end, both included, or null if no path exists. Throws if an
		/// index lies off the grid or the search runs past MaxIterations.
		/// </summary>
		public List<PathfindingNode> FindPath(int startX, int startY, int endX, int endY, PathfindingGrid grid)
		{
			if (!grid.Contains(startX, startY) || !grid.Contains(endX, endY))
				throw new ArgumentOutOfRangeException("Start or end lies outside the grid");
			PathfindingNode start = grid.Nodes[startX, startY], end = grid.Nodes[endX, endY];
			_escaping = AllowStartingInsideObstacle && !start.IsWalkable;
			if ((!start.IsWalkable && !_escaping) || !end.IsWalkable)
				return null;
			if (BeginSearchAtEndpoint)
			{
				PathfindingNode t = start;
				start = end;
				end = t;
			}

			foreach (PathfindingNode n in grid.Nodes)
			{
				n.CostFromStart = 0;
				n.Parent = null;
				n.IsOpen = n.IsClosed = false;
				n.QueueIndex = -1;
			}
			NumVisitedNodes = 0;
			FinalCost = 0;

			var open = new NodePriorityQueue();
			start.EstimatedTotalCost = Heuristic(start.X, start.Y, end.X, end.Y);
			start.IsOpen = true;
			open.Add(start);
			while (!open.IsEmpty)
			{
				if (NumVisitedNodes >= MaxIterations)
					throw new InvalidOperationException("No path found within " + MaxIterations + " iterations");
				PathfindingNode current = open.Pop();
				current.IsOpen = false;
				current.IsClosed = true;
				NumVisitedNodes++;
				if (current == end)
				{
					FinalCost = current.CostFromStart;
					var path = new List<PathfindingNode>();
					for (PathfindingNode n = current; n != null; n = n.Parent)
						path.Add(n);
					if (!BeginSearchAtEndpoint)
						path.Reverse();
					return path;
				}

				for (int d = 0; d < 8; d++)
				{
					int x = current.X + Dx[d], y = current.Y + Dy[d];
					if (!grid.Contains(x, y))
						continue;
					PathfindingNode next = grid.Nodes[x, y];
					if (next.IsClosed || !CanEnter(current, next))
						continue;
					bool diagonal = Dx[d] != 0 && Dy[d] != 0;
					if (diagonal && (!CanEnter(current, grid.Nodes[x, current.Y]) || !CanEnter(current, grid.Nodes[current.X, y])))
						continue;
					float cost = current.CostFromStart + (diagonal ? 1.41421356f : 1f) + next.Weight;
					if (current.Parent != null && (current.X - current.Parent.X != Dx[d] || current.Y - current.Parent.Y != Dy[d]))
						cost += TurnPenalty;
					if (next.IsOpen && cost >= next.CostFromStart)
						continue;
					next.CostFromStart = cost;
					next.Parent = current;
					next.EstimatedTotalCost = cost + Heuristic(x, y, end.X, end.Y);
					if (next.IsOpen)
						open.ValueChanged(next);
					else
					{
						next.IsOpen = true;
						open.Add(next);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Walkable nodes always; unwalkable ones only while leaving the obstacle the start lies in
		/// (searching from the end, any unwalkable node, at its Weight).
		/// </summary>
		private bool CanEnter(PathfindingNode from, PathfindingNode to)
		{
			return to.IsWalkable || (_escaping && (BeginSearchAtEndpoint || !from.IsWalkable));
		}

		/// <summary>The first and last nodes and each node where the direction of travel changes.</summary>
		public static List<PathfindingNode> SimplifyPath(List<PathfindingNode> path)
		{
			var result = new List<PathfindingNode>();
			for (int i = 0; i < path.Count; i++)
			{
				if (i == 0 || i == path.Count - 1
					|| path[i].X - path[i - 1].X != path[i + 1].X - path[i].X
					|| path[i].Y - path[i - 1].Y != path[i + 1].Y - path[i].Y)
					result.Add(path[i]);
			}
			return result;
		}
	}
}
