/*
 * Edits the serial port of one controller. The constructor limits the embedded connection control
 * to serial and selects it. BindSettings ties the control's port selector to the settings and
 * fills it. GuiToSettings writes the chosen port back and marks the group for saving.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Config;
using AltaNix;
using FENREFEN.Settings.Devices.Controllers;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Settings of one SOLVAVO controller, shared by its focuser and rotator panels: the serial
    /// port it is reached on (the only connection it has).
    /// </summary>
    public class ucSolvavoControllerSettings : UserControl, ISettingsGui
    {
        private SolvavoControllerSettings _boundSettings;
        private readonly SettingsBinder _binder = new SettingsBinder();

        public ucSolvavoControllerSettings()
        {
            InitializeComponent();
            // Serial is the only method offered, so the method combo cannot be switched to
            // anything else.
            ucConnectionSettings.SetAvailableConnectionMethods(ucConnectionSettings.ConnectionMethodSerial);
            ucConnectionSettings.ComboBoxConnectionMethod.SelectedItem = ucConnectionSettings.ConnectionMethodSerial;
        }

        public void BindSettings(SolvavoControllerSettings settings)
        {
            _boundSettings = settings;
            var portSelector = ucConnectionSettings.SerialPortSelector;
            // The binder calls the first lambda to load the selector from the setting value of the
            // kind it asks for, and calls the second to copy the selected port back on
            // GuiToSettings.
            _binder.Bind(settings.SerialPort, portSelector,
                valueType => portSelector.SelectedPort = settings.SerialPort.GetValue(valueType),
                () => settings.SerialPort.Value = portSelector.SelectedPort);
            // Fills the selector right after binding, so the panel opens showing the stored port.
            _binder.SettingsToGui();
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            _binder.GuiToSettings();
            // The group is added even when nothing changed; a HashSet ignores duplicates, so
            // several panels marking the same controller still lead to one save.
            modifiedSettings.Add(_boundSettings);
        }

        #region Component Designer generated code

        private ucConnectionSettings ucConnectionSettings;

        private void InitializeComponent()
        {
            this.ucConnectionSettings = new ucConnectionSettings { AutoSize = true, Location = new Point(3, 3), Name = "ucConnectionSettings" };
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.ucConnectionSettings);
            this.Name = "ucSolvavoControllerSettings";
        }

        #endregion
    }
}
