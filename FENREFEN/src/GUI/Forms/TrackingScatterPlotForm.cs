/*
 * Samples the two axes' distance to target every 250 ms while the form is visible. Each pair is
 * appended to the list the plotted curve shares, and the RMS of all points so far is recomputed.
 * Clear empties that list, which empties the plot as well, because the curve holds the same list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using TalviRenZed;
using ZedGraph;
using Label = System.Windows.Forms.Label;

namespace FENREFEN.GUI.Forms
{
    /// <summary>
    /// Plots the mount's tracking error, axis 0 against axis 1 (arcseconds from the target), one
    /// point per refresh while the window is shown, with the RMS of the points so far.
    /// </summary>
    public class TrackingScatterPlotForm : SingleInstanceForm
    {
        private ZedGraphControl graph;
        private Button buttonClear;
        private Label labelRms;
        private Timer timerSample;
        private readonly PointPairList _points = new PointPairList();

        public TrackingScatterPlotForm()
        {
            InitializeComponent();
            GraphPane pane = graph.GraphPane;
            pane.Title.Text = "Tracking error";
            pane.XAxis.Title.Text = "Axis 0 error (arcsec)";
            pane.YAxis.Title.Text = "Axis 1 error (arcsec)";
            // The curve holds _points itself, so later additions and Clear show up at the next
            // redraw.
            LineItem curve = pane.AddCurve("Error", _points, Color.Red, SymbolType.Circle);
            curve.Line.IsVisible = false;
            curve.Symbol.Size = 3;
            GraphTheme.ApplyDarkMode(graph);
            WinFormsThemer.ApplyTheme(this);
        }

        /// <summary>
        /// Adds the axes' present distance to target, if a mount is connected.
        /// </summary>
        public void AddSample()
        {
            var axes = App.MountManager.MotionController?.Axis;
            // While disconnected, no sample is taken but the timer keeps running.
            if (!App.MountManager.IsConnected || axes == null)
            {
                return;
            }
            _points.Add(axes[0].DistToTarget.TotalArcsec, axes[1].DistToTarget.TotalArcsec);
            // The RMS is recomputed over every point on each sample. For points (3,4) and (-3,0),
            // axis 0 gives sqrt((9+9)/2) = 3 and axis 1 gives sqrt(16/2) ≈ 2.83. At least one
            // point exists here, so the count is never zero.
            double sum0 = 0, sum1 = 0;
            foreach (PointPair p in _points)
            {
                sum0 += p.X * p.X;
                sum1 += p.Y * p.Y;
            }
            labelRms.Text = $"{_points.Count} points; RMS axis 0 {Math.Sqrt(sum0 / _points.Count):0.00}\", axis 1 {Math.Sqrt(sum1 / _points.Count):0.00}\"";
            // AxisChange rescales the axes to the new data before the redraw.
            graph.AxisChange();
            graph.Invalidate();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            timerSample.Enabled = Visible;
        }

        private void InitializeComponent()
        {
            graph = new ZedGraphControl { Dock = DockStyle.Fill };
            buttonClear = new Button { Text = "Clear", AutoSize = true };
            buttonClear.Click += (s, e) =>
            {
                _points.Clear();
                labelRms.Text = "";
                graph.Invalidate();
            };
            labelRms = new Label { AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            bottom.Controls.AddRange(new Control[] { buttonClear, labelRms });
            timerSample = new Timer { Interval = 250 };
            timerSample.Tick += (s, e) => AddSample();

            Controls.Add(graph);
            Controls.Add(bottom);
            ClientSize = new Size(500, 500);
            Text = "Tracking error scatter plot";
        }
    }
}
