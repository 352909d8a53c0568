/*
 * A user control edits controller settings: an IP address, a switch for high-frequency status
 * logging, and the log directory. BindSettings stores the settings group, binds the three fields
 * and copies the stored values into the controls. GuiToSettings later copies them back and reports
 * the group as modified, so it needs BindSettings to have run first. The logging options sit in a
 * panel that stays hidden until "More options" is clicked. The directory box and Browse button are
 * usable only while logging is checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TalviRen;
using TalviRen.Config;
using AltaNix;
using AltaNix.Forms;
using FENREFEN.Settings;
using Ookii.Dialogs;

namespace FENREFEN.GUI.Settings.Panels
{
	/// <summary>
	/// UserControl used for changing settings in the Settings window.
	/// </summary>
	public class ucTalsaRenControllerSettings : UserControl , ISettingsGui
	{
		private TalsaRenControllerSettings _boundSettings;

		/// <summary>
		/// Created with the control, so the restore-defaults handler has a binder even before
		/// BindSettings runs.
		/// </summary>
		private AltaNix.SettingsBinder _binder = new SettingsBinder();
		#region Constructors

		public ucTalsaRenControllerSettings()
		{
			InitializeComponent();
			AutoTabOrder.Apply( this, 7 );

			// The designer leaves the checkbox unchecked, so the directory controls start
			// disabled. Loading settings that turn logging on fires CheckedChanged, which enables
			// them again.
			EnableDisableControls();

			panelAdvanced.Visible = false;

			// The two links open Windows management tools, so they are hidden on other platforms.
			if( !Platform.IsWindows )
			{
				linkLabelFirewallSettings.Visible = false;
				linkLabelNetworkAdapterSettings.Visible = false;
			}
		}


		public void ShowAdvancedSettings()
		{
			// Layout is suspended so the table lays out once after both visibility changes. Hiding
			// the link keeps it from being clicked again.
			this.SuspendLayout();
			linkLabelAdvanced.Visible = false;
			panelAdvanced.Visible = true;
			this.ResumeLayout();
		}

		#endregion

		#region ISettingsGui Members

		public void BindSettings( TalsaRenControllerSettings settings )
		{
			_boundSettings = settings;

			_binder.Bind( settings.IPAddress, textBoxIpAddress, false );
			_binder.Bind( settings.EnableHighFrequencyLogging, checkBoxLogAllStatus );
			_binder.Bind( settings.HighFreqLogDirectory, textBoxLogDirectory, false );

			// Without this copy the controls would keep their designer defaults rather than the
			// bound values.
			_binder.SettingsToGui();
		}

		public void GuiToSettings( HashSet<SettingsGroup> modifiedSettings )
		{
			_binder.GuiToSettings();
			// The whole group is added even if nothing changed. Because the set is a HashSet,
			// repeated calls add it only once.
			modifiedSettings.Add( _boundSettings );
		}

		#endregion

		#region Private methods

		private void EnableDisableControls()
		{
			textBoxLogDirectory.Enabled = checkBoxLogAllStatus.Checked;
			buttonBrowse.Enabled = checkBoxLogAllStatus.Checked;
		}

		#endregion

		#region Event Handlers

		private void checkBoxLogAllStatus_CheckedChanged( object sender, EventArgs e )
		{
			EnableDisableControls();
		}

		private void buttonBrowse_Click( object sender, EventArgs e )
		{
			using( VistaFolderBrowserDialog folderPicker = new VistaFolderBrowserDialog() )
			{
				// Starting from the deepest existing folder of the typed path lets the dialog open
				// even when the typed directory does not exist yet.
				folderPicker.InitialDirectory = PathUtil.FindDeepestExistingDirectory(textBoxLogDirectory.Text);
				// Cancelling leaves the current text unchanged.
				if( folderPicker.ShowDialog() != DialogResult.OK )
					return;

				textBoxLogDirectory.Text = folderPicker.SelectedPath;
			}
		}
		#endregion

		private void linkLabelAdvanced_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			ShowAdvancedSettings();
		}

		private void linkLabelNetworkAdapterSettings_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			// A failed launch is shown as an error message rather than thrown into the caller.
			try
			{
				System.Diagnostics.Process.Start( "ncpa.cpl" );
			}
			catch( Exception ex )
			{
				ThemedMessageBox.ShowError( "Error launching network adapter settings: " + ex.Message );
			}
		}

		private void linkLabelFirewallSettings_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			try
			{
				System.Diagnostics.Process.Start( "wf.msc" );
			}
			catch( Exception ex )
			{
				ThemedMessageBox.ShowError( "Error launching Windows Firewall settings: " + ex.Message );
			}
		}

		private void linkLabelRestoreDefaults_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			SettingsBinder.ResetBoundSettingsWithinControl( this, _binder );
		}

		#region Component Designer generated code

		private Label label1;
		private TextBox textBoxIpAddress;
		private CheckBox checkBoxLogAllStatus;
		private TextBox textBoxLogDirectory;
		private Label label3;
		private Button buttonBrowse;
		private Panel panelAdvanced;
		private LinkLabel linkLabelNetworkAdapterSettings;
		private TableLayoutPanel tableLayoutPanel1;
		private LinkLabel linkLabelAdvanced;
		private Panel panel1;
		private LinkLabel linkLabelFirewallSettings;
		private LinkLabel linkLabelRestoreDefaults;

		private IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.textBoxIpAddress = new TextBox();
			this.checkBoxLogAllStatus = new CheckBox();
			this.textBoxLogDirectory = new TextBox();
			this.label3 = new Label();
			this.buttonBrowse = new Button();
			this.panelAdvanced = new Panel();
			this.linkLabelNetworkAdapterSettings = new LinkLabel();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.linkLabelAdvanced = new LinkLabel();
			this.panel1 = new Panel();
			this.linkLabelFirewallSettings = new LinkLabel();
			this.linkLabelRestoreDefaults = new LinkLabel();
			this.panelAdvanced.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point( 9, 8 );
			this.label1.Name = "label1";
			this.label1.Size = new Size( 61, 13 );
			this.label1.TabIndex = 0;
			this.label1.Text = "IP Address:";
			// 
			// textBoxIpAddress
			// 
			this.textBoxIpAddress.Location = new Point( 76, 5 );
			this.textBoxIpAddress.Name = "textBoxIpAddress";
			this.textBoxIpAddress.Size = new Size( 136, 20 );
			this.textBoxIpAddress.TabIndex = 1;
			// 
			// checkBoxLogAllStatus
			// 
			this.checkBoxLogAllStatus.AutoSize = true;
			this.checkBoxLogAllStatus.Location = new Point( 3, 7 );
			this.checkBoxLogAllStatus.Name = "checkBoxLogAllStatus";
			this.checkBoxLogAllStatus.Size = new Size( 264, 17 );
			this.checkBoxLogAllStatus.TabIndex = 2;
			this.checkBoxLogAllStatus.Text = "Log all status info (warning: creates a LOT of data)";
			this.checkBoxLogAllStatus.UseVisualStyleBackColor = true;
			this.checkBoxLogAllStatus.CheckedChanged += new EventHandler( this.checkBoxLogAllStatus_CheckedChanged );
			// 
			// textBoxLogDirectory
			// 
			this.textBoxLogDirectory.Anchor = ( (AnchorStyles)( ( ( AnchorStyles.Top | AnchorStyles.Left ) | AnchorStyles.Right ) ) );
			this.textBoxLogDirectory.Location = new Point( 58, 27 );
			this.textBoxLogDirectory.Name = "textBoxLogDirectory";
			this.textBoxLogDirectory.Size = new Size( 233, 20 );
			this.textBoxLogDirectory.TabIndex = 4;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new Point( 0, 30 );
			this.label3.Name = "label3";
			this.label3.Size = new Size( 52, 13 );
			this.label3.TabIndex = 3;
			this.label3.Text = "Directory:";
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Anchor = ( (AnchorStyles)( ( AnchorStyles.Top | AnchorStyles.Right ) ) );
			this.buttonBrowse.Location = new Point( 297, 25 );
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new Size( 75, 23 );
			this.buttonBrowse.TabIndex = 5;
			this.buttonBrowse.Text = "Browse...";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			this.buttonBrowse.Click += new EventHandler( this.buttonBrowse_Click );
			// 
			// panelAdvanced
			// 
			this.panelAdvanced.Controls.Add( this.buttonBrowse );
			this.panelAdvanced.Controls.Add( this.textBoxLogDirectory );
			this.panelAdvanced.Controls.Add( this.label3 );
			this.panelAdvanced.Controls.Add( this.checkBoxLogAllStatus );
			this.panelAdvanced.Location = new Point( 3, 80 );
			this.panelAdvanced.Name = "panelAdvanced";
			this.panelAdvanced.Size = new Size( 384, 57 );
			this.panelAdvanced.TabIndex = 6;
			// 
			// linkLabelNetworkAdapterSettings
			// 
			this.linkLabelNetworkAdapterSettings.AutoSize = true;
			this.linkLabelNetworkAdapterSettings.Location = new Point( 256, 19 );
			this.linkLabelNetworkAdapterSettings.Name = "linkLabelNetworkAdapterSettings";
			this.linkLabelNetworkAdapterSettings.Size = new Size( 125, 13 );
			this.linkLabelNetworkAdapterSettings.TabIndex = 7;
			this.linkLabelNetworkAdapterSettings.TabStop = true;
			this.linkLabelNetworkAdapterSettings.Text = "Network adapter settings";
			this.linkLabelNetworkAdapterSettings.LinkClicked += new LinkLabelLinkClickedEventHandler( this.linkLabelNetworkAdapterSettings_LinkClicked );
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 100F ) );
			this.tableLayoutPanel1.Controls.Add( this.panelAdvanced, 0, 2 );
			this.tableLayoutPanel1.Controls.Add( this.linkLabelAdvanced, 0, 1 );
			this.tableLayoutPanel1.Controls.Add( this.panel1, 0, 0 );
			this.tableLayoutPanel1.Location = new Point( 3, 3 );
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add( new RowStyle() );
			this.tableLayoutPanel1.RowStyles.Add( new RowStyle() );
			this.tableLayoutPanel1.RowStyles.Add( new RowStyle() );
			this.tableLayoutPanel1.RowStyles.Add( new RowStyle( SizeType.Absolute, 20F ) );
			this.tableLayoutPanel1.RowStyles.Add( new RowStyle( SizeType.Absolute, 20F ) );
			this.tableLayoutPanel1.Size = new Size( 390, 140 );
			this.tableLayoutPanel1.TabIndex = 8;
			// 
			// linkLabelAdvanced
			// 
			this.linkLabelAdvanced.AutoSize = true;
			this.linkLabelAdvanced.Location = new Point( 3, 64 );
			this.linkLabelAdvanced.Name = "linkLabelAdvanced";
			this.linkLabelAdvanced.Size = new Size( 68, 13 );
			this.linkLabelAdvanced.TabIndex = 7;
			this.linkLabelAdvanced.TabStop = true;
			this.linkLabelAdvanced.Text = "More options";
			this.linkLabelAdvanced.LinkClicked += new LinkLabelLinkClickedEventHandler( this.linkLabelAdvanced_LinkClicked );
			// 
			// panel1
			// 
			this.panel1.Controls.Add( this.linkLabelRestoreDefaults );
			this.panel1.Controls.Add( this.textBoxIpAddress );
			this.panel1.Controls.Add( this.linkLabelFirewallSettings );
			this.panel1.Controls.Add( this.linkLabelNetworkAdapterSettings );
			this.panel1.Controls.Add( this.label1 );
			this.panel1.Location = new Point( 3, 3 );
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size( 384, 58 );
			this.panel1.TabIndex = 8;
			// 
			// linkLabelFirewallSettings
			// 
			this.linkLabelFirewallSettings.AutoSize = true;
			this.linkLabelFirewallSettings.Location = new Point( 253, 37 );
			this.linkLabelFirewallSettings.Name = "linkLabelFirewallSettings";
			this.linkLabelFirewallSettings.Size = new Size( 128, 13 );
			this.linkLabelFirewallSettings.TabIndex = 7;
			this.linkLabelFirewallSettings.TabStop = true;
			this.linkLabelFirewallSettings.Text = "Windows Firewall settings";
			this.linkLabelFirewallSettings.LinkClicked += new LinkLabelLinkClickedEventHandler( this.linkLabelFirewallSettings_LinkClicked );
			// 
			// linkLabelRestoreDefaults
			// 
			this.linkLabelRestoreDefaults.Anchor = ( (AnchorStyles)( ( AnchorStyles.Top | AnchorStyles.Right ) ) );
			this.linkLabelRestoreDefaults.AutoSize = true;
			this.linkLabelRestoreDefaults.Location = new Point( 297, 3 );
			this.linkLabelRestoreDefaults.Name = "linkLabelRestoreDefaults";
			this.linkLabelRestoreDefaults.Size = new Size( 84, 13 );
			this.linkLabelRestoreDefaults.TabIndex = 74;
			this.linkLabelRestoreDefaults.TabStop = true;
			this.linkLabelRestoreDefaults.Text = "Restore defaults";
			this.linkLabelRestoreDefaults.LinkClicked += new LinkLabelLinkClickedEventHandler( this.linkLabelRestoreDefaults_LinkClicked );
			// 
			// ucTalsaRenControllerSettings
			// 
			this.AutoScaleDimensions = new SizeF( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Controls.Add( this.tableLayoutPanel1 );
			this.Name = "ucTalsaRenControllerSettings";
			this.Size = new Size( 396, 146 );
			this.panelAdvanced.ResumeLayout( false );
			this.panelAdvanced.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout( false );
			this.tableLayoutPanel1.PerformLayout();
			this.panel1.ResumeLayout( false );
			this.panel1.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion
	}
}
