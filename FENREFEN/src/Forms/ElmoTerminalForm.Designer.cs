namespace FENREFEN.Forms
{
    partial class ElmoTerminalForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.terminal = new TalviRen.UserControls.ucTextTerminal();
            this.radioButtonAxis0 = new System.Windows.Forms.RadioButton();
            this.radioButtonAxis1 = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // terminal
            // 
            this.terminal.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.terminal.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.terminal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.terminal.CommandText = "";
            this.terminal.Location = new System.Drawing.Point(12, 35);
            this.terminal.Name = "terminal";
            this.terminal.Size = new System.Drawing.Size(655, 376);
            this.terminal.TabIndex = 0;
            terminal.CommandEntered += new TalviRen.UserControls.CommandEnteredEventHandler(this.terminal_CommandEntered);
            // 
            // radioButtonAxis0
            // 
            this.radioButtonAxis0.AutoSize = true;
            this.radioButtonAxis0.Checked = true;
            this.radioButtonAxis0.Location = new System.Drawing.Point(12, 12);
            this.radioButtonAxis0.Name = "radioButtonAxis0";
            this.radioButtonAxis0.Size = new System.Drawing.Size(53, 17);
            this.radioButtonAxis0.TabIndex = 1;
            this.radioButtonAxis0.Text = "Axis 0";
            this.radioButtonAxis0.UseVisualStyleBackColor = true;
            // 
            // radioButtonAxis1
            // 
            this.radioButtonAxis1.AutoSize = true;
            this.radioButtonAxis1.Location = new System.Drawing.Point(71, 12);
            this.radioButtonAxis1.Name = "radioButtonAxis1";
            this.radioButtonAxis1.Size = new System.Drawing.Size(53, 17);
            this.radioButtonAxis1.TabIndex = 1;
            this.radioButtonAxis1.Text = "Axis 1";
            this.radioButtonAxis1.UseVisualStyleBackColor = true;
            // 
            // ElmoTerminalForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(679, 423);
            this.Controls.Add(this.radioButtonAxis1);
            this.Controls.Add(this.radioButtonAxis0);
            this.Controls.Add(this.terminal);
            this.Name = "ElmoTerminalForm";
            this.Text = "ElmoTerminalForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private TalviRen.UserControls.ucTextTerminal terminal;
        private System.Windows.Forms.RadioButton radioButtonAxis0;
        private System.Windows.Forms.RadioButton radioButtonAxis1;
    }
}
