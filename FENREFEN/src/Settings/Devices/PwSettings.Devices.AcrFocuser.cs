/*
 * Builds the settings group for one ACR-driven focuser. The private constructor registers the
 * motor auto-enable flag and a linear axis subgroup whose values all start at zero, and each
 * static factory then picks a default file name and replaces the axis defaults for its hardware
 * model.
 */
using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;

namespace FENREFEN.Settings.Devices {
  /// <summary>
  /// ACR focuser settings for either a WELVARIA instrument focuser or the WELVARIA secondary focuser.
  /// </summary>
  public class AcrFocuserSettings : SettingsGroup {
    public readonly Setting<bool> AutoEnableMotorsOnConnect;
    public LinearAxisSettings Axis { get; private set; }

    public static AcrFocuserSettings PW1000InstrumentFocuser(int instanceNumber) {
      // With instanceNumber 2 the default file name is ACR.PW1000Inst.Focuser_2.cfg, so each
      // focuser instance keeps its own file.
      var s = new AcrFocuserSettings(string.Format("ACR.PW1000Inst.Focuser_{0}.cfg", instanceNumber));
      s.Axis.SetDefaults_PW1000InstrumentFocuser_ACR();
      return s;
    }

    public static AcrFocuserSettings PW1000M2Focuser() {
      var s = new AcrFocuserSettings("ACR.PW1000M2.Focuser.cfg");
      s.Axis.SetDefaults_PW1000M2Focuser();
      return s;
    }

    private AcrFocuserSettings(string defaultFilename) {
      DefaultFilename = defaultFilename;
      DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

      Add(ref AutoEnableMotorsOnConnect, "AutoEnableMotorsOnConnect", false);
      Axis = Add(new LinearAxisSettings("Axis"));
    }
  }
}
