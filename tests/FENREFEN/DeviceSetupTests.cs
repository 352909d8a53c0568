/*
 * Drives device selection through the program's settings and App.SetupSelectedDevices. One test
 * checks that each registered profile can be activated and released; the other checks that a
 * controller shared by two devices lives as long as either of them does. Both tests change the
 * shared App.Settings and restore the simulated mount in a finally block, because the other tests
 * in the same xUnit collection run against the same App state.
 */
using System.Collections.Generic;
using System.Linq;
using FENREFEN;
using FENREFEN.Devices.Profiles;
using TalviRen;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// Every profile DeviceProfiles registers, selected in turn in its slot of the program's
    /// settings, sets up and tears down through App.SetupSelectedDevices without an error.
    /// </summary>
    [Collection("FENREFEN start")]
    public class DeviceSetupTests
    {
        [Fact]
        public void EveryRegisteredProfileSetsUpAndTearsDown()
        {
            // Error-level notifications posted during any setup pass are collected here and
            // asserted empty only at the end, so every error message is gathered, not just the
            // first.
            var errors = new List<string>();
            System.Action<Notification> onError = n => { if (n.Level == NotificationLevel.Error) errors.Add(n.Message); };
            Notification.NotificationPosted += onError;
            var s = App.Settings;
            // Pairs each settings slot with the profile base type it accepts, so the loop below
            // tries every registered profile in the slot that takes it.
            var slots = new (System.Action<string> set, System.Type type)[]
            {
                (v => s.Device_Mount = v, typeof(MountDeviceProfile)),
                (v => s.Device_Telescope1 = v, typeof(TelescopeDeviceProfile)),
                (v => s.Device_Focuser1 = v, typeof(FocuserDeviceProfile)),
                (v => s.Device_Rotator1 = v, typeof(RotatorDeviceProfile)),
                (v => s.Device_OtaAccessory1 = v, typeof(OtaAccessoryDeviceProfile)),
                (v => s.Device_MirrorCover1 = v, typeof(MirrorCoverDeviceProfile)),
                (v => s.Device_Dome1 = v, typeof(global::FENREFEN.Devices.Profiles.Dome.DomeDeviceProfile)),
            };
            try
            {
                foreach (var slot in slots)
                {
                    // IsInstanceOfType also matches subclasses, so every profile derived from the
                    // slot's type is tried.
                    foreach (var profile in App.DeviceProfiles.AllDeviceProfiles.Where(p => slot.type.IsInstanceOfType(p)))
                    {
                        slot.set(profile.ConfigID);
                        App.SetupSelectedDevices();
                        // Reads every public property of ActiveDeviceProfiles by reflection and
                        // picks the one holding this profile. FirstOrDefault yields null when no
                        // property does, and that makes Assert.Same fail.
                        Assert.Same(profile, App.ActiveDeviceProfiles.GetType().GetProperties().Select(pi => pi.GetValue(App.ActiveDeviceProfiles)).FirstOrDefault(p => p == profile));
                        // Selecting none and running setup again tears the profile down before the
                        // next one is selected.
                        slot.set("none");
                        App.SetupSelectedDevices();
                    }
                }
            }
            finally
            {
                // Unsubscribing before the restore keeps any errors from the restore step out of
                // the list.
                Notification.NotificationPosted -= onError;
                s.Device_Mount = "Simulator.Mount";
                App.SetupSelectedDevices();
            }
            // Reached only when no assertion in the loop threw.
            Assert.Empty(errors);
        }

        [Fact]
        public void SharedControllerStaysUpWhileADependentRemains()
        {
            var s = App.Settings;
            try
            {
                s.Device_Mount = "TalsaRen.T600.Mount";
                s.Device_Focuser1 = "TalsaRen.PW1000Instrument.Focuser_1";
                App.SetupSelectedDevices();
                Assert.True(App.TalsaRenControllerService.Exists());

                s.Device_Mount = "none";
                App.SetupSelectedDevices();
                Assert.True(App.TalsaRenControllerService.Exists());

                s.Device_Focuser1 = "none";
                App.SetupSelectedDevices();
                Assert.False(App.TalsaRenControllerService.Exists());
            }
            finally
            {
                s.Device_Mount = "Simulator.Mount";
                s.Device_Focuser1 = "none";
                App.SetupSelectedDevices();
            }
        }
    }
}
