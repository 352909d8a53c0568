/*
 * A window that lets the user nudge offsets held on App.MountManager: clock time, RA/Dec jog,
 * native axes with an optional rotation, path and transverse. It also steps a spiral search. Each
 * button handler reads an increment from its NumericUpDown, converts arcmin to degrees where
 * needed, and adds a signed amount to the matching offset accumulator. The form keeps no offset
 * state of its own. A timer calls FromMountToGui on every tick to show the current totals, so
 * changes made elsewhere also appear. Spiral grid spacing is pushed to the mount manager at
 * construction and again whenever its numeric changes.
 */
using AltaNix;
using TalviRen.Maths;

namespace FENREFEN.Forms
{
  public class OffsetCoordinatesForm : SingleInstanceForm
  {
    private System.Windows.Forms.Button buttonZeroAllOffsets;
    private System.Windows.Forms.Button buttonPlusTime;
    private System.Windows.Forms.Button buttonSpiralReset;
    private System.Windows.Forms.Button buttonSpiralPrev;
    private System.Windows.Forms.Button buttonSpiralNext;
    private System.Windows.Forms.Button buttonPlusRa;
    private System.Windows.Forms.Button buttonPlusDec;
    private System.Windows.Forms.Button buttonMinusTime;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Button buttonMinusRa;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Button buttonMinusDec;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.NumericUpDown numericDeltaTime;
    private System.Windows.Forms.Label labelDecOffset;
    private System.Windows.Forms.NumericUpDown numericDeltaRaDecArcmin;
    private System.Windows.Forms.Label labelClockOffset;
    private System.Windows.Forms.NumericUpDown numericSpiralOffsetArcmin;
    private System.Windows.Forms.Label labelRaOffset;
    private System.Windows.Forms.Timer timerRefresh;
    private AltaNix.Controls.CustomTabControl.CustomTabControl customTabControl1;
    private System.Windows.Forms.TabPage tabPage1;
    private System.Windows.Forms.TabPage tabPage2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.NumericUpDown numericNativeAxisOffsetArcmin;
    private System.Windows.Forms.Button buttonMinusAxis1;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.Button buttonPlusAxis0;
    private System.Windows.Forms.Button buttonPlusAxis1;
    private System.Windows.Forms.Button buttonMinusAxis0;
    private System.Windows.Forms.TabPage tabPage3;
    private System.Windows.Forms.Label label13;
    private System.Windows.Forms.Label label12;
    private TalviRen.UserControls.ucGroupPanel ucGroupPanel1;
    private System.Windows.Forms.Label label11;
    private System.Windows.Forms.Label labelSpiralRaOffset;
    private System.Windows.Forms.NumericUpDown numericNativeAxisCoordRotationDegs;
    private System.Windows.Forms.Label label14;
    private System.Windows.Forms.Label label10;
    private System.Windows.Forms.Label label17;
    private System.Windows.Forms.Label label15;
    private System.Windows.Forms.Label label16;
    private System.Windows.Forms.Label labelAxis1Offset;
    private System.Windows.Forms.Label labelAxis0Offset;
    private System.Windows.Forms.Label labelSpiralDecOffset;
    private System.Windows.Forms.TabPage tabPagePath;
    private System.Windows.Forms.NumericUpDown numericPathOffsetArcmin;
    private System.Windows.Forms.Button buttonMinusPath;
    private System.Windows.Forms.Label label18;
    private System.Windows.Forms.Label label19;
    private System.Windows.Forms.Button buttonPlusTransverse;
    private System.Windows.Forms.Button buttonPlusPath;
    private System.Windows.Forms.Button buttonMinusTransverse;
    private System.Windows.Forms.Label label23;
    private System.Windows.Forms.Label label22;
    private System.Windows.Forms.Label labelTransverseOffset;
    private System.Windows.Forms.Label labelPathOffset;
    /// <summary>
    /// The refresh timer is created with this container, so disposing the container also disposes
    /// the timer.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    public OffsetCoordinatesForm()
    {
      this.InitializeComponent();
      // InitializeComponent sets the spiral value before subscribing ValueChanged, so the handler
      // does not fire for the initial 5 arcmin; this explicit call pushes that starting spacing to
      // the mount manager.
      SetSpiralGridSpacing();

      // Set theme appropriate to the App
      AltaNix.WinFormsThemer.ApplyTheme(this);
    }


    private void SetSpiralGridSpacing()
    {
      // The one numeric sets both grid axes, so the grid is always square; for example, 5 arcmin
      // gives X = Y = 5 arcmin.
      App.MountManager.SpiralGridSpacingX = Angle.FromArcmin((double)this.numericSpiralOffsetArcmin.Value);
      App.MountManager.SpiralGridSpacingY = App.MountManager.SpiralGridSpacingX;
    }
    

    /// <summary>
    /// Reads only; it never writes to the mount manager. Accumulators reporting degrees are
    /// multiplied by 60 for display, so a TotalOffset of 0.1 shows as "6.000 arcmin".
    /// </summary>
    void FromMountToGui()
    {
      // Display in seconds
      this.labelClockOffset.Text = string.Format("{0:0.00} sec", App.MountManager.EphemTimeOffsetSec);

      // Display total arcmin offsets
      this.labelRaOffset.Text = string.Format("{0:0.000} arcmin", App.MountManager.RaJogAndPulseGuideOffsetDegs.TotalOffset * 60.0);
      this.labelDecOffset.Text = string.Format("{0:0.000} arcmin", App.MountManager.DecJogAndPulseGuideOffsetDegs.TotalOffset * 60.0);
      // Spiral offsets are Angle values read through TotalArcmin, so unlike the lines above they
      // need no ×60.
      this.labelSpiralRaOffset.Text = string.Format("{0:0.000} arcmin", App.MountManager.SpiralRaOffset.TotalArcmin);
      this.labelSpiralDecOffset.Text = string.Format("{0:0.000} arcmin", App.MountManager.SpiralDecOffset.TotalArcmin);
      this.labelAxis0Offset.Text = string.Format("{0:0.000} arcmin", App.MountManager.Axis0OffsetDegs.TotalOffset * 60.0);
      this.labelAxis1Offset.Text = string.Format("{0:0.000} arcmin", App.MountManager.Axis1OffsetDegs.TotalOffset * 60.0);
      this.labelPathOffset.Text = string.Format("{0:0.000} arcmin", App.MountManager.PathOffsetDegs.TotalOffset * 60.0);
      this.labelTransverseOffset.Text = string.Format("{0:0.000} arcmin", App.MountManager.TransverseOffsetDegs.TotalOffset * 60.0);
    }


