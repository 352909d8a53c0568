namespace FENREFEN.GUI.Controls
{
    partial class ucTemperatureControl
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
            components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.buttonFansOn = new System.Windows.Forms.Button();
            this.buttonFansOff = new System.Windows.Forms.Button();
            this.dataGridTemperatures = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTemp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeltaTemp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutFans = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelSideFans = new System.Windows.Forms.Label();
            this.labelRearFans = new System.Windows.Forms.Label();
            this.menuButtonSideFans = new AltaNix.Controls.ucMenuButton();
            this.menuButtonRearFans = new AltaNix.Controls.ucMenuButton();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.groupPanelFans = new TalviRen.UserControls.ucGroupPanel();
            this.panelFansContainer = new System.Windows.Forms.Panel();
            this.groupPanelTemperature = new TalviRen.UserControls.ucGroupPanel();
            this.panelTemperatureContainer = new System.Windows.Forms.Panel();
            this.radioFahrenheit = new System.Windows.Forms.RadioButton();
            this.radioCelsius = new System.Windows.Forms.RadioButton();
            this.linkLabelShowGraph = new System.Windows.Forms.LinkLabel();
            this.groupPanelHeaters = new TalviRen.UserControls.ucGroupPanel();
            this.panelHeatersContainer = new System.Windows.Forms.Panel();
            this.tableLayoutHeaters = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.ucMenuButton1 = new AltaNix.Controls.ucMenuButton();
            this.ucMenuButton2 = new AltaNix.Controls.ucMenuButton();
            this.groupPanelConnection = new TalviRen.UserControls.ucGroupPanel();
            this.tableLayoutConnections = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelRegulationDayNightStatus = new System.Windows.Forms.Label();
            this.buttonRegulatorSettings = new System.Windows.Forms.Button();
            this.checkBoxEnableRegulator = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridTemperatures)).BeginInit();
            this.tableLayoutFans.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.groupPanelFans.SuspendLayout();
            this.panelFansContainer.SuspendLayout();
            this.groupPanelTemperature.SuspendLayout();
            this.panelTemperatureContainer.SuspendLayout();
            this.groupPanelHeaters.SuspendLayout();
            this.panelHeatersContainer.SuspendLayout();
            this.tableLayoutHeaters.SuspendLayout();
            this.groupPanelConnection.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonFansOn
            // 
            this.buttonFansOn.Location = new System.Drawing.Point(2, 4);
            this.buttonFansOn.Name = "buttonFansOn";
            this.buttonFansOn.Size = new System.Drawing.Size(75, 23);
            this.buttonFansOn.TabIndex = 1;
            this.buttonFansOn.Text = "Turn On";
            this.buttonFansOn.UseVisualStyleBackColor = true;
            this.buttonFansOn.Click += new System.EventHandler(this.buttonFansOn_Click);
            // 
            // buttonFansOff
            // 
            this.buttonFansOff.Location = new System.Drawing.Point(83, 4);
            this.buttonFansOff.Name = "buttonFansOff";
            this.buttonFansOff.Size = new System.Drawing.Size(75, 23);
            this.buttonFansOff.TabIndex = 1;
            this.buttonFansOff.Text = "Turn Off";
            this.buttonFansOff.UseVisualStyleBackColor = true;
            this.buttonFansOff.Click += new System.EventHandler(this.buttonFansOff_Click);
            // 
            // dataGridTemperatures
            // 
            this.dataGridTemperatures.AllowUserToAddRows = false;
            this.dataGridTemperatures.AllowUserToResizeRows = false;
            this.dataGridTemperatures.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridTemperatures.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridTemperatures.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridTemperatures.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colTemp,
            this.DeltaTemp});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridTemperatures.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridTemperatures.Location = new System.Drawing.Point(2, 24);
            this.dataGridTemperatures.MultiSelect = false;
            this.dataGridTemperatures.Name = "dataGridTemperatures";
            this.dataGridTemperatures.ReadOnly = true;
            this.dataGridTemperatures.RowHeadersVisible = false;
            this.dataGridTemperatures.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridTemperatures.Size = new System.Drawing.Size(230, 138);
            this.dataGridTemperatures.TabIndex = 2;
            this.dataGridTemperatures.SelectionChanged += new System.EventHandler(this.dataGridTemperatures_SelectionChanged);
            // 
            // colName
            // 
            this.colName.FillWeight = 50F;
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colTemp
            // 
            this.colTemp.FillWeight = 25F;
            this.colTemp.HeaderText = "Temp";
            this.colTemp.Name = "colTemp";
            this.colTemp.ReadOnly = true;
            this.colTemp.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DeltaTemp
            // 
            this.DeltaTemp.FillWeight = 25F;
            this.DeltaTemp.HeaderText = "dTemp";
            this.DeltaTemp.Name = "DeltaTemp";
            this.DeltaTemp.ReadOnly = true;
            this.DeltaTemp.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // timerRefresh
            // 
            this.timerRefresh.Interval = 200;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // tableLayoutFans
            // 
            this.tableLayoutFans.AutoSize = true;
            this.tableLayoutFans.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutFans.ColumnCount = 3;
            this.tableLayoutFans.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutFans.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutFans.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutFans.Controls.Add(this.label1, 0, 0);
            this.tableLayoutFans.Controls.Add(this.label3, 0, 1);
            this.tableLayoutFans.Controls.Add(this.labelSideFans, 1, 1);
            this.tableLayoutFans.Controls.Add(this.labelRearFans, 1, 0);
            this.tableLayoutFans.Controls.Add(this.menuButtonSideFans, 2, 1);
            this.tableLayoutFans.Controls.Add(this.menuButtonRearFans, 2, 0);
            this.tableLayoutFans.Location = new System.Drawing.Point(2, 33);
            this.tableLayoutFans.Name = "tableLayoutFans";
            this.tableLayoutFans.RowCount = 2;
            this.tableLayoutFans.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutFans.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutFans.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutFans.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutFans.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutFans.Size = new System.Drawing.Size(151, 58);
            this.tableLayoutFans.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(3, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Rear fans";
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(5, 37);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(60, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Side fans";
            // 
            // labelSideFans
            // 
            this.labelSideFans.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelSideFans.AutoSize = true;
            this.labelSideFans.BackColor = System.Drawing.Color.Black;
            this.labelSideFans.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelSideFans.ForeColor = System.Drawing.Color.White;
            this.labelSideFans.Location = new System.Drawing.Point(71, 32);
            this.labelSideFans.MinimumSize = new System.Drawing.Size(45, 2);
            this.labelSideFans.Name = "labelSideFans";
            this.labelSideFans.Padding = new System.Windows.Forms.Padding(4);
            this.labelSideFans.Size = new System.Drawing.Size(45, 23);
            this.labelSideFans.TabIndex = 0;
            this.labelSideFans.Text = "OFF";
            this.labelSideFans.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelRearFans
            // 
            this.labelRearFans.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelRearFans.AutoSize = true;
            this.labelRearFans.BackColor = System.Drawing.Color.Black;
            this.labelRearFans.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelRearFans.ForeColor = System.Drawing.Color.White;
            this.labelRearFans.Location = new System.Drawing.Point(71, 3);
            this.labelRearFans.MinimumSize = new System.Drawing.Size(45, 2);
            this.labelRearFans.Name = "labelRearFans";
            this.labelRearFans.Padding = new System.Windows.Forms.Padding(4);
            this.labelRearFans.Size = new System.Drawing.Size(45, 23);
            this.labelRearFans.TabIndex = 0;
            this.labelRearFans.Text = "OFF";
            this.labelRearFans.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // menuButtonSideFans
            // 
            this.menuButtonSideFans.Location = new System.Drawing.Point(122, 32);
            this.menuButtonSideFans.Name = "menuButtonSideFans";
            this.menuButtonSideFans.Size = new System.Drawing.Size(26, 23);
            this.menuButtonSideFans.TabIndex = 1;
            this.menuButtonSideFans.UseVisualStyleBackColor = true;
            // 
            // menuButtonRearFans
            // 
            this.menuButtonRearFans.Location = new System.Drawing.Point(122, 3);
            this.menuButtonRearFans.Name = "menuButtonRearFans";
            this.menuButtonRearFans.Size = new System.Drawing.Size(26, 23);
            this.menuButtonRearFans.TabIndex = 1;
            this.menuButtonRearFans.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.groupPanelFans, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.groupPanelTemperature, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.groupPanelHeaters, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.groupPanelConnection, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 4);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 5;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(254, 611);
            this.tableLayoutPanel2.TabIndex = 4;
            // 
            // groupPanelFans
            // 
            this.groupPanelFans.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanelFans.AutoSize = true;
            this.groupPanelFans.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupPanelFans.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelFans.CaptionText = "Fans";
            this.groupPanelFans.Controls.Add(this.panelFansContainer);
            this.groupPanelFans.IsCollapsible = true;
            this.groupPanelFans.Location = new System.Drawing.Point(3, 285);
            this.groupPanelFans.Name = "groupPanelFans";
            this.groupPanelFans.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelFans.Size = new System.Drawing.Size(248, 125);
            this.groupPanelFans.TabIndex = 1;
            // 
            // panelFansContainer
            // 
            this.panelFansContainer.AutoSize = true;
            this.panelFansContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelFansContainer.Controls.Add(this.tableLayoutFans);
            this.panelFansContainer.Controls.Add(this.buttonFansOff);
            this.panelFansContainer.Controls.Add(this.buttonFansOn);
            this.panelFansContainer.Location = new System.Drawing.Point(4, 25);
            this.panelFansContainer.Name = "panelFansContainer";
            this.panelFansContainer.Size = new System.Drawing.Size(161, 94);
            this.panelFansContainer.TabIndex = 4;
            // 
            // groupPanelTemperature
            // 
            this.groupPanelTemperature.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanelTemperature.AutoSize = true;
            this.groupPanelTemperature.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupPanelTemperature.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelTemperature.CaptionText = "Temperature";
            this.groupPanelTemperature.Controls.Add(this.panelTemperatureContainer);
            this.groupPanelTemperature.IsCollapsible = true;
            this.groupPanelTemperature.Location = new System.Drawing.Point(3, 83);
            this.groupPanelTemperature.Name = "groupPanelTemperature";
            this.groupPanelTemperature.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelTemperature.Size = new System.Drawing.Size(248, 196);
            this.groupPanelTemperature.TabIndex = 1;
            // 
            // panelTemperatureContainer
            // 
            this.panelTemperatureContainer.AutoSize = true;
            this.panelTemperatureContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelTemperatureContainer.Controls.Add(this.radioFahrenheit);
            this.panelTemperatureContainer.Controls.Add(this.radioCelsius);
            this.panelTemperatureContainer.Controls.Add(this.linkLabelShowGraph);
            this.panelTemperatureContainer.Controls.Add(this.dataGridTemperatures);
            this.panelTemperatureContainer.Location = new System.Drawing.Point(4, 25);
            this.panelTemperatureContainer.Name = "panelTemperatureContainer";
            this.panelTemperatureContainer.Size = new System.Drawing.Size(238, 165);
            this.panelTemperatureContainer.TabIndex = 4;
            // 
            // radioFahrenheit
            // 
            this.radioFahrenheit.AutoSize = true;
            this.radioFahrenheit.Location = new System.Drawing.Point(200, 3);
            this.radioFahrenheit.Name = "radioFahrenheit";
            this.radioFahrenheit.Size = new System.Drawing.Size(35, 17);
            this.radioFahrenheit.TabIndex = 4;
            this.radioFahrenheit.Text = "°F";
            this.radioFahrenheit.UseVisualStyleBackColor = true;
            // 
            // radioCelsius
            // 
            this.radioCelsius.AutoSize = true;
            this.radioCelsius.Checked = true;
            this.radioCelsius.Location = new System.Drawing.Point(158, 3);
            this.radioCelsius.Name = "radioCelsius";
            this.radioCelsius.Size = new System.Drawing.Size(36, 17);
            this.radioCelsius.TabIndex = 4;
            this.radioCelsius.TabStop = true;
            this.radioCelsius.Text = "°C";
            this.radioCelsius.UseVisualStyleBackColor = true;
            // 
            // linkLabelShowGraph
            // 
            this.linkLabelShowGraph.AutoSize = true;
            this.linkLabelShowGraph.Location = new System.Drawing.Point(2, 4);
            this.linkLabelShowGraph.Name = "linkLabelShowGraph";
            this.linkLabelShowGraph.Size = new System.Drawing.Size(64, 13);
            this.linkLabelShowGraph.TabIndex = 3;
            this.linkLabelShowGraph.TabStop = true;
            this.linkLabelShowGraph.Text = "Show graph";
            this.linkLabelShowGraph.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelShowGraph_LinkClicked);
            // 
            // groupPanelHeaters
            // 
            this.groupPanelHeaters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanelHeaters.AutoSize = true;
            this.groupPanelHeaters.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupPanelHeaters.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelHeaters.CaptionText = "Heaters";
            this.groupPanelHeaters.Controls.Add(this.panelHeatersContainer);
            this.groupPanelHeaters.IsCollapsible = true;
            this.groupPanelHeaters.Location = new System.Drawing.Point(3, 416);
            this.groupPanelHeaters.Name = "groupPanelHeaters";
            this.groupPanelHeaters.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelHeaters.Size = new System.Drawing.Size(248, 94);
            this.groupPanelHeaters.TabIndex = 1;
            // 
            // panelHeatersContainer
            // 
            this.panelHeatersContainer.AutoSize = true;
            this.panelHeatersContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelHeatersContainer.Controls.Add(this.tableLayoutHeaters);
            this.panelHeatersContainer.Location = new System.Drawing.Point(4, 25);
            this.panelHeatersContainer.Name = "panelHeatersContainer";
            this.panelHeatersContainer.Size = new System.Drawing.Size(196, 63);
            this.panelHeatersContainer.TabIndex = 5;
            // 
            // tableLayoutHeaters
            // 
            this.tableLayoutHeaters.AutoSize = true;
            this.tableLayoutHeaters.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutHeaters.ColumnCount = 3;
            this.tableLayoutHeaters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutHeaters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutHeaters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutHeaters.Controls.Add(this.label2, 0, 0);
            this.tableLayoutHeaters.Controls.Add(this.label4, 0, 1);
            this.tableLayoutHeaters.Controls.Add(this.label5, 1, 1);
            this.tableLayoutHeaters.Controls.Add(this.label6, 1, 0);
            this.tableLayoutHeaters.Controls.Add(this.ucMenuButton1, 2, 1);
            this.tableLayoutHeaters.Controls.Add(this.ucMenuButton2, 2, 0);
            this.tableLayoutHeaters.Location = new System.Drawing.Point(2, 2);
            this.tableLayoutHeaters.Name = "tableLayoutHeaters";
            this.tableLayoutHeaters.RowCount = 2;
            this.tableLayoutHeaters.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutHeaters.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutHeaters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutHeaters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutHeaters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutHeaters.Size = new System.Drawing.Size(191, 58);
            this.tableLayoutHeaters.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(22, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Primary mirror";
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(3, 37);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(102, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Secondary mirror";
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Black;
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label5.ForeColor = System.Drawing.Color.White;
            this.label5.Location = new System.Drawing.Point(111, 32);
            this.label5.MinimumSize = new System.Drawing.Size(45, 2);
            this.label5.Name = "label5";
            this.label5.Padding = new System.Windows.Forms.Padding(4);
            this.label5.Size = new System.Drawing.Size(45, 23);
            this.label5.TabIndex = 0;
            this.label5.Text = "OFF";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label6
            // 
            this.label6.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Black;
            this.label6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(111, 3);
            this.label6.MinimumSize = new System.Drawing.Size(45, 2);
            this.label6.Name = "label6";
            this.label6.Padding = new System.Windows.Forms.Padding(4);
            this.label6.Size = new System.Drawing.Size(45, 23);
            this.label6.TabIndex = 0;
            this.label6.Text = "OFF";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ucMenuButton1
            // 
            this.ucMenuButton1.Location = new System.Drawing.Point(162, 32);
            this.ucMenuButton1.Name = "ucMenuButton1";
            this.ucMenuButton1.Size = new System.Drawing.Size(26, 23);
            this.ucMenuButton1.TabIndex = 1;
            this.ucMenuButton1.UseVisualStyleBackColor = true;
            // 
            // ucMenuButton2
            // 
            this.ucMenuButton2.Location = new System.Drawing.Point(162, 3);
            this.ucMenuButton2.Name = "ucMenuButton2";
            this.ucMenuButton2.Size = new System.Drawing.Size(26, 23);
            this.ucMenuButton2.TabIndex = 1;
            this.ucMenuButton2.UseVisualStyleBackColor = true;
            // 
            // groupPanelConnection
            // 
            this.groupPanelConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanelConnection.AutoSize = true;
            this.groupPanelConnection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupPanelConnection.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelConnection.CaptionText = "Connection";
            this.groupPanelConnection.Controls.Add(this.tableLayoutConnections);
            this.groupPanelConnection.IsCollapsible = true;
            this.groupPanelConnection.Location = new System.Drawing.Point(3, 3);
            this.groupPanelConnection.Name = "groupPanelConnection";
            this.groupPanelConnection.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelConnection.Size = new System.Drawing.Size(248, 74);
            this.groupPanelConnection.TabIndex = 3;
            // 
            // tableLayoutConnections
            // 
            this.tableLayoutConnections.AutoSize = true;
            this.tableLayoutConnections.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutConnections.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutConnections.ColumnCount = 1;
            this.tableLayoutConnections.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutConnections.Location = new System.Drawing.Point(4, 25);
            this.tableLayoutConnections.Name = "tableLayoutConnections";
            this.tableLayoutConnections.RowCount = 2;
            this.tableLayoutConnections.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutConnections.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutConnections.Size = new System.Drawing.Size(202, 43);
            this.tableLayoutConnections.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelRegulationDayNightStatus);
            this.panel1.Controls.Add(this.buttonRegulatorSettings);
            this.panel1.Controls.Add(this.checkBoxEnableRegulator);
            this.panel1.Location = new System.Drawing.Point(3, 516);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(248, 92);
            this.panel1.TabIndex = 4;
            // 
            // labelRegulationDayNightStatus
            // 
            this.labelRegulationDayNightStatus.AutoSize = true;
            this.labelRegulationDayNightStatus.Location = new System.Drawing.Point(3, 50);
            this.labelRegulationDayNightStatus.Name = "labelRegulationDaytimeStatus";
            this.labelRegulationDayNightStatus.Padding = new System.Windows.Forms.Padding(3);
            this.labelRegulationDayNightStatus.Size = new System.Drawing.Size(111, 32);
            this.labelRegulationDayNightStatus.TabIndex = 7;
            this.labelRegulationDayNightStatus.Text = "Daytime status\r\nNext transition status";
            // 
            // buttonRegulatorSettings
            // 
            this.buttonRegulatorSettings.Location = new System.Drawing.Point(4, 24);
            this.buttonRegulatorSettings.Name = "buttonRegulatorSettings";
            this.buttonRegulatorSettings.Size = new System.Drawing.Size(118, 23);
            this.buttonRegulatorSettings.TabIndex = 6;
            this.buttonRegulatorSettings.Text = "Regulation settings";
            this.buttonRegulatorSettings.UseVisualStyleBackColor = true;
            this.buttonRegulatorSettings.Click += new System.EventHandler(this.buttonUpdateConfig_Click);
            // 
            // checkBoxEnableRegulator
            // 
            this.checkBoxEnableRegulator.AutoSize = true;
            this.checkBoxEnableRegulator.Location = new System.Drawing.Point(4, 3);
            this.checkBoxEnableRegulator.Name = "checkBoxEnableRegulator";
            this.checkBoxEnableRegulator.Size = new System.Drawing.Size(167, 17);
            this.checkBoxEnableRegulator.TabIndex = 5;
            this.checkBoxEnableRegulator.Text = "Enable temperature regulation";
            this.checkBoxEnableRegulator.UseVisualStyleBackColor = true;
            // 
            // ucTemperatureControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "ucTemperatureControl";
            this.Size = new System.Drawing.Size(251, 582);
            this.Load += new System.EventHandler(this.ucTemperatureControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridTemperatures)).EndInit();
            this.tableLayoutFans.ResumeLayout(false);
            this.tableLayoutFans.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.groupPanelFans.ResumeLayout(false);
            this.groupPanelFans.PerformLayout();
            this.panelFansContainer.ResumeLayout(false);
            this.panelFansContainer.PerformLayout();
            this.groupPanelTemperature.ResumeLayout(false);
            this.groupPanelTemperature.PerformLayout();
            this.panelTemperatureContainer.ResumeLayout(false);
            this.panelTemperatureContainer.PerformLayout();
            this.groupPanelHeaters.ResumeLayout(false);
            this.groupPanelHeaters.PerformLayout();
            this.panelHeatersContainer.ResumeLayout(false);
            this.panelHeatersContainer.PerformLayout();
            this.tableLayoutHeaters.ResumeLayout(false);
            this.tableLayoutHeaters.PerformLayout();
            this.groupPanelConnection.ResumeLayout(false);
            this.groupPanelConnection.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button buttonFansOn;
        private System.Windows.Forms.Button buttonFansOff;
        private System.Windows.Forms.DataGridView dataGridTemperatures;
        private System.Windows.Forms.Timer timerRefresh;
        private System.Windows.Forms.TableLayoutPanel tableLayoutFans;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelSideFans;
        private System.Windows.Forms.Label labelRearFans;
        private AltaNix.Controls.ucMenuButton menuButtonSideFans;
        private AltaNix.Controls.ucMenuButton menuButtonRearFans;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private TalviRen.UserControls.ucGroupPanel groupPanelFans;
        private TalviRen.UserControls.ucGroupPanel groupPanelTemperature;
        private TalviRen.UserControls.ucGroupPanel groupPanelHeaters;
        private System.Windows.Forms.LinkLabel linkLabelShowGraph;
        private System.Windows.Forms.TableLayoutPanel tableLayoutHeaters;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private AltaNix.Controls.ucMenuButton ucMenuButton1;
        private AltaNix.Controls.ucMenuButton ucMenuButton2;
        private System.Windows.Forms.Panel panelFansContainer;
        private TalviRen.UserControls.ucGroupPanel groupPanelConnection;
        private System.Windows.Forms.Panel panelTemperatureContainer;
        private System.Windows.Forms.Panel panelHeatersContainer;
        private System.Windows.Forms.TableLayoutPanel tableLayoutConnections;
        private System.Windows.Forms.RadioButton radioFahrenheit;
        private System.Windows.Forms.RadioButton radioCelsius;
        private System.Windows.Forms.CheckBox checkBoxEnableRegulator;
        private System.Windows.Forms.Button buttonRegulatorSettings;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTemp;
        private System.Windows.Forms.DataGridViewTextBoxColumn DeltaTemp;
        private System.Windows.Forms.Label labelRegulationDayNightStatus;
    }
}
