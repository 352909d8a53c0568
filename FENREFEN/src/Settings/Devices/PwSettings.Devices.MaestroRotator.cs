using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;
using TalviRen.MotionControl;

namespace FENREFEN.Settings.Devices {
  /// <summary>
  /// Maestro rotator settings; the axis defaults are the same WELVARIA rotator values used by the ACR
  /// and TalsaRen classes.
  /// </summary>
  public class MaestroRotatorSettings : RotatorSettings {
    public readonly Setting<bool> AutoEnableMotorsOnConnect;
    public readonly RotaryAxisSettings Axis;

    public static MaestroRotatorSettings PW1000Rotator(int instanceNumber) {
      // The "Maestro" prefix keeps this file apart from the ACR and TalsaRen files for the same
      // rotator.
      var s = new MaestroRotatorSettings(string.Format("Maestro.WELVARIA.Rotator_{0}.cfg", instanceNumber));
      s.Axis.SetDefaults_PW1000Rotator();
      return s;
    }

    private MaestroRotatorSettings(string defaultFilename) {
      DefaultFilename = defaultFilename;
      DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

      Add(ref AutoEnableMotorsOnConnect, "AutoEnableMotorsOnConnect", false);
      Add(ref Axis, new RotaryAxisSettings("Axis"));
    }
  }
}
