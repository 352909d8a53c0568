/*
 * Builds settings for one TalsaRen rotator. The constructor adds a motor auto-enable flag and a
 * rotary axis subgroup to the inherited position angle offset. The factory names the file by
 * instance number and applies the rotator axis defaults, so instance 1 uses
 * TalsaRen.WELVARIA.Rotator_1.cfg.
 */
using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;
using TalviRen.MotionControl;

namespace FENREFEN.Settings.Devices {
  /// <summary>
  /// TalsaRen rotator settings, which inherit the position angle offset from RotatorSettings.
  /// </summary>
  public class TalsaRenRotatorSettings : RotatorSettings {
    public readonly Setting<bool> AutoEnableMotorsOnConnect;
    public readonly RotaryAxisSettings Axis;

    public static TalsaRenRotatorSettings PW1000Rotator(int instanceNumber) {
      var s = new TalsaRenRotatorSettings(string.Format("TalsaRen.WELVARIA.Rotator_{0}.cfg", instanceNumber));
      s.Axis.SetDefaults_PW1000Rotator();
      return s;
    }

    private TalsaRenRotatorSettings(string defaultFilename) {
      DefaultFilename = defaultFilename;
      DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

      Add(ref AutoEnableMotorsOnConnect, "AutoEnableMotorsOnConnect", false);
      Add(ref Axis, new RotaryAxisSettings("Axis"));
    }
  }
}
