/*
 * Runs a list of J2000 gotos in order on a 250 ms timer. Start resets the index and calls
 * NextStep, which issues the next goto and records its start time. The tick marks arrival once the
 * mount stops slewing, then advances after the dwell time. Stop halts both the timer and the
 * mount; a later Start begins again from the first step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using TalviRen.Astro;
using Angle = TalviRen.Maths.Angle;

namespace FENREFEN
{
    /// <summary>
    /// Goes to a list of J2000 targets one after another: each step is a goto, and the next one
    /// starts when the mount has arrived and held the target for the dwell time. A sky-chart
    /// click (SetTarget) fills the RA/Dec boxes; "Add step" appends them to the list.
    /// </summary>
    public class MultiStepGotoForm : SingleInstanceForm
    {
        private TextBox textBoxRa, textBoxDec;
        private ListBox listBoxSteps;
        private NumericUpDown numericDwellSec;
        private Button buttonAdd, buttonRemove, buttonStart, buttonStop;
        private Label labelStatus;
        private Timer timerStep;
        /// <summary>
        /// Index of the running step; -1 before the first NextStep.
        /// </summary>
        private int _stepIndex;
        private DateTime _stepStartUtc, _arrivedUtc;
        private bool _arrived;

        public MultiStepGotoForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
        }

        public void SetTarget(RaDec raDec)
        {
            textBoxRa.Text = raDec.Ra.ToHms();
            textBoxDec.Text = raDec.Dec.ToDms();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // The list box stores the RaDec objects themselves, which NextStep casts back.
                // Text that does not parse adds nothing and reports the error.
                listBoxSteps.Items.Add(new RaDec(Angle.FromHms(textBoxRa.Text), Angle.FromDms(textBoxDec.Text)));
            }
            catch (Exception ex)
            {
                labelStatus.Text = "Invalid RA/Dec: " + ex.Message;
            }
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            if (listBoxSteps.Items.Count == 0 || !App.MountManager.IsConnected)
            {
                labelStatus.Text = listBoxSteps.Items.Count == 0 ? "No steps" : "Mount is not connected";
                return;
            }
            // NextStep increments first, so starting at -1 makes the first step index 0.
            _stepIndex = -1;
            NextStep();
            timerStep.Enabled = true;
        }

        private void NextStep()
        {
            _stepIndex++;
            // Running past the last item ends the sequence and stops the timer, so no further
            // gotos are issued.
            if (_stepIndex >= listBoxSteps.Items.Count)
            {
                timerStep.Enabled = false;
                labelStatus.Text = "All steps done";
                return;
            }
            listBoxSteps.SelectedIndex = _stepIndex;
            App.MountManager.GotoRaDec2000((RaDec)listBoxSteps.Items[_stepIndex]);
            // The start time feeds the tick's one-second grace before "not slewing" can count as
            // arrived.
            _stepStartUtc = DateTime.UtcNow;
            _arrived = false;
            labelStatus.Text = $"Step {_stepIndex + 1}: slewing";
        }

        private void timerStep_Tick(object sender, EventArgs e)
        {
            // The mount needs a moment to start moving before "not slewing" means arrived.
            if (!_arrived && (DateTime.UtcNow - _stepStartUtc).TotalSeconds > 1 && !App.MountManager.IsSlewing)
            {
                _arrived = true;
                _arrivedUtc = DateTime.UtcNow;
                labelStatus.Text = $"Step {_stepIndex + 1}: arrived";
            }
            // With a 5 s dwell and arrival marked at time t, the next step starts on the first
            // tick at or after t + 5 s, so up to about 250 ms later. A dwell of 0 advances on the
            // same tick as arrival.
            if (_arrived && (DateTime.UtcNow - _arrivedUtc).TotalSeconds >= (double)numericDwellSec.Value)
            {
                NextStep();
            }
        }

        private void InitializeComponent()
        {
            textBoxRa = new TextBox { Width = 100 };
            textBoxDec = new TextBox { Width = 100 };
            buttonAdd = new Button { Text = "Add step", AutoSize = true };
            buttonAdd.Click += buttonAdd_Click;
            buttonRemove = new Button { Text = "Remove step", AutoSize = true };
            buttonRemove.Click += (s, e) => { if (listBoxSteps.SelectedIndex >= 0) listBoxSteps.Items.RemoveAt(listBoxSteps.SelectedIndex); };
            numericDwellSec = new NumericUpDown { Maximum = 3600, Value = 5, Width = 60 };
            buttonStart = new Button { Text = "Start", AutoSize = true };
            buttonStart.Click += buttonStart_Click;
            buttonStop = new Button { Text = "Stop", AutoSize = true };
            buttonStop.Click += (s, e) =>
            {
                timerStep.Enabled = false;
                App.MountManager.StopMount();
                labelStatus.Text = "Stopped";
            };
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[] { new Label { Text = "RA (J2000)", AutoSize = true }, textBoxRa, new Label { Text = "Dec", AutoSize = true }, textBoxDec,
                buttonAdd, buttonRemove, new Label { Text = "Dwell (s)", AutoSize = true }, numericDwellSec, buttonStart, buttonStop });
            listBoxSteps = new ListBox { Dock = DockStyle.Fill };
            labelStatus = new Label { Dock = DockStyle.Bottom, Height = 20 };
            timerStep = new Timer { Interval = 250 };
            timerStep.Tick += timerStep_Tick;

            Controls.Add(listBoxSteps);
            Controls.Add(top);
            Controls.Add(labelStatus);
            ClientSize = new Size(560, 260);
            Text = "Multi-step goto";
        }
    }
}
