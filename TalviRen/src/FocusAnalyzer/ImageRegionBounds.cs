/*
 * Rectangle in pixel coordinates; IsInRegion includes all four edges, so points on a shared border
 * fall in both neighbours.
 */
namespace TalviRen.FocusAnalyzer
{
    public class ImageRegionBounds
    {
        public bool IsInRegion(double x, double y)
        {
            return x >= StartX && x <= EndX && y >= StartY && y <= EndY;
        }
        public double StartX;
        public double StartY;
        public double EndX;
        public double EndY;
    }
}
