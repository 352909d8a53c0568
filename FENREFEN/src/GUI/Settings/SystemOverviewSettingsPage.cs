/*
 * Builds a label and a drop-down list for each device slot in a two-column table. Each combo lists
 * a slot's selectable devices and is bound by property name to the same slot of the shared
 * selection. A choice made here therefore reaches the selection that every device page reads.
 */
using System.ComponentModel;
using System.Windows.Forms;
using FENREFEN.Devices.Profiles;

namespace FENREFEN.GUI.Settings
{
    /// <summary>
    /// One list per device slot, each bound to its slot of SettingsForm.SharedUI.SelectedDevices,
    /// so the whole system is chosen on one page.
    /// </summary>
    public class SystemOverviewSettingsPage : SettingsPageBase
    {
        /// <summary>
        /// With two columns, the labels and combos added in turn fill one row each as label then
        /// combo.
        /// </summary>
        private readonly TableLayoutPanel tableLayoutPanel = new TableLayoutPanel { Name = "tableLayoutPanel", AutoSize = true, ColumnCount = 2 };

        public SystemOverviewSettingsPage()
        {
            var devices = SettingsForm.SharedUI.SelectableDevices;
            // The third argument must match a property name on the shared selection exactly,
            // because binding and the initial value both look it up by that name.
            AddDeviceRow("Mount", devices.Mounts, "Mount");
            AddDeviceRow("Telescope", devices.Telescopes, "Telescope");
            AddDeviceRow("Focuser 1", devices.Focusers1, "Focuser1");
            AddDeviceRow("Focuser 2", devices.Focusers2, "Focuser2");
            AddDeviceRow("Rotator 1", devices.Rotators1, "Rotator1");
            AddDeviceRow("Rotator 2", devices.Rotators2, "Rotator2");
            AddDeviceRow("Camera", devices.Cameras, "Camera1");
            AddDeviceRow("OTA accessory", devices.OtaAccessories, "OtaAccessory");
            AddDeviceRow("Mirror cover", devices.MirrorCovers, "MirrorCover");
            AddDeviceRow("Dome", devices.Domes, "Dome");
            Controls.Add(tableLayoutPanel);
        }

        private void AddDeviceRow(string label, BindingList<DeviceProfile> deviceList, string selectedDevicesPropertyName)
        {
            // DropDownList lets the user pick only devices from the list, never type free text.
            var comboBox = new ComboBox { Name = "comboBox" + selectedDevicesPropertyName, DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 };
            tableLayoutPanel.Controls.Add(new Label { Text = label + ":", AutoSize = true, Margin = new Padding(3, 7, 3, 3) });
            tableLayoutPanel.Controls.Add(comboBox);
            // Each combo gets its own binding context, so its current position is not shared with
            // other controls bound to the same list through the page's context.
            comboBox.BindingContext = new BindingContext();
            ComboBoxBinding.BindSelectedItem(comboBox, deviceList, SettingsForm.SharedUI.SelectedDevices, selectedDevicesPropertyName);
            // Sets the first selection from the slot's current value, read through the same
            // property name.
            comboBox.SelectedItem = BindingUtil.GetPropertyValue(SettingsForm.SharedUI.SelectedDevices, selectedDevicesPropertyName);
        }
    }
}
