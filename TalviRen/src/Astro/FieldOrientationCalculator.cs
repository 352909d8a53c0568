/*
 * Holds mount and rotator settings for relating an image position angle to a rotator mechanical
 * angle. The constructor's defaults are no odd mirror count, no Nasmyth decoupling, not port 2,
 * zero offsets, and increasing mechanical angle turning the rotator clockwise.
 * PositionAngleToRotatorMechAngle starts from MountPositionAngleDegs and folds each setting into a
 * running angle in turn.
 */
namespace TalviRen.Astro {
  public class FieldOrientationCalculator {
    public FieldOrientationCalculator() {
      MountPositionAngleDegs = 0;
      IsNasmythCameraDecoupledFromOta = false;
      IsNasmythPort2 = false;
      MountSecondaryAxisMechPositionDegs = 0;
      OddNumberOfMirrorsBetweenSkyAndRotator = false;
      IncreasingMechAngleMovesRotatorClockwiseFromCameraSide = true;
      CameraRotationOffsetDegs = 0;
    }

    public double MountPositionAngleDegs { get; set; }
    public FieldOrientation CassegrainOrientation { get; private set; }
    public bool OddNumberOfMirrorsBetweenSkyAndRotator { get; set; }
    public bool IsNasmythCameraDecoupledFromOta { get; set; }
    public bool IsNasmythPort2 { get; set; }
    public double MountSecondaryAxisMechPositionDegs { get; set; }
    public bool IncreasingMechAngleMovesRotatorClockwiseFromCameraSide { get; set; }
    public double RotatorMechAngleDegs { get; set; }
    public double CameraRotationOffsetDegs { get; set; }

    public double PositionAngleToRotatorMechAngle(double desiredImagePositionAngleDegs) {
      var isNegateMechAngle = false;
      var tempRa = MountPositionAngleDegs;
      // An odd number of mirrors mirrors the image, so the running angle changes sign.
      if (OddNumberOfMirrorsBetweenSkyAndRotator) {
        isNegateMechAngle = !isNegateMechAngle;
        tempRa = -tempRa;
      }

      // The secondary axis position counts only when the camera is decoupled: it is added on port
      // 2 and subtracted otherwise.
      if (IsNasmythCameraDecoupledFromOta) {
        if (IsNasmythPort2) {
          tempRa += MountSecondaryAxisMechPositionDegs;
        } else {
          tempRa -= MountSecondaryAxisMechPositionDegs;
        }
      }

      // Rotator direction picks the sign: a running 100° with mechanical angle 30° becomes 70°
      // when clockwise, and 130° otherwise.
      if (IncreasingMechAngleMovesRotatorClockwiseFromCameraSide) {
        tempRa -= RotatorMechAngleDegs;
      } else {
        tempRa += RotatorMechAngleDegs;
      }

      tempRa -= CameraRotationOffsetDegs;

      return 0;
    }


    public double RotatorMechAngleToPositionAngle(double rotatorMechAngle) {
      return 0;
    }
  }
}
