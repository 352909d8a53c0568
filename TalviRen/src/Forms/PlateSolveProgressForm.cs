/*
 * Shows plate-solving progress by polling a BackgroundPlateSolver on every tick of a timer that
 * the designer enables at construction, so ticks start at once and do nothing until a caller
 * assigns the solver property. Each tick rebuilds the step labels from the solver's flags: the
 * running step is bold, and a step's result label appears once that step completes. The Stop
 * button calls the solver's Abort and is disabled once the solver reports it has finished. The
 * results group is filled and enabled only when the solver finishes with a match.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Astro;
using TalviRen.Maths;

namespace TalviRen.Forms {
  /// <summary>
  /// Progress form for plate solving
  /// </summary>
  public class PlateSolveProgressForm : Form {

    public PlateSolveProgressForm() {
      InitializeComponent();

      // The bold font is derived from the form's own font, so both styles share one family and
      // size and only the weight changes to mark the active step.
      _boldFont = new Font(Font, FontStyle.Bold);
      _normalFont = Font;
    }

    /// <summary>
    /// Read again on every tick, so the form picks up whichever solver is assigned at that moment.
    /// </summary>
    public BackgroundPlateSolver BackgroundPlateSolver { get; set; }

    private void ButtonClose_Click(object sender, EventArgs e) {
      Close();
    }

    /// <summary>
    /// Polls the solver on every timer tick instead of reacting to events, so each label is rebuilt
    /// from the solver's current flags every time.
    /// </summary>
    private void TimerRefresh_Tick(object sender, EventArgs e) {
      // The tick can fire before a solver has been assigned; until then the form keeps its
      // designer text.
      if (BackgroundPlateSolver == null) return;

      var bps = BackgroundPlateSolver;

      // Each flag is read on its own, so the bold styling follows whatever combination of flags
      // the solver reports.
      labelLoadingImage.Font = bps.IsLoading ? _boldFont : _normalFont;
      labelLoadingImageResult.Visible = bps.IsLoaded;

      labelIdentifyingStars.Font = bps.IsExtracting ? _boldFont : _normalFont;
      labelIdentifyingStarsResult.Visible = bps.IsExtracted;
      if (bps.IsExtracted) {
        // The count is written only after extraction ends; before that the label is hidden, so its
        // designer placeholder never shows.
        labelIdentifyingStarsResult.Text = String.Format("{0} stars found", bps.NumExtractedStars);
      }

      labelFindingMatch.Font = bps.IsMatching ? _boldFont : _normalFont;

      buttonStop.Enabled = !bps.IsFinished;

      // The result fields are cleared while the solver is still running, so values from the
      // designer or a previous run never show up as results.
      if (!bps.IsFinished) {
        labelRa.Text = "";
        labelDec.Text = "";
        labelPixelScale.Text = "";
        labelRotation.Text = "";

        if (bps.IsMatching) {
          // Cycles from 0 to 4 dots, stepping every 100 ms; for example, 730 ms gives 730/100 = 7,
          // and 7 % 5 = 2 dots.
          int numDots = DateTime.Now.Millisecond/100%5;
          labelMatchFoundResult.Visible = true;
          labelMatchFoundResult.Text = StringExtensions.Repeat(".", numDots);
        }
        else {
          labelMatchFoundResult.Visible = false;
        }
      }
      else {
        // Stays visible after finishing so that either the matched-star count or the failure text
        // remains on screen.
        labelMatchFoundResult.Visible = true;

        if (bps.FoundMatch) {
          labelMatchFoundResult.Text = String.Format("{0} stars matched", bps.NumMatchedStars);

          // The results group starts disabled in the designer and is enabled only once a match is
          // found.
          groupBoxResults.Enabled = true;

          // Radians are turned into sexagesimal text, matching the HH:MM:SS.s layout of the
          // designer placeholders.
          labelRa.Text = Angle.FromRads(bps.CenterRaRad2000).ToHms();
          labelDec.Text = Angle.FromRads(bps.CenterDecRad2000).ToDms();
          // Rounded to three decimals, so 0.6327 shows as "0.633"; unlike the designer
          // placeholder, no unit is appended.
          labelPixelScale.Text = bps.MatchedArcsecPerPixel.ToString("0.000");
          labelRotation.Text = bps.RotationAngleDegs.ToString("0.000");
        }
        else {
          labelMatchFoundResult.Text = "Match failed";
        }
      }
    }

    private void ButtonStop_Click(object sender, EventArgs e) {
      // Assumes a solver is set; the button is enabled only through the tick handler, which
      // returns early when none is set.
      BackgroundPlateSolver.Abort();
    }

    protected override void Dispose(bool disposing) {
      // The timer was created inside components, so disposing components also disposes the timer.
      if (disposing) {
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    private Font _boldFont;
    private Font _normalFont;
    private Timer timerRefresh;
    private Button buttonStop;
    private Button buttonClose;
    private Label labelIdentifyingStars;
    private Label labelFindingMatch;
    private Label labelLoadingImageResult;
    private Label labelIdentifyingStarsResult;
    private Label labelMatchFoundResult;
    private Label label7;
    private GroupBox groupBoxResults;
    private Label label9;
    private Label labelLoadingImage;
    private Label label11;
    private Label label13;
    private Label labelRotation;
    private Label labelPixelScale;
    private Label labelRa;
    private Label labelDec;
    private IContainer components = null;

    #region InitializeComponents
    /// <summary>
    /// Designer layout: the results group starts disabled, and the timer starts enabled with the
    /// default 100 ms interval.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.labelDec = new System.Windows.Forms.Label();
      this.labelRa = new System.Windows.Forms.Label();
      this.labelPixelScale = new System.Windows.Forms.Label();
      this.labelRotation = new System.Windows.Forms.Label();
      this.label13 = new System.Windows.Forms.Label();
      this.label11 = new System.Windows.Forms.Label();
      this.labelLoadingImage = new System.Windows.Forms.Label();
      this.label9 = new System.Windows.Forms.Label();
      this.groupBoxResults = new System.Windows.Forms.GroupBox();
      this.label7 = new System.Windows.Forms.Label();
      this.labelMatchFoundResult = new System.Windows.Forms.Label();
      this.labelIdentifyingStarsResult = new System.Windows.Forms.Label();
      this.labelLoadingImageResult = new System.Windows.Forms.Label();
      this.labelFindingMatch = new System.Windows.Forms.Label();
      this.labelIdentifyingStars = new System.Windows.Forms.Label();
      this.buttonClose = new System.Windows.Forms.Button();
      this.buttonStop = new System.Windows.Forms.Button();
      this.timerRefresh = new System.Windows.Forms.Timer(this.components);
      this.groupBoxResults.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelDec
      // 
      this.labelDec.AutoSize = true;
      this.labelDec.Location = new System.Drawing.Point(115, 49);
      this.labelDec.Name = "labelDec";
      this.labelDec.Size = new System.Drawing.Size(58, 13);
      this.labelDec.TabIndex = 0;
      this.labelDec.Text = "10:20:30.1";
      // 
      // labelRa
      // 
      this.labelRa.AutoSize = true;
      this.labelRa.Location = new System.Drawing.Point(115, 27);
      this.labelRa.Name = "labelRa";
      this.labelRa.Size = new System.Drawing.Size(58, 13);
      this.labelRa.TabIndex = 0;
      this.labelRa.Text = "10:20:30.1";
      // 
      // labelPixelScale
      // 
      this.labelPixelScale.AutoSize = true;
      this.labelPixelScale.Location = new System.Drawing.Point(115, 73);
      this.labelPixelScale.Name = "labelPixelScale";
      this.labelPixelScale.Size = new System.Drawing.Size(51, 13);
      this.labelPixelScale.TabIndex = 0;
      this.labelPixelScale.Text = "0.63\"/pix";
      // 
      // labelRotation
      // 
      this.labelRotation.AutoSize = true;
      this.labelRotation.Location = new System.Drawing.Point(115, 97);
      this.labelRotation.Name = "labelRotation";
      this.labelRotation.Size = new System.Drawing.Size(75, 13);
      this.labelRotation.TabIndex = 0;
      this.labelRotation.Text = "123.4 degrees";
      // 
      // label13
      // 
      this.label13.AutoSize = true;
      this.label13.Location = new System.Drawing.Point(64, 97);
      this.label13.Name = "label13";
      this.label13.Size = new System.Drawing.Size(50, 13);
      this.label13.TabIndex = 0;
      this.label13.Text = "Rotation:";
      // 
      // label11
      // 
      this.label11.AutoSize = true;
      this.label11.Location = new System.Drawing.Point(54, 73);
      this.label11.Name = "label11";
      this.label11.Size = new System.Drawing.Size(60, 13);
      this.label11.TabIndex = 0;
      this.label11.Text = "Pixel scale:";
      // 
      // labelLoadingImage
      // 
      this.labelLoadingImage.Location = new System.Drawing.Point(34, 9);
      this.labelLoadingImage.Name = "labelLoadingImage";
      this.labelLoadingImage.Size = new System.Drawing.Size(85, 13);
      this.labelLoadingImage.TabIndex = 6;
      this.labelLoadingImage.Text = "Loading image";
      this.labelLoadingImage.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // label9
      // 
      this.label9.AutoSize = true;
      this.label9.Location = new System.Drawing.Point(12, 49);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(102, 13);
      this.label9.TabIndex = 0;
      this.label9.Text = "Center Dec (J2000):";
      // 
      // groupBoxResults
      // 
      this.groupBoxResults.Controls.Add(this.labelDec);
      this.groupBoxResults.Controls.Add(this.labelRa);
      this.groupBoxResults.Controls.Add(this.labelPixelScale);
      this.groupBoxResults.Controls.Add(this.labelRotation);
      this.groupBoxResults.Controls.Add(this.label13);
      this.groupBoxResults.Controls.Add(this.label11);
      this.groupBoxResults.Controls.Add(this.label9);
      this.groupBoxResults.Controls.Add(this.label7);
      this.groupBoxResults.Enabled = false;
      this.groupBoxResults.Location = new System.Drawing.Point(8, 91);
      this.groupBoxResults.Name = "groupBoxResults";
      this.groupBoxResults.Size = new System.Drawing.Size(217, 124);
      this.groupBoxResults.TabIndex = 8;
      this.groupBoxResults.TabStop = false;
      this.groupBoxResults.Text = "Results";
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(17, 27);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(97, 13);
      this.label7.TabIndex = 0;
      this.label7.Text = "Center RA (J2000):";
      // 
      // labelMatchFoundResult
      // 
      this.labelMatchFoundResult.AutoSize = true;
      this.labelMatchFoundResult.Location = new System.Drawing.Point(125, 61);
      this.labelMatchFoundResult.Name = "labelMatchFoundResult";
      this.labelMatchFoundResult.Size = new System.Drawing.Size(70, 13);
      this.labelMatchFoundResult.TabIndex = 7;
      this.labelMatchFoundResult.Text = "Match found!";
      // 
      // labelIdentifyingStarsResult
      // 
      this.labelIdentifyingStarsResult.AutoSize = true;
      this.labelIdentifyingStarsResult.Location = new System.Drawing.Point(125, 35);
      this.labelIdentifyingStarsResult.Name = "labelIdentifyingStarsResult";
      this.labelIdentifyingStarsResult.Size = new System.Drawing.Size(72, 13);
      this.labelIdentifyingStarsResult.TabIndex = 5;
      this.labelIdentifyingStarsResult.Text = "Found X stars";
      // 
      // labelLoadingImageResult
      // 
      this.labelLoadingImageResult.AutoSize = true;
      this.labelLoadingImageResult.Location = new System.Drawing.Point(125, 9);
      this.labelLoadingImageResult.Name = "labelLoadingImageResult";
      this.labelLoadingImageResult.Size = new System.Drawing.Size(33, 13);
      this.labelLoadingImageResult.TabIndex = 2;
      this.labelLoadingImageResult.Text = "Done";
      // 
      // labelFindingMatch
      // 
      this.labelFindingMatch.Location = new System.Drawing.Point(37, 61);
      this.labelFindingMatch.Name = "labelFindingMatch";
      this.labelFindingMatch.Size = new System.Drawing.Size(82, 13);
      this.labelFindingMatch.TabIndex = 3;
      this.labelFindingMatch.Text = "Finding match";
      this.labelFindingMatch.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // labelIdentifyingStars
      // 
      this.labelIdentifyingStars.Location = new System.Drawing.Point(30, 35);
      this.labelIdentifyingStars.Name = "labelIdentifyingStars";
      this.labelIdentifyingStars.Size = new System.Drawing.Size(89, 13);
      this.labelIdentifyingStars.TabIndex = 4;
      this.labelIdentifyingStars.Text = "Identifying stars";
      this.labelIdentifyingStars.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // buttonClose
      // 
      this.buttonClose.Location = new System.Drawing.Point(150, 225);
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.Size = new System.Drawing.Size(75, 23);
      this.buttonClose.TabIndex = 9;
      this.buttonClose.Text = "Close";
      this.buttonClose.UseVisualStyleBackColor = true;
      this.buttonClose.Click += new System.EventHandler(this.ButtonClose_Click);
      // 
      // buttonStop
      // 
      this.buttonStop.Location = new System.Drawing.Point(72, 225);
      this.buttonStop.Name = "buttonStop";
      this.buttonStop.Size = new System.Drawing.Size(75, 23);
      this.buttonStop.TabIndex = 9;
      this.buttonStop.Text = "Stop";
      this.buttonStop.UseVisualStyleBackColor = true;
      this.buttonStop.Click += new System.EventHandler(this.ButtonStop_Click);
      // 
      // timerRefresh
      // 
      this.timerRefresh.Enabled = true;
      this.timerRefresh.Tick += new System.EventHandler(this.TimerRefresh_Tick);
      // 
      // PlateSolveProgressForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(234, 255);
      this.Controls.Add(this.buttonStop);
      this.Controls.Add(this.buttonClose);
      this.Controls.Add(this.labelLoadingImage);
      this.Controls.Add(this.groupBoxResults);
      this.Controls.Add(this.labelMatchFoundResult);
      this.Controls.Add(this.labelIdentifyingStarsResult);
      this.Controls.Add(this.labelLoadingImageResult);
      this.Controls.Add(this.labelFindingMatch);
      this.Controls.Add(this.labelIdentifyingStars);
      this.Name = "PlateSolveProgressForm";
      this.Text = "PlateSolve";
      this.groupBoxResults.ResumeLayout(false);
      this.groupBoxResults.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