    /// <summary>
    /// The Interval is never set, so the WinForms default of 100 ms applies and the labels lag
    /// changes by at most one tick.
    /// </summary>
    private void timerRefresh_Tick(object sender, System.EventArgs e)
    {
      FromMountToGui();
    }


    private void buttonZeroAllOffsets_Click(object sender, System.EventArgs e)
    {
      App.MountManager.ResetOffsetsToZero();
    }


    private void buttonPlusTime_Click(object sender, System.EventArgs e)
    {
      // The time increment is already in seconds and is applied without conversion. Its numeric
      // defaults to 0.1 s with step 0.1 and range 0 to 10000, so the sign comes only from which
      // button was pressed.
      App.MountManager.EphemTimeOffsetSec += (double)this.numericDeltaTime.Value;
    }


    private void buttonMinusTime_Click(object sender, System.EventArgs e)
    {
      App.MountManager.EphemTimeOffsetSec -= (double)this.numericDeltaTime.Value;
    }


    private void buttonPlusDec_Click(object sender, System.EventArgs e)
    {
      // RA and Dec share numericDeltaRaDecArcmin as their increment; the default 5 arcmin becomes
      // about 0.08333 degrees before it is added.
      double deltaDec = MathUtil.ArcminToDegs((double)this.numericDeltaRaDecArcmin.Value);
      App.MountManager.DecJogAndPulseGuideOffsetDegs.AddOffset(deltaDec);
    }


    private void buttonMinusDec_Click(object sender, System.EventArgs e)
    {
      double deltaDec = MathUtil.ArcminToDegs((double)this.numericDeltaRaDecArcmin.Value);
      App.MountManager.DecJogAndPulseGuideOffsetDegs.AddOffset(-deltaDec);
    }


    private void buttonPlusRa_Click(object sender, System.EventArgs e)
    {
      // Uses the same increment as the Dec buttons, so changing that numeric alters the step for
      // all four RA/Dec buttons.
      double deltaRa = MathUtil.ArcminToDegs((double)this.numericDeltaRaDecArcmin.Value);
      App.MountManager.RaJogAndPulseGuideOffsetDegs.AddOffset(deltaRa);
    }

    
    private void buttonMinusRa_Click(object sender, System.EventArgs e)
    {
      double deltaRa = MathUtil.ArcminToDegs((double)this.numericDeltaRaDecArcmin.Value);
      App.MountManager.RaJogAndPulseGuideOffsetDegs.AddOffset(-deltaRa);
    }


    private void buttonSpiralReset_Click(object sender, System.EventArgs e)
    {
      // The form keeps no spiral step count; Reset, Next and Previous act entirely on the Spiraler
      // held by the mount manager.
      App.MountManager.Spiraler.Reset();
    }


    private void buttonSpiralNext_Click(object sender, System.EventArgs e)
    {
      App.MountManager.Spiraler.Next();
    }


    private void buttonSpiralPrev_Click(object sender, System.EventArgs e)
    {
      App.MountManager.Spiraler.Previous();
    }


    /// <summary>
    /// Re-pushes the spacing on every change, including each arrow-key step of the numeric.
    /// </summary>
    private void numericSpiralOffsetArcmin_ValueChanged(object sender, System.EventArgs e)
    {
      SetSpiralGridSpacing();
    }

    private void buttonMinusAxis0_Click(object sender, System.EventArgs e)
    {
      // Each axis button passes exactly one nonzero sign, so before rotation only one axis gets a
      // step.
      this.ApplyNativeAxisOffsets(-1, 0);
    }

    private void buttonPlusAxis0_Click(object sender, System.EventArgs e)
    {
      this.ApplyNativeAxisOffsets(+1, 0);
    }

    private void buttonMinusAxis1_Click(object sender, System.EventArgs e)
    {
      this.ApplyNativeAxisOffsets(0, -1);
    }

    private void buttonPlusAxis1_Click(object sender, System.EventArgs e)
    {
      this.ApplyNativeAxisOffsets(0, +1);
    }

    // Apply native axis offsets
    private void ApplyNativeAxisOffsets(int axis0Sign, int axis1Sign)
    {
      // Get the magnitude offset and convert arcmins to degrees
      double deltaAxis0Offset = axis0Sign*(double)this.numericNativeAxisOffsetArcmin.Value/60.0;
      // Dividing by 60 converts arcmin to degrees, matching ArcminToDegs elsewhere; a zero sign
      // makes that axis's delta zero.
      double deltaAxis1Offset = axis1Sign*(double)this.numericNativeAxisOffsetArcmin.Value/60.0;

      // Convert the rotation from degrees to radians
      double rotationDegs = MathUtil.DegsToRads((double)this.numericNativeAxisCoordRotationDegs.Value);
      // DegsToRads yields radians, which Math.Cos and Math.Sin require. The rotation numeric
      // ranges from -360 to 360 and defaults to 0.
      double cosRot = System.Math.Cos(rotationDegs);
      double sinRot = System.Math.Sin(rotationDegs);

      // Apply rotation to Axis0 and Axis1 offsets
      double rotatedAxis0Offset = deltaAxis0Offset*cosRot - deltaAxis1Offset*sinRot;
      // This is a standard 2D rotation of the (axis0, axis1) step. At 0° the step passes through
      // unchanged. At 90°, +Axis0 with 5 arcmin gives axis0 ≈ 0 and axis1 = +0.08333 degrees.
      double rotatedAxis1Offset = deltaAxis1Offset*cosRot + deltaAxis0Offset*sinRot;

      // Apply the rotated offsets
      App.MountManager.Axis0OffsetDegs.AddOffset(rotatedAxis0Offset);
      // Both accumulators are always updated, because a nonzero rotation spreads a single button's
      // step across both axes.
      App.MountManager.Axis1OffsetDegs.AddOffset(rotatedAxis1Offset);
    }


    // Applying path and transverse offsets

    // Path +
    private void buttonPlusPath_Click(object sender, System.EventArgs e)
    {
      // Path and transverse share numericPathOffsetArcmin as their increment, converted from
      // arcmin to degrees.
      double deltaPath = MathUtil.ArcminToDegs((double)this.numericPathOffsetArcmin.Value);
      App.MountManager.PathOffsetDegs.AddOffset(deltaPath);
    }

