/*
 * Draws a rectangular sky chart where altitude maps linearly to vertical pixels, with the maximum
 * at the top, and azimuth maps to horizontal pixels over configurable ranges. Each paint fills the
 * control black, draws the blue altitude/azimuth grid with marker lines, then overlays green
 * declination circles computed from LatitudeDegs. Resizing invalidates the control because both
 * mappings depend on Width and Height. The range and spacing setters are plain auto-properties, so
 * changing them takes effect only at the next repaint.
 */
using TalviRen.Maths;
using System.ComponentModel;

namespace TalviRen.UserControls {
    public class ucAltAzMap : System.Windows.Forms.UserControl {
        private IContainer components = null;

        public ucAltAzMap() {
            InitializeComponent();
            this.DoubleBuffered = true;
            this.MinAltitudeDegs = 0;
            this.MaxAltitudeDegs = 90;
            this.MinAzimuthDegs = 0;
            this.MaxAzimuthDegs = 360;
            this.AltSpacingDegs = 10;
            this.AzSpacingDegs = 30;
        }

        public double LatitudeDegs { get; set; }
        public double LongitudeDegs { get; set; }

        public double MinAzimuthDegs { get; set; }
        public double MaxAzimuthDegs { get; set; }
        public double AzSpacingDegs { get; set; }

        public double MinAltitudeDegs { get; set; }
        public double MaxAltitudeDegs { get; set; }
        public double AltSpacingDegs { get; set; }

        /// <summary>
        /// Maps MaxAltitudeDegs to y = 0 and MinAltitudeDegs to Height; e.g. Height 259 with range
        /// 0..90 gives about 2.88 px per degree, so 45° lands near y 129.
        /// </summary>
        private int AltToY(double altDegs) {
            // An empty range would divide by zero, so every altitude is put on the top edge
            // instead.
            if (this.MinAltitudeDegs == this.MaxAltitudeDegs) return 0;
            double pixPerDeg = this.Height / (this.MaxAltitudeDegs - this.MinAltitudeDegs);
            return MathUtil.RoundInt((this.MaxAltitudeDegs - altDegs) * pixPerDeg);
        }

        /// <summary>
        /// Maps MinAzimuthDegs to x = 0 and MaxAzimuthDegs to Width; azimuths outside the range
        /// land off the control.
        /// </summary>
        private int AzToX(double azDegs) {
            if (this.MinAzimuthDegs == this.MaxAzimuthDegs) return 0;
            double pixPerDeg = this.Width / (this.MaxAzimuthDegs - this.MinAzimuthDegs);
            return MathUtil.RoundInt((azDegs - this.MinAzimuthDegs) * pixPerDeg);
        }

        private void DrawAltAzGrid(System.Drawing.Graphics g) {
            if (AltSpacingDegs <= 0 || AzSpacingDegs <= 0)
                return;

            // The cast truncates toward zero, so the first line falls on a multiple of the
            // spacing; e.g. a minimum of 25 with spacing 10 starts at 20, just below the visible
            // range.
            double firstAlt = this.AltSpacingDegs * (int) (this.MinAltitudeDegs / AltSpacingDegs);
            double firstAz = this.AzSpacingDegs * (int) (this.MinAzimuthDegs / AzSpacingDegs);

            int i = 0;
            while (true) {
                double alt = firstAlt + i * AltSpacingDegs;
                if (alt > MaxAltitudeDegs)
                    break;
                var y = AltToY(alt);
                g.DrawLine(System.Drawing.Pens.Blue, 0, y, Width, y);
                i++;
            }

            i = 0;
            while (true) {
                double az = firstAz + i * AzSpacingDegs;
                if (az > MaxAzimuthDegs)
                    break;
                var x = AzToX(az);
                g.DrawLine(System.Drawing.Pens.Blue, x, 0, x, Height);
                i++;
            }

            // These azimuths are marked whatever the range is, and any that fall outside it are
            // drawn off the control.
            var x0 = AzToX(0);
            var x180 = AzToX(180);
            var x360 = AzToX(360);

            g.DrawLine(System.Drawing.Pens.Yellow, x180, 0, x180, Height);
            g.DrawLine(System.Drawing.Pens.Red, x0, 0, x0, Height);
            g.DrawLine(System.Drawing.Pens.Red, x360, 0, x360, Height);
        }

