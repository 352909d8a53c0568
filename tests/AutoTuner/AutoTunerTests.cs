using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AutoTuner;
using PWTools.ElmoTester;
using TalviRen;
using TalviRen.ControlSystems;
using TalviRen.Hardware.Elmo;
using TalviRen.Scripting;
using Xunit;

namespace Tests.AutoTuner
{
	/// <summary>AutoTuner's jobs on its simulator (App.Mount connected with simulate = true).</summary>
	public class AutoTunerTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts with the simulator
		/// connected.
		/// </summary>
		public AutoTunerTests()
		{
			App.Mount.Connect(true);
		}

		public void Dispose()
		{
			App.Mount.Disconnect();
		}

		[Fact]
		public void Simulator_ReportsLiveAxisStatus_AndDisconnects()
		{
			// Turns the axis 1 motor on, sets an absolute target of 1° in ticks, then begins the
			// move.
			App.Mount.Axis1.SendCommand("MO=1");
			App.Mount.Axis1.SetValue("PA", App.Mount.DegsToTicks(1, 1));
			App.Mount.Axis1.SendCommand("BG");
			App.Mount.GetStatus();
			// Read just after the start: axis 0 is at 180° with its motor off, and axis 1 is
			// enabled with a position error because its move has only begun.
			Assert.Equal(180, App.Mount.AxisStatus[0].Pos.Degs, 6);
			Assert.False(App.Mount.AxisStatus[0].IsMotorEnabled);
			Assert.True(App.Mount.AxisStatus[1].IsMotorEnabled);
			Assert.NotEqual(0, App.Mount.AxisStatus[1].PosErrorTicks);
			System.Threading.Thread.Sleep(300);
			App.Mount.GetStatus();
			// After 300 ms the simulated move has reached 1°, to four decimals.
			Assert.Equal(1, App.Mount.AxisStatus[1].Pos.Degs, 4);
			App.Mount.Disconnect();
			Assert.False(App.Mount.IsConnected);
		}

		[Fact]
		public void Collection_SlewsSweepsAndSaves_ThenOptimizerFindsGains()
		{
			var script = new DataCollectionScript {
				ProjectName = "test " + Guid.NewGuid().ToString("N"), ProgressReport = new ProgressReport(),
				SkipHoming = true, Axis0 = App.Mount.Axis0, Axis1 = App.Mount.Axis1, PeakSweepCurrentAmpsAxis0 = 1,
				MaxSlewPositionErrorDegs = 5, MaxSlewVelocityErrorDegsPerSec = 20, SlewDegsPerSec = 100,
				Experiments = new List<Experiment> { new Experiment { Axis0Degs = 185, Axis1Degs = 20, AxisToScan = 0, NumPoints = 12, StartFreqHz = 5, EndFreqHz = 400 } },
			};
			PlantSweep finished = null;
			script.SweepFinished += (axis, sweep) => finished = sweep;
			script.InitProgressReport();
			// Each Step advances the script; the loop ends once the script reaches Complete or
			// Failed.
			while (script.Step()) { }

			Assert.Equal(DataCollectionStatus.Complete, script.Status);
			Assert.True(script.IsHomed);
			Assert.Equal(12, finished.Samples.Count);
			// There must be exactly one sweep file, and the GUID in the project name keeps runs
			// from seeing each other's files.
			string csv = Directory.GetFiles(Paths.AutoTuner.FreqSweepDir(script.ProjectName)).Single();
			Assert.Equal(12, PlantSweep.FromCsv(csv).Samples.Count);
			// Axis 1's position register shows the experiment's 20°.
			Assert.Equal(20, App.Mount.TicksToAngle(1, App.Mount.Axis1.GetInt("PX")).Degs, 4);

			// The optimizer searches at random, 200 iterations here, so only ranges and the first
			// filter type are asserted, not exact gains.
			var form = new ElmoGraphicalTuningForm(App.Mount.Axis0) { NumOptimizationIterations = 200 };
			form.AddPlant(finished);
			form.OptimizeVelocityLoopRandom();
			form.OptimizePositionLoopRandom();
			ElmoTuningParameters tp = form.DataGridToTuningParameters();
			Assert.True(tp.VelocityGain > 0 && tp.PositionGain > 0 && tp.PositionGain <= form.MaxGain);
			Assert.Equal(ElmoFilterType.Notch, tp.VelFilter[0].FilterType);
		}

		[Fact]
		public void Collection_FailsWhenAMotorTurnsOffDuringTheSlew()
		{
			var script = new DataCollectionScript {
				ProjectName = "test", ProgressReport = new ProgressReport(), SkipHoming = true, Axis0 = App.Mount.Axis0, Axis1 = App.Mount.Axis1,
				Experiments = new List<Experiment> { new Experiment { Axis0Degs = 90, Axis1Degs = 0, NumPoints = 5, StartFreqHz = 5, EndFreqHz = 50 } },
			};
			script.InitProgressReport();
			script.Step();
			// Turning a motor off after the first step must make the script fail and mark its
			// first progress item failed.
			App.Mount.Axis0.SendCommand("MO=0");
			while (script.Step()) { }
			Assert.Equal(DataCollectionStatus.Failed, script.Status);
			Assert.Equal(ProgressReportItemState.Failed, script.ProgressReport.Items[0].State);
		}

