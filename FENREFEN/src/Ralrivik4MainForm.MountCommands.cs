/*
 * Event handlers of the main window that turn button clicks, menu picks and commands arriving from
 * the TCP server into calls on the shared App.MountManager. Handlers named after the TCP server
 * wrap their work in Invoke. That way the mount calls and text-box updates run on the form's UI
 * thread, and the caller waits for them to finish. Many menu items only show a form instance
 * already held in a field, while the multi-step goto and pre-slew waypoint forms are created on
 * first use and then reused. Actions such as sync, add-to-model, set-park and the auto-tuner
 * return early unless the user confirms. Two timers drive periodic work: one writes telemetry, the
 * other advances the mount and rotator managers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NLog;
using FENREFEN.GUI.Forms;
using FENREFEN.GUI.Settings;
using FENREFEN.Mount;
using FENREFEN.Mount.Path;
using FENREFEN.Services;
using FENREFEN.Settings;
using TalviRen;
using TalviRen.Astro;
using TalviRen.Maths;
using AltaNix.Forms;
using TalviRen.PointXP;
using Timer = System.Windows.Forms.Timer;
using LogLevel = NLog.LogLevel;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace FENREFEN
{
	public partial class Ralrivik4MainForm : Form
	{
		/// <summary>
		/// Adds the step in numericDeltaTime to the ephemeris time offset, so repeated clicks
		/// accumulate; a step of 5 clicked twice from 0 gives an offset of 10 seconds.
		/// </summary>
		private void buttonPlusTime_Click(object sender, EventArgs e)
		{
			App.MountManager.EphemTimeOffsetSec += (double)numericDeltaTime.Value;
		}

		/// <summary>
		/// Mirror of the plus button, and the offset may go negative: 0 minus a 5 second step gives
		/// -5.
		/// </summary>
		private void buttonMinusTime_Click(object sender, EventArgs e)
		{
			App.MountManager.EphemTimeOffsetSec -= (double)numericDeltaTime.Value;
		}

		/// <summary>
		/// The text boxes are filled and the entry mode is switched inside the same Invoke as the
		/// goto, so the form shows exactly the coordinates the mount was sent.
		/// </summary>
		private void _tcpServer_GotoRaDecReceived(RaDec raDecApp)
		{
			Invoke((Action)delegate()
			{
				textBoxRa.Text = raDecApp.Ra.ToHms();
				textBoxDec.Text = raDecApp.Dec.ToDms();
				// Marking the values as apparent keeps a later Sync from this form treating them
				// as J2000 and converting them a second time.
				radioRaDecApparent.Checked = true;
				App.MountManager.GotoRaDecApp(raDecApp);
			});
		}

		/// <summary>
		/// Same pattern for alt/az: both boxes are refreshed in DMS form and the target is passed
		/// as unrefracted coordinates.
		/// </summary>
		private void _tcpServer_GotoAltAzReceived(AltAz altAz)
		{
			Invoke((Action)delegate()
			{
				textBoxGotoAltitude.Text = altAz.Alt.ToDms();
				textBoxGotoAzimuth.Text = altAz.Az.ToDms();
				App.MountManager.GotoAltAzUnrefracted(altAz);
			});
		}

		private void _tcpServer_ParkReceived()
		{
			Invoke((Action)delegate()
			{
				App.MountManager.Park();
			});
		}

		private void _tcpServer_SetParkReceived()
		{
			Invoke((Action)delegate()
			{
				App.MountManager.SetParkHere();
			});
		}

		/// <summary>
		/// Only the parsed path is followed, with false as FollowPath's second argument; the path
		/// text is not used here.
		/// </summary>
		private void _tcpServer_PathReceived(MountPath path, string pathText)
		{
			Invoke((Action)delegate()
			{
				App.MountManager.FollowPath(path, false);
			});
		}

		private void _tcpServer_TleReceived(Satellite satellite)
		{
			Invoke((Action)delegate()
			{
				App.MountManager.FollowSatellite(satellite);
			});
		}

		private void _tcpServer_StopReceived()
		{
			Invoke((Action)delegate()
			{
				App.MountManager.StopMount();
			});
		}

		private void _tcpServer_TrackReceived()
		{
			Invoke((Action)delegate()
			{
				App.MountManager.TrackHere();
			});
		}

		/// <summary>
		/// Sets the offset outright, unlike the plus and minus buttons, which add to whatever
		/// offset is already there.
		/// </summary>
		private void _tcpServer_SetTimeOffsetSecondsReceived(double offsetSeconds)
		{
			Invoke((Action)delegate()
			{
				App.MountManager.EphemTimeOffsetSec = offsetSeconds;
			});
		}

		/// <summary>
		/// Each axis accumulator is reset before the received value is added, so this command sets
		/// the offset instead of stacking it on earlier jog or pulse-guide offsets.
		/// </summary>
		private void _tcpServer_SetRaDecOffsetReceived(Angle raOffset, Angle decOffset)
		{
			this.Invoke((Action)delegate()
			{
				App.MountManager.RaJogAndPulseGuideOffsetDegs.Reset();
				App.MountManager.RaJogAndPulseGuideOffsetDegs.AddOffset(raOffset.Degs);
				App.MountManager.DecJogAndPulseGuideOffsetDegs.Reset();
				App.MountManager.DecJogAndPulseGuideOffsetDegs.AddOffset(decOffset.Degs);
			});
		}

		/// <summary>
		/// Direction and duration are forwarded unchanged; PulseGuide decides what each direction
		/// code means.
		/// </summary>
		private void _tcpServer_PulseGuideReceived(int direction, int durationMsec)
		{
			this.Invoke((Action)delegate()
			{
				App.MountManager.PulseGuide(direction, durationMsec);
			});
		}

		/// <summary>
		/// Reset, Next and Previous step the mount manager's spiral search pattern; its spacing is
		/// set separately through SetSpiralGridSpacing when the offset numeric changes.
		/// </summary>
		private void buttonSpiralReset_Click(object sender, EventArgs e)
		{
			App.MountManager.Spiraler.Reset();
		}

		private void buttonSpiralNext_Click(object sender, EventArgs e)
		{
			App.MountManager.Spiraler.Next();
		}

		private void buttonSpiralPrev_Click(object sender, EventArgs e)
		{
			App.MountManager.Spiraler.Previous();
		}

		/// <summary>
		/// The wrap region is the 360 degree span that starts at AzmWrapMinLimit. A negative
		/// direction makes the entered boundary the end of the span instead of its start, so 360 is
		/// subtracted: entering 90 gives -270 to 90 rather than 90 to 450.
		/// </summary>
		private void buttonApplyWrapRegion_Click(object sender, EventArgs e)
		{
			App.MountManager.AzmWrapMinLimit = Angle.FromDegs(numericAzmRangeBoundary.DoubleValue);

			if ((int)buttonAzmRangeDirection.Value < 0)
			{
				// Min azimuth at end of valid range
				App.MountManager.AzmWrapMinLimit -= Angle.FromDegs(360);
			}

			UpdateAzmWrapDisplay();
		}

		/// <summary>
		/// Shows the span as the minimum to the minimum plus 360; a minimum of -270 displays as
		/// "-270.000 to 90.000 degs".
		/// </summary>
		private void UpdateAzmWrapDisplay()
		{
			labelAzmRegionValues.Text = String.Format("{0:0.000} to {1:0.000} degs",
				App.MountManager.AzmWrapMinLimit.Degs,
				App.MountManager.AzmWrapMinLimit.Degs + 360);
		}

		private void homeAzimuthToolStripMenuItem_Click(object sender, EventArgs e)
		{
			HomeMountAxis(0);
		}

		private void homeAltitudeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			HomeMountAxis(1);
		}

		/// <summary>
		/// Refuses to start homing when there is no motion controller or the chosen axis is not
		/// energized. The null-conditional turns a missing controller into a null axis rather than
		/// an exception. The menu handlers pass 0 for azimuth and 1 for altitude.
		/// </summary>
		private static void HomeMountAxis(int axisIndex)
		{
			MotionControllerAxis axis = App.MountManager.MotionController?.Axis[axisIndex];
			if (axis == null
				|| !axis.IsEnergized)
			{
				ThemedMessageBox.Show("Axis " + axisIndex + " must be enabled before finding home", "");
				return;
			}

			App.MountManager.FindHome(axisIndex);
		}

		/// <summary>
		/// The RA/Dec boxes are parsed first, so bad input is reported before the confirmation
		/// prompt, and any parse exception aborts the sync.
		/// </summary>
		private void buttonSync_Click(object sender, EventArgs e)
		{
			RaDec raDec;
			try
			{
				raDec = GetEnteredRaDec();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Invalid RA/Dec entered: " + ex.Message);
				return;
			}

			DialogResult result = ThemedMessageBox.Show("NOTE: Sync is not yet fully implemented. This should only be used under special circumstances." + Environment.NewLine +
				"Contact ZenbeTro Instruments for more information and updates." + Environment.NewLine +
				"Are you sure you want to sync?", "Confirm Sync", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
			// Any answer other than OK, including closing the box, leaves the mount unsynced.
			if (result != DialogResult.OK)
			{
				return;
			}

			// SyncApparent takes apparent coordinates, so J2000 input is converted to the current
			// epoch, while apparent input passes through unchanged.
			if (radioRaDecJ2000.Checked)
			{
				raDec = raDec.J2000ToNow();
			}

			App.MountManager.SyncApparent(raDec);
		}

		/// <summary>
		/// The pointing model builder is shown only after PromptIfNoCameraSelected returns true.
		/// </summary>
		private void buildPointingModelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (!PromptIfNoCameraSelected(this))
			{
				return;
			}

			_buildPointingModelForm.Show();
		}

		private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SettingsForm.ShowSettingsDialog(this, SettingsPageId.SystemOverview);
		}

		private void buttonConnect_Click(object sender, EventArgs e)
		{
			// Clearing the flag lets the need-to-home notice appear again for this new connection.
			_hasNotifiedNeedToHome = false;
			App.MountManager.Connect();
		}

		private void buttonDisconnect_Click(object sender, EventArgs e)
		{
			App.MountManager.Disconnect();
		}

		private void buttonTrackingOn_Click(object sender, EventArgs e)
		{
			App.MountManager.TrackHere();
		}

		private void axisPositionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_axisPositionForm.Show();
		}

		private void siteInfoToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_siteInfoForm.Show();
		}

		private void checkBoxShowRms_CheckedChanged(object sender, EventArgs e)
		{
			// Every RMS axis on the error graph gets the checkbox state; AxisChange then
			// recalculates the graph's scales for the axes still visible before Invalidate
			// repaints it.
			foreach (var axis in _axisRmsArcsec)
			{
				axis.IsVisible = checkBoxShowRms.Checked;
			}

			graphError.AxisChange();
			graphError.Invalidate();
		}

		private void checkBoxShowNativeFollowingError_CheckedChanged(object sender, EventArgs e)
		{
			// Same handling as the RMS checkbox, applied to the following-error axes.
			foreach (var axis in _axisFollowingErrorArcsec)
			{
				axis.IsVisible = checkBoxShowNativeFollowingError.Checked;
			}

			graphError.AxisChange();
			graphError.Invalidate();
		}

		private void aCRControllerSettingsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_acrOptionsForm.Show();
		}

		private void lmountTerminalToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_elmoTerminalForm.Show();
		}

		private void polarAlignSTIMethodToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Center a bright star, north or south at least 30 degrees away from zenith
			DialogResult dialog = MessageBox.Show("Click OK if you have centered a bright star. The star should be to the north or south, at least 30 degrees away from zenith. Click Cancel to go back and center a star.", "Center star", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
			// Takes Dec and RA corrections from the pointing model's north and west error terms,
			// the site latitude and the telescope's current hour angle and apparent Dec. It then
			// slews by the negated corrections, leaving the user to re-center the star with the
			// polar adjustments.
			if (dialog != DialogResult.OK)
			{
				return;
			}

			// http://staff.sdss3.org/collaboration/DataTasks/pa.pdf 

			// Simple Approach for an equatorial mount where ha > 0
			// Get current HA and Dec of the bright star. 
			// H' = (360 - H)
			// dδ =  -dN  * cos(H')			   - dE * cos(Φ) * sin(H')
			// dα = -dN * tan(δ) * sin(H')     - dE * (sin(Φ) - cos(Φ) * tan(δ) * cos(H'))
			// Goto the coordinates: 
			// α + dα, δ + dδ
			// Then adjust the mount to center the star. 

			MountManagerStatus mountStatus = App.MountManager.GetLatestStatus();

			// All three angles are kept in radians because they feed the Math trig functions
			// directly.
			double lat = App.Settings.Latitude.Rads;
			double ha = mountStatus.TeleHa.Rads;
			double dec = mountStatus.TeleDecApparent.Rads;

			double North = App.MountManager.PointXP.ErrorNorth;
			double West = App.MountManager.PointXP.ErrorWest;

			// This is H' = 2π - H from the formula above; an hour angle of π/2 becomes 3π/2, which
			// keeps cos at 0 but flips sin from 1 to -1.
			ha = Math.PI * 2 - ha;


			// These are the simple equations.  
			double dDec = -North * Math.Cos(ha) - West * Math.Cos(lat) * Math.Sin(ha);
			// At H' = 0 the RA term reduces to -West * (sin(lat) - cos(lat) * tan(dec)), and the
			// Dec term above reduces to -North.
			double dRa = -North * Math.Tan(dec) * Math.Sin(ha) - West * (Math.Sin(lat) - Math.Cos(lat) * Math.Tan(dec) * Math.Cos(ha));
			// Both corrections are subtracted from the current apparent position, and the result
			// is sent as an apparent-coordinate goto.
			App.MountManager.GotoRaDecApp(new RaDec(mountStatus.TeleRaApparent - Angle.FromRads(dRa), mountStatus.TeleDecApparent - Angle.FromRads(dDec)));

			MessageBox.Show("Adjust the polar axis knobs until the star is centered again");
		}

		private void polarAlignfancyMethodToolStripMenuItem_Click(object sender, EventArgs e)
		{
			PointXPCore pxp = App.MountManager.PointXP.Core;
			// The misalignment query and the knob directions are defined only for equatorial
			// models, so alt-az models stop here with a message.
			if (pxp.IsAltAz)
			{
				MessageBox.Show("Polar alignment is only supported for equatorial mounts.", "Not supported", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			// This is equivalent to polar _misalignment_
			pxp.GetEquatorialPolarAlignmentAdjustments(out double offsetXRadians, out double offsetYRadians, out double offsetZRadians);
			Angle offsetZ = Angle.FromRads(offsetZRadians);
			Angle offsetX = Angle.FromRads(offsetXRadians);
			Angle offsetY = Angle.FromRads(offsetYRadians);

			string rotationDirectionZ = "clockwise viewed from above / right viewed from behind";
			// The azimuth direction follows the sign of offsetX: negative gives counter-clockwise,
			// zero or positive gives clockwise.
			if (offsetX.Degs < 0)
			{
				rotationDirectionZ = "counter-clockwise viewed from above / left viewed from behind";
			}

			// A latitude of exactly 0 counts as northern. The same sign of offsetY is worded as
			// opposite moves in the two hemispheres: negative means down in the north and up in
			// the south.
			bool northernHemisphere = pxp.Latitude >= 0;
			string upDownDirectionX;
			if (offsetY.Degs < 0)
			{
				upDownDirectionX = northernHemisphere ? "down (for northern hemisphere)" : "up (for southern hemisphere)";
			}
			else
			{
				upDownDirectionX = northernHemisphere ? "up (for northern hemisphere)" : "down (for southern hemisphere)";
			}

			offsetX.Abs();
			offsetY.Abs();

			string instructions = $"Move in azimuth {offsetX.Degs:0.000} degs {rotationDirectionZ}.{Environment.NewLine}{Environment.NewLine}" +
				$"Move in altitude {offsetY.Degs:0.000} degs {upDownDirectionX}.{Environment.NewLine}{Environment.NewLine}";

			DialogResult dialogResult = MessageBox.Show(instructions +
				"Do you want to offset the model? This will allow you to use a bright star to refine your polar alignment adjustment.",
				"Polar alignment", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

			// The model's calibration points are rotated only on Yes; the user then re-centers a
			// star with the knobs, following the same instructions.
			if (dialogResult == DialogResult.Yes)
			{
				pxp.RotateCalPointRaDecsToPolarAlignEquatorial();
				MessageBox.Show("Now slew to a star below 60 degrees altitude, between 150 and 210 degrees azimuth or -30 to +30 degrees azimuth. Adjust the knobs by the specified amount until the star is centered in the telescope." + Environment.NewLine + instructions, "Polar alignment");
			}
		}

		private void polarAlignMonitorToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// A new monitor window is created on every click rather than reused from a field.
			var form = new FENREFEN.Forms.PolarAlignmentForm();
			form.Show();
		}

		private void jogToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_mountJogForm.Show();
		}

		private void numericSpiralOffsetArcmin_ValueChanged(object sender, EventArgs e)
		{
			// Each change to the numeric reapplies the spiral spacing at once.
			SetSpiralGridSpacing();
		}

		private void buttonAddToModel_Click(object sender, EventArgs e)
		{
			RaDec raDec;
			try
			{
				raDec = GetEnteredRaDec();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Invalid RA/Dec entered: " + ex.Message);
				return;
			}

			// The model is given J2000 coordinates, so apparent input is converted with
			// NowToJ2000, and the dialog shows the converted values.
			if (radioRaDecApparent.Checked)
			{
				raDec = raDec.NowToJ2000();
			}

			// A custom dialog is built so that the confirm button can carry its own label instead
			// of a plain OK.
			var dialog = new ThemedMessageBox(true);
			dialog.SetIconType(MessageBoxIcon.Question);
			dialog.Caption = "Add to model";
			dialog.Message = "This will add a point to the pointing model which maps the telescope's" + Environment.NewLine +
				"current position to these coordinates in the pointing model:" + Environment.NewLine +
				"  RA: " + raDec.Ra.ToHms() + Environment.NewLine +
				"  Dec: " + raDec.Dec.ToDms() + Environment.NewLine +
				"Are you sure the telescope is accurately pointing at these coordinates?";
			dialog.AddButton("Add to model", DialogResult.OK);
			dialog.AddCancelButton("Cancel", DialogResult.Cancel);
			if (dialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			// RA and Dec are passed in radians; the confirmation text describes them as being
			// mapped to the telescope's current position.
			App.MountManager.AddToModel(raDec.Ra.Rads, raDec.Dec.Rads);
		}

		private void buttonMountSetup_Click(object sender, EventArgs e)
		{
			SettingsForm.ShowSettingsDialog(this, SettingsPageId.Mount);
		}

		private void slewDemoToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_slewDemoForm.Show();
		}

		private void findTargetsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_findTargetsForm.Show();
		}

		private void lmountTuningToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_elmoTuningForm.Show();
		}

		private void trackSatelliteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_satelliteForm.Show();
		}

		/// <summary>
		/// The event's name and coordinates are ignored. The handler reruns the Add to model
		/// button, which reads the RA/Dec boxes, so those boxes decide the point that is added.
		/// </summary>
		private void _selectedTargetForm_AddToModelClicked(string targetName, RaDec raDec2000)
		{
			buttonAddToModel_Click(null, null);
		}

		private void _selectedTargetForm_GotoClicked()
		{
			// see if this is a solar system target
			string name = _selectedTargetForm.TargetName;
			// Names found in _targetNameToPlanetName are followed as solar system bodies. Every
			// other name falls back to the Goto button handler with the entered coordinates.
			if (_targetNameToPlanetName.TryGetValue(name, out PlanetNames planetName))
			{
				App.MountManager.FollowSolarSystemTarget(planetName);
			}
			else
			{
				buttonGotoRaDec_Click(null, null);
			}
		}

		/// <summary>
		/// As with add-to-model, the event's coordinates are ignored and the Sync button reads the
		/// RA/Dec boxes.
		/// </summary>
		private void _selectedTargetForm_SyncClicked(RaDec raDec2000)
		{
			buttonSync_Click(null, null);
		}

		private void tabPageSkyViewer_DoubleClick(object sender, EventArgs e)
		{
		}

		private void homeMountToolStripMenuItem_Click(object sender, EventArgs e)
		{
			FindHomes();
		}

		/// <summary>
		/// Homes both axes in one call by passing -1 to FindHome, but only when a controller exists
		/// and axes 0 and 1 are both energized. A missing controller returns silently here, unlike
		/// HomeMountAxis, which shows a message.
		/// </summary>
		private void FindHomes()
		{
			IAxisCollection<MotionControllerAxis> axis = App.MountManager.MotionController?.Axis;
			if (axis == null)
			{
				return;
			}
			if (!axis[0].IsEnergized)
			{
				ThemedMessageBox.Show("Axis 0 must be enabled before finding home", "");
				return;
			}
			if (!axis[1].IsEnergized)
			{
				ThemedMessageBox.Show("Axis 1 must be enabled before finding home", "");
				return;
			}

			App.MountManager.FindHome(-1);
		}

		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using (var form = new FENREFEN.GUI.Forms.AboutForm())
			{
				form.ShowDialog();
			}
		}

		private void throwGUIErrorToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Nothing in this handler catches the exception, so it propagates out of the menu
			// click into the application's UI exception handling.
			throw new UniqueExceptionForTestingErrorHandlers("Description of what happened goes here.");
		}

		private void throwMultipleGUIErrorsOnTimerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Timer timer = new Timer();

			// The lambda captures count, so it persists across ticks: the first five ticks, with
			// count 0 to 4, pass the test and throw 500 ms apart, and later ticks do nothing.
			int count = 0;
			timer.Tick += delegate {
				if (count++ < 5)
				{
					throw new UniqueExceptionForTestingErrorHandlers("Description of what happened goes here.");
				}
			};

			timer.Interval = 500;
			timer.Start();
		}

		private void throwThreadErrorToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The exception is raised on a separate thread, outside the UI message loop, so the
			// form's UI exception handling never sees it.
			Thread thread = new Thread(new ThreadStart(() =>
				{
					throw new Exception("Thread exception");
				}));

			thread.Start();
		}

		private void raiseNotificationFromThreadToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The named background thread waits one second and then raises an error notification
			// from off the UI thread.
			Thread thread = new Thread(new ThreadStart(() =>
			{
				Thread.Sleep(1000);
				TalviRen.Notification.Error("This is a notification from another thread", "No details available", null);
			}));

			thread.Name = "SampleNotificationThread";
			thread.Start();
		}

		private void trackAsteroidcometToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_asteroidCometForm.Show();
		}

		private void trackingErrorScatterPlotToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_trackingScatterPlotForm.Show();
		}

		private void savePointingModelAsDefaultToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Saving happens only after confirmation, and any exception from SaveModelAsDefault is
			// shown in an error box instead of propagating.
			var prompt = new ThemedMessageBox("Save current model as default?", "Save model", MessageBoxButtons.OKCancel, MessageBoxIcon.None);
			if (prompt.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			try
			{
				App.MountManager.SaveModelAsDefault();
			}
			catch (Exception ex)
			{
				ThemedMessageBox.ShowError("Unable to save model: " + ex.Message, "Unable to save");
			}
		}

		private void dynamicLevelingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var form = new FENREFEN.GUI.Forms.DynamicLevelForm();
			form.Show();
		}

		private void acrTerminalToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_acrTerminalForm.Show();
		}

		private void helpToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
		{
			// An internal debug menu can be activated with ctrl+shift+right-click and is then never hidden
			if (e.Button == MouseButtons.Right && ModifierKeys == (Keys.Shift|Keys.Control))
			{
				debugToolStripMenuItem.Visible = true;
				App.IsEngineeringModeEnabled = true;
			}
		}

		private void joystickControlToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_joystickForm.Show();
		}

		private void showFullMountStatusToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowFullMountStatus();
		}

		private void clearPointingModelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// After confirmation, the calibration points are cleared directly on the pointing
			// model core.
			var prompt = new ThemedMessageBox("Clear all points from model?", "Clear points", MessageBoxButtons.OKCancel, MessageBoxIcon.None);
			if (prompt.ShowDialog() == DialogResult.OK)
			{
				App.MountManager.PointXP.Core.ClearCalPoints();
			}
		}

		private void enableCommLoggingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Sets up trace-level file logging for one logger name, passing a size figure of 200 *
			// 1024 * 1024 = 209,715,200 bytes and a count of 10 to LogUtil.
			LogUtil.SetupFileLogging(Path.Combine(Paths.Fenrefen.Logs, "LMountComm.txt"), LogLevel.Trace, 200 * 1024 * 1024, 10, "ElmoCommSession");
			MessageBox.Show("Logging L Mount communication trace");
		}

		private void enableMotionControllerLoggingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Same setup as the communication log, for a different logger name and file.
			LogUtil.SetupFileLogging(Path.Combine(Paths.Fenrefen.Logs, "LMountMC.txt"), LogLevel.Trace, 200 * 1024 * 1024, 10, "SyreLioler");
			MessageBox.Show("Logging motion controller info");
		}

		private void networkTimeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_networkTimeForm.Show();
		}

		private void buttonGotoAltAz_Click(object sender, EventArgs e)
		{
			// Both fields are parsed before any goto, so a parse failure in either shows the
			// message and no slew starts.
			try
			{
				var altAz = new AltAz(Angle.FromDms(textBoxGotoAltitude.Text), Angle.FromDms(textBoxGotoAzimuth.Text));
				App.MountManager.GotoAltAzUnrefracted(altAz);
			}
			catch (Exception ex)
			{
				ThemedMessageBox.Show("Invalid Alt/Az input: " + ex.Message, "");
			}
		}

		private void goToParkPositionToolStripMenuItem_Click(object sender, EventArgs e)
		{
			App.MountManager.Park();
		}

		private void setParkPositionToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Asks for confirmation and shows errors from SetParkHere in a dialog; the TCP
			// set-park command calls SetParkHere with no prompt.
			var dialog = new ThemedMessageBox(true);
			dialog.SetIconType(MessageBoxIcon.Question);
			dialog.Caption = "Set Park";
			dialog.Message = "Are you sure you want to set the current position as the park position?";
			dialog.AddButton("Set Park", DialogResult.OK);
			dialog.AddButton("Cancel", DialogResult.Cancel);
			if (dialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			try
			{
				App.MountManager.SetParkHere();
			}
			catch (Exception exception)
			{
				ThemedMessageBox.ShowError("Error setting park position: " + exception.Message, "");
			}
		}

		private void versionHistoryToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Opens the changelog in the Docs folder beside the executable through
			// ProcessUtils.NavigateTo.
			string docsDir = Path.Combine(Paths.CurrentExecutableDir, "Docs");
			string filePath = Path.Combine(docsDir, "CHANGELOG.txt");
			ProcessUtils.NavigateTo(filePath);
		}

		private void updateMountLimitsInSkyViewerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			GenerateHorizonImposedByMountLimits();
		}

		private void gcCollectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			GC.Collect();
		}

		private void stopTCPServerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			App.TcpServer.StopListening();
		}

		private void startTCPServerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			App.TcpServer.StartListening();
		}

		private void logToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_nlogForm.Show();
		}

		private void mountOffsetsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_offsetCoordsForm.Show();
		}

		private void mountOffsetsToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			_offsetCoordsForm.Show();
		}

		private void currentTargetPathGraphToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_mountPathGraphForm.Show();
		}

		private void runAutoTunerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The using block disposes the prompt on every path, including cancel.
			using (var prompt = new ThemedMessageBox(true))
			{
				var message = new StringBuilder();
				message.AppendLine("When a direct-drive mount is set up for the first time, or when");
				message.AppendLine("there is a significant change in mount payload, it is");
				message.AppendLine("necessary to run the motor tuning process.");
				message.AppendLine();
				message.AppendLine("Do you want to tune the mount motors now?");

				prompt.Message = message.ToString();
				prompt.Caption = "Run AutoTuner";
				prompt.AddButton("Disconnect and run AutoTuner", DialogResult.OK);
				prompt.AddCancelButton("Cancel", DialogResult.Cancel);

				DialogResult result = prompt.ShowDialog();
				if (result != DialogResult.OK)
				{
					return;
				}

				// Disconnect
				App.MountManager.Disconnect();

				// Then run the program
				string autoTunerDir = PathUtil.CombinePaths(Paths.CurrentExecutableDir, "AutoTuner", "AutoTuner.exe");
				ProcessUtils.StartProgram(autoTunerDir);
			}
		}

		private void networkTimeToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			_networkTimeForm.Show();
		}

		private void deviceManagerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string progPath = "devmgmt.msc";
			// The bare catch turns any failure to launch the console into an error box.
			try
			{
				Process.Start(progPath);
			}
			catch
			{
				ThemedMessageBox.ShowError("Unable to run program:" + Environment.NewLine + progPath, "Error");
			}
		}

		private void networkConnectionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string progPath = "ncpa.cpl";
			try
			{
				Process.Start(progPath);
			}
			catch
			{
				ThemedMessageBox.ShowError("Unable to run program:" + Environment.NewLine + progPath, "Error");
			}
		}

		private void usbLogViewerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string progPath = PathUtil.CombinePaths(Paths.CurrentExecutableDir, "USBLogView", "USBLogView.exe");
			// Unlike the two system tools above, this handler also reports the exception message.
			try
			{
				Process.Start(progPath);
			}
			catch (Exception ex)
			{
				ThemedMessageBox.ShowError("Unable to run program:" + Environment.NewLine + progPath + Environment.NewLine + ex.Message, "Error");
			}
		}

		private void timerWriteTelemetry_Tick(object sender, EventArgs e)
		{
			// The interval is reread after every write, so a changed telemetry setting takes
			// effect from the next tick.
			Core.WriteToTelemetryFile();

			// Config may have changed on the fly
			timerWriteTelemetry.Interval = App.TelemetrySettings.IntervalMilliseconds;
		}

		private void Ralrivik4MainForm_Load(object sender, EventArgs e)
		{
			// The log window does not restore the last state settings on its own. Handle here.
			if (App.GuiSettings.ShowLogWindow)
			{
				_nlogForm.Show();
			}

			// Startup tasks run after the log window is restored, so it is already on screen for
			// them.
			App.PerformStartupTasks();
		}

		private void buttonMoreOffsets_Click(object sender, EventArgs e)
		{
			// can't show modeless forms if this is the parent
			_offsetCoordsForm.Show();
		}

		private void logToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			// Get it from the menu if someone accidentally closes it.
			_nlogForm.Show();
		}

		private void notificationsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_notificationForm.Show();
		}

		private void multistepGotoToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The form is created once, and the sky viewer click handler is attached only then, so
			// it is never subscribed twice; each sky click afterwards sets the clicked RA/Dec as
			// the target.
			if (_multiStepGotoForm == null)
			{
				_multiStepGotoForm = new MultiStepGotoForm();
				Gui.SkyViewer.SkyViewerMouseClick += (altAz, raDec, haDec, name, hasMag, mag) =>
				{
					_multiStepGotoForm.SetTarget(raDec);
				};
			}
			_multiStepGotoForm.Show();
		}

		private void showSolarAvoidanceZonesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			GenerateSkyViewerSolarExclusionLimit(Gui.SkyViewer);
		}

		/// <summary>
		/// Loads the solar settings and copies them into the mount manager. The expiry check runs
		/// only when avoidance is enabled, and it can end the process before any limit is applied.
		/// </summary>
		private void SetupSolarAvoidance()
		{
			SolarAvoidanceSettings settings = new SolarAvoidanceSettings();
			TalviRen.Config.LoadSettingsResult load = settings.Load();

			if (settings.EnableSolarAvoidance)
			{
				HandleExpirationDate();
			}


			App.MountManager.SolarProximityLimitEnabled = settings.EnableSolarProximityLimit;
			App.MountManager.MinSolarDistance = Angle.FromDegs(settings.SolarProximityLimitDegs);

			App.MountManager.SolarAvoidanceEnabled = settings.EnableSolarAvoidance;
			App.MountManager.SolarAvoidanceRadius = Angle.FromDegs(settings.SolarAvoidanceRadiusDegs);
		}

		private void HandleExpirationDate()
		{
			DateTime expirationDate = new DateTime(2021, 9, 30);
			// DateTime.Now is local time. Past the cutoff the user is told and the process exits
			// with code 1; before it, an info notification names the cutoff.
			if (DateTime.Now > expirationDate)
			{
				string caption = this.Text;
				ThemedMessageBox.Show($"Solar avoidance support in this build of FENREFEN expired on {expirationDate:yyyy-MM-dd}. Exiting now.", caption);
				Environment.Exit(1);
			}
			else
			{
				Notification.Info($"Solar avoidance in this build of FENREFEN will not function after {expirationDate:yyyy-MM-dd}", "", null);
			}
		}

		private void setPreslewWaypointToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Created on first use and reused on later clicks.
			if (_preSlewWaypointForm == null)
			{
				_preSlewWaypointForm = new PreSlewWaypointForm();
			}
			_preSlewWaypointForm.Show();
		}

		private void timerUpdateMountManager_Tick(object sender, EventArgs e)
		{
			// Each tick counts itself, then advances the mount manager and the rotator manager in
			// that order, on the UI thread.
			_numMountManagerTicks++;

			var stopwatch = Stopwatch.StartNew();
			App.MountManager.Update();
			App.RotatorManager.Iterate();
			stopwatch.Stop();
		}
	}
}
