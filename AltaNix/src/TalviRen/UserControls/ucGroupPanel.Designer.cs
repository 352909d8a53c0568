namespace TalviRen.UserControls
{
    partial class ucGroupPanel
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
            this.SuspendLayout();
            // 
            // ucGroupPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ucGroupPanel";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(236, 224);
            this.SizeChanged += new System.EventHandler(this.ucGroupPanel_SizeChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ucGroupPanel_Paint);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ucGroupPanel_Layout);
            this.ResumeLayout(false);
        }
    }
}
