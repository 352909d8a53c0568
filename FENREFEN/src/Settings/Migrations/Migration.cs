/*
 * Migrate40To41 turns a 4.0-style FENREFEN.cfg into the 4.1 layout, where App.Settings names each
 * device by ID and each device keeps its own settings file. It loads every settings group it might
 * write before deciding anything. It migrates only when the old file exists, lacks the 4.1 key
 * Devices.Mount and still has MountDriver. The mount driver picks one branch, which sets device
 * IDs in App.Settings and copies park and connection data into that device's group. App.Settings
 * is then saved, and LMount.cfg values are applied on top of every L-mount group.
 */
using NLog;
using System.Linq;
using TalviRen.Config;
using FENREFEN.Settings.Devices.Mounts;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.Settings.Migrations
{
    class Migration
    {
        static NLog.Logger _log = LogManager.GetLogger("SettingsMigration");

        public static void Migrate40To41()
        {
            // Loaded first so that later edits change only the listed values, and saving keeps the
            // rest as they were read.
            var controllerSettings = new ElmoControllerSettings();
            controllerSettings.Load();

            // All three L-mount groups are loaded and edited together, so the single old set of
            // park and limit values reaches each of them, even though only one mount ID is written
            // to App.Settings.
            LMountSettings[] lSettings = new[] {
                LMountSettings.L350(),
                LMountSettings.L500(),
                LMountSettings.L600()
            };
            foreach (var l in lSettings) { l.Load(); }

            var pw1000Settings = AcrMountSettings.WELVARIA();
            pw1000Settings.Load();

            var ralrivik4Settings = new Ralrivik4Settings_V1();
            ralrivik4Settings.Load();

            var lMountCustomSettings = new LMountCustomSettings_V1();
            // The load result is kept, because its FileExists decides further down whether
            // LMount.cfg values are applied.
            var loadCustomSettingsResult = lMountCustomSettings.Load();

            var pw1000CustomSettings = new PW1000CustomSettings_V1();
            var loadPw1000CustomSettingsResult = pw1000CustomSettings.Load();

            // Old files carry MountDriver and 4.1 files carry Devices.Mount. HasValue reports
            // whether the key is really in the file, unlike the property, which always gets a
            // fallback.
            var hasMountDriver = ralrivik4Settings.HasValue("MountDriver");
            var hasDevicesMount = ralrivik4Settings.HasValue("Devices.Mount");
            _log.Info($"Migration: HasMountDriver={hasMountDriver}, HasDevicesMount={hasDevicesMount}");


            // Checked in this order: a missing file, then a file that already holds Devices.Mount
            // (left alone even if MountDriver is still there), then one lacking MountDriver. Only
            // a file with MountDriver and no Devices.Mount is migrated.
            if (!ralrivik4Settings.FileExists)
            {
                _log.Info("No need to migrate settings to V4.1: no exiting file to migrate");
            }
            else if (hasDevicesMount)
            {
                _log.Info("No need to migrate settings to V4.1: FENREFEN.cfg already includes v4.1 values");
            }
            else if (!hasMountDriver)
            {
                _log.Info("No need to migrate settings to V4.1: FENREFEN.cfg does not include v4.0 values");
            }
            else
            {
                _log.Info("Migrating settings from 4.0 to 4.1");

                // The old park angles are held as Angle and copied into the new settings in
                // degrees through .Degs.
                if (ralrivik4Settings.MountDriver == MountDriverType_V1.Simulator)
                {
                    App.Settings.Device_Mount = "Simulator.Mount";

                    var simSettings = new SimulatorMountSettings();
                    simSettings.Load();
                    simSettings.ParkAzimuthDegs.Value = ralrivik4Settings.ParkAzimuth.Degs;
                    simSettings.ParkAltitudeDegs.Value = ralrivik4Settings.ParkAltitude.Degs;
                    simSettings.TrySave();
                }
                else if (ralrivik4Settings.MountDriver == MountDriverType_V1.Elmo)
                {
                    App.Settings.Device_Mount = "Elmo.L500.Mount";

                    foreach (var l in lSettings)
                    {
                        l.ParkAzimuthDegs.Value = ralrivik4Settings.ParkAzimuth.Degs;
                        l.ParkAltitudeDegs.Value = ralrivik4Settings.ParkAltitude.Degs;

                        // ForceEquatorialMode gives Equatorial, otherwise AltAz. This Geometry
                        // later decides which Axis1 limit pair the LMount.cfg values go to.
                        l.Geometry.Value = ralrivik4Settings.ForceEquatorialMode ? MountGeometry.Equatorial : MountGeometry.AltAz;
                        l.Axis0HomingUseInput2.Value = ralrivik4Settings.LMountUseInput2ForAzmHoming;

                        l.TrySave();
                    }

                    // Old codes: 0 becomes USB autodetect, 1 becomes serial with both COM ports
                    // copied, and 2 becomes Ethernet. Any other value leaves the loaded connection
                    // method unchanged, and the group is still saved.
                    if (ralrivik4Settings.ElmoConnectionMethod == 0)
                    {
                        controllerSettings.ConnectionMethod.Value = FENREFEN.Settings.ConnectionMethod.USBAutodetect;
                    }
                    else if (ralrivik4Settings.ElmoConnectionMethod == 1)
                    {
                        controllerSettings.ConnectionMethod.Value = FENREFEN.Settings.ConnectionMethod.Serial;
                        controllerSettings.ManualSerialPortAxis0.Value = ralrivik4Settings.ComPort;
                        controllerSettings.ManualSerialPortAxis1.Value = ralrivik4Settings.ComPortAxis1;
                    }
                    else if (ralrivik4Settings.ElmoConnectionMethod == 2)
                    {
                        controllerSettings.ConnectionMethod.Value = FENREFEN.Settings.ConnectionMethod.Ethernet;
                    }

                    controllerSettings.TrySave();
                }
                else if (ralrivik4Settings.MountDriver == MountDriverType_V1.PW700Maestro)
                {
                    App.Settings.Device_Mount = "Maestro.PW700.Mount";
                    App.Settings.Device_Focuser1 = "WelteRia.RC700M2.Focuser";       // This is a guess

                    var settings = MaestroMountSettings.PW700();
                    settings.Load();
                    settings.ParkAzimuthDegs.Value = ralrivik4Settings.ParkAzimuth.Degs;
                    settings.ParkAltitudeDegs.Value = ralrivik4Settings.ParkAltitude.Degs;
                    settings.TrySave();
                }
                else if (ralrivik4Settings.MountDriver == MountDriverType_V1.PW1000Acr)
                {
                    App.Settings.Device_Mount = "ACR.WELVARIA.Mount";
                    // Focuser and rotator IDs come from the device profiles for instance numbers 1
                    // and 2.
                    App.Settings.Device_Focuser1 = FENREFEN.Devices.Profiles.AcrFocuserDeviceProfile.ConfigID_PW1000Focuser(1);
                    App.Settings.Device_Focuser2 = FENREFEN.Devices.Profiles.AcrFocuserDeviceProfile.ConfigID_PW1000Focuser(2);
                    App.Settings.Device_Rotator1 = FENREFEN.Devices.Profiles.AcrRotatorDeviceProfile.ConfigID_PW1000Rotator(1);
                    App.Settings.Device_Rotator2 = FENREFEN.Devices.Profiles.AcrRotatorDeviceProfile.ConfigID_PW1000Rotator(2);

                    var settings = AcrMountSettings.WELVARIA();
                    settings.Load();
                    settings.ParkAzimuthDegs.Value = ralrivik4Settings.ParkAzimuth.Degs;
                    settings.ParkAltitudeDegs.Value = ralrivik4Settings.ParkAltitude.Degs;
                    settings.TrySave();

                    var connectionSettings = new AcrControllerSettings();
                    connectionSettings.IPAddress.Value = ralrivik4Settings.IpAddress;
                    connectionSettings.TrySave();
                }
                else
                {
                    // Any other driver type gets only a warning. App.Settings is still saved and
                    // the LMount.cfg step still runs.
                    _log.Warn($"NOT MIGRATING SETTINGS FOR MOUNT TYPE {ralrivik4Settings.MountDriver}");
                }

                // Saved once after the branch, so whatever device IDs the branch set are written
                // together.
                App.Settings.TrySave();


                // Runs only inside the migration branch, and only when LMount.cfg was found. The
                // IP address is copied only when ValueHasBeenSet is true for it.
                if (loadCustomSettingsResult.FileExists)
                {
                    if (lMountCustomSettings.IpAddress.ValueHasBeenSet)
                    {
                        controllerSettings.IPAddress.Value = lMountCustomSettings.IpAddress.Value;
                        controllerSettings.TrySave();
                    }

                    foreach (var l in lSettings)
                    {
                        // Custom is set before the limit check below, so the Axis1 limits go to
                        // the equatorial pair. Example: with ForceEquatorialMode false and this
                        // flag false, Geometry stays AltAz and the limits go to AltAzAxis1. With
                        // this flag true, Geometry becomes Custom and the limits go to EqAxis1.
                        if ((bool)lMountCustomSettings.UseCustomPolarAltitudeDegs)
                        {
                            l.Geometry.Value = MountGeometry.Custom;
                        }

                        MigrateIfSet(lMountCustomSettings.Axis0NegativeLimitDegs, l.Axis0NegativeLimitDegs);
                        MigrateIfSet(lMountCustomSettings.Axis0PositiveLimitDegs, l.Axis0PositiveLimitDegs);
                        MigrateIfSet(lMountCustomSettings.Axis0HomePositionDegs, l.Axis0HomePositionDegs);

                        // Any geometry other than AltAz, Custom included, uses the Eq limit
                        // settings. For non-Elmo drivers, Geometry here is the value loaded from
                        // the L-mount file.
                        if (l.Geometry.Value == MountGeometry.AltAz)
                        {
                            MigrateIfSet(lMountCustomSettings.Axis1NegativeLimitDegs, l.AltAzAxis1NegativeLimitDegs);
                            MigrateIfSet(lMountCustomSettings.Axis1PositiveLimitDegs, l.AltAzAxis1PositiveLimitDegs);
                        }
                        else
                        {
                            MigrateIfSet(lMountCustomSettings.Axis1NegativeLimitDegs, l.EqAxis1NegativeLimitDegs);
                            MigrateIfSet(lMountCustomSettings.Axis1PositiveLimitDegs, l.EqAxis1PositiveLimitDegs);
                        }

                        MigrateIfSet(lMountCustomSettings.Axis1HomePositionDegs, l.Axis1HomePositionDegs);
                        MigrateIfSet(lMountCustomSettings.UnwrapPositionDegs, l.UnwrapPositionDegs);
                        MigrateIfSet(lMountCustomSettings.CustomPolarAltitudeDegs, l.CustomPolarAltDegs);

                        l.TrySave();
                    }
                }
            }
        }

        /// <summary>
        /// Copies only when the source's ValueHasBeenSet is true. A value not set in the old file
        /// therefore leaves the target as it is, instead of writing the old class's default, which
        /// is zero for the LMount limits.
        /// </summary>
        private static void MigrateIfSet<T>(Setting<T> fromSetting, Setting<T> toSetting)
        {
            if (fromSetting.ValueHasBeenSet)
            {
                toSetting.Value = fromSetting.Value;
            }
        }
    }
}
