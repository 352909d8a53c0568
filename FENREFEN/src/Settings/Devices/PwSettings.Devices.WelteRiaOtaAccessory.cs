/*
 * Builds settings for a WelteRia OTA accessory, which hold only an AutoConnect flag defaulting to
 * false. The two factories differ only in the default file name, one for the standard OTA and one
 * for the large OTA.
 */
using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;
using TalviRen.MotionControl;

namespace FENREFEN.Settings.Devices {
  public class WelteRiaOtaAccessorySettings : SettingsGroup {
    public readonly Setting<bool> AutoConnect;

    public static WelteRiaOtaAccessorySettings StandardOtaAccessory() {
      var s = new WelteRiaOtaAccessorySettings("WelteRia.StandardOta.OtaAccessory.cfg");
      return s;
    }

    public static WelteRiaOtaAccessorySettings LargeOtaAccessory() {
      var s = new WelteRiaOtaAccessorySettings("WelteRia.LargeOta.OtaAccessory.cfg");
      return s;
    }

    private WelteRiaOtaAccessorySettings(string defaultFilename) {
      DefaultFilename = defaultFilename;
      DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

      Add(ref AutoConnect, "AutoConnect", false);
    }
  }
}
