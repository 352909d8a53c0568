using System;
using System.Windows.Forms;

namespace AltaNix.DataAnalyzer
{
    partial class CustomXOffsetForm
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
            this.textBoxOffsets = new System.Windows.Forms.TextBox();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonGetColumns = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBoxOffsets
            // 
            this.textBoxOffsets.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxOffsets.Location = new System.Drawing.Point(12, 12);
            this.textBoxOffsets.Multiline = true;
            this.textBoxOffsets.Name = "textBoxOffsets";
            this.textBoxOffsets.Size = new System.Drawing.Size(248, 258);
            this.textBoxOffsets.TabIndex = 0;
            this.textBoxOffsets.Text = "# YColumnIndex, Offset";
            // 
            // buttonApply
            // 
            this.buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonApply.Location = new System.Drawing.Point(185, 283);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(75, 23);
            this.buttonApply.TabIndex = 1;
            this.buttonApply.Text = "&Apply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // buttonGetColumns
            // 
            this.buttonGetColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonGetColumns.Location = new System.Drawing.Point(12, 283);
            this.buttonGetColumns.Name = "buttonGetColumns";
            this.buttonGetColumns.Size = new System.Drawing.Size(144, 23);
            this.buttonGetColumns.TabIndex = 1;
            this.buttonGetColumns.Text = "&Get column names";
            this.buttonGetColumns.UseVisualStyleBackColor = true;
            this.buttonGetColumns.Click += new System.EventHandler(this.buttonGetColumns_Click);
            // 
            // CustomXOffsetForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(272, 318);
            this.Controls.Add(this.buttonGetColumns);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.textBoxOffsets);
            this.Name = "CustomXOffsetForm";
            this.Text = "Custom X Offset";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
