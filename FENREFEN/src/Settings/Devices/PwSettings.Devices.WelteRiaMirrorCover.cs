/*
 * Builds the settings for a WelteRia mirror cover, which hold only an AutoConnect flag defaulting
 * to false. The three factories differ only in the default file name, one each for the standard
 * OTA, large OTA and standalone controller, so each controller kind keeps a separate file.
 */
using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;
using TalviRen.MotionControl;

namespace FENREFEN.Settings.Devices {
  public class WelteRiaMirrorCoverSettings : SettingsGroup {
    public readonly Setting<bool> AutoConnect;

    public static WelteRiaMirrorCoverSettings StandardOtaControllerMirrorCover() {
      var s = new WelteRiaMirrorCoverSettings("WelteRia.StandardOta.MirrorCover.cfg");
      return s;
    }

    public static WelteRiaMirrorCoverSettings LargeOtaControllerMirrorCover() {
      var s = new WelteRiaMirrorCoverSettings("WelteRia.LargeOta.MirrorCover.cfg");
      return s;
    }

    public static WelteRiaMirrorCoverSettings StandaloneControllerMirrorCover() {
      var s = new WelteRiaMirrorCoverSettings("WelteRia.Standalone.MirrorCover.cfg");
      return s;
    }

    private WelteRiaMirrorCoverSettings(string defaultFilename) {
      DefaultFilename = defaultFilename;
      DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

      Add(ref AutoConnect, "AutoConnect", false);
    }
  }
}
