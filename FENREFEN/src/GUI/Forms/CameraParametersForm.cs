/*
 * Shows exposure settings in numeric fields and stores them back only when OK passes the subframe
 * check. The ExpParams setter should run before the dialog is shown, because it fills every field
 * and both Full frame and OK start from the stored value. Full frame rewrites only the four
 * subframe fields, using the binning on screen. A failed check keeps the dialog open and names the
 * offending parameter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using TalviRen.Drivers.Camera;
using TalviRen.UserControls;

namespace FENREFEN.GUI.Forms
{
    /// <summary>
    /// Edits a copy of the camera's exposure parameters: length, dark or light, binning and
    /// subframe. OK checks the subframe against the sensor and hands the copy back in ExpParams.
    /// </summary>
    public class CameraParametersForm : Form
    {
        private ucDoubleUpDown numericExposureSec, numericBinning, numericLeft, numericTop, numericWidth, numericHeight;
        private CheckBox checkBoxOpenShutter;
        private Button buttonFullFrame, buttonOK, buttonCancel;
        private Label labelCcd;
        /// <summary>
        /// Holds the last accepted parameters; ExpParams sets them, and OK replaces them only after
        /// CheckSubframe passes.
        /// </summary>
        private ExposureParameters _params;

        public CameraParametersForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
        }

        public ExposureParameters ExpParams
        {
            get { return _params; }
            set
            {
                _params = value;
                // The unbinned sensor size is shown so the binned subframe can be sized against
                // it.
                labelCcd.Text = $"Sensor {value.CcdWidthUnbinnedPixels} x {value.CcdHeightUnbinnedPixels} (unbinned)";
                numericExposureSec.DoubleValue = value.ExposureLengthSeconds;
                checkBoxOpenShutter.Checked = value.OpenShutter;
                numericBinning.IntValue = value.Binning;
                numericLeft.IntValue = value.SubframeLeftBinned;
                numericTop.IntValue = value.SubframeTopBinned;
                numericWidth.IntValue = value.SubframeWidthBinned;
                numericHeight.IntValue = value.SubframeHeightBinned;
            }
        }

        private void buttonFullFrame_Click(object sender, EventArgs e)
        {
            var p = _params;
            // The binning on screen is used, not the stored one, so changing the binning and then
            // pressing Full frame gives the matching binned size.
            p.SetFullFrame(numericBinning.IntValue);
            numericLeft.IntValue = p.SubframeLeftBinned;
            numericTop.IntValue = p.SubframeTopBinned;
            numericWidth.IntValue = p.SubframeWidthBinned;
            numericHeight.IntValue = p.SubframeHeightBinned;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            var p = _params;
            p.ExposureLengthSeconds = numericExposureSec.DoubleValue;
            p.OpenShutter = checkBoxOpenShutter.Checked;
            p.Binning = numericBinning.IntValue;
            p.SubframeLeftBinned = numericLeft.IntValue;
            p.SubframeTopBinned = numericTop.IntValue;
            p.SubframeWidthBinned = numericWidth.IntValue;
            p.SubframeHeightBinned = numericHeight.IntValue;
            try
            {
                // Only ArgumentOutOfRangeException is caught here. Its parameter name replaces the
                // sensor text and the dialog stays open with the fields unchanged.
                p.CheckSubframe();
            }
            catch (ArgumentOutOfRangeException ex)
            {
                labelCcd.Text = "Invalid subframe: " + ex.ParamName;
                return;
            }
            _params = p;
            // OK has no DialogResult of its own, so a modal dialog closes only here, after a
            // passed check.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Exposure runs up to 3600 s with 3 decimals and binning from 1 to 16. Labels and fields
        /// pair by index, and the sensor label spans both columns below them.
        /// </summary>
        private void InitializeComponent()
        {
            ucDoubleUpDown Numeric(decimal max, int decimals = 0) => new ucDoubleUpDown { Maximum = max, DecimalPlaces = decimals, Width = 90 };
            numericExposureSec = Numeric(3600, 3);
            numericBinning = Numeric(16);
            numericBinning.Minimum = 1;
            numericLeft = Numeric(100000);
            numericTop = Numeric(100000);
            numericWidth = Numeric(100000);
            numericHeight = Numeric(100000);
            checkBoxOpenShutter = new CheckBox { Text = "Open shutter (light frame)", AutoSize = true };
            buttonFullFrame = new Button { Text = "Full frame", AutoSize = true };
            buttonFullFrame.Click += buttonFullFrame_Click;
            buttonOK = new Button { Text = "OK", AutoSize = true };
            buttonOK.Click += buttonOK_Click;
            buttonCancel = new Button { Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };
            labelCcd = new Label { AutoSize = true };

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            string[] labels = { "Exposure (s)", "", "Binning", "Left", "Top", "Width", "Height", "" };
            Control[] fields = { numericExposureSec, checkBoxOpenShutter, numericBinning, numericLeft, numericTop, numericWidth, numericHeight, buttonFullFrame };
            for (int i = 0; i < fields.Length; i++)
            {
                table.Controls.Add(new Label { Text = labels[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                table.Controls.Add(fields[i], 1, i);
            }
            table.Controls.Add(labelCcd, 0, fields.Length);
            table.SetColumnSpan(labelCcd, 2);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { buttonCancel, buttonOK });

            Controls.Add(table);
            Controls.Add(buttons);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 300);
            Text = "Camera parameters";
        }
    }
}
