/*
 * Edits a DeltaTControllerSettings group. BindSettings creates a fresh binder, links the port
 * selector and the auto-connect check box to the group's settings, and fills both controls from
 * it. GuiToSettings later writes the controls back and reports the group as modified. BindSettings
 * has to run before GuiToSettings, which uses the binder it creates.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FENREFEN.Settings.Devices.Controllers;
using TalviRen.Config;
using TalviRen.UserControls;
using AltaNix;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Settings panel for the Delta-T dew controller: its serial port and connecting at startup.
    /// </summary>
    public class DeltaTSettingsPanel : UserControl, ISettingsGui
    {
        private SettingsBinder _binder;
        private SettingsGroup _boundSettings;

        public DeltaTSettingsPanel()
        {
            InitializeComponent();
            AutoTabOrder.Apply(this, 7);
        }

        public void BindSettings(DeltaTControllerSettings settings)
        {
            _binder = new SettingsBinder();
            _boundSettings = settings;
            // The port selector is bound through two lambdas: one loads SelectedPort from
            // settings.SerialPort.GetValue for the value kind the binder passes in, and the other
            // stores SelectedPort back into SerialPort.Value.
            _binder.Bind(settings.SerialPort, serialPortSelector,
                valueType => serialPortSelector.SelectedPort = settings.SerialPort.GetValue(valueType),
                () => settings.SerialPort.Value = serialPortSelector.SelectedPort);
            _binder.Bind(settings.AutoConnect, checkBoxAutoConnect, false);
            _binder.SettingsToGui();
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            _binder.GuiToSettings();
            modifiedSettings.Add(_boundSettings);
        }

        #region Component Designer generated code

        private FlowLayoutPanel flowLayoutPanel;
        private ucComPortSelector serialPortSelector;
        private CheckBox checkBoxAutoConnect;

        private void InitializeComponent()
        {
            this.serialPortSelector = new ucComPortSelector { AutoSize = true, Name = "serialPortSelector" };
            this.checkBoxAutoConnect = new CheckBox { AutoSize = true, Name = "checkBoxAutoConnect", Text = "Connect when FENREFEN starts" };
            this.flowLayoutPanel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Name = "flowLayoutPanel", WrapContents = false };
            this.flowLayoutPanel.Controls.AddRange(new Control[] { this.serialPortSelector, this.checkBoxAutoConnect });
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.flowLayoutPanel);
            this.Name = "DeltaTSettingsPanel";
        }

        #endregion
    }
}
