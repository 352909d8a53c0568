using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TalviRen;
using TalviRen.ControlSystems;
using TalviRen.Hardware.Elmo;
using ZedGraph;

namespace PWTools.ElmoTester
{
	/// <summary>
	/// The tuning analysis of one axis: the measured plants and the velocity open loop on a Bode
	/// gain plot, and the drive's tuning parameters in a grid (KP[2], KI[2], KP[3], FF[2] and the
	/// KV filter entries). The random-search optimizers try filter settings on the measured plants
	/// and keep the highest loop gain whose open loop stays outside the Nichols boundary of the
	/// gain and phase margins, writing the result into the grid.
	/// </summary>
	public class ElmoGraphicalTuningForm : Form
	{
		public event Action<string> OptimizerProgressReport;

		public double GainMarginDb = 13;
		public double PhaseMarginDegs = 30;
		public int NumOptimizationIterations = 10000;
		public int NumNotchFilters = 1;
		/// <summary>The drive takes no gain above this.</summary>
		public double MaxGain = 25000;

		private readonly ElmoCommSession _elmo;
		private readonly List<PlantSweep> _plants = new List<PlantSweep>();
		private readonly ZedGraphControl _graph = new ZedGraphControl { Dock = DockStyle.Fill };
		private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Right, Width = 260, AllowUserToAddRows = false, RowHeadersVisible = false };
		private bool _gridHasParameters;

		public ElmoGraphicalTuningForm(ElmoCommSession elmo)
		{
			_elmo = elmo;
			ClientSize = new Size(900, 500);
			_grid.Columns.Add("Name", "Parameter");
			_grid.Columns.Add("Value", "Value");
			_grid.Columns[0].ReadOnly = true;
			Controls.Add(_graph);
			Controls.Add(_grid);
			GraphPane pane = _graph.GraphPane;
			pane.Title.Text = "Velocity loop";
			pane.XAxis.Title.Text = "Frequency (Hz)";
			pane.XAxis.Type = AxisType.Log;
			pane.YAxis.Title.Text = "Gain (dB)";
			FormClosing += (s, e) => {
				if (e.CloseReason == CloseReason.UserClosing) {
					e.Cancel = true;
					Hide();
				}
			};
		}

		public int NumPlants => _plants.Count;
		public bool HasPlant(PlantSweep plant) => _plants.Contains(plant);
		public void AddPlant(PlantSweep plant) => _plants.Add(plant);
		public void ClearAllPlants() => _plants.Clear();

		private List<PlantSample> AllSamples() => _plants.SelectMany(p => p.Samples).OrderBy(s => s.FreqHz).ToList();

		/// <summary>Draws every plant's gain, and the velocity open loop of the grid's parameters over all samples.</summary>
		public void PlotLoadedPlants()
		{
			GraphPane pane = _graph.GraphPane;
			pane.CurveList.Clear();
			foreach (PlantSweep plant in _plants) {
				var points = new PointPairList();
				foreach (PlantSample s in plant.Samples) points.Add(s.FreqHz, s.GainDb);
				pane.AddCurve(plant.Name, points, Color.Blue, SymbolType.None);
			}
			if (_gridHasParameters && _plants.Count > 0) {
				var evaluator = new TransferFuncEvaluator { Parameters = DataGridToTuningParameters(), PlantSamples = AllSamples() };
				evaluator.Evaluate();
				var points = new PointPairList();
				foreach (var s in evaluator.EvaluatedSamples) points.Add(s.FreqHz, TransferFunction.RatioToDb(s.VelOpenLoop.Magnitude));
				pane.AddCurve("Velocity open loop", points, Color.Red, SymbolType.None);
			}
			_graph.AxisChange();
			_graph.Invalidate();
		}

		/// <summary>The grid's values; the first call reads them from the drive.</summary>
		public ElmoTuningParameters DataGridToTuningParameters()
		{
			if (!_gridHasParameters) {
				TuningParametersToDataGrid(ElmoTuningParameters.FromController(_elmo));
			}
			var values = new Dictionary<string, double>();
			foreach (DataGridViewRow row in _grid.Rows) {
				values[(string)row.Cells[0].Value] = StringUtil.ParseDoubleStrict(Convert.ToString(row.Cells[1].Value));
			}
			var tp = new ElmoTuningParameters {
				VelocityGain = values["KP[2]"],
				VelocityIntegral = values["KI[2]"],
				PositionGain = values["KP[3]"],
				VelocityFeedForward = values["FF[2]"],
			};
			foreach (ElmoFilterSlot slot in ElmoTuningParameters.SupportedFilterSlots) {
				var filter = new ElmoFilterParameters { FilterType = (ElmoFilterType)(int)values[$"KV[{slot.FilterTypeKVIndex}]"] };
				for (int i = 0; i < 4; i++) filter.Param[i] = values[$"KV[{slot.FilterParamKVIndex(i)}]"];
				tp.SetParametersForFilterSlot(slot, filter);
			}
			return tp;
		}

