namespace FENREFEN.GUI.Controls
{
	partial class ucMirrorCoverControl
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
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.ucMirrorCoverStatus = new AltaNix.Controls.ucMirrorCoverStatus();
            this.buttonDisconnect = new System.Windows.Forms.Button();
            this.buttonReset = new System.Windows.Forms.Button();
            this.buttonSettings = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonOpen = new System.Windows.Forms.Button();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.menuButtonTools = new AltaNix.Controls.ucMenuButton();
            this.contextMenuMoreCommands = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.demoModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lowlevelControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.adjustLimitsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.additionalStatusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuMoreCommands.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucMirrorCoverStatus
            // 
            this.ucMirrorCoverStatus.Location = new System.Drawing.Point(3, 83);
            this.ucMirrorCoverStatus.Name = "ucMirrorCoverStatus";
            this.ucMirrorCoverStatus.NumShutters = 4;
            this.ucMirrorCoverStatus.Shutter1Label = "1";
            this.ucMirrorCoverStatus.Shutter1State = TalviRen.Hardware.Solvavo.ShutterSingleState.Unknown;
            this.ucMirrorCoverStatus.Shutter2Label = "2";
            this.ucMirrorCoverStatus.Shutter2State = TalviRen.Hardware.Solvavo.ShutterSingleState.Unknown;
            this.ucMirrorCoverStatus.Shutter3Label = "3";
            this.ucMirrorCoverStatus.Shutter3State = TalviRen.Hardware.Solvavo.ShutterSingleState.Unknown;
            this.ucMirrorCoverStatus.Shutter4Label = "4";
            this.ucMirrorCoverStatus.Shutter4State = TalviRen.Hardware.Solvavo.ShutterSingleState.Unknown;
            this.ucMirrorCoverStatus.Size = new System.Drawing.Size(250, 243);
            this.ucMirrorCoverStatus.TabIndex = 1;
            // 
            // buttonDisconnect
            // 
            this.buttonDisconnect.Location = new System.Drawing.Point(97, 6);
            this.buttonDisconnect.Name = "buttonDisconnect";
            this.buttonDisconnect.Size = new System.Drawing.Size(85, 23);
            this.buttonDisconnect.TabIndex = 4;
            this.buttonDisconnect.Text = "&Disconnect";
            this.buttonDisconnect.UseVisualStyleBackColor = false;
            this.buttonDisconnect.Click += new System.EventHandler(this.buttonDisconnect_Click);
            // 
            // buttonReset
            // 
            this.buttonReset.Location = new System.Drawing.Point(148, 341);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(103, 23);
            this.buttonReset.TabIndex = 5;
            this.buttonReset.Text = "Clear errors";
            this.buttonReset.UseVisualStyleBackColor = false;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // buttonSettings
            // 
            this.buttonSettings.Location = new System.Drawing.Point(188, 6);
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.Size = new System.Drawing.Size(63, 23);
            this.buttonSettings.TabIndex = 6;
            this.buttonSettings.Text = "Set&up";
            this.buttonSettings.UseVisualStyleBackColor = false;
            this.buttonSettings.Click += new System.EventHandler(this.buttonSettings_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Location = new System.Drawing.Point(188, 52);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(63, 23);
            this.buttonStop.TabIndex = 7;
            this.buttonStop.Text = "&Stop";
            this.buttonStop.UseVisualStyleBackColor = false;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(97, 52);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(85, 23);
            this.buttonClose.TabIndex = 8;
            this.buttonClose.Text = "&Close";
            this.buttonClose.UseVisualStyleBackColor = false;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonOpen
            // 
            this.buttonOpen.Location = new System.Drawing.Point(6, 52);
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.Size = new System.Drawing.Size(85, 23);
            this.buttonOpen.TabIndex = 9;
            this.buttonOpen.Text = "&Open";
            this.buttonOpen.UseVisualStyleBackColor = false;
            this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
            // 
            // buttonConnect
            // 
            this.buttonConnect.Location = new System.Drawing.Point(6, 6);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(85, 23);
            this.buttonConnect.TabIndex = 10;
            this.buttonConnect.Text = "Conn&ect";
            this.buttonConnect.UseVisualStyleBackColor = false;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // 
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Interval = 200;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // menuButtonTools
            // 
            this.menuButtonTools.Location = new System.Drawing.Point(6, 341);
            this.menuButtonTools.Menu = this.contextMenuMoreCommands;
            this.menuButtonTools.Name = "menuButtonTools";
            this.menuButtonTools.Size = new System.Drawing.Size(75, 23);
            this.menuButtonTools.TabIndex = 11;
            this.menuButtonTools.Text = "Tools";
            this.menuButtonTools.UseVisualStyleBackColor = true;
            // 
            // contextMenuMoreCommands
            // 
            this.contextMenuMoreCommands.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.demoModeToolStripMenuItem,
            this.lowlevelControlToolStripMenuItem,
            this.adjustLimitsToolStripMenuItem,
            this.additionalStatusToolStripMenuItem});
            this.contextMenuMoreCommands.Name = "contextMenuStrip1";
            this.contextMenuMoreCommands.Size = new System.Drawing.Size(167, 92);
            // 
            // demoModeToolStripMenuItem
            // 
            this.demoModeToolStripMenuItem.Name = "demoModeToolStripMenuItem";
            this.demoModeToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.demoModeToolStripMenuItem.Text = "Demo mode";
            this.demoModeToolStripMenuItem.Visible = false;
            this.demoModeToolStripMenuItem.Click += new System.EventHandler(this.demoModeToolStripMenuItem_Click);
            // 
            // lowlevelControlToolStripMenuItem
            // 
            this.lowlevelControlToolStripMenuItem.Name = "lowlevelControlToolStripMenuItem";
            this.lowlevelControlToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.lowlevelControlToolStripMenuItem.Text = "Low-level control";
            this.lowlevelControlToolStripMenuItem.Visible = false;
            this.lowlevelControlToolStripMenuItem.Click += new System.EventHandler(this.lowlevelControlToolStripMenuItem_Click);
            // 
            // adjustLimitsToolStripMenuItem
            // 
            this.adjustLimitsToolStripMenuItem.Name = "adjustLimitsToolStripMenuItem";
            this.adjustLimitsToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.adjustLimitsToolStripMenuItem.Text = "Adjust limits";
            this.adjustLimitsToolStripMenuItem.Visible = false;
            this.adjustLimitsToolStripMenuItem.Click += new System.EventHandler(this.adjustLimitsToolStripMenuItem_Click);
            // 
            // additionalStatusToolStripMenuItem
            // 
            this.additionalStatusToolStripMenuItem.Name = "additionalStatusToolStripMenuItem";
            this.additionalStatusToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.additionalStatusToolStripMenuItem.Text = "Additional status";
            this.additionalStatusToolStripMenuItem.Click += new System.EventHandler(this.additionalStatusToolStripMenuItem_Click);
            // 
            // ucMirrorCoverControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.menuButtonTools);
            this.Controls.Add(this.buttonDisconnect);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.buttonSettings);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonOpen);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.ucMirrorCoverStatus);
            this.Name = "ucMirrorCoverControl";
            this.Size = new System.Drawing.Size(260, 383);
            this.contextMenuMoreCommands.ResumeLayout(false);
            this.ResumeLayout(false);

		}
        #endregion
    }
}
