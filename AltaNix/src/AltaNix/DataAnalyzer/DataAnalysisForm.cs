/*
 * Loads a comma-separated file into rows of doubles and draws each column after the first as a
 * ZedGraph curve against the first column. The column names are kept in the offsets form's
 * ColumnNames, which both that form and Plot read. When the form applies offsets, they replace the
 * dictionary and the graph is redrawn, just as after every load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TalviRenZed;
using ZedGraph;

namespace AltaNix.DataAnalyzer
{
	/// <summary>
	/// Plots a CSV file (a header row of column names, then rows of numbers): every column
	/// against the first. The X offsets form shifts chosen columns along X, to line up data
	/// recorded with different delays.
	/// </summary>
	public class DataAnalysisForm : SingleInstanceForm
	{
		private readonly ZedGraphControl _graph = new ZedGraphControl { Dock = DockStyle.Fill };
		private readonly CustomXOffsetForm _xOffsetForm = new CustomXOffsetForm();
		/// <summary>
		/// Each row holds exactly one value per header column.
		/// </summary>
		private List<double[]> _rows = new List<double[]>();
		/// <summary>
		/// X shift per column index; a column without an entry is not shifted.
		/// </summary>
		private Dictionary<int, double> _xOffsets = new Dictionary<int, double>();

		public DataAnalysisForm()
		{
			Text = "Data analysis";
			Size = new System.Drawing.Size(800, 550);
			var menu = new MenuStrip();
			menu.Items.Add("Open CSV...", null, (s, e) => OpenWithDialog());
			menu.Items.Add("Custom X offsets...", null, (s, e) => _xOffsetForm.Show());
			Controls.Add(_graph);
			Controls.Add(menu);
			_xOffsetForm.XOffsetsApplied += offsets =>
			{
				_xOffsets = offsets;
				Plot();
			};
			WinFormsThemer.ApplyThemeIfOtherFormsThemed(this);
		}

		public GraphPane GraphPane => _graph.GraphPane;

		private void OpenWithDialog()
		{
			using (var dialog = new OpenFileDialog { Filter = "CSV files|*.csv|All files|*.*" })
			{
				if (dialog.ShowDialog(this) != DialogResult.OK) return;
				try
				{
					LoadCsv(dialog.FileName);
				}
				catch (Exception ex)
				{
					// Read or parse failures are shown to the user instead of propagating,
					// including an empty file, for which First throws.
					Forms.ThemedMessageBox.ShowError(ex.Message);
				}
			}
		}

		/// <summary>Rows that don't hold a number in every column are skipped.</summary>
		public void LoadCsv(string path)
		{
			var lines = File.ReadAllLines(path);
			_xOffsetForm.ColumnNames.Clear();
			_xOffsetForm.ColumnNames.AddRange(lines.First().Split(',').Select(name => name.Trim()));
			_rows = new List<double[]>();
			foreach (var line in lines.Skip(1))
			{
				var fields = line.Split(',');
				var values = new double[_xOffsetForm.ColumnNames.Count];
				// Short rows are skipped; fields beyond the header count are ignored.
				if (fields.Length < values.Length) continue;
				bool ok = true;
				for (int i = 0; i < values.Length && ok; i++)
				{
					// Invariant culture, so "1.5" parses whatever the system locale; the loop
					// stops at the first field that fails.
					ok = double.TryParse(fields[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
				}
				if (ok) _rows.Add(values);
			}
			Text = "Data analysis - " + Path.GetFileName(path);
			Plot();
		}

		private void Plot()
		{
			var pane = _graph.GraphPane;
			pane.CurveList.Clear();
			var names = _xOffsetForm.ColumnNames;
			pane.XAxis.Title.Text = names.FirstOrDefault() ?? "";
			var colors = new GraphColors();
			for (int column = 1; column < names.Count; column++)
			{
				double offset;
				// A missing entry leaves offset at 0. With offset 2.5, a row whose first value is
				// 10 is plotted at x = 12.5.
				_xOffsets.TryGetValue(column, out offset);
				var points = new PointPairList();
				foreach (var row in _rows) points.Add(row[0] + offset, row[column]);
				pane.AddCurve(names[column], points, colors.NextColor(), SymbolType.None);
			}
			// Recomputes the axis ranges for the new curves before the repaint.
			_graph.AxisChange();
			_graph.Invalidate();
		}
	}
}
