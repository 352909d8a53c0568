/*
 * Tracks how an image is oriented on the sky, as an angle from north to the image's up direction
 * and a flag for whether east lies clockwise from north. The flip and rotate methods change this
 * instance in place, and Clone builds a new instance with the same values.
 */
using TalviRen.Maths;
namespace TalviRen.Astro {
  public class FieldOrientation {
    public FieldOrientation(Angle angleFromNorthToUpIncreasingNorthToEast, bool isEastClockwiseFromNorth) {
      AngleFromNorthToUpIncreasingNorthToEast = angleFromNorthToUpIncreasingNorthToEast;
      IsEastClockwiseFromNorth = isEastClockwiseFromNorth;
    }

    public Angle AngleFromNorthToUpIncreasingNorthToEast { get; private set; }
    public bool IsEastClockwiseFromNorth { get; private set; }

    public FieldOrientation Clone() {
      return new FieldOrientation(AngleFromNorthToUpIncreasingNorthToEast, IsEastClockwiseFromNorth);
    }

    public void FlipLeftRight() {
      IsEastClockwiseFromNorth = !IsEastClockwiseFromNorth;
    }

    /// <summary>
    /// A vertical flip is a horizontal flip plus a half turn, so it toggles handedness and also
    /// adds 180°.
    /// </summary>
    public void FlipUpDown() {
      IsEastClockwiseFromNorth = !IsEastClockwiseFromNorth;
      AngleFromNorthToUpIncreasingNorthToEast += Angle.FromDegs(180);
      AngleFromNorthToUpIncreasingNorthToEast.RerangeDegs(0, 360);
    }

    /// <summary>
    /// The sign depends on handedness: with east clockwise from north, 30° rotated by 10° gives
    /// 20°, and otherwise it gives 40°.
    /// </summary>
    public void RotateClockwise(Angle rotationAngle) {
      if (IsEastClockwiseFromNorth) {
        AngleFromNorthToUpIncreasingNorthToEast -= rotationAngle;
      } else {
        AngleFromNorthToUpIncreasingNorthToEast += rotationAngle;
      }
    }
  }
}
