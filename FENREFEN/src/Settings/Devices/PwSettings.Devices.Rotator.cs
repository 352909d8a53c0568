/*
 * Base rotator settings group holding a position angle offset, zero by default.
 */
using TalviRen.Config;

namespace FENREFEN.Settings.Devices {
  public class RotatorSettings : SettingsGroup {
    public readonly Setting<double> PositionAngleOffsetDegs;

    protected RotatorSettings() {
      Add(ref PositionAngleOffsetDegs, "PositionAngleOffsetDegs", 0.0);
    }
  }
}
