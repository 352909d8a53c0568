/*
 * Mirror cover profiles that run on one of three WelteRia controller profiles, picked by the
 * controller type that each factory passes in. Setup resolves that controller profile, sets it up
 * and records this profile as a dependent. It then prepares the mirror cover on the controller's
 * service, publishes a MirrorCoverInterface in App.MirrorCover and can queue a startup connect.
 * Teardown requires the service to still exist, removes the dependent, tears down the mirror cover
 * on the service and clears App.MirrorCover.
 */
using NLog;
using FENREFEN.Services;
using FENREFEN.Settings.Devices;
using TalviRen;
using TalviRen.Hardware.Solvavo;
using System;
using MirrorCoverService = FENREFEN.Services.MirrorCoverService;

namespace FENREFEN.Devices.Profiles
{
    /// <summary>
    /// Mirror cover that runs over a WelteRia controller, either one built into the OTA or a
    /// standalone box, chosen by the factory used.
    /// </summary>
    public class WelteRiaMirrorCoverDeviceProfile : MirrorCoverDeviceProfile
    {
        /// <summary>
        /// The constructor passes these raw IDs through CreateConfigID before handing them to the
        /// base class.
        /// </summary>
        public const string ConfigID_StandardOTAMirrorCover = "WelteRia.StandardOTA.MirrorCover";
        public const string ConfigID_LargeOTAMirrorCover = "WelteRia.LargeOTA.MirrorCover";
        public const string ConfigID_StandaloneMirrorCover = "WelteRia.Standalone.MirrorCover";

        /// <summary>
        /// This variant binds to WelteRiaController_StandardOta and is offered with any mount.
        /// </summary>
        public static WelteRiaMirrorCoverDeviceProfile StandardOtaControllerMirrorCover()
        {
            var result = new WelteRiaMirrorCoverDeviceProfile(
                "Mirror cover with Series5 controller",
                ConfigID_StandardOTAMirrorCover,
                ControllerType.StandardOtaController,
                WelteRiaMirrorCoverSettings.StandardOtaControllerMirrorCover());
            result._requiresLargeOta = false;
            return result;
        }

        public static WelteRiaMirrorCoverDeviceProfile LargeOtaControllerMirrorCover()
        {
            var result = new WelteRiaMirrorCoverDeviceProfile(
                "Mirror cover with RC700/WELVARIA OTA controller", 
                ConfigID_LargeOTAMirrorCover,
                ControllerType.LargeOtaController,
                WelteRiaMirrorCoverSettings.LargeOtaControllerMirrorCover());
            // Limits this variant to the PW700 and WELVARIA mounts; see IsAvailable.
            result._requiresLargeOta = true;
            return result;
        }

        /// <summary>
        /// This variant binds to the standalone controller profile, and its setup pins the service
        /// to a fixed controller address.
        /// </summary>
        public static WelteRiaMirrorCoverDeviceProfile StandaloneControllerMirrorCover()
        {
            var result = new WelteRiaMirrorCoverDeviceProfile(
                "Mirror cover with standalone controller",
                ConfigID_StandaloneMirrorCover,
                ControllerType.Standalone,
                WelteRiaMirrorCoverSettings.StandaloneControllerMirrorCover());
            result._requiresLargeOta = false;
            return result;
        }

        enum ControllerType
        {
            Standalone,
            StandardOtaController,
            LargeOtaController
        }

        Logger _log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Defaults to false; only the large-OTA factory sets it to true.
        /// </summary>
        bool _requiresLargeOta = false;

        /// <summary>
        /// Set once by the constructor. It selects the controller profile, and for Standalone it
        /// also selects the fixed address used in setup.
        /// </summary>
        ControllerType _controllerType;
        /// <summary>
        /// Resolved from App.DeviceProfiles on every access. The throw branch is reached only by a
        /// value outside the three named members.
        /// </summary>
        public WelteRiaControllerDeviceProfile ControllerProfile
        {
            get
            {
                if (_controllerType == ControllerType.Standalone)
                {
                    return App.DeviceProfiles.WelteRiaController_StandaloneMirrorCover;
                }
                else if (_controllerType == ControllerType.StandardOtaController)
                {
                    return App.DeviceProfiles.WelteRiaController_StandardOta;
                }
                else if (_controllerType == ControllerType.LargeOtaController)
                {
                    return App.DeviceProfiles.WelteRiaController_LargeOta;
                }
                else
                {
                    throw new ArgumentException($"Unhandled controller type: {_controllerType}");
                }
            }
        }

