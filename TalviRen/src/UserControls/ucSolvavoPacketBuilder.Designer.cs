namespace TalviRen.UserControls
{
    partial class ucSolvavoPacketBuilder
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxDataHexBytes = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonBuildAndSendPacket = new System.Windows.Forms.Button();
            this.buttonBuildPacket = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxCommand = new System.Windows.Forms.ComboBox();
            this.comboBoxReceiverAddress = new System.Windows.Forms.ComboBox();
            this.comboBoxSenderAddress = new System.Windows.Forms.ComboBox();
            this.textBoxPacketBytes = new System.Windows.Forms.TextBox();
            this.buttonParsePacket = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxDataHexBytes
            // 
            this.textBoxDataHexBytes.Location = new System.Drawing.Point(72, 92);
            this.textBoxDataHexBytes.Name = "textBoxDataHexBytes";
            this.textBoxDataHexBytes.Size = new System.Drawing.Size(121, 20);
            this.textBoxDataHexBytes.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(6, 95);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(60, 18);
            this.label4.TabIndex = 6;
            this.label4.Text = "Data (hex):";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(6, 68);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(60, 18);
            this.label3.TabIndex = 4;
            this.label3.Text = "Command:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(6, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 18);
            this.label2.TabIndex = 2;
            this.label2.Text = "Receiver:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonBuildAndSendPacket
            // 
            this.buttonBuildAndSendPacket.Enabled = false;
            this.buttonBuildAndSendPacket.Location = new System.Drawing.Point(118, 118);
            this.buttonBuildAndSendPacket.Name = "buttonBuildAndSendPacket";
            this.buttonBuildAndSendPacket.Size = new System.Drawing.Size(75, 23);
            this.buttonBuildAndSendPacket.TabIndex = 9;
            this.buttonBuildAndSendPacket.Text = "&Send";
            this.buttonBuildAndSendPacket.UseVisualStyleBackColor = true;
            this.buttonBuildAndSendPacket.Click += new System.EventHandler(this.ButtonBuildAndSendPacket_Click);
            // 
            // buttonBuildPacket
            // 
            this.buttonBuildPacket.Location = new System.Drawing.Point(37, 118);
            this.buttonBuildPacket.Name = "buttonBuildPacket";
            this.buttonBuildPacket.Size = new System.Drawing.Size(75, 23);
            this.buttonBuildPacket.TabIndex = 8;
            this.buttonBuildPacket.Text = "&Build";
            this.buttonBuildPacket.UseVisualStyleBackColor = true;
            this.buttonBuildPacket.Click += new System.EventHandler(this.ButtonBuildPacket_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(6, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "Sender:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // comboBoxCommand
            // 
            this.comboBoxCommand.DropDownHeight = 300;
            this.comboBoxCommand.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCommand.DropDownWidth = 180;
            this.comboBoxCommand.FormattingEnabled = true;
            this.comboBoxCommand.IntegralHeight = false;
            this.comboBoxCommand.Location = new System.Drawing.Point(72, 65);
            this.comboBoxCommand.Name = "comboBoxCommand";
            this.comboBoxCommand.Size = new System.Drawing.Size(121, 21);
            this.comboBoxCommand.TabIndex = 5;
            // 
            // comboBoxReceiverAddress
            // 
            this.comboBoxReceiverAddress.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxReceiverAddress.FormattingEnabled = true;
            this.comboBoxReceiverAddress.Location = new System.Drawing.Point(72, 38);
            this.comboBoxReceiverAddress.Name = "comboBoxReceiverAddress";
            this.comboBoxReceiverAddress.Size = new System.Drawing.Size(121, 21);
            this.comboBoxReceiverAddress.TabIndex = 3;
            // 
            // comboBoxSenderAddress
            // 
            this.comboBoxSenderAddress.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSenderAddress.FormattingEnabled = true;
            this.comboBoxSenderAddress.Location = new System.Drawing.Point(72, 11);
            this.comboBoxSenderAddress.Name = "comboBoxSenderAddress";
            this.comboBoxSenderAddress.Size = new System.Drawing.Size(121, 21);
            this.comboBoxSenderAddress.TabIndex = 1;
            // 
            // textBoxPacketBytes
            // 
            this.textBoxPacketBytes.Location = new System.Drawing.Point(6, 173);
            this.textBoxPacketBytes.Multiline = true;
            this.textBoxPacketBytes.Name = "textBoxPacketBytes";
            this.textBoxPacketBytes.Size = new System.Drawing.Size(187, 37);
            this.textBoxPacketBytes.TabIndex = 10;
            this.textBoxPacketBytes.Text = "AA BB CC DDAA BB CC DDAA BB CC DDAA BB CC DDAA BB CC DD";
            this.textBoxPacketBytes.TextChanged += new System.EventHandler(this.TextBoxPacketBytes_TextChanged);
            // 
            // buttonParsePacket
            // 
            this.buttonParsePacket.Location = new System.Drawing.Point(118, 147);
            this.buttonParsePacket.Name = "buttonParsePacket";
            this.buttonParsePacket.Size = new System.Drawing.Size(75, 23);
            this.buttonParsePacket.TabIndex = 11;
            this.buttonParsePacket.Text = "&Parse";
            this.buttonParsePacket.UseVisualStyleBackColor = true;
            this.buttonParsePacket.Click += new System.EventHandler(this.ButtonParsePacket_Click);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(6, 156);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(114, 14);
            this.label5.TabIndex = 6;
            this.label5.Text = "Packet bytes (hex):";
            // 
            // ucSolvavoPacketBuilder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonParsePacket);
            this.Controls.Add(this.textBoxPacketBytes);
            this.Controls.Add(this.textBoxDataHexBytes);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.buttonBuildAndSendPacket);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboBoxSenderAddress);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxReceiverAddress);
            this.Controls.Add(this.comboBoxCommand);
            this.Controls.Add(this.buttonBuildPacket);
            this.Controls.Add(this.label1);
            this.Name = "ucSolvavoPacketBuilder";
            this.Size = new System.Drawing.Size(205, 216);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button buttonParsePacket;
        private System.Windows.Forms.TextBox textBoxPacketBytes;
        private System.Windows.Forms.ComboBox comboBoxSenderAddress;
        private System.Windows.Forms.ComboBox comboBoxReceiverAddress;
        private System.Windows.Forms.ComboBox comboBoxCommand;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonBuildPacket;
        private System.Windows.Forms.Button buttonBuildAndSendPacket;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxDataHexBytes;
    }
}
