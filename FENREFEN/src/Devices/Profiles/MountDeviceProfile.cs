/*
 * Base class for mount profiles, holding two capability flags that subclasses may turn on and two
 * helpers that subclasses call during setup. HandleAutoConnect queues a mount connect on
 * App.StartupTasks instead of connecting at once. SetupPointingModel resets the pointing model for
 * the chosen mount geometry and then loads the default model.
 */
using NLog;
using MelnoRen;
using FENREFEN.Mount;
using FENREFEN.Settings.Devices.Shared;
using TalviRen;


namespace FENREFEN.Devices.Profiles
{
    public class MountDeviceProfile : DeviceProfile
    {
        private Logger _log = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Both capability flags default to false, and only derived profiles can set them.
        /// </summary>
        public bool Has2NasmythPorts { get; protected set; } = false;
        
        public bool SupportsAutoTuner { get; protected set; } = false;

        public MountDeviceProfile(string name, string configID) : base(name, configID)
        {
        }

        protected void HandleAutoConnect(bool isAutoConnectEnabled)
        {
            if (isAutoConnectEnabled)
            {
                // The connect runs later as a startup task rather than during this call; when
                // auto-connect is off, nothing is queued.
                App.StartupTasks.Add(() =>
                {
                    _log.Info("Auto-connecting to mount");
                    App.MountManager.Connect();
                });
            }
        }
        
        protected void SetupPointingModel(MountManager mountManager, MountGeometry geometry, double customPolarAltDegs = double.NaN)
        {
            _log.Info("Setting mount geometry to " + geometry.ToString());
            // Calibration points are cleared first so that points collected under an earlier
            // geometry do not carry into the new one.
            mountManager.PointXP.Core.ClearCalPoints();
            if (geometry == MountGeometry.AltAz)
            {
                mountManager.PointXP.EnableTermsForAltAz();
                mountManager.PointXP.MountType = 0;
                mountManager.PxpCore.UseCustomPolarAltitude = false;
            }
            else if (geometry == MountGeometry.Equatorial)
            {
                mountManager.PointXP.EnableTermsForEquatorial();
                mountManager.PointXP.MountType = 1;
                mountManager.PxpCore.UseCustomPolarAltitude = false;
            }
            else if (geometry == MountGeometry.Custom)
            {
                // Custom geometry needs a polar altitude, and the NaN default means none was
                // passed; e.g. calling with Custom and no third argument throws ArgumentException.
                if (double.IsNaN(customPolarAltDegs))
                {
                    throw new System.ArgumentException(
                        "Cannot configure custom mount geometry without specifying the custom polar altitude");
                }
                mountManager.PointXP.MountType = 0;
                mountManager.PxpCore.UseCustomPolarAltitude = true;
                mountManager.PxpCore.CustomPolarAltitudeDegs = customPolarAltDegs;
            }
            else
            {
                throw new System.ArgumentOutOfRangeException(
                    $"Unrecognized value for mount 'Geometry' setting: {geometry}");
            }
            
            // Loaded only after the geometry, mount type and polar altitude settings are in place.
            mountManager.LoadDefaultPointingModel();
        }
    }
}
