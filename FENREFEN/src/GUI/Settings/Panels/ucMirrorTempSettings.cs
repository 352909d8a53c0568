/*
 * Edits a mirror zone's temperature settings: fan mode, heater mode, setpoint offset above ambient
 * and maximum heater power. BindSettings builds a SettingsBinder that links each TempZoneSettings
 * value to its control, and SettingsToGui and GuiToSettings copy values in either direction
 * through that binder. Changing either combo box runs EnableDisableControls, which shows the
 * setpoint panel only while a regulate mode is selected and retitles its labels. Changes to the
 * numbers refresh the info line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FENREFEN.Services.TempManager;
using FENREFEN.Settings.TempManager;
using TalviRen;
using TalviRen.ComboBoxItems;
using TalviRen.Config;
using TalviRen.UserControls;
using AltaNix;

namespace FENREFEN.GUI.Settings.Panels
{
	public class ucMirrorTempSettings : TalviRen.UserControls.ucGroupPanel
	{
		SettingsBinder _binder;

		ComboBox comboBoxHeaterMode;
		ComboBox comboBoxFanMode;
		Label label13;
		Label label12;
		Label label9;
		Label label15;
		Label label14;
		Label label8;
		LinkLabel linkLabel1;
		TableLayoutPanel tableLayoutPanel1;
		Panel panelFans;
		Panel panelHeaters;
		Panel panelSetpoint;
		Label labelHeaterInfo;
		Label label3;
		Label label5;
		ucDoubleUpDown numericHeaterThresholdC;
		Label label2;
		Label label1;
		ucDoubleUpDown numericMaxHeaterPowerPercent;

		ComboBoxItem<FanMode> _cbiFansOn = new ComboBoxItem<FanMode>("Fans on", FanMode.On);
		ComboBoxItem<FanMode> _cbiFansOff = new ComboBoxItem<FanMode>("Fans off", FanMode.Off);
		ComboBoxItem<FanMode> _cbiFansRegulate = new ComboBoxItem<FanMode>("Regulate cooling", FanMode.Regulate);

		ComboBoxItem<HeaterMode> _cbiHeaterOff = new ComboBoxItem<HeaterMode>("Heater off", HeaterMode.Off);
		ComboBoxItem<HeaterMode> _cbiHeaterRegulate = new ComboBoxItem<HeaterMode>("Regulate heating", HeaterMode.Regulate);

		/// <summary>
		/// Set only by EnableDisableControls while a regulate mode is selected; otherwise it keeps
		/// its last value, or stays empty, and UpdateHeaterInfoLabel puts it at the start of the
		/// info text.
		/// </summary>
		string _heatersFansText = "";

		IContainer components = null;
		
		public ucMirrorTempSettings()
		{
			InitializeComponent();
			
		}

		public bool ShowHeaters
		{
			get { return panelHeaters.Visible; }
			set { panelHeaters.Visible = value; }
		}

		public bool ShowFans
		{
			get { return panelFans.Visible; }
			set { panelFans.Visible = value; }
		}

		

		/// <summary>
		/// Must be called before SettingsToGui or GuiToSettings, since _binder stays null until
		/// then. Calling it again replaces the binder.
		/// </summary>
		public void BindSettings(TempZoneSettings settings)
		{
			_binder = new SettingsBinder();

			_binder.Bind(settings.FanMode, comboBoxFanMode, _cbiFansOff, _cbiFansOn, _cbiFansRegulate);
			_binder.Bind(settings.HeaterMode, comboBoxHeaterMode, _cbiHeaterOff, _cbiHeaterRegulate);

			_binder.Bind(settings.SetpointDeltaC, numericHeaterThresholdC, true);
			_binder.Bind(settings.MaxHeaterPowerPercent, numericMaxHeaterPowerPercent, true);



			UpdateHeaterInfoLabel();
		}

		public void SettingsToGui()
		{
			_binder.SettingsToGui();
		}

		public void GuiToSettings()
		{
			_binder.GuiToSettings();
		}

		void EnableDisableControls()
		{
			// Only the regulate items count as on here; FanMode.On runs fans without a setpoint,
			// so the setpoint panel stays hidden.
			bool fansOn = (comboBoxFanMode.SelectedItem == _cbiFansRegulate);
			bool heatersOn = (comboBoxHeaterMode.SelectedItem == _cbiHeaterRegulate);

			bool showRegulationControls = (fansOn || heatersOn);
		
			panelSetpoint.Visible = showRegulationControls;

			if (showRegulationControls)
			{
				// If one of the regulate modes is on, show the setpoint controls
				// and change the labels accordingly.
				string text = "";
				// For example, fans on Regulate with the heater off gives "Cooling Setpoint" and
				// the prefix "Fans".
				if (fansOn && !heatersOn)
				{
					text = "Cooling";
					_heatersFansText = "Fans";
				}
				else if (fansOn && heatersOn)
				{
					text = "Heating/Cooling";
					_heatersFansText = "Heaters/Fans";
				}
				else
				{
					text = "Heating";
					_heatersFansText = "Heaters";
				}

				label5.Text = text + " Setpoint";

				// The info line's prefix has just changed, so it is rebuilt here. When nothing
				// regulates, the panel is hidden and its text is left unchanged.
				UpdateHeaterInfoLabel();
			}


		}

		private void comboBoxFanMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableDisableControls();
		}

		private void comboBoxHeaterMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableDisableControls();
		}

		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The clicked link label itself is passed as the control scope, together with the
			// binder.
			SettingsBinder.ResetBoundSettingsWithinControl(
				(Control)sender,
				_binder);
		}

		private void UpdateHeaterInfoLabel()
		{
			// For example, 0.5 with both modes on Regulate reads "Heaters/Fans will optimize for
			// 0.5 °C above ambient".
			double deltaC = numericHeaterThresholdC.DoubleValue;

			labelHeaterInfo.Text = string.Format(
				"{0} will optimize for {1} °C above ambient",
				_heatersFansText,
				deltaC);
		}

		private void numericHeaterThresholdC_ValueChanged(object sender, EventArgs e)
		{
			UpdateHeaterInfoLabel();
		}

		private void numericHeaterDeadbandC_ValueChanged(object sender, EventArgs e)
		{
			UpdateHeaterInfoLabel();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Stacks the panels in a one-column auto-sizing table: fans in row 0, heaters in row 1 and
		/// setpoint in row 2.
		/// </summary>
		private void InitializeComponent()
		{
			comboBoxHeaterMode = new ComboBox();
			comboBoxFanMode = new ComboBox();
			label13 = new Label();
			label12 = new Label();
			label9 = new Label();
			label15 = new Label();
			label14 = new Label();
			label8 = new Label();
			linkLabel1 = new LinkLabel();
			tableLayoutPanel1 = new TableLayoutPanel();
			panelSetpoint = new Panel();
			labelHeaterInfo = new Label();
			label3 = new Label();
			label5 = new Label();
			numericHeaterThresholdC = new ucDoubleUpDown();
			panelFans = new Panel();
			panelHeaters = new Panel();
			label2 = new Label();
			label1 = new Label();
			numericMaxHeaterPowerPercent = new ucDoubleUpDown();
			tableLayoutPanel1.SuspendLayout();
			panelSetpoint.SuspendLayout();
			((ISupportInitialize)numericHeaterThresholdC).BeginInit();
			panelFans.SuspendLayout();
			panelHeaters.SuspendLayout();
			((ISupportInitialize)numericMaxHeaterPowerPercent).BeginInit();
			SuspendLayout();
			// 
			// comboBoxHeaterMode
			// 
			comboBoxHeaterMode.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxHeaterMode.FormattingEnabled = true;
			comboBoxHeaterMode.Items.AddRange(new object[] {
				"Heater Off",
				"Regulate Heat",
				"(NOTE: THESE VALUES GET CLEARED AND REPLACED IN CODE)"});
			comboBoxHeaterMode.Location = new Point(88, 21);
			comboBoxHeaterMode.Name = "comboBoxHeaterMode";
			comboBoxHeaterMode.Size = new Size(140, 21);
			comboBoxHeaterMode.TabIndex = 7;
			comboBoxHeaterMode.SelectedIndexChanged += new EventHandler(comboBoxHeaterMode_SelectedIndexChanged);
			// 
			// comboBoxFanMode
			// 
			comboBoxFanMode.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxFanMode.FormattingEnabled = true;
			comboBoxFanMode.Items.AddRange(new object[] {
				"On",
				"Off",
				"Regulate cooling",
				"(NOTE: THESE VALUES GET CLEARED AND REPLACED IN CODE)"});
			comboBoxFanMode.Location = new Point(88, 21);
			comboBoxFanMode.Name = "comboBoxFanMode";
			comboBoxFanMode.Size = new Size(139, 21);
			comboBoxFanMode.TabIndex = 2;
			comboBoxFanMode.SelectedIndexChanged += new EventHandler(comboBoxFanMode_SelectedIndexChanged);
			// 
			// label13
			// 
			label13.Location = new Point(234, 17);
			label13.Name = "label13";
			label13.Size = new Size(206, 37);
			label13.TabIndex = 8;
			label13.Text = "Heaters can help prevent condensation from forming on the mirror";
			// 
			// label12
			// 
			label12.AutoSize = true;
			label12.Location = new Point(4, 24);
			label12.Name = "label12";
			label12.Size = new Size(73, 13);
			label12.TabIndex = 6;
			label12.Text = "Startup mode:";
			// 
			// label9
			// 
			label9.Location = new Point(234, 17);
			label9.Name = "label9";
			label9.Size = new Size(219, 37);
			label9.TabIndex = 3;
			label9.Text = "Fans help cool the mirror and prevent pockets of warm air from accumulating";
			// 
			// label15
			// 
			label15.AutoSize = true;
			label15.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			label15.Location = new Point(3, 3);
			label15.Name = "label15";
			label15.Size = new Size(57, 15);
			label15.TabIndex = 5;
			label15.Text = "Heaters";
			// 
			// label14
			// 
			label14.AutoSize = true;
			label14.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			label14.Location = new Point(3, 2);
			label14.Name = "label14";
			label14.Size = new Size(99, 15);
			label14.TabIndex = 0;
			label14.Text = "Fans (cooling)";
			// 
			// label8
			// 
			label8.AutoSize = true;
			label8.Location = new Point(4, 24);
			label8.Name = "label8";
			label8.Size = new Size(73, 13);
			label8.TabIndex = 1;
			label8.Text = "Startup mode:";
			// 
			// linkLabel1
			// 
			linkLabel1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			linkLabel1.AutoSize = true;
			linkLabel1.Location = new Point(393, 23);
			linkLabel1.Name = "linkLabel1";
			linkLabel1.Size = new Size(84, 13);
			linkLabel1.TabIndex = 47;
			linkLabel1.TabStop = true;
			linkLabel1.Text = "Restore defaults";
			linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.AutoSize = true;
			tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.Controls.Add(panelSetpoint, 0, 2);
			tableLayoutPanel1.Controls.Add(panelFans, 0, 0);
			tableLayoutPanel1.Controls.Add(panelHeaters, 0, 1);
			tableLayoutPanel1.Location = new Point(2, 26);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 2;
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.Size = new Size(462, 209);
			tableLayoutPanel1.TabIndex = 48;
			// 
			// panelSetpoint
			// 
			panelSetpoint.AutoSize = true;
			panelSetpoint.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			panelSetpoint.Controls.Add(labelHeaterInfo);
			panelSetpoint.Controls.Add(label3);
			panelSetpoint.Controls.Add(label5);
			panelSetpoint.Controls.Add(numericHeaterThresholdC);
			panelSetpoint.Location = new Point(0, 140);
			panelSetpoint.Margin = new Padding(0);
			panelSetpoint.Name = "panelSetpoint";
			panelSetpoint.Size = new Size(396, 69);
			panelSetpoint.TabIndex = 9;
			// 
			// labelHeaterInfo
			// 
			labelHeaterInfo.AutoSize = true;
			labelHeaterInfo.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));
			labelHeaterInfo.Location = new Point(3, 56);
			labelHeaterInfo.Name = "labelHeaterInfo";
			labelHeaterInfo.Size = new Size(250, 13);
			labelHeaterInfo.TabIndex = 6;
			labelHeaterInfo.Text = "Heaters/Fans will optimize for 0.5 °C above ambient";
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Location = new Point(237, 11);
			label3.Name = "label3";
			label3.Size = new Size(156, 13);
			label3.TabIndex = 2;
			label3.Text = "degrees C warmer than ambient";
			// 
			// label5
			// 
			label5.AutoSize = true;
			label5.Location = new Point(7, 9);
			label5.Name = "label5";
			label5.Size = new Size(126, 13);
			label5.TabIndex = 0;
			label5.Text = "Heating/Cooling Setpoint";
			// 
			// numericHeaterThresholdC
			// 
			numericHeaterThresholdC.DecimalPlaces = 2;
			numericHeaterThresholdC.DoubleValue = 0D;
			numericHeaterThresholdC.Increment = 0.1m;
			numericHeaterThresholdC.IntValue = 0;
			numericHeaterThresholdC.Location = new Point(162, 9);
			numericHeaterThresholdC.Minimum = -100m;
			numericHeaterThresholdC.Name = "numericHeaterThresholdC";
			numericHeaterThresholdC.Size = new Size(69, 20);
			numericHeaterThresholdC.TabIndex = 1;
			numericHeaterThresholdC.Value = 0m;
			numericHeaterThresholdC.ValueChanged += new EventHandler(numericHeaterThresholdC_ValueChanged);
			// 
			// panelFans
			// 
			panelFans.AutoSize = true;
			panelFans.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			panelFans.Controls.Add(label14);
			panelFans.Controls.Add(label8);
			panelFans.Controls.Add(label9);
			panelFans.Controls.Add(comboBoxFanMode);
			panelFans.Location = new Point(3, 3);
			panelFans.Name = "panelFans";
			panelFans.Size = new Size(456, 54);
			panelFans.TabIndex = 0;
			// 
			// panelHeaters
			// 
			panelHeaters.AutoSize = true;
			panelHeaters.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			panelHeaters.Controls.Add(label15);
			panelHeaters.Controls.Add(label2);
			panelHeaters.Controls.Add(label1);
			panelHeaters.Controls.Add(label12);
			panelHeaters.Controls.Add(label13);
			panelHeaters.Controls.Add(numericMaxHeaterPowerPercent);
			panelHeaters.Controls.Add(comboBoxHeaterMode);
			panelHeaters.Location = new Point(3, 63);
			panelHeaters.Name = "panelHeaters";
			panelHeaters.Size = new Size(443, 74);
			panelHeaters.TabIndex = 1;
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new Point(234, 53);
			label2.Name = "label2";
			label2.Size = new Size(43, 13);
			label2.TabIndex = 6;
			label2.Text = "percent";
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new Point(4, 53);
			label1.Name = "label1";
			label1.Size = new Size(95, 13);
			label1.TabIndex = 6;
			label1.Text = "Max power output:";
			// 
			// numericMaxHeaterPowerPercent
			// 
			numericMaxHeaterPowerPercent.DoubleValue = 0D;
			numericMaxHeaterPowerPercent.IntValue = 0;
			numericMaxHeaterPowerPercent.Location = new Point(159, 51);
			numericMaxHeaterPowerPercent.Name = "numericMaxHeaterPowerPercent";
			numericMaxHeaterPowerPercent.Size = new Size(69, 20);
			numericMaxHeaterPowerPercent.TabIndex = 1;
			numericMaxHeaterPowerPercent.Value = 0m;
			numericMaxHeaterPowerPercent.ValueChanged += new EventHandler(numericHeaterThresholdC_ValueChanged);
			// 
			// ucMirrorTempSettings
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CaptionFont = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			CaptionText = "Mirror zone";
			Controls.Add(linkLabel1);
			Controls.Add(tableLayoutPanel1);
			IsCollapsible = true;
			Name = "ucMirrorTempSettings";
			Size = new Size(483, 285);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			panelSetpoint.ResumeLayout(false);
			panelSetpoint.PerformLayout();
			((ISupportInitialize)numericHeaterThresholdC).EndInit();
			panelFans.ResumeLayout(false);
			panelFans.PerformLayout();
			panelHeaters.ResumeLayout(false);
			panelHeaters.PerformLayout();
			((ISupportInitialize)numericMaxHeaterPowerPercent).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
