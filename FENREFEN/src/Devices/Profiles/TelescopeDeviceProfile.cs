/*
 * A profile for an optical tube that carries default optical figures and a TelescopeSettings built
 * from them, with no device to set up or tear down.
 */
using NLog;
using FENREFEN.Settings.Devices.Telescope;

namespace FENREFEN.Devices.Profiles
{
    public class TelescopeDeviceProfile : DeviceProfile
    {
        public double DefaultFocalLengthMillimeters;
        public double DefaultDiameterMillimeters;
        public double DefaultCentralObstructionMillimeters;
        public double DefaultPecPeriodSeconds;

        public TelescopeDeviceProfile(string name, string configID, double focalLengthMm, double apertureMm, double centralObstructionMillimeters = 0, double pecPeriodSeconds = 0)
            : base(name, configID)
        {
            DefaultFocalLengthMillimeters = focalLengthMm;
            DefaultDiameterMillimeters = apertureMm;
            DefaultCentralObstructionMillimeters = centralObstructionMillimeters;
            DefaultPecPeriodSeconds = pecPeriodSeconds;

            // Settings is built once from the constructor arguments, so later writes to the public
            // Default… fields do not change it.
            Settings = new TelescopeSettings(configID, name, focalLengthMm, apertureMm, centralObstructionMillimeters);
        }

        public TelescopeSettings Settings { get; private set; }

        /// <summary>
        /// Both lifecycle methods do nothing for this profile.
        /// </summary>
        public override void SetupDevice()
        {
        }

        public override void TeardownDevice()
        {
        }
    }
}