        /// <summary>
        /// Traces declination circles from -80° to +80° in 10° steps, sampling the angle aa every
        /// 1° as an hour angle in the standard equatorial-to-horizontal formulas for the observer's
        /// latitude.
        /// </summary>
        private void DrawRaDecGrid(System.Drawing.Graphics g) {
            int nAz = (int) System.Math.Ceiling((MaxAzimuthDegs - MinAzimuthDegs) / 360);
            // Pixel width of one full 360° turn (578 for a 578-pixel control showing 0..360), used
            // to draw copies shifted one turn left and right when the azimuth range extends past
            // 0..360.
            float azPixels = (float) (this.Width / (this.MaxAzimuthDegs - this.MinAzimuthDegs) * 360);

            double eLat = MathUtil.DegsToRads(this.LatitudeDegs);
            double sinLat = System.Math.Sin(eLat);
            double cosLat = System.Math.Cos(eLat);


            for (double dd = -80; dd < 90; dd += 10) {
                float prevAz = 0f, prevAlt = 0f;
                double prevAzDegs = 0;
                bool offScreen = true;

                double declinationRads = MathUtil.DegsToRads(dd);
                double sinDeclination = System.Math.Sin(declinationRads);
                double cosDeclination = System.Math.Cos(declinationRads);
                double tanDeclination = System.Math.Tan(declinationRads);
                double sinLat_sinDec = sinLat * sinDeclination;
                double cosLat_cosDec = cosLat * cosDeclination;

                for (double aa = 0; aa < 360; aa += 1) {
                    double ra = MathUtil.DegsToRads(aa);
                    double sinRa = System.Math.Sin(ra);
                    double cosRa = System.Math.Cos(ra);

                    double az = System.Math.Atan2(sinRa, (cosRa * sinLat - tanDeclination * cosLat));
                    // Atan2 returns -180..180, so adding 180 gives azimuths in 0..360.
                    az = MathUtil.RadsToDegs(az) + 180;

                    double alt = System.Math.Asin(sinLat_sinDec +
                        cosLat_cosDec * cosRa);
                    alt = MathUtil.RadsToDegs(alt);

                    float x = AzToX(az);
                    float y = AltToY(alt);

                    // When consecutive samples jump across the 0/360 seam, the segment would
                    // streak across the whole chart, so that step is not drawn.
                    if ((prevAzDegs < 90 && az > 270) || (az < 90 && prevAzDegs > 270)) {
                        offScreen = true;
                    }

                    // The first sample of each circle starts with offScreen true, so no line is
                    // drawn from the placeholder origin; it is cleared after each step.
                    if (!offScreen) {
                        g.DrawLine(System.Drawing.Pens.LightGreen, prevAz, prevAlt, x, y);
                        g.DrawLine(System.Drawing.Pens.LightGreen, prevAz - azPixels, prevAlt, x - azPixels, y);
                        g.DrawLine(System.Drawing.Pens.LightGreen, prevAz + azPixels, prevAlt, x + azPixels, y);
                    }
                    prevAz = x;
                    prevAlt = y;
                    prevAzDegs = az;
                    offScreen = false;
                }
            }
        }

        private void UcAltAzMap_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
            var gr = e.Graphics;
            gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // The black fill must come first, and the declination curves are drawn last so they
            // lie on top of the blue grid.
            gr.FillRectangle(System.Drawing.Brushes.Black, this.ClientRectangle);

            DrawAltAzGrid(gr);
            DrawRaDecGrid(gr);
        }

        private void UcAltAzMap_Resize(object sender, System.EventArgs e) {
            Invalidate();
        }

        private void UcAltAzMap_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // ucAltAzMap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ucAltAzMap";
            this.Size = new System.Drawing.Size(578, 259);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.UcAltAzMap_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.UcAltAzMap_MouseMove);
            this.Resize += new System.EventHandler(this.UcAltAzMap_Resize);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
