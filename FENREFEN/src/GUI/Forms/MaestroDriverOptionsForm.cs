/*
 * Lets the user start and stop the Maestro service's log from two buttons. Each button first looks
 * the service up through GetService and reports in the status line when it is absent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using FENREFEN.Services;

namespace FENREFEN.GUI.Forms
{
    /// <summary>
    /// Starts and stops the Maestro controller service's high-frequency log (a new file, with an
    /// optional description in its name, under the Maestro logs folder).
    /// </summary>
    internal class MaestroDriverOptionsForm : SingleInstanceForm
    {
        private TextBox textBoxDescription;
        private Button buttonStartLog, buttonStopLog;
        private Label labelStatus;

        public MaestroDriverOptionsForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
        }

        /// <summary>
        /// Looks the service up on every click rather than caching it, so the form works whenever
        /// the service exists at click time.
        /// </summary>
        private bool GetService(out MaestroControllerService maestro)
        {
            if (App.MaestroControllerService.Exists(out maestro))
            {
                return true;
            }
            labelStatus.Text = "Maestro service is not loaded";
            return false;
        }

        private void InitializeComponent()
        {
            textBoxDescription = new TextBox { Width = 200 };
            buttonStartLog = new Button { Text = "Start new log", AutoSize = true };
            buttonStartLog.Click += (s, e) =>
            {
                if (!GetService(out MaestroControllerService maestro)) return;
                string description = textBoxDescription.Text.Trim();
                maestro.StartMaestroLog(description.Length > 0 ? description : null);
                labelStatus.Text = "Logging started";
            };
            buttonStopLog = new Button { Text = "Stop log", AutoSize = true };
            buttonStopLog.Click += (s, e) =>
            {
                if (!GetService(out MaestroControllerService maestro)) return;
                maestro.StopMaestroLog();
                labelStatus.Text = "Logging stopped";
            };
            labelStatus = new Label { Dock = DockStyle.Bottom, Height = 20 };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            panel.Controls.AddRange(new Control[] { new Label { Text = "Description", AutoSize = true }, textBoxDescription, buttonStartLog, buttonStopLog });
            Controls.Add(panel);
            Controls.Add(labelStatus);
            ClientSize = new Size(460, 80);
            Text = "Maestro driver options";
        }
    }
}
