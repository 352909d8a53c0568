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
        /// With isChangeSettings, every change the user makes in the control is written to the
        /// setting at once, not only by GuiToSettings.
        public void Bind(Setting<string> setting, TextBox textBox, bool isChangeSettings = false) {
            Add(setting, textBox, value => textBox.Text = value, () => textBox.Text, isChangeSettings, h => textBox.TextChanged += h);
        }

        public void Bind(Setting<int> setting, NumericUpDown numericUpDown, bool isChangeSettings = false) {
            Add(setting, numericUpDown, value => numericUpDown.Value = Clamp(numericUpDown, value), () => (int)numericUpDown.Value,
                isChangeSettings, h => numericUpDown.ValueChanged += h);
        }

        /// <summary>
        /// With isDecimal, a control that shows no decimal places is made to show three, so that
        /// the fraction of the setting is seen and kept.
        /// </summary>
        public void Bind(Setting<double> setting, NumericUpDown numericUpDown, bool isChangeSettings = false, bool isDecimal = false) {
            if (isDecimal && numericUpDown.DecimalPlaces == 0) {
                numericUpDown.DecimalPlaces = 3;
            }
            Add(setting, numericUpDown, value => numericUpDown.Value = Clamp(numericUpDown, (decimal)value), () => (double)numericUpDown.Value,
                isChangeSettings, h => numericUpDown.ValueChanged += h);
        }
        public void Bind(Setting<bool> setting, CheckBox checkBox, bool isChangeSettings = false) {
            Add(setting, checkBox, value => checkBox.Checked = value, () => checkBox.Checked, isChangeSettings, h => checkBox.CheckedChanged += h);
        }
        public void Bind(ISettingsValue<bool> setting, CheckBox checkBox, bool isChangeSettings = false) {
            Bind((Setting<bool>)setting, checkBox, isChangeSettings);
        }
        /// <summary>
        /// A yes/no setting shown as a pair of radio buttons.
        /// </summary>
        public void Bind(Setting<bool> setting, RadioButton radioTrue, RadioButton radioFalse, bool isChangeSettings = false) {
            Add(setting, radioTrue, value => { radioTrue.Checked = value; radioFalse.Checked = !value; }, () => radioTrue.Checked,
                isChangeSettings, h => radioTrue.CheckedChanged += h);
        }

        /// <summary>
        /// NumericUpDown throws on a value out of its range: a setting beyond it shows at the
        /// nearest end.
        /// </summary>
        static decimal Clamp(NumericUpDown numericUpDown, decimal value) {
            return Math.Max(numericUpDown.Minimum, Math.Min(numericUpDown.Maximum, value));
        }

        void Add<T>(Setting<T> setting, Control control, Action<T> valueToGui, Func<T> guiValue, bool isChangeSettings, Action<EventHandler> subscribeToChanges) {
            var binding = new SettingBinding() {
                Setting = setting,
                Control = control,
                SettingToGui = (() => valueToGui(setting.Value)),
                GuiToSetting = (() => setting.Value = guiValue()),
                DefaultToGui = (() => valueToGui(setting.DefaultValue)),
                SettingEqualsDefault = (() => setting.ValueEqualsDefault)
            };
            if (isChangeSettings) {
                subscribeToChanges((sender, e) => binding.GuiToSetting());
            }
            Bindings.Add(binding);
        }
        /// <summary>
        /// The combo box items are replaced by the given list.
        /// </summary>
        public void Bind<T>(Setting<T> setting, ComboBox comboBox, params ComboBoxItem<T>[] comboBoxItems) {
            comboBox.Items.Clear();
            comboBox.Items.AddRange(comboBoxItems);
            Add(setting, comboBox, value => comboBox.SelectedItem = comboBoxItems.FirstOrDefault(cbi => cbi.Value.Equals(value)),
                () => ((ComboBoxItem<T>)comboBox.SelectedItem).Value, false, h => comboBox.SelectedIndexChanged += h);
        }
        /// <summary>
        /// A custom binding: settingToGui shows the current or the default value, as asked.
        /// </summary>
        public void Bind<T>(Setting<T> setting, Control control, Action<SettingValueType> settingToGui, Action guiToSetting) {
            var binding = new SettingBinding() {
                Setting = setting,
                Control = control,
                SettingToGui = () => settingToGui(SettingValueType.Current),
                GuiToSetting = guiToSetting,
                DefaultToGui = () => settingToGui(SettingValueType.Default),
                SettingEqualsDefault = () => setting.ValueEqualsDefault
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

        /// <summary>
        /// Shows the default values in the controls bound within the container of the given
        /// control (a "restore defaults" link resets the section it stands in). The settings
        /// themselves change when GuiToSettings runs.
        /// </summary>
        public static void ResetBoundSettingsWithinControl(Control control, params SettingsBinder[] binders) {
            if (control == null) return;
            var container = control.Parent ?? control;
            foreach (var binding in BindingsWithin(container, binders)) {
                binding.DefaultToGui?.Invoke();
            }
        }

        /// <summary>
        /// True when a setting bound to the control or to a control inside it holds a value other
        /// than its default.
        /// </summary>
        public static bool HasNonDefaultSettingsWithinControl(Control control, SettingsBinder[] binders) {
            return BindingsWithin(control, binders).Any(binding => binding.SettingEqualsDefault != null && !binding.SettingEqualsDefault());
        }

        static IEnumerable<SettingBinding> BindingsWithin(Control container, SettingsBinder[] binders) {
            return binders.Where(binder => binder != null).SelectMany(binder => binder.Bindings)
                .Where(binding => binding.Control == container || container.Contains(binding.Control));
        }
   }

    // glue between a Setting and a WinForm control
    public class SettingBinding {
        public SettingNode Setting;
        public Control Control;
        public Action SettingToGui;
        public Action GuiToSetting;
        public Action DefaultToGui;
        public Func<bool> SettingEqualsDefault;
    }
}
