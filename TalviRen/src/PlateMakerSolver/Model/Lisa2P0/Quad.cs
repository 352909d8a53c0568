/*
 * Catalog quad: four star indices and six values laid out like PlateQuad's signature, sum first.
 */
namespace PlateMakerSolver.Model.Lisa2P0
{
    public class Quad
    {
        public int[] StarIndices;
        public double[] NormalizedDistances;

        public Quad()
        {
            StarIndices = new int[4];
            NormalizedDistances = new double[6];
        }
    }
}
