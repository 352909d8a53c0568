namespace AutoTuner
{
	partial class AutoTunerMainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoTunerMainForm));
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("(no previous payloads found)");
			this.timerRefresh = new System.Windows.Forms.Timer(this.components);
			this.textBoxLog = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.programToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showdetailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showDataFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.debugToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showAxis0TuningAnalysisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showAxis1TuningAnalysisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.customPositionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.graphAxis0ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.graphAxis1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.wizardPages = new TalviRen.UserControls.ucWizardPages();
			this.pageStart = new System.Windows.Forms.TabPage();
			this.labelSelectedMount = new System.Windows.Forms.Label();
			this.panelPage1Options = new System.Windows.Forms.Panel();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.buttonApplyTuning = new System.Windows.Forms.Button();
			this.buttonBackUpTuning = new System.Windows.Forms.Button();
			this.buttonAnalyze = new System.Windows.Forms.Button();
			this.buttonMeasure = new System.Windows.Forms.Button();
			this.buttonDisconnect = new System.Windows.Forms.Button();
			this.buttonConnectionSettings = new System.Windows.Forms.Button();
			this.buttonConnect = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.pageAboutSweep = new System.Windows.Forms.TabPage();
			this.pictureBoxAboutTuning = new System.Windows.Forms.PictureBox();
			this.label23 = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.buttonAboutSweepBack = new System.Windows.Forms.Button();
			this.buttonAboutSweepNext = new System.Windows.Forms.Button();
			this.label20 = new System.Windows.Forms.Label();
			this.pageCollectSettings1 = new System.Windows.Forms.TabPage();
			this.buttonGeometryBack = new System.Windows.Forms.Button();
			this.buttonGeometryNext = new System.Windows.Forms.Button();
			this.label6 = new System.Windows.Forms.Label();
			this.buttonEquatorial = new System.Windows.Forms.Button();
			this.buttonAltAz = new System.Windows.Forms.Button();
			this.pageCollectSettings2 = new System.Windows.Forms.TabPage();
			this.label18 = new System.Windows.Forms.Label();
			this.listViewPreviousPayloads = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.textBoxFullPayloadName = new System.Windows.Forms.TextBox();
			this.radioAccessoriesEyepiece = new System.Windows.Forms.RadioButton();
			this.radioAccessoriesCamera = new System.Windows.Forms.RadioButton();
			this.radioAccessoriesNone = new System.Windows.Forms.RadioButton();
			this.textBoxOtherAccessories = new System.Windows.Forms.TextBox();
			this.textBoxPayloadNotes = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label22 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.comboBoxTelescope = new System.Windows.Forms.ComboBox();
			this.buttonSettings2Back = new System.Windows.Forms.Button();
			this.buttonSettings2Next = new System.Windows.Forms.Button();
			this.label8 = new System.Windows.Forms.Label();
			this.pageCollectSettings3 = new System.Windows.Forms.TabPage();
			this.linkLabelDataFormat = new System.Windows.Forms.LinkLabel();
			this.label15 = new System.Windows.Forms.Label();
			this.ucGroupPanel2 = new TalviRen.UserControls.ucGroupPanel();
			this.radioScanQuick = new System.Windows.Forms.RadioButton();
			this.radioScanNormal = new System.Windows.Forms.RadioButton();
			this.radioScanThorough = new System.Windows.Forms.RadioButton();
			this.ucGroupPanel1 = new TalviRen.UserControls.ucGroupPanel();
			this.radioScanBothAxes = new System.Windows.Forms.RadioButton();
			this.radioScanAxis1Only = new System.Windows.Forms.RadioButton();
			this.radioScanAxis0Only = new System.Windows.Forms.RadioButton();
			this.labelEstimatedTimeForAllExperiments = new System.Windows.Forms.Label();
			this.buttonAdvancedSettings = new System.Windows.Forms.Button();
			this.buttonSettings3Back = new System.Windows.Forms.Button();
			this.buttonSettings3Next = new System.Windows.Forms.Button();
			this.checkBoxAdaptiveSampling = new System.Windows.Forms.CheckBox();
			this.checkBoxPreviewPosition = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.textBoxPositions = new System.Windows.Forms.TextBox();
			this.viewer3D = new AlreTo.Viewer3D();
			this.pageCollect = new System.Windows.Forms.TabPage();
			this.labelPositionMayBeWrong = new System.Windows.Forms.Label();
			this.sweepProgressReportControl = new AltaNix.Controls.ucProgressReport();
			this.panelViewer3dPlaceholder = new System.Windows.Forms.Panel();
			this.buttonCollectBack = new System.Windows.Forms.Button();
			this.buttonCollectNext = new System.Windows.Forms.Button();
			this.label16 = new System.Windows.Forms.Label();
			this.labelElapsedTime = new System.Windows.Forms.Label();
			this.labelAllSweepProgress = new System.Windows.Forms.Label();
			this.buttonBegin = new System.Windows.Forms.Button();
			this.buttonStopCollection = new System.Windows.Forms.Button();
			this.progressBarTotalProgress = new System.Windows.Forms.ProgressBar();
			this.pageAnalyze = new System.Windows.Forms.TabPage();
			this.label17 = new System.Windows.Forms.Label();
			this.panelOptimizeAndSend = new System.Windows.Forms.Panel();
			this.menuButtonSendToMount = new AltaNix.Controls.ucMenuButton();
			this.progressReportAxis1Analysis = new AltaNix.Controls.ucProgressReportItem();
			this.progressReportAxis0Analysis = new AltaNix.Controls.ucProgressReportItem();
			this.panelAnalysisAdvancedControls = new System.Windows.Forms.Panel();
			this.labelAxis1PosError = new System.Windows.Forms.Label();
			this.labelAxis0PosError = new System.Windows.Forms.Label();
			this.labelAxis1OptimizeStatus = new System.Windows.Forms.Label();
			this.buttonOptimizeAxis1 = new System.Windows.Forms.Button();
			this.labelAxis0OptimizeStatus = new System.Windows.Forms.Label();
			this.buttonAxis1MotorOff = new System.Windows.Forms.Button();
			this.buttonSendAxis1 = new System.Windows.Forms.Button();
			this.buttonAxis0MotorOff = new System.Windows.Forms.Button();
			this.buttonSendAxis0 = new System.Windows.Forms.Button();
			this.buttonAxis1MotorOn = new System.Windows.Forms.Button();
			this.buttonAxis1Bump = new System.Windows.Forms.Button();
			this.buttonAxis0Bump = new System.Windows.Forms.Button();
			this.buttonAxis0MotorOn = new System.Windows.Forms.Button();
			this.buttonOptimizeAxis0 = new System.Windows.Forms.Button();
			this.buttonAnalysisDone = new System.Windows.Forms.Button();
			this.pageError = new System.Windows.Forms.TabPage();
			this.buttonErrorDone = new System.Windows.Forms.Button();
			this.textBoxError = new System.Windows.Forms.TextBox();
			this.label19 = new System.Windows.Forms.Label();
			this.pageBackup = new System.Windows.Forms.TabPage();
			this.linkLabelNavigateToBackupDirectory = new System.Windows.Forms.LinkLabel();
			this.labelBackupStatus = new System.Windows.Forms.Label();
			this.textBoxBackupAxis1Filename = new System.Windows.Forms.TextBox();
			this.buttonStartBackup = new System.Windows.Forms.Button();
			this.buttonBackupAxis1Browse = new System.Windows.Forms.Button();
			this.textBoxBackupAxis0Filename = new System.Windows.Forms.TextBox();
			this.buttonBackupAxis0Browse = new System.Windows.Forms.Button();
			this.label26 = new System.Windows.Forms.Label();
			this.buttonBackupPageBack = new System.Windows.Forms.Button();
			this.label25 = new System.Windows.Forms.Label();
			this.label24 = new System.Windows.Forms.Label();
			this.tabPageRestore = new System.Windows.Forms.TabPage();
			this.buttonRestoreParamsBack = new System.Windows.Forms.Button();
			this.checkBoxRestoreAxis1Params = new System.Windows.Forms.CheckBox();
			this.checkBoxRestoreAxis0Params = new System.Windows.Forms.CheckBox();
			this.labelRestoreParamsStatus = new System.Windows.Forms.Label();
			this.textBoxRestoreAxis1Filename = new System.Windows.Forms.TextBox();
			this.buttonRestoreFromBackup = new System.Windows.Forms.Button();
			this.buttonRestoreAxis1Browse = new System.Windows.Forms.Button();
			this.textBoxRestoreAxis0Filename = new System.Windows.Forms.TextBox();
			this.buttonRestoreAxis0Browse = new System.Windows.Forms.Button();
			this.label27 = new System.Windows.Forms.Label();
			this.buttonSaveToFlashAxis0 = new System.Windows.Forms.Button();
			this.buttonSaveToFlashAxis1 = new System.Windows.Forms.Button();
            this.label28 = new System.Windows.Forms.Label();
            this.menuStrip1.SuspendLayout();
            this.wizardPages.SuspendLayout();
            this.pageStart.SuspendLayout();
            this.panelPage1Options.SuspendLayout();
            this.pageAboutSweep.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAboutTuning)).BeginInit();
            this.pageCollectSettings1.SuspendLayout();
            this.pageCollectSettings2.SuspendLayout();
            this.pageCollectSettings3.SuspendLayout();
            this.ucGroupPanel2.SuspendLayout();
            this.ucGroupPanel1.SuspendLayout();
            this.pageCollect.SuspendLayout();
            this.pageAnalyze.SuspendLayout();
            this.panelOptimizeAndSend.SuspendLayout();
            this.panelAnalysisAdvancedControls.SuspendLayout();
            this.pageError.SuspendLayout();
            this.pageBackup.SuspendLayout();
            this.tabPageRestore.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Tick += new System.EventHandler(this.TimerRefresh_Tick);
            // 
            // textBoxLog
            // 
            this.textBoxLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxLog.Location = new System.Drawing.Point(12, 461);
			this.textBoxLog.Multiline = true;
			this.textBoxLog.Name = "textBoxLog";
			this.textBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxLog.Size = new System.Drawing.Size(610, 107);
			this.textBoxLog.TabIndex = 4;
			this.textBoxLog.WordWrap = false;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(12, 445);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(28, 13);
			this.label9.TabIndex = 5;
			this.label9.Text = "Log:";
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.programToolStripMenuItem,
            this.debugToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(634, 24);
			this.menuStrip1.TabIndex = 6;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// programToolStripMenuItem
			// 
			this.programToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showdetailsToolStripMenuItem,
            this.showDataFolderToolStripMenuItem,
            this.exitToolStripMenuItem});
			this.programToolStripMenuItem.Name = "programToolStripMenuItem";
			this.programToolStripMenuItem.Size = new System.Drawing.Size(65, 20);
			this.programToolStripMenuItem.Text = "&Program";
			this.programToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.programToolStripMenuItem_MouseDown);
			// 
			// showdetailsToolStripMenuItem
			// 
			this.showdetailsToolStripMenuItem.Name = "showdetailsToolStripMenuItem";
			this.showdetailsToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
			this.showdetailsToolStripMenuItem.Text = "Show &details...";
			this.showdetailsToolStripMenuItem.Click += new System.EventHandler(this.ShowdetailsToolStripMenuItem_Click);
			// 
			// showDataFolderToolStripMenuItem
			// 
			this.showDataFolderToolStripMenuItem.Name = "showDataFolderToolStripMenuItem";
			this.showDataFolderToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
			this.showDataFolderToolStripMenuItem.Text = "Show data folder";
			this.showDataFolderToolStripMenuItem.Click += new System.EventHandler(this.ShowDataFolderToolStripMenuItem_Click);
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
			this.exitToolStripMenuItem.Text = "E&xit";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItem_Click);
			// 
			// debugToolStripMenuItem
			// 
			this.debugToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showAxis0TuningAnalysisToolStripMenuItem,
            this.showAxis1TuningAnalysisToolStripMenuItem,
            this.customPositionsToolStripMenuItem,
            this.graphAxis0ToolStripMenuItem,
            this.graphAxis1ToolStripMenuItem});
			this.debugToolStripMenuItem.Name = "debugToolStripMenuItem";
			this.debugToolStripMenuItem.Size = new System.Drawing.Size(54, 20);
			this.debugToolStripMenuItem.Text = "&Debug";
			// 
			// showAxis0TuningAnalysisToolStripMenuItem
			// 
			this.showAxis0TuningAnalysisToolStripMenuItem.Name = "showAxis0TuningAnalysisToolStripMenuItem";
			this.showAxis0TuningAnalysisToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
			this.showAxis0TuningAnalysisToolStripMenuItem.Text = "Show Axis0 tuning analysis";
			this.showAxis0TuningAnalysisToolStripMenuItem.Click += new System.EventHandler(this.ShowAxis0TuningAnalysisToolStripMenuItem_Click);
			// 
			// showAxis1TuningAnalysisToolStripMenuItem
			// 
			this.showAxis1TuningAnalysisToolStripMenuItem.Name = "showAxis1TuningAnalysisToolStripMenuItem";
			this.showAxis1TuningAnalysisToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
			this.showAxis1TuningAnalysisToolStripMenuItem.Text = "Show Axis1 tuning analysis";
			this.showAxis1TuningAnalysisToolStripMenuItem.Click += new System.EventHandler(this.ShowAxis1TuningAnalysisToolStripMenuItem_Click);
			// 
			// customPositionsToolStripMenuItem
			// 
			this.customPositionsToolStripMenuItem.Name = "customPositionsToolStripMenuItem";
			this.customPositionsToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
			this.customPositionsToolStripMenuItem.Text = "Custom positions...";
			this.customPositionsToolStripMenuItem.Click += new System.EventHandler(this.customPositionsToolStripMenuItem_Click);
			// 
			// graphAxis0ToolStripMenuItem
			// 
			this.graphAxis0ToolStripMenuItem.Name = "graphAxis0ToolStripMenuItem";
			this.graphAxis0ToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
			this.graphAxis0ToolStripMenuItem.Text = "Graph (Axis0)";
			this.graphAxis0ToolStripMenuItem.Click += new System.EventHandler(this.graphAxis0ToolStripMenuItem_Click);
			// 
			// graphAxis1ToolStripMenuItem
			// 
			this.graphAxis1ToolStripMenuItem.Name = "graphAxis1ToolStripMenuItem";
			this.graphAxis1ToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
			this.graphAxis1ToolStripMenuItem.Text = "Graph (Axis1)";
			this.graphAxis1ToolStripMenuItem.Click += new System.EventHandler(this.graphAxis1ToolStripMenuItem_Click);
			// 
			// wizardPages
			// 
			this.wizardPages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.wizardPages.Controls.Add(this.pageStart);
			this.wizardPages.Controls.Add(this.pageAboutSweep);
			this.wizardPages.Controls.Add(this.pageCollectSettings1);
			this.wizardPages.Controls.Add(this.pageCollectSettings2);
			this.wizardPages.Controls.Add(this.pageCollectSettings3);
			this.wizardPages.Controls.Add(this.pageCollect);
			this.wizardPages.Controls.Add(this.pageAnalyze);
			this.wizardPages.Controls.Add(this.pageError);
			this.wizardPages.Controls.Add(this.pageBackup);
			this.wizardPages.Controls.Add(this.tabPageRestore);
			this.wizardPages.Location = new System.Drawing.Point(12, 36);
			this.wizardPages.Name = "wizardPages";
			this.wizardPages.SelectedIndex = 0;
			this.wizardPages.Size = new System.Drawing.Size(610, 403);
			this.wizardPages.TabIndex = 0;
			this.wizardPages.SelectedIndexChanged += new System.EventHandler(this.WizardPages_SelectedIndexChanged);
			// 
			// pageStart
			// 
			this.pageStart.Controls.Add(this.labelSelectedMount);
			this.pageStart.Controls.Add(this.panelPage1Options);
			this.pageStart.Controls.Add(this.buttonDisconnect);
			this.pageStart.Controls.Add(this.buttonConnectionSettings);
			this.pageStart.Controls.Add(this.buttonConnect);
			this.pageStart.Controls.Add(this.label1);
			this.pageStart.Location = new System.Drawing.Point(4, 22);
			this.pageStart.Name = "pageStart";
			this.pageStart.Padding = new System.Windows.Forms.Padding(3);
			this.pageStart.Size = new System.Drawing.Size(602, 377);
			this.pageStart.TabIndex = 0;
			this.pageStart.Text = "Start";
			this.pageStart.UseVisualStyleBackColor = true;
			// 
			// labelSelectedMount
			// 
			this.labelSelectedMount.AutoSize = true;
			this.labelSelectedMount.Location = new System.Drawing.Point(8, 95);
			this.labelSelectedMount.Name = "labelSelectedMount";
			this.labelSelectedMount.Size = new System.Drawing.Size(85, 13);
			this.labelSelectedMount.TabIndex = 6;
			this.labelSelectedMount.Text = "(selected mount)";
			// 
			// panelPage1Options
			// 
			this.panelPage1Options.Controls.Add(this.label5);
			this.panelPage1Options.Controls.Add(this.label4);
			this.panelPage1Options.Controls.Add(this.label3);
			this.panelPage1Options.Controls.Add(this.label2);
			this.panelPage1Options.Controls.Add(this.buttonApplyTuning);
			this.panelPage1Options.Controls.Add(this.buttonBackUpTuning);
			this.panelPage1Options.Controls.Add(this.buttonAnalyze);
			this.panelPage1Options.Controls.Add(this.buttonMeasure);
			this.panelPage1Options.Enabled = false;
			this.panelPage1Options.Location = new System.Drawing.Point(5, 122);
			this.panelPage1Options.Name = "panelPage1Options";
			this.panelPage1Options.Size = new System.Drawing.Size(588, 225);
			this.panelPage1Options.TabIndex = 5;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(321, 84);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(242, 13);
			this.label5.TabIndex = 4;
			this.label5.Text = "Save the tuning parameters on the mount to a file.";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(321, 136);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(213, 26);
			this.label4.TabIndex = 4;
			this.label4.Text = "Send an existing set of tuning parameters to\r\nthe mount.";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(321, 63);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(249, 26);
			this.label3.TabIndex = 4;
			this.label3.Text = "Process previously-collected frequency sweep data\r\nto produce a new set of tuning" +
    " parameters.";
			this.label3.Visible = false;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(321, 9);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(236, 39);
			this.label2.TabIndex = 4;
			this.label2.Text = "Start here if you have installed new equipment or\r\nwish to re-measure existing e" +
    "quipment.\r\nTakes 10 - 60 minutes.";
			// 
			// buttonApplyTuning
			// 
			this.buttonApplyTuning.Enabled = false;
			this.buttonApplyTuning.Location = new System.Drawing.Point(6, 136);
			this.buttonApplyTuning.Name = "buttonApplyTuning";
			this.buttonApplyTuning.Size = new System.Drawing.Size(309, 41);
			this.buttonApplyTuning.TabIndex = 3;
			this.buttonApplyTuning.Text = "Restore mount tuning parameters";
			this.buttonApplyTuning.UseVisualStyleBackColor = true;
			this.buttonApplyTuning.Click += new System.EventHandler(this.ButtonApplyTuning_Click);
			// 
			// buttonBackUpTuning
			// 
			this.buttonBackUpTuning.Enabled = false;
			this.buttonBackUpTuning.Location = new System.Drawing.Point(6, 82);
			this.buttonBackUpTuning.Name = "buttonBackUpTuning";
			this.buttonBackUpTuning.Size = new System.Drawing.Size(309, 41);
			this.buttonBackUpTuning.TabIndex = 3;
			this.buttonBackUpTuning.Text = "Back up mount tuning parameters";
			this.buttonBackUpTuning.UseVisualStyleBackColor = true;
			this.buttonBackUpTuning.Click += new System.EventHandler(this.ButtonBackUpTuning_Click);
			// 
			// buttonAnalyze
			// 
			this.buttonAnalyze.Enabled = false;
			this.buttonAnalyze.Location = new System.Drawing.Point(6, 63);
			this.buttonAnalyze.Name = "buttonAnalyze";
			this.buttonAnalyze.Size = new System.Drawing.Size(309, 41);
			this.buttonAnalyze.TabIndex = 3;
			this.buttonAnalyze.Text = "Analyze frequency sweeps";
			this.buttonAnalyze.UseVisualStyleBackColor = true;
			this.buttonAnalyze.Visible = false;
			this.buttonAnalyze.Click += new System.EventHandler(this.ButtonAnalyze_Click);
			// 
			// buttonMeasure
			// 
			this.buttonMeasure.Location = new System.Drawing.Point(6, 9);
			this.buttonMeasure.Name = "buttonMeasure";
			this.buttonMeasure.Size = new System.Drawing.Size(309, 41);
			this.buttonMeasure.TabIndex = 3;
			this.buttonMeasure.Text = "Measure payload (frequency sweep)";
			this.buttonMeasure.UseVisualStyleBackColor = true;
			this.buttonMeasure.Click += new System.EventHandler(this.ButtonMeasure_Click);
			// 
			// buttonDisconnect
			// 
			this.buttonDisconnect.Location = new System.Drawing.Point(216, 69);
			this.buttonDisconnect.Name = "buttonDisconnect";
			this.buttonDisconnect.Size = new System.Drawing.Size(104, 23);
			this.buttonDisconnect.TabIndex = 2;
			this.buttonDisconnect.Text = "Disconnect";
			this.buttonDisconnect.UseVisualStyleBackColor = true;
			this.buttonDisconnect.Click += new System.EventHandler(this.ButtonDisconnect_Click);
			// 
			// buttonConnectionSettings
			// 
			this.buttonConnectionSettings.Location = new System.Drawing.Point(368, 69);
			this.buttonConnectionSettings.Name = "buttonConnectionSettings";
			this.buttonConnectionSettings.Size = new System.Drawing.Size(157, 23);
			this.buttonConnectionSettings.TabIndex = 2;
			this.buttonConnectionSettings.Text = "Connection settings...";
			this.buttonConnectionSettings.UseVisualStyleBackColor = true;
			this.buttonConnectionSettings.Click += new System.EventHandler(this.buttonConnectionSettings_Click);
			// 
			// buttonConnect
			// 
			this.buttonConnect.Location = new System.Drawing.Point(11, 69);
			this.buttonConnect.Name = "buttonConnect";
			this.buttonConnect.Size = new System.Drawing.Size(199, 23);
			this.buttonConnect.TabIndex = 2;
			this.buttonConnect.Text = "Connect to mount";
			this.buttonConnect.UseVisualStyleBackColor = true;
			this.buttonConnect.Click += new System.EventHandler(this.ButtonConnect_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
			this.label1.Location = new System.Drawing.Point(6, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(310, 25);
			this.label1.TabIndex = 0;
			this.label1.Text = "ZenbeTro Mount Auto Tuning";
			// 
			// pageAboutSweep
			// 
			this.pageAboutSweep.BackColor = System.Drawing.Color.Gray;
			this.pageAboutSweep.Controls.Add(this.pictureBoxAboutTuning);
			this.pageAboutSweep.Controls.Add(this.label23);
			this.pageAboutSweep.Controls.Add(this.label21);
			this.pageAboutSweep.Controls.Add(this.buttonAboutSweepBack);
			this.pageAboutSweep.Controls.Add(this.buttonAboutSweepNext);
			this.pageAboutSweep.Controls.Add(this.label20);
			this.pageAboutSweep.Location = new System.Drawing.Point(4, 22);
			this.pageAboutSweep.Name = "pageAboutSweep";
			this.pageAboutSweep.Size = new System.Drawing.Size(602, 377);
			this.pageAboutSweep.TabIndex = 8;
			this.pageAboutSweep.Text = "AboutSweep";
			// 
			// pictureBoxAboutTuning
			// 
			this.pictureBoxAboutTuning.Image = global::AutoTuner.Properties.Resources.TuningProcess;
			this.pictureBoxAboutTuning.InitialImage = global::AutoTuner.Properties.Resources.TuningProcess;
			this.pictureBoxAboutTuning.Location = new System.Drawing.Point(75, 69);
			this.pictureBoxAboutTuning.Name = "pictureBoxAboutTuning";
			this.pictureBoxAboutTuning.Size = new System.Drawing.Size(450, 151);
			this.pictureBoxAboutTuning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxAboutTuning.TabIndex = 15;
			this.pictureBoxAboutTuning.TabStop = false;
			// 
			// label23
			// 
			this.label23.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.label23.Location = new System.Drawing.Point(7, 223);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(589, 122);
			this.label23.TabIndex = 14;
			this.label23.Text = resources.GetString("label23.Text");
			// 
			// label21
			// 
			this.label21.AutoSize = true;
			this.label21.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.label21.Location = new System.Drawing.Point(7, 46);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(480, 20);
			this.label21.TabIndex = 14;
			this.label21.Text = "Your mount will shake back and forth and make a series of sounds.";
			// 
			// buttonAboutSweepBack
			// 
			this.buttonAboutSweepBack.Location = new System.Drawing.Point(440, 348);
			this.buttonAboutSweepBack.Name = "buttonAboutSweepBack";
			this.buttonAboutSweepBack.Size = new System.Drawing.Size(75, 23);
			this.buttonAboutSweepBack.TabIndex = 12;
			this.buttonAboutSweepBack.Text = "< Back";
			this.buttonAboutSweepBack.UseVisualStyleBackColor = true;
			this.buttonAboutSweepBack.Click += new System.EventHandler(this.buttonAboutSweepBack_Click);
			// 
			// buttonAboutSweepNext
			// 
			this.buttonAboutSweepNext.Location = new System.Drawing.Point(521, 348);
			this.buttonAboutSweepNext.Name = "buttonAboutSweepNext";
			this.buttonAboutSweepNext.Size = new System.Drawing.Size(75, 23);
			this.buttonAboutSweepNext.TabIndex = 13;
			this.buttonAboutSweepNext.Text = "Next >";
			this.buttonAboutSweepNext.UseVisualStyleBackColor = true;
			this.buttonAboutSweepNext.Click += new System.EventHandler(this.buttonAboutSweepNext_Click);
			// 
			// label20
			// 
			this.label20.AutoSize = true;
			this.label20.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
			this.label20.Location = new System.Drawing.Point(6, 3);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(250, 25);
			this.label20.TabIndex = 11;
			this.label20.Text = "What\'s going to happen?";
			// 
			// pageCollectSettings1
			// 
			this.pageCollectSettings1.Controls.Add(this.buttonGeometryBack);
			this.pageCollectSettings1.Controls.Add(this.buttonGeometryNext);
			this.pageCollectSettings1.Controls.Add(this.label6);
			this.pageCollectSettings1.Controls.Add(this.buttonEquatorial);
            this.pageCollectSettings1.Controls.Add(this.buttonAltAz);
            this.pageCollectSettings1.Location = new System.Drawing.Point(4, 22);
            this.pageCollectSettings1.Name = "pageCollectSettings1";
            this.pageCollectSettings1.Padding = new System.Windows.Forms.Padding(3);
            this.pageCollectSettings1.Size = new System.Drawing.Size(602, 377);
            this.pageCollectSettings1.TabIndex = 6;
            this.pageCollectSettings1.Text = "Settings1";
            this.pageCollectSettings1.UseVisualStyleBackColor = true;
            // 
            // buttonGeometryBack
            // 
            this.buttonGeometryBack.Location = new System.Drawing.Point(440, 348);
            this.buttonGeometryBack.Name = "buttonGeometryBack";
            this.buttonGeometryBack.Size = new System.Drawing.Size(75, 23);
            this.buttonGeometryBack.TabIndex = 14;
            this.buttonGeometryBack.Text = "< Back";
            this.buttonGeometryBack.UseVisualStyleBackColor = true;
            this.buttonGeometryBack.Click += new System.EventHandler(this.buttonGeometryBack_Click);
            // 
            // buttonGeometryNext
            // 
            this.buttonGeometryNext.Enabled = false;
            this.buttonGeometryNext.Location = new System.Drawing.Point(521, 348);
            this.buttonGeometryNext.Name = "buttonGeometryNext";
            this.buttonGeometryNext.Size = new System.Drawing.Size(75, 23);
            this.buttonGeometryNext.TabIndex = 15;
            this.buttonGeometryNext.Text = "Next >";
            this.buttonGeometryNext.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.label6.Location = new System.Drawing.Point(6, 3);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(167, 25);
            this.label6.TabIndex = 1;
            this.label6.Text = "Mount geometry";
            // 
            // buttonEquatorial
            // 
            this.buttonEquatorial.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.buttonEquatorial.Image = global::AutoTuner.Properties.Resources.L500_Equatorial;
            this.buttonEquatorial.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonEquatorial.Location = new System.Drawing.Point(309, 59);
            this.buttonEquatorial.Name = "buttonEquatorial";
            this.buttonEquatorial.Size = new System.Drawing.Size(190, 242);
            this.buttonEquatorial.TabIndex = 5;
            this.buttonEquatorial.Text = "Equatorial";
            this.buttonEquatorial.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.buttonEquatorial.UseVisualStyleBackColor = true;
            this.buttonEquatorial.Click += new System.EventHandler(this.ButtonEquatorial_Click);
            // 
            // buttonAltAz
            // 
            this.buttonAltAz.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAltAz.Image = global::AutoTuner.Properties.Resources.L500_AltAz;
            this.buttonAltAz.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonAltAz.Location = new System.Drawing.Point(103, 59);
            this.buttonAltAz.Name = "buttonAltAz";
            this.buttonAltAz.Size = new System.Drawing.Size(190, 242);
            this.buttonAltAz.TabIndex = 5;
            this.buttonAltAz.Text = "Alt-Az";
            this.buttonAltAz.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.buttonAltAz.UseVisualStyleBackColor = true;
			this.buttonAltAz.Click += new System.EventHandler(this.ButtonAltAz_Click);
            // 
            // pageCollectSettings2
            // 
            this.pageCollectSettings2.Controls.Add(this.label18);
            this.pageCollectSettings2.Controls.Add(this.listViewPreviousPayloads);
            this.pageCollectSettings2.Controls.Add(this.textBoxFullPayloadName);
            this.pageCollectSettings2.Controls.Add(this.radioAccessoriesEyepiece);
            this.pageCollectSettings2.Controls.Add(this.radioAccessoriesCamera);
            this.pageCollectSettings2.Controls.Add(this.radioAccessoriesNone);
            this.pageCollectSettings2.Controls.Add(this.textBoxOtherAccessories);
            this.pageCollectSettings2.Controls.Add(this.textBoxPayloadNotes);
            this.pageCollectSettings2.Controls.Add(this.label14);
            this.pageCollectSettings2.Controls.Add(this.label12);
            this.pageCollectSettings2.Controls.Add(this.label13);
            this.pageCollectSettings2.Controls.Add(this.label11);
            this.pageCollectSettings2.Controls.Add(this.label22);
            this.pageCollectSettings2.Controls.Add(this.label10);
            this.pageCollectSettings2.Controls.Add(this.comboBoxTelescope);
            this.pageCollectSettings2.Controls.Add(this.buttonSettings2Back);
            this.pageCollectSettings2.Controls.Add(this.buttonSettings2Next);
            this.pageCollectSettings2.Controls.Add(this.label8);
            this.pageCollectSettings2.Location = new System.Drawing.Point(4, 22);
            this.pageCollectSettings2.Name = "pageCollectSettings2";
            this.pageCollectSettings2.Padding = new System.Windows.Forms.Padding(3);
            this.pageCollectSettings2.Size = new System.Drawing.Size(602, 377);
            this.pageCollectSettings2.TabIndex = 7;
            this.pageCollectSettings2.Text = "Settings2";
            this.pageCollectSettings2.UseVisualStyleBackColor = true;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(27, 114);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(95, 13);
            this.label18.TabIndex = 7;
            this.label18.Text = "Other accessories:";
            // 
            // listViewPreviousPayloads
            // 
            this.listViewPreviousPayloads.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listViewPreviousPayloads.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewPreviousPayloads.HideSelection = false;
            this.listViewPreviousPayloads.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.listViewPreviousPayloads.Location = new System.Drawing.Point(30, 268);
            this.listViewPreviousPayloads.MultiSelect = false;
            this.listViewPreviousPayloads.Name = "listViewPreviousPayloads";
            this.listViewPreviousPayloads.Size = new System.Drawing.Size(504, 68);
            this.listViewPreviousPayloads.TabIndex = 15;
            this.listViewPreviousPayloads.UseCompatibleStateImageBehavior = false;
            this.listViewPreviousPayloads.View = System.Windows.Forms.View.Details;
            this.listViewPreviousPayloads.Visible = false;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 600;
            // 
            // textBoxFullPayloadName
            // 
            this.textBoxFullPayloadName.Location = new System.Drawing.Point(128, 186);
            this.textBoxFullPayloadName.Name = "textBoxFullPayloadName";
            this.textBoxFullPayloadName.Size = new System.Drawing.Size(406, 20);
            this.textBoxFullPayloadName.TabIndex = 12;
            // 
            // radioAccessoriesEyepiece
            // 
            this.radioAccessoriesEyepiece.AutoSize = true;
            this.radioAccessoriesEyepiece.Location = new System.Drawing.Point(252, 88);
            this.radioAccessoriesEyepiece.Name = "radioAccessoriesEyepiece";
            this.radioAccessoriesEyepiece.Size = new System.Drawing.Size(69, 17);
            this.radioAccessoriesEyepiece.TabIndex = 6;
            this.radioAccessoriesEyepiece.Text = "Eyepiece";
            this.radioAccessoriesEyepiece.UseVisualStyleBackColor = true;
            this.radioAccessoriesEyepiece.CheckedChanged += new System.EventHandler(this.RadioAccessoriesEyepiece_CheckedChanged);
            // 
            // radioAccessoriesCamera
            // 
            this.radioAccessoriesCamera.AutoSize = true;
            this.radioAccessoriesCamera.Location = new System.Drawing.Point(185, 88);
            this.radioAccessoriesCamera.Name = "radioAccessoriesCamera";
            this.radioAccessoriesCamera.Size = new System.Drawing.Size(61, 17);
            this.radioAccessoriesCamera.TabIndex = 5;
            this.radioAccessoriesCamera.Text = "Camera";
            this.radioAccessoriesCamera.UseVisualStyleBackColor = true;
            this.radioAccessoriesCamera.CheckedChanged += new System.EventHandler(this.RadioAccessoriesCamera_CheckedChanged);
            // 
            // radioAccessoriesNone
            // 
            this.radioAccessoriesNone.AutoSize = true;
            this.radioAccessoriesNone.Location = new System.Drawing.Point(128, 88);
            this.radioAccessoriesNone.Name = "radioAccessoriesNone";
            this.radioAccessoriesNone.Size = new System.Drawing.Size(51, 17);
            this.radioAccessoriesNone.TabIndex = 4;
            this.radioAccessoriesNone.Text = "None";
            this.radioAccessoriesNone.UseVisualStyleBackColor = true;
            this.radioAccessoriesNone.CheckedChanged += new System.EventHandler(this.RadioAccessoriesNone_CheckedChanged);
            // 
            // textBoxOtherAccessories
            // 
            this.textBoxOtherAccessories.Location = new System.Drawing.Point(128, 111);
            this.textBoxOtherAccessories.Name = "textBoxOtherAccessories";
            this.textBoxOtherAccessories.Size = new System.Drawing.Size(197, 20);
            this.textBoxOtherAccessories.TabIndex = 8;
            this.textBoxOtherAccessories.TextChanged += new System.EventHandler(this.TextBoxOtherAccessories_TextChanged);
            // 
            // textBoxPayloadNotes
            // 
            this.textBoxPayloadNotes.Location = new System.Drawing.Point(128, 137);
            this.textBoxPayloadNotes.Name = "textBoxPayloadNotes";
            this.textBoxPayloadNotes.Size = new System.Drawing.Size(197, 20);
            this.textBoxPayloadNotes.TabIndex = 10;
            this.textBoxPayloadNotes.TextChanged += new System.EventHandler(this.TextBoxPayloadNotes_TextChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(27, 189);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(90, 13);
            this.label14.TabIndex = 11;
            this.label14.Text = "Full project name:";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(27, 140);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(38, 13);
            this.label12.TabIndex = 9;
            this.label12.Text = "Notes:";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(27, 90);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(67, 13);
            this.label13.TabIndex = 3;
            this.label13.Text = "Accessories:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(27, 64);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(60, 13);
            this.label11.TabIndex = 1;
            this.label11.Text = "Telescope:";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(125, 209);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(391, 13);
            this.label22.TabIndex = 13;
            this.label22.Text = "Your tuning data will be saved under this name, and can be accessed again later.";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(27, 252);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(144, 13);
            this.label10.TabIndex = 14;
            this.label10.Text = "Or select a previous payload:";
            this.label10.Visible = false;
            // 
            // comboBoxTelescope
            // 
            this.comboBoxTelescope.FormattingEnabled = true;
            this.comboBoxTelescope.Items.AddRange(new object[] {
            "No telescope",
            "CDK12.5",
            "CDK14",
            "CDK17",
            "CDK20",
            "CDK24",
            "DR350",
            "DR500",
            "RC700",
            "WELVARIA",
            "Custom (enter text here)"});
            this.comboBoxTelescope.Location = new System.Drawing.Point(128, 61);
            this.comboBoxTelescope.Name = "comboBoxTelescope";
            this.comboBoxTelescope.Size = new System.Drawing.Size(197, 21);
            this.comboBoxTelescope.TabIndex = 2;
            this.comboBoxTelescope.TextChanged += new System.EventHandler(this.ComboBoxTelescope_TextChanged);
            // 
            // buttonSettings2Back
            // 
            this.buttonSettings2Back.Location = new System.Drawing.Point(440, 348);
            this.buttonSettings2Back.Name = "buttonSettings2Back";
            this.buttonSettings2Back.Size = new System.Drawing.Size(75, 23);
            this.buttonSettings2Back.TabIndex = 16;
            this.buttonSettings2Back.Text = "< Back";
            this.buttonSettings2Back.UseVisualStyleBackColor = true;
            this.buttonSettings2Back.Click += new System.EventHandler(this.ButtonSettings2Back_Click);
            // 
            // buttonSettings2Next
            // 
            this.buttonSettings2Next.Location = new System.Drawing.Point(521, 348);
            this.buttonSettings2Next.Name = "buttonSettings2Next";
            this.buttonSettings2Next.Size = new System.Drawing.Size(75, 23);
            this.buttonSettings2Next.TabIndex = 17;
            this.buttonSettings2Next.Text = "Next >";
            this.buttonSettings2Next.UseVisualStyleBackColor = true;
            this.buttonSettings2Next.Click += new System.EventHandler(this.ButtonSettings2Next_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.label8.Location = new System.Drawing.Point(6, 3);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(227, 25);
            this.label8.TabIndex = 0;
            this.label8.Text = "Describe your payload";
            // 
            // pageCollectSettings3
            // 
            this.pageCollectSettings3.Controls.Add(this.linkLabelDataFormat);
            this.pageCollectSettings3.Controls.Add(this.label15);
            this.pageCollectSettings3.Controls.Add(this.ucGroupPanel2);
            this.pageCollectSettings3.Controls.Add(this.ucGroupPanel1);
            this.pageCollectSettings3.Controls.Add(this.labelEstimatedTimeForAllExperiments);
            this.pageCollectSettings3.Controls.Add(this.buttonAdvancedSettings);
            this.pageCollectSettings3.Controls.Add(this.buttonSettings3Back);
            this.pageCollectSettings3.Controls.Add(this.buttonSettings3Next);
            this.pageCollectSettings3.Controls.Add(this.checkBoxAdaptiveSampling);
            this.pageCollectSettings3.Controls.Add(this.checkBoxPreviewPosition);
            this.pageCollectSettings3.Controls.Add(this.label7);
            this.pageCollectSettings3.Controls.Add(this.textBoxPositions);
            this.pageCollectSettings3.Controls.Add(this.viewer3D);
            this.pageCollectSettings3.Location = new System.Drawing.Point(4, 22);
            this.pageCollectSettings3.Name = "pageCollectSettings3";
            this.pageCollectSettings3.Padding = new System.Windows.Forms.Padding(3);
            this.pageCollectSettings3.Size = new System.Drawing.Size(602, 377);
            this.pageCollectSettings3.TabIndex = 1;
            this.pageCollectSettings3.Text = "Settings3";
            this.pageCollectSettings3.UseVisualStyleBackColor = true;
            // 
            // linkLabelDataFormat
            // 
            this.linkLabelDataFormat.AutoSize = true;
            this.linkLabelDataFormat.Location = new System.Drawing.Point(241, 178);
            this.linkLabelDataFormat.Name = "linkLabelDataFormat";
            this.linkLabelDataFormat.Size = new System.Drawing.Size(62, 13);
            this.linkLabelDataFormat.TabIndex = 13;
            this.linkLabelDataFormat.TabStop = true;
            this.linkLabelDataFormat.Text = "Data format";
            this.linkLabelDataFormat.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDataFormat_LinkClicked);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.label15.Location = new System.Drawing.Point(6, 3);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(240, 25);
            this.label15.TabIndex = 12;
            this.label15.Text = "Select positions to scan";
            // 
            // ucGroupPanel2
            // 
            this.ucGroupPanel2.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ucGroupPanel2.CaptionText = "Scan density";
            this.ucGroupPanel2.Controls.Add(this.radioScanQuick);
            this.ucGroupPanel2.Controls.Add(this.radioScanNormal);
            this.ucGroupPanel2.Controls.Add(this.radioScanThorough);
            this.ucGroupPanel2.Location = new System.Drawing.Point(161, 46);
            this.ucGroupPanel2.Name = "ucGroupPanel2";
            this.ucGroupPanel2.Padding = new System.Windows.Forms.Padding(3);
            this.ucGroupPanel2.Size = new System.Drawing.Size(142, 95);
            this.ucGroupPanel2.TabIndex = 11;
            // 
            // radioScanQuick
            // 
            this.radioScanQuick.AutoSize = true;
            this.radioScanQuick.Location = new System.Drawing.Point(6, 23);
            this.radioScanQuick.Name = "radioScanQuick";
            this.radioScanQuick.Size = new System.Drawing.Size(53, 17);
            this.radioScanQuick.TabIndex = 0;
            this.radioScanQuick.Text = "Quick";
            this.radioScanQuick.UseVisualStyleBackColor = true;
            this.radioScanQuick.CheckedChanged += new System.EventHandler(this.RadioScanQuick_CheckedChanged);
            // 
            // radioScanNormal
            // 
            this.radioScanNormal.AutoSize = true;
            this.radioScanNormal.Checked = true;
            this.radioScanNormal.Location = new System.Drawing.Point(6, 46);
            this.radioScanNormal.Name = "radioScanNormal";
            this.radioScanNormal.Size = new System.Drawing.Size(58, 17);
            this.radioScanNormal.TabIndex = 0;
            this.radioScanNormal.TabStop = true;
            this.radioScanNormal.Text = "Normal";
            this.radioScanNormal.UseVisualStyleBackColor = true;
            this.radioScanNormal.CheckedChanged += new System.EventHandler(this.RadioScanNormal_CheckedChanged);
            // 
            // radioScanThorough
            // 
            this.radioScanThorough.AutoSize = true;
            this.radioScanThorough.Location = new System.Drawing.Point(6, 69);
            this.radioScanThorough.Name = "radioScanThorough";
            this.radioScanThorough.Size = new System.Drawing.Size(71, 17);
            this.radioScanThorough.TabIndex = 0;
            this.radioScanThorough.Text = "Thorough";
            this.radioScanThorough.UseVisualStyleBackColor = true;
            this.radioScanThorough.CheckedChanged += new System.EventHandler(this.RadioScanThorough_CheckedChanged);
            // 
            // ucGroupPanel1
            // 
            this.ucGroupPanel1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ucGroupPanel1.CaptionText = "Axes to scan";
            this.ucGroupPanel1.Controls.Add(this.radioScanBothAxes);
            this.ucGroupPanel1.Controls.Add(this.radioScanAxis1Only);
            this.ucGroupPanel1.Controls.Add(this.radioScanAxis0Only);
            this.ucGroupPanel1.Location = new System.Drawing.Point(12, 46);
            this.ucGroupPanel1.Name = "ucGroupPanel1";
            this.ucGroupPanel1.Padding = new System.Windows.Forms.Padding(3);
            this.ucGroupPanel1.Size = new System.Drawing.Size(142, 95);
            this.ucGroupPanel1.TabIndex = 10;
            // 
            // radioScanBothAxes
            // 
            this.radioScanBothAxes.AutoSize = true;
            this.radioScanBothAxes.Checked = true;
            this.radioScanBothAxes.Location = new System.Drawing.Point(6, 23);
            this.radioScanBothAxes.Name = "radioScanBothAxes";
            this.radioScanBothAxes.Size = new System.Drawing.Size(72, 17);
            this.radioScanBothAxes.TabIndex = 0;
            this.radioScanBothAxes.TabStop = true;
            this.radioScanBothAxes.Text = "Both axes";
            this.radioScanBothAxes.UseVisualStyleBackColor = true;
            this.radioScanBothAxes.CheckedChanged += new System.EventHandler(this.RadioScanBothAxes_CheckedChanged);
            // 
            // radioScanAxis1Only
            // 
            this.radioScanAxis1Only.AutoSize = true;
            this.radioScanAxis1Only.Location = new System.Drawing.Point(6, 69);
            this.radioScanAxis1Only.Name = "radioScanAxis1Only";
            this.radioScanAxis1Only.Size = new System.Drawing.Size(79, 17);
            this.radioScanAxis1Only.TabIndex = 0;
            this.radioScanAxis1Only.Text = "{axis1} only";
            this.radioScanAxis1Only.UseVisualStyleBackColor = true;
            this.radioScanAxis1Only.CheckedChanged += new System.EventHandler(this.RadioScanAxis1Only_CheckedChanged);
            // 
            // radioScanAxis0Only
            // 
            this.radioScanAxis0Only.AutoSize = true;
            this.radioScanAxis0Only.Location = new System.Drawing.Point(6, 46);
            this.radioScanAxis0Only.Name = "radioScanAxis0Only";
            this.radioScanAxis0Only.Size = new System.Drawing.Size(79, 17);
            this.radioScanAxis0Only.TabIndex = 0;
            this.radioScanAxis0Only.Text = "{axis0} only";
            this.radioScanAxis0Only.UseVisualStyleBackColor = true;
            this.radioScanAxis0Only.CheckedChanged += new System.EventHandler(this.RadioScanAxis0Only_CheckedChanged);
            // 
            // labelEstimatedTimeForAllExperiments
            // 
            this.labelEstimatedTimeForAllExperiments.AutoSize = true;
            this.labelEstimatedTimeForAllExperiments.Location = new System.Drawing.Point(9, 353);
            this.labelEstimatedTimeForAllExperiments.Name = "labelEstimatedTimeForAllExperiments";
            this.labelEstimatedTimeForAllExperiments.Size = new System.Drawing.Size(75, 13);
            this.labelEstimatedTimeForAllExperiments.TabIndex = 9;
            this.labelEstimatedTimeForAllExperiments.Text = "Estimated time";
            this.labelEstimatedTimeForAllExperiments.Visible = false;
            // 
            // buttonAdvancedSettings
            // 
            this.buttonAdvancedSettings.Location = new System.Drawing.Point(270, 348);
            this.buttonAdvancedSettings.Name = "buttonAdvancedSettings";
            this.buttonAdvancedSettings.Size = new System.Drawing.Size(153, 23);
            this.buttonAdvancedSettings.TabIndex = 8;
            this.buttonAdvancedSettings.Text = "Advanced settings";
            this.buttonAdvancedSettings.UseVisualStyleBackColor = true;
            this.buttonAdvancedSettings.Click += new System.EventHandler(this.buttonAdvancedSettings_Click);
            // 
            // buttonSettings3Back
            // 
            this.buttonSettings3Back.Location = new System.Drawing.Point(440, 348);
            this.buttonSettings3Back.Name = "buttonSettings3Back";
            this.buttonSettings3Back.Size = new System.Drawing.Size(75, 23);
            this.buttonSettings3Back.TabIndex = 8;
            this.buttonSettings3Back.Text = "< Back";
            this.buttonSettings3Back.UseVisualStyleBackColor = true;
            this.buttonSettings3Back.Click += new System.EventHandler(this.ButtonSettings3Back_Click);
            // 
            // buttonSettings3Next
            // 
            this.buttonSettings3Next.Location = new System.Drawing.Point(521, 348);
            this.buttonSettings3Next.Name = "buttonSettings3Next";
            this.buttonSettings3Next.Size = new System.Drawing.Size(75, 23);
            this.buttonSettings3Next.TabIndex = 8;
            this.buttonSettings3Next.Text = "Next >";
            this.buttonSettings3Next.UseVisualStyleBackColor = true;
            this.buttonSettings3Next.Click += new System.EventHandler(this.ButtonSettings3Next_Click);
            // 
            // checkBoxAdaptiveSampling
            // 
            this.checkBoxAdaptiveSampling.AutoSize = true;
            this.checkBoxAdaptiveSampling.Checked = true;
            this.checkBoxAdaptiveSampling.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAdaptiveSampling.Location = new System.Drawing.Point(161, 147);
            this.checkBoxAdaptiveSampling.Name = "checkBoxAdaptiveSampling";
            this.checkBoxAdaptiveSampling.Size = new System.Drawing.Size(112, 17);
            this.checkBoxAdaptiveSampling.TabIndex = 7;
            this.checkBoxAdaptiveSampling.Text = "Adaptive sampling";
            this.checkBoxAdaptiveSampling.UseVisualStyleBackColor = true;
            this.checkBoxAdaptiveSampling.CheckedChanged += new System.EventHandler(this.checkBoxAdaptiveSampling_CheckedChanged);
            // 
            // checkBoxPreviewPosition
            // 
            this.checkBoxPreviewPosition.AutoSize = true;
            this.checkBoxPreviewPosition.Location = new System.Drawing.Point(12, 317);
            this.checkBoxPreviewPosition.Name = "checkBoxPreviewPosition";
            this.checkBoxPreviewPosition.Size = new System.Drawing.Size(280, 17);
            this.checkBoxPreviewPosition.TabIndex = 7;
            this.checkBoxPreviewPosition.Text = "Show preview of selected position (click line to select)";
            this.checkBoxPreviewPosition.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 178);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(52, 13);
            this.label7.TabIndex = 1;
            this.label7.Text = "Positions:";
            // 
            // textBoxPositions
            // 
            this.textBoxPositions.Location = new System.Drawing.Point(11, 194);
            this.textBoxPositions.Multiline = true;
            this.textBoxPositions.Name = "textBoxPositions";
            this.textBoxPositions.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxPositions.Size = new System.Drawing.Size(292, 117);
            this.textBoxPositions.TabIndex = 1;
            this.textBoxPositions.Text = "180, 50, 1, 100, 2, 1250\r\n180, 50, 0, 100, 2, 1250\r\n180, 50, 0, 100, 20, 1250\r\n180," +
    " 15, 0, 100, 2, 1250\r\n180, 85, 0, 100, 2, 1250\r\n270, 50, 0, 100, 2, 1250";
            this.textBoxPositions.WordWrap = false;
            this.textBoxPositions.TextChanged += new System.EventHandler(this.TextBoxPositions_TextChanged);
            // 
            // viewer3D
            // 
            this.viewer3D.BackColor = System.Drawing.Color.Black;
            this.viewer3D.LastFrameDrawTime = System.TimeSpan.Parse("00:00:00.0000768");
            this.viewer3D.Location = new System.Drawing.Point(320, 46);
            this.viewer3D.LookAtX = 0D;
            this.viewer3D.LookAtY = 0D;
            this.viewer3D.LookAtZ = 0D;
            this.viewer3D.Name = "viewer3D";
            this.viewer3D.NumFramesDrawn = 987;
            this.viewer3D.Size = new System.Drawing.Size(278, 265);
            this.viewer3D.TabIndex = 3;
            this.viewer3D.UseOrthographicProjection = false;
            this.viewer3D.VSync = false;
            this.viewer3D.Paint += new System.Windows.Forms.PaintEventHandler(this.Viewer3D_Paint);
            // 
            // pageCollect
            // 
            this.pageCollect.Controls.Add(this.labelPositionMayBeWrong);
            this.pageCollect.Controls.Add(this.sweepProgressReportControl);
            this.pageCollect.Controls.Add(this.panelViewer3dPlaceholder);
            this.pageCollect.Controls.Add(this.buttonCollectBack);
            this.pageCollect.Controls.Add(this.buttonCollectNext);
            this.pageCollect.Controls.Add(this.label16);
            this.pageCollect.Controls.Add(this.labelElapsedTime);
            this.pageCollect.Controls.Add(this.labelAllSweepProgress);
            this.pageCollect.Controls.Add(this.buttonBegin);
            this.pageCollect.Controls.Add(this.buttonStopCollection);
            this.pageCollect.Controls.Add(this.progressBarTotalProgress);
            this.pageCollect.Location = new System.Drawing.Point(4, 22);
            this.pageCollect.Name = "pageCollect";
            this.pageCollect.Padding = new System.Windows.Forms.Padding(3);
            this.pageCollect.Size = new System.Drawing.Size(602, 377);
            this.pageCollect.TabIndex = 2;
            this.pageCollect.Text = "Collect";
            this.pageCollect.UseVisualStyleBackColor = true;
            // 
            // labelPositionMayBeWrong
            // 
            this.labelPositionMayBeWrong.AutoSize = true;
            this.labelPositionMayBeWrong.BackColor = System.Drawing.Color.Maroon;
            this.labelPositionMayBeWrong.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F);
            this.labelPositionMayBeWrong.ForeColor = System.Drawing.Color.White;
            this.labelPositionMayBeWrong.Location = new System.Drawing.Point(319, 280);
            this.labelPositionMayBeWrong.Name = "labelPositionMayBeWrong";
            this.labelPositionMayBeWrong.Padding = new System.Windows.Forms.Padding(3);
            this.labelPositionMayBeWrong.Size = new System.Drawing.Size(220, 42);
            this.labelPositionMayBeWrong.TabIndex = 9;
            this.labelPositionMayBeWrong.Text = "Displayed position not accurate\r\nuntil homing is complete";
            this.labelPositionMayBeWrong.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelPositionMayBeWrong.Visible = false;
            // 
            // sweepProgressReportControl
            // 
            this.sweepProgressReportControl.AutoScroll = true;
            this.sweepProgressReportControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.sweepProgressReportControl.Location = new System.Drawing.Point(6, 71);
            this.sweepProgressReportControl.Name = "sweepProgressReportControl";
            this.sweepProgressReportControl.ProgressReport = null;
            this.sweepProgressReportControl.Size = new System.Drawing.Size(310, 250);
            this.sweepProgressReportControl.TabIndex = 13;
            // 
            // panelViewer3dPlaceholder
            // 
            this.panelViewer3dPlaceholder.Location = new System.Drawing.Point(320, 46);
            this.panelViewer3dPlaceholder.Name = "panelViewer3dPlaceholder";
            this.panelViewer3dPlaceholder.Size = new System.Drawing.Size(278, 265);
            this.panelViewer3dPlaceholder.TabIndex = 12;
            this.panelViewer3dPlaceholder.Visible = false;
            // 
            // buttonCollectBack
            // 
            this.buttonCollectBack.Location = new System.Drawing.Point(440, 348);
            this.buttonCollectBack.Name = "buttonCollectBack";
            this.buttonCollectBack.Size = new System.Drawing.Size(75, 23);
            this.buttonCollectBack.TabIndex = 11;
            this.buttonCollectBack.Text = "< Back";
            this.buttonCollectBack.UseVisualStyleBackColor = true;
            this.buttonCollectBack.Click += new System.EventHandler(this.ButtonCollectBack_Click);
            // 
            // buttonCollectNext
            // 
            this.buttonCollectNext.Location = new System.Drawing.Point(521, 348);
            this.buttonCollectNext.Name = "buttonCollectNext";
            this.buttonCollectNext.Size = new System.Drawing.Size(75, 23);
            this.buttonCollectNext.TabIndex = 11;
            this.buttonCollectNext.Text = "Next >";
            this.buttonCollectNext.UseVisualStyleBackColor = true;
            this.buttonCollectNext.Click += new System.EventHandler(this.ButtonCollectNext_Click);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.label16.Location = new System.Drawing.Point(6, 3);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(256, 25);
            this.label16.TabIndex = 10;
            this.label16.Text = "Perform frequency sweep";
            // 
            // labelElapsedTime
            // 
            this.labelElapsedTime.AutoSize = true;
            this.labelElapsedTime.Location = new System.Drawing.Point(198, 353);
            this.labelElapsedTime.Name = "labelElapsedTime";
            this.labelElapsedTime.Size = new System.Drawing.Size(118, 13);
            this.labelElapsedTime.TabIndex = 9;
            this.labelElapsedTime.Text = "Elapsed time: {elapsed}";
            // 
            // labelAllSweepProgress
            // 
            this.labelAllSweepProgress.AutoSize = true;
            this.labelAllSweepProgress.Location = new System.Drawing.Point(6, 353);
            this.labelAllSweepProgress.Name = "labelAllSweepProgress";
            this.labelAllSweepProgress.Size = new System.Drawing.Size(16, 13);
            this.labelAllSweepProgress.TabIndex = 9;
            this.labelAllSweepProgress.Text = "---";
            // 
            // buttonBegin
            // 
            this.buttonBegin.Location = new System.Drawing.Point(6, 42);
            this.buttonBegin.Name = "buttonBegin";
            this.buttonBegin.Size = new System.Drawing.Size(152, 23);
            this.buttonBegin.TabIndex = 2;
            this.buttonBegin.Text = "Begin";
            this.buttonBegin.UseVisualStyleBackColor = true;
            this.buttonBegin.Click += new System.EventHandler(this.ButtonBegin_Click);
            // 
            // buttonStopCollection
            // 
            this.buttonStopCollection.Location = new System.Drawing.Point(164, 42);
            this.buttonStopCollection.Name = "buttonStopCollection";
            this.buttonStopCollection.Size = new System.Drawing.Size(152, 23);
            this.buttonStopCollection.TabIndex = 2;
            this.buttonStopCollection.Text = "Stop";
            this.buttonStopCollection.UseVisualStyleBackColor = true;
            this.buttonStopCollection.Click += new System.EventHandler(this.ButtonStopCollection_Click);
            // 
            // progressBarTotalProgress
            // 
            this.progressBarTotalProgress.Location = new System.Drawing.Point(6, 327);
            this.progressBarTotalProgress.Name = "progressBarTotalProgress";
            this.progressBarTotalProgress.Size = new System.Drawing.Size(308, 23);
            this.progressBarTotalProgress.TabIndex = 6;
            // 
            // pageAnalyze
            // 
            this.pageAnalyze.Controls.Add(this.label17);
            this.pageAnalyze.Controls.Add(this.panelOptimizeAndSend);
            this.pageAnalyze.Controls.Add(this.buttonAnalysisDone);
            this.pageAnalyze.Location = new System.Drawing.Point(4, 22);
            this.pageAnalyze.Name = "pageAnalyze";
            this.pageAnalyze.Padding = new System.Windows.Forms.Padding(3);
            this.pageAnalyze.Size = new System.Drawing.Size(602, 377);
            this.pageAnalyze.TabIndex = 3;
            this.pageAnalyze.Text = "Analyze";
            this.pageAnalyze.UseVisualStyleBackColor = true;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.label17.Location = new System.Drawing.Point(6, 3);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(258, 25);
            this.label17.TabIndex = 11;
            this.label17.Text = "Analyze frequency sweep";
            // 
            // panelOptimizeAndSend
            // 
            this.panelOptimizeAndSend.Controls.Add(this.menuButtonSendToMount);
            this.panelOptimizeAndSend.Controls.Add(this.progressReportAxis1Analysis);
            this.panelOptimizeAndSend.Controls.Add(this.progressReportAxis0Analysis);
            this.panelOptimizeAndSend.Controls.Add(this.panelAnalysisAdvancedControls);
            this.panelOptimizeAndSend.Location = new System.Drawing.Point(6, 42);
            this.panelOptimizeAndSend.Name = "panelOptimizeAndSend";
            this.panelOptimizeAndSend.Size = new System.Drawing.Size(579, 286);
            this.panelOptimizeAndSend.TabIndex = 8;
            // 
            // menuButtonSendToMount
            // 
            this.menuButtonSendToMount.Location = new System.Drawing.Point(5, 114);
            this.menuButtonSendToMount.Name = "menuButtonSendToMount";
            this.menuButtonSendToMount.Size = new System.Drawing.Size(276, 46);
            this.menuButtonSendToMount.TabIndex = 6;
            this.menuButtonSendToMount.Text = "Send tuning parameters to mount";
            this.menuButtonSendToMount.UseVisualStyleBackColor = true;
            this.menuButtonSendToMount.Click += new System.EventHandler(this.menuButtonSendToMount_Click);
            // 
            // progressReportAxis1Analysis
            // 
            this.progressReportAxis1Analysis.DetailText = "(No data to analyze)";
            this.progressReportAxis1Analysis.Location = new System.Drawing.Point(5, 62);
            this.progressReportAxis1Analysis.Name = "progressReportAxis1Analysis";
            this.progressReportAxis1Analysis.ProgressPercent = 0;
            this.progressReportAxis1Analysis.ProgressReportItem = null;
            this.progressReportAxis1Analysis.ProgressState = TalviRen.Scripting.ProgressReportItemState.Pending;
            this.progressReportAxis1Analysis.ShowProgress = false;
            this.progressReportAxis1Analysis.Size = new System.Drawing.Size(276, 46);
            this.progressReportAxis1Analysis.TabIndex = 5;
            this.progressReportAxis1Analysis.TabStop = false;
            this.progressReportAxis1Analysis.TopText = "Analyze Axis 1 data";
            // 
            // progressReportAxis0Analysis
            // 
            this.progressReportAxis0Analysis.DetailText = "(No data to analyze)";
            this.progressReportAxis0Analysis.Location = new System.Drawing.Point(5, 10);
            this.progressReportAxis0Analysis.Name = "progressReportAxis0Analysis";
            this.progressReportAxis0Analysis.ProgressPercent = 0;
            this.progressReportAxis0Analysis.ProgressReportItem = null;
            this.progressReportAxis0Analysis.ProgressState = TalviRen.Scripting.ProgressReportItemState.Pending;
            this.progressReportAxis0Analysis.ShowProgress = false;
            this.progressReportAxis0Analysis.Size = new System.Drawing.Size(276, 46);
            this.progressReportAxis0Analysis.TabIndex = 5;
            this.progressReportAxis0Analysis.TabStop = false;
            this.progressReportAxis0Analysis.TopText = "Analyze Axis 0 data";
            // 
            // panelAnalysisAdvancedControls
            // 
            this.panelAnalysisAdvancedControls.Controls.Add(this.labelAxis1PosError);
            this.panelAnalysisAdvancedControls.Controls.Add(this.labelAxis0PosError);
            this.panelAnalysisAdvancedControls.Controls.Add(this.labelAxis1OptimizeStatus);
            this.panelAnalysisAdvancedControls.Controls.Add(this.buttonOptimizeAxis1);
            this.panelAnalysisAdvancedControls.Controls.Add(this.labelAxis0OptimizeStatus);
            this.panelAnalysisAdvancedControls.Controls.Add(this.buttonAxis1MotorOff);
            this.panelAnalysisAdvancedControls.Controls.Add(this.buttonSendAxis1);
            this.panelAnalysisAdvancedControls.Controls.Add(this.buttonAxis0MotorOff);
            this.panelAnalysisAdvancedControls.Controls.Add(this.buttonSendAxis0);
            this.panelAnalysisAdvancedControls.Controls.Add(this.buttonAxis1MotorOn);
            this.panelAnalysisAdvancedControls.Controls.Add(this.buttonAxis1Bump);
            this.panelAnalysisAdvancedControls.Controls.Add(this.buttonAxis0Bump);
            this.panelAnalysisAdvancedControls.Controls.Add(this.buttonAxis0MotorOn);
            this.panelAnalysisAdvancedControls.Controls.Add(this.buttonOptimizeAxis0);
            this.panelAnalysisAdvancedControls.Location = new System.Drawing.Point(298, 10);
            this.panelAnalysisAdvancedControls.Name = "panelAnalysisAdvancedControls";
            this.panelAnalysisAdvancedControls.Size = new System.Drawing.Size(278, 234);
            this.panelAnalysisAdvancedControls.TabIndex = 4;
            this.panelAnalysisAdvancedControls.Visible = false;
            // 
            // labelAxis1PosError
            // 
            this.labelAxis1PosError.AutoSize = true;
            this.labelAxis1PosError.Location = new System.Drawing.Point(3, 153);
            this.labelAxis1PosError.Name = "labelAxis1PosError";
            this.labelAxis1PosError.Size = new System.Drawing.Size(13, 13);
            this.labelAxis1PosError.TabIndex = 3;
            this.labelAxis1PosError.Text = "0";
            // 
            // labelAxis0PosError
            // 
            this.labelAxis0PosError.AutoSize = true;
            this.labelAxis0PosError.Location = new System.Drawing.Point(3, 69);
            this.labelAxis0PosError.Name = "labelAxis0PosError";
            this.labelAxis0PosError.Size = new System.Drawing.Size(13, 13);
            this.labelAxis0PosError.TabIndex = 3;
            this.labelAxis0PosError.Text = "0";
            // 
            // labelAxis1OptimizeStatus
            // 
            this.labelAxis1OptimizeStatus.AutoSize = true;
            this.labelAxis1OptimizeStatus.Location = new System.Drawing.Point(146, 192);
            this.labelAxis1OptimizeStatus.Name = "labelAxis1OptimizeStatus";
            this.labelAxis1OptimizeStatus.Size = new System.Drawing.Size(96, 13);
            this.labelAxis1OptimizeStatus.TabIndex = 3;
            this.labelAxis1OptimizeStatus.Text = "No data to analyze";
            // 
            // buttonOptimizeAxis1
            // 
            this.buttonOptimizeAxis1.Enabled = false;
            this.buttonOptimizeAxis1.Location = new System.Drawing.Point(6, 98);
            this.buttonOptimizeAxis1.Name = "buttonOptimizeAxis1";
            this.buttonOptimizeAxis1.Size = new System.Drawing.Size(152, 23);
            this.buttonOptimizeAxis1.TabIndex = 2;
            this.buttonOptimizeAxis1.Text = "Optimize {axis1}";
            this.buttonOptimizeAxis1.UseVisualStyleBackColor = true;
            this.buttonOptimizeAxis1.Click += new System.EventHandler(this.ButtonOptimizeAxis1_Click);
            // 
            // labelAxis0OptimizeStatus
            // 
            this.labelAxis0OptimizeStatus.AutoSize = true;
            this.labelAxis0OptimizeStatus.Location = new System.Drawing.Point(3, 192);
            this.labelAxis0OptimizeStatus.Name = "labelAxis0OptimizeStatus";
            this.labelAxis0OptimizeStatus.Size = new System.Drawing.Size(96, 13);
            this.labelAxis0OptimizeStatus.TabIndex = 3;
            this.labelAxis0OptimizeStatus.Text = "No data to analyze";
            // 
            // buttonAxis1MotorOff
            // 
            this.buttonAxis1MotorOff.Location = new System.Drawing.Point(96, 127);
            this.buttonAxis1MotorOff.Name = "buttonAxis1MotorOff";
            this.buttonAxis1MotorOff.Size = new System.Drawing.Size(84, 23);
            this.buttonAxis1MotorOff.TabIndex = 2;
            this.buttonAxis1MotorOff.Text = "Motor off";
            this.buttonAxis1MotorOff.UseVisualStyleBackColor = true;
            this.buttonAxis1MotorOff.Click += new System.EventHandler(this.ButtonAxis1MotorOff_Click);
            // 
            // buttonSendAxis1
            // 
            this.buttonSendAxis1.Enabled = false;
            this.buttonSendAxis1.Location = new System.Drawing.Point(150, 208);
            this.buttonSendAxis1.Name = "buttonSendAxis1";
            this.buttonSendAxis1.Size = new System.Drawing.Size(120, 23);
            this.buttonSendAxis1.TabIndex = 2;
            this.buttonSendAxis1.Text = "Send tuning to Axis1";
            this.buttonSendAxis1.UseVisualStyleBackColor = true;
            this.buttonSendAxis1.Click += new System.EventHandler(this.ButtonSendAxis1_Click);
            // 
            // buttonAxis0MotorOff
            // 
            this.buttonAxis0MotorOff.Location = new System.Drawing.Point(96, 43);
            this.buttonAxis0MotorOff.Name = "buttonAxis0MotorOff";
            this.buttonAxis0MotorOff.Size = new System.Drawing.Size(84, 23);
            this.buttonAxis0MotorOff.TabIndex = 2;
            this.buttonAxis0MotorOff.Text = "Motor off";
            this.buttonAxis0MotorOff.UseVisualStyleBackColor = true;
            this.buttonAxis0MotorOff.Click += new System.EventHandler(this.ButtonAxis0MotorOff_Click);
            // 
            // buttonSendAxis0
            // 
            this.buttonSendAxis0.Enabled = false;
            this.buttonSendAxis0.Location = new System.Drawing.Point(6, 208);
            this.buttonSendAxis0.Name = "buttonSendAxis0";
            this.buttonSendAxis0.Size = new System.Drawing.Size(120, 23);
            this.buttonSendAxis0.TabIndex = 2;
            this.buttonSendAxis0.Text = "Send tuning to Axis0";
            this.buttonSendAxis0.UseVisualStyleBackColor = true;
            this.buttonSendAxis0.Click += new System.EventHandler(this.ButtonSendAxis0_Click);
            // 
            // buttonAxis1MotorOn
            // 
            this.buttonAxis1MotorOn.Location = new System.Drawing.Point(6, 127);
            this.buttonAxis1MotorOn.Name = "buttonAxis1MotorOn";
            this.buttonAxis1MotorOn.Size = new System.Drawing.Size(84, 23);
            this.buttonAxis1MotorOn.TabIndex = 2;
            this.buttonAxis1MotorOn.Text = "Motor on";
            this.buttonAxis1MotorOn.UseVisualStyleBackColor = true;
            this.buttonAxis1MotorOn.Click += new System.EventHandler(this.ButtonAxis1MotorOn_Click);
            // 
            // buttonAxis1Bump
            // 
            this.buttonAxis1Bump.Location = new System.Drawing.Point(186, 127);
            this.buttonAxis1Bump.Name = "buttonAxis1Bump";
            this.buttonAxis1Bump.Size = new System.Drawing.Size(84, 23);
            this.buttonAxis1Bump.TabIndex = 2;
            this.buttonAxis1Bump.Text = "Bump";
            this.buttonAxis1Bump.UseVisualStyleBackColor = true;
            this.buttonAxis1Bump.Click += new System.EventHandler(this.ButtonAxis1Bump_Click);
            // 
            // buttonAxis0Bump
            // 
            this.buttonAxis0Bump.Location = new System.Drawing.Point(186, 43);
            this.buttonAxis0Bump.Name = "buttonAxis0Bump";
            this.buttonAxis0Bump.Size = new System.Drawing.Size(84, 23);
            this.buttonAxis0Bump.TabIndex = 2;
            this.buttonAxis0Bump.Text = "Bump";
            this.buttonAxis0Bump.UseVisualStyleBackColor = true;
            this.buttonAxis0Bump.Click += new System.EventHandler(this.ButtonAxis0Bump_Click);
            // 
            // buttonAxis0MotorOn
            // 
            this.buttonAxis0MotorOn.Location = new System.Drawing.Point(6, 43);
            this.buttonAxis0MotorOn.Name = "buttonAxis0MotorOn";
            this.buttonAxis0MotorOn.Size = new System.Drawing.Size(84, 23);
            this.buttonAxis0MotorOn.TabIndex = 2;
            this.buttonAxis0MotorOn.Text = "Motor on";
            this.buttonAxis0MotorOn.UseVisualStyleBackColor = true;
            this.buttonAxis0MotorOn.Click += new System.EventHandler(this.ButtonAxis0MotorOn_Click);
            // 
            // buttonOptimizeAxis0
            // 
            this.buttonOptimizeAxis0.Enabled = false;
            this.buttonOptimizeAxis0.Location = new System.Drawing.Point(6, 14);
            this.buttonOptimizeAxis0.Name = "buttonOptimizeAxis0";
            this.buttonOptimizeAxis0.Size = new System.Drawing.Size(152, 23);
            this.buttonOptimizeAxis0.TabIndex = 2;
            this.buttonOptimizeAxis0.Text = "Optimize {axis0}";
            this.buttonOptimizeAxis0.UseVisualStyleBackColor = true;
            this.buttonOptimizeAxis0.Click += new System.EventHandler(this.ButtonOptimizeAxis0_Click);
            // 
            // buttonAnalysisDone
            // 
            this.buttonAnalysisDone.Location = new System.Drawing.Point(501, 334);
            this.buttonAnalysisDone.Name = "buttonAnalysisDone";
            this.buttonAnalysisDone.Size = new System.Drawing.Size(84, 23);
            this.buttonAnalysisDone.TabIndex = 2;
            this.buttonAnalysisDone.Text = "Done";
            this.buttonAnalysisDone.UseVisualStyleBackColor = true;
            this.buttonAnalysisDone.Click += new System.EventHandler(this.ButtonAnalysisDone_Click);
            // 
            // pageError
            // 
            this.pageError.Controls.Add(this.buttonErrorDone);
            this.pageError.Controls.Add(this.textBoxError);
            this.pageError.Controls.Add(this.label19);
            this.pageError.Location = new System.Drawing.Point(4, 22);
            this.pageError.Name = "pageError";
            this.pageError.Padding = new System.Windows.Forms.Padding(3);
            this.pageError.Size = new System.Drawing.Size(602, 377);
            this.pageError.TabIndex = 4;
            this.pageError.Text = "Error";
            this.pageError.UseVisualStyleBackColor = true;
            // 
            // buttonErrorDone
            // 
            this.buttonErrorDone.Location = new System.Drawing.Point(512, 348);
            this.buttonErrorDone.Name = "buttonErrorDone";
            this.buttonErrorDone.Size = new System.Drawing.Size(84, 23);
            this.buttonErrorDone.TabIndex = 7;
            this.buttonErrorDone.Text = "Done";
            this.buttonErrorDone.UseVisualStyleBackColor = true;
            this.buttonErrorDone.Click += new System.EventHandler(this.buttonErrorDone_Click);
            // 
            // textBoxError
            // 
            this.textBoxError.Location = new System.Drawing.Point(11, 31);
            this.textBoxError.Multiline = true;
            this.textBoxError.Name = "textBoxError";
            this.textBoxError.Size = new System.Drawing.Size(585, 311);
            this.textBoxError.TabIndex = 6;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.label19.Location = new System.Drawing.Point(6, 3);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(59, 25);
            this.label19.TabIndex = 2;
            this.label19.Text = "Error";
            // 
            // pageBackup
            // 
            this.pageBackup.Controls.Add(this.linkLabelNavigateToBackupDirectory);
            this.pageBackup.Controls.Add(this.labelBackupStatus);
            this.pageBackup.Controls.Add(this.textBoxBackupAxis1Filename);
            this.pageBackup.Controls.Add(this.buttonStartBackup);
            this.pageBackup.Controls.Add(this.buttonBackupAxis1Browse);
            this.pageBackup.Controls.Add(this.textBoxBackupAxis0Filename);
            this.pageBackup.Controls.Add(this.buttonBackupAxis0Browse);
            this.pageBackup.Controls.Add(this.label26);
            this.pageBackup.Controls.Add(this.buttonBackupPageBack);
            this.pageBackup.Controls.Add(this.label25);
            this.pageBackup.Controls.Add(this.label24);
            this.pageBackup.Location = new System.Drawing.Point(4, 22);
            this.pageBackup.Name = "pageBackup";
            this.pageBackup.Padding = new System.Windows.Forms.Padding(3);
            this.pageBackup.Size = new System.Drawing.Size(602, 377);
            this.pageBackup.TabIndex = 5;
            this.pageBackup.Text = "Backup";
            this.pageBackup.UseVisualStyleBackColor = true;
            // 
            // linkLabelNavigateToBackupDirectory
            // 
            this.linkLabelNavigateToBackupDirectory.AutoSize = true;
            this.linkLabelNavigateToBackupDirectory.Location = new System.Drawing.Point(206, 284);
            this.linkLabelNavigateToBackupDirectory.Name = "linkLabelNavigateToBackupDirectory";
            this.linkLabelNavigateToBackupDirectory.Size = new System.Drawing.Size(144, 13);
            this.linkLabelNavigateToBackupDirectory.TabIndex = 18;
            this.linkLabelNavigateToBackupDirectory.TabStop = true;
            this.linkLabelNavigateToBackupDirectory.Text = "Navigate to backup directory";
            this.linkLabelNavigateToBackupDirectory.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelNavigateToBackupDirectory_LinkClicked);
            // 
            // labelBackupStatus
            // 
            this.labelBackupStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelBackupStatus.Location = new System.Drawing.Point(209, 251);
            this.labelBackupStatus.Name = "labelBackupStatus";
            this.labelBackupStatus.Padding = new System.Windows.Forms.Padding(3);
            this.labelBackupStatus.Size = new System.Drawing.Size(168, 24);
            this.labelBackupStatus.TabIndex = 17;
            this.labelBackupStatus.Text = "Waiting to begin";
            this.labelBackupStatus.Visible = false;
            // 
            // textBoxBackupAxis1Filename
            // 
            this.textBoxBackupAxis1Filename.Location = new System.Drawing.Point(33, 165);
            this.textBoxBackupAxis1Filename.Name = "textBoxBackupAxis1Filename";
            this.textBoxBackupAxis1Filename.Size = new System.Drawing.Size(422, 20);
            this.textBoxBackupAxis1Filename.TabIndex = 16;
            // 
            // buttonStartBackup
            // 
            this.buttonStartBackup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonStartBackup.Location = new System.Drawing.Point(209, 207);
            this.buttonStartBackup.Name = "buttonStartBackup";
            this.buttonStartBackup.Size = new System.Drawing.Size(168, 41);
            this.buttonStartBackup.TabIndex = 15;
            this.buttonStartBackup.Text = "Start backup";
            this.buttonStartBackup.UseVisualStyleBackColor = true;
            this.buttonStartBackup.Click += new System.EventHandler(this.buttonStartBackup_Click);
            // 
            // buttonBackupAxis1Browse
            // 
            this.buttonBackupAxis1Browse.Location = new System.Drawing.Point(461, 164);
            this.buttonBackupAxis1Browse.Name = "buttonBackupAxis1Browse";
            this.buttonBackupAxis1Browse.Size = new System.Drawing.Size(75, 23);
            this.buttonBackupAxis1Browse.TabIndex = 15;
            this.buttonBackupAxis1Browse.Text = "Browse...";
            this.buttonBackupAxis1Browse.UseVisualStyleBackColor = true;
            this.buttonBackupAxis1Browse.Click += new System.EventHandler(this.buttonBackupAxis1Browse_Click);
            // 
            // textBoxBackupAxis0Filename
            // 
            this.textBoxBackupAxis0Filename.Location = new System.Drawing.Point(33, 108);
            this.textBoxBackupAxis0Filename.Name = "textBoxBackupAxis0Filename";
            this.textBoxBackupAxis0Filename.Size = new System.Drawing.Size(422, 20);
            this.textBoxBackupAxis0Filename.TabIndex = 16;
            // 
            // buttonBackupAxis0Browse
            // 
            this.buttonBackupAxis0Browse.Location = new System.Drawing.Point(461, 107);
            this.buttonBackupAxis0Browse.Name = "buttonBackupAxis0Browse";
            this.buttonBackupAxis0Browse.Size = new System.Drawing.Size(75, 23);
            this.buttonBackupAxis0Browse.TabIndex = 15;
            this.buttonBackupAxis0Browse.Text = "Browse...";
            this.buttonBackupAxis0Browse.UseVisualStyleBackColor = true;
            this.buttonBackupAxis0Browse.Click += new System.EventHandler(this.buttonBackupAxis0Browse_Click);
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(30, 149);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(208, 13);
            this.label26.TabIndex = 14;
            this.label26.Text = "Save Axis 1 (Altitude / Dec) parameters to:";
            // 
            // buttonBackupPageBack
            // 
            this.buttonBackupPageBack.Location = new System.Drawing.Point(521, 348);
            this.buttonBackupPageBack.Name = "buttonBackupPageBack";
            this.buttonBackupPageBack.Size = new System.Drawing.Size(75, 23);
            this.buttonBackupPageBack.TabIndex = 15;
            this.buttonBackupPageBack.Text = "Done";
            this.buttonBackupPageBack.UseVisualStyleBackColor = true;
            this.buttonBackupPageBack.Click += new System.EventHandler(this.buttonBackupPageBack_Click);
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(30, 92);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(205, 13);
            this.label25.TabIndex = 14;
            this.label25.Text = "Save Axis 0 (Azimuth / RA) parameters to:";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.label24.Location = new System.Drawing.Point(6, 3);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(269, 25);
            this.label24.TabIndex = 13;
            this.label24.Text = "Back up tuning parameters";
            // 
            // tabPageRestore
            // 
            this.tabPageRestore.Controls.Add(this.label28);
            this.tabPageRestore.Controls.Add(this.buttonRestoreParamsBack);
            this.tabPageRestore.Controls.Add(this.checkBoxRestoreAxis1Params);
            this.tabPageRestore.Controls.Add(this.checkBoxRestoreAxis0Params);
            this.tabPageRestore.Controls.Add(this.labelRestoreParamsStatus);
            this.tabPageRestore.Controls.Add(this.textBoxRestoreAxis1Filename);
            this.tabPageRestore.Controls.Add(this.buttonSaveToFlashAxis1);
            this.tabPageRestore.Controls.Add(this.buttonSaveToFlashAxis0);
            this.tabPageRestore.Controls.Add(this.buttonRestoreFromBackup);
            this.tabPageRestore.Controls.Add(this.buttonRestoreAxis1Browse);
            this.tabPageRestore.Controls.Add(this.textBoxRestoreAxis0Filename);
            this.tabPageRestore.Controls.Add(this.buttonRestoreAxis0Browse);
            this.tabPageRestore.Controls.Add(this.label27);
            this.tabPageRestore.Location = new System.Drawing.Point(4, 22);
            this.tabPageRestore.Name = "tabPageRestore";
            this.tabPageRestore.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageRestore.Size = new System.Drawing.Size(602, 377);
            this.tabPageRestore.TabIndex = 9;
            this.tabPageRestore.Text = "Restore";
            this.tabPageRestore.UseVisualStyleBackColor = true;
            // 
            // buttonRestoreParamsBack
            // 
            this.buttonRestoreParamsBack.Location = new System.Drawing.Point(521, 348);
            this.buttonRestoreParamsBack.Name = "buttonRestoreParamsBack";
            this.buttonRestoreParamsBack.Size = new System.Drawing.Size(75, 23);
            this.buttonRestoreParamsBack.TabIndex = 29;
            this.buttonRestoreParamsBack.Text = "Done";
            this.buttonRestoreParamsBack.UseVisualStyleBackColor = true;
            this.buttonRestoreParamsBack.Click += new System.EventHandler(this.buttonRestoreParamsBack_Click);
            // 
            // checkBoxRestoreAxis1Params
            // 
            this.checkBoxRestoreAxis1Params.AutoSize = true;
            this.checkBoxRestoreAxis1Params.Location = new System.Drawing.Point(33, 145);
            this.checkBoxRestoreAxis1Params.Name = "checkBoxRestoreAxis1Params";
            this.checkBoxRestoreAxis1Params.Size = new System.Drawing.Size(254, 17);
            this.checkBoxRestoreAxis1Params.TabIndex = 28;
            this.checkBoxRestoreAxis1Params.Text = "Send Axis 1 (Altitude / Dec) parameters from file:";
            this.checkBoxRestoreAxis1Params.UseVisualStyleBackColor = true;
            this.checkBoxRestoreAxis1Params.CheckedChanged += new System.EventHandler(this.checkBoxRestoreAxis1Params_CheckedChanged);
            // 
            // checkBoxRestoreAxis0Params
            // 
            this.checkBoxRestoreAxis0Params.AutoSize = true;
            this.checkBoxRestoreAxis0Params.Location = new System.Drawing.Point(33, 88);
            this.checkBoxRestoreAxis0Params.Name = "checkBoxRestoreAxis0Params";
            this.checkBoxRestoreAxis0Params.Size = new System.Drawing.Size(251, 17);
            this.checkBoxRestoreAxis0Params.TabIndex = 28;
            this.checkBoxRestoreAxis0Params.Text = "Send Axis 0 (Azimuth / RA) parameters from file:";
            this.checkBoxRestoreAxis0Params.UseVisualStyleBackColor = true;
            this.checkBoxRestoreAxis0Params.CheckedChanged += new System.EventHandler(this.checkBoxRestoreAxis0Params_CheckedChanged);
            // 
            // labelRestoreParamsStatus
            // 
            this.labelRestoreParamsStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelRestoreParamsStatus.Location = new System.Drawing.Point(210, 245);
            this.labelRestoreParamsStatus.Name = "labelRestoreParamsStatus";
            this.labelRestoreParamsStatus.Padding = new System.Windows.Forms.Padding(3);
            this.labelRestoreParamsStatus.Size = new System.Drawing.Size(168, 24);
            this.labelRestoreParamsStatus.TabIndex = 26;
            this.labelRestoreParamsStatus.Text = "Waiting to begin";
            this.labelRestoreParamsStatus.Visible = false;
            // 
            // textBoxRestoreAxis1Filename
            // 
            this.textBoxRestoreAxis1Filename.Enabled = false;
            this.textBoxRestoreAxis1Filename.Location = new System.Drawing.Point(33, 165);
            this.textBoxRestoreAxis1Filename.Name = "textBoxRestoreAxis1Filename";
            this.textBoxRestoreAxis1Filename.Size = new System.Drawing.Size(422, 20);
            this.textBoxRestoreAxis1Filename.TabIndex = 24;
            // 
            // buttonRestoreFromBackup
            // 
            this.buttonRestoreFromBackup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.buttonRestoreFromBackup.Location = new System.Drawing.Point(210, 201);
            this.buttonRestoreFromBackup.Name = "buttonRestoreFromBackup";
            this.buttonRestoreFromBackup.Size = new System.Drawing.Size(168, 41);
            this.buttonRestoreFromBackup.TabIndex = 21;
            this.buttonRestoreFromBackup.Text = "Send selected parameters";
            this.buttonRestoreFromBackup.UseVisualStyleBackColor = true;
            this.buttonRestoreFromBackup.Click += new System.EventHandler(this.buttonRestoreFromBackup_Click);
            // 
            // buttonRestoreAxis1Browse
            // 
            this.buttonRestoreAxis1Browse.Enabled = false;
            this.buttonRestoreAxis1Browse.Location = new System.Drawing.Point(461, 164);
            this.buttonRestoreAxis1Browse.Name = "buttonRestoreAxis1Browse";
            this.buttonRestoreAxis1Browse.Size = new System.Drawing.Size(75, 23);
            this.buttonRestoreAxis1Browse.TabIndex = 22;
            this.buttonRestoreAxis1Browse.Text = "Browse...";
            this.buttonRestoreAxis1Browse.UseVisualStyleBackColor = true;
            this.buttonRestoreAxis1Browse.Click += new System.EventHandler(this.buttonRestoreAxis1Browse_Click);
            // 
            // textBoxRestoreAxis0Filename
            // 
            this.textBoxRestoreAxis0Filename.Enabled = false;
            this.textBoxRestoreAxis0Filename.Location = new System.Drawing.Point(33, 108);
            this.textBoxRestoreAxis0Filename.Name = "textBoxRestoreAxis0Filename";
            this.textBoxRestoreAxis0Filename.Size = new System.Drawing.Size(422, 20);
            this.textBoxRestoreAxis0Filename.TabIndex = 25;
            // 
            // buttonRestoreAxis0Browse
            // 
            this.buttonRestoreAxis0Browse.Enabled = false;
            this.buttonRestoreAxis0Browse.Location = new System.Drawing.Point(461, 107);
            this.buttonRestoreAxis0Browse.Name = "buttonRestoreAxis0Browse";
            this.buttonRestoreAxis0Browse.Size = new System.Drawing.Size(75, 23);
            this.buttonRestoreAxis0Browse.TabIndex = 23;
            this.buttonRestoreAxis0Browse.Text = "Browse...";
            this.buttonRestoreAxis0Browse.UseVisualStyleBackColor = true;
            this.buttonRestoreAxis0Browse.Click += new System.EventHandler(this.buttonRestoreAxis0Browse_Click);
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.label27.Location = new System.Drawing.Point(6, 3);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(266, 25);
            this.label27.TabIndex = 14;
            this.label27.Text = "Restore tuning parameters";
			// 
			// buttonSaveToFlashAxis0
			// 
			this.buttonSaveToFlashAxis0.Location = new System.Drawing.Point(111, 314);
			this.buttonSaveToFlashAxis0.Name = "buttonSaveToFlashAxis0";
			this.buttonSaveToFlashAxis0.Size = new System.Drawing.Size(190, 28);
			this.buttonSaveToFlashAxis0.TabIndex = 21;
			this.buttonSaveToFlashAxis0.Text = "Save Axis0 parameters to flash";
			this.buttonSaveToFlashAxis0.UseVisualStyleBackColor = true;
			this.buttonSaveToFlashAxis0.Click += new System.EventHandler(this.buttonSaveToFlashAxis0_Click);
			// 
			// buttonSaveToFlashAxis1
			// 
			this.buttonSaveToFlashAxis1.Location = new System.Drawing.Point(307, 314);
			this.buttonSaveToFlashAxis1.Name = "buttonSaveToFlashAxis1";
			this.buttonSaveToFlashAxis1.Size = new System.Drawing.Size(190, 28);
			this.buttonSaveToFlashAxis1.TabIndex = 21;
			this.buttonSaveToFlashAxis1.Text = "Save Axis1 parameters to flash";
			this.buttonSaveToFlashAxis1.UseVisualStyleBackColor = true;
			this.buttonSaveToFlashAxis1.Click += new System.EventHandler(this.buttonSaveToFlashAxis1_Click);
            // 
            // label28
            // 
            this.label28.Location = new System.Drawing.Point(108, 271);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(414, 40);
            this.label28.TabIndex = 30;
            this.label28.Text = "After sending parameters to the mount, they will remain in use until the next pow" +
    "er cycle. To apply the new parameters permanently, remember to save to flash.";
            // 
            // AutoTunerMainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(634, 580);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.textBoxLog);
			this.Controls.Add(this.wizardPages);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "AutoTunerMainForm";
			this.Text = "ZenbeTro Motor Tuning";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AutoTunerMainForm_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AutoTunerMainForm_FormClosed);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.wizardPages.ResumeLayout(false);
			this.pageStart.ResumeLayout(false);
			this.pageStart.PerformLayout();
			this.panelPage1Options.ResumeLayout(false);
			this.panelPage1Options.PerformLayout();
			this.pageAboutSweep.ResumeLayout(false);
			this.pageAboutSweep.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxAboutTuning)).EndInit();
			this.pageCollectSettings1.ResumeLayout(false);
			this.pageCollectSettings1.PerformLayout();
			this.pageCollectSettings2.ResumeLayout(false);
			this.pageCollectSettings2.PerformLayout();
			this.pageCollectSettings3.ResumeLayout(false);
			this.pageCollectSettings3.PerformLayout();
			this.ucGroupPanel2.ResumeLayout(false);
			this.ucGroupPanel2.PerformLayout();
			this.ucGroupPanel1.ResumeLayout(false);
			this.ucGroupPanel1.PerformLayout();
			this.pageCollect.ResumeLayout(false);
			this.pageCollect.PerformLayout();
			this.pageAnalyze.ResumeLayout(false);
			this.pageAnalyze.PerformLayout();
			this.panelOptimizeAndSend.ResumeLayout(false);
			this.panelAnalysisAdvancedControls.ResumeLayout(false);
			this.panelAnalysisAdvancedControls.PerformLayout();
			this.pageError.ResumeLayout(false);
			this.pageError.PerformLayout();
			this.pageBackup.ResumeLayout(false);
			this.pageBackup.PerformLayout();
			this.tabPageRestore.ResumeLayout(false);
			this.tabPageRestore.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		AlreTo.Drawables.L500Drawer _l500Drawer = new AlreTo.Drawables.L500Drawer();
		AlreTo.Drawables.PlaneDrawer _planeDrawer = new AlreTo.Drawables.PlaneDrawer();
		TalviRen.Scripting.ProgressReport _progressReport = new TalviRen.Scripting.ProgressReport();
		private System.Diagnostics.Stopwatch _timeSinceLastRedraw = System.Diagnostics.Stopwatch.StartNew();
		private string _projectNameFilenameSafe = null;
		private bool[] _axisHasParametersToSend = new bool[2];
		private bool[] _hasSentParameters = new bool[2];
		private bool _useViewer3d = true;

		private bool _isRunningOptimization = false;
		private void SetAxis0OptimizeStatus(string status)
		{
			this.labelAxis0OptimizeStatus.Text = status;
			this.progressReportAxis0Analysis.DetailText = status;
		}
		private void SetAxis1OptimizeStatus(string status)
		{
			this.labelAxis1OptimizeStatus.Text = status;
			this.progressReportAxis1Analysis.DetailText = status;
		}
		private System.Windows.Forms.Label label1;
		private TalviRen.UserControls.ucWizardPages wizardPages;
		private System.Windows.Forms.TabPage pageStart;
		private System.Windows.Forms.TabPage pageCollectSettings3;
		private System.Windows.Forms.TabPage pageCollect;
		private System.Windows.Forms.TabPage pageAnalyze;
		private System.Windows.Forms.TabPage pageError;
		private System.Windows.Forms.TabPage pageBackup;
		private System.Windows.Forms.RadioButton radioScanThorough;
		private System.Windows.Forms.RadioButton radioScanNormal;
		private System.Windows.Forms.RadioButton radioScanQuick;
		private System.Windows.Forms.Button buttonConnect;
		private System.Windows.Forms.TextBox textBoxPositions;
		private AlreTo.Viewer3D viewer3D;
		private System.Windows.Forms.Button buttonBegin;
		private System.Windows.Forms.Timer timerRefresh;
		private System.Windows.Forms.TextBox textBoxLog;
		private System.Windows.Forms.Button buttonStopCollection;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonApplyTuning;
		private System.Windows.Forms.Button buttonBackUpTuning;
		private System.Windows.Forms.Button buttonAnalyze;
		private System.Windows.Forms.Button buttonMeasure;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.RadioButton radioScanAxis1Only;
		private System.Windows.Forms.RadioButton radioScanAxis0Only;
		private System.Windows.Forms.RadioButton radioScanBothAxes;
		private System.Windows.Forms.Panel panelPage1Options;
		private System.Windows.Forms.ProgressBar progressBarTotalProgress;
		private System.Windows.Forms.CheckBox checkBoxPreviewPosition;
		private System.Windows.Forms.Button buttonOptimizeAxis1;
		private System.Windows.Forms.Button buttonOptimizeAxis0;
		private System.Windows.Forms.Button buttonSendAxis1;
		private System.Windows.Forms.Button buttonSendAxis0;
		private System.Windows.Forms.Panel panelOptimizeAndSend;
		private System.Windows.Forms.Button buttonSettings3Next;
		private System.Windows.Forms.Label labelAllSweepProgress;
		private System.Windows.Forms.TabPage pageCollectSettings1;
		private System.Windows.Forms.Button buttonEquatorial;
		private System.Windows.Forms.Button buttonAltAz;
		private System.Windows.Forms.Button buttonSettings3Back;
		private System.Windows.Forms.Label labelEstimatedTimeForAllExperiments;
		private TalviRen.UserControls.ucGroupPanel ucGroupPanel2;
		private TalviRen.UserControls.ucGroupPanel ucGroupPanel1;
		private System.Windows.Forms.TabPage pageCollectSettings2;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button buttonSettings2Back;
		private System.Windows.Forms.Button buttonSettings2Next;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem programToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem debugToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showAxis0TuningAnalysisToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showAxis1TuningAnalysisToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showdetailsToolStripMenuItem;
		private System.Windows.Forms.TextBox textBoxPayloadNotes;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.ComboBox comboBoxTelescope;
		private System.Windows.Forms.RadioButton radioAccessoriesEyepiece;
		private System.Windows.Forms.RadioButton radioAccessoriesCamera;
		private System.Windows.Forms.RadioButton radioAccessoriesNone;
		private System.Windows.Forms.TextBox textBoxOtherAccessories;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.TextBox textBoxFullPayloadName;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Button buttonCollectNext;
		private System.Windows.Forms.Panel panelViewer3dPlaceholder;
		private System.Windows.Forms.ListView listViewPreviousPayloads;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Button buttonAxis1MotorOff;
		private System.Windows.Forms.Button buttonAxis0MotorOff;
		private System.Windows.Forms.Button buttonAxis1MotorOn;
		private System.Windows.Forms.Button buttonAxis0MotorOn;
		private System.Windows.Forms.Button buttonAxis0Bump;
		private System.Windows.Forms.Label labelAxis1OptimizeStatus;
		private System.Windows.Forms.Label labelAxis0OptimizeStatus;
		private System.Windows.Forms.Button buttonAxis1Bump;
		private System.Windows.Forms.Label labelAxis1PosError;
		private System.Windows.Forms.Label labelAxis0PosError;
		private System.Windows.Forms.Button buttonAnalysisDone;
		private System.Windows.Forms.CheckBox checkBoxAdaptiveSampling;
		private System.Windows.Forms.Button buttonCollectBack;
		private System.Windows.Forms.Button buttonDisconnect;
		private System.Windows.Forms.Label labelPositionMayBeWrong;
		private System.Windows.Forms.Label labelElapsedTime;
		private System.Windows.Forms.ToolStripMenuItem showDataFolderToolStripMenuItem;
		private System.Windows.Forms.TextBox textBoxError;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.TabPage pageAboutSweep;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Button buttonAboutSweepBack;
		private System.Windows.Forms.Button buttonAboutSweepNext;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Button buttonGeometryBack;
		private System.Windows.Forms.Button buttonGeometryNext;
		private AltaNix.Controls.ucProgressReport sweepProgressReportControl;
		private System.Windows.Forms.Button buttonErrorDone;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.PictureBox pictureBoxAboutTuning;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.ToolStripMenuItem customPositionsToolStripMenuItem;
		private System.Windows.Forms.LinkLabel linkLabelDataFormat;
		private System.Windows.Forms.Panel panelAnalysisAdvancedControls;
		private AltaNix.Controls.ucMenuButton menuButtonSendToMount;
		private AltaNix.Controls.ucProgressReportItem progressReportAxis1Analysis;
		private AltaNix.Controls.ucProgressReportItem progressReportAxis0Analysis;
		private System.Windows.Forms.ToolStripMenuItem graphAxis0ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem graphAxis1ToolStripMenuItem;
		private System.Windows.Forms.Button buttonAdvancedSettings;
		private System.Windows.Forms.Button buttonConnectionSettings;
		private System.Windows.Forms.Label labelSelectedMount;
		private System.Windows.Forms.Button buttonBackupPageBack;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.TextBox textBoxBackupAxis0Filename;
		private System.Windows.Forms.Button buttonBackupAxis0Browse;
		private System.Windows.Forms.TextBox textBoxBackupAxis1Filename;
		private System.Windows.Forms.Button buttonBackupAxis1Browse;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.Label labelBackupStatus;
		private System.Windows.Forms.Button buttonStartBackup;
		private System.Windows.Forms.TabPage tabPageRestore;
		private System.Windows.Forms.LinkLabel linkLabelNavigateToBackupDirectory;
		private System.Windows.Forms.CheckBox checkBoxRestoreAxis0Params;
		private System.Windows.Forms.Label labelRestoreParamsStatus;
		private System.Windows.Forms.TextBox textBoxRestoreAxis1Filename;
		private System.Windows.Forms.Button buttonRestoreFromBackup;
		private System.Windows.Forms.Button buttonRestoreAxis1Browse;
		private System.Windows.Forms.TextBox textBoxRestoreAxis0Filename;
		private System.Windows.Forms.Button buttonRestoreAxis0Browse;
		private System.Windows.Forms.Label label27;
		private System.Windows.Forms.CheckBox checkBoxRestoreAxis1Params;
		private System.Windows.Forms.Button buttonRestoreParamsBack;
		private System.Windows.Forms.Button buttonSaveToFlashAxis0;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Button buttonSaveToFlashAxis1;
	}
}
