/*
 * Holds an hour angle and declination and converts them to altitude and azimuth for a latitude, to
 * right ascension for a sidereal time, or to a parallactic angle. The overloads that take a LatLon
 * only read its latitude, or its local mean sidereal time at the Julian date, and forward to the
 * angle versions.
 */
using TalviRen.Maths;
namespace TalviRen.Astro {
  public class HaDec {
    public HaDec() {
      Ha = Angle.FromRads(0);
      Dec = Angle.FromRads(0);
    }
    public HaDec(Angle ha, Angle dec) {
      Ha = ha;
      Dec = dec;
    }

    public static HaDec FromRads(double newHaNowRads, double newDecNowRads) {
      return new HaDec(Angle.FromRads(newHaNowRads), Angle.FromRads(newDecNowRads));
    }

    public static HaDec FromDegs(double haNowDegs, double decNowDegs) {
      return new HaDec(Angle.FromDegs(haNowDegs), Angle.FromDegs(decNowDegs));
    }

    public static HaDec FromHoursDegs(double haNowHours, double decNowDegs) {
      return new HaDec(Angle.FromHours(haNowHours), Angle.FromDegs(decNowDegs));
    }

    public Angle Ha { get; set; }
    public Angle Dec { get; set; }

    public AltAz ToAltAz(LatLon site) {
      return ToAltAz(site.Latitude);
    }

    public AltAz ToAltAz(Angle latitude) {
      var altAz = new AltAz();
      // This atan2 gives azimuth measured from south; the 180° shift moves zero to north and
      // reranges it into 0 to 360.
      var tmp = Angle.Atan2(Angle.Sin(Ha), Angle.Cos(Ha) * Angle.Sin(latitude) - Angle.Tan(Dec) * Angle.Cos(latitude));
      tmp = (tmp + Angle.FromDegs(180)).RerangeDegs(0, 360);
      // On the meridian at latitude 60° with declination 20°, this gives asin(cos 40°), an
      // altitude of 50°, and an azimuth of 180°.
      var tmp2 = Angle.Asin(Angle.Sin(latitude) * Angle.Sin(Dec) + Angle.Cos(latitude) * Angle.Cos(Dec) * Angle.Cos(Ha));
      return new AltAz(tmp2, tmp);
    }

    public RaDec ToRaDec(LatLon site, double jd) {
      var lst = site.Lmst(jd);
      return ToRaDec(lst);
    }

    public RaDec ToRaDec(Angle lst) {
      var raDec = new RaDec();
      // The result is wrapped into 0 to 24 hours: a sidereal time of 3h and an hour angle of 5h
      // give 22h.
      raDec.Ra = (lst - Ha).RerangeHours(0, 24);
      raDec.Dec = Dec;
      return raDec;
    }

    public Angle ParallacticAngle(LatLon site) {
      return ParallacticAngle(site.Latitude);
    }

    public Angle ParallacticAngle(Angle latitude) {
      // At hour angle zero the sine term vanishes, so the result is 0° or 180° depending on the
      // sign of the second argument.
      return Angle.Atan2(Angle.Sin(Ha), Angle.Tan(latitude) * Angle.Cos(Dec) - Angle.Sin(Dec) * Angle.Cos(Ha));
    }
  }
}
