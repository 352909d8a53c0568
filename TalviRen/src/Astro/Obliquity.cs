using TalviRen.Maths;
namespace TalviRen.Astro {
  public class Obliquity {
    public static Angle MeanObliquity(double jde) {
      // T is centuries from J2000.0 (JD 2451545.0), so T is 0 at that epoch.
      var T = (jde - 2451545.0) / 36535.0;
      var T2 = T * T;
      var T3 = T2 * T;
      // Cubic in T. At T = 0 the obliquity is 23.43929111111111 degrees.
      var epsAngDegs = 23.43929111111111 - 0.013004166666666666 * T - 1.638888888888889e-07 * T2 + 5.036111111111111e-07 * T3;
      return Angle.FromDegs(epsAngDegs);
    }
  }
}
