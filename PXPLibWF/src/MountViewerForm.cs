/*
 * Renders a 3D scene of a telescope mount on a floor plane, with X/Y axis lines and N/S/E/W
 * labels, and picks one of four mount drawers from the checked radio button plus the IsLMount
 * flag. Each position setter pushes one angle into every mount drawer, so whichever drawer is
 * chosen at the next paint already holds the value. Only AzRaPositionDegs requests a repaint
 * itself. The hemisphere checkbox switches the equatorial drawers' polar azimuth between 0 and 180
 * degrees.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using AlreTo.Drawables;
using TalviRen.Astro;
using System.Diagnostics;

namespace PXPLibWF
{
	/// <summary>A mount visualizer. The mount sits on a floor, with compass labels for north, south, east and west. There are four styles of mount.
	/// <ul>
	///		<li>German EQ</li>
	///		<li>Equatorial Fork</li>
	///		<li>Alt-Az</li>
	///		<li>L-500</li>
	/// </ul>
	/// There is a southern hemisphere option. RA and Dec speed indicators are displayed for the German EQ mount.
	/// </summary>
	public class MountViewerForm : SingleInstanceForm
	{
		/// <summary>
		/// All four mount drawers stay alive for the form's lifetime; Viewer3D_Paint calls Draw on
		/// at most one of them per frame.
		/// </summary>
		private PelnotorAltAzDrawer _pelnotorAltAzDrawer = new PelnotorAltAzDrawer();
		private PelnotorEquatorialDrawer _pelnotorEquatorialDrawer = new PelnotorEquatorialDrawer();
		private A200Drawer _a200Drawer = new A200Drawer();
		private L500Drawer _l500Drawer = new L500Drawer();
		private AxisDrawer _axisDrawer = new AxisDrawer(100.0);
		private PlaneDrawer _planeDrawer = new PlaneDrawer();
		/// <summary>
		/// The labels are placed 110 units out in the constructor, 10 beyond the ends of the
		/// 100-unit axis lines.
		/// </summary>
		private TextDrawer _northLabelDrawer = new TextDrawer("N");
		private TextDrawer _southLabelDrawer = new TextDrawer("S");
		private TextDrawer _eastLabelDrawer = new TextDrawer("E");
		private TextDrawer _westLabelDrawer = new TextDrawer("W");

		// Hmm, I would prefer to NOT have an L-500 mount know anything about an this, but the Paint function here
		// does not know anything about the mount at all.
		public bool IsLMount { get; set; } = false;

		public MountViewerForm()
		{
			// Must run first, because viewer3D is created inside InitializeComponent; LookAtZ = 40
			// then replaces the designer's 0.
			InitializeComponent();
			_axisDrawer.XLength = 100.0;
			_axisDrawer.YLength = 100.0; 
			_axisDrawer.ZLength = 0.0;
			_northLabelDrawer.Y = 110.0;
			_southLabelDrawer.Y = -110.0;
			_eastLabelDrawer.X = 110.0;
			_westLabelDrawer.X = -110.0;
			_northLabelDrawer.TextHeightInScene = 15.0;
			_southLabelDrawer.TextHeightInScene = 15.0;
			_eastLabelDrawer.TextHeightInScene = 15.0;
			_westLabelDrawer.TextHeightInScene = 15.0;
			viewer3D.LookAtZ = 40.0;
			// Polar altitude stays fixed at 30 for these two drawers; the L500 drawer gets its
			// polar altitude on each paint instead.
			_pelnotorEquatorialDrawer.PolarAltitudeDegs = 30;
			_a200Drawer.PolarAltitudeDegs = 30;
			_a200Drawer.ShowRaSpeedIndicator = true;
			_a200Drawer.ShowDecSpeedIndicator = true;
		}

		public bool TopControlsEnabled
		{
			// Write-only: enables or disables the three mount-type buttons and the hemisphere
			// checkbox together.
			set
			{
				radioButtonAltAz.Enabled = value;
				radioButtonEqFork.Enabled = value;
				radioButtonGEM.Enabled= value;
				checkBoxSouthernHemisphere.Enabled = value;
			}
		}

		public MountType MountType
		{
			get
			{
				// The getter ignores IsLMount, so an L500 in fork mode reports Equatorial.
				if (radioButtonAltAz.Checked)
					return MountType.AltAz;
				else if (radioButtonEqFork.Checked)
					return MountType.Equatorial;
				else if (radioButtonGEM.Checked)
					return MountType.GEM;
				else
					throw new Exception("At least one radio button should be checked at all times");
			}
			set
			{
				// Checking one radio button in the same container clears the others, so the getter
				// afterwards returns this value. The setter does not repaint.
				if (value == MountType.AltAz)
					radioButtonAltAz.Checked = true;
				else if (value == MountType.Equatorial)
					radioButtonEqFork.Checked = true;
				else if (value == MountType.GEM)
					radioButtonGEM.Checked = true;
				else
					throw new Exception("Unrecognized MountType: " + value.ToString());
			}
		}

		public bool IsSouthernHemisphere
		{
			get
			{
				return checkBoxSouthernHemisphere.Checked;
			}
			set
			{
				checkBoxSouthernHemisphere.Checked = value;
			}
		}

		public double AltDecPositionDegs
		{
			// Reads back from the A200 drawer alone, since the setter gives all four drawers the
			// same value.
			get { return _a200Drawer.DecAxisPositionDegs; }
			set
			{
				// For both AltAz and Equatorial mounts!
				_pelnotorAltAzDrawer.AltDegs = value;
				_pelnotorEquatorialDrawer.DecDegs = value;
				_a200Drawer.DecAxisPositionDegs = value;
				_l500Drawer.AltDegs = value;
			}
		}

		public double AzRaPositionDegs
		{
			get { return _a200Drawer.HaAxisPositionDegs; }
			set
			{
				// For both AltAz and Equatorial mounts!
				_pelnotorAltAzDrawer.AzmDegs = value;
				_pelnotorEquatorialDrawer.HaDegs = value;
				_a200Drawer.HaAxisPositionDegs = value;
				_l500Drawer.AzmDegsCwFromNoWrap = value;
				// The only setter here that invalidates the viewer, so setting AltDecPositionDegs
				// before AzRaPositionDegs gets both into one repaint.
				viewer3D.Invalidate();
			}
		}

		public double AltDecSpeedDegs
		{
			// The speed indicators exist only on the A200 (German EQ) drawer; the other drawers
			// never see these values.
			get { return _a200Drawer.DecSpeedIndicatorDegs; }
			set { _a200Drawer.DecSpeedIndicatorDegs = value; }
		}
		public double AzRaSpeedDegs
		{
			get { return _a200Drawer.HaSpeedIndicatorDegs; }
			set { _a200Drawer.HaSpeedIndicatorDegs = value; }
		}

		/// <summary>Only used for L500 mount</summary>
		public double PolarAzimuthDegs
		{
			set { _l500Drawer.PolarAzimuthDegs = value; }
		}
		/// <summary>Only used for L500 mount</summary>
		public double PolarAltitudeDegs { get; set; }

		/// <summary>Only to be used for L500 mount</summary>
		public double BaseMotorRotationalMountingOffsetDegs
		{
			set { _l500Drawer.AzimuthOfHomeNotchDegs = value; }
		}

		/// <summary>Only to be used with L500 EQ mode</summary>
		public bool ShowEndOfOtaVectors
		{
			get { return _l500Drawer.ShowEndOfOtaVectors; }
			set { _l500Drawer.ShowEndOfOtaVectors = value; }
		}
		/// <summary>Only to be used with L500 EQ mode, and only when {.ShowEndOfOtaVectors} is true</summary>
		public double[] EndOfOtaVector1 => _l500Drawer.EndOfOtaVector1;
		/// <summary>Only to be used with L500 EQ mode, and only when {.ShowEndOfOtaVectors} is true</summary>
		public double[] EndOfOtaVector2 => _l500Drawer.EndOfOtaVector2;
		/// <summary>Only to be used with L500 EQ mode, and only when {.ShowEndOfOtaVectors} is true</summary>
		public double[] EndOfOtaVector3 => _l500Drawer.EndOfOtaVector3;

        /// <summary>
        /// The order matters: make the GL context current, clear, position the camera, draw the
        /// floor and axes, draw one mount, draw the labels, then swap buffers to show the frame.
        /// </summary>
        private void Viewer3D_Paint(object sender, PaintEventArgs e)
		{
			var perfSw = Stopwatch.StartNew();
			viewer3D.MakeCurrent();
			viewer3D.Clear();

			viewer3D.PositionCamera();

			_planeDrawer.Draw();
			_axisDrawer.Draw();

			if (radioButtonAltAz.Checked)
			{
				if (IsLMount)
				{
					// The same L500 drawer serves both modes, so the wedge and polar altitude are
					// set again on every paint. At 90 degrees the polar axis points straight up,
					// which makes it behave as an alt-az mount.
					_l500Drawer.ShowWedge = false;
					_l500Drawer.PolarAltitudeDegs = 90.0;
					_l500Drawer.Draw();
				}
				else
					_pelnotorAltAzDrawer.Draw();
			}
			else if (radioButtonEqFork.Checked)
			{
				if (IsLMount)
				{
					_l500Drawer.ShowWedge = true;
					// Takes the current PolarAltitudeDegs value, so a change to that property
					// appears on the next repaint.
					_l500Drawer.PolarAltitudeDegs = PolarAltitudeDegs;
					_l500Drawer.Draw();
				}
				else
					_pelnotorEquatorialDrawer.Draw();
			}
			else if (radioButtonGEM.Checked)
				_a200Drawer.Draw();

			_northLabelDrawer.Draw();
			_southLabelDrawer.Draw();
			_eastLabelDrawer.Draw();
			_westLabelDrawer.Draw();

			viewer3D.SwapBuffers();

			perfSw.Stop();
			// Elapsed time covers the whole paint, including the buffer swap.
			Trace.WriteLine($"MVF Paint: {perfSw.Elapsed.TotalMilliseconds}");
			labelFrameStats.Text = $"{viewer3D.NumFramesDrawn} draw, {viewer3D.LastFrameDrawTime.TotalMilliseconds} msec";
		}

        private void checkBoxSouthernHemisphere_CheckedChanged(object sender, EventArgs e)
        {
			// Both branches write all three equatorial drawers. A value set through
			// PolarAzimuthDegs on the L500 is replaced here, and a later PolarAzimuthDegs write
			// replaces this one. No repaint is requested.
			if (checkBoxSouthernHemisphere.Checked)
			{
				_a200Drawer.PolarAzimuthDegs = 180.0;
				_pelnotorEquatorialDrawer.PolarAzimuthDegs = 180.0;
				_l500Drawer.PolarAzimuthDegs = 180.0;
			}
			else
			{
				_a200Drawer.PolarAzimuthDegs = 0.0;
				_pelnotorEquatorialDrawer.PolarAzimuthDegs = 0.0;
				_l500Drawer.PolarAzimuthDegs = 0.0;
			}
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components is never assigned in InitializeComponent, so this branch is skipped and
			// only the base disposal runs.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        private System.Windows.Forms.RadioButton radioButtonAltAz;
		private System.Windows.Forms.RadioButton radioButtonEqFork;
		private System.Windows.Forms.RadioButton radioButtonGEM;
		private AlreTo.Viewer3D viewer3D;
		private System.Windows.Forms.CheckBox checkBoxSouthernHemisphere;
		private System.Windows.Forms.Label labelFrameStats;
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		/// <summary>
		/// GEM starts checked, so the MountType getter has a valid button from the start. The
		/// hemisphere handler is wired here but runs only when the checked state changes.
		/// </summary>
		private void InitializeComponent()
		{
			this.viewer3D = new AlreTo.Viewer3D();
			this.radioButtonGEM = new System.Windows.Forms.RadioButton();
			this.radioButtonEqFork = new System.Windows.Forms.RadioButton();
			this.radioButtonAltAz = new System.Windows.Forms.RadioButton();
			this.checkBoxSouthernHemisphere = new System.Windows.Forms.CheckBox();
			this.labelFrameStats = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// viewer3D
			// 
			this.viewer3D.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.viewer3D.BackColor = System.Drawing.Color.Black;
			this.viewer3D.LastFrameDrawTime = System.TimeSpan.Parse("00:00:00.0000821");
			this.viewer3D.Location = new System.Drawing.Point(0, 35);
			this.viewer3D.LookAtX = 0D;
			this.viewer3D.LookAtY = 0D;
			this.viewer3D.LookAtZ = 0D;
			this.viewer3D.Name = "viewer3D";
			this.viewer3D.NumFramesDrawn = 522;
			this.viewer3D.Size = new System.Drawing.Size(498, 352);
			this.viewer3D.TabIndex = 0;
			this.viewer3D.VSync = false;
			this.viewer3D.Paint += new System.Windows.Forms.PaintEventHandler(this.Viewer3D_Paint);
			// 
			// radioButtonGEM
			// 
			this.radioButtonGEM.AutoSize = true;
			this.radioButtonGEM.Checked = true;
			this.radioButtonGEM.Location = new System.Drawing.Point(12, 12);
			this.radioButtonGEM.Name = "radioButtonGEM";
			this.radioButtonGEM.Size = new System.Drawing.Size(112, 17);
			this.radioButtonGEM.TabIndex = 1;
			this.radioButtonGEM.TabStop = true;
			this.radioButtonGEM.Text = "German Equatorial";
			this.radioButtonGEM.UseVisualStyleBackColor = true;
			// 
			// radioButtonEqFork
			// 
			this.radioButtonEqFork.AutoSize = true;
			this.radioButtonEqFork.Location = new System.Drawing.Point(130, 12);
			this.radioButtonEqFork.Name = "radioButtonEqFork";
			this.radioButtonEqFork.Size = new System.Drawing.Size(96, 17);
			this.radioButtonEqFork.TabIndex = 1;
			this.radioButtonEqFork.Text = "Equatorial Fork";
			this.radioButtonEqFork.UseVisualStyleBackColor = true;
			// 
			// radioButtonAltAz
			// 
			this.radioButtonAltAz.AutoSize = true;
			this.radioButtonAltAz.Location = new System.Drawing.Point(232, 12);
			this.radioButtonAltAz.Name = "radioButtonAltAz";
			this.radioButtonAltAz.Size = new System.Drawing.Size(52, 17);
			this.radioButtonAltAz.TabIndex = 1;
			this.radioButtonAltAz.Text = "Alt-Az";
			this.radioButtonAltAz.UseVisualStyleBackColor = true;
			// 
			// checkBoxSouthernHemisphere
			// 
			this.checkBoxSouthernHemisphere.AutoSize = true;
			this.checkBoxSouthernHemisphere.Location = new System.Drawing.Point(358, 12);
			this.checkBoxSouthernHemisphere.Name = "checkBoxSouthernHemisphere";
			this.checkBoxSouthernHemisphere.Size = new System.Drawing.Size(128, 17);
			this.checkBoxSouthernHemisphere.TabIndex = 2;
			this.checkBoxSouthernHemisphere.Text = "Southern Hemisphere";
			this.checkBoxSouthernHemisphere.UseVisualStyleBackColor = true;
			this.checkBoxSouthernHemisphere.CheckedChanged += new System.EventHandler(this.checkBoxSouthernHemisphere_CheckedChanged);
			// 
			// labelFrameStats
			// 
			this.labelFrameStats.AutoSize = true;
			this.labelFrameStats.Location = new System.Drawing.Point(9, 49);
			this.labelFrameStats.Name = "labelFrameStats";
			this.labelFrameStats.Size = new System.Drawing.Size(61, 13);
			this.labelFrameStats.TabIndex = 3;
			this.labelFrameStats.Text = "Frame stats";
			// 
			// MountViewerForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(498, 387);
			this.Controls.Add(this.labelFrameStats);
			this.Controls.Add(this.checkBoxSouthernHemisphere);
			this.Controls.Add(this.radioButtonAltAz);
			this.Controls.Add(this.radioButtonEqFork);
			this.Controls.Add(this.radioButtonGEM);
			this.Controls.Add(this.viewer3D);
			this.Name = "MountViewerForm";
			this.Text = "Mount Viewer";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
