using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AltaNix;
using ZedGraph;

namespace TalviRenZed
{
	/// <summary>
	/// Gives a graph the dark colours of the programs' theme.
	/// </summary>
	public static class GraphTheme
	{
		public static void ApplyDarkMode(ZedGraphControl graph)
		{
			var pane = graph.GraphPane;
			graph.BackColor = WinFormsThemer.BackColor;
			pane.Fill = new Fill(WinFormsThemer.BackColor);
			pane.Chart.Fill = new Fill(WinFormsThemer.InputBackColor);
			pane.Border.Color = WinFormsThemer.BorderColor;
			pane.Chart.Border.Color = WinFormsThemer.BorderColor;
			pane.Title.FontSpec.FontColor = WinFormsThemer.ForeColor;
			pane.Legend.Fill = new Fill(WinFormsThemer.BackColor);
			pane.Legend.Border.Color = WinFormsThemer.BorderColor;
			pane.Legend.FontSpec.FontColor = WinFormsThemer.ForeColor;
			pane.Legend.FontSpec.Fill = new Fill(WinFormsThemer.BackColor);
			foreach (Axis axis in new Axis[] { pane.XAxis, pane.YAxis, pane.Y2Axis })
			{
				axis.Color = WinFormsThemer.ForeColor;
				axis.Title.FontSpec.FontColor = WinFormsThemer.ForeColor;
				axis.Scale.FontSpec.FontColor = WinFormsThemer.ForeColor;
				axis.MajorGrid.Color = WinFormsThemer.BorderColor;
				axis.MinorGrid.Color = WinFormsThemer.BorderColor;
			}
			graph.Invalidate();
		}
	}

	/// <summary>
	/// Hands out distinct line colours, one after another, starting again after the last.
	/// </summary>
	public class GraphColors
	{
		private static readonly Color[] Palette =
		{
			Color.FromArgb(65, 150, 236), Color.FromArgb(255, 140, 0), Color.FromArgb(80, 200, 120),
			Color.FromArgb(230, 80, 80), Color.FromArgb(180, 130, 255), Color.FromArgb(240, 220, 80),
			Color.FromArgb(0, 200, 200), Color.FromArgb(255, 120, 200),
		};

		private int _next;

		public Color NextColor()
		{
			var color = Palette[_next];
			_next = (_next + 1) % Palette.Length;
			return color;
		}
	}

	public static class GraphPaneExtensions
	{
		/// <summary>
		/// Like AddCurve, but the curve is drawn over the others (ZedGraph draws the first curve
		/// of the list last).
		/// </summary>
		public static LineItem AddCurveOnTop(this GraphPane pane, string label, IPointList points, Color color, SymbolType symbolType)
		{
			var curve = new LineItem(label, points, color, symbolType);
			pane.CurveList.Insert(0, curve);
			return curve;
		}
	}

	/// <summary>
	/// Clicking near a curve picks it out (a thicker line, drawn on top); clicking away from
	/// every curve puts the lines back as they were.
	/// </summary>
	public class CurveSelector
	{
		private readonly ZedGraphControl _graph;
		private readonly HashSet<CurveItem> _excluded = new HashSet<CurveItem>();
		private readonly Dictionary<LineItem, float> _originalWidths = new Dictionary<LineItem, float>();

		private CurveSelector(ZedGraphControl graph)
		{
			_graph = graph;
			_graph.MouseClick += Graph_MouseClick;
		}

		public static CurveSelector EnableCurveSelection(ZedGraphControl graph)
		{
			return new CurveSelector(graph);
		}

		public CurveItem SelectedCurve { get; private set; }

		public void Exclude(params CurveItem[] curves)
		{
			_excluded.UnionWith(curves);
		}

		private void Graph_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;
			var pane = _graph.MasterPane.FindChartRect(e.Location) ?? _graph.GraphPane;
			CurveItem nearest;
			int index;
			var candidates = new CurveList();
			candidates.AddRange(pane.CurveList.Where(c => !_excluded.Contains(c) && c.IsVisible));
			pane.FindNearestPoint(e.Location, candidates, out nearest, out index);
			Select(pane, nearest);
		}

		public void Select(GraphPane pane, CurveItem curve)
		{
			foreach (var entry in _originalWidths)
			{
				entry.Key.Line.Width = entry.Value;
			}
			_originalWidths.Clear();
			SelectedCurve = curve;
			var line = curve as LineItem;
			if (line != null)
			{
				_originalWidths[line] = line.Line.Width;
				line.Line.Width = line.Line.Width * 2 + 1;
				pane.CurveList.Move(pane.CurveList.IndexOf(line), -pane.CurveList.Count);
			}
			_graph.Invalidate();
		}
	}

	/// <summary>
	/// Adds "Copy data" to a graph's context menu: every visible curve's points as tab-separated
	/// text on the clipboard.
	/// </summary>
	public static class ContextMenuAdditions
	{
		public static void AddToGraph(ZedGraphControl graph)
		{
			graph.ContextMenuBuilder += (sender, menuStrip, mousePt, objState) =>
			{
				var item = new ToolStripMenuItem("Copy data");
				item.Click += (s, e) => Clipboard.SetText(CurvesToText(graph.GraphPane));
				menuStrip.Items.Add(item);
			};
		}

		public static string CurvesToText(GraphPane pane)
		{
			var sb = new StringBuilder();
			foreach (var curve in pane.CurveList.Where(c => c.IsVisible))
			{
				sb.AppendLine(curve.Label.Text);
				for (int i = 0; i < curve.Points.Count; i++)
				{
					var point = curve.Points[i];
					string x = pane.XAxis.Type == AxisType.Date ? XDate.XLDateToDateTime(point.X).ToString("yyyy-MM-dd HH:mm:ss") : point.X.ToString();
					sb.Append(x).Append('\t').Append(point.Y).AppendLine();
				}
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// The date formats of the time axes: 24-hour clock times, with the day where a graph spans
	/// days.
	/// </summary>
	public static class DateLabels
	{
		public static void SetDateLabelFormats()
		{
			Scale.Default.FormatYearMonth = "yyyy-MM";
			Scale.Default.FormatMonthMonth = "MMM";
			Scale.Default.FormatDayDay = "MMM d";
			Scale.Default.FormatDayHour = "MMM d HH:mm";
			Scale.Default.FormatHourHour = "HH:mm";
			Scale.Default.FormatHourMinute = "HH:mm";
			Scale.Default.FormatMinuteMinute = "HH:mm";
			Scale.Default.FormatMinuteSecond = "HH:mm:ss";
			Scale.Default.FormatSecondSecond = "HH:mm:ss";
		}
	}
}
