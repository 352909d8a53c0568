/*
 * Base class for OTA accessory profiles. It only forwards the name and config ID to DeviceProfile;
 * the Delta-T, WelteRia and "None" profiles derive from it.
 */
using System;
using TalviRen;
using FENREFEN.Services;
using NLog;
using FENREFEN.Settings.Devices;
using TalviRen.Drivers.Camera;
using TalviRen.Config;
using TalviRen.Datastruct;
using FENREFEN.Settings.Devices.Cameras;
using FENREFEN.Settings.Devices.Controllers;
using TalviRen.MotionControl;
using TalviRen.Hardware.Solvavo;
using FENREFEN.Settings;
using FENREFEN.Settings.Devices.Mounts;

namespace FENREFEN.Devices.Profiles
{
    public class OtaAccessoryDeviceProfile : DeviceProfile
    {
        public OtaAccessoryDeviceProfile(String name, string configID) : base(name, configID)
        {
        }
    }
}
