/*
 * Builds settings for one WelteRia focuser, including backlash, motor-off behavior and the ID of
 * the controller configuration it runs on. The constructor registers every setting and attaches a
 * handler to ControllerID. Each factory then picks a file name, sets its model's axis defaults and
 * takes the ControllerID default from a named configuration through
 * WelteRiaControllerDeviceProfile.GetConfigID. The handler turns the RC700OTA configuration ID
 * into the LargeOTA one.
 */
using FENREFEN.Devices.Profiles;
using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;

namespace FENREFEN.Settings.Devices {
  /// <summary>
  /// WelteRia focuser settings; ControllerID chooses the controller configuration, and its default
  /// depends on the model and instance.
  /// </summary>
  public class WelteRiaFocuserSettings : SettingsGroup {
    public readonly Setting<bool> AutoConnect;
    public readonly Setting<bool> AutoEnableMotorsOnConnect;
    public readonly LinearAxisSettings Axis;
    public readonly BacklashSettings Backlash;
    public readonly Setting<bool> MotorOffWhenStopped;
    public readonly Setting<int> MotorOffMaxPositionErrorCounts;
    public readonly Setting<string> ControllerID;
    public readonly Setting<bool> OtaFunctionsOnly;

    public static WelteRiaFocuserSettings Series5Focuser(string instanceID) {
      var s = new WelteRiaFocuserSettings("WelteRia.Series5.Focuser_" + instanceID + ".cfg");
      s.Axis.SetDefaults_Series5Focuser();
      // Only the exact string "1" selects StandardOTA; "01", " 1" or "2" all get the Base
      // configuration.
      if (instanceID == "1") {
        // Focuser 1 is the only one that fits the standard OTA form factor.
        s.ControllerID.DefaultValue = WelteRiaControllerDeviceProfile.GetConfigID("StandardOTA");
      } else {
        s.ControllerID.DefaultValue = WelteRiaControllerDeviceProfile.GetConfigID("Base");
      }
      return s;
    }

    public static WelteRiaFocuserSettings RC700M2Focuser() {
      var s = new WelteRiaFocuserSettings("WelteRia.RC700M2.Focuser.cfg");
      // The RC700 and RC1000 M2 focusers both default to LargeOTA and take no instance ID, so each
      // has a single fixed file name.
      s.ControllerID.DefaultValue = WelteRiaControllerDeviceProfile.GetConfigID("LargeOTA");
      s.Axis.SetDefaults_RC700M2Focuser();
      return s;
    }

    public static WelteRiaFocuserSettings RC1000M2Focuser() {
      var s = new WelteRiaFocuserSettings("WelteRia.RC1000M2.Focuser.cfg");
      s.ControllerID.DefaultValue = WelteRiaControllerDeviceProfile.GetConfigID("LargeOTA");
      s.Axis.SetDefaults_RC1000M2Focuser();
      return s;
    }

    private WelteRiaFocuserSettings(string defaultFilename) {
      DefaultFilename = defaultFilename;
      DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

      // All three factories replace this default string with a real configuration ID before
      // returning.
      Add(ref ControllerID, "ControllerID", "SET IN PER-DEVICE CREATION FUNCTION");
      // The handler is attached in the constructor, before any factory touches ControllerID, so it
      // is in place for every later change to the value.
      ControllerID.ValueChanged += TranslateControllerIDValue;

      Add(ref AutoConnect, "AutoConnect", false);
      Add(ref AutoEnableMotorsOnConnect, "AutoEnableMotorsOnConnect", false);
      Add(ref Axis, new LinearAxisSettings("Axis"));
      Add(ref Backlash, new BacklashSettings("Backlash"));
      Add(ref OtaFunctionsOnly, "OtaFunctionsOnly", false);
      OtaFunctionsOnly.HideIfValueEqualsDefault = true;
      Add(ref MotorOffWhenStopped, "MotorOffWhenStopped", true);
      MotorOffWhenStopped.HideIfValueEqualsDefault = true;
      Add(ref MotorOffMaxPositionErrorCounts, "MotorOffMaxPositionErrorCounts", 100);
      MotorOffMaxPositionErrorCounts.HideIfValueEqualsDefault = true;
    }

    /// <summary>
    /// Runs on each ControllerID change and looks up the RC700OTA ID again every time.
    /// </summary>
    private void TranslateControllerIDValue() {
      // If the controller is set to the "RC700OTA" configuration, automatically
      // translate it to "LargeOTA".
      var badValue = WelteRiaControllerDeviceProfile.GetConfigID("RC700OTA");
      // The cast reads the current value as a string. If assigning Value raises ValueChanged
      // again, the second call sees the LargeOTA ID, finds no match and returns, so the
      // translation cannot repeat.
      if ((string)ControllerID == badValue) {
        ControllerID.Value = WelteRiaControllerDeviceProfile.GetConfigID("LargeOTA");
      }
    }
  }
}
