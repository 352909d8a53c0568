/*
 * Builds settings for one SOLVAVO focuser, with connection, axis and homing settings. The
 * constructor registers every setting, and each factory names the file from the instance ID, then
 * sets that model's axis defaults and homing velocity default.
 */
using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;

namespace FENREFEN.Settings.Devices {
  /// <summary>
  /// Settings for one SOLVAVO focuser; the factory methods pick the hardware model's axis defaults and
  /// homing speed.
  /// </summary>
  public class SolvavoFocuserSettings : SettingsGroup {
    public readonly Setting<bool> AutoConnect;
    public readonly LinearAxisSettings Axis;
    public readonly Setting<double> HomingVelocityMicronsPerSecond;
    public readonly Setting<bool> AfterHomingMoveToTarget;
    public readonly Setting<double> AfterHomingTargetMicrons;

    public static SolvavoFocuserSettings HedrickFocuser(string instanceID) {
      // The instance ID is joined as given, so an ID of "A" yields SOLVAVO.Hedrick.Focuser_A.cfg.
      var s = new SolvavoFocuserSettings("SOLVAVO.Hedrick.Focuser_" + instanceID + ".cfg");
      s.Axis.SetDefaults_HedrickFocuser();
      s.HomingVelocityMicronsPerSecond.DefaultValue = 400.0;
      return s;
    }

    public static SolvavoFocuserSettings IRF90Focuser(string instanceID) {
      var s = new SolvavoFocuserSettings("SOLVAVO.IRF90.Focuser_" + instanceID + ".cfg");
      s.Axis.SetDefaults_IRF90Focuser();
      s.HomingVelocityMicronsPerSecond.DefaultValue = 225.0;
      return s;
    }

    private SolvavoFocuserSettings(string defaultFilename) {
      DefaultFilename = defaultFilename;
      DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

      Add(ref AutoConnect, "AutoConnect", false);
      Add(ref Axis, new LinearAxisSettings("Axis"));

      // Both factories replace this zero default, Hedrick with 400 and IRF90 with 225 microns per
      // second.
      Add(ref HomingVelocityMicronsPerSecond, "HomingVelocityMicronsPerSecond", 0);
      Add(ref AfterHomingMoveToTarget, "AfterHomingMoveToTarget", true);
      Add(ref AfterHomingTargetMicrons, "AfterHomingTargetMicrons", 1000.0);
    }
  }
}
