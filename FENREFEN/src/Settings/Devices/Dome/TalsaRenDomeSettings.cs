using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;

namespace FENREFEN.Settings.Devices.Dome
{
    /// <summary>
    /// Represents a TalsaRen dome that holds a motion controller that is integrated with the base dome structure.
    /// This class inherits from <see cref="DomeSettings"/>, and holds a motion axes for at least a shutter
    /// (and optionally a rotation axis or a window axis)
    /// </summary>
    public class TalsaRenDomeSettings : DomeSettings
    {
        public readonly Setting<bool> AutoConnect;
        public readonly Setting<bool> AutoEnableMotorsOnConnect;
        public readonly Setting<bool> AutoFollowMountOnConnect;

        // Corresponds to axis 2 on controller
        public readonly RotaryAxisSettings ShutterAxis;

        // Corresponds to axis 0 on controller
        public readonly RotaryAxisSettings RotationAxis;

        // Corresponds to axis 1 on controller
        public readonly RotaryAxisSettings WindowAxis;

        public readonly Setting<double> MaxDomeOffsetWhileFollowingDegs;

        /// <summary>
        /// The two enclosure variants share shutter and rotation defaults and differ only in the
        /// window axis defaults.
        /// </summary>
        public static TalsaRenDomeSettings Enclosure700()
        {
            var fn = "TalsaRen.Enclosure700.Dome.cfg";
            var ec = new TalsaRenDomeSettings(fn, "Enclosure");
            ec.ShutterAxis.SetDefaults_EnclosureShutter();
            ec.RotationAxis.SetDefaults_EnclosureRotation();
            ec.WindowAxis.SetDefaults_EnclosureWindow700();
            return ec;
        }

        public static TalsaRenDomeSettings EnclosurePF1000()
        {
            var fn = "TalsaRen.EnclosurePF1000.Dome.cfg";
            var ec = new TalsaRenDomeSettings(fn, "Enclosure");
            ec.ShutterAxis.SetDefaults_EnclosureShutter();
            ec.RotationAxis.SetDefaults_EnclosureRotation();
            ec.WindowAxis.SetDefaults_EnclosureWindowPF1000();
            return ec;
        }

        /// <summary>
        /// The base constructor already sets these two values; repeating them here keeps the result
        /// unchanged.
        /// </summary>
        private TalsaRenDomeSettings(string defaultFilename, string name)
            : base(defaultFilename, name)
        {
            DefaultFilename = defaultFilename;
            DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;
            Add(ref AutoConnect, "AutoConnect", false);
            Add(ref AutoEnableMotorsOnConnect, "AutoEnableMotorsOnConnect", false);
            Add(ref AutoFollowMountOnConnect, "AutoFollowMountOnConnect", false);
            Add(ref MaxDomeOffsetWhileFollowingDegs, "MaxDomeOffsetWhileFollowingDegs", 0.1);
            // The axes must be added before a factory calls their SetDefaults methods, because the
            // fields stay null until Add assigns them.
            Add(ref ShutterAxis, new RotaryAxisSettings("ShutterAxis"));
            Add(ref RotationAxis, new RotaryAxisSettings("RotationAxis"));
            Add(ref WindowAxis, new RotaryAxisSettings("WindowAxis"));
        }

    }
}
