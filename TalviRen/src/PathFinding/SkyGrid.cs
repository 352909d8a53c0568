/*
 * Maps coordinates inside a rectangular area to integer box indexes, and maps indexes back to box
 * corners, bounds and centres, using only the grid origin and box size fixed at construction.
 */
using System;

namespace TalviRen.PathFinding
{
	/// <summary>
	/// Divides the telescope's movement area into boxes whose width and height
	/// aren't infinitesimal. Can convert any position within the movement area
	/// to an x,y index that says which box that position lies within.
	/// </summary>
	public class SkyGrid
	{
		private double _xRange;
		private double _yRange;

		public SkyGrid(double boxWidth, double boxHeight, double gridMinX, double gridMaxX, double gridMinY, double gridMaxY)
		{
			BoxWidth = boxWidth;
			BoxHeight = boxHeight;

			GridMinX = gridMinX;
			GridMaxX = gridMaxX;
			GridMinY = gridMinY;
			GridMaxY = gridMaxY;

			_xRange = gridMaxX - gridMinX;
			_yRange = gridMaxY - gridMinY;

			// Ceiling counts a partial last box: a range of 10 with box width 3 gives 3.33, so 4
			// boxes, the last one reaching 12.
			NumXBoxes = (int)Math.Ceiling(_xRange / boxWidth);
			NumYBoxes = (int)Math.Ceiling(_yRange / boxHeight);
		}


		
		public double BoxWidth { get; private set; }
		public double BoxHeight { get; private set; }
		public double GridMinX { get; private set; }
		public double GridMaxX { get; private set; }
		public double GridMinY { get; private set; }
		public double GridMaxY { get; private set; }

		public int NumXBoxes { get; private set; }
		public int NumYBoxes { get; private set; }



		/// <summary>
		/// Returns false with both indexes -1 for points outside the inclusive bounds; otherwise
		/// floors the offset, e.g. GridMinX 0, width 3, x = 7 gives floor(2.33) = 2.
		/// </summary>
		public bool PositionToIndexes(double x, double y, out int xIndex, out int yIndex)
		{
			xIndex = -1;
			yIndex = -1;

			if (x < GridMinX) return false;
			if (x > GridMaxX) return false;
			if (y < GridMinY) return false;
			if (y > GridMaxY) return false;
		
			xIndex = (int)Math.Floor((x - GridMinX) / BoxWidth);
			yIndex = (int)Math.Floor((y - GridMinY) / BoxHeight);
			return true;
		}

		/// <summary>
		/// Does no range check, so any index, including a negative one, maps to a lower-left corner
		/// by the same formula.
		/// </summary>
		public void IndexToStartPosition(int xIndex, int yIndex, out double minX, out double minY)
		{
			minX = GridMinX + xIndex * BoxWidth;
			minY = GridMinY + yIndex * BoxHeight;
		}

		/// <summary>
		/// Top is bottom plus BoxHeight, so top is the larger y value.
		/// </summary>
		public void IndexToBoundingBox(int xIndex, int yIndex,
			out double left, out double top, out double right, out double bottom)
		{
			left = GridMinX + xIndex * BoxWidth;
			bottom = GridMinY + yIndex * BoxHeight;
			top = bottom + BoxHeight;
			right = left + BoxWidth;
		}

		public void IndexToMidPosition(int xIndex, int yIndex, out double midX, out double midY)
		{
			IndexToStartPosition(xIndex, yIndex, out midX, out midY);
			midX = midX + BoxWidth / 2;
			midY = midY + BoxHeight / 2;
		}


	}
}
