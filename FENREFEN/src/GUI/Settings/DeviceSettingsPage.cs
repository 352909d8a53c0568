using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AltaNix;
using FENREFEN.Devices.Profiles;

namespace FENREFEN.GUI.Settings
{
    /// <summary>
    /// A settings page for one device slot: a list of the devices that can fill the slot, bound to
    /// one property of SettingsForm.SharedUI.SelectedDevices, and under it the settings panel of
    /// the chosen device. Each device's panel is made once and kept, so edits survive switching
    /// back and forth.
    /// </summary>
    public abstract class DeviceSettingsPage : SettingsPageBase
    {
        private readonly ComboBox comboBoxDevice = new ComboBox { Name = "comboBoxDevice", DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 };
        private readonly Panel panelDevice = new Panel { Name = "panelDevice", Dock = DockStyle.Fill, AutoScroll = true };
        private readonly Dictionary<DeviceProfile, Control> _panels = new Dictionary<DeviceProfile, Control>();

        protected DeviceSettingsPage()
        {
            var panelTop = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            panelTop.Controls.Add(new Label { Text = "Device:", AutoSize = true, Margin = new Padding(3, 7, 3, 3) });
            panelTop.Controls.Add(comboBoxDevice);
            Controls.Add(panelDevice);
            Controls.Add(panelTop);
        }

        /// <summary>
        /// The panel of the device now chosen, or null when that device has no settings panel.
        /// </summary>
        protected Control DisplayedDevicePanel { get; private set; }

        protected abstract Control GetSettingsPanelForDevice(DeviceProfile device);

        protected void BindDeviceSelection(BindingList<DeviceProfile> deviceList, string selectedDevicesPropertyName)
        {
            // A context of its own, so this list keeps its own position even where another page
            // lists the same devices.
            comboBoxDevice.BindingContext = new BindingContext();
            ComboBoxBinding.BindSelectedItem(comboBoxDevice, deviceList, SettingsForm.SharedUI.SelectedDevices, selectedDevicesPropertyName);
            comboBoxDevice.SelectedItem = BindingUtil.GetPropertyValue(SettingsForm.SharedUI.SelectedDevices, selectedDevicesPropertyName);
            comboBoxDevice.SelectedIndexChanged += (sender, e) => ShowDevicePanel();
            ShowDevicePanel();
        }

        public override void OnPageShown()
        {
            base.OnPageShown();
            // Another page may have taken the shared controller settings meanwhile.
            (DisplayedDevicePanel as IHasSharedUI)?.GrabSharedUI();
        }

        private void ShowDevicePanel()
        {
            var device = comboBoxDevice.SelectedItem as DeviceProfile;
            Control panel = null;
            if (device != null && !_panels.TryGetValue(device, out panel))
            {
                panel = GetSettingsPanelForDevice(device);
                _panels[device] = panel;
            }
            if (panel == DisplayedDevicePanel)
                return;

            panelDevice.Controls.Clear();
            DisplayedDevicePanel = panel;
            if (panel == null)
                return;
            panelDevice.Controls.Add(panel);
            (panel as IHasSharedUI)?.GrabSharedUI();
            var form = FindForm();
            if (form != null && WinFormsThemer.IsThemed(form))
                WinFormsThemer.ApplyTheme(panel);
            (panel as IHasCustomStyles)?.StyleControlsAfterThemeApplied();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Panels of devices no longer chosen are out of the control tree.
                foreach (var panel in _panels.Values)
                    panel?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
