/*
 * Dialog that edits the shared TempMgr.Settings through a single SettingsBinder. The constructor
 * themes the form, binds each setting to its control and copies the stored values into the
 * controls. OK copies the control values back and saves the file, while Cancel closes without
 * writing. The Choose button fills the read-only driver box from the ASCOM chooser. The three rule
 * checkboxes switch their margin fields on and off.
 */
using TalviRen.ComWrappers.ASCOM;
using System;
using System.Windows.Forms;
using AltaNix.Forms;
using AltaNix;

namespace FENREFEN.GUI.TempManager
{
    public partial class DewHeaterSettingsForm : Form
    {
        private SettingsBinder _binder = new SettingsBinder();

        public DewHeaterSettingsForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);

            // The driver setting is the only binding made with false. Its text box is read-only
            // and changes only through buttonChoose_Click.
            _binder.Bind(TempMgr.Settings.AscomWeatherDriver, textBoxAscomDriver, false);
            _binder.Bind(TempMgr.Settings.AutoConnectFenrefen, checkBoxAutoConnectSensors, true);
            _binder.Bind(TempMgr.Settings.AutoConnectWeatherStation, checkBoxAutoConnectWeatherStation, true);
            _binder.Bind(TempMgr.Settings.AutoEnableTemperatureRegulation, checkBoxAutoEnableRegulation, true);
            _binder.Bind(TempMgr.Settings.HeaterDewPointDeltaC, numericHeaterDewPointDelta, true);
            _binder.Bind(TempMgr.Settings.HeaterAmbientDeltaC, numericHeaterAmbientDelta, true);
            _binder.Bind(TempMgr.Settings.FansAmbientDeltaC, numericFansAmbientDelta, true);
            _binder.Bind(TempMgr.Settings.HeatRelativeToDewPoint, checkBoxHeatMirrorsAboveDewPoint, true);
            _binder.Bind(TempMgr.Settings.HeatRelativeToAmbient, checkBoxHeatMirrorsAboveAmbient, true);
            _binder.Bind(TempMgr.Settings.CoolRelativeToAmbient, checkBoxCoolMirrorsAboveAmbient, true);
            _binder.Bind(TempMgr.Settings.PrimaryDutyCyclePercent, numericPrimaryDutyCyclePercent, true);
            _binder.Bind(TempMgr.Settings.SecondaryDutyCyclePercent, numericSecondaryDutyCyclePercent, true);

            // If loading fails, the error is shown but the dialog still opens.
            try
            {
                _binder.SettingsToGui();
            }
            catch (Exception e)
            {
                ThemedMessageBox.ShowError("Error loading settings: " + e.Message, "", MessageBoxButtons.OK, null);
            }
        }

        private void buttonChoose_Click(object sender, EventArgs e)
        {
            var chooser = AscomUtilities_Chooser.Create();
            chooser.DeviceType = "ObservingConditions";

            string newDriverId = chooser.Choose(textBoxAscomDriver.Text);

            // An empty id leaves the current driver text unchanged.
            if (newDriverId != "")
            {
                textBoxAscomDriver.Text = newDriverId;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                _binder.GuiToSettings();
                TempMgr.Settings.Save();
            }
            catch (Exception ex)
            {
                ThemedMessageBox.ShowError("Error saving settings: " + ex.Message, "", MessageBoxButtons.OK, null);
            }

            // The dialog closes with OK even after a save error has been shown.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Each margin field is editable only while its rule checkbox is checked. The three
        /// CheckedChanged handlers call this to keep the fields in step.
        /// </summary>
        private void EnableDisableControls()
        {
            numericHeaterDewPointDelta.Enabled = checkBoxHeatMirrorsAboveDewPoint.Checked;
            numericHeaterAmbientDelta.Enabled = checkBoxHeatMirrorsAboveAmbient.Checked;
            numericFansAmbientDelta.Enabled = checkBoxCoolMirrorsAboveAmbient.Checked;
        }

        private void checkBoxHeatMirrorsAboveDewPoint_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableControls();
        }

        private void checkBoxHeatMirrorsAboveAmbient_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableControls();
        }

        private void checkBoxCoolMirrorsAboveAmbient_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableControls();
        }
    }
}