		public void TuningParametersToDataGrid(ElmoTuningParameters tp)
		{
			_grid.Rows.Clear();
			_grid.Rows.Add("KP[2]", tp.VelocityGain);
			_grid.Rows.Add("KI[2]", tp.VelocityIntegral);
			_grid.Rows.Add("KP[3]", tp.PositionGain);
			_grid.Rows.Add("FF[2]", tp.VelocityFeedForward);
			foreach (ElmoFilterSlot slot in ElmoTuningParameters.SupportedFilterSlots) {
				ElmoFilterParameters filter = tp.GetParametersForFilterSlot(slot);
				_grid.Rows.Add($"KV[{slot.FilterTypeKVIndex}]", (int)filter.FilterType);
				for (int i = 0; i < 4; i++) _grid.Rows.Add($"KV[{slot.FilterParamKVIndex(i)}]", filter.Param[i]);
			}
			_gridHasParameters = true;
		}

		/// <summary>
		/// Tries NumOptimizationIterations velocity filter sets (NumNotchFilters notches, random over
		/// the measured frequencies; the first try has none) and keeps the one allowing the highest
		/// velocity gain.
		/// </summary>
		public void OptimizeVelocityLoopRandom()
		{
			Optimize(false, (tp, rnd, freqs, first) => {
				for (int k = 0; k < tp.VelFilter.Length; k++) {
					tp.VelFilter[k] = new ElmoFilterParameters();
					if (first) continue;
					if (k < NumNotchFilters) tp.VelFilter[k].FilterType = ElmoFilterType.Notch;
					TuningOptimizer.RandomizeFilterParameters(freqs, rnd, tp.VelFilter[k]);
				}
			});
		}

		/// <summary>
		/// Keeps the velocity loop and the grid's position filter types, tries random parameters for
		/// them (None filters stay as they are; the first try keeps the grid's values) and keeps the
		/// set allowing the highest position gain.
		/// </summary>
		public void OptimizePositionLoopRandom()
		{
			Optimize(true, (tp, rnd, freqs, first) => {
				if (!first) foreach (ElmoFilterParameters f in tp.PosFilter) TuningOptimizer.RandomizeFilterParameters(freqs, rnd, f);
			});
		}

		private void Optimize(bool isPosLoop, Action<ElmoTuningParameters, Random, List<double>, bool> randomize)
		{
			string loop = isPosLoop ? "Position" : "Velocity";
			List<PlantSample> samples = AllSamples();
			List<double> freqs = samples.Select(s => s.FreqHz).ToList();
			ElmoTuningParameters basis = DataGridToTuningParameters();
			var rnd = new Random(1);
			ElmoTuningParameters best = null;
			double bestGain = 0;
			for (int it = 0; it < NumOptimizationIterations; it++) {
				ElmoTuningParameters candidate = Copy(basis);
				randomize(candidate, rnd, freqs, it == 0);
				if (isPosLoop) candidate.PositionGain = 1; else candidate.VelocityGain = 1;
				double gain = Math.Min(MaxGain, TuningOptimizer.CalculateGainThatTouchesInstabilityRegion(isPosLoop, candidate, samples, PhaseMarginDegs, GainMarginDb, bestGain));
				if (gain > bestGain) {
					bestGain = gain;
					if (isPosLoop) candidate.PositionGain = gain; else candidate.VelocityGain = gain;
					best = candidate;
				}
				if (it % 5000 == 0) OptimizerProgressReport?.Invoke($"{loop} loop: {it} of {NumOptimizationIterations}, gain {bestGain:G4}");
			}
			if (best == null) throw new InvalidOperationException($"{loop} loop: no stable gain found for the measured plants");
			TuningParametersToDataGrid(best);
			PlotLoadedPlants();
			OptimizerProgressReport?.Invoke($"{loop} loop gain {bestGain:G4}");
		}

		private static ElmoTuningParameters Copy(ElmoTuningParameters tp)
		{
			var copy = new ElmoTuningParameters {
				VelocityGain = tp.VelocityGain, VelocityIntegral = tp.VelocityIntegral, PositionGain = tp.PositionGain,
				VelocityFeedForward = tp.VelocityFeedForward, AccelerationFeedForward = tp.AccelerationFeedForward,
			};
			for (int k = 0; k < 6; k++) {
				ElmoFilterParameters f = tp.GetFilterParametersFromIdNumber(k), c = copy.GetFilterParametersFromIdNumber(k);
				c.FilterType = f.FilterType;
				Array.Copy(f.Param, c.Param, 4);
			}
			return copy;
		}
	}
}
