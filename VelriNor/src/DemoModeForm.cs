/*
 * Runs the shutters back and forth on a one-second timer. StartDemo sends Open and starts the
 * timer, and on each tick Step reads the overall shutter state. When the state first equals the
 * target, the pause starts; when the pause has run out, the opposite target is sent. _target and
 * _pauseEnds carry this progress from tick to tick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Hardware.Solvavo;

namespace VelriNor
{
    /// <summary>
    /// Demo mode: opens all shutters, waits the pause once they are open, closes them, waits
    /// again once closed, and so on until stopped; an error state ends the demo.
    /// </summary>
    public class DemoModeForm : Form
    {
        private readonly ShutterController _shutter;
        private readonly Timer _timer = new Timer { Interval = 1000 };
        private readonly NumericUpDown numericPause;
        private readonly Label labelStatus;
        private ShutterOverallState _target;
        /// <summary>
        /// MaxValue also means the target has not been reached yet. Step's last test, Now &gt;=
        /// MaxValue, can then never hold, so nothing is sent while the shutters are still moving.
        /// </summary>
        private DateTime _pauseEnds = DateTime.MaxValue;
        private int _cycles;

        public DemoModeForm(ShutterController shutter)
        {
            _shutter = shutter;
            Text = "Shutter demo mode";
            ClientSize = new Size(420, 110);
            FlowLayoutPanel column = this.AddColumn();
            FlowLayoutPanel row = column.AddRow();
            row.AddLabel("Pause when open or closed (s)");
            numericPause = row.AddNumber(0, 3600, 5);
            row = column.AddRow();
            row.AddButton("Start", (s, e) => StartDemo());
            row.AddButton("Stop", (s, e) => StopDemo(true));
            labelStatus = column.AddLabel("Stopped");
            _timer.Tick += (s, e) => Step();
            // Closing the form stops the shutters only if the demo is running at that moment.
            FormClosing += (s, e) => StopDemo(_timer.Enabled);
        }

        public bool IsRunning
        {
            get { return _timer.Enabled; }
        }

        private void StartDemo()
        {
            _cycles = 0;
            Send(ShutterOverallState.Open);
            _timer.Start();
        }

        private void StopDemo(bool stopShutters)
        {
            _timer.Stop();
            if (stopShutters)
                Run(() => _shutter.StopAll());
            labelStatus.Text = "Stopped after " + _cycles + " cycles";
        }

        private void Send(ShutterOverallState target)
        {
            _target = target;
            // Cleared on each send, so the next pause begins only once the new target is reached.
            _pauseEnds = DateTime.MaxValue;
            if (target == ShutterOverallState.Open)
                Run(() => _shutter.OpenAll());
            else
                Run(() => _shutter.CloseAll());
        }

        private void Step()
        {
            ShutterOverallState state;
            try
            {
                state = _shutter.GetOverallShutterState();
            }
            catch (Exception ex)
            {
                StopDemo(false);
                labelStatus.Text = ex.Message;
                return;
            }
            labelStatus.Text = "Cycle " + (_cycles + 1) + ": " + state;
            // An Error state stops the timer without sending StopAll, and its message replaces the
            // cycle text written just above.
            if (state == ShutterOverallState.Error)
            {
                StopDemo(false);
                labelStatus.Text = "Shutter error: demo stopped after " + _cycles + " cycles";
            }
            else if (state == _target && _pauseEnds == DateTime.MaxValue)
                _pauseEnds = DateTime.Now.AddSeconds((double)numericPause.Value);
            else if (DateTime.Now >= _pauseEnds)
            {
                // A cycle is counted when the pause after closing ends. With a 5 s pause, Closed
                // reached at 12 s sets the end to 17 s, and the tick at 17 s counts the cycle and
                // sends Open.
                if (_target == ShutterOverallState.Closed)
                    _cycles++;
                Send(_target == ShutterOverallState.Open ? ShutterOverallState.Closed : ShutterOverallState.Open);
            }
        }

        /// <summary>
        /// If a command fails, the timer stops and the error message is shown.
        /// </summary>
        private void Run(Action command)
        {
            try
            {
                command();
            }
            catch (Exception ex)
            {
                _timer.Stop();
                labelStatus.Text = ex.Message;
            }
        }
    }
}
