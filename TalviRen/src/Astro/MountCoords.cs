/*
 * Converts between a mount's two axis positions and hour angle and declination, for alt-az, German
 * equatorial and direct equatorial mounts. Alt-az conversions go through AltAz and need Latitude
 * set first. The hemisphere flag mirrors the signs for equatorial mounts. ToAxisPositions reverses
 * ToHaDec, with a sign argument that picks which side of the pier the German mount uses.
 */
using System;
using TalviRen.Maths;

namespace TalviRen.Astro {
  public class MountCoords {
    public MountCoords() {
      MountType = MountType.AltAz;
      IsSouthernHemisphere = false;
    }

    public MountType MountType { get; set; }
    public bool IsSouthernHemisphere { get; set; }
    public Angle Latitude { get; set; }

    public HaDec ToHaDec(Angle primaryAxisPosition, Angle secondaryAxisPosition) {
      // Both axes are reranged into -180 to 180 first, so that the sign tests below see a
      // consistent range.
      primaryAxisPosition = primaryAxisPosition.RerangeDegs(-180, 180);
      secondaryAxisPosition = secondaryAxisPosition.RerangeDegs(-180, 180);
      if (MountType == MountType.AltAz) {
        return new AltAz(secondaryAxisPosition, primaryAxisPosition).ToHaDec(Latitude);
      }
      if (MountType == MountType.GEM) {
        if (IsSouthernHemisphere) {
          // The southern case mirrors the northern one: declination counts up from -90°, and the
          // primary axis is subtracted from ±6h.
          var haDecDec = Angle.FromDegs(-90 + Math.Abs(secondaryAxisPosition.Degs));
          var haDecHa = Angle.FromHours(6);
          if (secondaryAxisPosition < Angle.FromDegs(0)) {
            haDecHa = Angle.FromHours(-6);
          }
          haDecHa -= primaryAxisPosition;
          return new HaDec(haDecHa, haDecDec);
        }
        // The sign of the secondary axis gives the pier side: secondary 30° and primary 10° give
        // declination 60° and hour angle -90° + 10° = -80°.
        var haDecDec2 = Angle.FromDegs(90 - Math.Abs(secondaryAxisPosition.Degs));
        var haDecHa2 = Angle.FromHours(-6);
        if (secondaryAxisPosition < Angle.FromDegs(0)) {
          haDecHa2 = Angle.FromHours(6);
        }
        haDecHa2 += primaryAxisPosition;
        return new HaDec(haDecHa2, haDecDec2);
      }
      // Axes map directly onto hour angle and declination, and the southern case negates both.
      if (MountType == MountType.Equatorial) {
        // direct
        if (IsSouthernHemisphere) {
          var haDecHa = -primaryAxisPosition;
          var haDecDec = -secondaryAxisPosition;
          if (haDecDec < Angle.FromDegs(-90)) {
            haDecHa += Angle.FromDegs(180);
            haDecHa.RerangeDegs(-180, 180);
            haDecDec = Angle.FromDegs(-180) - haDecDec;
          }
          return new HaDec(haDecHa, haDecDec);
        }
        var haDecHa2 = primaryAxisPosition;
        var haDecDec2 = secondaryAxisPosition;
        // A secondary axis past the pole folds back: 100° becomes declination 80°, and the hour
        // angle moves by 180°.
        if (haDecDec2 > Angle.FromDegs(90)) {
          haDecHa2 += Angle.FromDegs(180);
          haDecHa2.RerangeDegs(-180, 180);
          haDecDec2 = Angle.FromDegs(180) - haDecDec2;
        }
        return new HaDec(haDecHa2, haDecDec2);
      }

      throw new NotImplementedException("Unsupported MountType");
    }

    public void ToAxisPositions(HaDec haDec, int secondaryAxisSign, out Angle primaryAxisPosition, out Angle secondaryAxisPosition) {
      if (MountType == MountType.AltAz) {
        var altAz = haDec.ToAltAz(Latitude);
        primaryAxisPosition = altAz.Az;
        secondaryAxisPosition = altAz.Alt;
      } else if (MountType == MountType.GEM) {
        if (IsSouthernHemisphere) {
          // The southern case mirrors the signs of the northern formulas.
          secondaryAxisPosition = Angle.FromDegs(90) + haDec.Dec;
          primaryAxisPosition = Angle.FromDegs(90) - haDec.Ha;
        } else {
          secondaryAxisPosition = Angle.FromDegs(90) - haDec.Dec;
          // This inverts the northern GEM branch of ToHaDec: declination 60° and hour angle -80°
          // give secondary 30° and primary 10°.
          primaryAxisPosition = Angle.FromDegs(90) + haDec.Ha;
        }
        // A negative sign picks the other pier side for the same sky point: secondary -30° and
        // primary 190°, reranged to -170°, lead back to the same hour angle and declination in
        // ToHaDec.
        if (secondaryAxisSign < 0) {
          secondaryAxisPosition = -secondaryAxisPosition;
          primaryAxisPosition = primaryAxisPosition + Angle.FromDegs(180);
        }
        secondaryAxisPosition = secondaryAxisPosition.RerangeDegs(-180, 180);
        primaryAxisPosition = primaryAxisPosition.RerangeDegs(-180, 180);
      } else if (MountType == MountType.Equatorial) {
        throw new NotImplementedException();
      } else {
        throw new NotImplementedException("Unsupported MountType");
      }
    }
  }
}
