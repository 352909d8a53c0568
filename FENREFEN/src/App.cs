using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using TalviRen;
using TalviRen.Drivers.Camera;
using FENREFEN.Devices;
using FENREFEN.Devices.Profiles;
using FENREFEN.Dome;
using FENREFEN.Mount;
using FENREFEN.Rotator;
using FENREFEN.Services;
using FENREFEN.Settings;
using FENREFEN.Settings.TempManager;
using FanService = FENREFEN.Services.FanService;
using HeaterService = FENREFEN.Services.HeaterService;
using MirrorCoverService = FENREFEN.Services.MirrorCoverService;
using PortSelectorService = FENREFEN.Services.PortSelectorService;
using TemperatureService = FENREFEN.Services.TemperatureService;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace FENREFEN
{
    /// <summary>
    /// The program's shared state: settings, the managers, the selected device profiles and the
    /// slots the device profiles fill with their services.
    /// </summary>
    internal static partial class App
    {
        static Logger _log = LogManager.GetLogger("App");

        // Settings (loaded by Core.Startup)
        public static Ralrivik4Settings Settings = new Ralrivik4Settings();
        public static TempManagerSettings TempManagerSettings = new TempManagerSettings();
        public static GuiSettings GuiSettings = new GuiSettings();
        public static TelemetrySettings TelemetrySettings = new TelemetrySettings();
        public static AutoFocusSettings AutoFocusSettings = new AutoFocusSettings();

        // Managers. The mount and dome start as "none" so status and telemetry can read them
        // before any device is set up.
        public static MountManager MountManager = MountManager.None();
        public static DomeManager DomeManager = DomeManager.None();
        public static RotatorManager RotatorManager = new RotatorManager();
        public static Services.TempManager.TempManager TempManager = new Services.TempManager.TempManager();
        public static Server.HttpServer HttpServer;
        public static Server.TcpServer TcpServer;
        public static ExternalDevices ExternalDevices = new ExternalDevices();
        public static TalviRen.PointXP.PointXPCore PxpCore => MountManager.PxpCore;

        // Device profiles
        public static DeviceProfiles DeviceProfiles;
        public static DeviceProfileSelection ActiveDeviceProfiles = new DeviceProfileSelection();

        // Device and service slots
        public static VolatileArray<IBasicFocuser> Focuser = new VolatileArray<IBasicFocuser>(2);
        public static VolatileArray<IBasicRotator> Rotator = new VolatileArray<IBasicRotator>(2);
        public static VolatileProperty<FanService.FanInterface> FanController = new VolatileProperty<FanService.FanInterface>();
        public static VolatileProperty<HeaterService.HeaterInterface> HeaterController = new VolatileProperty<HeaterService.HeaterInterface>();
        public static VolatileProperty<MirrorCoverService.MirrorCoverInterface> MirrorCover = new VolatileProperty<MirrorCoverService.MirrorCoverInterface>();
        public static VolatileProperty<PortSelectorService.PortSelectorInterface> M3 = new VolatileProperty<PortSelectorService.PortSelectorInterface>();
        public static VolatileProperty<TemperatureService.TemperatureInterface> TemperatureController = new VolatileProperty<TemperatureService.TemperatureInterface>();
        public static TemperatureService.TemperatureInterfaces TemperatureInterfaces = new TemperatureService.TemperatureInterfaces();
        public static VolatileProperty<SimulatorService> SimulatedMountService = new VolatileProperty<SimulatorService>();
        public static VolatileProperty<CameraDriver> Camera = new VolatileProperty<CameraDriver>();
        public static VolatileProperty<ShutterDriver> Shutter = new VolatileProperty<ShutterDriver>();
        public static VolatileProperty<Flipbox.Driver> Flipbox = new VolatileProperty<Flipbox.Driver>();

        /// <summary>
        /// Raised (by the camera loop) with each image downloaded from the camera.
        /// </summary>
        public static Action<int[,]> CameraImageReceived;

        /// <summary>
        /// Set by the hidden debug menu.
        /// </summary>
        public static bool IsEngineeringModeEnabled;

        /// <summary>
        /// Work the device profiles queue during setup (such as auto-connect), run once the
        /// program is up. Tasks added after that run at once.
        /// </summary>
        public static List<Action> StartupTasks = new List<Action>();
        static bool _startupTasksPerformed = false;

        public static void PerformStartupTasks()
        {
            _startupTasksPerformed = true;
            var tasks = StartupTasks.ToList();
            StartupTasks.Clear();
            foreach (var task in tasks)
            {
                try
                {
                    task();
                }
                catch (Exception ex)
                {
                    Notification.Error("Error in startup task: " + ex.Message, ex.ToString(), ex);
                }
            }
        }

        /// <summary>
        /// Builds the device selection from the settings, tears down the devices that are no longer
        /// selected (and the shared controllers that lost all their dependents), then sets up the
        /// newly selected ones, mount first.
        /// </summary>
        public static void SetupSelectedDevices()
        {
            var oldSelection = ActiveDeviceProfiles;
            var newSelection = new DeviceProfileSelection();
            newSelection.FromSettings();

            var oldProfiles = SelectedProfiles(oldSelection);
            var newProfiles = SelectedProfiles(newSelection);

            for (int i = oldProfiles.Length - 1; i >= 0; i--)
            {
                if (oldProfiles[i] != newProfiles[i])
                {
                    _log.Info("Tearing down " + oldProfiles[i].ConfigID);
                    oldProfiles[i].TeardownDevice();
                }
            }
            foreach (var controller in oldSelection.GetSharedControllers().ToList())
            {
                if (controller.HasDependents)
                {
                    newSelection.AddSharedController(controller);
                }
                else
                {
                    controller.TeardownDevice();
                }
            }

            // Profiles read the new selection (and add their shared controllers to it) while
            // they are set up.
            ActiveDeviceProfiles = newSelection;
            for (int i = 0; i < newProfiles.Length; i++)
            {
                if (oldProfiles[i] != newProfiles[i])
                {
                    _log.Info("Setting up " + newProfiles[i].ConfigID);
                    try
                    {
                        newProfiles[i].SetupDevice();
                    }
                    catch (Exception ex)
                    {
                        Notification.Error("Error setting up " + newProfiles[i].Name + ": " + ex.Message, ex.ToString(), ex);
                    }
                }
            }

            if (_startupTasksPerformed)
            {
                PerformStartupTasks();
            }
        }

        static DeviceProfile[] SelectedProfiles(DeviceProfileSelection s)
        {
            return new DeviceProfile[] { s.Mount, s.Telescope, s.Focuser1, s.Focuser2, s.Rotator1, s.Rotator2, s.Camera1, s.OtaAccessory, s.MirrorCover, s.Dome };
        }
    }
}
