/*
 * Edits two settings of the running Maestro controller service. The controls are refilled from the
 * service each time the form becomes visible, Apply writes both back together, and the resync
 * button asks the service to reset its aux time sync.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using FENREFEN.Services;

namespace FENREFEN.GUI.Forms
{
    /// <summary>
    /// The Maestro controller service's experimental options, which no settings file holds: use
    /// of the aux-bus timestamp (and its resync) and the number of attempts to get a fast round
    /// trip when syncing time with the controller. Apply sets them on the running service.
    /// </summary>
    internal class MaestroExperimentalFeaturesForm : SingleInstanceForm
    {
        private CheckBox checkBoxUseAuxTimestamp;
        private NumericUpDown numericFastRoundTripAttempts;
        private Button buttonApply, buttonResync;
        private Label labelStatus;

        public MaestroExperimentalFeaturesForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
        }

        /// <summary>
        /// Reloads on every show, so the boxes reflect the service's current values rather than
        /// what was last typed. When no service exists the controls keep their previous values.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && App.MaestroControllerService.Exists(out MaestroControllerService maestro))
            {
                checkBoxUseAuxTimestamp.Checked = maestro.UseAuxTimestampIfAvailable;
                numericFastRoundTripAttempts.Value = maestro.NumAttemptsToGetFastRoundTrip;
            }
        }

        private void buttonApply_Click(object sender, EventArgs e)
        {
            if (!App.MaestroControllerService.Exists(out MaestroControllerService maestro))
            {
                labelStatus.Text = "Maestro service is not loaded";
                return;
            }
            maestro.UseAuxTimestampIfAvailable = checkBoxUseAuxTimestamp.Checked;
            // The box limits this to 1..100, so the cast never truncates a fraction.
            maestro.NumAttemptsToGetFastRoundTrip = (int)numericFastRoundTripAttempts.Value;
            labelStatus.Text = "Applied";
        }

        private void InitializeComponent()
        {
            checkBoxUseAuxTimestamp = new CheckBox { Text = "Use aux timestamp if available", AutoSize = true };
            numericFastRoundTripAttempts = new NumericUpDown { Minimum = 1, Maximum = 100, Value = 5, Width = 60 };
            buttonApply = new Button { Text = "Apply", AutoSize = true };
            buttonApply.Click += buttonApply_Click;
            buttonResync = new Button { Text = "Resync aux timestamp", AutoSize = true };
            buttonResync.Click += (s, e) =>
            {
                if (App.MaestroControllerService.Exists(out MaestroControllerService maestro))
                {
                    maestro.ResetAuxTimeSync();
                    labelStatus.Text = "Resync requested";
                }
            };
            labelStatus = new Label { Dock = DockStyle.Bottom, Height = 20 };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            var attempts = new FlowLayoutPanel { AutoSize = true };
            attempts.Controls.AddRange(new Control[] { new Label { Text = "Fast round-trip attempts", AutoSize = true }, numericFastRoundTripAttempts });
            panel.Controls.AddRange(new Control[] { checkBoxUseAuxTimestamp, attempts, buttonApply, buttonResync });
            Controls.Add(panel);
            Controls.Add(labelStatus);
            ClientSize = new Size(320, 170);
            Text = "Maestro experimental options";
        }
    }
}
