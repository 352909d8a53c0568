/*
 * Shows temperature sensor readings, fan and heater states and one connection panel per
 * temperature controller, and sends manual fan and heater commands. The constructor builds the
 * connection, temperature, fan and heater displays, and outside the designer starts timerRefresh
 * and draws once. Each tick polls the App services and rebuilds every section through
 * UpdateDisplay. If regulation is checked, the tick also drives App.TempManager.Update and shows
 * the night-only status. Any manual fan or heater command unchecks regulation, so later ticks stop
 * calling the manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using FENREFEN.Services.TemperatureService;
using FENREFEN.Services.FanService;
using FENREFEN.Services.HeaterService;
using FENREFEN.GUI.Settings;
using AltaNix;
using TalviRen.Astro;

namespace FENREFEN.GUI.Controls {
	public partial class ucTemperatureControl : UserControl {

		/// <summary>
		/// Raised by the Show graph link; the null-conditional call means having no subscriber is
		/// harmless.
		/// </summary>
		public event Action ShowTemperatureGraph;

		/// <summary>
		/// Sensors with these roles are listed first, in this order; sensors with any other role
		/// follow them.
		/// </summary>
		private TempSensorRole[] preferredTempOrdering = { 
			TempSensorRole.Ambient, TempSensorRole.M1Mirror, TempSensorRole.M2Mirror, TempSensorRole.M3Mirror 
		};

		public ucTemperatureControl() {
			InitializeComponent();
			
			SetupConnectionDisplay();
			SetupTemperatureDisplay();
			SetupFanDisplay();
			SetupHeaterDisplay();


			// Skipped in the designer so the designer host neither runs the timer nor queries App
			// services.
			if( !IsInDesignMode ) {
				timerRefresh.Enabled = true;
				UpdateDisplay();
			}
		}

		private bool IsInDesignMode {
			get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
		}

		/// <summary>
		/// Starts with no rows, an autosized column and three autosized row styles;
		/// UpdateConnectionPanels sets the real row count as panels are added.
		/// </summary>
		private void SetupConnectionDisplay() {
			tableLayoutConnections.RowCount = 0;

			tableLayoutConnections.ColumnStyles[0].SizeType = SizeType.AutoSize;

			tableLayoutConnections.RowStyles.Clear();

			for(int i = 0; i < 3; i++) {
				tableLayoutConnections.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			}
		}

		/// <summary>
		/// Sets a two-decimal format on the Temp and dTemp columns; the cells are later filled with
		/// text that is already formatted.
		/// </summary>
		private void SetupTemperatureDisplay() {
			DataGridViewRowCollection rows = dataGridTemperatures.Rows;
			rows.Clear();

			DataGridViewColumnCollection cols = dataGridTemperatures.Columns;
			cols[1].DefaultCellStyle.Format = "0.00";
			cols[2].DefaultCellStyle.Format = "0.00";
		}

		/// <summary>
		/// Row edits in the fan table come back through SetFan.
		/// </summary>
		private void SetupFanDisplay() {
			_fanTable = new FanTable(tableLayoutFans);
			_fanTable.OnSetFan += new Action<FanRole, bool>(SetFan);
		}

		/// <summary>
		/// Row edits in the heater table come back through SetHeater.
		/// </summary>
		private void SetupHeaterDisplay() {
			_heaterTable = new HeaterTable(tableLayoutHeaters);
			_heaterTable.OnSetHeater += new Action<HeaterRole, int>(SetHeater);
		}

		public void timerRefresh_Tick(object sender, EventArgs e) {
			// The saved auto-enable setting is applied only on the first tick, so a later user
			// change to the checkbox is not overwritten.
			if( !_hasLoadedTempRegulationSetting ) {
				checkBoxEnableRegulator.Checked = (bool)App.TempManagerSettings.AutoEnableTempRegulation;
				_hasLoadedTempRegulationSetting = true;
			}

			UpdateDisplay();

			if( !checkBoxEnableRegulator.Checked ) {
				labelRegulationDayNightStatus.Visible = false;
				return;
			}

			// The manager is updated only while the box is checked, so unchecking it stops
			// regulation from this control.
			App.TempManager.Update();

			if( !App.TempManager.NightOnly ) {
				labelRegulationDayNightStatus.Visible = false;
				return;
			}
			
			string statusText = "";
			string time = "";
			if( App.TempManager.AllowRegulatedOutputs ) {
				statusText += "Regulation on for nighttime" + Environment.NewLine;
				time = "off for daytime";
			} else {
				statusText += "Regulation off during day" + Environment.NewLine;
				time = "on for nighttime";
			}

			// Only the Hours and Minutes parts are shown; for example, a transition 2 h 35 m away
			// while outputs are allowed displays "Turning off for daytime in 2h 35m".
			TimeSpan dtNext = App.TempManager.NextTransitionTimeUtc - DateTime.UtcNow;
			statusText += String.Format("Turning {0} in {1}h {2}m", time, dtNext.Hours, dtNext.Minutes);


			labelRegulationDayNightStatus.BackColor = Color.FromArgb(48, 48, 48);
			labelRegulationDayNightStatus.Text = statusText;
			labelRegulationDayNightStatus.Visible = true;
		}

		private void UpdateDisplay() {
			UpdateConnectionPanels();
			UpdateTemperatureStatus();
			UpdateFanStatus();
			UpdateHeaterStatus();
		}

		private void UpdateTemperatureStatus() {
			List<TemperatureInterface> interfaces = App.TemperatureInterfaces.GetAll();
			if( interfaces.Count == 0 ) {
				groupPanelTemperature.Visible = false;
                return;
			}
			groupPanelTemperature.Visible = true;


			// Only connected interfaces contribute sensors; hasConnection becomes true if at least
			// one interface is connected.
			bool hasConnection = false;
			List<TempSensorStatus> temps = new List<TempSensorStatus>();
			foreach(TemperatureInterface i in interfaces) {
				TempControllerStatus status = i.GetStatus();
				if( status.IsConnected ) {
					hasConnection = true;
					temps.AddRange(status.Temps);
				}
			}

			// Uses the first valid ambient reading, in Celsius; if there is none it stays NaN, and
			// the dTemp column is then hidden.
			double ambientTemp = Double.NaN;
			foreach(TempSensorStatus t in temps) {
				if( t.Role == TempSensorRole.Ambient && t.HasValidTemprature ) {
					ambientTemp = t.Temperature.Celsius;
					break;
				}
			}

			// Polish our output.
			List<TempSensorStatus> cleanedTemps = new List<TempSensorStatus>();
			// Example: sensors [M2Mirror, other, Ambient] become [Ambient, M2Mirror, other].
			foreach(TempSensorRole tempRole in preferredTempOrdering) {
				cleanedTemps.AddRange(
					temps.Where(ts => ts.Role == tempRole)
				);
			}
			// Except drops the sensors already placed by role and keeps the rest in their original
			// order.
			cleanedTemps.AddRange(temps.Except(cleanedTemps).ToList());

			// Pre-flight check.
			panelTemperatureContainer.Enabled = hasConnection;
			// With no connection, the rows from the last connected poll stay in place while the
			// panel is disabled.
			if( !hasConnection ) {
				dataGridTemperatures.ForeColor = Color.Black;
				return;
			} else {
				dataGridTemperatures.ForeColor = Color.White;
			}

			// Update the list.
			DataGridViewRowCollection rows = dataGridTemperatures.Rows;
			// Grows or shrinks the grid to one row per collected sensor before the cells are
			// filled.
			while( rows.Count < temps.Count ) {
				rows.Add();
			}

			while( rows.Count > temps.Count ) {
				rows.RemoveAt(rows.Count-1);
			}

			for(int ii = 0; ii < cleanedTemps.Count; ii++) {
				TempSensorStatus t = cleanedTemps[ii];

				string nameText = t.Name;
				string tempText = "No value";
				string deltaTempText = "--";
				if( t.HasValidTemprature ) {
					if( radioFahrenheit.Checked ) {
						tempText = t.Temperature.Fahrenheit.ToString("0.00");
					} else {
						tempText = t.Temperature.Celsius.ToString("0.00");
					}

					if( !Double.IsNaN(ambientTemp) ) {
						// The difference is taken in Celsius and converted with
						// DeltaCelsiusToFahrenheit only when °F is selected; for example, 20 °C
						// against an 18 °C ambient gives 2.00.
						double deltaTc = t.Temperature.Celsius - ambientTemp;
						if( radioFahrenheit.Checked ) {
							deltaTempText = Temperature.DeltaCelsiusToFahrenheit(deltaTc).ToString("0.00");
						} else {
							deltaTempText = deltaTc.ToString("0.00");
						}
					}
				}

				rows[ii].Cells[0].Value = nameText;
				rows[ii].Cells[1].Value = tempText;
				rows[ii].Cells[2].Value = deltaTempText;

				dataGridTemperatures.Columns[2].Visible = !Double.IsNaN(ambientTemp);
			}
		}

		/// <summary>
		/// Hides the group when no fan controller exists and disables its contents while it is
		/// disconnected. Rows are set between BeginUpdate and RemoveUnusedRows.
		/// </summary>
		private void UpdateFanStatus() {
			FanInterface fanInterface;
			if( !App.FanController.Exists(out fanInterface) ) {
				groupPanelFans.Visible = false;
				return;
			}
			groupPanelFans.Visible = true;

			FanControllerStatus status = fanInterface.GetStatus();
			panelFansContainer.Enabled = status.IsConnected;

			_fanTable.BeginUpdate();
			foreach(FanStatus f in status.Fans) {
				_fanTable.Set(f.Role, FanRoleStrings.ToName(f.Role), f.IsOn);
			}
			_fanTable.RemoveUnusedRows();
		}

		/// <summary>
		/// Hides the group when no heater controller exists; rows are set from each reported
		/// heater's power percentage.
		/// </summary>
		private void UpdateHeaterStatus() {
			HeaterInterface heaterInterface;
			if( !App.HeaterController.Exists(out heaterInterface) ) {
				groupPanelHeaters.Visible = false;
				return;
			}
			groupPanelHeaters.Visible = true;

			HeaterControllerStatus status = heaterInterface.GetStatus();

			panelHeatersContainer.Enabled = status.IsConnected;

			foreach(HeaterStatus f in status.Heaters) {
				_heaterTable.Set(f.Role, HeaterRoleStrings.ToName(f.Role), f.PowerPercent);
			}
		}

		/// <summary>
		/// The command goes out only if a fan controller exists; unchecking regulation then keeps
		/// the next tick from calling App.TempManager.Update.
		/// </summary>
		private void SetFan(FanRole role, bool isOn) {
			FanInterface fanInterface;
			if( !App.FanController.Exists(out fanInterface) ) {
				return;
			}

			fanInterface.SetFan(role, isOn);
			checkBoxEnableRegulator.Checked = false;
		}

		/// <summary>
		/// Same pattern as SetFan, for a heater's power level.
		/// </summary>
		private void SetHeater(HeaterRole role, int power) {
			HeaterInterface heaterInterface;
			if( !App.HeaterController.Exists(out heaterInterface) ) {
				return;
			}

			heaterInterface.SetPower(role, power);
			checkBoxEnableRegulator.Checked = false;
		}

		private void buttonFansOn_Click(object sender, EventArgs e) {
			SetAllFans(true);
		}

		private void buttonFansOff_Click(object sender, EventArgs e) {
			SetAllFans(false);
		}

		/// <summary>
		/// Shared by the Turn On and Turn Off buttons; like the single-fan path, it unchecks
		/// regulation.
		/// </summary>
		private void SetAllFans(bool isOn) {
			FanInterface fanInterface;
			if( !App.FanController.Exists(out fanInterface) ) {
				return;
			}

			fanInterface.SetAllFans(isOn);
			checkBoxEnableRegulator.Checked = false;
		}

		/// <summary>
		/// Reconciles panels with the current interfaces: every known interface starts as a removal
		/// candidate, and each one still reported is struck off. With known {A, B} and current {B,
		/// C}, C is added and A removed.
		/// </summary>
		private void UpdateConnectionPanels() {
			List<TemperatureInterface> interfaces = App.TemperatureInterfaces.GetAll();

			List<TemperatureInterface> removeInterfaces = _tempInterfaceToConnectionPanel.Keys.ToList();

			bool updateRows = false;
			foreach(TemperatureInterface i in interfaces) {
				if( _tempInterfaceToConnectionPanel.ContainsKey(i) ) {
					removeInterfaces.Remove(i);
					continue;
				}

				// Add a new control.
				ucTempControllerConnectPanel connPanel = new ucTempControllerConnectPanel();
				WinFormsThemer.ApplyTheme(connPanel);
				connPanel.TemperatureInterface = i;
				connPanel.ControllerName = i.ControllerProfile.Name;

				tableLayoutConnections.Controls.Add(connPanel as Control);

				_tempInterfaceToConnectionPanel[i] = connPanel;
				updateRows = true;
			}

			// Remove missing.
			foreach(TemperatureInterface i in removeInterfaces) {
				var connPanel = _tempInterfaceToConnectionPanel[i];
				tableLayoutConnections.Controls.Remove(connPanel as Control);
				_tempInterfaceToConnectionPanel.Remove(i);
				updateRows = true;
			}

			// After any add or remove, rows are renumbered in Controls order so the panels stay
			// stacked without gaps.
			if( updateRows ) {
                tableLayoutConnections.RowCount = tableLayoutConnections.Controls.Count;

				for(int i = 0; i < tableLayoutConnections.RowCount; i++) {
					var ctrl = tableLayoutConnections.Controls[i];
					tableLayoutConnections.SetRow(ctrl, i);
				}
			}

			// Every panel refreshes its connection status on every tick, including panels just
			// added.
			foreach(var ctrl in _tempInterfaceToConnectionPanel.Values) {
				ctrl.UpdateConnectionStatus();
			}
		}

		private void linkLabelShowGraph_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			ShowTemperatureGraph?.Invoke();
		}

		private void buttonUpdateConfig_Click(object sender, EventArgs e) {
			SettingsForm.ShowSettingsDialog(this.FindForm(), SettingsPageId.TemperatureManager);
		}

		/// <summary>
		/// Clearing on every selection change keeps the read-only grid from showing a highlighted
		/// row.
		/// </summary>
		private void dataGridTemperatures_SelectionChanged(object sender, EventArgs e) {
			// Disable cell highlight -- not useful.
			dataGridTemperatures.ClearSelection();
		}

		private void ucTemperatureControl_Load(object sender, EventArgs e) {

		}

		private FanTable _fanTable;
		private HeaterTable _heaterTable;
		/// <summary>
		/// Set by the first tick once the saved regulation setting has been applied.
		/// </summary>
		private bool _hasLoadedTempRegulationSetting = false;
		/// <summary>
		/// Keyed by interface object; it tells UpdateConnectionPanels which interfaces already have
		/// a panel.
		/// </summary>
		private Dictionary<TemperatureInterface, ucTempControllerConnectPanel> _tempInterfaceToConnectionPanel = new Dictionary<TemperatureInterface, ucTempControllerConnectPanel>();
	}
}
