/*
 * Holds the device profile chosen for each equipment slot (mount, telescope, focusers, rotators,
 * camera, OTA accessory, mirror cover and dome). It loads and saves those choices as config IDs in
 * App.Settings and keeps a set of shared controller profiles. Each slot setter reports changes
 * through two events. Each getter falls back to the matching No… profile from App.DeviceProfiles
 * when the slot is unset. GetTempControlHardware reads the current slots to decide which
 * temperature sensors, fans and heaters the chosen setup exposes.
 */
using FENREFEN.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using FENREFEN.Devices.Profiles.Cameras;
using TemperatureService = FENREFEN.Services.TemperatureService;
using FanService = FENREFEN.Services.FanService;
using HeaterService = FENREFEN.Services.HeaterService;

namespace FENREFEN.Devices.Profiles
{
    public class DeviceProfileSelection : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The backing fields stay null until they are assigned. The getters supply the No…
        /// fallback, so a read after a null assignment still goes through that fallback instead of
        /// returning the null field.
        /// </summary>
        MountDeviceProfile _mount;
        DeviceProfile _telescope;
        FocuserDeviceProfile _focuser1;
        FocuserDeviceProfile _focuser2;
        RotatorDeviceProfile _rotator1;
        RotatorDeviceProfile _rotator2;
        DeviceProfile _camera1;
        DeviceProfile _otaAccessory;
        DeviceProfile _mirrorCover;
        DeviceProfile _dome;

        public MountDeviceProfile Mount
        {
            get => _mount ?? App.DeviceProfiles.NoMount;
            // Every slot setter goes through RaiseOnChanged, so assigning the value already stored
            // raises no event. Assigning null stores null, and the getter then yields NoMount.
            set => RaiseOnChanged(ref _mount, value);
        }

        public DeviceProfile Telescope
        {
            get => _telescope ?? App.DeviceProfiles.NoTelescope;
            set => RaiseOnChanged(ref _telescope, value);
        }

        public FocuserDeviceProfile Focuser1
        {
            get => _focuser1 ?? App.DeviceProfiles.NoFocuser;
            set => RaiseOnChanged(ref _focuser1, value);
        }

        public FocuserDeviceProfile Focuser2
        {
            get => _focuser2 ?? App.DeviceProfiles.NoFocuser;
            set => RaiseOnChanged(ref _focuser2, value);
        }

        public RotatorDeviceProfile Rotator1
        {
            get => _rotator1 ?? App.DeviceProfiles.NoRotator;
            set => RaiseOnChanged(ref _rotator1, value);
        }

        public RotatorDeviceProfile Rotator2
        {
            get => _rotator2 ?? App.DeviceProfiles.NoRotator;
            set => RaiseOnChanged(ref _rotator2, value);
        }

        public DeviceProfile Camera1
        {
            get => _camera1 ?? App.DeviceProfiles.NoCamera;
            set => RaiseOnChanged(ref _camera1, value);
        }

        public DeviceProfile OtaAccessory
        {
            get => _otaAccessory ?? App.DeviceProfiles.NoOtaAccessoryDevice;
            set => RaiseOnChanged(ref _otaAccessory, value);
        }

        public DeviceProfile MirrorCover
        {
            get => _mirrorCover ?? App.DeviceProfiles.NoMirrorCover;
            set => RaiseOnChanged(ref _mirrorCover, value);
        }

        public DeviceProfile Dome
        {
            get => _dome ?? App.DeviceProfiles.NoDome;
            set => RaiseOnChanged(ref _dome, value);
        }

        public void AddSharedController(DeviceProfile controllerProfile)
        {
            // Adding a profile that is already present only overwrites its entry, so the set holds
            // each controller once.
            _controllers[controllerProfile] = 0;
        }

        public void RemoveSharedController(DeviceProfile controllerProfile)
        {
            // Removing a profile that is not in the set does nothing, and the out value is
            // discarded.
            byte dummy;
            _controllers.TryRemove(controllerProfile, out dummy);
        }

        public ICollection<DeviceProfile> GetSharedControllers()
        {
            // Only the dictionary's keys carry meaning; the byte values are never read.
            return _controllers.Keys;
        }

