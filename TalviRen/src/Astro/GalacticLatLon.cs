/*
 * Holds a galactic latitude and longitude and converts them to 1950 right ascension and
 * declination by spherical trigonometry about the fixed GalacticPoleLon and GalacticPoleLat
 * angles. The parameterless constructor sets both angles to zero.
 */
using TalviRen.Maths;
namespace TalviRen.Astro {
  public class GalacticLatLon {
    public GalacticLatLon() : this(Angle.FromRads(0), Angle.FromRads(0)) {
    }

    public GalacticLatLon(Angle latitude, Angle longitude) {
      Latitude = latitude;
      Longitude = longitude;
    }

    private readonly Angle GalacticPoleLon = Angle.FromDegs(123);
    private readonly Angle GalacticPoleLat = Angle.FromDegs(27.4);

    public Angle Latitude { get; set; }
    public Angle Longitude { get; set; }

    public RaDec ToRaDec1950 () {
      var raDec = new RaDec();
      // Right ascension is an atan2 of the longitude measured from GalacticPoleLon, plus a fixed
      // 12.25°.
      raDec.Ra = Angle.Atan2(Angle.Sin(Longitude - GalacticPoleLon), Angle.Cos(Longitude - GalacticPoleLon) * Angle.Sin(GalacticPoleLat) - Angle.Tan(Latitude) * Angle.Cos(GalacticPoleLat)) + Angle.FromDegs(12.25);
      raDec.Ra.RerangeDegs(0, 360);
      // Declination is an asin, so it always falls between -90° and 90°.
      raDec.Dec = Angle.Asin(Angle.Sin(Latitude) * Angle.Sin(GalacticPoleLat) + Angle.Cos(Latitude) * Angle.Cos(GalacticPoleLat) * Angle.Cos(Longitude - GalacticPoleLon));
      return raDec;
    }
  }
}
