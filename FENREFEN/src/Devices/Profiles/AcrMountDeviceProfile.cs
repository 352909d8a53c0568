/*
 * Mount profiles for three ACR-controlled mount types, told apart by an AcrMountType fixed at
 * construction. SetupDevice makes sure the shared ACR controller exists and builds a MountManager
 * on that service with a fixed alt-az pointing model. It then adds services by type: the WELVARIA
 * gets fans, heaters and temperature readings, the CDK700v2 gets fans and heaters, and both get
 * the M3 port selector. TeardownDevice undoes this. It disconnects the mount, clears the App slots
 * for the type and tears down controller subsystems if the service still exists. Last, it
 * unregisters from the controller profile and asks that profile to tear down.
 */
using NLog;
using FENREFEN.Mount;
using FENREFEN.Services;
using FENREFEN.Settings.Devices.Mounts;
using FENREFEN.Settings.Devices.Shared;
using System;

namespace FENREFEN.Devices.Profiles
{
    public class AcrMountDeviceProfile : MountDeviceProfile
    {
        public const string ConfigID_CDK700v1 = "ACR.CDK700v1.Mount";
        public const string ConfigID_CDK700v2 = "ACR.CDK700v2.Mount";
        public const string ConfigID_WELVARIA = "ACR.WELVARIA.Mount";

        public static AcrMountDeviceProfile CDK700v1()
        {
            // Each factory pairs its config ID with matching settings and mount type; these three
            // are the only callers of the private constructor.
            var profile = new AcrMountDeviceProfile("ZenbeTro CDK700 Mount (Serial #1 thru 4)", ConfigID_CDK700v1, AcrMountSettings.CDK700v1(), AcrMountType.CDK700v1);
            return profile;
        }
        public static AcrMountDeviceProfile CDK700v2()
        {
            var profile = new AcrMountDeviceProfile("ZenbeTro CDK700 Mount (Serial #5 and higher)", ConfigID_CDK700v2, AcrMountSettings.CDK700v2(), AcrMountType.CDK700v2);
            return profile;
        }
        public static AcrMountDeviceProfile WELVARIA()
        {
            var profile = new AcrMountDeviceProfile("ZenbeTro WELVARIA Mount (Serial #25 and lower)", ConfigID_WELVARIA, AcrMountSettings.WELVARIA(), AcrMountType.WELVARIA);
            return profile;
        }

        private AcrMountType _mountType;
        /// <summary>
        /// Kept so TeardownDevice removes this profile's own temperature interface from
        /// App.TemperatureInterfaces and no other.
        /// </summary>
        private Services.TemperatureService.TemperatureInterface _myTemperatureInterface;
        private Services.HeaterService.HeaterInterface _myHeaterInterface;
        private Services.FanService.FanInterface _myFanInterface;
        private Logger _log = LogManager.GetCurrentClassLogger();

        private AcrMountDeviceProfile(string name, string configID, AcrMountSettings settings, AcrMountType mountType) : base(name, configID)
        {
            Settings = settings;
            _mountType = mountType;
            // All three ACR mount types report two Nasmyth ports.
            Has2NasmythPorts = true;
        }

        public AcrMountSettings Settings { get; private set; }

        public bool IsWELVARIA => _mountType == AcrMountType.WELVARIA;
        public bool IsAnyCDK700 => IsCDK700v1 || IsCDK700v2;
        public bool IsCDK700v1 => _mountType == AcrMountType.CDK700v1;
        public bool IsCDK700v2 => _mountType == AcrMountType.CDK700v2;

        /// <summary>
        /// Overwrites the telescope, first focuser and first rotator with the companion profiles
        /// for this mount type, replacing any earlier choice. All three types match one of the two
        /// branches.
        /// </summary>
        public override void AutoModifySelection(DeviceProfileSelection selection)
        {
            if (_mountType == AcrMountType.WELVARIA)
            {
                selection.Telescope = App.DeviceProfiles.PW1000f6Ota;
                selection.Focuser1 = App.DeviceProfiles.AcrPW1000InstrumentFocuser1;
                selection.Rotator1 = App.DeviceProfiles.AcrPW1000Rotator1;
            }
            else if (_mountType == AcrMountType.CDK700v2 || _mountType == AcrMountType.CDK700v1)
            {
                selection.Telescope = App.DeviceProfiles.CDK700f65Ota;
                selection.Focuser1 = App.DeviceProfiles.SolvavoIRF90Focuser;
                selection.Rotator1 = App.DeviceProfiles.SolvavoIRF90Rotator;
            }
        }

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");

