/*
 * Builds settings for one WelteRia rotator. The constructor adds controller ID, connection, axis
 * and motor-off settings to the inherited position angle offset. The Series 5 factory names the
 * file from the instance ID, applies the axis defaults and picks the ControllerID default. Unlike
 * the WelteRia focuser, nothing here translates ControllerID values after they change.
 */
using FENREFEN.Devices.Profiles;
using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;
using TalviRen.MotionControl;

namespace FENREFEN.Settings.Devices {
  /// <summary>
  /// WelteRia rotator settings; ControllerID defaults depend on the instance, as for the WelteRia
  /// focuser.
  /// </summary>
  public class WelteRiaRotatorSettings : RotatorSettings {
    public readonly Setting<string> ControllerID;
    public readonly Setting<bool> AutoConnect;
    public readonly Setting<bool> AutoEnableMotorsOnConnect;
    public readonly RotaryAxisSettings Axis;
    public readonly Setting<int> RotatorAddress;
    public readonly Setting<bool> MotorOffWhenStopped;
    public readonly Setting<int> MotorOffMaxPositionErrorCounts;

    public static WelteRiaRotatorSettings Series5Rotator(string instanceID) {
      var s = new WelteRiaRotatorSettings("WelteRia.Series5.Rotator_" + instanceID + ".cfg");
      s.Axis.SetDefaults_Series5Rotator();
      // Only the exact string "1" selects StandardOTA; any other ID, such as "2", gets the Base
      // configuration.
      if (instanceID == "1") {
        // Rotator 1 is the only one that fits the standard OTA form factor.
        s.ControllerID.DefaultValue = WelteRiaControllerDeviceProfile.GetConfigID("StandardOTA");
      } else {
        s.ControllerID.DefaultValue = WelteRiaControllerDeviceProfile.GetConfigID("Base");
      }
      return s;
    }

    private WelteRiaRotatorSettings(string defaultFilename) {
      DefaultFilename = defaultFilename;
      DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

      // Series5Rotator, the only factory, always replaces this default string with a configuration
      // ID.
      Add(ref ControllerID, "ControllerID", "SET BY DEVICE INSTANCE");
      Add(ref AutoConnect, "AutoConnect", false);
      Add(ref AutoEnableMotorsOnConnect, "AutoEnableMotorsOnConnect", false);
      Add(ref Axis, new RotaryAxisSettings("Axis"));
      Add(ref MotorOffWhenStopped, "MotorOffWhenStopped", true);
      MotorOffWhenStopped.HideIfValueEqualsDefault = true;
      Add(ref MotorOffMaxPositionErrorCounts, "MotorOffMaxPositionErrorCounts", 100);
      MotorOffMaxPositionErrorCounts.HideIfValueEqualsDefault = true;
    }
  }
}
