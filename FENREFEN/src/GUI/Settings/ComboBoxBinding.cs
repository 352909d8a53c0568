/*
 * Keeps a combo box and a named property of a change-notifying object in step in both directions.
 * Picking an item writes the property by reflection, and a PropertyChanged for that name moves the
 * selection back. Two flags captured by both handlers stop each write from echoing into the other
 * handler.
 */
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using AltaNix;

namespace FENREFEN.GUI.Settings {
    class ComboBoxBinding {

        public static void BindSelectedItem(ComboBox comboBox, object selectableDevices, INotifyPropertyChanged selectedDevices, string selectedDevicesPropertyName) {
            // DataSource is assigned before the handlers are subscribed, so the selection changes
            // it causes are not written to the property.
            comboBox.DataSource = selectableDevices;
                        
            bool inhibitSelectedIndexChanged = false;
            bool inhibitPropertyChanged = false;

            //When the comboBox value changes, set the selection property on the selectedDevices property (eg. SelectedDevices.ComboPort)
            comboBox.SelectedIndexChanged += (sender, e) => {
                if (inhibitSelectedIndexChanged) {
                    Trace.WriteLine("(inhibit SelectedIndexChanged)");
                    return;
                }

                // The setter's own PropertyChanged is skipped while this is set, and finally
                // clears it even when the setter throws.
                inhibitPropertyChanged = true;
                try {
                    Trace.WriteLine(string.Format("Binding: {0} index changed; setting {1} to {2}", comboBox.Name, selectedDevicesPropertyName, comboBox.SelectedItem));
                    BindingUtil.SetPropertyValue(selectedDevices, selectedDevicesPropertyName, comboBox.SelectedItem);
                }
                finally {
                    inhibitPropertyChanged = false;
                }
            };

            // When selected property on SelectedDeviceName changes, update the combobox accordingly
            selectedDevices.PropertyChanged += (sender, e) => {
                if (e.PropertyName != selectedDevicesPropertyName) {
                    return;
                }
                if (inhibitPropertyChanged) {
                    Trace.WriteLine("(inhibit PropertyChanged)");
                    return;
                }

                // The value is read from SettingsForm.SharedUI.SelectedDevices, not from the
                // selectedDevices argument.
                object selectedValue = BindingUtil.GetPropertyValue(SettingsForm.SharedUI.SelectedDevices, selectedDevicesPropertyName);
                Trace.WriteLine(string.Format("Binding: Underlying value changed. Setting {0}.SelectedItem to {1}", comboBox.Name, selectedValue));
                // Assigning SelectedItem raises SelectedIndexChanged, which this flag turns into a
                // no-op.
                inhibitSelectedIndexChanged = true;
                try {
                    comboBox.SelectedItem = selectedValue;
                }
                finally {
                    inhibitSelectedIndexChanged = false;
                }
            };
        }
    }
}
