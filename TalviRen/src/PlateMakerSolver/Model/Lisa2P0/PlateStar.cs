/*
 * Detected plate star: integer pixel position plus brightness and pixel-count values.
 */
namespace PlateMakerSolver.Model.Lisa2P0
{
    public class PlateStar
    {
        public long X = 0;
        public long Y = 0;
        public long Mag = 0;
        public long PixelCount = 0;
    }
}
