/*
 * Wraps a TemperatureInterface in a small panel with a name label, Connect and Disconnect buttons
 * and a settings shortcut.
 */
using FENREFEN.GUI.Settings;
using FENREFEN.Services.TemperatureService;
using TalviRen;
using System;
using System.Windows.Forms;

namespace FENREFEN.GUI.Controls
{
	public partial class ucTempControllerConnectPanel : UserControl
	{
		public string ControllerName
		{
			get => labelControllerName.Text;
			set => labelControllerName.Text = value;
		}

		/// <summary>
		/// Must be set before UpdateConnectionStatus runs, since that method reads it without a
		/// null check; the click handlers skip the call while it is null.
		/// </summary>
		public TemperatureInterface TemperatureInterface { get; set; }

		public ucTempControllerConnectPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clicks do not change button states; they change only when the owner calls this.
		/// </summary>
		public void UpdateConnectionStatus()
		{
			bool connected = TemperatureInterface.IsConnected;

			buttonConnect.Enabled = !connected;
			buttonDisconnect.Enabled = connected;
		}

		private void buttonConnect_Click(object sender, EventArgs e)
		{
			try
			{
				TemperatureInterface?.Connect();
			}
			catch (Exception ex)
			{
				Notification.Error(ex.Message, "", ex);
			}
		}

		private void buttonDisconnect_Click(object sender, EventArgs e)
		{
			try
			{
				TemperatureInterface?.Disconnect();
			}
			catch (Exception ex)
			{
				Notification.Error(ex.Message, "", ex);
			}
		}

		private void buttonSetup_Click(object sender, EventArgs e)
		{
			SettingsForm.ShowSettingsDialog(this.ParentForm, SettingsPageId.SystemOverview);
		}
	}
}
