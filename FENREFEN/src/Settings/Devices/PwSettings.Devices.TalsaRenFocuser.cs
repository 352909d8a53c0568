using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;

namespace FENREFEN.Settings.Devices {
  /// <summary>
  /// Settings for one TalsaRen focuser, created only through the factory so the axis defaults match
  /// the hardware.
  /// </summary>
  public class TalsaRenFocuserSettings : SettingsGroup {
    public readonly Setting<bool> AutoEnableMotorsOnConnect;
    public LinearAxisSettings Axis { get; private set; }

    public static TalsaRenFocuserSettings PW1000InstrumentFocuser(int instanceNumber) {
      var s = new TalsaRenFocuserSettings(string.Format("TalsaRen.PW1000Inst.Focuser_{0}.cfg", instanceNumber));
      // The Elmo defaults also add CountsPerMicron, so this axis always has HasCountsPerMicron
      // true.
      s.Axis.SetDefaults_PW1000InstrumentFocuser_Elmo();
      return s;
    }

    private TalsaRenFocuserSettings(string defaultFilename) {
      DefaultFilename = defaultFilename;
      DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

      Add(ref AutoEnableMotorsOnConnect, "AutoEnableMotorsOnConnect", false);
      Axis = Add(new LinearAxisSettings("Axis"));
    }
  }
}
