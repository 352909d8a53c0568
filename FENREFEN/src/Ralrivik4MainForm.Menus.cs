/*
 * Handles the main window's menu items and buttons. Some tool windows are kept in fields and
 * reused, others are built new on each click, and status bar buttons switch tabs. Mount, Maestro
 * and camera settings are passed to services looked up through App, and each handler returns
 * quietly when its service or device is absent. BeginExposure builds a yield script that sets the
 * shutter, flat panel and heaters for a dark or light frame, then runs the camera exposure loop.
 * That loop uses `_exposureParameters`, which the subframe/binning dialog also edits. Received
 * pixel arrays are converted to a FITS image in `fitsViewer`, which "Save image as" writes to
 * disk.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using NLog;

using FENREFEN.GUI.Forms;
using FENREFEN.GUI.Settings;
using FENREFEN.Services;

using TalviRen;
using TalviRen.Drivers.Camera;
using TalviRen.PowerConstants;

using AltaNix;
using AltaNix.DataAnalyzer;
using AltaNix.Forms;

using SimpleFits;

using TalviRen.Utility;

using TalviRen.Scripting;

using ZedGraph;

using AltaNix;

using FENREFEN.GUI.TempManager;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;

namespace FENREFEN
{
	public partial class Ralrivik4MainForm : System.Windows.Forms.Form
	{
		#region MaestroHighFreqLoggingForm

		void maestroHighFreqLoggingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The options form is created on first use and kept, so later clicks show the same
			// instance with its state intact.
			if (_maestroHighFreqLoggingForm == null) {
				_maestroHighFreqLoggingForm = new FENREFEN.GUI.Forms.MaestroDriverOptionsForm();
			}
			_maestroHighFreqLoggingForm.Show();
		}

		#endregion

		#region PythonScripting

		void pythonScriptingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try {
				// Any failure to open the folder is reported in a message box rather than thrown
				// out of the click handler.
				ProcessUtils.NavigateTo(Paths.Fenrefen.SampleScripts);
			} catch (Exception ex) {
				ThemedMessageBox.Show("Error: " + ex.Message);
			}
		}

		#endregion

		#region LogFiles

		void logsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try {
				ProcessUtils.NavigateTo(Paths.Fenrefen.Logs);
			} catch (Exception ex) {
				ThemedMessageBox.Show("Error: " + ex.Message);
			}
		}

		void dataAnalyzerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Unlike the cached forms, a new analysis window is opened on every click.
			new DataAnalysisForm().Show();
		}

		#endregion

		void buttonApplySlewTimeConstant_Click(object sender, EventArgs e)
		{
			var motionController = App.MountManager.MotionController;
			// Without a motion controller the numeric value is ignored and nothing is stored.
			if (motionController == null) return;
			// The numeric control holds a decimal, so it is cast to the double the controller's
			// property takes.
			motionController.PathTimeConstant = (double)numericSlewTimeConstant.Value;
		}

		void buttonSelectDevices_Click(object sender, EventArgs e)
		{
			SettingsForm.ShowSettingsDialog(this, SettingsPageId.SystemOverview);
		}

		void viewActiveHardwareToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Created once and cached, like the other reused tool windows.
			if (_activeDevicesForm == null) {
				_activeDevicesForm = new FENREFEN.GUI.Forms.ActiveDevicesForm();
			}
			_activeDevicesForm.Show();
		}

		void pointXPModelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Gui.ShowPointXPForm();
		}

		void buttonStatusBarSun_Click(object sender, EventArgs e)
		{
			_siteInfoForm.Show();
		}

		void buttonStatusBarMount_Click(object sender, EventArgs e)
		{
			tabControlLeft.SelectedTab = tabPageMount;
		}

		void buttonStatusBarFocuser1_Click(object sender, EventArgs e)
		{
			tabControlLeft.SelectedTab = tabPageFocus;
		}

		void buttonStatusBarRotator1_Click(object sender, EventArgs e)
		{
			tabControlLeft.SelectedTab = tabPageRotate;
		}

		void buttonStatusBarTemperature_Click(object sender, EventArgs e)
		{
			tabControlLeft.SelectedTab = tabPageTemperature;
			// The temperature button also brings up the graph on the right-hand tab control; the
			// fans button shows only the left tab.
			tabControlRight.SelectedTab = tabPageTemperatureGraph;
		}

		void buttonStatusBarM3_Click(object sender, EventArgs e)
		{
			tabControlLeft.SelectedTab = tabPageM3;
		}

		void buttonStatusBarFans_Click(object sender, EventArgs e)
		{
			tabControlLeft.SelectedTab = tabPageTemperature;
		}

		#region MainMenu

		void performanceStatsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_processPerformanceForm.Show();
		}

		#endregion

		#region Camera

		void buttonCameraConnect_Click(object sender, EventArgs e)
		{
			CameraDriver camera;
			// Exists returns false when no camera is configured, and the click then does nothing.
			if (!App.Camera.Exists(out camera)) return;

			try {
				camera.Connect();
			} catch (Exception ex) {
				// A failed connect is reported as a notification, and the handler returns without
				// retrying.
				Notification.Error("Unable to connect to camera: " + ex.Message);
				return;
			}
		}

		void buttonCameraDisconnect_Click(object sender, EventArgs e)
		{
			CameraDriver camera;
			if (!App.Camera.Exists(out camera)) return;

			try {
				camera.Disconnect();
			} catch (Exception ex) {
				Notification.Error("Unable to disconnect from camera: " + ex.Message);
				return;
			}
		}

		void buttonCameraExpose_Click(object sender, EventArgs e)
		{
			BeginExposure();
		}

		/// <summary>
		/// Returns at once without a camera; otherwise it wraps the local iterator below in a
		/// YieldScript stored in `_cameraExposeScript`.
		/// </summary>
		void BeginExposure()
		{
			CameraDriver camera;
			if (!App.Camera.Exists(out camera)) return;

			_cameraExposeScript = new TalviRen.Scripting.YieldScript(ExposeScript);

			// Each yield hands a wait back to the script, so the steps below run in order with
			// pauses between them.
			IEnumerator ExposeScript(TalviRen.Scripting.YieldScript script)
			{
                double flatWatts = 0, endDelay;
                bool isDark;

                try {
                    // The end delay is parsed before any equipment is touched, so a bad entry
                    // throws before the shutter, lamps or heaters move; the finally block still
                    // re-enables the button.
                    endDelay = TalviRen.Utility.DoubleSafeParser.Parse(textBoxCameraEndDelay.Text);
                    synchronousPulsingToolStripMenuItem.Checked = checkBoxCameraSynchronousPulsing.Checked;

                    // A dark frame turns the lamps off only when shutter movement is also checked,
                    // because that check is nested inside the shutter block; in the light branch
                    // the flat panel is handled on its own.
                    if (checkBoxDarkFrame.Checked) {
                        isDark = true;
                        if (shutterMovementToolStripMenuItem.Checked) {
                            ShutterDriver shutter;
                            if (App.Shutter.Exists(out shutter)) {
                                shutter.ShutterPosition = ShutterPositions.OpenFull;
                            } else {
                                TalviRen.Notification.Error("No shutter available");
                                // Unchecking the option makes later exposures skip this device
                                // instead of reporting the same error each time.
                                shutterMovementToolStripMenuItem.Checked = false;
                            }

                            if (flatPanelToolStripMenuItem.Checked) {
                                Flipbox.Driver flipbox;
                                if (App.Flipbox.Exists(out flipbox)) {
                                    flipbox.SwitchOff(Flipbox.Lamp.All);
                                } else {
                                    TalviRen.Notification.Error("No flipbox available");
                                    flatPanelToolStripMenuItem.Checked = false;
                                }
                            }
                        }

                        if (dewHeaterToolStripMenuItem.Checked) {
                            // Mirror heaters take priority; the rear cage is used only when the
                            // mirror heaters are not enabled, and at most one of them is switched.
                            if (MelnoRen.Equipment.MirrorHeaters.Enabled) {
                                MelnoRen.Equipment.MirrorHeaters.SetPower(0);
                                MelnoRen.Equipment.MirrorHeaters.PowerMode = EquipmentPowerMode.PowerOff;
                            } else if (MelnoRen.Equipment.RearCage.Enabled) {
                                MelnoRen.Equipment.RearCage.SetPower(0);
                                MelnoRen.Equipment.RearCage.PowerMode = EquipmentPowerMode.PowerOff;
                            }
                        }

                        // One WaitTime(1) pause lets the equipment changes settle before exposing.
                        yield return script.WaitTime(1);
                    } else {
                        isDark = false;
                        if (flatPanelToolStripMenuItem.Checked) {
                            Flipbox.Driver flipbox;
                            if (App.Flipbox.Exists(out flipbox)) {
                                flipbox.SwitchOn(Flipbox.Lamp.All, flatWatts);
                            } else {
                                TalviRen.Notification.Error("No flipbox available");
                                flatPanelToolStripMenuItem.Checked = false;
                            }
                        }

                        if (shutterMovementToolStripMenuItem.Checked) {
                            ShutterDriver shutter;
                            if (App.Shutter.Exists(out shutter)) {
                                shutter.ShutterPosition = ShutterPositions.Closed;
                            } else {
                                TalviRen.Notification.Error("No shutter available");
                                shutterMovementToolStripMenuItem.Checked = false;
                            }
                        }

                        if (dewHeaterToolStripMenuItem.Checked) {
                            if (MelnoRen.Equipment.MirrorHeaters.Enabled) {
                                // A light frame sets power 25 with HeaterOn, the dark frame's
                                // counterpart to power 0 with PowerOff.
                                MelnoRen.Equipment.MirrorHeaters.SetPower(25);
                                MelnoRen.Equipment.MirrorHeaters.PowerMode = EquipmentPowerMode.HeaterOn;
                            } else if (MelnoRen.Equipment.RearCage.Enabled) {
                                MelnoRen.Equipment.RearCage.SetPower(25);
                                MelnoRen.Equipment.RearCage.PowerMode = EquipmentPowerMode.HeaterOn;
                            }
                        }

                        yield return script.WaitTime(1);

                        if (flatPanelToolStripMenuItem.Checked) {
                            // With the flat panel on, the light branch waits 0.5 more after the
                            // first 1, 1.5 in all, before exposing.
                            yield return script.WaitTime(0.5);
                        }
                    }

                    // The exposures run through the camera loop, on the camera API; a dark frame keeps
                    // the camera shutter closed.
                    if (!_exposureParameters.HasValue)
                        _exposureParameters = camera.CreateExposureParameters(numericCameraExposureLengthSec.DoubleValue);
                    // The parameters are a nullable struct, so they are copied out, changed and
                    // written back; setting OpenShutter on `.Value` directly would not persist.
                    var parameters = _exposureParameters.Value;
                    parameters.OpenShutter = !isDark;
                    _exposureParameters = parameters;
                    // The nested iterator is stepped by hand and each value it yields is passed
                    // straight on, so the outer script waits on exactly what the exposure loop
                    // asks for.
                    IEnumerator exposures = new CameraExposureLoop { form = this, camera = camera }.RunExposures(script);
                    while (exposures.MoveNext())
                        yield return exposures.Current;

                    // A zero or negative end delay skips the final wait.
                    if (endDelay > 0) {
                        yield return script.WaitTime(endDelay);
                    }
                } finally {
                    // The finally runs when the iterator ends, throws or is disposed; BeginInvoke
                    // queues the re-enable onto the UI thread without blocking the script.
                    BeginInvoke((Action)delegate() {
                        buttonCameraExpose.Enabled = true;
                    });
                }
			}
		}

		void buttonCameraAbortExposure_Click(object sender, EventArgs e)
		{
			// Continuous mode is unchecked before the camera lookup, so it stops even when no
			// camera exists.
			continuousExposuresToolStripMenuItem.Checked = false;

			CameraDriver camera;
			if (!App.Camera.Exists(out camera)) return;

			try {
				camera.AbortExposure();
			} catch (Exception ex) {
				Notification.Error("Unable to abort exposure: " + ex.Message);
			}
		}

		void app_cameraImageReceived(int[,] intPixels)
		{
			// The double array takes both dimensions of the source, e.g. 2×3 ints give a 2×3
			// double array.
			double[,] pixels = new double[intPixels.GetLength(0), intPixels.GetLength(1)];
			// Array.Copy widens int to double element by element and walks multi-dimensional
			// arrays in row-major order, so all 6 values of a 2×3 array land in the same
			// positions.
			Array.Copy(intPixels, pixels, intPixels.Length);

			FitsImage image = new FitsImage(pixels, FitsDataType.Double);
			fitsViewer.SetFitsImage(image);
		}

		void buttonCameraSetup_Click(object sender, EventArgs e)
		{
			FENREFEN.GUI.Settings.SettingsForm.ShowSettingsDialog(this, FENREFEN.GUI.Settings.SettingsPageId.Camera1);
		}

		#endregion

		private void subframeBinningToolStripMenuItem_Click(object sender, EventArgs e)
		{
			CameraDriver camera;
			if (!App.Camera.Exists(out camera)) return;
			// The dialog is offered only for a connected camera.
			if (camera.IsConnected == false) return;

			// Parameters are created only when none exist, so settings from an earlier dialog or
			// exposure are kept.
			if (_exposureParameters == null) {
				_exposureParameters = camera.CreateExposureParameters(0.0, -1, -1, -1, -1, -1, true);
			}

			using (FENREFEN.GUI.Forms.CameraParametersForm f = new FENREFEN.GUI.Forms.CameraParametersForm()) {
				// Because ExpParams is a struct, the dialog edits a copy; cancelling returns
				// before the stored parameters change.
				f.ExpParams = _exposureParameters.Value;
				if (f.ShowDialog() != DialogResult.OK) return;

				_exposureParameters = f.ExpParams;
			}
		}

		private void saveImageAsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Saving needs two checks: the viewer's image must be a SimpleFitsImage, and its
			// Internal value must be a FitsImage.
			SimpleFitsImage image = fitsViewer.Image as SimpleFitsImage;
			if (image == null) {
				ThemedMessageBox.Show("No image loaded", "Error", MessageBoxButtons.OK);
				return;
			}

			var image2 = image.Internal as SimpleFits.FitsImage;
			if (image2 == null) {
				ThemedMessageBox.Show("Error preparing to save image", "Error", MessageBoxButtons.OK);
				return;
			}

			using (System.Windows.Forms.SaveFileDialog dlg = new SaveFileDialog()) {
				// The dialog appends .fits when the user types a name without an extension.
				dlg.DefaultExt = "fits";
				if (dlg.ShowDialog() != DialogResult.OK) return;

				try {
					// The image is written with -32 passed as the second argument of SaveFile.
					image2.SaveFile(dlg.FileName, -32);
				} catch (Exception ex) {
					ThemedMessageBox.ShowError("Error saving image: " + ex.Message, "Error", MessageBoxButtons.OK);
				}
			}
		}

		private void motionControllerTesterToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The tester form is built first but only shown when the ACR service exists.
			var form = new FENREFEN.GUI.Forms.MotionControllerServiceTesterForm();

			AcrControllerService acrService;
			if (App.AcrControllerService.Exists(out acrService)) {
				form.SetMotionController(acrService);
				form.Show();
			} else {
				ThemedMessageBox.Show("ACR service is not loaded");
			}
		}

		private void filterWheelControlToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (_filterWheelForm == null) {
				_filterWheelForm = new FENREFEN.GUI.Forms.AscomFilterWheelForm();
			}
			_filterWheelForm.Show();
		}

		private void temperatureRegulationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			new FENREFEN.GUI.TempManager.DewHeaterManagerMainForm().Show();
		}

		private void buttonMountFindHome_Click(object sender, EventArgs e)
		{
			// The mount manager's FindHome is called with -1.
			App.MountManager.FindHome(-1);
		}

		void mountManagerOptionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The current lookahead is offered as the default, and only a positive answer replaces
			// it; zero or a negative value leaves the setting unchanged.
			double newCalcPathVectorDeltaSec = InputPromptDialog.GetSingleInput<double>("CalcPathVector lookahead time (sec):", App.MountManager.CalcPathVectorDeltaSec, 0);
			if (newCalcPathVectorDeltaSec > 0)
				App.MountManager.CalcPathVectorDeltaSec = newCalcPathVectorDeltaSec;
		}

		private void maestroEnableResyncAuxTimestampToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MaestroControllerService mcService;
			if (App.MaestroControllerService.Exists(out mcService)) {
				// The aux time sync is reset before aux timestamps are switched on.
				mcService.ResetAuxTimeSync();
				mcService.UseAuxTimestampIfAvailable = true;
			}
		}

		private void maestroDisableAuxTimestampToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MaestroControllerService mcService;
			if (App.MaestroControllerService.Exists(out mcService)) {
				mcService.UseAuxTimestampIfAvailable = false;
			}
		}

		private void maestroSetFastRoundtripRetriesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MaestroControllerService mcService;
			if (App.MaestroControllerService.Exists(out mcService)) {
				int newNumRetries = InputPromptDialog.GetSingleInput<int>("Attempts to get fast round-trip:", mcService.NumAttemptsToGetFastRoundTrip, -1);
				// Only a positive count replaces the attempts setting.
				if (newNumRetries > 0)
					mcService.NumAttemptsToGetFastRoundTrip = newNumRetries;
			}
		}

		private void buttonStatusBarCover_Click(object sender, EventArgs e)
		{
			tabControlLeft.SelectedTab = tabPageMirrorCover;
		}

		private void maestroExperimentalOptionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (_maestroExperimentalFeaturesForm == null) {
				_maestroExperimentalFeaturesForm = new FENREFEN.GUI.Forms.MaestroExperimentalFeaturesForm();
			}
			_maestroExperimentalFeaturesForm.Show();
		}

		private void virtualEyepieceToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (_virtualEyepieceForm == null) {
				_virtualEyepieceForm = new AltaNix.Forms.VirtualEyepieceForm();
				// These display settings are applied only when the form is first created; later
				// clicks show the same form unchanged.
				_virtualEyepieceForm.VirtualEyepiece.StarField.ArcsecPerPixel = 2.5;
				_virtualEyepieceForm.VirtualEyepiece.ShowCrosshairs = true;
				_virtualEyepieceForm.VirtualEyepiece.ShowFov = true;
				_virtualEyepieceForm.VirtualEyepiece.ShowDrawTime = true;
				_virtualEyepieceForm.VirtualEyepiece.ShowOrientation = true;
			}

			// The stars come from the UCAC4 catalogue that the virtual camera finds.
			if (string.IsNullOrEmpty(ValleRa.UCAC4.UCAC4Dir)) ValleRa.UCAC4.UCAC4Dir = PlateSolveCatalog.AutoDetectUcac4CatalogPath() ?? "";
			_virtualEyepieceForm.Show();
		}

        private void jogDomeToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The dome jog form is used without a null check.
            _domeJogForm.Show();
        }

		private void buttonStatusBarDome_Click(object sender, EventArgs e)
		{
			tabControlLeft.SelectedTab = tabPageDome;
		}

		private void edgeControllerClientToolStripMenuItem_Click(object sender, EventArgs e)
		{
			new FENREFEN.GUI.Forms.EdgeControllerClientTesterForm().Show();
		}

		private void sunrisesunsetTesterToolStripMenuItem_Click(object sender, EventArgs e)
		{
			new FENREFEN.GUI.Forms.SunRiseSetTesterForm().Show();
		}

		protected override void Dispose(bool disposing)
		{
			// Designer-created components are disposed only on an explicit dispose, not when
			// called from a finalizer; the base form is disposed in both cases.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
