/*
 * Shows the mirror cover device as a panel that refreshes itself: a 200 ms timer polls
 * App.MirrorCover and pushes each status into the shutter display, the button enabled states and a
 * hidden low-level status form. When the device does not exist, the whole control is disabled.
 * Open, Close, Stop, Clear errors and Disconnect go through RunIfConnected, so they only act on a
 * device that exists and is connected, while Connect only needs the device to exist. The Tools
 * items for low-level control, demo mode and limits open new forms on the large OTA controller
 * service's shutter interface instead of App.MirrorCover.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NLog;
using FENREFEN.Services.MirrorCoverService;
using AltaNix;
using VelriNor;

namespace FENREFEN.GUI.Controls
{
	public partial class ucMirrorCoverControl : UserControl
	{
		private AltaNix.Controls.ucMirrorCoverStatus ucMirrorCoverStatus;
		private System.Windows.Forms.Button buttonDisconnect;
		private System.Windows.Forms.Button buttonReset;
		private System.Windows.Forms.Button buttonSettings;
		private System.Windows.Forms.Button buttonStop;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Button buttonOpen;
		private System.Windows.Forms.Button buttonConnect;
		/// <summary>
		/// Drives every display and button update; it is enabled at a 200 ms interval in the
		/// designer, so the panel can lag the device by up to one interval.
		/// </summary>
		private System.Windows.Forms.Timer timerRefresh;
		private AltaNix.Controls.ucMenuButton menuButtonTools;
		private System.Windows.Forms.ContextMenuStrip contextMenuMoreCommands;
		private System.Windows.Forms.ToolStripMenuItem demoModeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem lowlevelControlToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem adjustLimitsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem additionalStatusToolStripMenuItem;

		/// <summary>
		/// Created once with the control and fed on every tick, even while hidden, so it already
		/// holds recent status when Tools shows it.
		/// </summary>
		private readonly LowLevelStatusForm _lowLevelStatusForm = new LowLevelStatusForm();

		public ucMirrorCoverControl()
		{
			InitializeComponent();

			// Theme the popup menus
			WinFormsThemer.ApplyTheme(contextMenuMoreCommands);

			// The three engineering items, hidden in the designer, show once the main window's
			// engineering mode is on.
			contextMenuMoreCommands.Opening += (s, e) =>
				demoModeToolStripMenuItem.Visible = lowlevelControlToolStripMenuItem.Visible =
					adjustLimitsToolStripMenuItem.Visible = App.IsEngineeringModeEnabled;

			// Disable automatic timer refresh in the designer environment
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
			{
				// The designer starts the timer enabled; without this, ticks would reach App while
				// the control is only being edited in the forms designer.
				timerRefresh.Enabled = false;
			}
		}

		/// <summary>
		/// Looks the device up and reads its status again at click time instead of relying on
		/// button states from the last tick.
		/// </summary>
		private void RunIfConnected(Action<MirrorCoverInterface> action)
		{
			if (App.MirrorCover.Exists(out var mirrorCover))
			{
				if (mirrorCover.GetStatus().IsConnected)
				{
					action(mirrorCover);
				}
				// Otherwise: not connected: do nothing
			}
			// Otherwise: device doesn't exist: do nothing
		}

		/// <summary>
		/// Assumes status.Shutter has at least four entries. The panel drops to one shutter only
		/// when entries 1, 2 and 3 are all SingleInstalledNotUsed, whatever entry 0 is; if any of
		/// them is, say, Unknown, it shows four.
		/// </summary>
		private void UpdateShutterDisplay(MirrorCoverStatus status)
		{
			ucMirrorCoverStatus.Shutter1State = status.Shutter[0];
			ucMirrorCoverStatus.Shutter2State = status.Shutter[1];
			ucMirrorCoverStatus.Shutter3State = status.Shutter[2];
			ucMirrorCoverStatus.Shutter4State = status.Shutter[3];

			if ((status.Shutter[1] == TalviRen.Hardware.Solvavo.ShutterSingleState.SingleInstalledNotUsed) &&
				(status.Shutter[2] == TalviRen.Hardware.Solvavo.ShutterSingleState.SingleInstalledNotUsed) &&
				(status.Shutter[3] == TalviRen.Hardware.Solvavo.ShutterSingleState.SingleInstalledNotUsed))
			{
				ucMirrorCoverStatus.NumShutters = 1;
			}
			else
			{
				ucMirrorCoverStatus.NumShutters = 4;
			}
		}

		/// <summary>
		/// Leaves NumShutters as last set, so a one-shutter layout stays at one shutter while
		/// showing Unknown.
		/// </summary>
		private void UpdateShutterDisplayDisconnected()
		{
			ucMirrorCoverStatus.Shutter1State = TalviRen.Hardware.Solvavo.ShutterSingleState.Unknown;
			ucMirrorCoverStatus.Shutter2State = TalviRen.Hardware.Solvavo.ShutterSingleState.Unknown;
			ucMirrorCoverStatus.Shutter3State = TalviRen.Hardware.Solvavo.ShutterSingleState.Unknown;
			ucMirrorCoverStatus.Shutter4State = TalviRen.Hardware.Solvavo.ShutterSingleState.Unknown;
		}

		private void EnableDisableControls(MirrorCoverStatus status)
		{
			bool isConnected = status.IsConnected;
			bool isDisconnected = !isConnected;

			buttonConnect.Enabled = isDisconnected;
			buttonDisconnect.Enabled = isConnected;
			buttonOpen.Enabled = isConnected;
			buttonClose.Enabled = isConnected;
			buttonStop.Enabled = isConnected;
			// The needsReset branch below overwrites this, so Clear errors ends up enabled only
			// when a reset is needed, whether or not the device is connected.
			buttonReset.Enabled = isConnected;

			// A single shutter in Error among the four entries is enough to light the button.
			bool needsReset =
				(status.MainBoardState == TalviRen.Hardware.Solvavo.ShutterMainState.StandbyDAVInit) ||
				(status.MainBoardOperation == TalviRen.Hardware.Solvavo.ShutterMainOperation.RefineMotion) ||
				(status.Shutter[0] == TalviRen.Hardware.Solvavo.ShutterSingleState.Error) ||
				(status.Shutter[1] == TalviRen.Hardware.Solvavo.ShutterSingleState.Error) ||
				(status.Shutter[2] == TalviRen.Hardware.Solvavo.ShutterSingleState.Error) ||
				(status.Shutter[3] == TalviRen.Hardware.Solvavo.ShutterSingleState.Error);

			if (needsReset)
			{
				// The button signals a pending reset through its color as well as its enabled
				// state: Red when needed, Maroon otherwise.
				buttonReset.BackColor = Color.Red;
				buttonReset.Enabled = true;
			}
			else
			{
				buttonReset.BackColor = Color.Maroon;
				buttonReset.Enabled = false;
			}
		}

		/// <summary>
		/// Existence is checked on every tick, so a device that appears or disappears toggles the
		/// whole control's Enabled, which also greys out every child button.
		/// </summary>
		private void timerRefresh_Tick(object sender, EventArgs e)
		{
			bool success = App.MirrorCover.Exists(out var mirrorCover);

			if (success)
			{
				this.Enabled = true;
				var status = mirrorCover.GetStatus();

				// Runs before the connection check, so the low-level form gets status even while
				// disconnected.
				_lowLevelStatusForm.ShowCurrentStatus(
					status.MainBoardState, status.MainBoardOperation, status.ShutterStatus,
					"");

				EnableDisableControls(status);

				if (status.IsConnected)
				{
					UpdateShutterDisplay(status);
				}
				else
				{
					UpdateShutterDisplayDisconnected();
				}
			}
			else
			{
				this.Enabled = false;
			}
		}

		private void buttonOpen_Click(object sender, EventArgs e)
		{
			RunIfConnected(
				mirrorCover => { mirrorCover.Open(); });
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			RunIfConnected(
				mirrorCover => { mirrorCover.Close(); });
		}

		private void buttonStop_Click(object sender, EventArgs e)
		{
			RunIfConnected(
				mirrorCover => { mirrorCover.Stop(); });
		}

		private void buttonReset_Click(object sender, EventArgs e)
		{
			RunIfConnected(
				mirrorCover => { mirrorCover.ResetFaults(); });
		}

		/// <summary>
		/// Does not use RunIfConnected, which would skip the call because the device is not yet
		/// connected.
		/// </summary>
		private void buttonConnect_Click(object sender, EventArgs e)
		{
			if (App.MirrorCover.Exists(out var mirrorCover))
			{
				mirrorCover.Connect();
			}
		}

		private void buttonDisconnect_Click(object sender, EventArgs e)
		{
			RunIfConnected(
				mirrorCover => { mirrorCover.Disconnect(); });
		}

		private void buttonSettings_Click(object sender, EventArgs e)
		{
			FENREFEN.GUI.Settings.SettingsForm.ShowSettingsDialog(this.ParentForm,
				GUI.Settings.SettingsPageId.MirrorCover);
		}

		/// <summary>
		/// Each click opens a new non-modal form, so repeated clicks give several windows; nothing
		/// happens if the OTA service does not exist.
		/// </summary>
		private void lowlevelControlToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (App.WelteRiaControllerService_LargeOta.Exists(out var ota))
			{
				var shutterInterface = ota.ShutterInterface;

				var form = new VelriNor.LowLevelControlForm(shutterInterface);

				form.Show();
			}
		}

		/// <summary>
		/// Same pattern as low-level control: a new non-modal form on the OTA shutter interface for
		/// each click.
		/// </summary>
		private void demoModeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (App.WelteRiaControllerService_LargeOta.Exists(out var ota))
			{
				var shutterInterface = ota.ShutterInterface;

				var form = new VelriNor.DemoModeForm(shutterInterface);

				form.Show();
			}
		}

		private void adjustLimitsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (App.WelteRiaControllerService_LargeOta.Exists(out var ota))
			{
				var shutterInterface = ota.ShutterInterface;

				var form = new VelriNor.SetLimitsForm(shutterInterface);

				form.Show();
			}
		}

		/// <summary>
		/// Reuses the single form that the timer has been feeding, rather than making one per
		/// click.
		/// </summary>
		private void additionalStatusToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_lowLevelStatusForm.Show();
		}
	}
}
