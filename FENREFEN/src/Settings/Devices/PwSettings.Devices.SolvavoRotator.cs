using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;

namespace FENREFEN.Settings.Devices {
  /// <summary>
  /// SOLVAVO rotator settings, including homing speed and a target to move to after homing.
  /// </summary>
  public class SolvavoRotatorSettings : RotatorSettings {
    public readonly Setting<bool> AutoConnect;
    public readonly RotaryAxisSettings Axis;
    public readonly Setting<double> HomingVelocityDegreesPerSecond;
    public readonly Setting<bool> AfterHomingMoveToTarget;
    public readonly Setting<double> AfterHomingTargetDegrees;

    public static SolvavoRotatorSettings IRF90Rotator(string instanceID) {
      var s = new SolvavoRotatorSettings("SOLVAVO.IRF90.Rotator_" + instanceID + ".cfg");
      s.Axis.SetDefaults_IRF90Rotator();
      return s;
    }

    private SolvavoRotatorSettings(string defaultFilename) {
      DefaultFilename = defaultFilename;
      DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

      Add(ref AutoConnect, "AutoConnect", false);
      Add(ref Axis, new RotaryAxisSettings("Axis"));
      
      // Unlike the SOLVAVO focuser, the homing velocity default is set here and not in the factory.
      Add(ref HomingVelocityDegreesPerSecond, "HomingVelocityDegreesPerSecond", 1.25);
      Add(ref AfterHomingMoveToTarget, "AfterHomingMoveToTarget", true);
      Add(ref AfterHomingTargetDegrees, "AfterHomingTargetDegrees", 1.0);
    }
  }
}
