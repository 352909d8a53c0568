using NLog;
using FENREFEN.Settings.Devices.Telescope;

namespace FENREFEN.Devices.Profiles
{
    public class TelescopeDeviceProfile : DeviceProfile
    {
        /// <summary>
        /// These defaults keep the constructor arguments and are not changed when Settings is
        /// edited.
        /// </summary>
        public double DefaultFocalLengthMillimeters;
        public double DefaultDiameterMillimeters;
        public double DefaultCentralObstructionMillimeters;

        public TelescopeDeviceProfile(string name, string configID, double focalLengthMillimeters, double diameterMillimeters, double centralObstructionMillimeters)
            : base(name, configID)
        {
            DefaultFocalLengthMillimeters = focalLengthMillimeters;
            DefaultDiameterMillimeters = diameterMillimeters;
            DefaultCentralObstructionMillimeters = centralObstructionMillimeters;

            // Settings is built once here from the same values and shares this profile's config ID
            // and name.
            Settings = new TelescopeSettings(configID, name, focalLengthMillimeters, diameterMillimeters, centralObstructionMillimeters);
        }

        public TelescopeSettings Settings { get; private set; }

        /// <summary>
        /// Telescopes have no hardware to connect, so setup and teardown do nothing.
        /// </summary>
        public override void SetupDevice()
        {
        }

        public override void TeardownDevice()
        {
        }
    }
}
