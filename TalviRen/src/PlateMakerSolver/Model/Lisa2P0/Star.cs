/*
 * Catalog star: right ascension and declination in radians plus an integer magnitude.
 */
namespace PlateMakerSolver.Model.Lisa2P0
{
    public class Star
    {
        public double RARad;
        public double DecRad;
        public int Mag;

        public Star()
        {
            RARad = 0.0;
            DecRad = 0.0;
            Mag = 0;
        }
    }
}
