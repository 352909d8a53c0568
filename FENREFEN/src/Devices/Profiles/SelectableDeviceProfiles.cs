/*
 * Maintains, as BindingLists for data binding, the profiles a user can pick for each equipment
 * slot. The constructor fills the lists from App.DeviceProfiles. Update re-filters the focuser,
 * rotator, OTA accessory, mirror cover and dome lists against a DeviceProfileSelection. It also
 * resets any of those slots whose current profile is no longer available. The mount, telescope and
 * camera lists are built once and never filtered.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using FENREFEN.Devices.Profiles.Cameras;

namespace FENREFEN.Devices.Profiles
{
    public class SelectableDeviceProfiles
    {
        public SelectableDeviceProfiles()
        {
            // The All… lists are the master sources that Update filters from; Update reads them
            // but never changes them.
            Mounts = new BindingList<DeviceProfile>(App.DeviceProfiles.GetAllProfilesOfType<MountDeviceProfile>());
            Telescopes = new BindingList<DeviceProfile>(App.DeviceProfiles.GetAllProfilesOfType<TelescopeDeviceProfile>());
            AllFocusers = new BindingList<DeviceProfile>(App.DeviceProfiles.GetAllProfilesOfType<FocuserDeviceProfile>());
            AllRotators = new BindingList<DeviceProfile>(App.DeviceProfiles.GetAllProfilesOfType<RotatorDeviceProfile>());
            AllOtaAccessories = new BindingList<DeviceProfile>(App.DeviceProfiles.GetAllProfilesOfType<OtaAccessoryDeviceProfile>());
            AllMirrorCovers = new BindingList<DeviceProfile>(App.DeviceProfiles.GetAllProfilesOfType<MirrorCoverDeviceProfile>());
            AllDomes = new BindingList<DeviceProfile>(App.DeviceProfiles.GetAllProfilesOfType<Dome.DomeDeviceProfile>());

            // Each slot gets its own copy through ToList. Removing a profile from Focusers1
            // therefore leaves Focusers2 and AllFocusers intact.
            Focusers1 = new BindingList<DeviceProfile>(AllFocusers.ToList());
            Focusers2 = new BindingList<DeviceProfile>(AllFocusers.ToList());
            Rotators1 = new BindingList<DeviceProfile>(AllRotators.ToList());
            Rotators2 = new BindingList<DeviceProfile>(AllRotators.ToList());
            Cameras = new BindingList<DeviceProfile>(App.DeviceProfiles.GetAllProfilesOfType<CameraDeviceProfile>());
            // This list starts from a fixed four-entry set rather than all accessories. Update
            // later appends any available profile from AllOtaAccessories and removes unavailable
            // ones.
            OtaAccessories = new BindingList<DeviceProfile>()
            {
                App.DeviceProfiles.NoOtaAccessoryDevice,
                App.DeviceProfiles.DeltaTOtaAccessory,
                App.DeviceProfiles.WelteRiaOtaAccessory_StandardOta,
                App.DeviceProfiles.WelteRiaOtaAccessory_LargeOta,
            };
            MirrorCovers = new BindingList<DeviceProfile>(AllMirrorCovers.ToList());
            Domes = new BindingList<DeviceProfile>(AllDomes.ToList());
        }

        public void Update(DeviceProfileSelection selection)
        {
            // Slots are processed in this order against the live selection. A reset made for an
            // earlier slot, such as Focuser1 set back to NoFocuser, is already in the selection
            // when later slots check availability.
            Update(Focusers1, AllFocusers, selection, selection.Focuser1, () => selection.Focuser1 = App.DeviceProfiles.NoFocuser);
            Update(Focusers2, AllFocusers, selection, selection.Focuser2, () => selection.Focuser2 = App.DeviceProfiles.NoFocuser);
            Update(Rotators1, AllRotators, selection, selection.Rotator1, () => selection.Rotator1 = App.DeviceProfiles.NoRotator);
            Update(Rotators2, AllRotators, selection, selection.Rotator2, () => selection.Rotator2 = App.DeviceProfiles.NoRotator);
            Update(OtaAccessories, AllOtaAccessories, selection, selection.OtaAccessory, () => selection.OtaAccessory = App.DeviceProfiles.NoOtaAccessoryDevice);
            Update(MirrorCovers, AllMirrorCovers, selection, selection.MirrorCover, () => selection.MirrorCover = App.DeviceProfiles.NoMirrorCover);
            Update(Domes, AllDomes, selection, selection.Dome, () => selection.Dome = App.DeviceProfiles.NoDome);
        }

        /// <summary>
        /// currentValue is the slot's value as read at the call. The reset callback is needed to
        /// write the placeholder back into the correct property of the selection.
        /// </summary>
        private void Update(BindingList<DeviceProfile> availableDevicesList, BindingList<DeviceProfile> allDevicesList, DeviceProfileSelection selection, DeviceProfile currentValue, Action onResetSelection)
        {
            // This check runs before the list sync. The reset goes through the property setter, so
            // it raises that property's change events.
            if (!currentValue.IsAvailable(selection))
            {
                Trace.WriteLine("SelectableDeviceProfiles: Resetting selection; " + currentValue.Name + " no longer available");
                onResetSelection();
            }

            // Syncs the slot list with the master list. Available profiles missing from it are
            // appended at the end, so the order can drift from the master order. Unavailable ones
            // are removed. Entries not in the master list are left as they are.
            foreach (var profile in allDevicesList)
            {
                if (profile.IsAvailable(selection))
                {
                    if (!availableDevicesList.Contains(profile))
                    {
                        Trace.WriteLine("Adding " + profile.Name + " to available devices list");
                        availableDevicesList.Add(profile);
                    }
                }
                else
                {
                    if (availableDevicesList.Contains(profile))
                    {
                        Trace.WriteLine("SelectableDeviceProfiles: Removing " + profile.Name);
                        availableDevicesList.Remove(profile);
                    }
                }
            }
        }

        public BindingList<DeviceProfile> Mounts { get; }
        public BindingList<DeviceProfile> Telescopes { get; }
        public BindingList<DeviceProfile> Focusers1 { get; }
        public BindingList<DeviceProfile> Focusers2 { get; }
        public BindingList<DeviceProfile> Rotators1 { get; }
        public BindingList<DeviceProfile> Rotators2 { get; }
        public BindingList<DeviceProfile> Cameras { get; }
        public BindingList<DeviceProfile> OtaAccessories { get; }
        public BindingList<DeviceProfile> MirrorCovers { get; }
        public BindingList<DeviceProfile> Domes { get; }

        public BindingList<DeviceProfile> AllFocusers { get; }
        public BindingList<DeviceProfile> AllRotators { get; }
        public BindingList<DeviceProfile> AllOtaAccessories { get; }
        public BindingList<DeviceProfile> AllMirrorCovers { get; }
        public BindingList<DeviceProfile> AllDomes { get; }
    }
}
