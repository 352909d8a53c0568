/*
 * Draws a round direction pad with four arrow chevrons, Az/Alt labels and a rotation handle, and
 * highlights a 45° ring slice for the direction or diagonal being pointed at or held down. Resize
 * fixes the center, and Paint computes the radii and stores the inverse of its rotation transform.
 * The mouse handlers use that inverse to map pointer positions back into the unrotated layout,
 * then set four direction flags that the next Paint reads. Arrow keys set the same flags, and
 * dragging the handle at the top changes RotationAngleDegs. Until the first Paint, the radii are
 * zero and the stored transform is identity.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Diagnostics;

using TalviRen.Maths;

namespace TalviRen.UserControls
{
   public partial class ucDirectionPad : UserControl
   {
      /// <summary>
      /// Inverse of the transform used by the last Paint. TransformPoint uses it to turn client
      /// coordinates into unrotated layout coordinates.
      /// </summary>
      Matrix _currentTransform = new Matrix();
      /// <summary>
      /// MouseDown switches this to dragging when the handle is hit, MouseUp resets it, and
      /// MouseMove checks it to choose between rotating and hit testing.
      /// </summary>
      DirectionPadState _state = DirectionPadState.None;

      /// <summary>
      /// Set by both the pointer hit test and the arrow keys. Two adjacent flags together mean a
      /// diagonal, which Paint draws as a corner slice.
      /// </summary>
      bool MouseOverUp = false;
      bool MouseOverDown = false;
      bool MouseOverLeft = false;
      bool MouseOverRight = false;

      public ucDirectionPad()
      {
         InitializeComponent();
         // Every mouse move and key press invalidates the control, so double buffering keeps the
         // frequent repaints from flickering.
         DoubleBuffered = true;
      }

      /// <summary>
      /// Clockwise degrees, with 0 meaning the up arrow points up. Dragging produces values in
      /// -180..180, snapped to 0 within ±5.
      /// </summary>
      public double RotationAngleDegs { get; set; }
      /// <summary>
      /// CenterX and CenterY come from Resize, while OuterRadius and InnerRadius are recomputed on
      /// every Paint.
      /// </summary>
      private int CenterX { get; set; }
      private int CenterY { get; set; }
      private int OuterRadius { get; set; }
      private int InnerRadius { get; set; }

      /// <summary>
      /// Builds two segments that meet at the apex (x1,y1), one arm ending at offset (dx1,dy1) and
      /// the other at (dx2,dy2). When open, they are stroked as a chevron with the pen. When
      /// closed, FillPath closes the shape implicitly and fills it white, and the pen is not used.
      /// </summary>
      private void DrawTriangle(Graphics g,Pen pen,
         int x1,int y1,int dx1,int dy1,int dx2, int dy2,bool closeTriangle)
      {
         using (GraphicsPath gpath = new GraphicsPath())
         {
            gpath.AddLine(x1 + dx1, y1 + dy1, x1, y1);
            gpath.AddLine(x1,y1,x1+dx2,y1+dy2);
            if (closeTriangle)
            { 
               g.FillPath(Brushes.White,gpath);
            }
            else
            {
               g.DrawPath(pen,gpath);
            }
         }
      }

      /// <summary>
      /// The outer arc runs forward and the inner arc runs back over the same span, so the filled
      /// path is a ring segment. Angles follow GDI+, measured clockwise from +x, so -112.5 with a
      /// 45° sweep is centered on straight up.
      /// </summary>
      private void FillDirectionSlice(Graphics g,Brush brush,double startAngleDegs,double sweepAngleDegs)
      {
         using (GraphicsPath gpath = new GraphicsPath())
         {
            gpath.AddArc(CenterX-OuterRadius, CenterY-OuterRadius, 2*OuterRadius, 2*OuterRadius, (float)startAngleDegs, (float)sweepAngleDegs);
            gpath.AddArc(CenterX-InnerRadius, CenterY-InnerRadius, 2*InnerRadius, 2*InnerRadius, (float)(startAngleDegs+sweepAngleDegs), -(float)sweepAngleDegs);
            g.FillPath(brush,gpath);   
         }
      }

      private void UcDirectionPad_Paint(object sender, PaintEventArgs e)
      {
         Graphics g = e.Graphics;

         // Rotating between the two translations turns the drawing about the pad center rather
         // than the client origin.
         g.TranslateTransform(CenterX,CenterY);
         g.RotateTransform((float)RotationAngleDegs);
         g.TranslateTransform(-CenterX,-CenterY);
         // The inverse is saved so later mouse events can undo this exact rotation.
         _currentTransform = g.Transform;
         _currentTransform.Invert();
         
         g.SmoothingMode = SmoothingMode.AntiAlias;

         // For a 205×205 control, innerWidth is 200, which gives OuterRadius 100, inner diameter
         // 40, InnerRadius 20, triangleInset 80 and triangleHalfHeight 10.
         int innerWidth = Math.Min(this.Width,this.Height) - 5;
         OuterRadius = MathUtil.RoundInt(innerWidth / 2.0);
         int innerCircleDiameter = MathUtil.RoundInt(0.2 * innerWidth);
         InnerRadius = MathUtil.RoundInt(innerCircleDiameter / 2.0);
         int outerEllipseX = CenterX - OuterRadius;
         int outerEllipseY = CenterY - OuterRadius;
         int dashEllipseX = CenterX - InnerRadius;
         int dashEllipseY = CenterY - InnerRadius;
         int triangleInset = MathUtil.RoundInt(0.8 * OuterRadius);
         int triangleHalfHeight = MathUtil.RoundInt(0.05 * innerWidth);

         using (Pen borderPen = new Pen(Color.White,2.0F))
         {

            // Draw border part
            using (Brush borderBrush = new SolidBrush(Color.FromArgb(0xFF,0x38,0x79,0xD9)))
            {
               g.FillEllipse(borderBrush,outerEllipseX, outerEllipseY, innerWidth, innerWidth);
            }

            // Draw inner circle
            g.FillEllipse(Brushes.Black,dashEllipseX, dashEllipseY, innerCircleDiameter, innerCircleDiameter);

            // Draw triangles
            Pen upPen = borderPen;
            Pen downPen = borderPen;
            Pen leftPen = borderPen;
            Pen rightPen = borderPen;
            Brush highlightBrush = Brushes.DarkBlue; 
            // Highlight point(s)
            if (MouseOverUp && MouseOverLeft)
            {
               FillDirectionSlice(g,highlightBrush,-157.5,45);
            }
            else if (MouseOverUp && MouseOverRight)
            {
               FillDirectionSlice(g,highlightBrush,-67.5,45);
            }
            else if (MouseOverDown && MouseOverLeft)
            {
               FillDirectionSlice(g,highlightBrush,112.5,45);
            }
            else if (MouseOverDown && MouseOverRight)
            {
               FillDirectionSlice(g,highlightBrush,22.5,45);
            }
            else if (MouseOverUp)
            {
               FillDirectionSlice(g,highlightBrush,-112.5,45);
            }
            else if (MouseOverDown)
            {
               FillDirectionSlice(g,highlightBrush,67.5,45);
            }
            else if (MouseOverLeft)
            {
               FillDirectionSlice(g,highlightBrush,157.5,45);
            }
            else if (MouseOverRight)
            {
               FillDirectionSlice(g,highlightBrush,-22.5,45);
            }

            using (Font labelFont = new Font(FontFamily.GenericSansSerif,12.0F,FontStyle.Bold,GraphicsUnit.Pixel))
            {
               StringFormat stringFormat = new StringFormat();  
               stringFormat.Alignment = StringAlignment.Near;
               stringFormat.LineAlignment = StringAlignment.Center;

               // Beyond ±90° the labels would be upside down, so each one is flipped about its own
               // anchor.
               bool rotate180 = RotationAngleDegs > 90.0 || RotationAngleDegs < -90.0;

               // Each label sits two half-heights inward from its arrow tip. For example, "-Az" is
               // anchored at CenterX-60 and left-aligned, so the text extends toward the center.
               DrawRotatedText(g,"-Az",labelFont,Brushes.White,CenterX - triangleInset + 2*triangleHalfHeight,CenterY,stringFormat,rotate180);
               stringFormat.Alignment = StringAlignment.Far;
               DrawRotatedText(g,"+Az",labelFont,Brushes.White,CenterX + triangleInset - 2*triangleHalfHeight,CenterY,stringFormat,rotate180);
               stringFormat.Alignment = StringAlignment.Center;
               stringFormat.LineAlignment = StringAlignment.Near;
               DrawRotatedText(g,"+Alt",labelFont,Brushes.White,CenterX,CenterY - triangleInset + 2*triangleHalfHeight,stringFormat,rotate180);
               stringFormat.LineAlignment = StringAlignment.Far;
               DrawRotatedText(g,"-Alt",labelFont,Brushes.White,CenterX,CenterY + triangleInset - 2*triangleHalfHeight,stringFormat,rotate180);
            }

            // The arm offsets use integer division, so with a half-height of 10, -10*2/3 truncates
            // to -6. The left chevron's apex is at CenterX-80, with arms reaching to +10 in x and
            // ±6 in y.
            DrawTriangle(g,leftPen,CenterX - triangleInset, CenterY, triangleHalfHeight, -triangleHalfHeight * 2 / 3, triangleHalfHeight, triangleHalfHeight *2 /3,false);
            DrawTriangle(g,rightPen,CenterX + triangleInset, CenterY, -triangleHalfHeight, -triangleHalfHeight * 2 / 3, -triangleHalfHeight, triangleHalfHeight * 2 / 3,false);

            DrawTriangle(g,upPen,CenterX, CenterY - triangleInset, -triangleHalfHeight * 2 / 3, triangleHalfHeight, triangleHalfHeight * 2 / 3, triangleHalfHeight,false);
            DrawTriangle(g,downPen,CenterX, CenterY + triangleInset, -triangleHalfHeight * 2 / 3, -triangleHalfHeight, triangleHalfHeight * 2 / 3, -triangleHalfHeight,false);

            // Rotation drag handle
            g.FillEllipse(Brushes.Black,CenterX-3,CenterY-OuterRadius-3,6,6);

            // No rotation triangles
            int cornerRadius = MathUtil.RoundInt(triangleInset / 1.414);

            // cornerRadius places these on the diagonals at the arrows' inset. With an inset of
            // 80, 80/1.414 rounds to 57, and each leg is triangleHalfHeight/2, which is 5.
            DrawTriangle(g,borderPen,CenterX - cornerRadius, CenterY - cornerRadius, triangleHalfHeight / 2,  0, 0, triangleHalfHeight / 2,true);
            DrawTriangle(g,borderPen,CenterX + cornerRadius, CenterY - cornerRadius, -triangleHalfHeight / 2, 0, 0, triangleHalfHeight / 2,true);
            DrawTriangle(g,borderPen,CenterX - cornerRadius, CenterY + cornerRadius, 0, -triangleHalfHeight / 2, triangleHalfHeight / 2, 0,true);
            DrawTriangle(g,borderPen,CenterX + cornerRadius, CenterY + cornerRadius, -triangleHalfHeight / 2, 0, 0, -triangleHalfHeight / 2,true);
         }
      }

      /// <summary>
      /// Works on a copy of the format so that the caller's alignment changes between labels are
      /// not affected. After a 180° turn about (x,y), Near and Far are swapped so the text still
      /// lies on the same side of the anchor.
      /// </summary>
      private void DrawRotatedText(Graphics g,string text,Font font,Brush brush,int x,int y,StringFormat format,bool rotate180)
      {
         Matrix originalTransform = g.Transform;
         StringFormat stringFormat = new StringFormat(format);
         if (rotate180)
         {
            g.TranslateTransform(x,y);
            g.RotateTransform(180.0F);
            g.TranslateTransform(-x,-y);

            if (stringFormat.Alignment == StringAlignment.Near)
            {
               stringFormat.Alignment = StringAlignment.Far;
            }
            else if (stringFormat.Alignment == StringAlignment.Far)
            {
               stringFormat.Alignment = StringAlignment.Near;
            }
            if (stringFormat.LineAlignment == StringAlignment.Near)
            {
               stringFormat.LineAlignment = StringAlignment.Far;
            }
            else if (stringFormat.LineAlignment == StringAlignment.Far)
            {
               stringFormat.LineAlignment = StringAlignment.Near;
            }
         }
         g.DrawString(text,font,brush,x,y,stringFormat);
         // Restores the pad rotation so that later drawing is not turned a further 180°.
         g.Transform = originalTransform;

      }
      
      /// <summary>
      /// A 200-pixel-wide control gives CenterX 100. The radii are not updated here but on the
      /// repaint that Invalidate triggers.
      /// </summary>
      private void UcDirectionPad_Resize(object sender, EventArgs e)
      {
         CenterX = MathUtil.RoundInt(Width / 2.0);
         CenterY = MathUtil.RoundInt(Height / 2.0);
         Invalidate();
      }

      /// <summary>
      /// Maps a client point through the inverse paint transform, giving its position in the
      /// unrotated layout.
      /// </summary>
      private PointF TransformPoint(double x,double y)
      {
         PointF[] points = new PointF[1];
         points[0] = new PointF((float)x,(float)y);
         _currentTransform.TransformPoints(points);
         return points[0];
      }

      private void UcDirectionPad_MouseMove(object sender, MouseEventArgs e)
      {
         if (_state == DirectionPadState.DraggingRotationHandle)
         {
            // Atan2(dx, -dy) is 0 when the pointer is straight above the center and grows
            // clockwise. A pointer directly to the right gives 90.
            RotationAngleDegs = MathUtil.RadsToDegs(Math.Atan2(e.X-CenterX,CenterY-e.Y));
            if (RotationAngleDegs > -5 && RotationAngleDegs < 5)
            {
               RotationAngleDegs = 0;
            }
            Invalidate();
         }
         else
         {
            PointF p = TransformPoint(e.X,e.Y);
            int x = MathUtil.RoundInt(p.X);
            int y = MathUtil.RoundInt(p.Y);
            
            // Inside the inner circle no direction is active, and the move cursor is shown
            // instead.
            if (MathUtil.Hypot(x-CenterX,y-CenterY) < InnerRadius)
            {
               MouseOverUp = false;
               MouseOverDown = false;
               MouseOverLeft = false;
               MouseOverRight = false;
               Cursor = Cursors.SizeAll;
               Invalidate();
            }
            else
            {
               Cursor = Cursors.Default;

               // Each value is the y of a line through the center at that angle, evaluated at the
               // pointer's x. The four lines split the plane at ±22.5° and ±67.5° from horizontal.
               double tanAngleLeft = CenterY - (x-CenterX)*Math.Tan(MathUtil.DegsToRads(67.5)); 
               double tanAngleDown = CenterY - (x-CenterX)*Math.Tan(MathUtil.DegsToRads(22.5));
               double tanAngleUp = CenterY - (x-CenterX)*Math.Tan(MathUtil.DegsToRads(-22.5));
               double tanAngleRight = CenterY - (x-CenterX)*Math.Tan(MathUtil.DegsToRads(-67.5));

               // All flags start true, and each comparison clears one of a pair. For a point 50
               // right of center and level with it, Left, Up, Down and Left are cleared, leaving
               // only Right. For a point 50 right and 50 above, Up and Right survive.
               MouseOverUp = true;
               MouseOverDown = true;
               MouseOverLeft = true;
               MouseOverRight = true;
               if (y < tanAngleLeft) { MouseOverRight = false; } else { MouseOverLeft = false; }
               if (y < tanAngleDown) { MouseOverDown = false; } else { MouseOverUp = false; }
               if (y < tanAngleUp) { MouseOverDown = false; } else { MouseOverUp = false; }
               if (y < tanAngleRight) { MouseOverLeft = false; } else { MouseOverRight = false; }

               Invalidate();
            }
         }
      }

      /// <summary>
      /// Without this, WinForms treats the arrow keys as focus navigation and KeyDown never sees
      /// them.
      /// </summary>
      protected override bool IsInputKey(Keys keyData)
      {
         Trace.WriteLine("IsInputKey "+keyData);
         switch (keyData)
         {
         case Keys.Left:
         case Keys.Right:
         case Keys.Up:
         case Keys.Down:
            return true;
         }

         return base.IsInputKey(keyData);
      }

      private void UcDirectionPad_KeyDown(object sender, KeyEventArgs e)
      {
         Trace.WriteLine("KeyDown "+e.KeyCode);
         // Keys only add flags, so holding Up and Right together highlights the upper-right
         // diagonal.
         if (e.KeyCode == Keys.Down)
         {
            MouseOverDown = true;
         }
         if (e.KeyCode == Keys.Up)
         {
            MouseOverUp = true;
         }
         if (e.KeyCode == Keys.Left)
         {
            MouseOverLeft = true;
         }
         if (e.KeyCode == Keys.Right)
         {
            MouseOverRight = true;
         }
         Invalidate();
      }

      private void UcDirectionPad_KeyUp(object sender, KeyEventArgs e)
      {
         Trace.WriteLine("KeyUp "+e.KeyCode);
         // Releasing a key clears only its own flag, leaving any other held direction highlighted.
         if (e.KeyCode == Keys.Down)
         {
            MouseOverDown = false;
         }
         if (e.KeyCode == Keys.Up)
         {
            MouseOverUp = false;
         }
         if (e.KeyCode == Keys.Left)
         {
            MouseOverLeft = false;
         }
         if (e.KeyCode == Keys.Right)
         {
            MouseOverRight = false;
         }
         Invalidate();
      }

      /// <summary>
      /// Clearing the flags removes the highlight once the pointer is outside the control.
      /// </summary>
      private void UcDirectionPad_MouseLeave(object sender, EventArgs e)
      {
         MouseOverUp = false;
         MouseOverDown = false;
         MouseOverLeft = false;
         MouseOverRight = false;
         Invalidate();
      }

      private void UcDirectionPad_MouseDown(object sender, MouseEventArgs e)
      {
         PointF p = TransformPoint(e.X,e.Y);
         int x = MathUtil.RoundInt(p.X);
         int y = MathUtil.RoundInt(p.Y);

         // The handle is tested in unrotated coordinates at the top of the outer circle, so it
         // follows the pad's rotation. A press within 5 pixels starts a drag.
         if (MathUtil.Hypot(x-CenterX,y-(CenterY-OuterRadius)) < 5)
         {
            _state = DirectionPadState.DraggingRotationHandle;
         }
         Invalidate();
      }

      private void UcDirectionPad_MouseUp(object sender, MouseEventArgs e)
      {
         // Ends any drag and clears every flag, including any set by held arrow keys.
         _state = DirectionPadState.None;
         MouseOverUp = false;
         MouseOverDown = false;
         MouseOverLeft = false;
         MouseOverRight = false;
         Invalidate();
      }

   }
}
