namespace FENREFEN.GUI.Controls
{
    partial class ucTemperatureGraph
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
            this.buttonUnzoom = new System.Windows.Forms.Button();
            this.label15 = new System.Windows.Forms.Label();
            this.comboBoxTimeRange = new System.Windows.Forms.ComboBox();
            this.buttonClearGraph = new System.Windows.Forms.Button();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.radioFahrenheit = new System.Windows.Forms.RadioButton();
            this.radioCelsius = new System.Windows.Forms.RadioButton();
            this.panelToFixMonoSizingBug = new System.Windows.Forms.Panel();
            this.graph = new ZedGraph.ZedGraphControl();
            this.checkRelative = new System.Windows.Forms.CheckBox();
            this.panelToFixMonoSizingBug.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonUnzoom
            // 
            this.buttonUnzoom.Location = new System.Drawing.Point(265, 5);
            this.buttonUnzoom.Margin = new System.Windows.Forms.Padding(4);
            this.buttonUnzoom.Name = "buttonUnzoom";
            this.buttonUnzoom.Size = new System.Drawing.Size(100, 28);
            this.buttonUnzoom.TabIndex = 37;
            this.buttonUnzoom.Text = "Unzoom";
            this.buttonUnzoom.UseVisualStyleBackColor = true;
            this.buttonUnzoom.Click += new System.EventHandler(this.buttonUnzoom_Click);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(4, 10);
            this.label15.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(79, 16);
            this.label15.TabIndex = 36;
            this.label15.Text = "Time range:";
            // 
            // comboBoxTimeRange
            // 
            this.comboBoxTimeRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTimeRange.FormattingEnabled = true;
            this.comboBoxTimeRange.Location = new System.Drawing.Point(96, 6);
            this.comboBoxTimeRange.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxTimeRange.Name = "comboBoxTimeRange";
            this.comboBoxTimeRange.Size = new System.Drawing.Size(160, 24);
            this.comboBoxTimeRange.TabIndex = 35;
            this.comboBoxTimeRange.SelectedIndexChanged += new System.EventHandler(this.comboBoxTimeRange_SelectedIndexChanged);
            // 
            // buttonClearGraph
            // 
            this.buttonClearGraph.Location = new System.Drawing.Point(404, 5);
            this.buttonClearGraph.Margin = new System.Windows.Forms.Padding(4);
            this.buttonClearGraph.Name = "buttonClearGraph";
            this.buttonClearGraph.Size = new System.Drawing.Size(100, 28);
            this.buttonClearGraph.TabIndex = 34;
            this.buttonClearGraph.Text = "Clear graph";
            this.buttonClearGraph.UseVisualStyleBackColor = true;
            this.buttonClearGraph.Click += new System.EventHandler(this.buttonClearGraph_Click);
            // 
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Interval = 3000;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // radioFahrenheit
            // 
            this.radioFahrenheit.AutoSize = true;
            this.radioFahrenheit.Location = new System.Drawing.Point(588, 9);
            this.radioFahrenheit.Margin = new System.Windows.Forms.Padding(4);
            this.radioFahrenheit.Name = "radioFahrenheit";
            this.radioFahrenheit.Size = new System.Drawing.Size(37, 20);
            this.radioFahrenheit.TabIndex = 39;
            this.radioFahrenheit.Text = "°F";
            this.radioFahrenheit.UseVisualStyleBackColor = true;
            this.radioFahrenheit.CheckedChanged += new System.EventHandler(this.radioFahrenheit_CheckedChanged);
            // 
            // radioCelsius
            // 
            this.radioCelsius.AutoSize = true;
            this.radioCelsius.Checked = true;
            this.radioCelsius.Location = new System.Drawing.Point(532, 9);
            this.radioCelsius.Margin = new System.Windows.Forms.Padding(4);
            this.radioCelsius.Name = "radioCelsius";
            this.radioCelsius.Size = new System.Drawing.Size(38, 20);
            this.radioCelsius.TabIndex = 40;
            this.radioCelsius.TabStop = true;
            this.radioCelsius.Text = "°C";
            this.radioCelsius.UseVisualStyleBackColor = true;
            // 
            // panelToFixMonoSizingBug
            // 
            this.panelToFixMonoSizingBug.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelToFixMonoSizingBug.Controls.Add(this.graph);
            this.panelToFixMonoSizingBug.Location = new System.Drawing.Point(8, 39);
            this.panelToFixMonoSizingBug.Margin = new System.Windows.Forms.Padding(4);
            this.panelToFixMonoSizingBug.Name = "panelToFixMonoSizingBug";
            this.panelToFixMonoSizingBug.Size = new System.Drawing.Size(1241, 700);
            this.panelToFixMonoSizingBug.TabIndex = 41;
            // 
            // graph
            // 
            this.graph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graph.Location = new System.Drawing.Point(0, 0);
            this.graph.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.graph.Name = "graph";
            this.graph.ScrollGrace = 0D;
            this.graph.ScrollMaxX = 0D;
            this.graph.ScrollMaxY = 0D;
            this.graph.ScrollMaxY2 = 0D;
            this.graph.ScrollMinX = 0D;
            this.graph.ScrollMinY = 0D;
            this.graph.ScrollMinY2 = 0D;
            this.graph.Size = new System.Drawing.Size(1241, 700);
            this.graph.TabIndex = 33;
            this.graph.UseExtendedPrintDialog = true;
            // 
            // checkRelative
            // 
            this.checkRelative.AutoSize = true;
            this.checkRelative.Location = new System.Drawing.Point(643, 9);
            this.checkRelative.Margin = new System.Windows.Forms.Padding(4);
            this.checkRelative.Name = "checkRelative";
            this.checkRelative.Size = new System.Drawing.Size(142, 20);
            this.checkRelative.TabIndex = 42;
            this.checkRelative.Text = "Relative to Ambient";
            this.checkRelative.UseVisualStyleBackColor = true;
            this.checkRelative.CheckedChanged += new System.EventHandler(this.checkRelative_CheckedChanged);
            // 
            // ucTemperatureGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkRelative);
            this.Controls.Add(this.panelToFixMonoSizingBug);
            this.Controls.Add(this.radioFahrenheit);
            this.Controls.Add(this.radioCelsius);
            this.Controls.Add(this.buttonUnzoom);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.comboBoxTimeRange);
            this.Controls.Add(this.buttonClearGraph);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "ucTemperatureGraph";
            this.Size = new System.Drawing.Size(1253, 743);
            this.panelToFixMonoSizingBug.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button buttonUnzoom;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.ComboBox comboBoxTimeRange;
        private System.Windows.Forms.Button buttonClearGraph;
        private ZedGraph.ZedGraphControl graph;
        private System.Windows.Forms.Timer timerRefresh;
        private System.Windows.Forms.RadioButton radioFahrenheit;
        private System.Windows.Forms.RadioButton radioCelsius;
        private System.Windows.Forms.Panel panelToFixMonoSizingBug;
        private System.Windows.Forms.CheckBox checkRelative;
    }
}
