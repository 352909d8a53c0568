/*
 * Builds a single registry of device profiles, grouped as controllers, telescopes, mounts,
 * focusers, rotators, cameras, OTA accessories, mirror covers and domes. The constructor creates
 * each profile and appends it to AllDeviceProfiles through Register. Register returns the same
 * object, which is also stored in a typed readonly field, so a field and its list entry can be
 * compared by reference. After every profile is registered, the constructor loads each profile's
 * settings. Callers reach profiles through the fields, or by type and config ID, which searches
 * the list in registration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelnoRen;
using FENREFEN.Devices.Profiles.Cameras;
using FENREFEN.Devices.Profiles.Dome;
using FENREFEN.Settings.Devices;
using FENREFEN.Settings.Devices.Shared;


namespace FENREFEN.Devices.Profiles
{
    /// <summary>
    /// Other profiles reach this registry through App.DeviceProfiles, as the focuser profiles do.
    /// </summary>
    class DeviceProfiles
    {
        /// <summary>
        /// Initialized before the constructor body runs, so Register can append to it. Its order
        /// follows the Register calls below. Duplicate config IDs are not checked, so a later entry
        /// with the same ID would be hidden by the earlier one in GetProfileByIDOfType.
        /// </summary>
        public readonly List<DeviceProfile> AllDeviceProfiles = new List<DeviceProfile>();
        
        
        public DeviceProfiles()
        {
            // Controllers
            ElmoController = Register(new ElmoControllerDeviceProfile());
            AcrController = Register(new AcrControllerDeviceProfile());
            // Each WelteRia controller factory yields its own profile object, giving four separate
            // WelteRia controller entries in the list.
            WelteRiaController_StandardOta = Register(WelteRiaControllerDeviceProfile.StandardOTA());
            WelteRiaController_Base = Register(WelteRiaControllerDeviceProfile.Base());
            WelteRiaController_LargeOta = Register(WelteRiaControllerDeviceProfile.LargeOta());
            WelteRiaController_StandaloneMirrorCover = Register(WelteRiaControllerDeviceProfile.StandaloneMirrorCover());
            MaestroController = Register(new MaestroControllerDeviceProfile());
            TalsaRenController = Register(new TalsaRenControllerDeviceProfile());
            // The two SOLVAVO controllers differ only by instance string; focusers and rotators choose
            // between them by InstanceID.
            SolvavoController_1 = Register(new SolvavoControllerDeviceProfile("1"));
            SolvavoController_2 = Register(new SolvavoControllerDeviceProfile("2"));
            
            // Telescopes
            NoTelescope = Register(new NoTelescopeDeviceProfile());
            
            // OTA-only
            CDK12Ota = Register(new TelescopeDeviceProfile("CDK12.5", "OTA.CDK12",
                focalLengthMm: 2541, apertureMm: 318, pecPeriodSeconds: 133.56));
            // Telescope entries differ only by name, config ID and their named focalLengthMm,
            // apertureMm and pecPeriodSeconds values.
            CDK14Ota = Register(new TelescopeDeviceProfile("CDK14", "OTA.CDK14",
                focalLengthMm: 2563, apertureMm: 356, pecPeriodSeconds: 172.66));
            CDK17Ota = Register(new TelescopeDeviceProfile("CDK17", "OTA.CDK17",
                focalLengthMm: 2939, apertureMm: 432,
                pecPeriodSeconds: 207.36));
            CDK20Ota = Register(new TelescopeDeviceProfile("CDK20", "OTA.CDK20",
                focalLengthMm: 3454, apertureMm: 508,
                pecPeriodSeconds: 198.12));
            CDK24Ota = Register(new TelescopeDeviceProfile("CDK24", "OTA.CDK24",
                focalLengthMm: 3974, apertureMm: 610,
                pecPeriodSeconds: 286.7));
            CDK700f65Ota = Register(new TelescopeDeviceProfile("CDK700 (f/6.5)", "OTA.CDK700f65",
                focalLengthMm: 4540, apertureMm: 700, pecPeriodSeconds: 329));
            RC700f12Ota = Register(new TelescopeDeviceProfile("RC700 (f/12)", "OTA.RC700f12",
                focalLengthMm: 8410, apertureMm: 700, pecPeriodSeconds: 185));
            PW1000f6Ota = Register(new TelescopeDeviceProfile("CDK1000 (f/6)", "OTA.CDK1000",
                focalLengthMm: 6000, apertureMm: 1000, pecPeriodSeconds: 470));
            PW1000PF = Register(new TelescopeDeviceProfile("PF1000", "OTA.PF1000",
                focalLengthMm: 2240, apertureMm: 1000, pecPeriodSeconds: 500));
            RC1000f12Ota = Register(new TelescopeDeviceProfile("RC1000 (f/12)", "OTA.RC1000f12",
                focalLengthMm: 12200, apertureMm: 1000, pecPeriodSeconds: 280));
            DR350Ota = Register(new TelescopeDeviceProfile("Delta-Rho 350", "OTA.DR350",
                focalLengthMm: 1050, apertureMm: 350, pecPeriodSeconds: 196.00000000000003));
            DR500Ota = Register(new TelescopeDeviceProfile("Delta-Rho 500", "OTA.DR500",
                focalLengthMm: 1537, apertureMm: 508, pecPeriodSeconds: 280));
            CustomOta = Register(new TelescopeDeviceProfile("Other OTA", "OTA.Custom",
                focalLengthMm: 3000, apertureMm: 400, pecPeriodSeconds: 150));
            
            
            // Mounts
            NoMount = Register(new NoMountDeviceProfile());
            SimulatedMount = Register(new SimulatedMountDeviceProfile());
            // Mount profiles mostly come from static per-model factories. The same model can
            // appear under several controller families, e.g. WELVARIA via Acr, Maestro and
            // TalsaRen, each as a distinct profile.
            ElmoL350Mount = Register(LMountDeviceProfile.L350());
            ElmoL500Mount = Register(LMountDeviceProfile.L500());
            ElmoL600Mount = Register(LMountDeviceProfile.L600());
            MaestroT600Mount = Register(MaestroMountDeviceProfile.T600());
            TalsaRenT600Mount = Register(TalsaRenMountDeviceProfile.T600());
            AcrCdk700v1Mount = Register(AcrMountDeviceProfile.CDK700v1());
            AcrCdk700v2Mount = Register(AcrMountDeviceProfile.CDK700v2());
            MaestroPW700Mount = Register(MaestroMountDeviceProfile.PW700());
            TalsaRenPW700Mount = Register(TalsaRenMountDeviceProfile.PW700());
            AcrPW1000Mount = Register(AcrMountDeviceProfile.WELVARIA());
            MaestroPW1000Mount = Register(MaestroMountDeviceProfile.WELVARIA());
            TalsaRenPW1000Mount = Register(TalsaRenMountDeviceProfile.WELVARIA());
            

            // Focusers
            NoFocuser = Register(new NoFocuserDeviceProfile());
            // Acr, Maestro and TalsaRen focuser factories take an int instance, while the WelteRia
            // and Solvavo ones take a string; instances 1 and 2 produce separate profile objects.
            AcrPW1000InstrumentFocuser1 = Register(AcrFocuserDeviceProfile.PW1000InstrumentFocuser(1));
            AcrPW1000InstrumentFocuser2 = Register(AcrFocuserDeviceProfile.PW1000InstrumentFocuser(2));
            AcrPW1000M2Focuser = Register(AcrFocuserDeviceProfile.PW1000M2Focuser());
            // MaestroFocuserDeviceProfile.PW1000InstrumentFocuser accepts only 1 or 2; any other
            // value would throw here and stop the registry from being built.
            MaestroPW1000InstrumentFocuser1 = Register(MaestroFocuserDeviceProfile.PW1000InstrumentFocuser(1));
            MaestroPW1000InstrumentFocuser2 = Register(MaestroFocuserDeviceProfile.PW1000InstrumentFocuser(2));
            TalsaRenPW1000InstrumentFocuser1 = Register(TalsaRenFocuserDeviceProfile.PW1000InstrumentFocuser(1));
            TalsaRenPW1000InstrumentFocuser2 = Register(TalsaRenFocuserDeviceProfile.PW1000InstrumentFocuser(2));
            WelteRiaSeries5Focuser1 = Register(WelteRiaFocuserDeviceProfile.Series5Focuser("1"));
            WelteRiaSeries5Focuser2 = Register(WelteRiaFocuserDeviceProfile.Series5Focuser("2"));
            WelteRiaRC700M2Focuser = Register(WelteRiaFocuserDeviceProfile.RC700M2Focuser());
            WelteRiaRC1000M2Focuser = Register(WelteRiaFocuserDeviceProfile.RC1000M2Focuser());
            // The Hedrick and the first IRF90 focuser both use instance "1", so both resolve to
            // the same SOLVAVO controller and focuser slot.
            SolvavoHedrickFocuser = Register(SolvavoFocuserDeviceProfile.HedrickFocuser("1"));
            SolvavoIRF90Focuser = Register(SolvavoFocuserDeviceProfile.IRF90Focuser("1"));
            // IRF90 instance 2 is the only Solvavo focuser that resolves to controller 2 and
            // focuser slot 1.
            SolvavoIRF90Focuser2 = Register(SolvavoFocuserDeviceProfile.IRF90Focuser("2"));
            EdgeControllerFocuser = Register(EdgeControllerFocuserDeviceProfile.EdgeControllerFocuser());

            // Rotators
            NoRotator = Register(new NoRotatorDeviceProfile());
            WelteRiaSeries5Rotator1 = Register(WelteRiaRotatorDeviceProfile.Series5Rotator("1"));
            WelteRiaSeries5Rotator2 = Register(WelteRiaRotatorDeviceProfile.Series5Rotator("2"));
            AcrPW1000Rotator1 = Register(AcrRotatorDeviceProfile.PW1000Rotator(1));
            AcrPW1000Rotator2 = Register(AcrRotatorDeviceProfile.PW1000Rotator(2));
            MaestroPW1000Rotator1 = Register(MaestroRotatorDeviceProfile.PW1000Rotator(1));
            MaestroPW1000Rotator2 = Register(MaestroRotatorDeviceProfile.PW1000Rotator(2));
            TalsaRenPW1000Rotator1 = Register(TalsaRenRotatorDeviceProfile.PW1000Rotator(1));
            TalsaRenPW1000Rotator2 = Register(TalsaRenRotatorDeviceProfile.PW1000Rotator(2));
            // These are the rotators that SolvavoFocuserDeviceProfile.AutoModifySelection assigns
            // when an IRF90 focuser with the matching instance is selected.
            SolvavoIRF90Rotator = Register(SolvavoRotatorDeviceProfile.IRF90Rotator("1"));
            SolvavoIRF90Rotator2 = Register(SolvavoRotatorDeviceProfile.IRF90Rotator("2"));

            // Cameras
            NoCamera = Register(new NoCameraDeviceProfile());
            // The Maxim and ASCOM camera profiles are registered only on Windows. On other
            // platforms their fields stay null and they are absent from AllDeviceProfiles, so type
            // lookups never return them.
            if (TalviRen.Platform.IsWindows)
            {
                MaximCamera = Register(new MaximCameraDeviceProfile());
                AscomCamera = Register(new AscomCameraDeviceProfile(1));
            }
            
            // OTA Accessories
            NoOtaAccessoryDevice = Register(new NoOtaAccessoryDeviceProfile());
            DeltaTOtaAccessory = Register(new DeltaTOtaAccessoryDeviceProfile());
            WelteRiaOtaAccessory_StandardOta = Register(WelteRiaOtaAccessoryDeviceProfile.StandardOta());
            WelteRiaOtaAccessory_LargeOta = Register(WelteRiaOtaAccessoryDeviceProfile.LargeOta());
            
            // Mirror Covers
            NoMirrorCover = Register(new NoMirrorCoverDeviceProfile());
            WelteRiaMirrorCover_StandardOta = Register(WelteRiaMirrorCoverDeviceProfile.StandardOtaControllerMirrorCover());
            WelteRiaMirrorCover_LargeOta = Register(WelteRiaMirrorCoverDeviceProfile.LargeOtaControllerMirrorCover());
            WelteRiaMirrorCover_Standalone = Register(WelteRiaMirrorCoverDeviceProfile.StandaloneControllerMirrorCover());

            // Domes
            NoDome = Register(new NoDomeDeviceProfile());
            TalsaRenEnclosureDome700 = Register(TalsaRenDomeDeviceProfile.Enclosure700());
            TalsaRenEnclosureDomePF1000 = Register(TalsaRenDomeDeviceProfile.EnclosurePF1000());
            
            // Runs last so that every profile is already in AllDeviceProfiles before any settings
            // load.
            LoadAllSettings();
        }

        
        // Controllers
        public readonly ElmoControllerDeviceProfile ElmoController;
        /// <summary>
        /// These readonly fields are assigned only in the constructor and refer to the same objects
        /// held in AllDeviceProfiles.
        /// </summary>
        public readonly AcrControllerDeviceProfile AcrController;
        public readonly WelteRiaControllerDeviceProfile WelteRiaController_StandardOta;
        public readonly WelteRiaControllerDeviceProfile WelteRiaController_LargeOta;
        public readonly WelteRiaControllerDeviceProfile WelteRiaController_Base;
        public readonly WelteRiaControllerDeviceProfile WelteRiaController_StandaloneMirrorCover;
        public readonly MaestroControllerDeviceProfile MaestroController;
        public readonly TalsaRenControllerDeviceProfile TalsaRenController;
        public readonly SolvavoControllerDeviceProfile SolvavoController_1;
        public readonly SolvavoControllerDeviceProfile SolvavoController_2;
        
        
        // Telescopes
        public readonly NoTelescopeDeviceProfile NoTelescope;
        
        // OTA-only
        public readonly TelescopeDeviceProfile CDK12Ota;
        public readonly TelescopeDeviceProfile CDK14Ota;
        public readonly TelescopeDeviceProfile CDK17Ota;
        public readonly TelescopeDeviceProfile CDK20Ota;
        public readonly TelescopeDeviceProfile CDK24Ota;
        public readonly TelescopeDeviceProfile CDK700f65Ota;
        public readonly TelescopeDeviceProfile RC700f12Ota;
        public readonly TelescopeDeviceProfile PW1000f6Ota;
        public readonly TelescopeDeviceProfile PW1000PF;
        public readonly TelescopeDeviceProfile RC1000f12Ota;
        public readonly TelescopeDeviceProfile DR200Ota;
        public readonly TelescopeDeviceProfile DR350Ota;
        public readonly TelescopeDeviceProfile DR500Ota;
        public readonly TelescopeDeviceProfile CustomOta;
        
        
        // Mounts
        public readonly NoMountDeviceProfile NoMount;
        public readonly SimulatedMountDeviceProfile SimulatedMount;
        public readonly LMountDeviceProfile ElmoL350Mount;
        public readonly LMountDeviceProfile ElmoL500Mount;
        public readonly LMountDeviceProfile ElmoL600Mount;
        public readonly MaestroMountDeviceProfile MaestroT600Mount;
        public readonly TalsaRenMountDeviceProfile  TalsaRenT600Mount;
        public readonly AcrMountDeviceProfile AcrCdk700v1Mount;
        public readonly AcrMountDeviceProfile AcrCdk700v2Mount;
        public readonly MaestroMountDeviceProfile MaestroPW700Mount;
        public readonly TalsaRenMountDeviceProfile TalsaRenPW700Mount;
        public readonly AcrMountDeviceProfile AcrPW1000Mount;
        public readonly MaestroMountDeviceProfile MaestroPW1000Mount;
        public readonly TalsaRenMountDeviceProfile TalsaRenPW1000Mount;
        

        // Focusers
        public readonly NoFocuserDeviceProfile NoFocuser;
        public readonly AcrFocuserDeviceProfile AcrPW1000InstrumentFocuser1;
        public readonly AcrFocuserDeviceProfile AcrPW1000InstrumentFocuser2;
        public readonly AcrFocuserDeviceProfile AcrPW1000M2Focuser;
        public readonly MaestroFocuserDeviceProfile MaestroPW1000InstrumentFocuser1;
        public readonly MaestroFocuserDeviceProfile MaestroPW1000InstrumentFocuser2;
        public readonly TalsaRenFocuserDeviceProfile TalsaRenPW1000InstrumentFocuser1;
        public readonly TalsaRenFocuserDeviceProfile TalsaRenPW1000InstrumentFocuser2;
        public readonly WelteRiaFocuserDeviceProfile WelteRiaSeries5Focuser1;
        public readonly WelteRiaFocuserDeviceProfile WelteRiaSeries5Focuser2;
        public readonly WelteRiaFocuserDeviceProfile WelteRiaRC700M2Focuser;
        public readonly WelteRiaFocuserDeviceProfile WelteRiaRC1000M2Focuser;
        public readonly SolvavoFocuserDeviceProfile SolvavoHedrickFocuser;
        public readonly SolvavoFocuserDeviceProfile SolvavoIRF90Focuser;
        public readonly SolvavoFocuserDeviceProfile SolvavoIRF90Focuser2;
        public readonly EdgeControllerFocuserDeviceProfile EdgeControllerFocuser;

        
        // Rotators
        public readonly NoRotatorDeviceProfile NoRotator;
        public readonly WelteRiaRotatorDeviceProfile WelteRiaSeries5Rotator1;
        public readonly WelteRiaRotatorDeviceProfile WelteRiaSeries5Rotator2;
        public readonly AcrRotatorDeviceProfile AcrPW1000Rotator1;
        public readonly AcrRotatorDeviceProfile AcrPW1000Rotator2;
        public readonly MaestroRotatorDeviceProfile MaestroPW1000Rotator1;
        public readonly MaestroRotatorDeviceProfile MaestroPW1000Rotator2;
        public readonly TalsaRenRotatorDeviceProfile TalsaRenPW1000Rotator1;
        public readonly TalsaRenRotatorDeviceProfile TalsaRenPW1000Rotator2;
        public readonly SolvavoRotatorDeviceProfile SolvavoIRF90Rotator;
        public readonly SolvavoRotatorDeviceProfile SolvavoIRF90Rotator2;

        
        // Cameras
        public readonly NoCameraDeviceProfile NoCamera;
        /// <summary>
        /// Null when not running on Windows, so check before use.
        /// </summary>
        public readonly MaximCameraDeviceProfile MaximCamera;
        /// <summary>
        /// Null when not running on Windows, like MaximCamera.
        /// </summary>
        public readonly AscomCameraDeviceProfile AscomCamera;
        
        
        // OTA Accessories
        public readonly NoOtaAccessoryDeviceProfile NoOtaAccessoryDevice;
        public readonly DeltaTOtaAccessoryDeviceProfile DeltaTOtaAccessory;
        public readonly WelteRiaOtaAccessoryDeviceProfile WelteRiaOtaAccessory_StandardOta;
        public readonly WelteRiaOtaAccessoryDeviceProfile WelteRiaOtaAccessory_LargeOta;
        
        
        // Mirror Covers
        public readonly NoMirrorCoverDeviceProfile NoMirrorCover;
        public readonly WelteRiaMirrorCoverDeviceProfile WelteRiaMirrorCover_StandardOta;
        public readonly WelteRiaMirrorCoverDeviceProfile WelteRiaMirrorCover_LargeOta;
        public readonly WelteRiaMirrorCoverDeviceProfile WelteRiaMirrorCover_Standalone;

        
        // Domes
        public readonly NoDomeDeviceProfile NoDome;
        public readonly TalsaRenDomeDeviceProfile TalsaRenEnclosureDome700;
        public readonly TalsaRenDomeDeviceProfile TalsaRenEnclosureDomePF1000;
        
        
        /// <summary>
        /// Returns the first profile of type T, in registration order, whose ConfigID matches under
        /// invariant-culture, case-insensitive comparison, or null if none matches. configID must
        /// not be null, because Trim is called on it.
        /// </summary>
        public T GetProfileByIDOfType<T>(string configID) where T : DeviceProfile
        {
            // A blank or whitespace-only ID becomes "none", the config ID NoFocuserDeviceProfile
            // uses, so with T = FocuserDeviceProfile an ID of "  " can match NoFocuser.
            if (configID.Trim() == "")
            {
                configID = "none";
            }
            
            // GetAllProfilesOfType returns items typed as DeviceProfile, so Cast<T> restores the
            // element type; it cannot fail because that list was already filtered with OfType<T>.
            return GetAllProfilesOfType<T>().Cast<T>()
                .FirstOrDefault(p => p.ConfigID.Equals(configID, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Returns a new list of every registered profile that is a T or derives from T, in
        /// registration order; changing the returned list leaves AllDeviceProfiles untouched.
        /// </summary>
        public List<DeviceProfile> GetAllProfilesOfType<T>() where T : DeviceProfile
        {
            return AllDeviceProfiles.OfType<T>().Cast<DeviceProfile>().ToList();
        }

        /// <summary>
        /// Calls each registered profile's own LoadAllSettings in registration order; profiles that
        /// were never registered, such as the Windows-only cameras on other platforms, are not
        /// visited.
        /// </summary>
        public void LoadAllSettings()
        {
            foreach (var profile in AllDeviceProfiles)
            {
                profile.LoadAllSettings();
            }
        }

        /// <summary>
        /// Generic so the caller gets the concrete profile type back and can assign it directly to
        /// a typed field, while the list holds it as DeviceProfile.
        /// </summary>
        private T Register<T>(T deviceProfile) where T : DeviceProfile
        {
            AllDeviceProfiles.Add(deviceProfile);
            return deviceProfile;
        }
    }
}
