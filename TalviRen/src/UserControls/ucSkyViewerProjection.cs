using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using TalviRen.Maths;
using TalviRen.Gui;

namespace TalviRen.UserControls
{
    /// <summary>
    /// An experimental user control to provide projection maps
    ///
    /// Used a lot of knowledge for this UserControl from
    /// Sky & Telescope, Vol. 111, No.4 (April 2006), pp. 76-80
    /// 
    /// This associated article is a good overview of the
    /// mathematics to understand the projections
    /// 
    /// http://www.skyandtelescope.com/observing/sky-at-a-glance/disgusted-with-distortion/
    ///   
    /// Also see the ucCanvasSkyViewer
    /// </summary>
    public class ucSkyViewerProjection : UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ucSkyViewerProjection()
        {
            InitializeComponent();
            DoubleBuffered = true;

            BackColor = Color.Black;

            Zoom = 1.0;
        }

        public double ReferenceAltRads { get; set; }
        public double ReferenceAzmRads { get; set; }

        public double Zoom { get; set; }

        /// <summary>
        /// Used in projections, essentially the diameter of a projected
        /// image in pixels
        /// </summary>
        public float ScaleFactor { get; set; }

        /// <summary>
        /// The transform puts the origin at the control centre, so projected points are drawn
        /// relative to the middle of the map.
        /// </summary>
        private void UcSkyViewerProjection_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.ResetTransform();
            g.TranslateTransform(Width / 2f, Height / 2f);

            // Store scale factor for use elsewhere
            ScaleFactor = Math.Min(Width, Height) / 2.0f;

            // Fundamental blank picture of isochornic bremen projection with no alt or az origin
            DrawUtil.DrawCenteredCircle(g, Pens.Green, 0, 0, ScaleFactor);

            // The grid is drawn on every paint because ScaleFactor is only updated in this method.
            DrawAltAzGrid(g);
        }

        private void DrawAltAzGrid(Graphics g)
        {
            // Draw lines of constant altitude.
            // No valid lines will be drawn for an altitude equal to 90 degrees.
            // Just plot a line from 0 to 360 every 10 degrees
            for (double altDegs = 0.0; altDegs < 90.0; altDegs += 10.0)
            {
                double altRads = MathUtil.DegsToRads(altDegs);

                List<PointF> pts = new List<PointF>();

                for (double azmDegs = 0; azmDegs < 360.0; azmDegs += 10.0)
                {
                    double azmRads = MathUtil.DegsToRads(azmDegs);
                    float x, y;

                    ProjectAltAzToXY(altRads, azmRads, out x, out y);

                    pts.Add(new PointF(x, y));
                }

                // Draw polygon based on points
                g.DrawPolygon(Pens.Red, pts.ToArray());
            }

            // Draw lines of constant azimuth.
            for (double azmDegs = 0; azmDegs < 360.0; azmDegs += 30.0)
            {
                double azmRads = MathUtil.DegsToRads(azmDegs);

                List<PointF> pts = new List<PointF>();

                // These points follow a radial line, so DrawPolygon also joins the last point back
                // to the first along that same line.
                for (double altDegs = 0.0; altDegs < 90.0; altDegs += 10)
                {
                    double altRads = MathUtil.DegsToRads(altDegs);
                    float x, y;

                    ProjectAltAzToXY(altRads, azmRads, out x, out y);

                    pts.Add(new PointF(x, y));
                }

                // Draw polygon based on points
                g.DrawPolygon(Pens.Red, pts.ToArray());
            }
        }

        /// <summary>
        /// Converts an altitude and azimuth to an x, y coordinate 
        /// using the current map projection
        /// </summary>
        /// <param name="altRads">Alt, in radians</param>
        /// <param name="azmRads">Azm, in radians</param>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        private void ProjectAltAzToXY(
            double altRads, 
            double azmRads, 
            out float x, 
            out float y)
        {
            // Observe tangent of one half a complement of differences of declinations
            float RP = (float)Math.Tan((Math.PI / 2 - altRads) / 2);

            RP *= ScaleFactor;

            x = RP *  (float)Math.Sin(azmRads);
            y = -RP * (float)Math.Cos(azmRads);
        }

        /// <summary>
        /// The whole control is invalidated because the scale and centre change with the size.
        /// </summary>
        private void UcSkyViewerProjection_Resize(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed;
        /// otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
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
            this.SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ucSkyViewerProjection";
            this.Size = new System.Drawing.Size(483, 432);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.UcSkyViewerProjection_Paint);
            this.Resize += new System.EventHandler(this.UcSkyViewerProjection_Resize);

            this.ResumeLayout(false);
        }

        #endregion
    }
}
