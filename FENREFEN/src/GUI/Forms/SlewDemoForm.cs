/*
 * Runs an endless slew loop on a 250 ms timer. Start, which works only with a connected mount,
 * resets the count and makes the first slew. Each tick then checks whether the mount has arrived
 * and, once the dwell time has passed since arrival, makes the next slew. _arrived and the two
 * timestamps hold the state between ticks. Stop disables the timer and stops the mount.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using TalviRen.Astro;
using Angle = TalviRen.Maths.Angle;

namespace FENREFEN.Forms
{
    /// <summary>
    /// Shows the mount off: slews to random alt/az positions above a minimum altitude, holds each
    /// for the dwell time, and goes on until stopped.
    /// </summary>
    public class SlewDemoForm : SingleInstanceForm
    {
        private NumericUpDown numericMinAlt, numericDwellSec;
        private Button buttonStart, buttonStop;
        private Label labelStatus;
        private Timer timerStep;
        private readonly Random _random = new Random();
        private DateTime _slewStartUtc, _arrivedUtc;
        private bool _arrived;
        private int _numSlews;

        public SlewDemoForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
        }

        private void NextSlew()
        {
            double minAlt = (double)numericMinAlt.Value;
            // Altitude is uniform between minAlt and 85 degrees. For example, with minAlt 30 and
            // NextDouble 0.5 it is 30 + 0.5 × 55 = 57.5. Azimuth is uniform over 0 to 360 degrees.
            // The spinner caps minAlt at 80, so the altitude range is always at least 5 degrees.
            var altAz = new AltAz(Angle.FromDegs(minAlt + _random.NextDouble() * (85 - minAlt)), Angle.FromDegs(_random.NextDouble() * 360));
            App.MountManager.GotoAltAzUnrefracted(altAz);
            _slewStartUtc = DateTime.UtcNow;
            // Clearing the arrival flag makes the tick wait for this new slew to finish.
            _arrived = false;
            _numSlews++;
            labelStatus.Text = $"Slew {_numSlews}: alt {altAz.Alt.Degs:0.0}, az {altAz.Az.Degs:0.0}";
        }

        private void timerStep_Tick(object sender, EventArgs e)
        {
            // The mount needs a moment to start moving before "not slewing" means arrived.
            if (!_arrived && (DateTime.UtcNow - _slewStartUtc).TotalSeconds > 1 && !App.MountManager.IsSlewing)
            {
                _arrived = true;
                _arrivedUtc = DateTime.UtcNow;
            }
            // The dwell is read on every tick, so changing it affects the hold in progress. A
            // dwell of 0 starts the next slew on the same tick as arrival.
            if (_arrived && (DateTime.UtcNow - _arrivedUtc).TotalSeconds >= (double)numericDwellSec.Value)
            {
                NextSlew();
            }
        }

        private void InitializeComponent()
        {
            numericMinAlt = new NumericUpDown { Minimum = 0, Maximum = 80, Value = 30, Width = 60 };
            numericDwellSec = new NumericUpDown { Maximum = 600, Value = 3, Width = 60 };
            buttonStart = new Button { Text = "Start", AutoSize = true };
            buttonStart.Click += (s, e) =>
            {
                if (!App.MountManager.IsConnected)
                {
                    labelStatus.Text = "Mount is not connected";
                    return;
                }
                _numSlews = 0;
                NextSlew();
                timerStep.Enabled = true;
            };
            buttonStop = new Button { Text = "Stop", AutoSize = true };
            buttonStop.Click += (s, e) =>
            {
                timerStep.Enabled = false;
                App.MountManager.StopMount();
                labelStatus.Text = "Stopped";
            };
            labelStatus = new Label { Dock = DockStyle.Bottom, Height = 20 };
            timerStep = new Timer { Interval = 250 };
            timerStep.Tick += timerStep_Tick;

            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            panel.Controls.AddRange(new Control[] { new Label { Text = "Min. altitude (deg)", AutoSize = true }, numericMinAlt,
                new Label { Text = "Dwell (s)", AutoSize = true }, numericDwellSec, buttonStart, buttonStop });
            Controls.Add(panel);
            Controls.Add(labelStatus);
            ClientSize = new Size(420, 80);
            Text = "Slew demo";
        }
    }
}
