/*
 * Shows and edits the temperature regulation settings: three general switches, the sunset and
 * sunrise buffer hours, and one panel per mirror zone. The constructor registers the general
 * controls on a page binder and binds each mirror zone control to its own settings group. Loading
 * and saving therefore go through the binder and then every zone in turn. Each time the page is
 * shown, the fitted fan and heater roles decide which zones and sections appear. A preview label
 * works out when regulation next switches, from the buffer values still on screen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FENREFEN.GUI.Settings.Panels;
using FENREFEN.Devices;
using FENREFEN.Services;
using FENREFEN.Services.TempManager;
using FanService = FENREFEN.Services.FanService;
using HeaterService = FENREFEN.Services.HeaterService;

namespace FENREFEN.GUI.Settings
{
    /// <summary>
    /// Settings page for temperature regulation: startup and night-only switches, sunset and
    /// sunrise buffer hours, and one panel per mirror zone, shown only where that zone has fans or
    /// heaters.
    /// </summary>
    public class TempManagerSettingsPage : SettingsPageBase
    {
        /// <summary>
        /// Created once in the constructor; the five general-option bindings are registered on it
        /// and it loads or saves them as a group.
        /// </summary>
        AltaNix.SettingsBinder _binder;

        public TempManagerSettingsPage() {
            InitializeComponent();

            // The binder is created after InitializeComponent because the checkboxes and spinners
            // passed to Bind are created there and would still be null before it.
            _binder = new AltaNix.SettingsBinder();
            // The trailing false is passed to every binding on this page alike.
            _binder.Bind(App.TempManagerSettings.AutoEnableTempRegulation, checkBoxAutoEnableTempRegulation, false);
            _binder.Bind(App.TempManagerSettings.LogDetails, checkBoxLogDetails, false);
            _binder.Bind(App.TempManagerSettings.RegulateBasedOnSun, checkBoxAutoEnableTempRegulationBasedOnSun, false);
            // Both buffer spinners accept -12 to 12 hours in steps of 0.1, as set in
            // InitializeComponent.
            _binder.Bind(App.TempManagerSettings.BufferHoursBeforeSunset, numericHoursBeforeSunset, false);
            _binder.Bind(App.TempManagerSettings.BufferHoursAfterSunrise, numericHoursAfterSunrise, false);

            // Each mirror zone control keeps its own binding and has to be loaded and saved along
            // with the page binder.
            ucMirrorZone1.BindSettings(App.TempManagerSettings.M1Zone);
            ucMirrorZone2.BindSettings(App.TempManagerSettings.M2Zone);
            ucMirrorZone3.BindSettings(App.TempManagerSettings.M3Zone);
        }

		/// <summary>
		/// Loads stored settings into the page binder and then into each mirror zone.
		/// </summary>
		public void SettingsToGui() {
            // The page binder is loaded first, then each zone; every zone is loaded whether or not
            // it is currently visible.
            _binder.SettingsToGui();
            ucMirrorZone1.SettingsToGui();
            ucMirrorZone2.SettingsToGui();
            ucMirrorZone3.SettingsToGui();
        }

        /// <summary>
        /// Saves the controls back to settings; the mirror zones are saved separately from the page
        /// binder, so all four calls are needed.
        /// </summary>
        public void GuiToSettings() {
            _binder.GuiToSettings();
            // A zone hidden by OnPageShown is still saved here, since every zone is called
            // regardless of Visible.
            ucMirrorZone1.GuiToSettings();
            ucMirrorZone2.GuiToSettings();
            ucMirrorZone3.GuiToSettings();
        }

        /// <summary>
        /// Re-read the selected devices each time the page is shown, because the device choice can
        /// change on another page between visits.
        /// </summary>
        public override void OnPageShown() {
            // The base handler runs before the hardware check, so the visibility set below comes
            // after it.
            base.OnPageShown();

            // Figure out what type of devices are we controling and display the appropriate
            // mirror controls:
            TemperatureHardware tempHardware = SettingsForm.SharedUI.SelectedDevices.GetTempControlHardware();

            // M1 zone:
            bool bShowM1Fans = tempHardware.Has(FanService.FanRole.M1Fans) || tempHardware.Has(FanService.FanRole.M1SideFans) || tempHardware.Has(FanService.FanRole.M1RearFans);
            // A zone is shown when it has either fans or heaters; the fan and heater sections
            // inside it are toggled one by one.
            bool bShowM1Heaters = tempHardware.Has(HeaterService.HeaterRole.M1Heater);
            // Example: a setup with only M1 side fans gives bShowM1Fans true and bShowM1Heaters
            // false, so zone 1 is shown with its fan section and without its heater section.
            bool bShowM1 = bShowM1Fans | bShowM1Heaters;

            // M2 zone:
            bool bShowM2Fans = tempHardware.Has(FanService.FanRole.M2Fans);
            // M2 and M3 each test a single fan role, unlike M1, which accepts any of three fan
            // roles.
            bool bShowM2Heaters = tempHardware.Has(HeaterService.HeaterRole.M2Heater);
            bool bShowM2 = bShowM2Fans | bShowM2Heaters;

            // M3 zone:
            bool bShowM3Fans = tempHardware.Has(FanService.FanRole.M3Fans);
            bool bShowM3Heaters = tempHardware.Has(HeaterService.HeaterRole.M3Heater);
            bool bShowM3 = bShowM3Fans | bShowM3Heaters;

            // The buffer panel only matters for night-only regulation, so it follows that checkbox
            // here as well as on its change event.
            panel1.Visible = checkBoxAutoEnableTempRegulationBasedOnSun.Checked;

            // M1 zone:
            ucMirrorZone1.Visible = bShowM1;
            // Fans and heaters are toggled separately, so a shown zone can display one section
            // without the other.
            ucMirrorZone1.ShowFans = bShowM1Fans;
            ucMirrorZone1.ShowHeaters = bShowM1Heaters;
   
             // M2 zone:
            ucMirrorZone2.Visible = bShowM2;
            ucMirrorZone2.ShowFans = bShowM2Fans;
            ucMirrorZone2.ShowHeaters = bShowM2Heaters;

            // M3 zone:
            ucMirrorZone3.Visible = bShowM3;
            ucMirrorZone3.ShowFans = bShowM3Fans;
            ucMirrorZone3.ShowHeaters = bShowM3Heaters;

            // The notice shows only when no zone at all has fans or heaters.
            labelNoDevices.Visible = !(bShowM1 || bShowM2 || bShowM3);


            // Refreshed on every show, because the countdown depends on the current time.
            UpdateSunsetTimeSettingsInfoLabel();
        }

        /// <summary>
        /// Previews when regulation next switches, using the buffer values still in the controls,
        /// before they are saved.
        /// </summary>
        private void UpdateSunsetTimeSettingsInfoLabel() {
            // Fixed shift passed to the sun calculation; the buffer hours are added on top of it.
            double shift = -0.5;
            // These are read straight from the controls, so unsaved edits are reflected in the
            // preview; the decimal values are converted to double for the sun calculation.
            double bufferHoursBeforeSunset = (double)numericHoursBeforeSunset.Value;
            double bufferHoursAfterSunrise = (double)numericHoursAfterSunrise.Value;

            // The calculation uses the current UTC time and the stored site, and returns the hours
            // until the next change together with its direction.
            var res = SunRiseSet.GetNextSunriseSunsetWithBuffer(shift, bufferHoursBeforeSunset, bufferHoursAfterSunrise, DateTime.UtcNow, App.Settings.Site);
            double hoursToNextChange = res.Item1;
            // Item2 set means the coming change turns regulation off, otherwise it turns it on.
            string state = res.Item2 ? "off" : "on";

            // Shown with two decimals, e.g. 3.5 hours appears as "3.50 hours".
            sunsetTimeSettingsInfoLabel.Text = string.Format("Temp regulation will turn {0} in {1:F2} hours", state, hoursToNextChange);
        }
        

        /// <summary>
        /// Only shows or hides the buffer controls; the setting itself is stored when the page is
        /// saved.
        /// </summary>
        private void checkBoxAutoEnableTempRegulationBasedOnSun_CheckedChanged(object sender, EventArgs e) {
            panel1.Visible = checkBoxAutoEnableTempRegulationBasedOnSun.Checked;
        }

        /// <summary>
        /// Both buffer spinners redraw the preview, so it always matches the values on screen.
        /// </summary>
        private void ucDoubleUpDownHoursBeforeSunset_ValueChanged(object sender, EventArgs e) {
            UpdateSunsetTimeSettingsInfoLabel();
        }

        /// <summary>
        /// Hooked to the ValueChanged event of numericHoursAfterSunrise in InitializeComponent,
        /// just as the handler above is hooked to numericHoursBeforeSunset.
        /// </summary>
        private void ucDoubleUpDownHoursAfterSunrise_ValueChanged(object sender, EventArgs e) {
            UpdateSunsetTimeSettingsInfoLabel();
        }

        protected override void Dispose(bool disposing) {
            // The child controls added in InitializeComponent are released by the base call, which
            // runs after the components check.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            tableLayoutPanel1 = new TableLayoutPanel();
            ucMirrorZone3 = new ucMirrorTempSettings();
            ucMirrorZone1 = new ucMirrorTempSettings();
            ucMirrorZone2 = new ucMirrorTempSettings();
            labelNoDevices = new Label();
            ucGroupPanel1 = new TalviRen.UserControls.ucGroupPanel();
            panel1 = new System.Windows.Forms.Panel();
            label1 = new System.Windows.Forms.Label();
            sunsetTimeSettingsInfoLabel = new System.Windows.Forms.Label();
            numericHoursAfterSunrise = new TalviRen.UserControls.ucDoubleUpDown();
            numericHoursBeforeSunset = new TalviRen.UserControls.ucDoubleUpDown();
            label3 = new System.Windows.Forms.Label();
            checkBoxAutoEnableTempRegulationBasedOnSun = new System.Windows.Forms.CheckBox();
            checkBoxAutoEnableTempRegulation = new System.Windows.Forms.CheckBox();
            checkBoxLogDetails = new System.Windows.Forms.CheckBox();
            tableLayoutPanel1.SuspendLayout();
            ucGroupPanel1.SuspendLayout();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericHoursAfterSunrise).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericHoursBeforeSunset).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(ucMirrorZone3, 0, 3);
            tableLayoutPanel1.Controls.Add(ucMirrorZone1, 0, 1);
            tableLayoutPanel1.Controls.Add(ucMirrorZone2, 0, 2);
            tableLayoutPanel1.Controls.Add(labelNoDevices, 0, 4);
            tableLayoutPanel1.Controls.Add(ucGroupPanel1, 0, 0);
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 5;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new Size(496, 899);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // ucMirrorZone3
            // 
            ucMirrorZone3.AutoSize = true;
            ucMirrorZone3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ucMirrorZone3.CaptionFont = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            ucMirrorZone3.CaptionText = "M3 mirror";
            ucMirrorZone3.IsCollapsible = true;
            ucMirrorZone3.Location = new System.Drawing.Point(3, 635);
            ucMirrorZone3.Name = "ucMirrorZone3";
            ucMirrorZone3.Padding = new System.Windows.Forms.Padding(3);
            ucMirrorZone3.ShowFans = true;
            ucMirrorZone3.ShowHeaters = true;
            ucMirrorZone3.Size = new System.Drawing.Size(490, 241);
            ucMirrorZone3.TabIndex = 49;
            // 
            // ucMirrorZone1
            // 
            ucMirrorZone1.AutoSize = true;
            ucMirrorZone1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ucMirrorZone1.CaptionFont = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            ucMirrorZone1.CaptionText = "Primary mirror";
            ucMirrorZone1.IsCollapsible = true;
            ucMirrorZone1.Location = new System.Drawing.Point(3, 141);
            ucMirrorZone1.Name = "ucMirrorZone1";
            ucMirrorZone1.Padding = new System.Windows.Forms.Padding(3);
            ucMirrorZone1.ShowFans = true;
            ucMirrorZone1.ShowHeaters = true;
            ucMirrorZone1.Size = new System.Drawing.Size(490, 241);
            ucMirrorZone1.TabIndex = 0;
            // 
            // ucMirrorZone2
            // 
            ucMirrorZone2.AutoSize = true;
            ucMirrorZone2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ucMirrorZone2.CaptionFont = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            ucMirrorZone2.CaptionText = "Secondary mirror";
            ucMirrorZone2.IsCollapsible = true;
            ucMirrorZone2.Location = new System.Drawing.Point(3, 388);
            ucMirrorZone2.Name = "ucMirrorZone2";
            ucMirrorZone2.Padding = new System.Windows.Forms.Padding(3);
            ucMirrorZone2.ShowFans = true;
            ucMirrorZone2.ShowHeaters = true;
            ucMirrorZone2.Size = new System.Drawing.Size(490, 241);
            ucMirrorZone2.TabIndex = 1;
            // 
            // labelNoDevices
            // 
            labelNoDevices.AutoSize = true;
            labelNoDevices.Location = new System.Drawing.Point(3, 879);
            labelNoDevices.Name = "labelNoDevices";
            labelNoDevices.Padding = new System.Windows.Forms.Padding(3);
            labelNoDevices.Size = new Size(279, 19);
            labelNoDevices.TabIndex = 2;
            labelNoDevices.Text = "No devices with fans or heaters are currently configured.";
            // 
            // ucGroupPanel1
            // 
            ucGroupPanel1.AutoSize = true;
            ucGroupPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ucGroupPanel1.CaptionFont = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            ucGroupPanel1.CaptionText = "General options";
            ucGroupPanel1.Controls.Add(panel1);
            ucGroupPanel1.Controls.Add(checkBoxAutoEnableTempRegulationBasedOnSun);
            ucGroupPanel1.Controls.Add(checkBoxLogDetails);
            ucGroupPanel1.Controls.Add(checkBoxAutoEnableTempRegulation);
            ucGroupPanel1.Dock = DockStyle.Fill;
            ucGroupPanel1.Location = new System.Drawing.Point(3, 3);
            ucGroupPanel1.Name = "ucGroupPanel1";
            ucGroupPanel1.Padding = new System.Windows.Forms.Padding(3);
            ucGroupPanel1.Size = new Size(490, 132);
            ucGroupPanel1.TabIndex = 50;
            // 
            // panel1
            // 
            panel1.Controls.Add(label1);
            panel1.Controls.Add(sunsetTimeSettingsInfoLabel);
            panel1.Controls.Add(numericHoursAfterSunrise);
            panel1.Controls.Add(numericHoursBeforeSunset);
            panel1.Controls.Add(label3);
            panel1.Location = new Point(9, 79);
            panel1.Name = "panel1";
            panel1.Size = new Size(469, 47);
            panel1.TabIndex = 8;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(203, 7);
            label1.Name = "label1";
            label1.Size = new Size(95, 13);
            label1.TabIndex = 6;
            label1.Text = "Hours after sunrise";
            // 
            // sunsetTimeSettingsInfoLabel
            // 
            sunsetTimeSettingsInfoLabel.AutoSize = true;
            sunsetTimeSettingsInfoLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, 0);
            sunsetTimeSettingsInfoLabel.Location = new Point(-3, 31);
            sunsetTimeSettingsInfoLabel.Name = "sunsetTimeSettingsInfoLabel";
            sunsetTimeSettingsInfoLabel.Size = new Size(35, 13);
            sunsetTimeSettingsInfoLabel.TabIndex = 4;
            sunsetTimeSettingsInfoLabel.Text = "label2";
            // 
            // numericHoursAfterSunrise
            // 
            numericHoursAfterSunrise.DecimalPlaces = 1;
            numericHoursAfterSunrise.DoubleValue = 0D;
            numericHoursAfterSunrise.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            numericHoursAfterSunrise.IntValue = 0;
            numericHoursAfterSunrise.Location = new System.Drawing.Point(315, 5);
            numericHoursAfterSunrise.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            numericHoursAfterSunrise.Minimum = new decimal(new int[] {
            12,
            0,
            0,
            -2147483648});
            numericHoursAfterSunrise.Name = "numericHoursAfterSunrise";
            numericHoursAfterSunrise.Size = new Size(54, 20);
            numericHoursAfterSunrise.TabIndex = 7;
            numericHoursAfterSunrise.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            numericHoursAfterSunrise.ValueChanged += ucDoubleUpDownHoursAfterSunrise_ValueChanged;
            // 
            // numericHoursBeforeSunset
            // 
            numericHoursBeforeSunset.DecimalPlaces = 1;
            numericHoursBeforeSunset.DoubleValue = 0D;
            numericHoursBeforeSunset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            numericHoursBeforeSunset.IntValue = 0;
            numericHoursBeforeSunset.Location = new System.Drawing.Point(116, 5);
            numericHoursBeforeSunset.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            numericHoursBeforeSunset.Minimum = new decimal(new int[] {
            12,
            0,
            0,
            -2147483648});
            numericHoursBeforeSunset.Name = "numericHoursBeforeSunset";
            numericHoursBeforeSunset.Size = new Size(54, 20);
            numericHoursBeforeSunset.TabIndex = 3;
            numericHoursBeforeSunset.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            numericHoursBeforeSunset.ValueChanged += ucDoubleUpDownHoursBeforeSunset_ValueChanged;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(-3, 7);
            label3.Name = "label3";
            label3.Size = new Size(102, 13);
            label3.TabIndex = 5;
            label3.Text = "Hours before sunset";
            // 
            // checkBoxAutoEnableTempRegulationBasedOnSun
            // 
            checkBoxAutoEnableTempRegulationBasedOnSun.AutoSize = true;
            checkBoxAutoEnableTempRegulationBasedOnSun.Location = new System.Drawing.Point(6, 55);
            checkBoxAutoEnableTempRegulationBasedOnSun.Name = "checkBoxAutoEnableTempRegulationBasedOnSun";
            checkBoxAutoEnableTempRegulationBasedOnSun.Size = new Size(126, 17);
            checkBoxAutoEnableTempRegulationBasedOnSun.TabIndex = 1;
            checkBoxAutoEnableTempRegulationBasedOnSun.Text = "Only regulate at night";
            checkBoxAutoEnableTempRegulationBasedOnSun.UseVisualStyleBackColor = true;
            checkBoxAutoEnableTempRegulationBasedOnSun.CheckedChanged += checkBoxAutoEnableTempRegulationBasedOnSun_CheckedChanged;
            // 
            // checkBoxAutoEnableTempRegulation
            // 
            checkBoxAutoEnableTempRegulation.AutoSize = true;
            checkBoxAutoEnableTempRegulation.Location = new System.Drawing.Point(6, 30);
            checkBoxAutoEnableTempRegulation.Name = "checkBoxAutoEnableTempRegulation";
            checkBoxAutoEnableTempRegulation.Size = new Size(214, 17);
            checkBoxAutoEnableTempRegulation.TabIndex = 0;
            checkBoxAutoEnableTempRegulation.Text = "Enable temperature regulation at startup";
            checkBoxAutoEnableTempRegulation.UseVisualStyleBackColor = true;
            // 
            // checkBoxLogDetails
            // 
            checkBoxLogDetails.AutoSize = true;
            checkBoxLogDetails.Location = new System.Drawing.Point(226, 30);
            checkBoxLogDetails.Name = "checkBoxLogDetails";
            checkBoxLogDetails.Size = new Size(126, 17);
            checkBoxLogDetails.TabIndex = 0;
            checkBoxLogDetails.Text = "Log regulation details";
            checkBoxLogDetails.UseVisualStyleBackColor = true;
            // 
            // TempManagerSettingsPage
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Controls.Add(tableLayoutPanel1);
            Margin = new System.Windows.Forms.Padding(0);
            Name = "TempManagerSettingsPage";
            Size = new Size(496, 899);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ucGroupPanel1.ResumeLayout(false);
            ucGroupPanel1.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericHoursAfterSunrise).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericHoursBeforeSunset).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion                        

        /// <summary>
        /// In the layout, row 0 holds the general options group, rows 1 to 3 hold the three mirror
        /// zones, and row 4 is a fixed 20-pixel row for the no-devices notice.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ucMirrorTempSettings ucMirrorZone1;
        private ucMirrorTempSettings ucMirrorZone2;
        /// <summary>
        /// Visible only when OnPageShown finds no fan or heater role in any of the three zones.
        /// </summary>
        private System.Windows.Forms.Label labelNoDevices;
        private ucMirrorTempSettings ucMirrorZone3;
        private TalviRen.UserControls.ucGroupPanel ucGroupPanel1;
        private System.Windows.Forms.CheckBox checkBoxAutoEnableTempRegulation;
        private System.Windows.Forms.CheckBox checkBoxAutoEnableTempRegulationBasedOnSun;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Its designer text is replaced by UpdateSunsetTimeSettingsInfoLabel whenever the page is
        /// shown or a buffer spinner changes.
        /// </summary>
        private System.Windows.Forms.Label sunsetTimeSettingsInfoLabel;
        private TalviRen.UserControls.ucDoubleUpDown numericHoursBeforeSunset;
        private System.Windows.Forms.Label label1;
        private TalviRen.UserControls.ucDoubleUpDown numericHoursAfterSunrise;
        /// <summary>
        /// Holds the buffer spinners, their captions and the preview label, and is shown only while
        /// the night-only checkbox is checked.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox checkBoxLogDetails;
        /// <summary>
        /// This page's InitializeComponent never assigns this field, so it stays null and the null
        /// check in Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
}
