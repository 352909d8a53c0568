/*
 * Holds the optical description of one telescope: name, focal length, aperture diameter, central
 * obstruction and an optional focal reducer, stored in the file named by the caller. Unlike the
 * device groups, the public constructor takes the name and optical defaults directly, so one class
 * can describe any telescope.
 */
using TalviRen.Config;

namespace FENREFEN.Settings.Devices.Telescope {
  public class TelescopeSettings : SettingsGroup {
    public readonly Setting<string> Name;
    public readonly Setting<double> FocalLengthMillimeters;
    public readonly Setting<double> DiameterMilllimeters;
    public readonly Setting<double> CentralObstructionMillimeters;
    public readonly Setting<bool> HasFocalReducer;
    public readonly Setting<double> FocalReducerRatio;

    public TelescopeSettings(string filename, string defaultName, double defaultFocalLengthMillimeters, double defaultDiameterMillimeters, double defaultCentralObstructionMillimeters) {
      DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;
      DefaultFilename = filename;

      Add(ref Name, "Name", defaultName);
      Add(ref FocalLengthMillimeters, "FocalLengthMillimeters", defaultFocalLengthMillimeters);
      Add(ref DiameterMilllimeters, "DiameterMilllimeters", defaultDiameterMillimeters);
      Add(ref CentralObstructionMillimeters, "CentralObstructionMillimeters", defaultCentralObstructionMillimeters);
      Add(ref HasFocalReducer, "HasFocalReducer", false);
      Add(ref FocalReducerRatio, "FocalReducerRatio", .66);

      // All six settings get the same flag, set only after the Add calls above have assigned the
      // readonly fields.
      Name.HideIfValueEqualsDefault = true;
      FocalLengthMillimeters.HideIfValueEqualsDefault = true;
      DiameterMilllimeters.HideIfValueEqualsDefault = true;
      CentralObstructionMillimeters.HideIfValueEqualsDefault = true;
      HasFocalReducer.HideIfValueEqualsDefault = true;
      FocalReducerRatio.HideIfValueEqualsDefault = true;
    }
  }
}
