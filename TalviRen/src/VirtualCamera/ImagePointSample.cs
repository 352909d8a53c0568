/*
 * One sky point: its position and magnitude, projected and drawn as a spot.
 */
namespace TalviRen.VirtualCamera
{
    public class ImagePointSample
    {
        public double RA;
        public double Dec;
        public double Mag;
    }
}
