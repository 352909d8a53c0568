/*
 * Draws a mirror cover's leaves as a ring of equal segments, each filled with a colour for its
 * state and labelled with its name and state text. The state and label setters store into fixed
 * four-slot arrays and invalidate the control, so OnPaint redraws from those arrays; NumShutters
 * decides how many of the slots are drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TalviRen.Hardware.Solvavo;

namespace AltaNix.Controls
{
	/// <summary>
	/// The leaves of a mirror cover seen from the front: a ring of NumShutters segments (one
	/// leaf fills the whole ring), each coloured by its state and labelled with its name and state.
	/// </summary>
	public class ucMirrorCoverStatus : UserControl
	{
		private readonly ShutterSingleState[] _states = { ShutterSingleState.Unknown, ShutterSingleState.Unknown, ShutterSingleState.Unknown, ShutterSingleState.Unknown };
		private readonly string[] _labels = { "1", "2", "3", "4" };
		private int _numShutters = 4;

		public ucMirrorCoverStatus()
		{
			DoubleBuffered = true;
			ResizeRedraw = true;
			Size = new Size(200, 200);
		}

		/// <summary>
		/// Clamped to 1 through 4, the size of the arrays: 0 becomes 1 and 7 becomes 4.
		/// </summary>
		public int NumShutters { get { return _numShutters; } set { _numShutters = Math.Max(1, Math.Min(4, value)); Invalidate(); } }
		public ShutterSingleState Shutter1State { get { return _states[0]; } set { SetState(0, value); } }
		public ShutterSingleState Shutter2State { get { return _states[1]; } set { SetState(1, value); } }
		public ShutterSingleState Shutter3State { get { return _states[2]; } set { SetState(2, value); } }
		public ShutterSingleState Shutter4State { get { return _states[3]; } set { SetState(3, value); } }
		public string Shutter1Label { get { return _labels[0]; } set { _labels[0] = value; Invalidate(); } }
		public string Shutter2Label { get { return _labels[1]; } set { _labels[1] = value; Invalidate(); } }
		public string Shutter3Label { get { return _labels[2]; } set { _labels[2] = value; Invalidate(); } }
		public string Shutter4Label { get { return _labels[3]; } set { _labels[3] = value; Invalidate(); } }

		private void SetState(int index, ShutterSingleState state)
		{
			_states[index] = state;
			Invalidate();
		}

		/// <summary>The colour and text a leaf in the given state is shown with.</summary>
		private static Color StateColor(ShutterSingleState state, out string text)
		{
			switch (state)
			{
				// Opening and Closing share a colour and differ only in text; InBetween is shown
				// as Stopped, and any value not listed falls to ERROR in red.
				case ShutterSingleState.Open: text = "Open"; return Color.LimeGreen;
				case ShutterSingleState.Closed: text = "Closed"; return Color.CornflowerBlue;
				case ShutterSingleState.Opening: text = "Opening"; return Color.Goldenrod;
				case ShutterSingleState.Closing: text = "Closing"; return Color.Goldenrod;
				case ShutterSingleState.InBetween: text = "Stopped"; return Color.DarkGray;
				case ShutterSingleState.Unknown: text = "Unknown"; return Color.DarkGray;
				case ShutterSingleState.ShutterNotPresent:
				case ShutterSingleState.SingleInstalledNotUsed: text = "Not present"; return Color.DimGray;
				default: text = "ERROR"; return Color.Red;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			// In a 200 by 200 control the ring runs from radius 36 to 90, 10 pixels inside the
			// edge; a control 20 pixels or less across gives no ring, and nothing is drawn.
			float outer = Math.Min(Width, Height) / 2f - 10, inner = outer * 0.4f;
			if (inner <= 0) return;
			var center = new PointF(Width / 2f, Height / 2f);
			float sweep = 360f / NumShutters;
			for (int i = 0; i < NumShutters; i++)
			{
				// GDI+ angles are in degrees clockwise from the positive x axis, so leaf 1 starts
				// at the left; with four leaves they fill the upper-left, upper-right, lower-right
				// and lower-left quarters in turn.
				float start = -180 + i * sweep;
				string stateText;
				var color = StateColor(_states[i], out stateText);
				using (var path = new GraphicsPath())
				using (var brush = new SolidBrush(color))
				{
					path.AddArc(center.X - outer, center.Y - outer, 2 * outer, 2 * outer, start, sweep);
					// The inner arc is traced backwards so that the two arcs and the closing line
					// bound one ring segment.
					path.AddArc(center.X - inner, center.Y - inner, 2 * inner, 2 * inner, start + sweep, -sweep);
					path.CloseFigure();
					g.FillPath(brush, path);
					g.DrawPath(Pens.White, path);
				}
				// Labels sit at the segment's middle angle, halfway between the inner and outer
				// radius.
				double mid = (start + sweep / 2) * Math.PI / 180, r = (outer + inner) / 2;
				using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
				{
					g.DrawString(_labels[i] + Environment.NewLine + stateText, Font, Brushes.Black,
						(float)(center.X + r * Math.Cos(mid)), (float)(center.Y + r * Math.Sin(mid)), format);
				}
			}
		}
	}
}
