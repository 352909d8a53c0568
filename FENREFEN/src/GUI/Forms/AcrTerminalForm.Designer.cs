namespace FENREFEN.GUI.Forms
{
    partial class AcrTerminalForm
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
            this.ucTextTerminal = new TalviRen.UserControls.ucTextTerminal();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // ucTextTerminal
            // 
            this.ucTextTerminal.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ucTextTerminal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ucTextTerminal.CommandText = "";
            this.ucTextTerminal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucTextTerminal.EchoInput = false;
            this.ucTextTerminal.Location = new System.Drawing.Point(0, 0);
            this.ucTextTerminal.Name = "ucTextTerminal";
            this.ucTextTerminal.Size = new System.Drawing.Size(596, 441);
            this.ucTextTerminal.TabIndex = 1;
            this.ucTextTerminal.CommandEntered += new TalviRen.UserControls.CommandEnteredEventHandler(this.ucTextTerminal_CommandEntered);
            // 
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // AcrTerminalForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(596, 441);
            this.Controls.Add(this.ucTextTerminal);
            this.Name = "AcrTerminalForm";
            this.Text = "ACR Terminal";
            this.ResumeLayout(false);
        }

        private TalviRen.UserControls.ucTextTerminal ucTextTerminal;
        private System.Windows.Forms.Timer timerRefresh;
    }
}
