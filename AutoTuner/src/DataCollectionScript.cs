using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TalviRen;
using TalviRen.ControlSystems;
using TalviRen.Hardware.Elmo;
using TalviRen.Scripting;

namespace AutoTuner
{
	/// <summary>
	/// Runs the measure-payload job one Step per timer tick: optionally homes both axes, then for
	/// each experiment slews the mount to its position and runs a frequency sweep on the chosen
	/// axis, saving every sweep as a CSV file in the project's Sweeps folder.
	/// </summary>
	public class DataCollectionScript
	{
		public event Action<string> ReportStatus;
		public event Action<int, PlantSweep> CollectedNewSample;
		public event Action<int, PlantSweep> SweepFinished;

		public string ProjectName;
		public ProgressReport ProgressReport;
		public int LowQualityRetryCount;
		public double PeakSweepCurrentAmpsAxis0;
		public double PeakSweepCurrentAmpsAxis1;
		public double MaxSlewPositionErrorDegs;
		public double MaxSlewVelocityErrorDegsPerSec;
		public bool SkipHoming;
		public bool SkipGenericParameters;
		public ElmoCommSession Axis0;
		public ElmoCommSession Axis1;
		public List<Experiment> Experiments = new List<Experiment>();

		/// <summary>Slew speed and the time a slew may take before the collection fails.</summary>
		public double SlewDegsPerSec = 10;
		public double SlewTimeoutSec = 120;

		public DataCollectionStatus Status { get; private set; } = DataCollectionStatus.NotStarted;
		public string ErrorMessage { get; private set; }
		public double TotalProgressPercent { get; private set; }
		public bool IsHomed { get; private set; }
		public System.Diagnostics.Stopwatch RunningTime { get; } = new System.Diagnostics.Stopwatch();
		/// <summary>True until InitProgressReport has set the script up: it is not stepped before.</summary>
		public bool IsSuspended { get; private set; } = true;

		private readonly YieldScript _script;
		private YieldScript _current;
		private int[] _savedErrorLimits;

		public DataCollectionScript()
		{
			_script = new YieldScript(s => Main());
			_script.AddCancelHandler(OnCancel);
		}

		private ElmoCommSession Axis(int i) => i == 0 ? Axis0 : Axis1;

		private void Report(string message) => ReportStatus?.Invoke(message);

		/// <summary>One report item per experiment, all pending.</summary>
		public void InitProgressReport()
		{
			ProgressReport.Items.Clear();
			foreach (Experiment ex in Experiments) {
				ProgressReport.Items.Add(new ProgressReport.Item { Name = ex.ToString() });
			}
			IsSuspended = false;
		}

		/// <summary>Runs to the next pause; false once the script has finished (completed, failed or cancelled).</summary>
		public bool Step()
		{
			_script.Step();
			return !_script.IsFinished;
		}

		public void Cancel()
		{
			_script.Cancel();
		}

		private void OnCancel()
		{
			_current?.Cancel();
			Stop();
			Status = DataCollectionStatus.Cancelled;
			Report("Data collection cancelled");
		}

		/// <summary>Stops both axes and gives back the tracking error limits changed for the slews.</summary>
		private void Stop()
		{
			RunningTime.Stop();
			for (int i = 0; i < 2; i++) {
				Axis(i).SendCommand("ST");
				if (_savedErrorLimits != null) {
					Axis(i).SetValue("ER[2]", _savedErrorLimits[2 * i]);
					Axis(i).SetValue("ER[3]", _savedErrorLimits[2 * i + 1]);
				}
			}
		}

		private void Fail(string message)
		{
			ErrorMessage = message;
			Status = DataCollectionStatus.Failed;
			Report(message);
			Stop();
		}

