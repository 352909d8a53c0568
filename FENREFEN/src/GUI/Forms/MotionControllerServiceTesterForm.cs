/*
 * Lets one AcrControllerService's axes be commanded by index and polls every axis's state four
 * times a second into a text box. SetMotionController must run first: it stores the service and
 * starts the refresh timer. Each button wraps its service call in Run, which shows any exception
 * in the same status box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using FENREFEN.Services;
using TalviRen.UserControls;

namespace FENREFEN.GUI.Forms
{
    /// <summary>
    /// Drives the axes of a motion controller service directly (goto, jog, stop, find home) and
    /// shows each axis's state, for testing the controller without the mount manager.
    /// </summary>
    internal class MotionControllerServiceTesterForm : Form
    {
        private AcrControllerService _service;
        private NumericUpDown numericAxis;
        private ucDoubleUpDown numericTarget, numericJogRate;
        private Button buttonGoto, buttonJog, buttonStop, buttonFindHome;
        private TextBox textBoxStatus;
        private Timer timerRefresh;

        public MotionControllerServiceTesterForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
        }

        /// <summary>
        /// Until this runs, _service is null and the timer is off, so no status is shown.
        /// </summary>
        public void SetMotionController(AcrControllerService service)
        {
            _service = service;
            Text = "Motion controller tester: " + service;
            timerRefresh.Enabled = true;
        }

        /// <summary>
        /// The axis box allows 0 to 5, whatever number of axes the service has.
        /// </summary>
        private int AxisIndex => (int)numericAxis.Value;

        private void RefreshStatus()
        {
            // Skips the refresh until a service with an axis array is set.
            if (_service?.Axis == null) return;
            var text = new System.Text.StringBuilder();
            text.AppendLine("Connected: " + _service.IsConnected);
            for (int i = 0; i < _service.Axis.Length; i++)
            {
                MotionControllerAxis axis = _service.Axis[i];
                text.AppendLine($"Axis {i} ({axis.Role}): {(axis.IsEnergized ? "enabled" : "disabled")}  position {axis.MotorPosition.Degs:0.0000}"
                    + $"  velocity {axis.EstimatedMotorVelocityPerSec.Degs:0.0000}/s{(axis.HasError ? "  error: " + axis.ErrorDescription : "")}");
            }
            // Overwrites the whole box, so an error from Run shows only until the next refresh, at
            // most 250 ms later.
            textBoxStatus.Text = text.ToString();
        }

        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                textBoxStatus.Text = "Error: " + ex.Message;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Disposing the timer on close stops further ticks from reading the service.
            timerRefresh.Dispose();
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            numericAxis = new NumericUpDown { Maximum = 5, Width = 50 };
            numericTarget = new ucDoubleUpDown { Minimum = -100000, Maximum = 100000, DecimalPlaces = 4, Width = 100 };
            numericJogRate = new ucDoubleUpDown { Minimum = -100, Maximum = 100, DecimalPlaces = 4, Width = 100, Value = 1 };
            buttonGoto = new Button { Text = "Goto", AutoSize = true };
            buttonGoto.Click += (s, e) => Run(() => _service.MotionController_Goto(AxisIndex, numericTarget.DoubleValue));
            buttonJog = new Button { Text = "Jog", AutoSize = true };
            buttonJog.Click += (s, e) => Run(() => _service.MotionController_Jog(AxisIndex, numericJogRate.DoubleValue));
            buttonStop = new Button { Text = "Stop", AutoSize = true };
            buttonStop.Click += (s, e) => Run(() => _service.MotionController_Stop(AxisIndex));
            buttonFindHome = new Button { Text = "Find home", AutoSize = true };
            buttonFindHome.Click += (s, e) => Run(() => _service.MotionController_FindHome(AxisIndex));

            var panel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            panel.Controls.AddRange(new Control[] { new Label { Text = "Axis", AutoSize = true }, numericAxis,
                new Label { Text = "Target (deg or micron)", AutoSize = true }, numericTarget, buttonGoto,
                new Label { Text = "Rate (/s)", AutoSize = true }, numericJogRate, buttonJog, buttonStop, buttonFindHome });
            textBoxStatus = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, Font = new Font(FontFamily.GenericMonospace, 9) };
            timerRefresh = new Timer { Interval = 250 };
            timerRefresh.Tick += (s, e) => RefreshStatus();

            Controls.Add(textBoxStatus);
            Controls.Add(panel);
            ClientSize = new Size(640, 260);
            Text = "Motion controller tester";
        }
    }
}
