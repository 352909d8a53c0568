using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using TalviRen.Maths;

namespace FENREFEN.GUI.Forms
{
    /// <summary>
    /// Levelling by the pointing model: shows the tilt of the mount's base (axis 0) that the
    /// present model fits, north and west (the model's ErrorNorth and ErrorWest), refreshed every second, so the
    /// feet can be adjusted while points are added.
    /// </summary>
    public class DynamicLevelForm : Form
    {
        private Label labelTilt;
        private Timer timerRefresh;

        public DynamicLevelForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
            RefreshTilt();
        }

        public void RefreshTilt()
        {
            var pxp = App.MountManager.PointXP;
            if (pxp.NumCalPoints < 3)
            {
                labelTilt.Text = $"The model has {pxp.NumCalPoints} points; at least 3 are needed.";
                return;
            }
            Angle north = Angle.FromRads(pxp.ErrorNorth), west = Angle.FromRads(pxp.ErrorWest);
            labelTilt.Text = $"Model points: {pxp.NumCalPoints}" + Environment.NewLine
                + $"Tilt north: {north.TotalArcsec:0.0} arcsec" + Environment.NewLine
                + $"Tilt west:  {west.TotalArcsec:0.0} arcsec" + Environment.NewLine
                + $"Total tilt: {Math.Sqrt(north.TotalArcsec * north.TotalArcsec + west.TotalArcsec * west.TotalArcsec):0.0} arcsec";
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            timerRefresh.Dispose();
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            labelTilt = new Label { Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 10) };
            timerRefresh = new Timer { Interval = 1000, Enabled = true };
            timerRefresh.Tick += (s, e) => RefreshTilt();
            Controls.Add(labelTilt);
            ClientSize = new Size(460, 110);
            Text = "Dynamic leveling";
        }
    }
}
