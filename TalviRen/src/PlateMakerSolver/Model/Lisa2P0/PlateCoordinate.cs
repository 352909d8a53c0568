/*
 * Position on the plate or projection plane, read-only from outside after construction.
 */
namespace PlateMakerSolver.Model.Lisa2P0
{
    public class PlateCoordinate
    {
        public double x { get; private set;}
        public double y { get; private set;}

        public PlateCoordinate(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
