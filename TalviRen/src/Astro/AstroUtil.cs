/*
 * Solves the altitude formula for hour angle; when the cosine falls outside -1..1 no angle exists,
 * so fixed out-of-range hour values are returned instead.
 */
using TalviRen.Maths;
namespace TalviRen.Astro
{
    public class AstroUtil
    {
        public static Angle AltDecToHa(Angle alt, Angle dec, Angle latitude)
        {
            double ha9 = (Angle.Sin(alt) - Angle.Sin(latitude) * Angle.Sin(dec)) / (Angle.Cos(latitude) * Angle.Cos(dec));

            if (ha9 >= 1.0)
                return Angle.FromHours(-1);
            if (ha9 <= -1.0)
                return Angle.FromHours(13);

            return Angle.Acos(ha9);
        }
    }
}
