/*
 * Builds every node up front, each holding its own coordinates; Contains guards indexing into
 * Nodes.
 */
namespace TalviRen.PathFinding
{
	/// <summary>A rectangle of nodes, indexed Nodes[x, y] from 0.</summary>
	public class PathfindingGrid
	{
		public PathfindingGrid(int width, int height)
		{
			Width = width;
			Height = height;
			Nodes = new PathfindingNode[width, height];
			for (int x = 0; x < width; x++)
				for (int y = 0; y < height; y++)
					Nodes[x, y] = new PathfindingNode(x, y);
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public PathfindingNode[,] Nodes { get; private set; }

		public bool Contains(int x, int y)
		{
			// Upper bounds are exclusive: a 10 by 5 grid accepts x from 0 to 9.
			return x >= 0 && y >= 0 && x < Width && y < Height;
		}
	}
}
