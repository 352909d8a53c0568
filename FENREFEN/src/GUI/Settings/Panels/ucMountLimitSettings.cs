/*
 * A collapsible group panel edits the negative and positive software limits of two rotary axes, in
 * degrees; the designer labels axis 0 "Azimuth axis" and axis 1 "Altitude axis". BindSettings ties
 * each of the four numeric editors to one limit setting and keeps the binder, which the "Restore
 * defaults" handler later reuses. Each editor shows two decimals, with a range the designer sets
 * from -1000 to 1000.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Config;
using TalviRen.UserControls;

using TalviRen;
using AltaNix;

using FENREFEN.Settings;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.GUI.Settings.Panels
{
	/// <summary>
	/// Control used for editing the mount settings.
	/// </summary>
	public class ucMountLimitSettings : ucGroupPanel
	{
		/// <summary>
		/// Set only by BindSettings; it stays null until then.
		/// </summary>
		private SettingsBinder _binder;

		#region Constructors

		public ucMountLimitSettings()
		{
			InitializeComponent();
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Each negative limit goes to the "Minimum position" editor and each positive limit to the
		/// "Maximum position" editor of the same axis.
		/// </summary>
		public void BindSettings(SettingsBinder binder, RotaryAxisSettings axis0Settings, RotaryAxisSettings axis1Settings)
		{
			_binder = binder;

            _binder.Bind(axis0Settings.NegativeSoftwareLimitDegs, numericAxis0NegativeLimit, true);
			_binder.Bind( axis0Settings.PositiveSoftwareLimitDegs, numericAxis0PositiveLimit, true );
			_binder.Bind(axis1Settings.NegativeSoftwareLimitDegs, numericAxis1NegativeLimit, true);
			_binder.Bind(axis1Settings.PositiveSoftwareLimitDegs, numericAxis1PositiveLimit, true);
        }

		#endregion
		#region Event Handlers

		private void linkLabelRestoreDefaults_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			// Uses the binder stored by BindSettings, so this needs BindSettings to have run
			// first.
			SettingsBinder.ResetBoundSettingsWithinControl( (Control)sender, _binder );
		}

		#endregion

		#region Component Designer generated code

		private Label label34;
		private Label label31;
		private ucDoubleUpDown numericAxis1NegativeLimit;
		private Label label35;
		private LinkLabel linkLabelRestoreDefaults;
		private ucDoubleUpDown numericAxis1PositiveLimit;
		private Label label36;
		private ucDoubleUpDown numericAxis0NegativeLimit;
		private Label label32;
		private Label labelAxis1Limits;
		private Label label39;
		private ucDoubleUpDown numericAxis0PositiveLimit;
		private Label labelAxis0Limits;
		private Label label41;
		private Label label43;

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
			this.label34 = new Label();
			this.label31 = new Label();
			this.numericAxis1NegativeLimit = new ucDoubleUpDown();
			this.label35 = new Label();
			this.linkLabelRestoreDefaults = new LinkLabel();
			this.numericAxis1PositiveLimit = new ucDoubleUpDown();
			this.label36 = new Label();
			this.numericAxis0NegativeLimit = new ucDoubleUpDown();
			this.label32 = new Label();
			this.labelAxis1Limits = new Label();
			this.label39 = new Label();
			this.numericAxis0PositiveLimit = new ucDoubleUpDown();
			this.labelAxis0Limits = new Label();
			this.label41 = new Label();
			this.label43 = new Label();
			( (ISupportInitialize)( this.numericAxis1NegativeLimit ) ).BeginInit();
			( (ISupportInitialize)( this.numericAxis1PositiveLimit ) ).BeginInit();
			( (ISupportInitialize)( this.numericAxis0NegativeLimit ) ).BeginInit();
			( (ISupportInitialize)( this.numericAxis0PositiveLimit ) ).BeginInit();
			this.SuspendLayout();
			// 
			// label34
			// 
			this.label34.AutoSize = true;
			this.label34.Location = new Point( 193, 157 );
			this.label34.Name = "label34";
			this.label34.Size = new Size( 45, 13 );
			this.label34.TabIndex = 65;
			this.label34.Text = "degrees";
			// 
			// label31
			// 
			this.label31.AutoSize = true;
			this.label31.Location = new Point( 193, 134 );
			this.label31.Name = "label31";
			this.label31.Size = new Size( 45, 13 );
			this.label31.TabIndex = 67;
			this.label31.Text = "degrees";
			// 
			// numericAxis1NegativeLimit
			// 
			this.numericAxis1NegativeLimit.DecimalPlaces = 2;
			this.numericAxis1NegativeLimit.DoubleValue = 0D;
			this.numericAxis1NegativeLimit.IntValue = 0;
			this.numericAxis1NegativeLimit.Location = new Point( 105, 129 );
			this.numericAxis1NegativeLimit.Maximum = new decimal( new int[] { 1000, 0, 0, 0 } );
			this.numericAxis1NegativeLimit.Minimum = new decimal( new int[] { 1000, 0, 0, -2147483648 } );
			this.numericAxis1NegativeLimit.Name = "numericAxis1NegativeLimit";
			this.numericAxis1NegativeLimit.Size = new Size( 79, 20 );
			this.numericAxis1NegativeLimit.TabIndex = 59;
			this.numericAxis1NegativeLimit.Value = new decimal( new int[] { 0, 0, 0, 0 } );
			// 
			// label35
			// 
			this.label35.AutoSize = true;
			this.label35.Location = new Point( 3, 134 );
			this.label35.Name = "label35";
			this.label35.Size = new Size( 90, 13 );
			this.label35.TabIndex = 69;
			this.label35.Text = "Minimum position:";
			// 
			// linkLabelRestoreDefaults
			// 
			this.linkLabelRestoreDefaults.Anchor = ( (AnchorStyles)( ( AnchorStyles.Top | AnchorStyles.Right ) ) );
			this.linkLabelRestoreDefaults.AutoSize = true;
			this.linkLabelRestoreDefaults.Location = new Point( 331, 26 );
			this.linkLabelRestoreDefaults.Name = "linkLabelRestoreDefaults";
			this.linkLabelRestoreDefaults.Size = new Size( 84, 13 );
			this.linkLabelRestoreDefaults.TabIndex = 73;
			this.linkLabelRestoreDefaults.TabStop = true;
			this.linkLabelRestoreDefaults.Text = "Restore defaults";
			this.linkLabelRestoreDefaults.LinkClicked += new LinkLabelLinkClickedEventHandler( this.linkLabelRestoreDefaults_LinkClicked );
			// 
			// numericAxis1PositiveLimit
			// 
			this.numericAxis1PositiveLimit.DecimalPlaces = 2;
			this.numericAxis1PositiveLimit.DoubleValue = 0D;
			this.numericAxis1PositiveLimit.IntValue = 0;
			this.numericAxis1PositiveLimit.Location = new Point( 105, 155 );
			this.numericAxis1PositiveLimit.Maximum = new decimal( new int[] { 1000, 0, 0, 0 } );
			this.numericAxis1PositiveLimit.Minimum = new decimal( new int[] { 1000, 0, 0, -2147483648 } );
			this.numericAxis1PositiveLimit.Name = "numericAxis1PositiveLimit";
			this.numericAxis1PositiveLimit.Size = new Size( 79, 20 );
			this.numericAxis1PositiveLimit.TabIndex = 61;
			this.numericAxis1PositiveLimit.Value = new decimal( new int[] { 0, 0, 0, 0 } );
			// 
			// label36
			// 
			this.label36.AutoSize = true;
			this.label36.Location = new Point( 3, 160 );
			this.label36.Name = "label36";
			this.label36.Size = new Size( 93, 13 );
			this.label36.TabIndex = 63;
			this.label36.Text = "Maximum position:";
			// 
			// numericAxis0NegativeLimit
			// 
			this.numericAxis0NegativeLimit.DecimalPlaces = 2;
			this.numericAxis0NegativeLimit.DoubleValue = 0D;
			this.numericAxis0NegativeLimit.IntValue = 0;
			this.numericAxis0NegativeLimit.Location = new Point( 105, 43 );
			this.numericAxis0NegativeLimit.Maximum = new decimal( new int[] { 1000, 0, 0, 0 } );
			this.numericAxis0NegativeLimit.Minimum = new decimal( new int[] { 1000, 0, 0, -2147483648 } );
			this.numericAxis0NegativeLimit.Name = "numericAxis0NegativeLimit";
			this.numericAxis0NegativeLimit.Size = new Size( 79, 20 );
			this.numericAxis0NegativeLimit.TabIndex = 60;
			this.numericAxis0NegativeLimit.Value = new decimal( new int[] { 0, 0, 0, 0 } );
			// 
			// label32
			// 
			this.label32.AutoSize = true;
			this.label32.Location = new Point( 3, 74 );
			this.label32.Name = "label32";
			this.label32.Size = new Size( 93, 13 );
			this.label32.TabIndex = 64;
			this.label32.Text = "Maximum position:";
			// 
			// labelAxis1Limits
			// 
			this.labelAxis1Limits.AutoSize = true;
			this.labelAxis1Limits.Font = new Font( "Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.labelAxis1Limits.Location = new Point( 3, 112 );
			this.labelAxis1Limits.Name = "labelAxis1Limits";
			this.labelAxis1Limits.Size = new Size( 76, 13 );
			this.labelAxis1Limits.TabIndex = 70;
			this.labelAxis1Limits.Text = "Altitude axis";
			// 
			// label39
			// 
			this.label39.AutoSize = true;
			this.label39.Location = new Point( 3, 48 );
			this.label39.Name = "label39";
			this.label39.Size = new Size( 90, 13 );
			this.label39.TabIndex = 71;
			this.label39.Text = "Minimum position:";
			// 
			// numericAxis0PositiveLimit
			// 
			this.numericAxis0PositiveLimit.DecimalPlaces = 2;
			this.numericAxis0PositiveLimit.DoubleValue = 0D;
			this.numericAxis0PositiveLimit.IntValue = 0;
			this.numericAxis0PositiveLimit.Location = new Point( 105, 69 );
			this.numericAxis0PositiveLimit.Maximum = new decimal( new int[] { 1000, 0, 0, 0 } );
			this.numericAxis0PositiveLimit.Minimum = new decimal( new int[] { 1000, 0, 0, -2147483648 } );
			this.numericAxis0PositiveLimit.Name = "numericAxis0PositiveLimit";
			this.numericAxis0PositiveLimit.Size = new Size( 79, 20 );
			this.numericAxis0PositiveLimit.TabIndex = 62;
			this.numericAxis0PositiveLimit.Value = new decimal( new int[] { 0, 0, 0, 0 } );
			// 
			// labelAxis0Limits
			// 
			this.labelAxis0Limits.AutoSize = true;
			this.labelAxis0Limits.Font = new Font( "Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.labelAxis0Limits.Location = new Point( 3, 26 );
			this.labelAxis0Limits.Name = "labelAxis0Limits";
			this.labelAxis0Limits.Size = new Size( 77, 13 );
			this.labelAxis0Limits.TabIndex = 72;
			this.labelAxis0Limits.Text = "Azimuth axis";
			// 
			// label41
			// 
			this.label41.AutoSize = true;
			this.label41.Location = new Point( 193, 74 );
			this.label41.Name = "label41";
			this.label41.Size = new Size( 45, 13 );
			this.label41.TabIndex = 66;
			this.label41.Text = "degrees";
			// 
			// label43
			// 
			this.label43.AutoSize = true;
			this.label43.Location = new Point( 193, 48 );
			this.label43.Name = "label43";
			this.label43.Size = new Size( 45, 13 );
			this.label43.TabIndex = 68;
			this.label43.Text = "degrees";
			// 
			// ucMountLimitSettings
			// 
			this.AutoScaleDimensions = new SizeF( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BorderColor = Color.Transparent;
			this.CaptionFont = new Font( "Microsoft Sans Serif", 10F, FontStyle.Bold );
			this.CaptionText = "Axis limits";
			this.Controls.Add( this.label34 );
			this.Controls.Add( this.label31 );
			this.Controls.Add( this.numericAxis1NegativeLimit );
			this.Controls.Add( this.label35 );
			this.Controls.Add( this.linkLabelRestoreDefaults );
			this.Controls.Add( this.numericAxis1PositiveLimit );
			this.Controls.Add( this.label36 );
			this.Controls.Add( this.numericAxis0NegativeLimit );
			this.Controls.Add( this.label32 );
			this.Controls.Add( this.labelAxis1Limits );
			this.Controls.Add( this.label39 );
			this.Controls.Add( this.numericAxis0PositiveLimit );
			this.Controls.Add( this.labelAxis0Limits );
			this.Controls.Add( this.label41 );
			this.Controls.Add( this.label43 );
			this.IsCollapsible = true;
			this.Name = "ucMountLimitSettings";
			this.Size = new Size( 421, 210 );
			( (ISupportInitialize)( this.numericAxis1NegativeLimit ) ).EndInit();
			( (ISupportInitialize)( this.numericAxis1PositiveLimit ) ).EndInit();
			( (ISupportInitialize)( this.numericAxis0NegativeLimit ) ).EndInit();
			( (ISupportInitialize)( this.numericAxis0PositiveLimit ) ).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion
	}
}