        /// <summary>
        /// Builds the role list by running independent checks in sequence. More than one block can
        /// match, and a later block can pass a role to Add again. Example: with the
        /// AcrCdk700v2Mount profile and the IRF90 focuser in Focuser1, the legacy block adds
        /// Ambient, the M1–M3 mirror sensors and Backplate. The native block then adds the rear and
        /// side fans and the M1–M3 heaters.
        /// </summary>
        public TemperatureHardware GetTempControlHardware()
        {
            var hardware = new TemperatureHardware();

            // Backward compat with older ACRs, which only had 1 M1 heater and used it to signal the off-axis M1 heater + fans
            if (Focuser1 == App.DeviceProfiles.SolvavoHedrickFocuser
                || Focuser1 == App.DeviceProfiles.SolvavoIRF90Focuser
                || Rotator1 == App.DeviceProfiles.SolvavoIRF90Rotator
                )
            {
                // Inside the legacy block the mount decides the set. The v2 mount gets five
                // sensors, and any other mount gets two sensors plus the combined M1Fans role.
                if (Mount == App.DeviceProfiles.AcrCdk700v2Mount)
                {
                    hardware.Add(TemperatureService.TempSensorRole.Ambient);
                    hardware.Add(TemperatureService.TempSensorRole.M1Mirror);
                    hardware.Add(TemperatureService.TempSensorRole.M2Mirror);
                    hardware.Add(TemperatureService.TempSensorRole.M3Mirror);
                    hardware.Add(TemperatureService.TempSensorRole.Backplate);
                }
                else
                {
                    hardware.Add(TemperatureService.TempSensorRole.Ambient);
                    hardware.Add(TemperatureService.TempSensorRole.M1Mirror);
                    hardware.Add(FanService.FanRole.M1Fans);
                }
            }

            // Old Custom Delta-T OTA setup
            if (OtaAccessory == App.DeviceProfiles.DeltaTOtaAccessory)
            {
                // This check runs whatever the focuser block did. The accessory's three sensors
                // and two heaters are added on top of any roles already present.
                hardware.Add(TemperatureService.TempSensorRole.Ambient);
                hardware.Add(TemperatureService.TempSensorRole.Backplate);
                hardware.Add(TemperatureService.TempSensorRole.M2Mirror);

                hardware.Add(HeaterService.HeaterRole.M1Heater);
                hardware.Add(HeaterService.HeaterRole.M2Heater);
            }

            // New native ACR hardware
            if (Mount == App.DeviceProfiles.AcrCdk700v2Mount)
            {
                // This block adds only fans and heaters. Sensors for this mount come from the
                // legacy block, and only when a matching focuser or rotator is selected.
                hardware.Add(FanService.FanRole.M1RearFans);
                hardware.Add(FanService.FanRole.M1SideFans);

                hardware.Add(HeaterService.HeaterRole.M1Heater);
                hardware.Add(HeaterService.HeaterRole.M2Heater);
                hardware.Add(HeaterService.HeaterRole.M3Heater);
            }

            // New native ACR (PW 1000) hardware
            if (Mount == App.DeviceProfiles.AcrPW1000Mount)
            {
                // Unlike the v2 mount block, this block adds its own four sensors, so they are
                // present whatever focuser is chosen.
                hardware.Add(FanService.FanRole.M1RearFans);
                hardware.Add(FanService.FanRole.M1SideFans);
                hardware.Add(FanService.FanRole.M2Fans);
                hardware.Add(FanService.FanRole.M3Fans);

                hardware.Add(HeaterService.HeaterRole.M1Heater);
                hardware.Add(HeaterService.HeaterRole.M2Heater);
                hardware.Add(HeaterService.HeaterRole.M3Heater);

                hardware.Add(TemperatureService.TempSensorRole.Ambient);
                hardware.Add(TemperatureService.TempSensorRole.M1Mirror);
                hardware.Add(TemperatureService.TempSensorRole.M2Mirror);
                hardware.Add(TemperatureService.TempSensorRole.M3Mirror);
            }

            // Native WelteRia dew heaters
            WelteRiaControllerDeviceProfile controller = null;
            // When both the focuser and the OTA accessory are WelteRia devices, the accessory's
            // controller wins because it is assigned second.
            if (Focuser1 is WelteRiaFocuserDeviceProfile focuser)
                controller = focuser.Controller;
            if (OtaAccessory is WelteRiaOtaAccessoryDeviceProfile otaAccessory)
                controller = otaAccessory.Controller;
            // If neither slot holds one of these profile types, controller stays null at this
            // point.
            if (controller == App.DeviceProfiles.WelteRiaController_StandardOta)
            {
                hardware.Add(FanService.FanRole.M1RearFans);
                hardware.Add(FanService.FanRole.M1SideFans);

                hardware.Add(HeaterService.HeaterRole.M1Heater);
                hardware.Add(HeaterService.HeaterRole.M2Heater);

                hardware.Add(TemperatureService.TempSensorRole.Ambient);
                hardware.Add(TemperatureService.TempSensorRole.M1Mirror);
                hardware.Add(TemperatureService.TempSensorRole.M2Mirror);
            }
            else if (controller == App.DeviceProfiles.WelteRiaController_LargeOta)
            {
                hardware.Add(FanService.FanRole.M1RearFans);
                hardware.Add(FanService.FanRole.M1SideFans);

                hardware.Add(HeaterService.HeaterRole.M1Heater);
                hardware.Add(HeaterService.HeaterRole.M2Heater);

                hardware.Add(TemperatureService.TempSensorRole.Ambient);
                hardware.Add(TemperatureService.TempSensorRole.M1Mirror);
                hardware.Add(TemperatureService.TempSensorRole.M2Mirror);

                // Example: with the large-OTA controller and PW1000f6Ota, this block gives four
                // fans, two heaters and four sensors (10 roles). With RC1000f12Ota only M2Fans is
                // added. Any other telescope keeps the base seven roles.
                if (Telescope == App.DeviceProfiles.PW1000f6Ota)
                {
                    hardware.Add(FanService.FanRole.M2Fans);
                    hardware.Add(FanService.FanRole.M3Fans);

                    hardware.Add(TemperatureService.TempSensorRole.M3Mirror);
                }
                if (Telescope == App.DeviceProfiles.RC1000f12Ota)
                {
                    hardware.Add(FanService.FanRole.M2Fans);
                }
            }

            return hardware;
        }

