using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using TalviRen.Config;
using TalviRen.ComboBoxItems;

namespace AltaNix {
    // bind a field in the GUI to a member of a class (like a setting in the configuration)
    // takes responsibility away from individual callers to remember to call two different functions
    // at the right times
    // call SettingsToGui()/GuiToSettings() when the form is shown/closing in order to sync the changes
    // on the form with the object that was bound to it and vice versa
    public class SettingsBinder {
        /// <summary>
        /// Bindings are kept in the order added, and syncs run in that order.
        /// </summary>
        List<SettingBinding> Bindings = new List<SettingBinding>();

        public void SettingsToGui() {
            foreach (var binding in Bindings) {
                binding.SettingToGui();
            }
        }

        /// <summary>
        /// Only settings within the given group, at any depth, are synced; settings with no binding
        /// are skipped.
        /// </summary>
        public void SettingsToGui(SettingsGroup settingsToRead) {
            foreach (var setting in settingsToRead.ChildSettings) {
                if (setting is SettingsGroup) { // recurse down into this group
                    SettingsToGui((SettingsGroup)setting);
                } else { // just sync this setting - assume that it's bound to something
                    var binding = GetBindingBySetting(setting);
                    if (binding != null) {
                        binding.SettingToGui();
                    }
                }
            }
        }

        public void GuiToSettings() {
            foreach (var binding in Bindings) {
                binding.GuiToSetting();
            }
        }

        public void GuiToSettings(SettingsGroup settingsToUpdate) {
            foreach (var setting in settingsToUpdate.ChildSettings) {
                if (setting is SettingsGroup) { // recurse down into this group
                    GuiToSettings((SettingsGroup)setting);
                } else { // just sync this setting - assume that it's bound to something
                    var binding = GetBindingBySetting(setting);
                    if (binding != null) {
                        binding.GuiToSetting();
                    }
                }
            }
        }

        /// <summary>
        /// Each Bind adds a new entry without checking for duplicates, so binding a setting twice
        /// syncs both, and lookups by setting return only the first.
        /// </summary>
        public void Bind(Setting<string> setting, TextBox textBox) {
            var binding = new SettingBinding() {
                Setting = setting,
                Control = textBox,
                SettingToGui = (() => textBox.Text = setting.Value),
                GuiToSetting = (() => setting.Value = textBox.Text)
            };
            Bindings.Add(binding);
        }

        public void Bind(Setting<int> setting, NumericUpDown numericUpDown) {
            var binding = new SettingBinding() {
                Setting = setting,
                Control = numericUpDown,
                SettingToGui = (() => numericUpDown.Value = setting.Value),
                GuiToSetting = (() => setting.Value = (int)numericUpDown.Value)
            };
            Bindings.Add(binding);
        }

        public void Bind(Setting<double> setting, NumericUpDown numericUpDown) {
            var binding = new SettingBinding() {
                Setting = setting,
                Control = numericUpDown,
                SettingToGui = (() => numericUpDown.Value = (decimal)setting.Value),
                GuiToSetting = (() => setting.Value = (double)numericUpDown.Value)
            };
            Bindings.Add(binding);
        }
        public void Bind(Setting<bool> setting, CheckBox checkBox) {
            var binding = new SettingBinding() {
                Setting = setting,
                Control = checkBox,
                SettingToGui = (() => checkBox.Checked = setting.Value),
                GuiToSetting = (() => setting.Value = checkBox.Checked)
            };
            Bindings.Add(binding);
        }
        /// <summary>
        /// The combo box items are replaced by the given list.
        /// </summary>
        public void Bind<T>(Setting<T> setting, ComboBox comboBox, params ComboBoxItem<T>[] comboBoxItems) {
            comboBox.Items.Clear();
            comboBox.Items.AddRange(comboBoxItems);
            var binding = new SettingBinding() {
                Setting = setting,
                Control = comboBox,
                SettingToGui = (() => comboBox.SelectedItem = comboBoxItems.FirstOrDefault(cbi => cbi.Value.Equals(setting.Value))),
                GuiToSetting = (() => setting.Value = ((ComboBoxItem<T>)comboBox.SelectedItem).Value)
            };
            Bindings.Add(binding);
        }
        public void Bind<T>(Setting<T> setting, Control control, Action settingToGui, Action guiToSetting) {
            var binding = new SettingBinding() {
                Setting = setting,
                Control = control,
                SettingToGui = settingToGui,
                GuiToSetting = guiToSetting
            };
            Bindings.Add(binding);
        }

        public SettingBinding GetBindingBySetting(SettingNode setting){
            // Lookup is by reference equality on the setting node.
            return(Bindings.FirstOrDefault(binding => binding.Setting == setting));
        }

        SettingBinding GetBindingByControl(Control control) {
            return(Bindings.FirstOrDefault(binding => binding.Control == control));
        }
   }

    // glue between a Setting and a WinForm control
    public class SettingBinding {
        public SettingNode Setting;
        public Control Control;
        public Action SettingToGui;
        public Action GuiToSetting;
    }
}