		private IEnumerator Main()
		{
			Status = DataCollectionStatus.Running;
			RunningTime.Restart();
			int[] countsPerRev = { Axis0.GetInt("CA[18]"), Axis1.GetInt("CA[18]") };
			_savedErrorLimits = new[] { Axis0.GetInt("ER[2]"), Axis0.GetInt("ER[3]"), Axis1.GetInt("ER[2]"), Axis1.GetInt("ER[3]") };

			if (SkipHoming) {
				IsHomed = ElmoController.IsEncoderInitialized(Axis0) && ElmoController.IsEncoderInitialized(Axis1);
			} else {
				for (int i = 0; i < 2; i++) {
					Report($"Homing axis {i}");
					Axis(i).SendCommand("MO=1"); // homing needs the motor on, as the slews below turn it on
					var homing = new ElmoHomingScript(Axis(i));
					if (i == 0) homing.SetLMountAzimuthDefaultSettings(); else homing.SetLMountAltitudeDefaultSettings();
					homing.ReportStatus += Report;
					_current = homing;
					while (!homing.IsFinished) {
						homing.Step();
						yield return null;
					}
					if (homing.State != ElmoHomingScriptState.Succeeded) {
						Fail($"Homing axis {i} failed: {homing.ErrorMessage}");
						yield break;
					}
					// Homing ends at the index capture while the axis still stops; the slews turn the motor off and on.
					while (Axis(i).GetInt("MS") == 2) yield return null;
				}
				IsHomed = true;
			}

			for (int n = 0; n < Experiments.Count; n++) {
				Experiment ex = Experiments[n];
				ProgressReport.Item item = ProgressReport.Items[n];
				item.State = ProgressReportItemState.Active;

				// Slew both axes in position mode, with the tracking error limits for slewing.
				item.DetailText = "Moving";
				double[] targetDegs = { ex.Axis0Degs, ex.Axis1Degs };
				int[] targetTicks = new int[2];
				for (int i = 0; i < 2; i++) {
					ElmoCommSession axis = Axis(i);
					targetTicks[i] = (int)Math.Round(targetDegs[i] / 360 * countsPerRev[i]);
					axis.SetValue("ER[2]", (int)(MaxSlewVelocityErrorDegsPerSec / 360 * countsPerRev[i]));
					axis.SetValue("ER[3]", (int)(MaxSlewPositionErrorDegs / 360 * countsPerRev[i]));
					axis.SendCommand("MO=0");
					axis.SendCommand("UM=5");
					axis.SendCommand("MO=1");
					axis.SetValue("SP", (int)(SlewDegsPerSec / 360 * countsPerRev[i]));
					axis.SetValue("PA", targetTicks[i]);
					axis.SendCommand("BG");
				}
				Report($"Moving to {ex.Axis0Degs}, {ex.Axis1Degs}");
				var slewTime = System.Diagnostics.Stopwatch.StartNew();
				while (Math.Abs(Axis0.GetInt("PX") - targetTicks[0]) > countsPerRev[0] / 36000 || Math.Abs(Axis1.GetInt("PX") - targetTicks[1]) > countsPerRev[1] / 36000) {
					if (Axis0.GetInt("MO") == 0 || Axis1.GetInt("MO") == 0) {
						Fail($"A motor turned off while moving to {ex.Axis0Degs}, {ex.Axis1Degs}");
						item.State = ProgressReportItemState.Failed;
						yield break;
					}
					if (slewTime.Elapsed.TotalSeconds > SlewTimeoutSec) {
						Fail($"Timed out moving to {ex.Axis0Degs}, {ex.Axis1Degs}");
						item.State = ProgressReportItemState.Failed;
						yield break;
					}
					yield return null;
				}

				// Sweep the chosen axis.
				int axisNum = ex.AxisToScan;
				var sweep = new FrequencySweepScript(Axis(axisNum)) {
					Frequencies = FreqSpacing.GetFreqs(ex.NumPoints, ex.StartFreqHz, ex.EndFreqHz),
					UseAdaptiveSampling = ex.DoAdaptiveResampling,
					FixedCurrentAmps = ex.HasCustomCurrent ? ex.CustomCurrentAmps : (axisNum == 0 ? PeakSweepCurrentAmpsAxis0 : PeakSweepCurrentAmpsAxis1),
					LowQualityRetryCount = LowQualityRetryCount,
					UseExistingControllerTuning = SkipGenericParameters,
					Simulate = App.Mount.IsSimulated,
				};
				sweep.SweepData.Name = ex.ToString();
				sweep.ReportStatus += Report;
				sweep.SampleMeasured += (sample) => CollectedNewSample?.Invoke(axisNum, sweep.SweepData);
				_current = sweep;
				while (!sweep.IsFinished) {
					sweep.Step();
					double fraction = sweep.Frequencies.Count == 0 ? 1 : (double)sweep.CurrentPointIndex / sweep.Frequencies.Count;
					item.DetailText = $"{sweep.CurrentFrequencyHz:0.###} Hz, point {sweep.CurrentPointIndex + 1} of {sweep.Frequencies.Count}";
					TotalProgressPercent = 100.0 * (n + fraction) / Experiments.Count;
					yield return null;
				}
				_current = null;
				if (sweep.IsCancelling) {
					item.State = ProgressReportItemState.Failed;
					Fail($"The frequency sweep of {ex} was aborted; see the log");
					yield break;
				}

				string file = Paths.AutoTuner.FreqSweep(ProjectName, $"{ex} sweep {n + 1}.csv".Replace(",", ""));
				PathUtil.EnsureDirectoryExistsForFile(file);
				File.WriteAllText(file, sweep.SweepData.ToCsvString());
				Report("Saved sweep to " + file);
				item.State = ProgressReportItemState.Succeeded;
				item.DetailText = $"{sweep.SweepData.Samples.Count} samples";
				SweepFinished?.Invoke(axisNum, sweep.SweepData);
			}

			TotalProgressPercent = 100;
			Stop();
			Status = DataCollectionStatus.Complete;
			Report("Data collection complete");
		}
	}
}