        /// <summary>
        /// Shared setter logic. It compares the two values with the default equality comparer for
        /// T. Only when they differ does it store the value and raise both events, synchronously.
        /// CallerMemberName supplies the name, so a call from the Focuser1 setter reports
        /// "Focuser1".
        /// </summary>
        private void RaiseOnChanged<T>(ref T target, T newValue, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (!EqualityComparer<T>.Default.Equals(target, newValue))
            {
                target = newValue;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
                // Passes the raw assigned value, which can be null even though the property getter
                // would then return the No… placeholder.
                PropertyChangedToValue?.Invoke(name, newValue);
            }
        }


        /// <summary>
        /// A thread-safe set of shared controller profiles; every value written is 0.
        /// </summary>
        readonly ConcurrentDictionary<DeviceProfile, byte> _controllers = new ConcurrentDictionary<DeviceProfile, byte>();

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires alongside PropertyChanged and also carries the new value, paired with the property
        /// name.
        /// </summary>
        public event Action<string, object> PropertyChangedToValue;

        /// <summary>
        /// Restores every slot from the config IDs stored in App.Settings. Each assignment goes
        /// through its setter, so listeners get one change event per slot whose profile differs, in
        /// the order written here.
        /// </summary>
        internal void FromSettings()
        {
            Mount = App.DeviceProfiles.GetProfileByIDOfType<MountDeviceProfile>(App.Settings.Device_Mount);
            // Telescope and Camera1 are looked up by their specific profile types but stored
            // through properties typed as DeviceProfile.
            Telescope = App.DeviceProfiles.GetProfileByIDOfType<TelescopeDeviceProfile>(App.Settings.Device_Telescope1);
            Focuser1 = App.DeviceProfiles.GetProfileByIDOfType<FocuserDeviceProfile>(App.Settings.Device_Focuser1);
            Focuser2 = App.DeviceProfiles.GetProfileByIDOfType<FocuserDeviceProfile>(App.Settings.Device_Focuser2);
            Rotator1 = App.DeviceProfiles.GetProfileByIDOfType<RotatorDeviceProfile>(App.Settings.Device_Rotator1);
            Rotator2 = App.DeviceProfiles.GetProfileByIDOfType<RotatorDeviceProfile>(App.Settings.Device_Rotator2);
            Camera1 = App.DeviceProfiles.GetProfileByIDOfType<CameraDeviceProfile>(App.Settings.Device_Camera1);
            OtaAccessory = App.DeviceProfiles.GetProfileByIDOfType<OtaAccessoryDeviceProfile>(App.Settings.Device_OtaAccessory1);
            MirrorCover = App.DeviceProfiles.GetProfileByIDOfType<MirrorCoverDeviceProfile>(App.Settings.Device_MirrorCover1);
            Dome = App.DeviceProfiles.GetProfileByIDOfType<FENREFEN.Devices.Profiles.Dome.DomeDeviceProfile>(App.Settings.Device_Dome1);
        }

        internal void ToSettings()
        {
            // The getters substitute the No… profile, so an unset slot writes that placeholder's
            // ConfigID. The empty string is used only when the getter itself yields null.
            App.Settings.Device_Mount = Mount?.ConfigID ?? "";
            App.Settings.Device_Telescope1 = Telescope?.ConfigID ?? "";
            App.Settings.Device_Focuser1 = Focuser1?.ConfigID ?? "";
            App.Settings.Device_Focuser2 = Focuser2?.ConfigID ?? "";
            App.Settings.Device_Rotator1 = Rotator1?.ConfigID ?? "";
            App.Settings.Device_Rotator2 = Rotator2?.ConfigID ?? "";
            App.Settings.Device_Camera1 = Camera1?.ConfigID ?? "";
            App.Settings.Device_OtaAccessory1 = OtaAccessory?.ConfigID ?? "";
            App.Settings.Device_MirrorCover1 = MirrorCover?.ConfigID ?? "";
            App.Settings.Device_Dome1 = Dome?.ConfigID ?? "";
        }
    }
}
