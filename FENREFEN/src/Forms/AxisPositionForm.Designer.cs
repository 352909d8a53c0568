namespace FENREFEN.Forms
{
    partial class AxisPositionForm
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
            this.components = new System.ComponentModel.Container();
            this.graphPositions = new ZedGraph.ZedGraphControl();
            this.SuspendLayout();
            //
            // graphPositions
            //
            this.graphPositions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.graphPositions.Location = new System.Drawing.Point(12, 12);
            this.graphPositions.Name = "graphPositions";
            this.graphPositions.ScrollGrace = 0D;
            this.graphPositions.ScrollMaxX = 0D;
            this.graphPositions.ScrollMaxY = 0D;
            this.graphPositions.ScrollMaxY2 = 0D;
            this.graphPositions.ScrollMinX = 0D;
            this.graphPositions.ScrollMinY = 0D;
            this.graphPositions.ScrollMinY2 = 0D;
            this.graphPositions.Size = new System.Drawing.Size(657, 412);
            this.graphPositions.TabIndex = 0;
            //
            // AxisPositionForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(681, 436);
            this.Controls.Add(this.graphPositions);
            this.Name = "AxisPositionForm";
            this.Text = "Axis Positions";
            this.ResumeLayout(false);
        }

        #endregion

        private ZedGraph.ZedGraphControl graphPositions;
    }
}
