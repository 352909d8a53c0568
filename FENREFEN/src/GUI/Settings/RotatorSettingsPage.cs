/*
 * Shows the settings panel of the rotator chosen for slot 1 or 2. BindDeviceSelection hands the
 * base page the slot's device list and the name of its property on the shared selection.
 * GetSettingsPanelForDevice builds and binds a panel for the chosen profile type. GuiToSettings
 * forwards to whichever panel is on display.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TalviRen.Config;
using FENREFEN.Devices.Profiles;
using FENREFEN.GUI.Settings.Panels;

namespace FENREFEN.GUI.Settings
{
    /// <summary>
    /// Rotator settings page, for rotator 1 or 2 (BindDeviceSelection).
    /// </summary>
    public class RotatorSettingsPage : DeviceSettingsPage, ISettingsGui
    {
        public void BindDeviceSelection(int rotatorInstance)
        {
            // Only 2 selects the second slot; 1 and any other value fall through to rotator 1.
            if (rotatorInstance == 2)
                BindDeviceSelection(SettingsForm.SharedUI.SelectableDevices.Rotators2, "Rotator2");
            else
                BindDeviceSelection(SettingsForm.SharedUI.SelectableDevices.Rotators1, "Rotator1");
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            (DisplayedDevicePanel as ISettingsGui)?.GuiToSettings(modifiedSettings);
        }

        /// <summary>
        /// Rotators with no panel of their own (none, ACR) show none.
        /// </summary>
        protected override Control GetSettingsPanelForDevice(DeviceProfile device)
        {
            // Each branch makes a new panel and binds it to that profile's own settings before
            // returning it.
            if (device is MaestroRotatorDeviceProfile maestroRotator)
            {
                var panel = new MaestroRotatorSettingsPanel();
                panel.BindSettings(maestroRotator.Settings);
                return panel;
            }
            if (device is SolvavoRotatorDeviceProfile solvavoRotator)
            {
                var panel = new SolvavoRotatorSettingsPanel();
                panel.BindSettings(solvavoRotator.Settings);
                // The Solvavo panel also needs its profile's controller, the one whose settings
                // control the rotator and focuser panels share.
                panel.SelectedController = solvavoRotator.Controller;
                return panel;
            }
            if (device is TalsaRenRotatorDeviceProfile talsaRenRotator)
            {
                var panel = new TalsaRenRotatorSettingsPanel();
                panel.BindSettings(talsaRenRotator.Settings);
                return panel;
            }
            if (device is WelteRiaRotatorDeviceProfile welteRiaRotator)
            {
                var panel = new WelteRiaRotatorSettingsPanel();
                panel.BindSettings(welteRiaRotator.Settings);
                return panel;
            }
            return null;
        }
    }
}
