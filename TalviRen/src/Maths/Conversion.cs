namespace TalviRen.Maths
{
    /// <summary>
    /// Conversion between different units.
    /// </summary>
    public class Conversion
    {
        /// <summary>
        /// Gets the number of kilometers per one astronomical unit.
        /// </summary>
        public static double KilometersPerAU = 149597870.7;
    }
}
