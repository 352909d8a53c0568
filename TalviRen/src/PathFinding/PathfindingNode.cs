namespace TalviRen.PathFinding
{
	/// <summary>
	/// One cell of a PathfindingGrid: whether it may be crossed, the extra cost of entering it, and
	/// the search state AStarPathFinder keeps in it.
	/// </summary>
	public class PathfindingNode
	{
		public PathfindingNode(int x, int y)
		{
			X = x;
			Y = y;
			IsWalkable = true;
		}

		public int X { get; private set; }
		public int Y { get; private set; }
		public bool IsWalkable { get; set; }

		/// <summary>Cost added to every step that enters this node.</summary>
		public float Weight { get; set; }

		// Search state, reset at the start of each search.
		internal float CostFromStart;
		internal float EstimatedTotalCost;
		internal PathfindingNode Parent;
		internal bool IsOpen;
		internal bool IsClosed;
		internal int QueueIndex = -1;

		public override string ToString()
		{
			return "(" + X + ", " + Y + ")";
		}
	}
}
