/*
 * Builds the settings panel for over-the-air accessory devices, tied to the shared list of
 * selectable accessories. When a device profile is chosen, GetSettingsPanelForDevice picks a panel
 * by the profile's concrete type and binds it to that profile's settings. GuiToSettings later
 * forwards the write-back of edited values to whichever panel is displayed.
 */
using FENREFEN.GUI.Settings.Panels;
using System.Collections.Generic;
using System.Windows.Forms;
using FENREFEN.Devices.Profiles;
using TalviRen;

namespace FENREFEN.GUI.Settings
{
    public partial class OtaAccessorySettingsPage : DeviceSettingsPage, ISettingsGui
    {
        public OtaAccessorySettingsPage()
        {
            InitializeComponent();

            BindDeviceSelection(SettingsForm.SharedUI.SelectableDevices.OtaAccessories, "OtaAccessory");
        }

        public void GuiToSettings(HashSet<TalviRen.Config.SettingsGroup> modifiedSettings)
        {
            // A panel that can't write its values back draws a warning rather than an exception,
            // and with no panel displayed nothing happens.
            ISettingsGui settingsGui = DisplayedDevicePanel as ISettingsGui;
            if (settingsGui != null)
            {
                settingsGui.GuiToSettings(modifiedSettings);
            }
            else
            {
                if (DisplayedDevicePanel != null)
                    Notification.Warning("Panel '" + DisplayedDevicePanel.Name + "' does not implement ISettingsGui");
            }
        }

        protected override Control GetSettingsPanelForDevice(DeviceProfile device)
        {
            // The type checks run in order, so the first profile type that matches decides which
            // panel is built.
            DeltaTOtaAccessoryDeviceProfile deltaTOtaAccProfile = device as DeltaTOtaAccessoryDeviceProfile;
            if (deltaTOtaAccProfile != null)
            {

                DeltaTSettingsPanel accPanel = new Panels.DeltaTSettingsPanel();
                accPanel.BindSettings(deltaTOtaAccProfile.Settings);
                return accPanel;

            }


            WelteRiaOtaAccessoryDeviceProfile welteRiaOtaAccessoryProfile = device as WelteRiaOtaAccessoryDeviceProfile;
            if (welteRiaOtaAccessoryProfile != null)
            {
                WelteRiaOtaAccessorySettingsPanel accPanel = new WelteRiaOtaAccessorySettingsPanel();
                accPanel.BindSettings(welteRiaOtaAccessoryProfile.Settings);
                // The WelteRia panel also needs the profile's controller besides its settings.
                accPanel.SelectedController = welteRiaOtaAccessoryProfile.Controller;
                return accPanel;
            }
           
            // A profile of any other type gets no panel.
            return null;
        }
    }
}
