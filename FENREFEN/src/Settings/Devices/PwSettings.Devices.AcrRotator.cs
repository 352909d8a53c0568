/*
 * Builds settings for one ACR-driven rotator. The constructor adds a motor auto-enable flag and a
 * rotary axis subgroup to the position angle offset inherited from RotatorSettings, and the
 * factory names the file by instance number and applies the rotator axis defaults.
 */
using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;
using TalviRen.MotionControl;

namespace FENREFEN.Settings.Devices {
  /// <summary>
  /// ACR rotator settings for the WELVARIA, using the shared WELVARIA rotator axis defaults.
  /// </summary>
  public class AcrRotatorSettings : RotatorSettings {
    public readonly Setting<bool> AutoEnableMotorsOnConnect;
    public readonly RotaryAxisSettings Axis;

    public static AcrRotatorSettings PW1000Rotator(int instanceNumber) {
      var s = new AcrRotatorSettings(string.Format("ACR.WELVARIA.Rotator_{0}.cfg", instanceNumber));
      s.Axis.SetDefaults_PW1000Rotator();
      return s;
    }

    private AcrRotatorSettings(string defaultFilename) {
      DefaultFilename = defaultFilename;
      DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

      Add(ref AutoEnableMotorsOnConnect, "AutoEnableMotorsOnConnect", false);
      Add(ref Axis, new RotaryAxisSettings("Axis"));
    }
  }
}
