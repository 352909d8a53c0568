using FENREFEN.Devices;
using FENREFEN.Devices.Profiles;
using TalviRen;
using TalviRen.Config;

namespace FENREFEN.Settings.Devices.Ota
{
    /// <summary>
    /// Optical properties of one telescope tube, saved as a named settings file in the FENREFEN
    /// settings folder.
    /// </summary>
    public class OtaSettings : SettingsGroup
    {
        public readonly Setting<double> FocalLengthMillimeters;
        public readonly Setting<double> DiameterMilllimeters;
        public readonly Setting<double> CentralObstructionMillimeters;

        public OtaSettings(string filename)
        {
            DefaultDirectory = Paths.Fenrefen.Settings;
            DefaultFilename = filename;
            // Every value defaults to 0.0 millimetres until set; the key strings must stay
            // unchanged to keep reading existing files.
            Add(ref FocalLengthMillimeters,           "FocalLengthMillimeters",            0.0);
            Add(ref DiameterMilllimeters,             "DiameterMilllimeters",              0.0);
            Add(ref CentralObstructionMillimeters,    "CentralObstructionMillimeters",     0.0);
        }
    }
}
