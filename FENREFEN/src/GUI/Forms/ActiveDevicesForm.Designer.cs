namespace FENREFEN.GUI.Forms
{
    partial class ActiveDevicesForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.textBoxDevices = new System.Windows.Forms.TextBox();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // textBoxDevices
            // 
            this.textBoxDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDevices.Location = new System.Drawing.Point(12, 12);
            this.textBoxDevices.Multiline = true;
            this.textBoxDevices.Name = "textBoxDevices";
            this.textBoxDevices.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxDevices.Size = new System.Drawing.Size(494, 413);
            this.textBoxDevices.TabIndex = 0;
            this.textBoxDevices.WordWrap = false;
            // 
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Interval = 200;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // ActiveDevicesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(518, 437);
            this.Controls.Add(this.textBoxDevices);
            this.Name = "ActiveDevicesForm";
            this.Text = "Active Devices";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox textBoxDevices;
        private System.Windows.Forms.Timer timerRefresh;
    }
}