		[Fact]
		public void SendButtons_WhenTheDrivesDoNotAnswer_ShowTheErrorInsteadOfThrowing()
		{
			// With no connection, the send handlers meet drives that do not answer.
			App.Mount.Disconnect();
			var messages = new List<string>();
			// Each handler shows a message box; the Idle handler records the text of each visible
			// box and closes it, so the handler can return.
			EventHandler idle = (s, e) => {
				var box = Application.OpenForms.OfType<global::AltaNix.Forms.ThemedMessageBox>().FirstOrDefault(f => f.Visible);
				if (box != null) { messages.Add(box.Message); box.Close(); }
			};
			Application.Idle += idle;
			try {
				using (var form = new AutoTunerMainForm()) {
					foreach (string handler in new[] { "ButtonSendAxis0_Click", "ButtonSendAxis1_Click" })
						form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
				}
			} finally {
				// Removed in finally so this static Idle subscription does not outlive the test.
				Application.Idle -= idle;
			}
			Assert.Equal(2, messages.Count);
			Assert.StartsWith("Error sending parameters to axis 0: ", messages[0]);
			Assert.StartsWith("Error sending parameters to axis 1: ", messages[1]);
		}
	}

	public sealed class ElmoDrivesOnElmoPort : global::Tests.Stubs.ElmoStandIn
	{
		public ElmoDrivesOnElmoPort() : base(Mount.ElmoPort) { }
	}

	/// <summary>AutoTuner's Mount reaching the Elmo drive stand-in directly over UDP, one address per axis, and the main window's jobs on it.</summary>
	public class AutoTunerDriveTests : IClassFixture<ElmoDrivesOnElmoPort>
	{
		[Fact]
		public void Drives_OverUdp_SweepIsOptimizedSentBackedUpAndRestoredThroughTheMainWindow()
		{
			// Selects UDP with one loopback address per axis.
			App.Settings.Mount.Value = MountInterface.UDP;
			App.Settings.UdpIpAddressAxis0.Value = "127.0.0.1";
			App.Settings.UdpIpAddressAxis1.Value = "127.0.0.2";
			App.Mount.Connect(false);
			try {
				var script = new DataCollectionScript {
					ProjectName = "drives " + Guid.NewGuid().ToString("N"), ProgressReport = new ProgressReport(),
					Axis0 = App.Mount.Axis0, Axis1 = App.Mount.Axis1, PeakSweepCurrentAmpsAxis0 = 1, MaxSlewPositionErrorDegs = 5, MaxSlewVelocityErrorDegsPerSec = 20,
					Experiments = new List<Experiment> { new Experiment { Axis0Degs = 30, Axis1Degs = -20, AxisToScan = 0, NumPoints = 12, StartFreqHz = 50, EndFreqHz = 1250 } },
				};
				script.InitProgressReport();
				while (script.Step()) System.Threading.Thread.Sleep(1);
				// If collection does not complete, the script's error message appears in the
				// failure output.
				Assert.True(DataCollectionStatus.Complete == script.Status, script.ErrorMessage);
				Assert.True(script.IsHomed);

				using (var form = new AutoTunerMainForm()) {
					// Opens the backup panel and starts the backup, which writes the file named in
					// the axis 0 text box.
					Click(form, "ButtonBackUpTuning_Click");
					Click(form, "buttonStartBackup_Click");
					string backup = Control<TextBox>(form, "textBoxBackupAxis0Filename").Text;
					// The drive's live KP[2] must equal the velocity gain stored in the backup
					// file.
					double driveGain = App.Mount.Axis0.GetDouble("KP[2]");
					Assert.Equal(driveGain, ElmoTuningParameters.FromGprmFile(backup).VelocityGain);

					// Analyze: the saved sweep file through the window's own optimize (100,000 iterations per loop) into a .tprm file.
					form.GetType().GetMethod("AnalyzeSweepFiles", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(form, new object[] { Directory.GetFiles(Paths.AutoTuner.FreqSweepDir(script.ProjectName)) });
					// The analysis must produce exactly one .tprm file for axis 0.
					ElmoTuningParameters tp = ElmoTuningParameters.FromGprmFile(Directory.GetFiles(Paths.AutoTuner.TuningParamDir(script.ProjectName), "Axis0 tuning parameters *.tprm").Single());
					Assert.InRange(tp.VelocityGain, 1e-4, 1e-2);
					Assert.InRange(tp.PositionGain, 1, 1000);

					Click(form, "ButtonSendAxis0_Click");
					// Send writes the optimized velocity gain into KP[2], checked to nine
					// decimals.
					Assert.Equal(tp.VelocityGain, App.Mount.Axis0.GetDouble("KP[2]"), 9);

					Control<CheckBox>(form, "checkBoxRestoreAxis0Params").Checked = true;
					Control<TextBox>(form, "textBoxRestoreAxis0Filename").Text = backup;
					Click(form, "buttonRestoreFromBackup_Click");
					// Restoring from the backup puts the drive's earlier gain back.
					Assert.Equal(driveGain, App.Mount.Axis0.GetDouble("KP[2]"), 9);
					// Send saved the optimized tuning to flash.
					ElmoController.LoadFromFlash(App.Mount.Axis0);
					// Loading from flash returns the optimized gain, so the restore changed only
					// the live value.
					Assert.Equal(tp.VelocityGain, App.Mount.Axis0.GetDouble("KP[2]"), 9);
				}
			} finally {
				App.Mount.Disconnect();
			}
		}

		/// <summary>
		/// Runs a private click handler by reflection with a null sender, so no real button is
		/// needed.
		/// </summary>
		private static void Click(Form form, string handler) =>
			form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });

		/// <summary>
		/// Reads a private designer field by name; the cast fails if the field has another type.
		/// </summary>
		private static T Control<T>(Form form, string name) =>
			(T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
	}
}