    // Path -
    private void buttonMinusPath_Click(object sender, System.EventArgs e)
    {
      double deltaPath = MathUtil.ArcminToDegs((double)this.numericPathOffsetArcmin.Value);
      App.MountManager.PathOffsetDegs.AddOffset(-deltaPath);
    }

    // Transverse +
    private void buttonPlusTransverse_Click(object sender, System.EventArgs e)
    {
      // Uses the same increment as the path buttons, applied to the separate transverse
      // accumulator.
      double deltaTransverse = MathUtil.ArcminToDegs((double)this.numericPathOffsetArcmin.Value);
      App.MountManager.TransverseOffsetDegs.AddOffset(deltaTransverse);
    }

    // Transverse -
    private void buttonMinusTransverse_Click(object sender, System.EventArgs e)
    {
      double deltaTransverse = MathUtil.ArcminToDegs((double)this.numericPathOffsetArcmin.Value);
      App.MountManager.TransverseOffsetDegs.AddOffset(-deltaTransverse);
    }



    
    /// <summary>
    /// Disposing components also disposes the refresh timer, so ticks stop after the form is
    /// disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    /// <summary>
    /// The numerics are wrapped in BeginInit/EndInit and the containers in Suspend/ResumeLayout, so
    /// property values and layout are applied as a batch. Decimal arrays such as {1,0,0,65536}
    /// encode 0.1 through a scale of 1. The array ending in -2147483648 sets the sign bit, giving
    /// -360.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.buttonZeroAllOffsets = new System.Windows.Forms.Button();
      this.buttonPlusTime = new System.Windows.Forms.Button();
      this.buttonSpiralReset = new System.Windows.Forms.Button();
      this.buttonSpiralPrev = new System.Windows.Forms.Button();
      this.buttonSpiralNext = new System.Windows.Forms.Button();
      this.buttonPlusRa = new System.Windows.Forms.Button();
      this.buttonPlusDec = new System.Windows.Forms.Button();
      this.buttonMinusTime = new System.Windows.Forms.Button();
      this.label6 = new System.Windows.Forms.Label();
      this.buttonMinusRa = new System.Windows.Forms.Button();
      this.label4 = new System.Windows.Forms.Label();
      this.buttonMinusDec = new System.Windows.Forms.Button();
      this.label2 = new System.Windows.Forms.Label();
      this.numericDeltaTime = new System.Windows.Forms.NumericUpDown();
      this.labelDecOffset = new System.Windows.Forms.Label();
      this.numericDeltaRaDecArcmin = new System.Windows.Forms.NumericUpDown();
      this.labelClockOffset = new System.Windows.Forms.Label();
      this.numericSpiralOffsetArcmin = new System.Windows.Forms.NumericUpDown();
      this.labelRaOffset = new System.Windows.Forms.Label();
      this.timerRefresh = new System.Windows.Forms.Timer(this.components);
      this.customTabControl1 = new AltaNix.Controls.CustomTabControl.CustomTabControl();
      this.tabPage1 = new System.Windows.Forms.TabPage();
      this.label3 = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.tabPage2 = new System.Windows.Forms.TabPage();
      this.numericNativeAxisCoordRotationDegs = new System.Windows.Forms.NumericUpDown();
      this.numericNativeAxisOffsetArcmin = new System.Windows.Forms.NumericUpDown();
      this.label14 = new System.Windows.Forms.Label();
      this.buttonMinusAxis1 = new System.Windows.Forms.Button();
      this.label10 = new System.Windows.Forms.Label();
      this.label8 = new System.Windows.Forms.Label();
      this.label9 = new System.Windows.Forms.Label();
      this.buttonPlusAxis0 = new System.Windows.Forms.Button();
      this.buttonPlusAxis1 = new System.Windows.Forms.Button();
      this.buttonMinusAxis0 = new System.Windows.Forms.Button();
      this.tabPage3 = new System.Windows.Forms.TabPage();
      this.label13 = new System.Windows.Forms.Label();
      this.label12 = new System.Windows.Forms.Label();
      this.tabPagePath = new System.Windows.Forms.TabPage();
      this.numericPathOffsetArcmin = new System.Windows.Forms.NumericUpDown();
      this.buttonMinusPath = new System.Windows.Forms.Button();
      this.label18 = new System.Windows.Forms.Label();
      this.label19 = new System.Windows.Forms.Label();
      this.buttonPlusTransverse = new System.Windows.Forms.Button();
      this.buttonPlusPath = new System.Windows.Forms.Button();
      this.buttonMinusTransverse = new System.Windows.Forms.Button();
      this.ucGroupPanel1 = new TalviRen.UserControls.ucGroupPanel();
      this.label23 = new System.Windows.Forms.Label();
      this.label17 = new System.Windows.Forms.Label();
      this.label22 = new System.Windows.Forms.Label();
      this.label11 = new System.Windows.Forms.Label();
      this.label15 = new System.Windows.Forms.Label();
      this.label16 = new System.Windows.Forms.Label();
      this.labelTransverseOffset = new System.Windows.Forms.Label();
      this.labelPathOffset = new System.Windows.Forms.Label();
      this.labelAxis1Offset = new System.Windows.Forms.Label();
      this.labelAxis0Offset = new System.Windows.Forms.Label();
      this.labelSpiralDecOffset = new System.Windows.Forms.Label();
      this.labelSpiralRaOffset = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.numericDeltaTime)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericDeltaRaDecArcmin)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericSpiralOffsetArcmin)).BeginInit();
      this.customTabControl1.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this.tabPage2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericNativeAxisCoordRotationDegs)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericNativeAxisOffsetArcmin)).BeginInit();
      this.tabPage3.SuspendLayout();
      this.tabPagePath.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericPathOffsetArcmin)).BeginInit();
      this.ucGroupPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // buttonZeroAllOffsets
      // 
      this.buttonZeroAllOffsets.Location = new System.Drawing.Point(271, 245);
      this.buttonZeroAllOffsets.Name = "buttonZeroAllOffsets";
      this.buttonZeroAllOffsets.Size = new System.Drawing.Size(90, 23);
      this.buttonZeroAllOffsets.TabIndex = 21;
      this.buttonZeroAllOffsets.Text = "Zero all offsets";
      this.buttonZeroAllOffsets.UseVisualStyleBackColor = true;
      this.buttonZeroAllOffsets.Click += new System.EventHandler(this.buttonZeroAllOffsets_Click);
      // 
      // buttonPlusTime
      // 
      this.buttonPlusTime.Location = new System.Drawing.Point(109, 50);
      this.buttonPlusTime.Name = "buttonPlusTime";
      this.buttonPlusTime.Size = new System.Drawing.Size(62, 23);
      this.buttonPlusTime.TabIndex = 29;
      this.buttonPlusTime.Text = "+Time";
      this.buttonPlusTime.UseVisualStyleBackColor = true;
      this.buttonPlusTime.Click += new System.EventHandler(this.buttonPlusTime_Click);
      // 
      // buttonSpiralReset
      // 
      this.buttonSpiralReset.Location = new System.Drawing.Point(45, 162);
      this.buttonSpiralReset.Name = "buttonSpiralReset";
      this.buttonSpiralReset.Size = new System.Drawing.Size(56, 23);
      this.buttonSpiralReset.TabIndex = 28;
      this.buttonSpiralReset.Text = "Reset";
      this.buttonSpiralReset.UseVisualStyleBackColor = true;
      this.buttonSpiralReset.Click += new System.EventHandler(this.buttonSpiralReset_Click);
      // 
      // buttonSpiralPrev
      // 
      this.buttonSpiralPrev.Location = new System.Drawing.Point(169, 162);
      this.buttonSpiralPrev.Name = "buttonSpiralPrev";
      this.buttonSpiralPrev.Size = new System.Drawing.Size(56, 23);
      this.buttonSpiralPrev.TabIndex = 27;
      this.buttonSpiralPrev.Text = "Prev";
      this.buttonSpiralPrev.UseVisualStyleBackColor = true;
      this.buttonSpiralPrev.Click += new System.EventHandler(this.buttonSpiralPrev_Click);
      // 
      // buttonSpiralNext
      // 
      this.buttonSpiralNext.Location = new System.Drawing.Point(107, 162);
      this.buttonSpiralNext.Name = "buttonSpiralNext";
      this.buttonSpiralNext.Size = new System.Drawing.Size(56, 23);
      this.buttonSpiralNext.TabIndex = 30;
      this.buttonSpiralNext.Text = "Next";
      this.buttonSpiralNext.UseVisualStyleBackColor = true;
      this.buttonSpiralNext.Click += new System.EventHandler(this.buttonSpiralNext_Click);
      // 
      // buttonPlusRa
      // 
      this.buttonPlusRa.Location = new System.Drawing.Point(37, 78);
      this.buttonPlusRa.Name = "buttonPlusRa";
      this.buttonPlusRa.Size = new System.Drawing.Size(45, 23);
      this.buttonPlusRa.TabIndex = 25;
      this.buttonPlusRa.Text = "+RA";
      this.buttonPlusRa.UseVisualStyleBackColor = true;
      this.buttonPlusRa.Click += new System.EventHandler(this.buttonPlusRa_Click);
      // 
      // buttonPlusDec
      // 
      this.buttonPlusDec.Location = new System.Drawing.Point(84, 50);
      this.buttonPlusDec.Name = "buttonPlusDec";
      this.buttonPlusDec.Size = new System.Drawing.Size(45, 23);
      this.buttonPlusDec.TabIndex = 24;
      this.buttonPlusDec.Text = "+Dec";
      this.buttonPlusDec.UseVisualStyleBackColor = true;
      this.buttonPlusDec.Click += new System.EventHandler(this.buttonPlusDec_Click);
      // 
      // buttonMinusTime
      // 
      this.buttonMinusTime.Location = new System.Drawing.Point(41, 50);
      this.buttonMinusTime.Name = "buttonMinusTime";
      this.buttonMinusTime.Size = new System.Drawing.Size(62, 23);
      this.buttonMinusTime.TabIndex = 23;
      this.buttonMinusTime.Text = "-Time";
      this.buttonMinusTime.UseVisualStyleBackColor = true;
      this.buttonMinusTime.Click += new System.EventHandler(this.buttonMinusTime_Click);
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(6, 133);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(88, 13);
      this.label6.TabIndex = 37;
      this.label6.Text = "Spiral offset Dec:";
      // 
      // buttonMinusRa
      // 
      this.buttonMinusRa.Location = new System.Drawing.Point(130, 78);
      this.buttonMinusRa.Name = "buttonMinusRa";
      this.buttonMinusRa.Size = new System.Drawing.Size(45, 23);
      this.buttonMinusRa.TabIndex = 26;
      this.buttonMinusRa.Text = "-RA";
      this.buttonMinusRa.UseVisualStyleBackColor = true;
      this.buttonMinusRa.Click += new System.EventHandler(this.buttonMinusRa_Click);
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(6, 107);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(83, 13);
      this.label4.TabIndex = 38;
      this.label4.Text = "Spiral offset RA:";
      // 
      // buttonMinusDec
      // 
      this.buttonMinusDec.Location = new System.Drawing.Point(84, 107);
      this.buttonMinusDec.Name = "buttonMinusDec";
      this.buttonMinusDec.Size = new System.Drawing.Size(45, 23);
      this.buttonMinusDec.TabIndex = 22;
      this.buttonMinusDec.Text = "-Dec";
      this.buttonMinusDec.UseVisualStyleBackColor = true;
      this.buttonMinusDec.Click += new System.EventHandler(this.buttonMinusDec_Click);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(6, 29);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(66, 13);
      this.label2.TabIndex = 39;
      this.label2.Text = "Clock offset:";
      // 
      // numericDeltaTime
      // 
      this.numericDeltaTime.DecimalPlaces = 3;
      this.numericDeltaTime.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      this.numericDeltaTime.Location = new System.Drawing.Point(72, 14);
      this.numericDeltaTime.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
      this.numericDeltaTime.Name = "numericDeltaTime";
      this.numericDeltaTime.Size = new System.Drawing.Size(60, 20);
      this.numericDeltaTime.TabIndex = 32;
      this.numericDeltaTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      // 
      // labelDecOffset
      // 
      this.labelDecOffset.AutoSize = true;
      this.labelDecOffset.Location = new System.Drawing.Point(109, 81);
      this.labelDecOffset.Name = "labelDecOffset";
      this.labelDecOffset.Size = new System.Drawing.Size(25, 13);
      this.labelDecOffset.TabIndex = 34;
      this.labelDecOffset.Text = "0, 0";
      // 
      // numericDeltaRaDecArcmin
      // 
      this.numericDeltaRaDecArcmin.DecimalPlaces = 3;
      this.numericDeltaRaDecArcmin.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      this.numericDeltaRaDecArcmin.Location = new System.Drawing.Point(130, 22);
      this.numericDeltaRaDecArcmin.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
      this.numericDeltaRaDecArcmin.Name = "numericDeltaRaDecArcmin";
      this.numericDeltaRaDecArcmin.Size = new System.Drawing.Size(60, 20);
      this.numericDeltaRaDecArcmin.TabIndex = 33;
      this.numericDeltaRaDecArcmin.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
      // 
      // labelClockOffset
      // 
      this.labelClockOffset.AutoSize = true;
      this.labelClockOffset.Location = new System.Drawing.Point(109, 29);
      this.labelClockOffset.Name = "labelClockOffset";
      this.labelClockOffset.Size = new System.Drawing.Size(22, 13);
      this.labelClockOffset.TabIndex = 35;
      this.labelClockOffset.Text = "0.0";
      // 
      // numericSpiralOffsetArcmin
      // 
      this.numericSpiralOffsetArcmin.DecimalPlaces = 3;
      this.numericSpiralOffsetArcmin.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      this.numericSpiralOffsetArcmin.Location = new System.Drawing.Point(121, 136);
      this.numericSpiralOffsetArcmin.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
      this.numericSpiralOffsetArcmin.Name = "numericSpiralOffsetArcmin";
      this.numericSpiralOffsetArcmin.Size = new System.Drawing.Size(60, 20);
      this.numericSpiralOffsetArcmin.TabIndex = 31;
      this.numericSpiralOffsetArcmin.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
      this.numericSpiralOffsetArcmin.ValueChanged += new System.EventHandler(this.numericSpiralOffsetArcmin_ValueChanged);
      // 
      // labelRaOffset
      // 
      this.labelRaOffset.AutoSize = true;
      this.labelRaOffset.Location = new System.Drawing.Point(109, 55);
      this.labelRaOffset.Name = "labelRaOffset";
      this.labelRaOffset.Size = new System.Drawing.Size(25, 13);
      this.labelRaOffset.TabIndex = 36;
      this.labelRaOffset.Text = "0, 0";
      // 
      // timerRefresh
      // 
      this.timerRefresh.Enabled = true;
      this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
      // 
      // customTabControl1
      // 
      this.customTabControl1.Controls.Add(this.tabPage1);
      this.customTabControl1.Controls.Add(this.tabPage2);
      this.customTabControl1.Controls.Add(this.tabPage3);
      this.customTabControl1.Controls.Add(this.tabPagePath);
      this.customTabControl1.DisplayStyleProvider.BorderColor = System.Drawing.SystemColors.ControlDark;
      this.customTabControl1.DisplayStyleProvider.BorderColorHot = System.Drawing.SystemColors.ControlDark;
      this.customTabControl1.DisplayStyleProvider.BorderColorSelected = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(157)))), ((int)(((byte)(185)))));
      this.customTabControl1.DisplayStyleProvider.CloserColor = System.Drawing.Color.DarkGray;
      this.customTabControl1.DisplayStyleProvider.FocusTrack = true;
      this.customTabControl1.DisplayStyleProvider.HotTrack = true;
      this.customTabControl1.DisplayStyleProvider.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.customTabControl1.DisplayStyleProvider.Opacity = 1F;
      this.customTabControl1.DisplayStyleProvider.Overlap = 0;
      this.customTabControl1.DisplayStyleProvider.Padding = new System.Drawing.Point(6, 3);
      this.customTabControl1.DisplayStyleProvider.Radius = 2;
      this.customTabControl1.DisplayStyleProvider.ShowTabCloser = false;
      this.customTabControl1.DisplayStyleProvider.TextColor = System.Drawing.SystemColors.ControlText;
      this.customTabControl1.DisplayStyleProvider.TextColorDisabled = System.Drawing.SystemColors.ControlDark;
      this.customTabControl1.DisplayStyleProvider.TextColorSelected = System.Drawing.SystemColors.ControlText;
      this.customTabControl1.HotTrack = true;
      this.customTabControl1.Location = new System.Drawing.Point(267, 12);
      this.customTabControl1.Name = "customTabControl1";
      this.customTabControl1.SelectedIndex = 0;
      this.customTabControl1.Size = new System.Drawing.Size(254, 227);
      this.customTabControl1.TabIndex = 40;
      // 
      // tabPage1
      // 
      this.tabPage1.Controls.Add(this.numericDeltaRaDecArcmin);
      this.tabPage1.Controls.Add(this.buttonSpiralReset);
      this.tabPage1.Controls.Add(this.buttonMinusDec);
      this.tabPage1.Controls.Add(this.buttonSpiralPrev);
      this.tabPage1.Controls.Add(this.label3);
      this.tabPage1.Controls.Add(this.label7);
      this.tabPage1.Controls.Add(this.label5);
      this.tabPage1.Controls.Add(this.label1);
      this.tabPage1.Controls.Add(this.buttonMinusRa);
      this.tabPage1.Controls.Add(this.buttonSpiralNext);
      this.tabPage1.Controls.Add(this.buttonPlusDec);
      this.tabPage1.Controls.Add(this.buttonPlusRa);
      this.tabPage1.Controls.Add(this.numericSpiralOffsetArcmin);
      this.tabPage1.Location = new System.Drawing.Point(4, 23);
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage1.Size = new System.Drawing.Size(246, 200);
      this.tabPage1.TabIndex = 0;
      this.tabPage1.Text = "RA/Dec";
      this.tabPage1.UseVisualStyleBackColor = true;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(187, 138);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(38, 13);
      this.label3.TabIndex = 37;
      this.label3.Text = "arcmin";
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(196, 24);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(38, 13);
      this.label7.TabIndex = 37;
      this.label7.Text = "arcmin";
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(3, 24);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(128, 13);
      this.label5.TabIndex = 37;
      this.label5.Text = "RA/Dec offset increment:";
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(3, 138);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(112, 13);
      this.label1.TabIndex = 37;
      this.label1.Text = "Spiral search grid size:";
      // 
      // tabPage2
      // 
      this.tabPage2.Controls.Add(this.numericNativeAxisCoordRotationDegs);
      this.tabPage2.Controls.Add(this.numericNativeAxisOffsetArcmin);
      this.tabPage2.Controls.Add(this.label14);
      this.tabPage2.Controls.Add(this.buttonMinusAxis1);
      this.tabPage2.Controls.Add(this.label10);
      this.tabPage2.Controls.Add(this.label8);
      this.tabPage2.Controls.Add(this.label9);
      this.tabPage2.Controls.Add(this.buttonPlusAxis0);
      this.tabPage2.Controls.Add(this.buttonPlusAxis1);
      this.tabPage2.Controls.Add(this.buttonMinusAxis0);
      this.tabPage2.Location = new System.Drawing.Point(4, 23);
      this.tabPage2.Name = "tabPage2";
      this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage2.Size = new System.Drawing.Size(246, 200);
      this.tabPage2.TabIndex = 1;
      this.tabPage2.Text = "Native axes";
      this.tabPage2.UseVisualStyleBackColor = true;
      // 
      // numericNativeAxisCoordRotationDegs
      // 
      this.numericNativeAxisCoordRotationDegs.DecimalPlaces = 3;
      this.numericNativeAxisCoordRotationDegs.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      this.numericNativeAxisCoordRotationDegs.Location = new System.Drawing.Point(140, 162);
      this.numericNativeAxisCoordRotationDegs.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
      this.numericNativeAxisCoordRotationDegs.Minimum = new decimal(new int[] {
            360,
            0,
            0,
            -2147483648});
      this.numericNativeAxisCoordRotationDegs.Name = "numericNativeAxisCoordRotationDegs";
      this.numericNativeAxisCoordRotationDegs.Size = new System.Drawing.Size(60, 20);
      this.numericNativeAxisCoordRotationDegs.TabIndex = 42;
      // 
      // numericNativeAxisOffsetArcmin
      // 
      this.numericNativeAxisOffsetArcmin.DecimalPlaces = 3;
      this.numericNativeAxisOffsetArcmin.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      this.numericNativeAxisOffsetArcmin.Location = new System.Drawing.Point(96, 15);
      this.numericNativeAxisOffsetArcmin.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
      this.numericNativeAxisOffsetArcmin.Name = "numericNativeAxisOffsetArcmin";
      this.numericNativeAxisOffsetArcmin.Size = new System.Drawing.Size(60, 20);
      this.numericNativeAxisOffsetArcmin.TabIndex = 42;
      this.numericNativeAxisOffsetArcmin.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
      // 
      // label14
      // 
      this.label14.AutoSize = true;
      this.label14.Location = new System.Drawing.Point(206, 164);
      this.label14.Name = "label14";
      this.label14.Size = new System.Drawing.Size(30, 13);
      this.label14.TabIndex = 43;
      this.label14.Text = "degs";
      // 
      // buttonMinusAxis1
      // 
      this.buttonMinusAxis1.Location = new System.Drawing.Point(84, 100);
      this.buttonMinusAxis1.Name = "buttonMinusAxis1";
      this.buttonMinusAxis1.Size = new System.Drawing.Size(56, 23);
      this.buttonMinusAxis1.TabIndex = 38;
      this.buttonMinusAxis1.Text = "-Axis1";
      this.buttonMinusAxis1.UseVisualStyleBackColor = true;
      this.buttonMinusAxis1.Click += new System.EventHandler(this.buttonMinusAxis1_Click);
      // 
      // label10
      // 
      this.label10.AutoSize = true;
      this.label10.Location = new System.Drawing.Point(6, 164);
      this.label10.Name = "label10";
      this.label10.Size = new System.Drawing.Size(130, 13);
      this.label10.TabIndex = 44;
      this.label10.Text = "Rotate coordinate system:";
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(162, 17);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(38, 13);
      this.label8.TabIndex = 43;
      this.label8.Text = "arcmin";
      // 
      // label9
      // 
      this.label9.AutoSize = true;
      this.label9.Location = new System.Drawing.Point(3, 17);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(87, 13);
      this.label9.TabIndex = 44;
      this.label9.Text = "Offset increment:";
      // 
      // buttonPlusAxis0
      // 
      this.buttonPlusAxis0.Location = new System.Drawing.Point(144, 71);
      this.buttonPlusAxis0.Name = "buttonPlusAxis0";
      this.buttonPlusAxis0.Size = new System.Drawing.Size(56, 23);
      this.buttonPlusAxis0.TabIndex = 41;
      this.buttonPlusAxis0.Text = "+Axis0";
      this.buttonPlusAxis0.UseVisualStyleBackColor = true;
      this.buttonPlusAxis0.Click += new System.EventHandler(this.buttonPlusAxis0_Click);
      // 
      // buttonPlusAxis1
      // 
      this.buttonPlusAxis1.Location = new System.Drawing.Point(84, 43);
      this.buttonPlusAxis1.Name = "buttonPlusAxis1";
      this.buttonPlusAxis1.Size = new System.Drawing.Size(56, 23);
      this.buttonPlusAxis1.TabIndex = 39;
      this.buttonPlusAxis1.Text = "+Axis1";
      this.buttonPlusAxis1.UseVisualStyleBackColor = true;
      this.buttonPlusAxis1.Click += new System.EventHandler(this.buttonPlusAxis1_Click);
      // 
      // buttonMinusAxis0
      // 
      this.buttonMinusAxis0.Location = new System.Drawing.Point(25, 71);
      this.buttonMinusAxis0.Name = "buttonMinusAxis0";
      this.buttonMinusAxis0.Size = new System.Drawing.Size(56, 23);
      this.buttonMinusAxis0.TabIndex = 40;
      this.buttonMinusAxis0.Text = "-Axis0";
      this.buttonMinusAxis0.UseVisualStyleBackColor = true;
      this.buttonMinusAxis0.Click += new System.EventHandler(this.buttonMinusAxis0_Click);
      // 
      // tabPage3
      // 
      this.tabPage3.Controls.Add(this.numericDeltaTime);
      this.tabPage3.Controls.Add(this.label13);
      this.tabPage3.Controls.Add(this.label12);
      this.tabPage3.Controls.Add(this.buttonMinusTime);
      this.tabPage3.Controls.Add(this.buttonPlusTime);
      this.tabPage3.Location = new System.Drawing.Point(4, 23);
      this.tabPage3.Name = "tabPage3";
      this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
      this.tabPage3.Size = new System.Drawing.Size(246, 200);
      this.tabPage3.TabIndex = 2;
      this.tabPage3.Text = "Time";
      this.tabPage3.UseVisualStyleBackColor = true;
      // 
      // label13
      // 
      this.label13.AutoSize = true;
      this.label13.Location = new System.Drawing.Point(9, 16);
      this.label13.Name = "label13";
      this.label13.Size = new System.Drawing.Size(57, 13);
      this.label13.TabIndex = 38;
      this.label13.Text = "Increment:";
      // 
      // label12
      // 
      this.label12.AutoSize = true;
      this.label12.Location = new System.Drawing.Point(138, 16);
      this.label12.Name = "label12";
      this.label12.Size = new System.Drawing.Size(47, 13);
      this.label12.TabIndex = 38;
      this.label12.Text = "seconds";
      // 
      // tabPagePath
      // 
      this.tabPagePath.Controls.Add(this.numericPathOffsetArcmin);
      this.tabPagePath.Controls.Add(this.buttonMinusPath);
      this.tabPagePath.Controls.Add(this.label18);
      this.tabPagePath.Controls.Add(this.label19);
      this.tabPagePath.Controls.Add(this.buttonPlusTransverse);
      this.tabPagePath.Controls.Add(this.buttonPlusPath);
      this.tabPagePath.Controls.Add(this.buttonMinusTransverse);
      this.tabPagePath.Location = new System.Drawing.Point(4, 23);
      this.tabPagePath.Name = "tabPagePath";
      this.tabPagePath.Padding = new System.Windows.Forms.Padding(3);
      this.tabPagePath.Size = new System.Drawing.Size(246, 200);
      this.tabPagePath.TabIndex = 3;
      this.tabPagePath.Text = "Path";
      this.tabPagePath.UseVisualStyleBackColor = true;
      // 
      // numericPathOffsetArcmin
      // 
      this.numericPathOffsetArcmin.DecimalPlaces = 3;
      this.numericPathOffsetArcmin.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      this.numericPathOffsetArcmin.Location = new System.Drawing.Point(98, 15);
      this.numericPathOffsetArcmin.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
      this.numericPathOffsetArcmin.Name = "numericPathOffsetArcmin";
      this.numericPathOffsetArcmin.Size = new System.Drawing.Size(60, 20);
      this.numericPathOffsetArcmin.TabIndex = 49;
      this.numericPathOffsetArcmin.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
      // 
      // buttonMinusPath
      // 
      this.buttonMinusPath.Location = new System.Drawing.Point(86, 100);
      this.buttonMinusPath.Name = "buttonMinusPath";
      this.buttonMinusPath.Size = new System.Drawing.Size(56, 23);
      this.buttonMinusPath.TabIndex = 45;
      this.buttonMinusPath.Text = "-Path";
      this.buttonMinusPath.UseVisualStyleBackColor = true;
      this.buttonMinusPath.Click += new System.EventHandler(this.buttonMinusPath_Click);
      // 
      // label18
      // 
      this.label18.AutoSize = true;
      this.label18.Location = new System.Drawing.Point(164, 17);
      this.label18.Name = "label18";
      this.label18.Size = new System.Drawing.Size(38, 13);
      this.label18.TabIndex = 50;
      this.label18.Text = "arcmin";
      // 
      // label19
      // 
      this.label19.AutoSize = true;
      this.label19.Location = new System.Drawing.Point(5, 17);
      this.label19.Name = "label19";
      this.label19.Size = new System.Drawing.Size(87, 13);
      this.label19.TabIndex = 51;
      this.label19.Text = "Offset increment:";
      // 
      // buttonPlusTransverse
      // 
      this.buttonPlusTransverse.Location = new System.Drawing.Point(146, 71);
      this.buttonPlusTransverse.Name = "buttonPlusTransverse";
      this.buttonPlusTransverse.Size = new System.Drawing.Size(56, 23);
      this.buttonPlusTransverse.TabIndex = 48;
      this.buttonPlusTransverse.Text = "+Trans";
      this.buttonPlusTransverse.UseVisualStyleBackColor = true;
      this.buttonPlusTransverse.Click += new System.EventHandler(this.buttonPlusTransverse_Click);
      // 
      // buttonPlusPath
      // 
      this.buttonPlusPath.Location = new System.Drawing.Point(86, 43);
      this.buttonPlusPath.Name = "buttonPlusPath";
      this.buttonPlusPath.Size = new System.Drawing.Size(56, 23);
      this.buttonPlusPath.TabIndex = 46;
      this.buttonPlusPath.Text = "+Path";
      this.buttonPlusPath.UseVisualStyleBackColor = true;
      this.buttonPlusPath.Click += new System.EventHandler(this.buttonPlusPath_Click);
      // 
      // buttonMinusTransverse
      // 
      this.buttonMinusTransverse.Location = new System.Drawing.Point(27, 71);
      this.buttonMinusTransverse.Name = "buttonMinusTransverse";
      this.buttonMinusTransverse.Size = new System.Drawing.Size(56, 23);
      this.buttonMinusTransverse.TabIndex = 47;
      this.buttonMinusTransverse.Text = "-Trans";
      this.buttonMinusTransverse.UseVisualStyleBackColor = true;
      this.buttonMinusTransverse.Click += new System.EventHandler(this.buttonMinusTransverse_Click);
      // 
      // ucGroupPanel1
      // 
      this.ucGroupPanel1.BackColor = System.Drawing.Color.Transparent;
      this.ucGroupPanel1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.ucGroupPanel1.CaptionText = "Current offsets";
      this.ucGroupPanel1.Controls.Add(this.label2);
      this.ucGroupPanel1.Controls.Add(this.label23);
      this.ucGroupPanel1.Controls.Add(this.label17);
      this.ucGroupPanel1.Controls.Add(this.label22);
      this.ucGroupPanel1.Controls.Add(this.label11);
      this.ucGroupPanel1.Controls.Add(this.label15);
      this.ucGroupPanel1.Controls.Add(this.label16);
      this.ucGroupPanel1.Controls.Add(this.labelTransverseOffset);
      this.ucGroupPanel1.Controls.Add(this.label4);
      this.ucGroupPanel1.Controls.Add(this.labelPathOffset);
      this.ucGroupPanel1.Controls.Add(this.labelAxis1Offset);
      this.ucGroupPanel1.Controls.Add(this.labelAxis0Offset);
      this.ucGroupPanel1.Controls.Add(this.labelSpiralDecOffset);
      this.ucGroupPanel1.Controls.Add(this.labelSpiralRaOffset);
      this.ucGroupPanel1.Controls.Add(this.labelDecOffset);
      this.ucGroupPanel1.Controls.Add(this.labelRaOffset);
      this.ucGroupPanel1.Controls.Add(this.label6);
      this.ucGroupPanel1.Controls.Add(this.labelClockOffset);
      this.ucGroupPanel1.Location = new System.Drawing.Point(12, 12);
      this.ucGroupPanel1.Name = "ucGroupPanel1";
      this.ucGroupPanel1.Padding = new System.Windows.Forms.Padding(3);
      this.ucGroupPanel1.Size = new System.Drawing.Size(249, 256);
      this.ucGroupPanel1.TabIndex = 41;
      // 
      // label23
      // 
      this.label23.AutoSize = true;
      this.label23.Location = new System.Drawing.Point(6, 236);
      this.label23.Name = "label23";
      this.label23.Size = new System.Drawing.Size(92, 13);
      this.label23.TabIndex = 38;
      this.label23.Text = "Transverse offset:";
      // 
      // label17
      // 
      this.label17.AutoSize = true;
      this.label17.Location = new System.Drawing.Point(6, 185);
      this.label17.Name = "label17";
      this.label17.Size = new System.Drawing.Size(97, 13);
      this.label17.TabIndex = 38;
      this.label17.Text = "Native axis1 offset:";
      // 
      // label22
      // 
      this.label22.AutoSize = true;
      this.label22.Location = new System.Drawing.Point(6, 210);
      this.label22.Name = "label22";
      this.label22.Size = new System.Drawing.Size(61, 13);
      this.label22.TabIndex = 38;
      this.label22.Text = "Path offset:";
      // 
      // label11
      // 
      this.label11.AutoSize = true;
      this.label11.Location = new System.Drawing.Point(6, 159);
      this.label11.Name = "label11";
      this.label11.Size = new System.Drawing.Size(97, 13);
      this.label11.TabIndex = 38;
      this.label11.Text = "Native axis0 offset:";
      // 
      // label15
      // 
      this.label15.AutoSize = true;
      this.label15.Location = new System.Drawing.Point(6, 55);
      this.label15.Name = "label15";
      this.label15.Size = new System.Drawing.Size(54, 13);
      this.label15.TabIndex = 38;
      this.label15.Text = "RA offset:";
      // 
      // label16
      // 
      this.label16.AutoSize = true;
      this.label16.Location = new System.Drawing.Point(6, 81);
      this.label16.Name = "label16";
      this.label16.Size = new System.Drawing.Size(59, 13);
      this.label16.TabIndex = 38;
      this.label16.Text = "Dec offset:";
      // 
      // labelTransverseOffset
      // 
      this.labelTransverseOffset.AutoSize = true;
      this.labelTransverseOffset.Location = new System.Drawing.Point(109, 236);
      this.labelTransverseOffset.Name = "labelTransverseOffset";
      this.labelTransverseOffset.Size = new System.Drawing.Size(25, 13);
      this.labelTransverseOffset.TabIndex = 36;
      this.labelTransverseOffset.Text = "0, 0";
      // 
      // labelPathOffset
      // 
      this.labelPathOffset.AutoSize = true;
      this.labelPathOffset.Location = new System.Drawing.Point(109, 210);
      this.labelPathOffset.Name = "labelPathOffset";
      this.labelPathOffset.Size = new System.Drawing.Size(25, 13);
      this.labelPathOffset.TabIndex = 36;
      this.labelPathOffset.Text = "0, 0";
      // 
      // labelAxis1Offset
      // 
      this.labelAxis1Offset.AutoSize = true;
      this.labelAxis1Offset.Location = new System.Drawing.Point(109, 185);
      this.labelAxis1Offset.Name = "labelAxis1Offset";
      this.labelAxis1Offset.Size = new System.Drawing.Size(25, 13);
      this.labelAxis1Offset.TabIndex = 36;
      this.labelAxis1Offset.Text = "0, 0";
      // 
      // labelAxis0Offset
      // 
      this.labelAxis0Offset.AutoSize = true;
      this.labelAxis0Offset.Location = new System.Drawing.Point(109, 159);
      this.labelAxis0Offset.Name = "labelAxis0Offset";
      this.labelAxis0Offset.Size = new System.Drawing.Size(25, 13);
      this.labelAxis0Offset.TabIndex = 36;
      this.labelAxis0Offset.Text = "0, 0";
      // 
      // labelSpiralDecOffset
      // 
      this.labelSpiralDecOffset.AutoSize = true;
      this.labelSpiralDecOffset.Location = new System.Drawing.Point(109, 133);
      this.labelSpiralDecOffset.Name = "labelSpiralDecOffset";
      this.labelSpiralDecOffset.Size = new System.Drawing.Size(25, 13);
      this.labelSpiralDecOffset.TabIndex = 36;
      this.labelSpiralDecOffset.Text = "0, 0";
      // 
      // labelSpiralRaOffset
      // 
      this.labelSpiralRaOffset.AutoSize = true;
      this.labelSpiralRaOffset.Location = new System.Drawing.Point(109, 107);
      this.labelSpiralRaOffset.Name = "labelSpiralRaOffset";
      this.labelSpiralRaOffset.Size = new System.Drawing.Size(25, 13);
      this.labelSpiralRaOffset.TabIndex = 36;
      this.labelSpiralRaOffset.Text = "0, 0";
      // 
      // OffsetCoordinatesForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(527, 276);
      this.Controls.Add(this.ucGroupPanel1);
      this.Controls.Add(this.customTabControl1);
      this.Controls.Add(this.buttonZeroAllOffsets);
      this.Name = "OffsetCoordinatesForm";
      this.Text = "Offset Coordinates";
      ((System.ComponentModel.ISupportInitialize)(this.numericDeltaTime)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericDeltaRaDecArcmin)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericSpiralOffsetArcmin)).EndInit();
      this.customTabControl1.ResumeLayout(false);
      this.tabPage1.ResumeLayout(false);
      this.tabPage1.PerformLayout();
      this.tabPage2.ResumeLayout(false);
      this.tabPage2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericNativeAxisCoordRotationDegs)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericNativeAxisOffsetArcmin)).EndInit();
      this.tabPage3.ResumeLayout(false);
      this.tabPage3.PerformLayout();
      this.tabPagePath.ResumeLayout(false);
      this.tabPagePath.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericPathOffsetArcmin)).EndInit();
      this.ucGroupPanel1.ResumeLayout(false);
      this.ucGroupPanel1.PerformLayout();
      this.ResumeLayout(false);

    }
  }
}
