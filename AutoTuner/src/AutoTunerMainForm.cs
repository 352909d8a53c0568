/*
 * Runs a mount tuning wizard. It connects to the mount, collects frequency sweeps at chosen
 * positions, optimizes each axis's control loops from those sweeps, and sends, saves, backs up or
 * restores tuning parameters. A refresh timer drives the live work: on each tick it polls mount
 * status, redraws the 3-D mount view and advances the current App.DataCollectionScript by one
 * Step, optimizing both axes when the script completes. Collected sweeps reach the two per-axis
 * ElmoGraphicalTuningForm instances through script events, and every parameter set sent to the
 * mount is read from those forms' grids. The payload page must set the project name before the
 * collect page builds a script.
 */
using NLog;
using TalviRen;
using TalviRen.Astro;
using TalviRen.ControlSystems;
using AltaNix;
using TalviRen.Hardware.Elmo;
using TalviRen.Scripting;
using AlreTo;
using AlreTo.Drawables;
using AltaNix;
using AltaNix.Controls;
using AltaNix.Forms;
using PWTools.ElmoTester;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace AutoTuner
{
	public partial class AutoTunerMainForm : Form
	{
		/// <summary>
		/// NLog logger for this form. Log() writes to it and to the on-screen log box, while
		/// notifications and exception details go only here.
		/// </summary>
		Logger _log;

		/// <summary>
		/// Each template wraps a control whose layout text holds brace placeholders such as {axis0}
		/// or {elapsed}. UpdateAxisLabels and the timer tick fill them.
		/// </summary>
		LabelTemplate _scanAxis0OnlyLabelTemplate;
		LabelTemplate _scanAxis1OnlyLabelTemplate;
		LabelTemplate _optimizeAxis0LabelTemplate;
		LabelTemplate _optimizeAxis1LabelTemplate;
		LabelTemplate _elapsedTimeTemplate;
		/// <summary>
		/// Indexed by axis number, 0 or 1, and created in the constructor before any handler can
		/// read it. Each form holds its axis's collected sweeps (plants), runs the optimizers and
		/// exposes the resulting parameters through its grid.
		/// </summary>
		ElmoGraphicalTuningForm[] _axisGraphicalTuningForm;
		/// <summary>
		/// Lives as long as the main form. ReportMountStatus replaces its text on every tick while
		/// connected, whether or not it is shown.
		/// </summary>
		private DetailsForm _detailsForm;
		/// <summary>
		/// The back-up button reads these from both controllers. Only the Start backup button, on
		/// the page that a successful read opens, writes them to disk.
		/// </summary>
		private ElmoTuningParameters _axis0BackupParameters;
		private ElmoTuningParameters _axis1BackupParameters;

		/// <summary>
		/// Order matters here: controls must exist before anything touches them, and settings from
		/// file load before command-line settings are applied on top of them. The per-axis tuning
		/// forms must be built before the first timer tick, which reads their plant counts.
		/// </summary>
		public AutoTunerMainForm()
		{
			InitializeComponent();
			AutoTuner.App.Settings.Load();
			_log = LogManager.GetLogger("AutoTunerMainForm");
			TalviRen.Notification.NotificationPosted += Notification_NotificationPosted;

			// "--nogl" anywhere on the command line turns off the OpenGL mount view for the whole
			// session.
			string[] args = Environment.GetCommandLineArgs();
			if (args.Contains("--nogl")) {
				_useViewer3d = false;
			}

			// Every argument after the first "--settings" becomes one line of a settings text; for
			// example "--settings A=1 B=2" yields "A=1" and "B=2" on separate lines. A repeated
			// "--settings" token is not copied, because it only sets the flag again.
			StringBuilder sb = new StringBuilder();
			bool settingsFound = false;
			foreach (string arg in args) {
				if (arg == "--settings") {
					settingsFound = true;
				} else if (settingsFound) {
					sb.AppendLine(arg);
				}
			}

			// Parsing problems are printed to the console and written to the log, and startup
			// continues.
			if (sb.Length > 0) {
				TalviRen.Config.LoadSettingsResult lsr = AutoTuner.App.Settings.LoadFromString(sb.ToString());
				string error = lsr.GetWarningsAndError(false, false, true);
				if (!String.IsNullOrWhiteSpace(error)) {
					Console.WriteLine(error);
					Log("Error processing command-line settings:");
					Log(error);
				}
			}

			// The viewer is detached from both pages, and ShowViewer3DOnPage returns early when
			// _useViewer3d is false, so the view cannot reappear later. Hiding the preview
			// checkbox keeps the tick from taking the preview path.
			if (!_useViewer3d) {
				Log("Disabling OpenGL display of mount");
				viewer3D.Visible = false;
				checkBoxPreviewPosition.Visible = false;
				Remove3DViewerFromAllPages();
			}

			Text = "ZenbeTro AutoTuner " + AppVersion.ToString3WithReleaseType();
			// The Debug menu stays hidden until the Program menu gets a Ctrl+right-click.
			debugToolStripMenuItem.Visible = false;

			TextBoxUtils.SetCue(textBoxOtherAccessories, "example: spectrometer");
			TextBoxUtils.SetCue(textBoxPayloadNotes, "example: rebalanced, tightened bolts");

			// Every script built later receives this same report object, so the control always
			// shows whichever script is current without being rebound.
			sweepProgressReportControl.ProgressReport = _progressReport;

			_detailsForm = new DetailsForm();
			Setup3dViewer();
			SetupLabelTemplates();
			SetupGraphicalTuningForms();
			// Replaces the sample positions from the layout with the preset for the default
			// choices: both axes, normal density, adaptive sampling on.
			UpdatePositionPresets();

			// Seeds the full project name from the current payload fields.
			UpdatePayloadName();
			WinFormsThemer.ApplyTheme(this);
			AutoTabOrder.Apply(this, closeEnoughYFactor: 7);
		}

		/// <summary>
		/// Posted notifications go only to the log file, not to the on-screen log. Details are
		/// written only when present.
		/// </summary>
		private void Notification_NotificationPosted(Notification notification)
		{
			_log.Info("Notification: " + notification.Message);
			if (!String.IsNullOrWhiteSpace(notification.Details)) {
				_log.Info("Details: " + notification.Details);
			}
		}

		/// <summary>
		/// The templates must exist before UpdateAxisLabels fills them. Both geometry buttons
		/// repeat that call, because axis names come from App.Mount.
		/// </summary>
		private void SetupLabelTemplates()
		{
			_scanAxis0OnlyLabelTemplate = new LabelTemplate(radioScanAxis0Only);
			_scanAxis1OnlyLabelTemplate = new LabelTemplate(radioScanAxis1Only);
			_optimizeAxis0LabelTemplate = new LabelTemplate(buttonOptimizeAxis0);
			_optimizeAxis1LabelTemplate = new LabelTemplate(buttonOptimizeAxis1);
			_elapsedTimeTemplate = new LabelTemplate(labelElapsedTime);

			UpdateAxisLabels();
		}

		/// <summary>
		/// The starting azimuth of -45 matches the offset used when the tick and the preview map
		/// axis 0 degrees onto the drawing.
		/// </summary>
		private void Setup3dViewer()
		{
			viewer3D.LookAtZ = 35;
			viewer3D.ViewDistance = 135f;
			viewer3D.ViewRotationAngle = 45f;
			viewer3D.ViewTiltAngle = 15f;
			_l500Drawer.AzmDegsCwFromNoWrap = -45;
		}

		/// <summary>
		/// Each form is bound to its own axis session of App.Mount. The progress callbacks copy
		/// optimizer status into both the advanced-panel label and that axis's analysis progress
		/// item, so the two show the same text.
		/// </summary>
		private void SetupGraphicalTuningForms()
		{
			_axisGraphicalTuningForm = new ElmoGraphicalTuningForm[] { new ElmoGraphicalTuningForm(App.Mount.Axis0), new ElmoGraphicalTuningForm(App.Mount.Axis1) };
			_axisGraphicalTuningForm[0].Text = "Axis0 graphical tuning";
			_axisGraphicalTuningForm[1].Text = "Axis1 graphical tuning";

			_axisGraphicalTuningForm[0].OptimizerProgressReport += (status) =>
			{
				labelAxis0OptimizeStatus.Text = status;
				progressReportAxis0Analysis.DetailText = status;
			};
			_axisGraphicalTuningForm[1].OptimizerProgressReport += (status) =>
			{
				labelAxis1OptimizeStatus.Text = status;
				progressReportAxis1Analysis.DetailText = status;
			};
		}

		/// <summary>
		/// Appends to the on-screen log box as well as the logger. It touches a control, so it must
		/// be called on the UI thread.
		/// </summary>
		private void Log(string text)
		{
			textBoxLog.AppendText(text + Environment.NewLine);
			_log.Info(text);
		}

		private void ButtonConnect_Click(object sender, EventArgs e)
		{
			try {
				// The modifier check uses ==, so only Ctrl on its own selects the simulator;
				// Ctrl+Shift, for example, connects to the real mount.
				bool sim = Control.ModifierKeys == Keys.Control;

				App.Mount.Connect(sim);

				string msg = sim ? "simulator" : "mount";
				Log("Connected to " + msg);
			} catch (Exception ex) {
				Log("Error connecting to mount: " + ex.Message);
				_log.Error(ex, "Mount connection exception");

				string message = "Error connecting to mount: " + ex.Message + Environment.NewLine;
				// An access-denied failure gets an extra line asking the user to check that no
				// other software holds the mount connection.
				if (ex is System.UnauthorizedAccessException) {
					message += "Check to make sure that no other software (such as FENREFEN) is connected to the mount.";
				}

				ThemedMessageBox.ShowError(message, "Error", MessageBoxButtons.OK, this);

			}

			// Runs after success and failure alike, so the buttons match the actual connection
			// state.
			EnableDisableControls();
		}

		/// <summary>
		/// Runs after connect, after disconnect and on every timer tick, so the start-page buttons
		/// follow App.Mount.IsConnected within one tick of any change.
		/// </summary>
		private void EnableDisableControls()
		{
			bool isConnected = App.Mount.IsConnected;
			bool isDisconnected = !isConnected;

			panelPage1Options.Enabled = isConnected;
			buttonConnect.Enabled = isDisconnected;
			buttonDisconnect.Enabled = isConnected;
			buttonConnectionSettings.Enabled = isDisconnected;

			buttonBackUpTuning.Enabled = isConnected;
			buttonApplyTuning.Enabled = isConnected;
		}

		private void ButtonMeasure_Click(object sender, EventArgs e)
		{
			wizardPages.SelectedTab = pageAboutSweep;
		}

		/// <summary>
		/// Processes previously collected sweeps: the chosen CSV files (named "Axis0 ..." or
		/// "Axis1 ...", as collection saves them) become the plants of their axis, then both axes
		/// are optimized into the project of the files.
		/// </summary>
		private void ButtonAnalyze_Click(object sender, EventArgs e)
		{
			// Multiple selection lets both axes' sweeps be picked in one dialog. Cancelling leaves
			// the current plants untouched.
			using (OpenFileDialog ofd = new OpenFileDialog()) {
				ofd.InitialDirectory = Paths.AutoTuner.ProjectsDir;
				ofd.Filter = "Frequency sweeps|*.csv|All files|*.*";
				ofd.Multiselect = true;
				if (ofd.ShowDialog() != DialogResult.OK) return;
				AnalyzeSweepFiles(ofd.FileNames);
			}
		}

		private void AnalyzeSweepFiles(string[] files)
		{
			// Both forms are emptied first, so sweeps from an earlier collection or analysis do
			// not mix with the chosen files.
			_axisGraphicalTuningForm[0].ClearAllPlants();
			_axisGraphicalTuningForm[1].ClearAllPlants();
			foreach (string file in files) {
				// Only a file name beginning with "Axis1" goes to axis 1. Every other name goes to
				// axis 0, including names that match neither prefix.
				int axis = Path.GetFileName(file).StartsWith("Axis1") ? 1 : 0;
				_axisGraphicalTuningForm[axis].AddPlant(PlantSweep.FromCsv(file));
				// The project name is the name of each file's grandparent folder: for
				// "Projects/MyScope/Sweeps/Axis1 a.csv" it is "MyScope". With several files the
				// last one decides, and the tuning files are saved under that project.
				_projectNameFilenameSafe = Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(file)));
			}

			OptimizeBothAxes();
		}

		/// <summary>
		/// Shows the analyze page and optimizes both axes into their tuning files. The flag makes
		/// any timer tick delivered meanwhile return at once, and the finally clears it even if
		/// optimization throws.
		/// </summary>
		private void OptimizeBothAxes()
		{
			// Selecting the analyze page builds no collection script; only selecting the collect
			// page does that.
			wizardPages.SelectedTab = pageAnalyze;
			try {
				_isRunningOptimization = true;
				OptimizeAndSaveToFile(0);
				OptimizeAndSaveToFile(1);
			} finally {
				_isRunningOptimization = false;
			}
		}

		/// <summary>
		/// Reads App.Mount.Geometry, so callers must set the geometry first. Equatorial draws the
		/// wedge with a 30-degree polar altitude and lowers the base by 25; any other geometry
		/// draws the mount upright at 90 degrees with no wedge.
		/// </summary>
		private void Update3dMountDisplay()
		{
			if (App.Mount.Geometry == MountType.Equatorial) {
				_l500Drawer.PolarAltitudeDegs = 30;
				_l500Drawer.ShowWedge = true;
				_l500Drawer.BaseY = -25;
			} else {
				_l500Drawer.PolarAltitudeDegs = 90;
				_l500Drawer.ShowWedge = false;
				_l500Drawer.BaseY = 0;
			}

			viewer3D.Invalidate();
		}

		/// <summary>
		/// MakeCurrent comes before any drawing so the calls target this viewer's context. The
		/// ground plane is drawn before the mount, and SwapBuffers comes last to present the
		/// finished frame.
		/// </summary>
		private void Viewer3D_Paint(object sender, PaintEventArgs e)
		{
			viewer3D.MakeCurrent();
			viewer3D.Clear();
			viewer3D.PositionCamera();
			_planeDrawer.Draw();
			_l500Drawer.Draw();
			viewer3D.SwapBuffers();
		}

		/// <summary>
		/// Reads the line holding the caret and takes its first two comma-separated fields as axis
		/// 0 and axis 1 degrees. Any failure hides the viewer instead of throwing, for example an
		/// empty line, a single field or a non-number.
		/// </summary>
		private void PreviewSelectedLinePosition()
		{
			double axis0Degs, axis1Degs;

			try {
				int lineIndex = textBoxPositions.GetLineFromCharIndex(textBoxPositions.SelectionStart);
				string line = textBoxPositions.Lines[lineIndex];
				string[] lineSplit = line.Split(new char[] { ',' });

				axis0Degs = StringUtil.ParseDoubleStrict(lineSplit[0]);
				axis1Degs = StringUtil.ParseDoubleStrict(lineSplit[1]);
			} catch {
				viewer3D.Visible = false;
				return;
			}

			viewer3D.Visible = true;
			// This mapping puts axis 0 = 180 at -45, the starting view set in Setup3dViewer; 270
			// maps to 45.
			_l500Drawer.AzmDegsCwFromNoWrap = -45 + axis0Degs - 180;
			_l500Drawer.AltDegs = axis1Degs;
			viewer3D.Invalidate();
		}

		/// <summary>
		/// Formats the status last fetched by App.Mount.GetStatus into the details text for both
		/// axes. The tick calls GetStatus just before this method. Each axis's position error is
		/// also shown in arcseconds on the advanced panel.
		/// </summary>
		public void ReportMountStatus()
		{
			Mount m = App.Mount;

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < 2; i++) {
				MountAxisStatus ax = m.AxisStatus[i];
				sb.AppendLine(String.Format("Axis{0} ({1})", i, m.AxisName(i)));
				sb.AppendLine(String.Format("  Motor enabled: {0}", ax.IsMotorEnabled));
				sb.AppendLine(String.Format("  Position: {0:0.00000} degs ({1} counts)", ax.Pos.Degs, ax.PosTicks));
				sb.AppendLine(String.Format("  Pos error: {0} ({1} counts)", ax.PosError.ToStringWithUnits(2), ax.PosErrorTicks));
				sb.AppendLine(String.Format("  Current: {0:0.000} amps", ax.CurrentAmps));

			}

			_detailsForm.SetText(sb.ToString());

			labelAxis0PosError.Text = string.Format("{0:0.00} arcsec", m.AxisStatus[0].PosError.TotalArcsec);
			labelAxis1PosError.Text = string.Format("{0:0.00} arcsec", m.AxisStatus[1].PosError.TotalArcsec);
		}

		/// <summary>
		/// Rebuilt on every tick, so a change made in the connection dialog shows within one tick.
		/// For an L-Series mount USB is the default; "ethernet" shows the IP address and "serial"
		/// shows both ports joined by a slash, such as "COM3/COM4". Otherwise the controller choice
		/// is checked in the order Maestro, then TalsaRen, then direct UDP with both axis
		/// addresses.
		/// </summary>
		private void SetSelectedMountLabel()
		{
			if (App.Settings.Mount.Value == MountInterface.LMount) {
				string connectionInfo = "USB";
				if (App.Settings.LMountConnectionMethod == "ethernet") {
					connectionInfo = App.Settings.LMountIPAddress.Value;
				} else if (App.Settings.LMountConnectionMethod == "serial") {
					connectionInfo = App.Settings.LMountSerialPort1.Value + "/" + App.Settings.LMountSerialPort2.Value;
				}

				labelSelectedMount.Text = "L-Series mount (" + connectionInfo + ")";
			} else {
				if (App.Settings.UseMaestro) {
					labelSelectedMount.Text = $"T600 / RC700 / WELVARIA with Maestro controller ({App.Settings.MaestroIpAddress.Value})";
				} else if (App.Settings.UseTalsaRen) {
					labelSelectedMount.Text = $"T600 / RC700 / WELVARIA with ECat controller ({App.Settings.TalsaRenIpAddress.Value})";
				} else {
					labelSelectedMount.Text = $"T600 / RC700 / WELVARIA direct ({App.Settings.UdpIpAddressAxis0.Value} and {App.Settings.UdpIpAddressAxis1.Value})";
				}
			}
		}

		/// <summary>
		/// Drives the live application on the UI thread. Each tick first refreshes the buttons and
		/// mount label, then polls status and redraws when connected, then drops the script if
		/// disconnected. Last, it either advances the running script by one Step and updates its
		/// progress, or, with no running script, re-enables the collect-page controls.
		/// </summary>
		private void TimerRefresh_Tick(object sender, EventArgs e)
		{
			if (_isRunningOptimization) return;

			EnableDisableControls();
			SetSelectedMountLabel();

			if (App.Mount.IsConnected) {
				try {
					// A failed status poll is treated as a lost connection: the mount is
					// disconnected, the error shown and the wizard returned to the start page. The
					// disconnected check below then discards any running script.
					App.Mount.GetStatus();
				} catch (Exception ex) {
					App.Mount.Disconnect();

					ThemedMessageBox.ShowError("Error communicating with mount: " + ex.Message, "Mount error");
					wizardPages.SelectedTab = pageStart;
				}

				ReportMountStatus();

				// Don't redraw too often because it apparently interferes with multithreaded communication stuff
				if (_timeSinceLastRedraw.ElapsedMilliseconds > 200) {
					// With preview checked, the view follows the caret line in the position list.
					// Otherwise it mirrors the live axis positions with the same azimuth mapping.
					if (checkBoxPreviewPosition.Checked) {
						PreviewSelectedLinePosition();
					} else {
						viewer3D.Visible = _useViewer3d;

						_l500Drawer.AltDegs = App.Mount.AxisStatus[1].Pos.Degs;
						_l500Drawer.AzmDegsCwFromNoWrap = -45 + App.Mount.AxisStatus[0].Pos.Degs - 180;
						viewer3D.Invalidate();
					}

					// Restarted only after a redraw, so the 200 ms interval counts from the last
					// drawn frame, not from the last tick.
					_timeSinceLastRedraw.Restart();
				}

			}

			// Any disconnect abandons the current collection, whether from the button or a failed
			// status poll. Begin, or entering the collect page again, builds a new script.
			if (!App.Mount.IsConnected) {
				App.DataCollectionScript = null;
			}

			// A suspended script is handled like no script: the idle branch re-enables Begin and
			// Back and disables Stop.
			if (App.DataCollectionScript != null && !App.DataCollectionScript.IsSuspended) {
				buttonCollectNext.Enabled = false;
				buttonBegin.Enabled = false;
				buttonStopCollection.Enabled = true;
				buttonCollectBack.Enabled = false;

				DataCollectionScript script = App.DataCollectionScript;
				bool result;
				try {
					// Step runs once per tick, so collection advances at the timer rate. An
					// exception ends the run, shows the error and returns to the start page, and
					// the early return skips this tick's progress updates.
					result = script.Step();
				} catch (Exception scriptException) {
					_log.Error(scriptException, "Error in data collection script");
					App.DataCollectionScript = null;
					ThemedMessageBox.Show("Error performing scan: " + scriptException.Message, "Data Collection Error", MessageBoxButtons.OK, MessageBoxIcon.None, null);
					wizardPages.SelectedTab = pageStart;
					return;
				}

				// The local reference keeps feeding the progress widgets below after
				// App.DataCollectionScript is cleared, so the final percentage and elapsed time
				// stay on screen. Only Complete status leads to optimization; other end states
				// clear the script without optimizing.
				if (!result) {
					// Script has completed
					App.DataCollectionScript = null;
					if (script.Status == DataCollectionStatus.Complete) {
						// The send button and advanced panel are disabled around the optimization
						// and re-enabled once both axes finish.
						menuButtonSendToMount.Enabled = false;
						panelAnalysisAdvancedControls.Enabled = false;
						// Both axes are optimized synchronously on the UI thread inside this tick.
						OptimizeBothAxes();
						menuButtonSendToMount.Enabled = true;
						panelAnalysisAdvancedControls.Enabled = true;
					}
				}

				sweepProgressReportControl.RefreshProgressReport();

				// Update the progress reporting
				double progress = script.TotalProgressPercent;
				// The cast truncates, so 99.9 shows as 99 on the bar while the label shows
				// "99.90%". ProgressBar rejects values outside its default 0 to 100 range, so
				// TotalProgressPercent must stay within it.
				progressBarTotalProgress.Value = (int)progress;
				labelAllSweepProgress.Text = String.Format("All sweeps: {0:0.00}%", progress);

				// The homing warning stays visible until the script reports homed. Each tick
				// recentres it above the viewer's bottom edge: with the viewer at Left 320 and
				// Width 278 and the label 220 wide, Left becomes 320 + 29 = 349.
				labelPositionMayBeWrong.Visible = !script.IsHomed;
				labelPositionMayBeWrong.Top = viewer3D.Bottom - labelPositionMayBeWrong.Height - 20;
				labelPositionMayBeWrong.Left = viewer3D.Left + (viewer3D.Width - labelPositionMayBeWrong.Width) / 2;
				labelPositionMayBeWrong.BringToFront();

				// A TimeSpan custom format with escaped letters: 1 hour 5 minutes 7 seconds prints
				// "1h 05m 07s". The "h" specifier gives only the hours component, so whole days
				// are not shown.
				string elapsedTime = script.RunningTime.Elapsed.ToString("h\\h\\ mm\\m\\ ss\\s");
				_elapsedTimeTemplate.Set(elapsedTime);

				// A failure can also arrive through Status rather than an exception. It is logged
				// and shown, and the wizard returns to the start page.
				if (script.Status == DataCollectionStatus.Failed) {
					App.DataCollectionScript = null;
					_log.Error(script.ErrorMessage);
					ThemedMessageBox.ShowError(script.ErrorMessage, "Error occurred");
					wizardPages.SelectedTab = pageStart;
				}
			} else {
				// Next is enabled once either tuning form holds a sweep, for example after a run
				// that scanned only axis 0.
				panelOptimizeAndSend.Enabled = true;
				bool areAnyPlants = _axisGraphicalTuningForm[0].NumPlants > 0 || _axisGraphicalTuningForm[1].NumPlants > 0;
				buttonCollectNext.Enabled = areAnyPlants;
				buttonBegin.Enabled = true;
				buttonStopCollection.Enabled = false;
				buttonCollectBack.Enabled = true;
			}
		}

		/// <summary>
		/// Parses the position list into one experiment per non-blank line and throws
		/// FormatException naming the offending line. For "180, 50, 1, 100, 2, 1250" it yields axis
		/// 0 at 180 degrees, axis 1 at 50, scan axis 1, 100 points, from 2 to 1250. A seventh field
		/// sets a custom current, and fields past the seventh are ignored. The adaptive flag comes
		/// from the checkbox and is the same for every line.
		/// </summary>
		private List<Experiment> GetExperimentList()
		{
			List<Experiment> experiments = new List<Experiment>();

			var lines = textBoxPositions.Lines;
			foreach (string lineOrig in lines) {
				string line = lineOrig.Trim();
				if (line.Length == 0) continue;

				var splitLine = line.Split(new char[] { ',' });
				// A line with fewer than six fields is rejected before any number is parsed.
				if (splitLine.Length < 6) {
					throw new FormatException("Line needs 6 fields: '" + lineOrig + "'");
				}

				bool parsedAz, parsedAlt, parsedAxis, parsedNumFreqs, parsedStartFreq, parsedEndFreq;

				double az, alt, startFreq, endFreq;
				int axis, numFreqs;
				parsedAz = StringUtil.TryParseDoubleStrict(splitLine[0], out az);
				parsedAlt = StringUtil.TryParseDoubleStrict(splitLine[1], out alt);
				parsedAxis = int.TryParse(splitLine[2], out axis);
				parsedNumFreqs = int.TryParse(splitLine[3], out numFreqs);
				parsedStartFreq = StringUtil.TryParseDoubleStrict(splitLine[4], out startFreq);
				parsedEndFreq = StringUtil.TryParseDoubleStrict(splitLine[5], out endFreq);
				bool hasCustomCurrent = false;
				double customCurrentAmps = 0;
				
				// The optional current is checked before the required fields, so a line with both
				// a bad altitude and a bad current reports the current.
				if (splitLine.Length > 6) {
					try {
						customCurrentAmps = StringUtil.ParseDoubleStrict(splitLine[6]);
						hasCustomCurrent = true;
					} catch (Exception) {
						throw new FormatException("Invalid number for custom current on line: '" + lineOrig + "'");
					}
				}

				// Checks run in this order, and the first one that fails names the error. The only
				// ranges checked are axis 0 from -160 to 520 inclusive, axis 1 at most 90, and
				// scan axis exactly 0 or 1.
				if (!parsedAlt) {
					throw new FormatException("Invalid number for altitude on line: '" + lineOrig + "'");
				}
				if (!parsedAz) {
					throw new FormatException("Invalid number for azimuth on line: '" + lineOrig + "'");
				}
				if (az < -160 || az > +520) {
					throw new FormatException("Axis0 position must be between -160 and 520 on line: '" + lineOrig + "'");
				}
				if (alt > 90) {
					throw new FormatException("Axis1 position must be less than 90 on line: '" + lineOrig + "'");
				}
				if (!parsedAxis) {
					throw new FormatException("Invalid number for axis on line: '" + lineOrig + "'");
				}
				if (!(axis == 0 || axis == 1)) {
					throw new FormatException("Axis number must be 0 or 1 on line: '" + lineOrig + "'");
				}
				if (!parsedNumFreqs) {
					throw new FormatException("Invalid number of frequencies on line: '" + lineOrig + "'");
				}
				if (!parsedStartFreq) {
					throw new FormatException("Invalid start frequency on line: '" + lineOrig + "'");
				}
				if (!parsedEndFreq) {
					throw new FormatException("Invalid end frequency on line: '" + lineOrig + "'");
				}

				Experiment ex = new Experiment() {
					Axis0Degs = az,
					Axis1Degs = alt,
					AxisToScan = axis,
					NumPoints = numFreqs,
					StartFreqHz = startFreq,
					EndFreqHz = endFreq,
					DoAdaptiveResampling = checkBoxAdaptiveSampling.Checked,
					HasCustomCurrent = hasCustomCurrent,
					CustomCurrentAmps = customCurrentAmps
				};

				experiments.Add(ex);
			}

			return experiments;
		}

		/// <summary>
		/// Builds a script only when none is held, such as after a completed or failed run or a
		/// disconnect has cleared it. Entering the collect page also builds one.
		/// </summary>
		private void ButtonBegin_Click(object sender, EventArgs e)
		{
			if (App.DataCollectionScript == null) {
				SetupDataCollectionScript();
			}
		}

		private void ButtonStopCollection_Click(object sender, EventArgs e)
		{
			if (App.DataCollectionScript != null) {
				// Only requests cancellation; App.DataCollectionScript is not cleared here.
				App.DataCollectionScript.Cancel();
			}
		}

		/// <summary>
		/// Axis names come from App.Mount and so depend on the geometry; both geometry buttons run
		/// this again.
		/// </summary>
		private void UpdateAxisLabels()
		{
			string axis0Name = App.Mount.AxisName(0);
			string axis1Name = App.Mount.AxisName(1);

			_scanAxis0OnlyLabelTemplate.Set("axis0", axis0Name);
			_scanAxis1OnlyLabelTemplate.Set("axis1", axis1Name);

			_optimizeAxis0LabelTemplate.Set("axis0", axis0Name);
			_optimizeAxis1LabelTemplate.Set("axis1", axis1Name);
		}

		private void ButtonApplyTuning_Click(object sender, EventArgs e)
		{
			wizardPages.SelectedTab = tabPageRestore;
		}

		/// <summary>
		/// Reads both controllers first; if either read fails, the error is shown and the wizard
		/// stays on the start page. Otherwise it proposes file names under one timestamped folder,
		/// clears any earlier backup status and opens the backup page. Nothing is written until
		/// Start backup is pressed.
		/// </summary>
		private void ButtonBackUpTuning_Click(object sender, EventArgs e)
		{
			try {
				_axis0BackupParameters = ElmoTuningParameters.FromController(App.Mount.Axis0);
				_axis1BackupParameters = ElmoTuningParameters.FromController(App.Mount.Axis1);
			} catch (Exception ex) {
				ThemedMessageBox.ShowError("Error reading parameters: " + ex.Message, "Error", MessageBoxButtons.OK, this);
				return;
			}

			// Create a path for the backup file
			string filenameTimestamp = Timestamp.Now.YearToSecond_FilenameSafe();
			string dirName = filenameTimestamp;

			// Both names share one timestamp and embed the gains: a velocity gain of 0.0123
			// appears as "V=0.01", while the position gain uses default formatting.
			string axis0Filename = String.Format("Axis0 {0} V={1:0.00} P={2}.tprm", filenameTimestamp, _axis0BackupParameters.VelocityGain, _axis0BackupParameters.PositionGain);
			string axis1Filename = String.Format("Axis1 {0} V={1:0.00} P={2}.tprm", filenameTimestamp, _axis1BackupParameters.VelocityGain, _axis1BackupParameters.PositionGain);

			string axis0Path = Path.Combine(dirName, axis0Filename);
			string axis1Path = Path.Combine(dirName, axis1Filename);

			textBoxBackupAxis0Filename.Text = Paths.AutoTuner.BackupParamFile(axis0Path);
			textBoxBackupAxis1Filename.Text = Paths.AutoTuner.BackupParamFile(axis1Path);

			// Hides the status and link left from an earlier backup so they do not describe the
			// new one.
			labelBackupStatus.Visible = false;
			linkLabelNavigateToBackupDirectory.Visible = false;

			wizardPages.SelectedTab = pageBackup;
		}

		/// <summary>
		/// Enables Send for this axis after optimizing. Send transmits whatever that axis form's
		/// grid holds.
		/// </summary>
		private void ButtonOptimizeAxis0_Click(object sender, EventArgs e)
		{
			OptimizeAndSaveToFile(0);
			buttonSendAxis0.Enabled = true;
		}

		private void ButtonOptimizeAxis1_Click(object sender, EventArgs e)
		{
			OptimizeAndSaveToFile(1);
			buttonSendAxis1.Enabled = true;
		}

		/// <summary>
		/// Optimizes one axis from its form's plants and saves the result. With no plants, the
		/// progress item is marked Finished at 0% and the method returns without touching the send
		/// flags. Otherwise it optimizes the velocity loop and then the position loop, each with a
		/// 13 dB gain margin and 100000 iterations, and reads the results from the form's grid.
		/// </summary>
		private void OptimizeAndSaveToFile(int axisNum)
		{
			ucProgressReportItem analysisReportItem = progressReportAxis0Analysis;
			if (axisNum == 1) analysisReportItem = progressReportAxis1Analysis;
			ElmoGraphicalTuningForm form = _axisGraphicalTuningForm[axisNum];

			if (form.NumPlants == 0) {
				Log($"No data to optimize for axis {axisNum}");
				analysisReportItem.DetailText = "No data to analyze";
				analysisReportItem.ProgressPercent = 0;
				analysisReportItem.ProgressState = TalviRen.Scripting.ProgressReportItemState.Finished;
				return;
			}

			analysisReportItem.ProgressState = TalviRen.Scripting.ProgressReportItemState.Running;
			analysisReportItem.ProgressPercent = 0;
			analysisReportItem.ProgressIsIndeterminate = true;

			// Both bounds are 1, so the loop runs exactly once, with one notch filter.
			const int firstNotch = 1;
			const int lastNotch = 1;
			for (int numVelocityNotches = firstNotch; numVelocityNotches <= lastNotch; numVelocityNotches++) {
				Log($"Optimizing axis{axisNum} velocity loop (notch={numVelocityNotches})...");
				form.GainMarginDb = 13;
				form.NumOptimizationIterations = 100000;
				form.NumNotchFilters = numVelocityNotches;
				form.OptimizeVelocityLoopRandom();
				ElmoTuningParameters ctp = _axisGraphicalTuningForm[axisNum].DataGridToTuningParameters();
				// The gain is logged scaled by 10000, so 0.00123 prints as "12.3000".
				Log(string.Format("Vel gain: {0:0.0000}", ctp.VelocityGain * 10000.0));
			}

			Log($"Optimizing axis{axisNum} position loop...");
			form.GainMarginDb = 13;
			form.NumOptimizationIterations = 100000;
			form.OptimizePositionLoopRandom();

			ElmoTuningParameters tp = _axisGraphicalTuningForm[axisNum].DataGridToTuningParameters();
			string ts = Timestamp.Now.YearToMillisecond_FilenameSafe();
			// The millisecond timestamp keeps repeated optimizations from overwriting each other's
			// files in the project folder.
			string tuningParamFilenameLeaf = $"Axis{axisNum} tuning parameters {ts}.tprm";
			string tuningFilename = Paths.AutoTuner.TuningParam(_projectNameFilenameSafe, tuningParamFilenameLeaf);
			try {
				PathUtil.EnsureDirectoryExistsForFile(tuningFilename);
				tp.Save(tuningFilename);
			} catch (Exception ex) {
				string errMessage = "Error saving tuning parameters to " + tuningFilename + ": " + ex.Message;
				_log.Error(ex, errMessage);
				ThemedMessageBox.ShowError(errMessage);
			}

			Log($"Axis{axisNum} optimization finished");
			analysisReportItem.ProgressState = TalviRen.Scripting.ProgressReportItemState.Finished;
			analysisReportItem.ProgressPercent = 100;
			analysisReportItem.ProgressIsIndeterminate = false;
			// These flags feed the Done warning and the send-to-mount button; an axis that is
			// ready but not sent triggers the warning.
			_axisHasParametersToSend[axisNum] = true;
			_hasSentParameters[axisNum] = false;
		}

		/// <summary>
		/// Wraps the send so a controller error is logged and shown instead of escaping the click
		/// handler.
		/// </summary>
		private void ButtonSendAxis0_Click(object sender, EventArgs e)
		{
			try {
				SendOptimizedParameters(0);
			} catch (Exception ex) {
				string errorMsg = "Error sending parameters to axis 0: " + ex.Message;
				_log.Error(ex, errorMsg);
				ThemedMessageBox.ShowError(errorMsg, "Error");
			}
		}

		private void ButtonSendAxis1_Click(object sender, EventArgs e)
		{
			try {
				SendOptimizedParameters(1);
			} catch (Exception ex) {
				string errorMsg = "Error sending parameters to axis 1: " + ex.Message;
				_log.Error(ex, errorMsg);
				ThemedMessageBox.ShowError(errorMsg, "Error");
			}
		}

		/// <summary>
		/// Reads parameters from the axis form's grid, so any edits made in the graphical form are
		/// what get sent, then saves them to the controller's flash. The sent flag is set only
		/// after both steps succeed, and exceptions propagate to the caller.
		/// </summary>
		private void SendOptimizedParameters(int axisNum)
		{
			var mount = App.Mount;
			Log($"Sending optimized parameters to axis {axisNum}");

			ElmoTuningParameters tp = _axisGraphicalTuningForm[axisNum].DataGridToTuningParameters();
			tp.SendToController(mount.Axis[axisNum]);
			Log("Saving settings to flash memory");
			ElmoController.SaveToFlash(mount.Axis[axisNum]);

			_hasSentParameters[axisNum] = true;

			Log("Done");
		}

		private void ButtonSettings3Back_Click(object sender, EventArgs e)
		{
			wizardPages.SelectedTab = pageCollectSettings2;
		}

		/// <summary>
		/// The list is parsed here only to catch format errors and an empty list before leaving the
		/// page. SetupDataCollectionScript parses it again when the collect page opens.
		/// </summary>
		private void ButtonSettings3Next_Click(object sender, EventArgs e)
		{
			try {
				var exs = GetExperimentList();
				if (exs.Count == 0) {
					ThemedMessageBox.ShowError("Please specify at least one frequency sweep position", "", MessageBoxButtons.OK, null);
					return;
				}
			} catch (Exception ex) {
				ThemedMessageBox.ShowError(ex.Message, "", MessageBoxButtons.OK, null);
				return;
			}

			// Unchecking preview makes the tick draw the live mount position on the collect page
			// instead of the caret line.
			checkBoxPreviewPosition.Checked = false;
			wizardPages.SelectedTab = pageCollect;
		}

		/// <summary>
		/// Fires on every page change, including changes made in code. Each time the collect page
		/// is selected, a new script replaces any earlier one and both tuning forms lose their
		/// plants.
		/// </summary>
		private void WizardPages_SelectedIndexChanged(object sender, EventArgs e)
		{
			TabPage activeTabPage = wizardPages.SelectedTab;
			if (activeTabPage == pageCollect || activeTabPage == pageCollectSettings3) {
				ShowViewer3DOnPage(activeTabPage);
			}

			if (activeTabPage == pageCollect) {
				SetupDataCollectionScript();
			}
		}

		/// <summary>
		/// Builds the collection script from the position list, creates the project folder named by
		/// _projectNameFilenameSafe, wires script events to the log and tuning forms, and copies
		/// the advanced settings. Those settings are read only here, so later changes in the
		/// advanced dialog affect only the next script. A parse error or folder failure shows an
		/// error and leaves App.DataCollectionScript as it was.
		/// </summary>
		private void SetupDataCollectionScript()
		{
			List<Experiment> exs;
			try {
				exs = GetExperimentList();
			} catch (Exception ex) {
				ThemedMessageBox.ShowError(ex.Message, "Experiment error");
				return;
			}

			string projDir = Paths.AutoTuner.ProjectDir(_projectNameFilenameSafe);
			try {
				_log.Error("Creating project directory " + projDir);
				PathUtil.EnsureDirectoryExists(projDir);
			} catch (Exception ex) {
				_log.Error(ex, "Unable to create directory " + projDir);
				ThemedMessageBox.ShowError("Unable to create directory " + projDir + ": " + ex.Message, "Error");
				return;
			}

			Log("Creating new script");

			// Possible memory leak if old script isn't disposed, but there might be consequences to disposing it
			App.DataCollectionScript = new DataCollectionScript();
			App.DataCollectionScript.ProjectName = _projectNameFilenameSafe;
			App.DataCollectionScript.ReportStatus += Log;
			App.DataCollectionScript.ProgressReport = _progressReport;

			// HasPlant keeps a sweep reported more than once from being added twice. The plot is
			// redrawn on every sample either way.
			App.DataCollectionScript.CollectedNewSample += (axisIndex, plantSweep) => {
				var form = _axisGraphicalTuningForm[axisIndex];
				if (!form.HasPlant(plantSweep)) {
					form.AddPlant(plantSweep);
				}
				form.PlotLoadedPlants();
			};

			// A finished sweep enables the optimize button for its axis: index 0 enables axis 0's
			// button, and any other index enables axis 1's.
			App.DataCollectionScript.SweepFinished += (axisIndex, plantSweep) => {
				if (axisIndex == 0) buttonOptimizeAxis0.Enabled = true; else buttonOptimizeAxis1.Enabled = true;
			};

			// Snapshot of the current application settings, taken once for this script.
			App.DataCollectionScript.LowQualityRetryCount = App.Settings.LowQualityRetryCount;
			App.DataCollectionScript.PeakSweepCurrentAmpsAxis0 = App.Settings.PeakSweepCurrentAmpsAxis0;
			App.DataCollectionScript.PeakSweepCurrentAmpsAxis1 = App.Settings.PeakSweepCurrentAmpsAxis1;
			App.DataCollectionScript.MaxSlewPositionErrorDegs = App.Settings.MaxSlewPositionErrorDegs;
			App.DataCollectionScript.MaxSlewVelocityErrorDegsPerSec = App.Settings.MaxSlewVelocityErrorDegs;
			App.DataCollectionScript.SkipHoming = App.Settings.SkipHoming;
			App.DataCollectionScript.SkipGenericParameters = App.Settings.SkipGenericParameters;

			App.DataCollectionScript.Axis0 = App.Mount.Axis0;
			App.DataCollectionScript.Axis1 = App.Mount.Axis1;
			App.DataCollectionScript.Experiments = exs;
			// The progress items are built after Experiments is assigned; the shared report
			// control then redraws them.
			App.DataCollectionScript.InitProgressReport();
			sweepProgressReportControl.RefreshProgressReport();

			// Cleared after wiring but before the first Step, so only sweeps from this run reach
			// the forms. The send flags are reset to match.
			_axisGraphicalTuningForm[0].ClearAllPlants();
			_axisGraphicalTuningForm[1].ClearAllPlants();

			_axisHasParametersToSend[0] = false;
			_axisHasParametersToSend[1] = false;
		}

		/// <summary>
		/// A WinForms control can have only one parent, so the viewer moves between the two pages
		/// that show it rather than being duplicated.
		/// </summary>
		private void ShowViewer3DOnPage(TabPage targetPage)
		{
			if (!_useViewer3d) {
				// We're not using OpenGL, so just leave it out entirely
				return;
			}

			// Ensure that the 3D viewer is on exactly one page

			Remove3DViewerFromAllPagesExcept(targetPage);

			// Added only when missing, so selecting the same page again neither re-adds nor logs.
			if (!targetPage.Controls.Contains(viewer3D)) {
				targetPage.Controls.Add(viewer3D);
				Log("Added 3-d viewer to page " + targetPage.Text);
			}
		}

		/// <summary>
		/// Passing null matches no page, so the viewer leaves both hosting pages.
		/// </summary>
		private void Remove3DViewerFromAllPages()
		{
			Remove3DViewerFromAllPagesExcept(null);
		}

		private void Remove3DViewerFromAllPagesExcept(TabPage targetPage)
		{
			// Only these two pages ever host the viewer.
			TabPage[] pages = new TabPage[] { pageCollectSettings3, pageCollect };
			foreach (TabPage page in pages) {
				if (page == targetPage) continue;

				if (page.Controls.Contains(viewer3D)) {
					page.Controls.Remove(viewer3D);
				}
			}
		}

		/// <summary>
		/// Rebuilds the position list from the axis choice, density, geometry and adaptive setting,
		/// overwriting any hand edits. It runs on each of those controls' change events and when a
		/// geometry is picked. Sweeps use 200 points, or 50 with adaptive sampling unless density
		/// is thorough. Axis 1 lines come before axis 0 lines: quick density with both axes and
		/// adaptive sampling gives "180, 45, 1, 50, 2, 1250" then "180, 45, 0, 50, 2, 1250".
		/// </summary>
		private void UpdatePositionPresets()
		{
			textBoxPositions.ReadOnly = false;

			bool scanAxis0 = radioScanAxis0Only.Checked || radioScanBothAxes.Checked;
			bool scanAxis1 = radioScanAxis1Only.Checked || radioScanBothAxes.Checked;
			bool scanQuick = radioScanQuick.Checked;
			bool scanNormal = radioScanNormal.Checked;
			bool scanThorough = radioScanThorough.Checked;
			// Geometry is read from App.Mount, so the geometry buttons set it before calling this.
			bool isEquatorial = (App.Mount.Geometry == MountType.Equatorial);
			bool isAdaptive = checkBoxAdaptiveSampling.Checked;
			int axis01NumPoints = 200;
			if (isAdaptive) {
				if (!scanThorough) {
					axis01NumPoints = 50;
				}
			}

			StringBuilder tests = new StringBuilder();
			Action<string> appendLine = (test) => tests.AppendLine(test);
			if (scanQuick) {
				if (scanAxis1) appendLine($"180, 45, 1, {axis01NumPoints}, 2, 1250");
				if (scanAxis0) appendLine($"180, 45, 0, {axis01NumPoints}, 2, 1250");
			} else if (scanNormal) {
				// Normal density with both axes gives 3 axis 1 lines and 5 axis 0 lines on an
				// equatorial mount, and 2 and 3 on alt-az.
				if (scanAxis1) {
					if (isEquatorial) {
						appendLine($"90, 45, 1, {axis01NumPoints}, 2, 1250");
						appendLine($"180, 45, 1, {axis01NumPoints}, 2, 1250");
						appendLine($"270, 45, 1, {axis01NumPoints}, 2, 1250");
					} else {
						appendLine($"180, 35, 1, {axis01NumPoints}, 2, 1250");
						appendLine($"180, 75, 1, {axis01NumPoints}, 2, 1250");
					}
				}

				if (scanAxis0) {
					if (isEquatorial) {
						appendLine($"180, 0, 0, {axis01NumPoints}, 2, 1250");
						appendLine($"180, 30, 0, {axis01NumPoints}, 2, 1250");
						appendLine($"180, 80, 0, {axis01NumPoints}, 2, 1250");

						appendLine($"90, 45, 0, {axis01NumPoints}, 2, 1250");
						appendLine($"270, 45, 0, {axis01NumPoints}, 2, 1250");
					} else {
						appendLine($"180, 20, 0, {axis01NumPoints}, 2, 1250");
						appendLine($"180, 50, 0, {axis01NumPoints}, 2, 1250");
						appendLine($"180, 80, 0, {axis01NumPoints}, 2, 1250");
					}
				}
			} else if (scanThorough) {
				// Thorough density gives 3 axis 1 lines. Axis 0 gets 8 lines, or 12 on an
				// equatorial mount with the extra 180/0 position and the three 270 positions.
				if (scanAxis1) {
					appendLine($"180, 20, 1, {axis01NumPoints}, 2, 1250");
					appendLine($"180, 50, 1, {axis01NumPoints}, 2, 1250");
					appendLine($"180, 80, 1, {axis01NumPoints}, 2, 1250");
				}

				if (scanAxis0) {
					if (isEquatorial) {
						appendLine($"180, 0, 0, {axis01NumPoints}, 2, 1250");
					}

					appendLine($"180, 15, 0, {axis01NumPoints}, 2, 1250");
					appendLine($"180, 30, 0, {axis01NumPoints}, 2, 1250");
					appendLine($"180, 45, 0, {axis01NumPoints}, 2, 1250");
					appendLine($"180, 60, 0, {axis01NumPoints}, 2, 1250");
					appendLine($"180, 75, 0, {axis01NumPoints}, 2, 1250");
					appendLine($"180, 89, 0, {axis01NumPoints}, 2, 1250");

					appendLine($"135, 50, 0, {axis01NumPoints}, 2, 1250");


					appendLine($"90, 50, 0, {axis01NumPoints}, 2, 1250");
					if (isEquatorial) {
						appendLine($"270, 0, 0, {axis01NumPoints}, 2, 1250");
						appendLine($"270, 50, 0, {axis01NumPoints}, 2, 1250");
						appendLine($"270, 80, 0, {axis01NumPoints}, 2, 1250");
					}
				}
			} else {
				// It's the custom one
				// Assume the textBoxPositions has already been properly filled in
			}

			// The box is left untouched when nothing was generated, so text already in it
			// survives.
			if (tests.Length > 0)
				textBoxPositions.Text = tests.ToString();
			textBoxPositions.SelectionLength = 0;
		}

		private void RadioScanBothAxes_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePositionPresets();
		}

		private void RadioScanAxis0Only_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePositionPresets();
		}

		private void RadioScanAxis1Only_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePositionPresets();
		}

		private void RadioScanQuick_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePositionPresets();
		}

		private void RadioScanNormal_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePositionPresets();
		}

		private void RadioScanThorough_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePositionPresets();
		}

		private void RadioScanCustom_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePositionPresets();
		}

		private void checkBoxAdaptiveSampling_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePositionPresets();
		}

		/// <summary>
		/// SetAltAzMount is shared with the about page, which skips the geometry page for UDP
		/// mounts.
		/// </summary>
		private void ButtonAltAz_Click(object sender, EventArgs e)
		{
			SetAltAzMount();
		}

		/// <summary>
		/// Geometry is set first because the display, axis labels and presets all read it.
		/// </summary>
		private void SetAltAzMount()
		{
			App.Mount.Geometry = MountType.AltAz;
			Update3dMountDisplay();
			UpdateAxisLabels();
			UpdatePositionPresets();
			wizardPages.SelectedTab = pageCollectSettings2;
		}

		private void ButtonEquatorial_Click(object sender, EventArgs e)
		{
			// Same sequence as SetAltAzMount, with the equatorial geometry.
			App.Mount.Geometry = MountType.Equatorial;
			Update3dMountDisplay();
			UpdateAxisLabels();
			UpdatePositionPresets();
			wizardPages.SelectedTab = pageCollectSettings2;
		}

		private void TextBoxPositions_TextChanged(object sender, EventArgs e)
		{
			UpdateEstimatedTimeForAllExperiments();
		}

		private void UpdateEstimatedTimeForAllExperiments()
		{
		}

		private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void ShowAxis0TuningAnalysisToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_axisGraphicalTuningForm[0].Show();
		}

		private void ShowAxis1TuningAnalysisToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_axisGraphicalTuningForm[1].Show();
		}

		private void ButtonSettings2Back_Click(object sender, EventArgs e)
		{
			wizardPages.SelectedTab = pageCollectSettings1;
		}

		/// <summary>
		/// Turns the payload name into a unique, filename-safe project name and moves on. The name
		/// is stored only after the folder is shown to be creatable.
		/// </summary>
		private void ButtonSettings2Next_Click(object sender, EventArgs e)
		{
			string payloadName = textBoxFullPayloadName.Text;

			// A name that is empty or whitespace after invalid characters are removed is refused.
			string testProjectName = PathUtil.CreateValidFilename(payloadName).Trim();
			if (String.IsNullOrWhiteSpace(testProjectName)) {
				ThemedMessageBox.Show("Please enter a name for this tuning project", "Missing project name");
				return;
			}

			// Find a directory name that doesn't exist
			string dateString = DateTime.Now.ToString("yyyy-MM-dd");
			// Tries "<date> name", then "<date> name (1)" and so on up to " (998)", taking the
			// first candidate with no file or folder at its path. For example, if "<date> MyScope
			// (AltAz)" exists, the next try is "<date> MyScope (AltAz) (1)".
			string projectNameFilenameSafe = "";
			string projectDir = "";
			const int maxNumTries = 999;
			for (int i = 0; i < maxNumTries; i++) {
				string suffix = "";
				if (i > 0) {
					suffix = $" ({i})";
				}

				projectNameFilenameSafe = dateString + " " + testProjectName + suffix;
				projectDir = Paths.AutoTuner.ProjectDir(projectNameFilenameSafe);
				if (File.Exists(projectDir) || Directory.Exists(projectDir)) {
					continue;
				}
				else {
					break;
				}
			}

			// Make sure the directory can be created
			try {
				// The folder is created and then deleted only to prove it can be made.
				// SetupDataCollectionScript creates it for real when collection is set up.
				PathUtil.EnsureDirectoryExists(projectDir);
				Directory.Delete(projectDir);
			} catch (Exception ex) {
				_log.Error(ex, $"Error creating '{projectDir}'");
				ThemedMessageBox.ShowError($"Error creating '{projectDir}': {ex.Message}");
				return;
			}

			// Hooray, it worked. Store the filename-safe project name and advance to the next page.
			_projectNameFilenameSafe = projectNameFilenameSafe;
			wizardPages.SelectedTab = pageCollectSettings3;
		}

		private void ButtonCollectNext_Click(object sender, EventArgs e)
		{
			wizardPages.SelectedTab = pageAnalyze;
		}

		private void ShowdetailsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_detailsForm.Show();
		}

		private void ComboBoxTelescope_TextChanged(object sender, EventArgs e)
		{
			UpdatePayloadName();
		}

		/// <summary>
		/// Composes "telescope, accessories, notes", makes it filename-safe and adds a geometry
		/// suffix, overwriting the full-name box. For telescope "MyScope", Camera, other
		/// "spectrometer" and notes "rebalanced" on an alt-az mount it gives "MyScope, Camera,
		/// spectrometer, rebalanced (AltAz)". It runs from the constructor and the payload fields'
		/// change handlers.
		/// </summary>
		private void UpdatePayloadName()
		{
			string telescope = comboBoxTelescope.Text.Trim();
			string accessories = "";
			string other = textBoxOtherAccessories.Text.Trim();
			// "No accessories" applies only when None is chosen and the other box is empty. With
			// None chosen and other text present, only the other text is used.
			if (radioAccessoriesNone.Checked && other == "") {
				accessories = "No accessories";
			} else if (radioAccessoriesCamera.Checked) {
				accessories = "Camera";
			} else if (radioAccessoriesEyepiece.Checked) {
				accessories = "Eyepiece";
			}

			if (other != "") {
				if (accessories != "") {
					accessories += ", ";
				}

				accessories += other;
			}

			string name = telescope;
			if (accessories.Trim() != "") {
				name += ", " + accessories;
			}

			string notes = textBoxPayloadNotes.Text.Trim();
			if (notes != "") {
				name += ", " + notes;
			}

			string safeName = PathUtil.CreateValidFilename(name).Trim();
			if (safeName != "") {
				// The suffix reflects App.Mount.Geometry at the time of this call, and an empty
				// name gets no suffix.
				if (App.Mount.Geometry == MountType.AltAz) {
					safeName += " (AltAz)";
				} else if (App.Mount.Geometry == MountType.Equatorial) {
					safeName += " (EQ)";
				}
			}

			textBoxFullPayloadName.Text = safeName;
		}

		private void TextBoxOtherAccessories_TextChanged(object sender, EventArgs e)
		{
			UpdatePayloadName();
		}

		private void TextBoxPayloadNotes_TextChanged(object sender, EventArgs e)
		{
			UpdatePayloadName();
		}

		private void RadioAccessoriesNone_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePayloadName();
		}

		private void RadioAccessoriesCamera_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePayloadName();
		}

		private void RadioAccessoriesEyepiece_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePayloadName();
		}

		private void RadioAccessoriesOther_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePayloadName();
		}

		/// <summary>
		/// These buttons send raw command strings to one axis session. The restore path logs the
		/// "MO=0" form as disabling the motor before it sends parameters.
		/// </summary>
		private void ButtonAxis0MotorOn_Click(object sender, EventArgs e)
		{
			App.Mount.Axis0.SendCommand("MO=1");
		}

		private void ButtonAxis0MotorOff_Click(object sender, EventArgs e)
		{
			App.Mount.Axis0.SendCommand("MO=0");
		}

		private void ButtonAxis1MotorOn_Click(object sender, EventArgs e)
		{
			App.Mount.Axis1.SendCommand("MO=1");
		}

		private void ButtonAxis1MotorOff_Click(object sender, EventArgs e)
		{
			App.Mount.Axis1.SendCommand("MO=0");
		}

		private void ButtonAxis0Bump_Click(object sender, EventArgs e)
		{
			BumpAxis(App.Mount.Axis0);
		}

		private void ButtonAxis1Bump_Click(object sender, EventArgs e)
		{
			BumpAxis(App.Mount.Axis1);
		}

		/// <summary>
		/// Drives the axis with a 1 amp, 10 Hz sine in current control for one second, then stops.
		/// Thread.Sleep blocks the UI thread, so no timer tick, repaint or click runs during the
		/// bump.
		/// </summary>
		private static void BumpAxis(ElmoCommSession axis)
		{
			var signalGenerator = new ElmoSignalGenerator(axis);
			signalGenerator.AmplitudeA = 1;
			signalGenerator.FrequencyA = 10;
			signalGenerator.Wave = ElmoSignalGenerator.WaveType.sine;
			signalGenerator.Units = ElmoSignalGenerator.UnitsType.amps;
			signalGenerator.ControlMode = ElmoSignalGenerator.ControlModeType.prcmCurrent;
			signalGenerator.SetupAndGenerateWave();

			Thread.Sleep(1000);
			signalGenerator.Stop();
		}

		/// <summary>
		/// Warns when any axis has optimized parameters that were not sent. "Skip sending
		/// parameters" returns to the start page, and "Go back" stays on this page.
		/// </summary>
		private void ButtonAnalysisDone_Click(object sender, EventArgs e)
		{
			// Gather any warnings
			bool hasDanglingUnsentParameters = false;
			for (int i = 0; i < 2; i++) {
				if (_axisHasParametersToSend[i] && !_hasSentParameters[i]) hasDanglingUnsentParameters = true;
			}

			if (hasDanglingUnsentParameters) {
				using (ThemedMessageBox tmb = new ThemedMessageBox(optionButtonStyle: true)) {
					tmb.Caption = "Parameters not sent";
					tmb.Message = "You have not yet sent the optimized parameters to the mount.";
					tmb.AddButton("Skip sending parameters", DialogResult.OK);
					tmb.AddCancelButton("Go back", DialogResult.Cancel);
					tmb.SetIconType(MessageBoxIcon.Question);
					if (tmb.ShowDialog() != DialogResult.OK) return;
				}
			}

			wizardPages.SelectedTab = pageStart;
		}

		private void ButtonCollectBack_Click(object sender, EventArgs e)
		{
			wizardPages.SelectedTab = pageCollectSettings3;
		}

		/// <summary>
		/// Controls are refreshed even if Disconnect threw, so they follow the connection state the
		/// mount reports.
		/// </summary>
		private void ButtonDisconnect_Click(object sender, EventArgs e)
		{
			try {
				App.Mount.Disconnect();
			} catch (Exception ex) {
				ThemedMessageBox.ShowError("Error disconnecting from mount: " + ex.Message);
			}

			EnableDisableControls();
		}

		private void ShowDataFolderToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try {
				// Opens the program's home data folder; a failure is shown in an error dialog.
				ProcessUtils.NavigateTo(Paths.AutoTuner.HomeDir);
			} catch (Exception ex) {
				TalviRen.GuiUtil.ErrorDialog(ex.Message);
			}
		}

		private void AutoTunerMainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			_log.Info("AutoTuner window closing");
		}

		private void AutoTunerMainForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			_log.Info("AutoTuner window closed");
		}

		private void programToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
		{
			// The analysis debug controls are only shown on Ctrl + right-click
			if (e.Button == MouseButtons.Right && Control.ModifierKeys.HasFlag(Keys.Control)) {
				// Nothing hides these again, so once revealed they stay visible for the session.
				// HasFlag also accepts extra modifiers such as Shift, unlike the check in the
				// connect handler.
				debugToolStripMenuItem.Visible = true;
				panelAnalysisAdvancedControls.Visible = true;
			}
		}

		private void buttonAboutSweepBack_Click(object sender, EventArgs e)
		{
			wizardPages.SelectedTab = pageStart;
		}

		private void buttonAboutSweepNext_Click(object sender, EventArgs e)
		{
			// UDP mounts skip the geometry page: SetAltAzMount sets alt-az and opens the payload
			// page directly.
			if (App.Settings.Mount.Value == MountInterface.UDP) {
				// Assume we have a 500 or an RC700 and we want to measure alt-az, so don't even ask about geometry
				SetAltAzMount();
			} else {
				wizardPages.SelectedTab = pageCollectSettings1;
			}
		}

		private void buttonGeometryBack_Click(object sender, EventArgs e)
		{
			wizardPages.SelectedTab = pageAboutSweep;
		}

		private void buttonErrorDone_Click(object sender, EventArgs e)
		{
			wizardPages.SelectedTab = pageStart;
		}

		private void customPositionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Each click opens a new non-modal form, so several may be open at once.
			CustomPositionsForm cpf = new CustomPositionsForm();
			cpf.Show();
		}

		private void linkLabelDataFormat_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The help text lists the same fields, in the same order, that GetExperimentList
			// parses.
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("Each line represents a position where a frequency sweep will be performed.");
			sb.AppendLine("Sample entry: '180, 50, 1, 100, 2, 1250'");
			sb.AppendLine();
			sb.AppendLine("Field 1: The position of the Azimuth or RA axis");
			sb.AppendLine("Field 2: The position of the Altitude or Dec axis");
			sb.AppendLine("Field 3: Which axis to scan. 0 = Azimuth/RA, 1 = Altitude/Dec");
			sb.AppendLine("Field 4: Number of baseline frequencies to scan");
			sb.AppendLine("Field 5: Minimum frequency to scan");
			sb.AppendLine("Field 6: Maximum frequency to scan");
			sb.AppendLine("Field 7: Sweep current in amps (OPTIONAL)");

			ThemedMessageBox.ShowInfo(sb.ToString(), "Data format");
		}

		/// <summary>
		/// Sends only the axes that have optimized parameters. Each axis has its own try, so an
		/// error on axis 0 is shown and axis 1 is still attempted.
		/// </summary>
		private void menuButtonSendToMount_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < 2; i++) {
				if (!_axisHasParametersToSend[i]) continue;

				try {
					Log($"Sending parameters to axis {i}");
					SendOptimizedParameters(i);
				} catch (Exception ex) {
					string errorMsg = $"Error sending parameters to axis {i}: " + ex.Message;
					_log.Error(ex, errorMsg);
					ThemedMessageBox.ShowError(errorMsg, "Error");
				}
			}
		}

		private void graphAxis0ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Each click opens a new graph window bound to that axis's session.
			ElmoGraphForm egf = new ElmoGraphForm(App.Mount.Axis0);
			egf.Show();
		}

		private void graphAxis1ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ElmoGraphForm egf = new ElmoGraphForm(App.Mount.Axis1);
			egf.Show();
		}

		/// <summary>
		/// Copies the current settings into the dialog, and copies them back only on OK. Unlike the
		/// connection dialog, nothing here calls TrySave, and a script that is already built keeps
		/// the values it copied.
		/// </summary>
		private void buttonAdvancedSettings_Click(object sender, EventArgs e)
		{
			using (AdvancedSettingsForm asf = new AdvancedSettingsForm()) {
				AltaNix.GuiUtil.CenterFormOnParent(asf, this);

				asf.NumLowQualityRetries = App.Settings.LowQualityRetryCount;
				asf.PeakCurrentAmpsAxis0 = App.Settings.PeakSweepCurrentAmpsAxis0;
				asf.PeakCurrentAmpsAxis1 = App.Settings.PeakSweepCurrentAmpsAxis1;
				asf.MaxPositionErrorDegsPerSec = App.Settings.MaxSlewPositionErrorDegs;
				asf.MaxVelocityErrorDegsPerSec = App.Settings.MaxSlewVelocityErrorDegs;
				asf.SkipHoming = App.Settings.SkipHoming;
				asf.NoGenericParameters = App.Settings.SkipGenericParameters;
				if (asf.ShowDialog() != DialogResult.OK) return;

				App.Settings.LowQualityRetryCount = asf.NumLowQualityRetries;
				App.Settings.PeakSweepCurrentAmpsAxis0 = asf.PeakCurrentAmpsAxis0;
				App.Settings.PeakSweepCurrentAmpsAxis1 = asf.PeakCurrentAmpsAxis1;
				App.Settings.MaxSlewPositionErrorDegs = asf.MaxPositionErrorDegsPerSec;
				App.Settings.MaxSlewVelocityErrorDegs = asf.MaxVelocityErrorDegsPerSec;
				App.Settings.SkipHoming = asf.SkipHoming;
				App.Settings.SkipGenericParameters = asf.NoGenericParameters;
			}
		}

		/// <summary>
		/// On OK, one flag chooses between the UDP and L-Series interfaces, every field is written
		/// back through .Value, and TrySave persists them. SetSelectedMountLabel shows the change
		/// on the next tick, and Cancel leaves the settings untouched.
		/// </summary>
		private void buttonConnectionSettings_Click(object sender, EventArgs e)
		{
			using (ConnectionSettingsForm csf = new ConnectionSettingsForm()) {
				csf.IsUdp = (App.Settings.Mount.Value == MountInterface.UDP);
				csf.LMountConnectionMethod = App.Settings.LMountConnectionMethod;
				csf.LMountIPAddress = App.Settings.LMountIPAddress;
				csf.LMountSerialPort1 = App.Settings.LMountSerialPort1;
				csf.LMountSerialPort2 = App.Settings.LMountSerialPort2;

				csf.IsMaestro = App.Settings.UseMaestro;
				csf.IsTalsaRen = App.Settings.UseTalsaRen;
				csf.MaestroIP = App.Settings.MaestroIpAddress;
				csf.TalsaRenIP = App.Settings.TalsaRenIpAddress;
				csf.Axis0IP = App.Settings.UdpIpAddressAxis0;
				csf.Axis1IP = App.Settings.UdpIpAddressAxis1;

				AltaNix.GuiUtil.CenterFormOnParent(csf, this);

				if (csf.ShowDialog() != DialogResult.OK) return;

				App.Settings.Mount.Value = csf.IsUdp ? MountInterface.UDP : MountInterface.LMount;
				App.Settings.LMountConnectionMethod.Value = csf.LMountConnectionMethod;
				App.Settings.LMountIPAddress.Value = csf.LMountIPAddress;
				App.Settings.LMountSerialPort1.Value = csf.LMountSerialPort1;
				App.Settings.LMountSerialPort2.Value = csf.LMountSerialPort2;

				App.Settings.UseMaestro.Value = csf.IsMaestro;
				App.Settings.UseTalsaRen.Value = csf.IsTalsaRen;
				App.Settings.MaestroIpAddress.Value = csf.MaestroIP;
				App.Settings.TalsaRenIpAddress.Value = csf.TalsaRenIP;
				App.Settings.UdpIpAddressAxis0.Value = csf.Axis0IP;
				App.Settings.UdpIpAddressAxis1.Value = csf.Axis1IP;

				App.Settings.TrySave();
			}
		}

		private void buttonBackupPageBack_Click(object sender, EventArgs e)
		{
			wizardPages.SelectedTab = pageStart;
		}

		/// <summary>
		/// The dialog starts from the box's current text, and the box changes only on OK.
		/// </summary>
		private void ShowSaveBackupFileDialog(TextBox textBoxFilename)
		{
			using (SaveFileDialog ofd = new SaveFileDialog()) {
				ofd.DefaultExt = "tprm";
				ofd.FileName = textBoxFilename.Text;
				ofd.Filter = "Tuning files|*.tprm|All files|*.*";
				if (ofd.ShowDialog() != DialogResult.OK) return;

				textBoxFilename.Text = ofd.FileName;
			}
		}

		private void buttonBackupAxis0Browse_Click(object sender, EventArgs e)
		{
			ShowSaveBackupFileDialog(textBoxBackupAxis0Filename);
		}

		private void buttonBackupAxis1Browse_Click(object sender, EventArgs e)
		{
			ShowSaveBackupFileDialog(textBoxBackupAxis1Filename);
		}

		/// <summary>
		/// Writes the parameters read earlier by the back-up button to the two chosen files,
		/// creating folders as needed. Axis 0 is saved before axis 1, so if axis 1 fails the axis 0
		/// file remains while the status shows failure.
		/// </summary>
		private void buttonStartBackup_Click(object sender, EventArgs e)
		{
			string axis0Filename = textBoxBackupAxis0Filename.Text;
			string axis1Filename = textBoxBackupAxis1Filename.Text;

			axis0Filename = axis0Filename.Trim();
			axis1Filename = axis1Filename.Trim();

			// EndsWith here is case-sensitive, so "a.TPRM" becomes "a.TPRM.tprm".
			if (!axis0Filename.EndsWith(".tprm")) axis0Filename += ".tprm";
			if (!axis1Filename.EndsWith(".tprm")) axis1Filename += ".tprm";

			labelBackupStatus.Visible = true;
			labelBackupStatus.Text = "Starting backup";

			// Now write the parameters
			try {
				PathUtil.EnsureDirectoryExistsForFile(axis0Filename);
				PathUtil.EnsureDirectoryExistsForFile(axis1Filename);
				_axis0BackupParameters.Save(axis0Filename);
				_axis1BackupParameters.Save(axis1Filename);
				labelBackupStatus.Text = "Backup complete!";
				labelBackupStatus.BackColor = Color.DarkGreen;

				// The link opens only the axis 0 file's folder. That is also the axis 1 folder
				// when the proposed names are kept.
				linkLabelNavigateToBackupDirectory.Tag = Path.GetDirectoryName(axis0Filename);
				linkLabelNavigateToBackupDirectory.Visible = true;
			} catch (Exception ex) {
				labelBackupStatus.Text = "Backup failed";
				labelBackupStatus.BackColor = Color.DarkRed;
				ThemedMessageBox.ShowError("Error reading parameters: " + ex.Message, "Error", MessageBoxButtons.OK, this);
				return;
			}
		}

		private void linkLabelNavigateToBackupDirectory_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The tag is null until a backup succeeds, so clicking the link earlier does nothing.
			string path = linkLabelNavigateToBackupDirectory.Tag as string;
			if (path != null) {
				try {
					ProcessUtils.NavigateTo(path);
				} catch (Exception ex) {
					ThemedMessageBox.ShowError(ex.Message, "Error");
				}
			}
		}

		/// <summary>
		/// Each file box and Browse button is usable only while its axis is checked.
		/// </summary>
		private void checkBoxRestoreAxis0Params_CheckedChanged(object sender, EventArgs e)
		{
			bool isChecked = checkBoxRestoreAxis0Params.Checked;
			textBoxRestoreAxis0Filename.Enabled = isChecked;
			buttonRestoreAxis0Browse.Enabled = isChecked;

		}

		private void checkBoxRestoreAxis1Params_CheckedChanged(object sender, EventArgs e)
		{
			bool isChecked = checkBoxRestoreAxis1Params.Checked;
			textBoxRestoreAxis1Filename.Enabled = isChecked;
			buttonRestoreAxis1Browse.Enabled = isChecked;
		}

		/// <summary>
		/// Reads every checked file before sending anything, so an unreadable axis 1 file stops the
		/// restore before axis 0 is touched. Each axis then gets the command logged as disabling
		/// its motor, followed by the parameters. Nothing is saved to flash here; the flash buttons
		/// do that. With neither box checked, the status still reports success.
		/// </summary>
		private void buttonRestoreFromBackup_Click(object sender, EventArgs e)
		{
			try {
				ElmoTuningParameters axis0Params = null;
				ElmoTuningParameters axis1Params = null;

				labelRestoreParamsStatus.Text = "Restoring parameters...";
				labelRestoreParamsStatus.BackColor = Color.DarkOrange;
				labelRestoreParamsStatus.Visible = true;

				if (checkBoxRestoreAxis0Params.Checked) {
					string filename = textBoxRestoreAxis0Filename.Text;
					Log("Reading Axis0 parameters from " + filename + "...");
					axis0Params = ElmoTuningParameters.FromGprmFile(textBoxRestoreAxis0Filename.Text);
				}

				if (checkBoxRestoreAxis1Params.Checked) {
					string filename = textBoxRestoreAxis1Filename.Text;
					Log("Reading Axis1 parameters from " + filename + "...");
					axis1Params = ElmoTuningParameters.FromGprmFile(textBoxRestoreAxis1Filename.Text);
				}

				if (axis0Params != null) {
					Log("Disabling Axis0 motor if needed...");
					App.Mount.Axis0.SendCommand("MO=0");

					Log("Sending parameters to Axis0...");
					axis0Params.SendToController(App.Mount.Axis0);
				}

				if (axis1Params != null) {
					Log("Disabling Axis1 motor if needed...");
					App.Mount.Axis1.SendCommand("MO=0");

					Log("Sending parameters to Axis1...");
					axis1Params.SendToController(App.Mount.Axis1);
				}

				labelRestoreParamsStatus.Text = "Parameters written successfully!";
				labelRestoreParamsStatus.BackColor = Color.DarkGreen;
			} catch (Exception ex) {
				labelRestoreParamsStatus.Text = "Error writing parameters";
				labelRestoreParamsStatus.BackColor = Color.DarkRed;
				ThemedMessageBox.ShowError("Error sending parameters: " + ex.Message, "Error", MessageBoxButtons.OK, this);
				return;
			}
		}

		private void ShowOpenBackupFileDialog(TextBox textBoxFilename)
		{
			using (OpenFileDialog ofd = new OpenFileDialog()) {
				ofd.DefaultExt = "tprm";
				// The open dialog starts in the backups folder.
				ofd.InitialDirectory = Paths.AutoTuner.BackupsDir;
				ofd.Filter = "Tuning files|*.tprm|All files|*.*";
				if (ofd.ShowDialog() != DialogResult.OK) return;

				textBoxFilename.Text = ofd.FileName;
			}
		}

		private void buttonRestoreAxis0Browse_Click(object sender, EventArgs e)
		{
			ShowOpenBackupFileDialog(textBoxRestoreAxis0Filename);
		}

		private void buttonRestoreAxis1Browse_Click(object sender, EventArgs e)
		{
			ShowOpenBackupFileDialog(textBoxRestoreAxis1Filename);
		}

		private void buttonRestoreParamsBack_Click(object sender, EventArgs e)
		{
			wizardPages.SelectedTab = pageStart;
		}

		/// <summary>
		/// Saves one axis's current controller settings to flash, separately from sending them.
		/// Errors are logged and shown rather than thrown.
		/// </summary>
		private void SaveToFlash(int axisNum)
		{
			try {
				Log($"Saving Axis{axisNum} settings to flash memory");
				ElmoController.SaveToFlash(App.Mount.Axis[axisNum]);
				Log("Saved successfully");
			} catch (Exception ex) {
				Log("Error saving to flash: " + ex.Message);
				ThemedMessageBox.ShowError("Error saving to flash: " + ex.Message, "", MessageBoxButtons.OK, null);
			}
		}

		private void buttonSaveToFlashAxis0_Click(object sender, EventArgs e)
		{
			SaveToFlash(0);
		}

		private void buttonSaveToFlashAxis1_Click(object sender, EventArgs e)
		{
			SaveToFlash(1);
		}
	}
}
