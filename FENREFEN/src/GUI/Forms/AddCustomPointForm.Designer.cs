using System;
using System.ComponentModel;
using System.Windows.Forms;
using TalviRen.UserControls;
using AltaNix;

namespace FENREFEN.GUI.Forms
{
    partial class AddCustomPointForm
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
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxCoords = new System.Windows.Forms.ComboBox();
            this.numericCoord0 = new TalviRen.UserControls.ucDoubleUpDown();
            this.numericCoord1 = new TalviRen.UserControls.ucDoubleUpDown();
            this.labelCoord0Name = new System.Windows.Forms.Label();
            this.labelCoord1Name = new System.Windows.Forms.Label();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelCoord0Units = new System.Windows.Forms.Label();
            this.labelCoord1Units = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericCoord0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericCoord1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(66, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Coordinates:";
            // 
            // comboBoxCoords
            // 
            this.comboBoxCoords.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCoords.FormattingEnabled = true;
            this.comboBoxCoords.Location = new System.Drawing.Point(103, 15);
            this.comboBoxCoords.Name = "comboBoxCoords";
            this.comboBoxCoords.Size = new System.Drawing.Size(179, 21);
            this.comboBoxCoords.TabIndex = 0;
            this.comboBoxCoords.SelectedIndexChanged += new System.EventHandler(this.ComboBoxAxis_SelectedIndexChanged);
            // 
            // numericCoord0
            // 
            this.numericCoord0.DecimalPlaces = 3;
            this.numericCoord0.DoubleValue = 45D;
            this.numericCoord0.IntValue = 45;
            this.numericCoord0.Location = new System.Drawing.Point(103, 46);
            this.numericCoord0.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericCoord0.Minimum = new decimal(new int[] {
            999,
            0,
            0,
            -2147483648});
            this.numericCoord0.Name = "numericCoord0";
            this.numericCoord0.Size = new System.Drawing.Size(120, 20);
            this.numericCoord0.TabIndex = 1;
            this.numericCoord0.Value = new decimal(new int[] {
            45,
            0,
            0,
            0});
            // 
            // numericCoord1
            // 
            this.numericCoord1.DecimalPlaces = 3;
            this.numericCoord1.DoubleValue = 60D;
            this.numericCoord1.IntValue = 60;
            this.numericCoord1.Location = new System.Drawing.Point(103, 72);
            this.numericCoord1.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericCoord1.Minimum = new decimal(new int[] {
            999,
            0,
            0,
            -2147483648});
            this.numericCoord1.Name = "numericCoord1";
            this.numericCoord1.Size = new System.Drawing.Size(120, 20);
            this.numericCoord1.TabIndex = 2;
            this.numericCoord1.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            // 
            // labelCoord0Name
            // 
            this.labelCoord0Name.AutoSize = true;
            this.labelCoord0Name.Location = new System.Drawing.Point(12, 48);
            this.labelCoord0Name.Name = "labelCoord0Name";
            this.labelCoord0Name.Size = new System.Drawing.Size(41, 13);
            this.labelCoord0Name.TabIndex = 0;
            this.labelCoord0Name.Text = "{name}";
            // 
            // labelCoord1Name
            // 
            this.labelCoord1Name.AutoSize = true;
            this.labelCoord1Name.Location = new System.Drawing.Point(12, 74);
            this.labelCoord1Name.Name = "labelCoord1Name";
            this.labelCoord1Name.Size = new System.Drawing.Size(41, 13);
            this.labelCoord1Name.TabIndex = 0;
            this.labelCoord1Name.Text = "{name}";
            // 
            // buttonAdd
            // 
            this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAdd.Location = new System.Drawing.Point(102, 119);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(99, 23);
            this.buttonAdd.TabIndex = 6;
            this.buttonAdd.Text = "&Add point";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.ButtonAdd_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Location = new System.Drawing.Point(207, 119);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 7;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.ButtonClose_Click);
            // 
            // labelCoord0Units
            // 
            this.labelCoord0Units.AutoSize = true;
            this.labelCoord0Units.Location = new System.Drawing.Point(229, 48);
            this.labelCoord0Units.Name = "labelCoord0Units";
            this.labelCoord0Units.Size = new System.Drawing.Size(53, 13);
            this.labelCoord0Units.TabIndex = 0;
            this.labelCoord0Units.Text = "{degrees}";
            // 
            // labelCoord1Units
            // 
            this.labelCoord1Units.AutoSize = true;
            this.labelCoord1Units.Location = new System.Drawing.Point(229, 74);
            this.labelCoord1Units.Name = "labelCoord1Units";
            this.labelCoord1Units.Size = new System.Drawing.Size(53, 13);
            this.labelCoord1Units.TabIndex = 0;
            this.labelCoord1Units.Text = "{degrees}";
            // 
            // AddCustomPointForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(294, 154);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.numericCoord1);
            this.Controls.Add(this.numericCoord0);
            this.Controls.Add(this.comboBoxCoords);
            this.Controls.Add(this.labelCoord1Name);
            this.Controls.Add(this.labelCoord1Units);
            this.Controls.Add(this.labelCoord0Units);
            this.Controls.Add(this.labelCoord0Name);
            this.Controls.Add(this.label1);
            this.Name = "AddCustomPointForm";
            this.Text = "Add point strip";
            ((System.ComponentModel.ISupportInitialize)(this.numericCoord0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericCoord1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private AltaNix.LabelTemplate _coord0NameTemplate;
        private AltaNix.LabelTemplate _coord1NameTemplate;
        private AltaNix.LabelTemplate _coord0UnitsTemplate;
        private AltaNix.LabelTemplate _coord1UnitsTemplate;
        private Label label1;
        private ComboBox comboBoxCoords;
        private ucDoubleUpDown numericCoord0;
        private ucDoubleUpDown numericCoord1;
        private Label labelCoord0Name;
        private Label labelCoord1Name;
        private Button buttonAdd;
        private Button buttonClose;
        private Label labelCoord0Units;
        private Label labelCoord1Units;
  }
}
