/*
 * Plots azimuth against altitude for the mount's target and the telescope on one graph. A 500 ms
 * timer runs only while the form is visible and calls AddSample, which takes the latest mount
 * status and adds at most one point per status update. The Clear button empties both point lists;
 * they are kept and drawn by the two curves added in the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using FENREFEN.Mount;
using TalviRen.Astro;
using TalviRenZed;
using ZedGraph;

namespace FENREFEN.GUI.Forms
{
    /// <summary>
    /// Draws the path of the mount's current target across the sky (azimuth against altitude)
    /// and the telescope's own path beside it, one point per refresh while the window is shown.
    /// </summary>
    public class MountPathGraphForm : SingleInstanceForm
    {
        private ZedGraphControl graph;
        private Button buttonClear;
        private Timer timerSample;
        private readonly PointPairList _targetPoints = new PointPairList();
        private readonly PointPairList _telescopePoints = new PointPairList();
        /// <summary>
        /// Starts at -1 so the first status seen counts as new.
        /// </summary>
        private long _lastUpdateCount = -1;

        public MountPathGraphForm()
        {
            InitializeComponent();
            GraphPane pane = graph.GraphPane;
            pane.Title.Text = "Current target path";
            pane.XAxis.Title.Text = "Azimuth (degrees)";
            pane.YAxis.Title.Text = "Altitude (degrees)";
            pane.AddCurve("Target", _targetPoints, Color.Yellow, SymbolType.None);
            pane.AddCurve("Telescope", _telescopePoints, Color.Cyan, SymbolType.None);
            GraphTheme.ApplyDarkMode(graph);
            WinFormsThemer.ApplyTheme(this);
        }

        /// <summary>
        /// Adds the latest status's target and telescope positions, once per mount update.
        /// </summary>
        public void AddSample()
        {
            MountManagerStatus status = App.MountManager.GetLatestStatus();
            // Skips a status that was already plotted, so a slow mount loop does not add duplicate
            // points.
            if (status == null || status.UpdateCount == _lastUpdateCount || !App.MountManager.IsConnected)
            {
                return;
            }
            _lastUpdateCount = status.UpdateCount;
            // A telescope point is added even when there is no target, so the two lists can differ
            // in length.
            _telescopePoints.Add(status.TeleAzimuth.Degs, status.TeleAltitude.Degs);
            if (status.TargetRaDecAppNow != null)
            {
                // The apparent target RA/Dec is turned into hour angle with the status's sidereal
                // time, then into alt/az for the site latitude.
                AltAz target = status.TargetRaDecAppNow.ToHaDec(status.Lmst).ToAltAz(App.Settings.Latitude);
                _targetPoints.Add(target.Az.Degs, target.Alt.Degs);
            }
            // Rescales the axes to the new points before the redraw.
            graph.AxisChange();
            graph.Invalidate();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Sampling stops while hidden, so no points are gathered for the time the window was
            // not shown.
            timerSample.Enabled = Visible;
        }

        private void InitializeComponent()
        {
            graph = new ZedGraphControl { Dock = DockStyle.Fill };
            buttonClear = new Button { Text = "Clear", AutoSize = true, Dock = DockStyle.Bottom };
            buttonClear.Click += (s, e) =>
            {
                _targetPoints.Clear();
                _telescopePoints.Clear();
                graph.Invalidate();
            };
            timerSample = new Timer { Interval = 500 };
            timerSample.Tick += (s, e) => AddSample();

            Controls.Add(graph);
            Controls.Add(buttonClear);
            ClientSize = new Size(600, 420);
            Text = "Current target path graph";
        }
    }
}
