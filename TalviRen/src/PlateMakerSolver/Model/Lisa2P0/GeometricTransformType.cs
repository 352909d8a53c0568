/*
 * Holds the scale, stretch, skew, rotation in radians and offsets U0, V0 that AffineTransformation
 * derives from the affine coefficients; all start at zero.
 */
namespace PlateMakerSolver.Model.Lisa2P0
{
    public class GeometricTransformType
    {
        public double Scale;
        public double Stretch;
        public double Skew;
        public double Rotation;
        public double U0;
        public double V0;

        public GeometricTransformType()
        {
            Scale = 0;
            Stretch = 0;
            Skew = 0;
            Rotation = 0;
            U0 = 0;
            V0 = 0;
        }
    }
}
