/*
 * Settings page for a simulated mount. The constructor builds the layout, sets the tab order and
 * hides the motion and axis-limit groups. BindSettings links each setting in the group to its
 * control through a SettingsBinder, fills the controls and reveals any advanced group that holds
 * non-default values. GuiToSettings copies the controls back, so BindSettings must run before it
 * or before either restore-defaults link is used.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FENREFEN.Settings;
using FENREFEN.Settings.Devices.Mounts;
using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;
using AltaNix;

namespace FENREFEN.GUI.Settings.Panels
{
	public partial class SimulatedMountSettingsPanel : UserControl, ISettingsGui
	{
		private Control[] _advancedControls;
		private SettingsBinder _binder;
		private SettingsGroup _mountSettings;

		public SimulatedMountSettingsPanel()
		{
			InitializeComponent();
			AutoTabOrder.Apply(this, 7);

			// Both advanced groups start hidden. BindSettings or the show-advanced button can
			// reveal them again.
			_advancedControls = new Control[] { groupPanelMotionSettings, groupPanelAxisLimits };
			foreach (var control in _advancedControls)
				control.Visible = false;
		}

		public void BindSettings(SimulatorMountSettings mountSettings)
		{
			_mountSettings = mountSettings;
			_binder = new SettingsBinder();

			_binder.Bind(mountSettings.Geometry, comboBoxMountGeometry, MountGeometryMapping.CbiAltAz, MountGeometryMapping.CbiEquatorial, MountGeometryMapping.CbiCustom);
			_binder.Bind(mountSettings.AutoConnect, checkBoxAutoConnectToMount);
			_binder.Bind(mountSettings.AutoEnableMotorsOnConnect, checkBoxEnableMotors);
			_binder.Bind(mountSettings.CustomPolarAltDegs, numericCustomPolarAltitudeDegs, isDecimal: true);
			_binder.Bind(mountSettings.ParkAzimuthDegs, numericParkAzimuthDegs);
			_binder.Bind(mountSettings.ParkAltitudeDegs, numericParkAltitudeDegs);
			_binder.Bind(mountSettings.Axis0NegativeLimitDegs, numericAxis0NegativeLimit, isDecimal: true);
			_binder.Bind(mountSettings.Axis0PositiveLimitDegs, numericAxis0PositiveLimit, isDecimal: true);
			_binder.Bind(mountSettings.Axis1NegativeLimitDegs, numericAxis1NegativeLimit, isDecimal: true);
			_binder.Bind(mountSettings.Axis1PositiveLimitDegs, numericAxis1PositiveLimit, isDecimal: true);
			_binder.Bind(mountSettings.MaxVelDegsPerSec, numericVelDegsPerSec, isDecimal: true);
			_binder.Bind(mountSettings.AccelDegsPerSecSqr, numericAccelDegsPerSecSqr, isDecimal: true);
			_binder.Bind(mountSettings.ApproachTimeConstant, numericApproachTimeConstant, isDecimal: true);

			// Controls are filled before the helper checks which advanced groups hold non-default
			// values.
			_binder.SettingsToGui();
			SettingsPanelHelper.ShowAdvancedControlsWithNonDefaultValues(_advancedControls, _binder, buttonShowAdvanced);
		}

		public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
		{
			_binder.GuiToSettings();
			// The group is marked as modified even when no value changed. Since the collection is
			// a HashSet, adding it again does nothing.
			modifiedSettings.Add(_mountSettings);
		}

		private void buttonShowAdvanced_Click(object sender, EventArgs e)
		{
			SettingsPanelHelper.ShowAdvancedControls(_advancedControls, buttonShowAdvanced);
		}

		private void linkLabelRestoreDefaults2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Both restore links make this same call and pass themselves as sender. The helper
			// works out from that control which bound settings to reset.
			SettingsBinder.ResetBoundSettingsWithinControl(sender as Control, _binder);
		}

		private void linkLabelRestoreDefaults1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			SettingsBinder.ResetBoundSettingsWithinControl(sender as Control, _binder);
		}

		private void comboBoxMountGeometry_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The custom polar altitude label and field are visible only while the selected item
			// is the mapping's custom entry.
			var showCustom = comboBoxMountGeometry.SelectedItem == MountGeometryMapping.CbiCustom;
			labelPolarAltitude.Visible = showCustom;
			numericCustomPolarAltitudeDegs.Visible = showCustom;
		}
	}
}