            var controllerProfile = App.DeviceProfiles.AcrController;
            // The controller is set up before this profile is added as its dependent, the same
            // order the ACR focuser uses.
            controllerProfile.SetupDevice();
            controllerProfile.AddDependent(this);

            if (!App.AcrControllerService.Exists(out var acrController))
            {
                // This should have already been set up by the dependency chain
                throw new InvalidOperationException("ACR controller service should have already been created");
            }

            var mountManager = new Mount.MountManager(Settings, true);
            mountManager.MotionController = acrController;
            if (IsWELVARIA)
            {
                // The WELVARIA has its own setup call, while both CDK700 types share one that
                // takes the mount type, so v1 and v2 are told apart by the service.
                acrController.SetupPW1000Mount(Settings);
            }
            else
            {
                acrController.SetupCDK700Mount(Settings, _mountType);
            }
            // The geometry is always AltAz and NaN is passed for the polar altitude; no change
            // trackers are registered, so geometry settings do not rebuild this model.
            SetupPointingModel(mountManager, MountGeometry.AltAz, double.NaN);
            // The manager is published only after the controller has the mount configured and the
            // pointing model is built.
            App.MountManager = mountManager;

            if (IsWELVARIA)
            {
                acrController.SetupPW1000Fans();
                // The WELVARIA always replaces any fan and heater interfaces already set, whereas
                // the CDK700v2 below keeps existing ones through SetIfEmpty.
                App.FanController.Set(new Services.FanService.FanInterface(acrController));
                // The WELVARIA heaters are set up with heating turned off.
                var heatersEnabled = false;
                acrController.SetupPW1000Heaters(heatersEnabled);
                App.HeaterController.Set(new Services.HeaterService.HeaterInterface(acrController));
                acrController.SetupPW1000Temperatures();
                // This profile is passed to the interface and the instance is kept, so teardown
                // can remove exactly this entry.
                _myTemperatureInterface = new Services.TemperatureService.TemperatureInterface(acrController, this);
                App.TemperatureInterfaces.Add(_myTemperatureInterface);
            }
            else if (IsCDK700v2)
            {
                acrController.SetupCDK700Fans();
                _myFanInterface = new Services.FanService.FanInterface(acrController);
                App.FanController.SetIfEmpty(_myFanInterface);
                acrController.SetupCDK700Heaters();
                _myHeaterInterface = new Services.HeaterService.HeaterInterface(acrController);
                App.HeaterController.SetIfEmpty(_myHeaterInterface);
            }

            if (IsWELVARIA || IsCDK700v2)
            {
                // The port selector is set up only for the WELVARIA and CDK700v2, and the CDK700v1
                // gets no M3 interface.
                acrController.SetupPortSelector();
                App.M3.Set(new Services.PortSelectorService.PortSelectorInterface(acrController));
            }

            HandleAutoConnect(Settings.AutoConnect);
            _log.Info($"Setup complete for {ConfigID}");
        }

        /// <summary>
        /// Reset default state when a module is shutting down (used in unit tests).
        /// </summary>
        public override void TeardownDevice()
        {
            _log.Info($"Tearing down device {ConfigID}");

            // The old manager is disconnected before App.MountManager is replaced with the empty
            // MountManager.None().
            App.MountManager.Disconnect();
            App.MountManager = MountManager.None();

            if (IsWELVARIA)
            {
                App.TemperatureInterfaces.Remove(_myTemperatureInterface);
            }
            // Clears the same App slots that setup filled for these two types. The CDK700v1 filled
            // none of them.
            if (IsWELVARIA || IsCDK700v2)
            {
                App.HeaterController.Clear();
                App.FanController.Clear();
                App.M3.Clear();
            }
            // If the service is already gone, none of the controller subsystems are torn down, but
            // the dependent is still removed below.
            if (App.AcrControllerService.Exists(out var acrController))
            {
                acrController.TeardownMount();

                if (IsWELVARIA)
                {
                    acrController.TeardownTemperatures();
                }
                if (IsCDK700v2 || IsWELVARIA)
                {
                    acrController.TeardownFans();
                    acrController.TeardownHeaters();
                    acrController.TeardownPortSelector();
                }
            }

            var controllerProfile = App.DeviceProfiles.AcrController;
            controllerProfile.RemoveDependent(this);
            // The controller's TeardownDevice returns early while other dependents remain, so the
            // controller stays up until the last of them is torn down.
            controllerProfile.TeardownDevice();

            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
