namespace TalviRen.Hardware.Amc
{
    /// <summary>
    /// Gain constants that are used to convert
    /// readings returned from the drive to real-world units.
    /// </summary>
    public class AmcDriveConstants
    {
        /// Constants to scale velocity estimation gain (Ds1)
        public int Ki = 1;
        /// <summary>
        /// Public mutable defaults; each conversion reads the current values when it is called.
        /// </summary>
        public int Ks = 20000;

        /// Constants to scale current
        public double Kp = 12;
    }
}