        public WelteRiaMirrorCoverSettings Settings { get;  }

        /// <summary>
        /// Private, so instances come only from the three factories, each of which pairs a
        /// controller type with matching settings.
        /// </summary>
        private WelteRiaMirrorCoverDeviceProfile(string name, string configID, ControllerType controllerType, WelteRiaMirrorCoverSettings settings) : base(name, CreateConfigID(configID))
        {
            _controllerType = controllerType;
            Settings = settings;
        }

        /// <summary>
        /// The large-OTA variant is offered only with the four PW700 or WELVARIA mounts; the others
        /// are always offered.
        /// </summary>
        public override bool IsAvailable(DeviceProfileSelection selection)
        {
            if (_requiresLargeOta)
            {
                // For example, a large-OTA cover returns true with TalsaRenPW700Mount selected and
                // false with any mount not listed here.
                return 
                    (selection.Mount == App.DeviceProfiles.MaestroPW1000Mount) ||
                    (selection.Mount == App.DeviceProfiles.TalsaRenPW1000Mount) ||
                    (selection.Mount == App.DeviceProfiles.TalsaRenPW700Mount) ||
                    (selection.Mount == App.DeviceProfiles.MaestroPW700Mount);
            }
            else
            {
                return true;
            }
        }

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");

            WelteRiaControllerDeviceProfile controllerProfile;
            // A failure while resolving the controller profile becomes an error notification.
            // Setup then stops before touching any controller or slot.
            try
            {
                controllerProfile = ControllerProfile;
            }
            catch (Exception ex)
            {
                Notification.Error($"Unable to set up device {ConfigID}. {ex.Message}");
                return;
            }

            // The controller is set up before the dependent is added. If its service is still
            // missing afterwards, the check below throws InvalidOperationException with this
            // profile already registered as a dependent.
            controllerProfile.SetupDevice();
            controllerProfile.AddDependent(this);
            if (!controllerProfile.GetServiceContainer().Exists(out WelteRiaControllerService welteRiaService))
            {
                throw new InvalidOperationException("WelteRia controller service should have already been created");
            }

            // Only the standalone variant sets UseKnownControllerAddress, to
            // MirrorCoverStandaloneController_0x23, and it does so before SetupMirrorCover runs.
            // The OTA variants leave that property as it is.
            if (_controllerType == ControllerType.Standalone)
            {
                welteRiaService.UseKnownControllerAddress = AuxAddress.MirrorCoverStandaloneController_0x23;
            }
            welteRiaService.SetupMirrorCover();

            // The published interface wraps the controller service found above.
            App.MirrorCover.Set(new MirrorCoverService.MirrorCoverInterface(welteRiaService));

            if (Settings.AutoConnect)
            {
                // The task looks up App.MirrorCover when it runs instead of capturing the
                // interface. If the cover has been cleared by then, it skips the connect.
                App.StartupTasks.Add(() =>
                {
                    _log.Info($"Auto-connecting to {Name}");
                    if (!App.MirrorCover.Exists(out var mirrorCover))
                    {
                        return;
                    }
                    mirrorCover.Connect();
                });
            }

            _log.Info($"Setup complete for {ConfigID}");
        }

        public override void TeardownDevice()
        {
            _log.Info($"Tearing down device {ConfigID}");
            // If the controller service is already gone, this throws before anything is undone, so
            // the dependent and App.MirrorCover stay in place.
            if (!ControllerProfile.GetServiceContainer().Exists(out WelteRiaControllerService welteRiaService))
            {
                throw new InvalidOperationException("WelteRia controller service should exist");
            }
            // The dependent is removed first, and only then is the mirror cover torn down on the
            // service and the slot cleared.
            ControllerProfile.RemoveDependent(this);
            welteRiaService.TeardownMirrorCover();

            App.MirrorCover.Clear();
            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
