namespace FENREFEN.Forms
{
    partial class AcrControllerOptionsForm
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
            this.checkBoxUseBinaryJogCommands = new System.Windows.Forms.CheckBox();
            this.checkBoxUseJogInc = new System.Windows.Forms.CheckBox();
            this.checkBoxAlwaysSetAccelDecel = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // checkBoxUseBinaryJogCommands
            // 
            this.checkBoxUseBinaryJogCommands.AutoSize = true;
            this.checkBoxUseBinaryJogCommands.Location = new System.Drawing.Point(12, 12);
            this.checkBoxUseBinaryJogCommands.Name = "checkBoxUseBinaryJogCommands";
            this.checkBoxUseBinaryJogCommands.Size = new System.Drawing.Size(151, 17);
            this.checkBoxUseBinaryJogCommands.TabIndex = 0;
            this.checkBoxUseBinaryJogCommands.Text = "Use binary Jog Commands";
            this.checkBoxUseBinaryJogCommands.UseVisualStyleBackColor = true;
            checkBoxUseBinaryJogCommands.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxUseJogInc
            // 
            this.checkBoxUseJogInc.AutoSize = true;
            this.checkBoxUseJogInc.Location = new System.Drawing.Point(12, 35);
            this.checkBoxUseJogInc.Name = "checkBoxUseJogInc";
            this.checkBoxUseJogInc.Size = new System.Drawing.Size(90, 17);
            this.checkBoxUseJogInc.TabIndex = 0;
            this.checkBoxUseJogInc.Text = "Use JOG INC";
            this.checkBoxUseJogInc.UseVisualStyleBackColor = true;
            checkBoxUseJogInc.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxAlwaysSetAccelDecel
            // 
            this.checkBoxAlwaysSetAccelDecel.AutoSize = true;
            this.checkBoxAlwaysSetAccelDecel.Location = new System.Drawing.Point(12, 58);
            this.checkBoxAlwaysSetAccelDecel.Name = "checkBoxAlwaysSetAccelDecel";
            this.checkBoxAlwaysSetAccelDecel.Size = new System.Drawing.Size(151, 17);
            this.checkBoxAlwaysSetAccelDecel.TabIndex = 0;
            this.checkBoxAlwaysSetAccelDecel.Text = "Set accel/decel each time";
            this.checkBoxAlwaysSetAccelDecel.UseVisualStyleBackColor = true;
            checkBoxAlwaysSetAccelDecel.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // AcrControllerOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(536, 331);
            this.Controls.Add(this.checkBoxAlwaysSetAccelDecel);
            this.Controls.Add(this.checkBoxUseJogInc);
            this.Controls.Add(this.checkBoxUseBinaryJogCommands);
            this.Name = "AcrControllerOptionsForm";
            this.Text = "ACR Controller Options";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxUseBinaryJogCommands;
        private System.Windows.Forms.CheckBox checkBoxUseJogInc;
        private System.Windows.Forms.CheckBox checkBoxAlwaysSetAccelDecel;
    }
}
