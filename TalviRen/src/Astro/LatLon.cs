/*
 * Holds a site's latitude and longitude, gives its local mean sidereal time through
 * AstroTime.Lmst, and turns it into a Cartesian position on a sphere.
 */
using System;
using TalviRen.Maths;

namespace TalviRen.Astro {
  public class LatLon {
    /// <summary>
    /// Sets neither angle, so assign both before calling Lmst or GetRect.
    /// </summary>
    public LatLon() { }

    public LatLon(Angle latitude, Angle longitude) {
      Latitude = latitude;
      Longitude = longitude;
    }

    public static LatLon FromRads(double latitudeRads, double longitudeRads) {
      return new LatLon(Angle.FromRads(latitudeRads), Angle.FromRads(longitudeRads));
    }

    public static LatLon FromDegs(double latitudeDegs, double longitudeDegs) {
      return new LatLon(Angle.FromDegs(latitudeDegs), Angle.FromDegs(longitudeDegs));
    }

    public Angle Latitude { get; set; }
    public Angle Longitude { get; set; }

    public Angle Lmst(double jd) {
      return AstroTime.Lmst(jd, Longitude);
    }

    /// <summary>
    /// x points to longitude 0 on the equator and z to latitude +90°: latitude 0°, longitude 90°
    /// and radius 2 give (0, 2, 0).
    /// </summary>
    public Vector3 GetRect(double radius) {
      var x = Math.Cos(Longitude.Rads) * Math.Cos(Latitude.Rads);
      var y = Math.Sin(Longitude.Rads) * Math.Cos(Latitude.Rads);
      var z = Math.Sin(Latitude.Rads);
      var position = new Vector3(x, y, z);
      position.Scale(radius);
      return position;
    }
  }
}
