/*
 * An OpenTK GL control that keeps an orbit-style camera (tilt, rotation, distance and look-at
 * point) and turns mouse drags and the wheel into changes to it. UpdateViewportAndProjection sets
 * the viewport and projection on every resize. PositionCamera sets the modelview matrix and the
 * light, and has to run before the scene is drawn. The mouse handlers only change camera fields
 * and call Invalidate, so the change takes effect on the next repaint, which OnPaint times and
 * counts.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Rectangle = System.Drawing.Rectangle;
using TalviRen.Maths;

namespace AlreTo
{
    public class Viewer3D : OpenTK.GLControl
    {
        private System.Windows.Forms.Timer timerRefresh;

        /// <summary>
        /// The point the camera aims at; right-dragging pans X and Z.
        /// </summary>
        public double LookAtX { get; set; }
        public double LookAtY { get; set; }
        public double LookAtZ { get; set; }

        /// <summary>
        /// Holds one second, set in the constructor, until the first paint is timed.
        /// </summary>
        public TimeSpan LastFrameDrawTime { get; set; }
        public int NumFramesDrawn { get; set; }
        /// <summary>Draws with a parallel projection instead of a perspective one.</summary>
        public bool UseOrthographicProjection { get; set; }

        private float LastMouseX = 0;
        private float LastMouseY = 0; 

        private float RightMouseDownX = 0;
        private float RightMouseDownY = 0;

        private bool LeftMouseButtonDown = false;
        private bool RightMouseButtonDown = false;

        /// <summary>
        /// Angles in degrees, as passed to GL.Rotate; left-dragging changes each by one degree per
        /// pixel.
        /// </summary>
        public float ViewTiltAngle = 25;
        public float ViewRotationAngle = 45;
        /// <summary>
        /// Camera distance in world units; it also sets the visible height of the orthographic
        /// projection.
        /// </summary>
        public float ViewDistance = 300;

        public float FieldOfViewDegs = 45;
        /// <summary>
        /// Clip distances from the eye, used by both projection modes.
        /// </summary>
        public float NearFrustum = 10f;
        public float FarFrustum = 10000f;

        public Viewer3D()
        {
            InitializeComponent();
            this.MouseWheel += new MouseEventHandler(Viewer3D_MouseWheel);
            this.LastFrameDrawTime = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Places the eye at y = -ViewDistance as an absolute position, not relative to LookAtY,
        /// looking at the look-at point with Z as the up direction.
        /// </summary>
        public void PositionCamera()
        {
            // Position the camera:
            Matrix4 lookAt = OpenTK.Matrix4.LookAt(
                (float)this.LookAtX, (float)(-ViewDistance), (float)this.LookAtZ,
                (float)this.LookAtX, (float)this.LookAtY, (float)this.LookAtZ,
                0, 0, 1);
            GL.MatrixMode(MatrixMode.Modelview);
            // Replaces the whole modelview matrix, so anything set earlier is lost; this has to
            // run before the scene is drawn.
            GL.LoadMatrix(ref lookAt);

            // Set after the look-at matrix but before the rotations, so only the camera transform
            // applies to the light and it stays fixed relative to the view while the scene turns.
            GL.Light(LightName.Light0, LightParameter.Position, new Vector4(0f, -1000f, 0f, 1f));
            // GL post-multiplies, so vertices are first turned about Z by ViewRotationAngle and
            // then tilted about X by ViewTiltAngle.
            GL.Rotate(ViewTiltAngle, 1, 0, 0);
            GL.Rotate(ViewRotationAngle, 0, 0, 1);
        }

        public void UpdateViewportAndProjection()
        {
            if (!this.IsHandleCreated)
            {
                // Don't bother trying to Resize or lots of bad things happen
                return;
            }

            // Makes this control's context current so the viewport and matrices apply to it rather
            // than to another GL control.
            this.MakeCurrent();
            Size viewPortSize;
            if (this.ClientSize.Height == 0)
            {
                // OpenGL >= v2.0 disallows glViewport(0,0,w,0) as of OpenTK 1.0, so prevent it.                
                viewPortSize = new Size(this.ClientSize.Width, 1);
            }
            else
            {
                viewPortSize = this.ClientSize;
            }
            GL.Viewport(0, 0, viewPortSize.Width, viewPortSize.Height);

            float aspect_ratio;
            if (viewPortSize.Width == 0 || viewPortSize.Height == 0)
            {
                aspect_ratio = 1;
                // If width or height is zero it crashes trying to divide by zero,
                // so trap that here
            }
            else
            {
                aspect_ratio = viewPortSize.Width / (float)viewPortSize.Height;
            }

            // Keeps the angle above zero. A zero angle would make the orthographic height zero and
            // is not a valid perspective field of view.
            double fieldOfViewDegs = Math.Max(this.FieldOfViewDegs, 0.00001);
            Matrix4 fov;
            if (this.UseOrthographicProjection)
            {
                // The visible height at the look-at point is the one the perspective view has there.
                float height = (float)(2 * this.ViewDistance * Math.Tan(MathUtil.DegsToRads(fieldOfViewDegs) / 2));
                fov = OpenTK.Matrix4.CreateOrthographic(height * aspect_ratio, height, this.NearFrustum, this.FarFrustum);
            }
            else
            {
                fov = OpenTK.Matrix4.CreatePerspectiveFieldOfView(
                    (float)MathUtil.DegsToRads(fieldOfViewDegs),
                    aspect_ratio,
                    this.NearFrustum,
                    this.FarFrustum);
            }
            
            // The projection is loaded last, which leaves Projection as the current matrix mode;
            // PositionCamera switches back to Modelview.
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadMatrix(ref fov);
        }

        public void Clear()
        {
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (this.DesignMode)
            {
                // We can't set these properties in the designer, so do it at runtime.
                return;
            }
            this.MakeCurrent();
            GL.ClearColor(System.Drawing.Color.Black);
            GL.Enable(EnableCap.DepthTest);
            {
                GL.Enable(EnableCap.Lighting);
                // With a zero global ambient, only Light0's 0.1 ambient lights the faces turned
                // away from the light.
                GL.LightModel(LightModelParameter.LightModelAmbient, new float[] { 0, 0, 0, 1});

                GL.Enable(EnableCap.Light0);
                GL.Light(LightName.Light0, LightParameter.Ambient, new float[] { 0.1f, 0.1f, 0.1f, 1f });
                GL.Light(LightName.Light0, LightParameter.Diffuse, new float[] { 0.9f, 0.9f, 0.9f, 1.0f });

                // With ColorMaterial enabled, GL.Color calls set the front ambient and diffuse
                // material, so geometry is lit in the colour it is drawn with.
                GL.Enable(EnableCap.ColorMaterial);
                GL.ColorMaterial(MaterialFace.Front, ColorMaterialParameter.AmbientAndDiffuse);
            }            
        }


        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (this.DesignMode)
            {
                // We can't set these properties in the designer, so do it at runtime.
                return;
            }

            // Recomputes the aspect ratio and projection for the new size, then asks for a
            // repaint.
            this.UpdateViewportAndProjection();
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // base.OnPaint raises the Paint event, so the measured time covers the handlers'
            // drawing.
            base.OnPaint(e);
            sw.Stop();
            this.LastFrameDrawTime = sw.Elapsed;
            this.NumFramesDrawn++;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The offset since the previous event. OnMouseDown resets the last position, so a drag
            // starts without a jump.
            float diffX = e.X - LastMouseX;
            float diffY = e.Y - LastMouseY;

            LastMouseX = e.X;
            LastMouseY = e.Y;

            if (this.LeftMouseButtonDown)
            {
                // One degree per pixel, so dragging 10 pixels to the right rotates the view by 10
                // degrees.
                this.ViewRotationAngle += diffX;
                this.ViewTiltAngle += diffY;
                this.Invalidate();
            }

            if (this.RightMouseButtonDown)
            {
                // Pans one world unit per pixel, whatever the ViewDistance.
                this.LookAtX -= diffX;
                this.LookAtZ += diffY;
                this.Invalidate();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                this.LeftMouseButtonDown = true;
            }
            if (e.Button == MouseButtons.Right)
            {
                this.RightMouseButtonDown = true;
                this.RightMouseDownX = e.X;
                this.RightMouseDownY = e.Y;
            }
            LastMouseX = e.X;
            LastMouseY = e.Y;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                this.LeftMouseButtonDown = false;
            }
            if (e.Button == MouseButtons.Right)
            {
                this.RightMouseButtonDown = false;
            }
        }

        private void TimerRefresh_Tick(object sender, EventArgs e)
        {
        }


        #region Scroll wheel zoom handling

        void Viewer3D_MouseWheel(object sender, MouseEventArgs e)
        {
            // A standard wheel notch has a Delta of 120, which moves the camera 6 units closer;
            // scrolling the other way moves it back.
            this.ViewDistance -= e.Delta / 20f;
            this.Invalidate();
        }
        #endregion


        #region Generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // The container owns timerRefresh, so disposing it disposes the timer as well.
                    components.Dispose();
                }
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
            this.components = new System.ComponentModel.Container();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timerRefresh
            // 
            this.timerRefresh.Interval = 33;
            this.timerRefresh.Tick += new System.EventHandler(this.TimerRefresh_Tick);
            // 
            // Viewer3D
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "Viewer3D";
            this.ResumeLayout(false);
        }
        #endregion
        
        private System.ComponentModel.IContainer components = null;

        #endregion


    }
}
