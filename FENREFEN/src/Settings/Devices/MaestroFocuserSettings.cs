/*
 * Settings for a Maestro focuser: one flag plus a nested linear-axis group. The private
 * constructor sets the file and registers both. Instances come only from PW1000InstrumentFocuser,
 * which names the file by instance number (2 gives Maestro.PW1000Inst.Focuser_2.cfg) and then
 * replaces the axis defaults.
 */
using FENREFEN.Settings.Devices.Shared;
using TalviRen;
using TalviRen.Config;

namespace FENREFEN.Settings.Devices
{
    public class MaestroFocuserSettings : SettingsGroup
    {
        public readonly Setting<bool> AutoEnableMotorsOnConnect;    // Property doesn't exist in Elmo focuser

        public LinearAxisSettings Axis { get; private set; }

        public static MaestroFocuserSettings PW1000InstrumentFocuser(int instanceNumber)
        {
            var set = new MaestroFocuserSettings($"Maestro.PW1000Inst.Focuser_{instanceNumber}.cfg");
            set.Axis.SetDefaults_PW1000InstrumentFocuser_Elmo();
            return set;
        }

        private MaestroFocuserSettings(string defaultFilename)
        {
            DefaultFilename = defaultFilename;
            DefaultDirectory = Paths.Fenrefen.Settings;

            Add(ref AutoEnableMotorsOnConnect, "AutoEnableMotorsOnConnect", false);
            Axis = Add(new LinearAxisSettings("Axis"));
        }
    }
}
