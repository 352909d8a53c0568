namespace FENREFEN.GUI.Controls
{
	partial class ucTempControllerConnectPanel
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
			this.labelControllerName = new System.Windows.Forms.Label();
			this.buttonDisconnect = new System.Windows.Forms.Button();
			this.buttonConnect = new System.Windows.Forms.Button();
			this.buttonSetup = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelControllerName
			// 
			this.labelControllerName.AutoEllipsis = true;
			this.labelControllerName.Location = new System.Drawing.Point(3, 0);
			this.labelControllerName.Name = "labelControllerName";
			this.labelControllerName.Size = new System.Drawing.Size(212, 13);
			this.labelControllerName.TabIndex = 1;
			this.labelControllerName.Text = "OTA controller";
			// 
			// buttonDisconnect
			// 
			this.buttonDisconnect.Location = new System.Drawing.Point(79, 17);
			this.buttonDisconnect.Name = "buttonDisconnect";
			this.buttonDisconnect.Size = new System.Drawing.Size(75, 23);
			this.buttonDisconnect.TabIndex = 2;
			this.buttonDisconnect.Text = "Disconnect";
			this.buttonDisconnect.UseVisualStyleBackColor = true;
			this.buttonDisconnect.Click += new System.EventHandler(this.buttonDisconnect_Click);
			// 
			// buttonConnect
			// 
			this.buttonConnect.Location = new System.Drawing.Point(2, 17);
			this.buttonConnect.Name = "buttonConnect";
			this.buttonConnect.Size = new System.Drawing.Size(75, 23);
			this.buttonConnect.TabIndex = 3;
			this.buttonConnect.Text = "Connect";
			this.buttonConnect.UseVisualStyleBackColor = true;
			this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
			// 
			// buttonSetup
			// 
			this.buttonSetup.Location = new System.Drawing.Point(166, 17);
			this.buttonSetup.Name = "buttonSetup";
			this.buttonSetup.Size = new System.Drawing.Size(49, 23);
			this.buttonSetup.TabIndex = 2;
			this.buttonSetup.Text = "Setup";
			this.buttonSetup.UseVisualStyleBackColor = true;
			this.buttonSetup.Click += new System.EventHandler(this.buttonSetup_Click);
			// 
			// ucTempControllerConnectPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.labelControllerName);
			this.Controls.Add(this.buttonSetup);
			this.Controls.Add(this.buttonDisconnect);
			this.Controls.Add(this.buttonConnect);
			this.Name = "ucTempControllerConnectPanel";
			this.Size = new System.Drawing.Size(218, 43);
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.Label labelControllerName;
		private System.Windows.Forms.Button buttonDisconnect;
		private System.Windows.Forms.Button buttonConnect;
		private System.Windows.Forms.Button buttonSetup;
	}
}
