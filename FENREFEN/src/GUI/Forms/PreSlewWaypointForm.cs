/*
 * Drives a two-leg slew. The click handler parses the target RA/Dec and the waypoint alt/az,
 * starts an unrefracted alt/az goto to the waypoint and enables a 250 ms timer. The timer waits
 * until the mount reports it is no longer slewing, then issues the J2000 goto to the stored
 * target. _target and _startUtc carry the state from the click to the timer. If parsing or the
 * first goto throws, the timer is never started and the error is shown instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using FENREFEN.Mount;
using TalviRen.Astro;
using Angle = TalviRen.Maths.Angle;

namespace FENREFEN
{
    /// <summary>
    /// A waypoint (alt/az) that a slew passes before it heads for its target: "Slew via
    /// waypoint" goes to the waypoint first and, once the mount has arrived there, on to the
    /// J2000 RA/Dec entered. "Set here" takes the waypoint from where the telescope points now.
    /// </summary>
    public class PreSlewWaypointForm : SingleInstanceForm
    {
        private TextBox textBoxAlt, textBoxAz, textBoxRa, textBoxDec;
        private Button buttonSetHere, buttonSlew;
        private Label labelStatus;
        private Timer timerWait;
        private RaDec _target;
        private DateTime _startUtc;

        public PreSlewWaypointForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
        }

        private void buttonSetHere_Click(object sender, EventArgs e)
        {
            MountManagerStatus status = App.MountManager.GetLatestStatus();
            textBoxAlt.Text = status.TeleAltitude.ToDms();
            textBoxAz.Text = status.TeleAzimuth.ToDms();
        }

        private void buttonSlew_Click(object sender, EventArgs e)
        {
            try
            {
                // The target is parsed before the waypoint goto, so bad RA/Dec text stops
                // everything before the mount moves.
                _target = new RaDec(Angle.FromHms(textBoxRa.Text), Angle.FromDms(textBoxDec.Text));
                App.MountManager.GotoAltAzUnrefracted(new AltAz(Angle.FromDms(textBoxAlt.Text), Angle.FromDms(textBoxAz.Text)));
            }
            catch (Exception ex)
            {
                labelStatus.Text = "Unable to slew: " + ex.Message;
                return;
            }
            // The start time is set only once the goto has been accepted; the tick measures its
            // one-second grace from here.
            _startUtc = DateTime.UtcNow;
            timerWait.Enabled = true;
            labelStatus.Text = "Slewing to waypoint";
        }

        /// <summary>
        /// With the 250 ms interval, the first three or four ticks are skipped even if IsSlewing is
        /// already false.
        /// </summary>
        private void timerWait_Tick(object sender, EventArgs e)
        {
            // The mount needs a moment to start moving before "not slewing" means arrived.
            if ((DateTime.UtcNow - _startUtc).TotalSeconds > 1 && !App.MountManager.IsSlewing)
            {
                // The timer is disabled first, so the target goto is issued only once per click.
                timerWait.Enabled = false;
                App.MountManager.GotoRaDec2000(_target);
                labelStatus.Text = "Waypoint passed; slewing to target";
            }
        }

        private void InitializeComponent()
        {
            textBoxAlt = new TextBox { Text = "60 00 00", Width = 100 };
            textBoxAz = new TextBox { Text = "180 00 00", Width = 100 };
            textBoxRa = new TextBox { Width = 100 };
            textBoxDec = new TextBox { Width = 100 };
            buttonSetHere = new Button { Text = "Set here", AutoSize = true };
            buttonSetHere.Click += buttonSetHere_Click;
            buttonSlew = new Button { Text = "Slew via waypoint", AutoSize = true };
            buttonSlew.Click += buttonSlew_Click;
            labelStatus = new Label { AutoSize = true };
            timerWait = new Timer { Interval = 250 };
            timerWait.Tick += timerWait_Tick;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            string[] labels = { "Waypoint altitude", "Waypoint azimuth", "", "Target RA (J2000)", "Target Dec (J2000)", "" };
            Control[] fields = { textBoxAlt, textBoxAz, buttonSetHere, textBoxRa, textBoxDec, buttonSlew };
            for (int i = 0; i < fields.Length; i++)
            {
                table.Controls.Add(new Label { Text = labels[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                table.Controls.Add(fields[i], 1, i);
            }
            table.Controls.Add(labelStatus, 0, fields.Length);
            table.SetColumnSpan(labelStatus, 2);

            Controls.Add(table);
            ClientSize = new Size(320, 220);
            Text = "Pre-slew waypoint";
        }
    }
}
