/*
 * Shows seven numeric boxes for one axis drive's gains and moves their values to or from the
 * drive. Read and Write both go through RunOnDrive, which checks that the Elmo service is
 * connected and queues a delegate on it. That delegate receives both drive sessions, picks one by
 * the axis combo, and posts the outcome back with BeginInvoke. Commands, the box order and the
 * Parameters fields share one index order, so all three must change together.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using FENREFEN.Services;
using TalviRen.Hardware.Elmo;
using TalviRen.UserControls;

namespace FENREFEN.Forms
{
    /// <summary>
    /// Reads and writes the servo gains of one L-Mount axis drive (ElmoTuningParameters: current,
    /// velocity and position loop gains and the feedforwards) through the Elmo controller
    /// service's command queue.
    /// </summary>
    public class ElmoTuningForm : SingleInstanceForm
    {
        // Elmo commands for the fields of ElmoTuningParameters, in the order of the boxes.
        private static readonly string[] Commands = { "KP[1]", "KI[1]", "KP[2]", "KI[2]", "KP[3]", "FF[1]", "FF[2]" };
        private ComboBox comboBoxAxis;
        private ucDoubleUpDown[] numerics;
        private Button buttonRead, buttonWrite;
        private Label labelStatus;

        public ElmoTuningForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
        }

        /// <summary>
        /// Maps the boxes to fields by fixed index: 0 to 4 are the current, velocity and position
        /// loop gains, 5 and 6 the feedforwards.
        /// </summary>
        public ElmoTuningParameters Parameters
        {
            get
            {
                return new ElmoTuningParameters
                {
                    CurrentKp = numerics[0].DoubleValue, CurrentKi = numerics[1].DoubleValue,
                    VelocityKp = numerics[2].DoubleValue, VelocityKi = numerics[3].DoubleValue,
                    PositionKp = numerics[4].DoubleValue, CurrentFF = numerics[5].DoubleValue, VelocityFF = numerics[6].DoubleValue,
                };
            }
            set
            {
                double[] values = { value.CurrentKp, value.CurrentKi, value.VelocityKp, value.VelocityKi, value.PositionKp, value.CurrentFF, value.VelocityFF };
                for (int i = 0; i < values.Length; i++)
                    numerics[i].DoubleValue = values[i];
            }
        }

        /// <summary>
        /// Queues work on the selected axis's drive session; the result is shown on the UI thread.
        /// </summary>
        private void RunOnDrive(Func<ElmoCommSession, ElmoTuningParameters> work, string doneText)
        {
            if (!App.ElmoControllerService.Exists(out ElmoControllerService elmo) || !elmo.IsConnected)
            {
                labelStatus.Text = "L-Mount controller is not connected";
                return;
            }
            // The axis is read here on the UI thread, because the queued delegate runs later and
            // must not touch the combo box.
            int axis = comboBoxAxis.SelectedIndex;
            labelStatus.Text = "Working...";
            elmo.EnqueueCommand((drive0, drive1) =>
            {
                try
                {
                    // Index 0 uses drive0; any other index, here only 1, uses drive1.
                    ElmoTuningParameters result = work(axis == 0 ? drive0 : drive1);
                    BeginInvoke(new Action(() =>
                    {
                        // A null result, as Write returns, leaves the boxes as they are and only
                        // updates the status.
                        if (result != null) Parameters = result;
                        labelStatus.Text = doneText;
                    }));
                }
                catch (Exception ex)
                {
                    // A failure in any single command ends the whole batch; values already written
                    // before it stay on the drive.
                    BeginInvoke(new Action(() => labelStatus.Text = "Error: " + ex.Message));
                }
            });
        }

        private void buttonRead_Click(object sender, EventArgs e)
        {
            RunOnDrive(session =>
            {
                var values = new double[Commands.Length];
                for (int i = 0; i < Commands.Length; i++)
                    values[i] = session.GetDouble(Commands[i]);
                return new ElmoTuningParameters
                {
                    CurrentKp = values[0], CurrentKi = values[1], VelocityKp = values[2], VelocityKi = values[3],
                    PositionKp = values[4], CurrentFF = values[5], VelocityFF = values[6],
                };
            }, "Read from drive");
        }

        private void buttonWrite_Click(object sender, EventArgs e)
        {
            // Values are copied from the boxes now, on the UI thread, so the queued delegate
            // writes what was shown at the moment of the click.
            var p = Parameters;
            double[] values = { p.CurrentKp, p.CurrentKi, p.VelocityKp, p.VelocityKi, p.PositionKp, p.CurrentFF, p.VelocityFF };
            RunOnDrive(session =>
            {
                for (int i = 0; i < Commands.Length; i++)
                    session.SetValue(Commands[i], values[i]);
                return null;
            }, "Written to drive");
        }

        private void InitializeComponent()
        {
            comboBoxAxis = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            comboBoxAxis.Items.AddRange(new object[] { "Axis 0 (azimuth)", "Axis 1 (altitude)" });
            comboBoxAxis.SelectedIndex = 0;
            string[] labels = { "Current Kp", "Current Ki", "Velocity Kp", "Velocity Ki", "Position Kp", "Current FF", "Velocity FF" };
            numerics = new ucDoubleUpDown[labels.Length];
            var table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            table.Controls.Add(new Label { Text = "Drive", AutoSize = true }, 0, 0);
            table.Controls.Add(comboBoxAxis, 1, 0);
            for (int i = 0; i < labels.Length; i++)
            {
                numerics[i] = new ucDoubleUpDown { Minimum = -1000000, Maximum = 1000000, DecimalPlaces = 4, Width = 120 };
                table.Controls.Add(new Label { Text = labels[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i + 1);
                table.Controls.Add(numerics[i], 1, i + 1);
            }
            buttonRead = new Button { Text = "Read", AutoSize = true };
            buttonRead.Click += buttonRead_Click;
            buttonWrite = new Button { Text = "Write", AutoSize = true };
            buttonWrite.Click += buttonWrite_Click;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            labelStatus = new Label { AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
            buttons.Controls.AddRange(new Control[] { buttonRead, buttonWrite, labelStatus });

            Controls.Add(table);
            Controls.Add(buttons);
            ClientSize = new Size(320, 300);
            Text = "L-Mount tuning";
        }
    }
}
