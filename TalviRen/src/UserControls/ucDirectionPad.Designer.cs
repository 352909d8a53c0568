namespace TalviRen.UserControls
{
   partial class ucDirectionPad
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
         // ucDirectionPad
         // 
         this.BackColor = System.Drawing.Color.Transparent;
         this.Name = "ucDirectionPad";
         this.Paint += new System.Windows.Forms.PaintEventHandler(this.UcDirectionPad_Paint);
         this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.UcDirectionPad_KeyDown);
         this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.UcDirectionPad_KeyUp);
         this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UcDirectionPad_MouseDown);
         this.MouseLeave += new System.EventHandler(this.UcDirectionPad_MouseLeave);
         this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.UcDirectionPad_MouseMove);
         this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UcDirectionPad_MouseUp);
         this.Resize += new System.EventHandler(this.UcDirectionPad_Resize);
         this.ResumeLayout(false);
      }
   }
}
