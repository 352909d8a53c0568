using System;
namespace AltaNix.Forms
{
    partial class WelteRiaBaseControllerSetMacAddressForm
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
            this.buttonUnlock = new System.Windows.Forms.Button();
            this.textBoxMacAddress = new System.Windows.Forms.TextBox();
            this.buttonGetMac = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonSetMac = new System.Windows.Forms.Button();
            this.buttonLock = new System.Windows.Forms.Button();
            this.buttonGetLock = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonUnlock
            // 
            this.buttonUnlock.Location = new System.Drawing.Point(12, 12);
            this.buttonUnlock.Name = "buttonUnlock";
            this.buttonUnlock.Size = new System.Drawing.Size(193, 23);
            this.buttonUnlock.TabIndex = 0;
            this.buttonUnlock.Text = "Unlock hardware settings";
            this.buttonUnlock.UseVisualStyleBackColor = true;
            this.buttonUnlock.Click += new System.EventHandler(this.buttonUnlock_Click);
            // 
            // textBoxMacAddress
            // 
            this.textBoxMacAddress.Location = new System.Drawing.Point(92, 41);
            this.textBoxMacAddress.Name = "textBoxMacAddress";
            this.textBoxMacAddress.Size = new System.Drawing.Size(152, 20);
            this.textBoxMacAddress.TabIndex = 1;
            // 
            // buttonGetMac
            // 
            this.buttonGetMac.Location = new System.Drawing.Point(250, 39);
            this.buttonGetMac.Name = "buttonGetMac";
            this.buttonGetMac.Size = new System.Drawing.Size(75, 23);
            this.buttonGetMac.TabIndex = 2;
            this.buttonGetMac.Text = "Get";
            this.buttonGetMac.UseVisualStyleBackColor = true;
            this.buttonGetMac.Click += new System.EventHandler(this.buttonGetMac_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "MAC address:";
            // 
            // buttonSetMac
            // 
            this.buttonSetMac.Location = new System.Drawing.Point(331, 39);
            this.buttonSetMac.Name = "buttonSetMac";
            this.buttonSetMac.Size = new System.Drawing.Size(75, 23);
            this.buttonSetMac.TabIndex = 2;
            this.buttonSetMac.Text = "Set";
            this.buttonSetMac.UseVisualStyleBackColor = true;
            this.buttonSetMac.Click += new System.EventHandler(this.buttonSetMac_Click);
            // 
            // buttonLock
            // 
            this.buttonLock.Location = new System.Drawing.Point(12, 67);
            this.buttonLock.Name = "buttonLock";
            this.buttonLock.Size = new System.Drawing.Size(193, 23);
            this.buttonLock.TabIndex = 0;
            this.buttonLock.Text = "Lock hardware settings";
            this.buttonLock.UseVisualStyleBackColor = true;
            this.buttonLock.Click += new System.EventHandler(this.buttonLock_Click);
            // 
            // buttonGetLock
            // 
            this.buttonGetLock.Location = new System.Drawing.Point(211, 12);
            this.buttonGetLock.Name = "buttonGetLock";
            this.buttonGetLock.Size = new System.Drawing.Size(138, 23);
            this.buttonGetLock.TabIndex = 2;
            this.buttonGetLock.Text = "Get lock status";
            this.buttonGetLock.UseVisualStyleBackColor = true;
            this.buttonGetLock.Click += new System.EventHandler(this.buttonGetLock_Click);
            // 
            // WelteRiaBaseControllerSetMacAddressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(421, 108);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonSetMac);
            this.Controls.Add(this.buttonGetLock);
            this.Controls.Add(this.buttonGetMac);
            this.Controls.Add(this.textBoxMacAddress);
            this.Controls.Add(this.buttonLock);
            this.Controls.Add(this.buttonUnlock);
            this.Name = "WelteRiaBaseControllerSetMacAddressForm";
            this.Text = "Set MAC address";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
