namespace TalviRen
{
    /// <summary>
    /// Class representing parameters of a photo cycle
    /// </summary>
    public class AutoDarkParams
    {
        /// <summary>
        /// Check if two images are compatible - Can exposure from one be dark corrected with the other?
        /// </summary>
        public bool IsCompatibleWith(AutoDarkParams otherImage, double maxTemperatureDifference)
        {
            // Exposure length is compared with exact double equality, so 1.0 and 0.9999 seconds
            // never match. Temperature is the only field with a tolerance.
            return (ExpLengthSeconds == otherImage.ExpLengthSeconds) &&
                (Binning == otherImage.Binning) &&
                (StartX == otherImage.StartX) &&
                (StartY == otherImage.StartY) &&
                (Width == otherImage.Width) &&
                (Height == otherImage.Height) &&
                (System.Math.Abs(TemperatureC - otherImage.TemperatureC) <= maxTemperatureDifference);
        }

        /// <summary>
        /// Get the name of the file to contain this exposure
        /// </summary>
        public string GetFilename(string filenameTag)
        {
            // Temperature is rounded to 0.1 C in the name, so two parameter sets 0.04 C apart map
            // to the same file. For example, tag "cam1", 2.5 s, -10.04 C, bin 2, origin (0,0),
            // 100x50 gives "AutoDark_cam1_2.500s_-10.0C_2b_0x_0y_100w_50h.fits".
            return string.Format("AutoDark_{0}_{1:0.000}s_{2:0.0}C_{3}b_{4}x_{5}y_{6}w_{7}h.fits",
                filenameTag, ExpLengthSeconds, TemperatureC, Binning, StartX, StartY, Width, Height);
        }

        /// <summary>
        /// Returns the wildcard used to delete previously-saved files of the given camera tag
        /// </summary>
        public static string GetFilenameWildcard(string filenameTag)
        {
            // Must stay in step with the prefix used by GetFilename, or DeleteDarkFiles will miss
            // files.
            return string.Format("AutoDark_{0}_*.fits", filenameTag);
        }

        public double ExpLengthSeconds = 0;
        public int StartX = 0, StartY = 0;
        public int Width = 0, Height = 0;
        public int Binning = 1;
        public double TemperatureC = 0.0;
    }
}
