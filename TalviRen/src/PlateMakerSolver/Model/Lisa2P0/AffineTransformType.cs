/*
 * Holds the six coefficients of the affine map u = A·x + B·y + U0, v = C·x + D·y + V0 fitted by
 * AffineTransformation; all start at zero.
 */
namespace PlateMakerSolver.Model.Lisa2P0
{
    public class AffineTransformType
    {
        public double A;
        public double B;
        public double U0;
        public double C;
        public double D;
        public double V0;

        public AffineTransformType()
        {
            A = 0;
            B = 0;
            U0 = 0;
            C = 0;
            D = 0;
            V0 = 0;
        }
    }
}
