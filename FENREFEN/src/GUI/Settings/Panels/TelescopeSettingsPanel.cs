/*
 * Edits one telescope's optics settings: a settings binder links each stored setting to a control,
 * and any change to the focal length, diameter, obstruction, reducer ratio or reducer checkbox
 * recomputes the derived readouts. The constructor fills the readouts from the designer defaults.
 * BindSettings must run before GuiToSettings or the restore-defaults link, since both use the
 * binder it creates. GuiToSettings writes the controls back and reports the group as modified.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TalviRen.Maths;
using AltaNix;
using FENREFEN.Settings.Devices.Telescope;
using TalviRen.Config;

namespace FENREFEN.GUI.Settings.Panels
{
    public partial class TelescopeSettingsPanel : UserControl, ISettingsGui
    {
        #region Fields

        /// <summary>
        /// Created by BindSettings and null until then.
        /// </summary>
        private SettingsBinder _binder;
        private SettingsGroup _telescopeSettings;

        #endregion

        #region Constructors

        public TelescopeSettingsPanel()
        {
            InitializeComponent();

            AutoTabOrder.Apply(this, 7);
            // Runs once with the designer defaults so the reducer controls and readouts match the
            // unchecked checkbox before any settings are bound.
            EnableDisableControls();
            UpdateEffectiveValues();

            groupPanelOptics.Font = new Font(groupPanelOptics.Font, FontStyle.Regular);
        }

        public void BindSettings(TelescopeSettings telescopeSettings, bool isCustomOta)
        {
            _telescopeSettings = telescopeSettings;

            _binder = new SettingsBinder();
            // For a non-custom OTA, the name is shown read-only and never bound, so GuiToSettings
            // never writes it back.
            if (isCustomOta)
            {
                _binder.Bind(telescopeSettings.Name, textBoxName, false);
            }
            else
            {
                textBoxName.Text = telescopeSettings.Name.Value;
                textBoxName.ReadOnly = true;
            }
            _binder.Bind(telescopeSettings.FocalLengthMillimeters, numericFocalLengthMM, true);
            _binder.Bind(telescopeSettings.DiameterMilllimeters, numericDiameterMM, true);
            _binder.Bind(telescopeSettings.CentralObstructionMillimeters, numericCentralObstructionMM, true);
            _binder.Bind(telescopeSettings.HasFocalReducer, checkBoxUseFocalReducer, false);
            _binder.Bind(telescopeSettings.FocalReducerRatio, numericFocalReducerRatio, true);

            // Loads the stored values into the controls just bound.
            _binder.SettingsToGui();

            PerformAutoScale();            
        }

        #endregion

        #region Event Handlers

        private void EnableDisableControls()
        {
            numericFocalReducerRatio.Enabled = checkBoxUseFocalReducer.Checked;
            labelXReduction.Enabled = checkBoxUseFocalReducer.Checked;
        }

        private void checkBoxUseFocalReducer_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableControls();
            UpdateEffectiveValues();
        }

        private void numeric_ValueChanged(object sender, EventArgs e)
        {
            UpdateEffectiveValues();
        }

        /// <summary>
        /// With the reducer checked, a 4560 mm focal length and a 0.66 ratio give 3009.6 mm, shown
        /// as 3010. Over a 700 mm diameter that is f/4.3. Unchecked, the ratio stays 1.0, so the
        /// readout is f/6.5.
        /// </summary>
        private void UpdateEffectiveValues()
        {
            double reducerRatio = 1.0;
            if (checkBoxUseFocalReducer.Checked)
                reducerRatio = numericFocalReducerRatio.DoubleValue;
            double effectiveFocalLengthMillimeters = numericFocalLengthMM.DoubleValue * reducerRatio;
            
            double fRatio = 0;
            // A zero diameter leaves the ratio at 0, shown as f/0.0, rather than dividing by zero.
            if (numericDiameterMM.DoubleValue > 0)
                fRatio = effectiveFocalLengthMillimeters / numericDiameterMM.DoubleValue;

            double diameterInches = Distance.MillimetersToInches(numericDiameterMM.DoubleValue);
            double centralObstructionInches = Distance.MillimetersToInches(numericCentralObstructionMM.DoubleValue);

            labelDiameterInches.Text = String.Format("({0:0.0} inches)", diameterInches);
            labelCentralObstructionInches.Text = String.Format("({0:0.0} inches)", centralObstructionInches);
            labelEffectiveFRatio.Text = String.Format("f/{0:0.0}", fRatio);
            labelEffectiveFocalLength.Text = String.Format("{0:0} millimeters", effectiveFocalLengthMillimeters);
            // The effective focal length is only shown while a reducer is in use.
            labelEffectiveFocalLengthName.Visible = checkBoxUseFocalReducer.Checked;
            labelEffectiveFocalLength.Visible = checkBoxUseFocalReducer.Checked;
        }
        #endregion

        #region ISettingsGui Members

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            _binder.GuiToSettings();
            // The group is added even when no value changed.
            modifiedSettings.Add(_telescopeSettings);
        }

        private void linkLabelRestoreDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SettingsBinder.ResetBoundSettingsWithinControl((Control)sender, new SettingsBinder[] { _binder });
        }

        #endregion
    }
}
