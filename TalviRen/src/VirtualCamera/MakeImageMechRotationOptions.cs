namespace TalviRen.VirtualCamera
{
    /// <summary>
    /// Mechanical (camera rotator) rotation for MakeImage: each exposure's projected stars are turned by
    /// MechRotationRads[exposure] about the pixel (CenterOfRotationX, CenterOfRotationY).
    /// </summary>
    public class MakeImageMechRotationOptions
    {
        public double CenterOfRotationX;
        public double CenterOfRotationY;
        public double[] MechRotationRads;
    }
}
