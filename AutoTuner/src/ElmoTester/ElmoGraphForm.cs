/*
 * On every 200 ms timer tick, PE and IQ are read and added against seconds since the form was
 * created. They go into two rolling lists of 600 points, which hold the last two minutes. The axes
 * are then rescaled and the graph redrawn. Current is drawn on the right-hand Y2 axis. The timer
 * is disposed when the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Hardware.Elmo;
using ZedGraph;

namespace PWTools.ElmoTester
{
	/// <summary>A live graph of one drive: position error (counts) and current (amps), read five times a second.</summary>
	public class ElmoGraphForm : Form
	{
		private readonly ElmoCommSession _elmo;
		private readonly ZedGraphControl _graph = new ZedGraphControl { Dock = DockStyle.Fill };
		private readonly RollingPointPairList _posError = new RollingPointPairList(600);
		private readonly RollingPointPairList _current = new RollingPointPairList(600);
		private readonly Timer _timer = new Timer { Interval = 200 };
		private readonly System.Diagnostics.Stopwatch _time = System.Diagnostics.Stopwatch.StartNew();

		public ElmoGraphForm(ElmoCommSession elmo)
		{
			_elmo = elmo;
			Text = "Elmo graph";
			ClientSize = new Size(700, 400);
			Controls.Add(_graph);
			GraphPane pane = _graph.GraphPane;
			pane.Title.Text = "Drive";
			pane.XAxis.Title.Text = "Time (s)";
			pane.YAxis.Title.Text = "Position error (counts)";
			pane.Y2Axis.Title.Text = "Current (A)";
			pane.Y2Axis.IsVisible = true;
			pane.AddCurve("Position error", _posError, Color.Blue, SymbolType.None);
			pane.AddCurve("Current", _current, Color.Red, SymbolType.None).IsY2Axis = true;
			_timer.Tick += (s, e) => Sample();
			_timer.Start();
			FormClosed += (s, e) => _timer.Dispose();
		}

		private void Sample()
		{
			// Ticks while disconnected add no points, but the clock keeps running, so the next
			// point comes after a gap in time.
			if (!_elmo.IsConnected) return;
			double t = _time.Elapsed.TotalSeconds;
			_posError.Add(t, _elmo.GetInt("PE"));
			_current.Add(t, _elmo.GetDouble("IQ"));
			_graph.AxisChange();
			_graph.Invalidate();
		}
	}
}
