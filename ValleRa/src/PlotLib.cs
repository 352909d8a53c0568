/*
 * Draws a 2-D line-and-symbol plot with a grid, labels and a legend into an off-screen bitmap, and
 * then shows that bitmap in a Windows Forms PictureBox. Callers queue data with the Add methods,
 * set ranges, margins and axis types through the public fields or setters, and then call DrawPlot.
 * DrawPlot rebuilds the bitmap, draws the legend first because the legend resizes the right
 * margin, and then validates the ranges. If they pass, it draws the grids, curves, symbols, labels
 * and border in that order. Every drawing step maps data to pixels through the shared Scale
 * methods, and those methods read the same margin and range fields.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Reflection;

namespace ValleRa
{
    /// <summary>
    /// Holds the queued plot data in fixed-size arrays with running counts, and holds one Graphics
    /// object bound to the current bitmap, which every drawing method writes through.
    /// </summary>
    public class PlotLib
    {
        #region " ---- Declarations "

        /// <summary>
        /// The backing image for all drawing, and the image the PictureBox shows; InitGraphics
        /// replaces it.
        /// </summary>
        private Bitmap videobuffer;
        /// <summary>
        /// Stays false until the first bitmap exists, so InitGraphics knows whether an earlier
        /// bitmap has to be disposed.
        /// </summary>
        private bool HaveBuffer;
        private System.Drawing.Graphics grph;
        private PictureBox PB;
		/// <summary>
		/// Exponent captions such as "x 1E6". The grid methods set them and DrawLabels prints them,
		/// so the grids must be drawn before the labels.
		/// </summary>
		private string xtext;
		private string ytext;

        // Plot area:
        public int picW;
        /// <summary>
        /// picW and picH copy the PictureBox size when InitGraphics runs; all pixel mapping and
        /// margin arithmetic uses them.
        /// </summary>
        public int picH;
        public Color MinorColor;
        public Color MajorColor;
        public Color DecadeColor;
        public Color BorderColor;
        public Color TextColor;

        /// <summary>
        /// A true value selects log scaling for that axis (see the LOG and LINEAR constants below).
        /// </summary>
        public bool XAxisType;
        public bool YAxisType;
        // true = log scaling, false = linear scaling

        public int RightMargin;
        public int LeftMargin;
        public int TopMargin;
        public int BottomMargin;

        /// <summary>
        /// The target minimum gap, in pixels, between neighbouring grid lines; each grid method
        /// rounds the data step up to a tidy value at least this wide.
        /// </summary>
        public int XGridDensity;
        public int YGridDensity;

        public string XAxisLabel;
        public string YAxisLabel;
        public string GraphTitle;

        public double Xmin;
        public double Ymin;
        public double Xmax;
        public double Ymax;

        // xy point arrays for picture boxes:
        private double[,] xPoint;
        /// <summary>
        /// Each column holds one curve, so there are up to 11 curves of up to 100001 points each.
        /// Row i holds point i of a curve.
        /// </summary>
        private double[,] yPoint;
        private Color[] graphColor;
        private int numGraph;
        private int[] numPoints;

        // xy point arrays for symbols:
        private int numSymbol;
        /// <summary>
        /// Symbols in data units, in parallel with symType and symColor; indices below numSymbol
        /// are live.
        /// </summary>
        private double[] xSym;
        private double[] ySym;

        // (screen scaled) xy point arrays for symbols
        public double[] Isym;
        /// <summary>
        /// Isym and Jsym hold pixel positions of every queued symbol after DrawSymbols runs,
        /// including symbols outside the plot area that were not drawn.
        /// </summary>
        public double[] Jsym;

        private Color[] symColor;
        private int[] symType;
        private const float LegendFontSize = 9f;

        // legend items:
        private int numLeg;
        /// <summary>
        /// Parallel legend arrays, with room for 21 entries; numLeg counts the filled ones.
        /// </summary>
        private string[] legString;
        private int[] legSymbol;
        private Color[] legColor;
        private bool[] legLine;

        // constants used in DrawText:
        private const int LEFT = -1;
        /// <summary>
        /// DrawText uses these for both axes. Vertically, LEFT anchors the text top at Y, CENTER
        /// its middle, and RIGHT its bottom.
        /// </summary>
        private const int CENTER = 0;
        private const int RIGHT = 1;

        // constats for symbol types:
        public const int NONE = -1;
        /// <summary>
        /// Symbol codes for DrawSymbol. NONE, or any other value not listed here, draws nothing.
        /// </summary>
        public const int POINT = 0;
        public const int CIRCLE = 1;
        public const int CROSS = 2;
        public const int PLUS = 3;
        public const int DIAMOND = 4;
        public const int SQUARE = 5;

        // constants for linear/log scaling:
        public const bool LOG = true;
        public const bool LINEAR = false;

		#endregion


		#region " ---- Constructors/Destructors "

        // Function creates a PlotLib object given a screen image
		public PlotLib(PictureBox pic)
		{
			// Init must run first so that colors, margins and the data arrays exist before the
			// bitmap is allocated.
			Init();
			InitGraphics(pic);
		}
		#endregion


		#region " ---- Initialization Methods "

        // Function initializes a graphics image given a screen image
        public void InitGraphics(PictureBox pic)
        {
            // Reads the PictureBox size once, so a resized control is picked up only on the next
            // call; DrawPlot makes that call every time it draws.
            PB = pic;
            picW = pic.Width;
            picH = pic.Height;
            // release existing buffer:
            if (HaveBuffer) {
                videobuffer.Dispose();
            }
            //allocate new video buffer:
            videobuffer = new Bitmap(picW, picH, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            //bind graphics object to new buffer:
            grph = System.Drawing.Graphics.FromImage(videobuffer);
            //bind picture image to the new buffer:
            pic.Image = videobuffer;
            HaveBuffer = true;
        }

        // called to link graphic buffer to the screen image
        public void LoadImage()
        {
            // Shows the current bitmap again; DrawPlot calls this last so the finished frame is
            // displayed.
            PB.Image = videobuffer;
        }

        // Function initializes graph parameters
		public void Init()
		{
			//picure settings
			MinorColor = Color.FromArgb(20, 40, 20);
			// Grid colors grow brighter from minor to major to decade lines, which keeps the
			// coarser lines visible over the finer ones.
			MajorColor = Color.FromArgb(40, 70, 40);
			DecadeColor = Color.FromArgb(50, 100, 50);
			BorderColor = Color.FromArgb(150, 170, 200);
			TextColor = Color.FromArgb(220, 210, 200);

			// plot area:
			XAxisType = LINEAR;
			// The left and bottom margins are wider than the others to make room for the tick
			// labels and axis captions.
			YAxisType = LINEAR;
			RightMargin = 25;
			TopMargin = 25;
			LeftMargin = 55;
			BottomMargin = 40;

			// A default of 15 aims for minor grid lines at least 15 pixels apart.
			XGridDensity = 15;
			YGridDensity = 15;

			//labels
			Xmin = 0;
			Xmax = 1;
			Ymin = 0;
			Ymax = 1;
			XAxisLabel = "";
			YAxisLabel = "";
			GraphTitle = "";

            // Allocating these arrays resets every queued curve, symbol and legend entry, because
            // the counts restart at zero.
            xPoint = new double[100001, 11];
            yPoint = new double[100001, 11];
            graphColor = new Color[11];
            numPoints = new int[11];
            numGraph = 0;

			// xy point arrays for symbols:
			numSymbol = 0;

            xSym = new double[10001];
            ySym = new double[10001];
            symType = new int[10001];
            symColor = new Color[10001];

			numLeg = 0;
            legLine = new bool[21];
            legSymbol = new int[21];
            legString = new string[21];
            legColor = new Color[21];


		}

        /// <summary>
        /// Stores the range as given. DrawPlot, not this method, rejects a reversed or zero range.
        /// </summary>
        public void SetPlotArea(double Xmin, double Ymin, double Xmax, double Ymax)
        {
            this.Xmin = Xmin;
            this.Ymin = Ymin;
            this.Xmax = Xmax;
            this.Ymax = Ymax;
        }

        /// <summary>
        /// The arguments run top, right, bottom, left, which is a different order from the fields.
        /// DrawLegend later overwrites RightMargin whenever a legend exists.
        /// </summary>
        public void SetMargins(int Top, int Right, int Bottom, int Left)
        {
            RightMargin = Right;
            LeftMargin = Left;
            BottomMargin = Bottom;
            TopMargin = Top;
        }

        /// <summary>
        /// Empty strings are allowed; DrawText then measures and draws nothing visible.
        /// </summary>
        public void SetLabels(string XAxisLabel, string YAxisLabel, string GraphTitle)
        {
            this.XAxisLabel = XAxisLabel;
            this.YAxisLabel = YAxisLabel;
            this.GraphTitle = GraphTitle;
        }

		#endregion


		#region " ---- Scaling Methods "

        // Function converts from XY floating point coordinates to screen pixel coordinates
		public double ScaleXtoPixels(double x)
		{
            // The plot width is the width of the control minus both margins. Example: picW 400
            // with margins 55 and 25 gives 320 pixels.
            double plotW = picW - (RightMargin + LeftMargin);
            // check for zero width:
			if (plotW <= 0) {
                return 1e30;
            }
			// 1e30 marks an invalid result. It is far outside any plot area, so IsInside rejects
			// it and no line is drawn to it.
			if (Xmax <= Xmin) {
                return 1e30;
            }

			// Log scaling needs positive values: zero or a negative x, Xmin or Xmax returns the
			// 1e30 marker.
			if (XAxisType) {// LOG amplitude
				if (Xmax <= 0 || Xmin <= 0 || x <= 0) {
                    return 1e30;
                }
                // Example: Xmin 1, Xmax 100, x 10 and a 320-pixel plot give 55 + 320·(1−0)/(2−0) =
                // 215.
                return LeftMargin + plotW * (Math.Log10(x) - Math.Log10(Xmin)) / (Math.Log10(Xmax) - Math.Log10(Xmin));
			} else {// LINEAR
                // Example: Xmin 0, Xmax 1, x 0.5 gives 55 + 320·0.5 = 215.
                return LeftMargin + plotW * (x - Xmin) / (Xmax - Xmin);
			}
		}
        
        // Function converts from XY floating point coordinates to screen pixel coordinates
		public double ScaleYtoPixels(double y)
		{

            // Pixel rows count downward, so the method measures from the bottom edge of the plot
            // and subtracts.
            int plotH = picH - (TopMargin + BottomMargin);
            // check for zero height:
			if (plotH <= 0) {
                return 1e30;
            }
			if (Ymax <= Ymin) {
                return 1e30;
            }

			if (YAxisType) {// LOG amplitude
				if (Ymax <= 0 || Ymin <= 0 || y <= 0) {
                    return 1e30;
                }
				// Example: picH 300 with margins 25 and 40 gives plotH 235; for a log axis from 1
				// to 100 with y 10, the result is 300 − 40 − 117.5 = 142.5.
				return picH - BottomMargin - plotH * (Math.Log10(y) - Math.Log10(Ymin)) / (Math.Log10(Ymax) - Math.Log10(Ymin));
			} else {// LINEAR
				// Example: Ymin 0, Ymax 1, y 0.5 gives 260 − 117.5 = 142.5, the middle of the
				// plot.
				return picH - BottomMargin - plotH * (y - Ymin) / (Ymax - Ymin);
			}
		}

        // Function converts from XY screen pixel coordinates to floating point coordinates
		public double ScalePixelsToX(double i)
		{
            // The inverse of ScaleXtoPixels, with the same invalid-range marker. Example: pixel
            // 215 with range 0 to 1 returns 0.5.
            double plotW = picW - (RightMargin + LeftMargin);
            // check for zero width:
			if (plotW <= 0) {
                return 1e30;
            }
			if ((Xmax <= Xmin)) {
                return 1e30;
            }
			if (XAxisType) //logarithmic scale
			{
				if (Xmax <= 0 || Xmin <= 0)
					return 1e30;
                // The method interpolates in log space and raises 10 to the result. Pixels left of
                // the plot give values below Xmin but stay positive.
                return Math.Pow(10, (i - LeftMargin) * (Math.Log10(Xmax) - Math.Log10(Xmin))/plotW
                    + Math.Log10(Xmin));
			} else {//linear
                return Xmin + (i - LeftMargin) * (Xmax - Xmin)/plotW;
			}
		}
        
        // Function converts from XY screen pixel coordinates to floating point coordinates
		public double ScalePixelsToY(double j)
		{ 
            // The inverse of ScaleYtoPixels, measured upward from the bottom edge of the plot.
            double plotH = picH - (TopMargin + BottomMargin);
            // check for zero height:
			if (plotH <= 0) {
                return 1e30; 
            }
			if (Ymax <= Ymin) {
                return 1e30;
            }
			if (YAxisType) {// LOG amplitude
				if (Ymax <= 0 || Ymin <= 0)
					return 1e30;
                // Example: j 142.5 on a log axis from 1 to 100 gives 10^(117.5·2/235 + 0) = 10.
                return Math.Pow(10, (picH - BottomMargin - j) * 
                    (Math.Log10(Ymax) -Math.Log10(Ymin))/plotH + Math.Log10(Ymin));
			} else {// linear
                return Ymin + (picH - BottomMargin - j) * (Ymax - Ymin)/plotH;
			}
		}

		#endregion


		#region " ---- Grating Methods "		
        
        // Function draws a linear X grating
        public void DrawLinearXGrid()
        {
            // Picks a tidy tick step, draws a vertical line at each tick, and labels every
            // xmajor-th line as a major line.
            double xspacing;
            double xscale;
            // try to find nice spacing for lines
            double AMP = Math.Max(Math.Abs(Xmin), Math.Abs(Xmax));
            // The larger magnitude of the two ends sets the exponent. Beyond 1e4 or below 1e-3,
            // values are shown divided by 10^exponent and xtext names the factor. Example: Xmax
            // 2e6 gives exponent 6, a scale of 1e-6 and the caption "x 1E6".
            double xex = Math.Log10(AMP);
            double xmagnitude = Math.Floor(xex);
            if (xmagnitude > 4 | xmagnitude < -3) {
                double scaleinv = Math.Pow(10, -xmagnitude);
                xscale = scaleinv;
			} else {
				xscale = 1;
			}
			if (xscale != 1) {
				xtext = "x 1E" + Convert.ToString(xmagnitude);
			} else {
				xtext = "";
			}
			// The pixel width of the plot, the same as plotW in ScaleXtoPixels.
			int scrw = picW - (RightMargin + LeftMargin);

			// The step, in scaled units, that spans XGridDensity pixels. Example: range 0 to 1,
			// density 15 and 320 pixels give 0.046875.
			xspacing = XGridDensity * (Xmax - Xmin) * xscale / scrw;

			// This splits the step into a mantissa numm in [1,10) and a power of ten. For 0.046875
			// that gives flr −2 and numm 4.6875.
			double mag = Math.Log10(xspacing);
			int flr = (int)Math.Floor(mag);
			double numm = xspacing/Math.Pow(10, flr);

			// Each later test overrides the one before. numm in [5,10) gives 10; [4,5) gives 5;
			// [2.5,4) gives 4; [2,2.5) gives 2.5 with majors every 4th line; [1,2) gives 2. The
			// chosen value is never below numm, so lines stay at least XGridDensity pixels apart.
			double tick = 10;
			int xmajor = 5;

            if (numm < 5) {
                tick = 5;
                xmajor = 5;
            }
			if (numm < 4) {
				tick = 4;
				xmajor = 5;
			}
			if (numm < 2.5) {
				tick = 2.5;
				xmajor = 4;
			}
			if (numm < 2) {
				tick = 2;
				xmajor = 5;
			}
			// For the example, tick becomes 5·10^−2 = 0.05 and major lines fall every 0.25.
			tick = tick * Math.Pow(10, flr);
			// Starts at the multiple of one major step at or below Xmin, so the count in tickct
			// lines major lines up with multiples of tick·xmajor.
			double xlab = tick*xmajor*Math.Floor(Xmin * xscale / (xmajor * tick));
			double xpixperunit = tick * scrw * xmajor / (xscale * (Xmax - Xmin));
            // tickct counts lines since the last major line. A value of 0 marks a major line,
            // which gets MajorColor and a label.
            int tickct = 0;
            // The loop steps tick by tick until past Xmax; lines left of the plot are computed but
            // skipped by the bounds test below.
            while (xlab <= (Xmax * xscale))
            {
                double xi;
                Color clr;
                if (tickct == 0)
                {
                    clr = MajorColor;
                }
                else
                {
                    clr = MinorColor;
                }
                // This divides out the display scale so the pixel mapping works in raw data units.
                xi = ScaleXtoPixels(xlab / xscale);
				// The inclusive bounds keep lines at exactly the plot edges.
				if (xi >= LeftMargin && xi <= (picW - RightMargin)) {
					Drawline(xi, TopMargin, xi, picH - BottomMargin, clr);
					if (tickct == 0) {
						string xstring = Convert.ToString(Math.Round(xlab, 7));
						// Passes Clip true, so a label that would overlap text already drawn or
						// would leave the bitmap is skipped. Only a label that was drawn gets the
						// 4-pixel tick stub below the axis.
						bool showtick = DrawText(xstring, xi, picH - BottomMargin + 5, TextColor, CENTER, LEFT, 0, 8f, true, false);
                        if (showtick)
							Drawline(xi, TopMargin, xi, picH - BottomMargin + 4, clr);
					}
				}
				// The value accumulates by repeated addition, so rounding drift can build up; the
				// label rounds to 7 places to hide it.
				xlab = xlab + tick;
				tickct++;
				tickct %= xmajor;
			}
		}
        
        // Function displays a linear Y grating
		public void DrawLinearYGrid()
		{

			// Works the same way as DrawLinearXGrid with rows instead of columns. The labels go
			// right-aligned 5 pixels left of the plot, and the stub extends left.
			double yspacing, yscale;
			//try to find nice spacing for ticks
			double amplitude = Math.Max(Math.Abs(Ymin), Math.Abs(Ymax));
			// Same exponent rule as the X axis: past 1e4 or below 1e-3, values are scaled and
			// ytext names the factor.
			double yex = Math.Log10(amplitude);
			double ymagnitude = Math.Floor(yex);
			if (ymagnitude > 4 || ymagnitude < -3)
			{
				double scaleinv = Math.Pow(10, -ymagnitude);
				yscale = scaleinv;
			}
			else
			{
				yscale = 1;
			}
			if (yscale != 1)
			{
				ytext = "x 1E" + Convert.ToString(ymagnitude);
			}
			else
			{
				ytext = "";
			}
			// The pixel height of the plot, which turns YGridDensity into a data step.
			int scrh = picH - (TopMargin + BottomMargin);
			yspacing = YGridDensity * (Ymax - Ymin) * yscale / scrh;

			double mag = Math.Log10(yspacing);
			int flr = (int)Math.Floor(mag);
			double numm = yspacing/Math.Pow(10, flr);

			double tick = 10;
			int ymajor = 5;

            if (numm < 5) {
                tick = 5;
                ymajor = 5;
            }
			if (numm < 4) {
				tick = 4;
				ymajor = 5;
			}
			if (numm < 2.5) {
				tick = 2.5;
				ymajor = 4;
			}
			if (numm < 2) {
				tick = 2;
				ymajor = 5;
			}

			tick = tick * Math.Pow(10, flr);
			// Starts at the multiple of one major step at or below Ymin, so major lines sit on
			// multiples of tick·ymajor.
			double ylab = tick*ymajor*Math.Floor(Ymin * yscale / (ymajor * tick));
			double ypixperunit = tick * scrh * ymajor / (yscale * (Ymax - Ymin));
            int tickct = 0;

			// The loop walks upward in value; ScaleYtoPixels turns each value into a row that
			// decreases as the value increases.
			while (ylab <= Ymax*yscale) {
                Color clr;
				double yi;
				if (tickct == 0) {
					clr = MajorColor;
				} else {
					clr = MinorColor;
				}
				// This removes the display scale before mapping, as on the X axis.
				yi = ScaleYtoPixels(ylab / yscale);
				if (yi >= TopMargin && yi <= picH - BottomMargin) {
					Drawline(LeftMargin, yi, picW - RightMargin, yi, clr);
					if (tickct == 0) {
						string ystring = Convert.ToString(Math.Round(ylab, 6));
						// Passes Clip true, so a label that collides with an earlier label of the
						// same color is left out, together with its stub.
						bool showtick = DrawText(ystring, LeftMargin - 5, yi, TextColor, RIGHT, CENTER, 0, 8f, true, false);
						if (showtick) 
							Drawline(LeftMargin - 4, yi, picW - RightMargin, yi, clr);
					}
				}
				ylab = ylab + tick;
				tickct++;
				tickct %= ymajor;
			}
		}

        // Function plots a logarithmic X grid
        private void DrawLogXGrid()
        {
            // Draws log-scale columns one unit interval at a time, such as 1–2, 2–3 and so on up
            // to 9–10, and then moves to the next decade. Each interval gets its own spacing from
            // LogGridSpacing.
            double majordec;
            double majornum;
            double gridspacing = 1;
            double majorspacing = 1;
            double dec;
            double xvalue;
            double x;
            int screenwidth;
            double pixperunit;
            int minorgrids;
            Color clr;
            string labl;
            // A display exponent is used only when the data reaches below 1e-3 or at or above 1e6.
            // It is then taken near the middle of the decade range.
            double decmin = Math.Floor(Math.Log10(Xmin));
            double decmax = Math.Floor(Math.Log10(Xmax));
            double downscale;
            // Example: Xmin 1e-6 and Xmax 1e-3 give decmin −6, decmax −3 and dec = Round(−5.25) =
            // −5.
            if (decmin < -3 | decmax > 5) {
                dec = Math.Round((decmin + decmax - 1.5) / 2);
            } else {
                dec = 0;
            }
			// round exponent to the nearest multiple of 3:
			if (dec % 3 == 1) dec--;
			// C# % keeps the sign of the left operand, so negative cases need their own tests. For
			// −5, −5 % 3 is −2, so dec moves down to −6.
			if (dec % 3 == 2) dec++;
			if (dec % 3 == -1) dec++;
			if (dec % 3 == -2) dec--;
			// With dec −6, downscale is 1e6, so the labels read 1 to 1000 and xtext becomes "x
			// 1E-6".
			downscale = Math.Pow(10, -dec);
			if (dec != 0) {
				xtext = "x 1E" + Convert.ToString(dec);
			} else {
				xtext = "";
			}
			// Finds the first interval: majordec is the decade and majornum the leading digit of
			// the scaled Xmin. A scaled Xmin of 3.7 gives decade 0 and interval 3 to 4.
			majordec = Math.Floor(Math.Log10(Xmin * downscale));
			majornum = Math.Floor(Xmin * downscale / Math.Pow(10, majordec));
            screenwidth = picW - RightMargin - LeftMargin;
            // Pixels per decade of the full axis.
            pixperunit = screenwidth / Math.Log10(Xmax / Xmin);
            // Each pass handles the interval from majornum to majornum+1 in the current decade and
            // stops once the start of the interval passes the scaled Xmax.
            while (majornum * Math.Pow(10, majordec) <= Xmax * downscale) {
                // Dividing by majornum+1 gives the intervals higher in a decade, which are
                // narrower on screen, a smaller scale and so coarser spacing. The result is a step
                // within one unit, so it is multiplied by the decade below.
                LogGridSpacing(XGridDensity, pixperunit / (majornum + 1), ref gridspacing, ref majorspacing);
                gridspacing *= Math.Pow(10, majordec);
                xvalue = majornum * Math.Pow(10, majordec);
                minorgrids = 0;
                // The test is inclusive, so the boundary value is drawn by this interval and again
                // as the first line of the next one.
                while (xvalue <= (majornum + 1) * Math.Pow(10, majordec)) {
                    if (minorgrids == 0) {
                        clr = MajorColor;
                    } else {
                        clr = MinorColor;
                    }
                    // A value that is an exact power of ten gets DecadeColor, which overrides the
                    // major or minor color.
                    if (Math.Log10(xvalue) == Math.Round(Math.Log10(xvalue))) {
                        clr = DecadeColor;
                    }
                    // The scaled value is converted back to data units before pixel mapping.
                    x = ScaleXtoPixels(xvalue / downscale);
                    if (x >= LeftMargin && x <= picW - RightMargin) {
                        Drawline(x, TopMargin, x, picH - BottomMargin, clr);
                        if (minorgrids == 0) {
                            labl = Convert.ToString(Math.Round(xvalue, 5));
                            // Major lines get a label rounded to 5 places; Clip true drops labels
                            // that would overlap.
                            bool showtick = DrawText(labl, x, picH - BottomMargin + 5, TextColor, CENTER, LEFT, 0, 8f, true,false);
                            if (showtick)
                                Drawline(x, TopMargin, x, picH - BottomMargin + 4, clr);
                        }
                    }
                    xvalue += gridspacing;
                    minorgrids++;
                    // majorspacing comes back as a whole count (2, 4 or 5), so the exact
                    // comparison restarts the major cycle.
                    if (minorgrids == majorspacing) {
                        minorgrids = 0;
                    }
                }
                majornum++;
                // After the 9–10 interval, the walk moves to 1–2 of the next decade.
                if (majornum == 10) {
                    majornum = 1;
                    majordec++;
                }
            }
        }
        
        // Function plots a logarithmic Y grid
        private void DrawLogYGrid()
        {
            // The row version of DrawLogXGrid. The names xvalue and x hold Y values and rows here.
            double majordec;
            double majornum;
            double gridspacing = 1;
            double majorspacing = 1;
            double dec;
            double xvalue;
            double x;
            int screenh;
            double pixperunit;
            int minorgrids;
            Color clr;
            string labl;
            // The same rule as the X axis: a display exponent is used only outside about 1e-3 to
            // 1e6, rounded to a multiple of 3.
            double decmin = Math.Floor(Math.Log10(Ymin));
            double decmax = Math.Floor(Math.Log10(Ymax));
            double downscale;
            if (decmin < -3 | decmax > 5) {
                dec = Math.Round((decmin + decmax - 1.5) / 2);
            } else {
                dec = 0;
            }
			// round exponent to the nearest multiple of 3:
			if (dec % 3 == 1) dec--;
			if (dec % 3 == 2) dec++;
			if (dec % 3 == -1) dec++;
			if (dec % 3 == -2) dec--;
			downscale = Math.Pow(10, -dec);
			if (dec != 0) {
				ytext = "x 1E" + Convert.ToString(dec);
			} else {
				ytext = "";
			}
			majordec = Math.Floor(Math.Log10(Ymin * downscale));
			majornum = Math.Floor(Ymin * downscale / Math.Pow(10, majordec));
            screenh = picH - BottomMargin - TopMargin;
            // Pixels per decade of the full axis height.
            pixperunit = screenh / Math.Log10(Ymax / Ymin);
            while (majornum * Math.Pow(10, majordec) <= Ymax * downscale) {
                // Coarser spacing is used higher in each decade, as on the X axis.
                LogGridSpacing(YGridDensity, pixperunit / (majornum + 1), ref gridspacing, ref majorspacing);
                gridspacing *= Math.Pow(10, majordec);
                xvalue = majornum * Math.Pow(10, majordec);
                minorgrids = 0;
                while (xvalue <= (majornum + 1) * Math.Pow(10, majordec)) {
                    if (minorgrids == 0) {
                        clr = MajorColor;
                    } else {
                        clr = MinorColor;
                    }
                    // Exact powers of ten get DecadeColor.
                    if (Math.Log10(xvalue) == Math.Round(Math.Log10(xvalue))) {
                        clr = DecadeColor;
                    }
                    // Horizontal lines are drawn from the row; labels go right-aligned to the left
                    // of the plot.
                    x = ScaleYtoPixels(xvalue / downscale);
                    if (x >= TopMargin && x <= picH - BottomMargin) {
                        Drawline(LeftMargin, x, picW - RightMargin, x, clr);
                        if (minorgrids == 0) {
                            labl = Convert.ToString(Math.Round(xvalue, 5));
                            bool showtick = DrawText(labl, LeftMargin - 5, x, TextColor, RIGHT, CENTER, 0, 8f, true,false);
                            if (showtick)
                                Drawline(LeftMargin - 4, x, picW - RightMargin, x, clr);
                        }
                    }
                    xvalue += gridspacing;
                    minorgrids++;
                    if (minorgrids == majorspacing) {
                        minorgrids = 0;
                    }
                }
                majornum++;
                if (majornum == 10) {
                    majornum = 1;
                    majordec++;
                }
            }
        }

        // Private function used to determine spacing for grid lines
        private void LogGridSpacing(double MinDensity, double PlotScale, ref double GridSpacing, ref double MajorSpacing)
        {
            // lines per pixel desired:
            double maxrate = MinDensity / PlotScale;
            // maxrate is the data step that spans MinDensity pixels at PlotScale pixels per unit.
            // Here it is split into a power of ten and a mantissa in [1,10).
            double dec = Math.Floor(Math.Log10(maxrate));
            maxrate /= Math.Pow(10, dec);
            // Later tests override earlier ones. A mantissa in [5,10) gives 10 with majors every
            // 5th; [2.5,5) gives 5 every 2nd; [2,2.5) gives 2.5 every 4th; [1,2) gives 2 every
            // 5th. Example: density 15 and scale 80 give 0.1875, so the mantissa is 1.875, the
            // step is 0.2 and majors fall every 5th line.
            GridSpacing = 10;
            MajorSpacing = 5;
            if (maxrate < 5) {
                GridSpacing = 5;
                MajorSpacing = 2;
            }
            if (maxrate < 2.5) {
                GridSpacing = 2.5;
                MajorSpacing = 4;
            }
            if (maxrate < 2) {
                GridSpacing = 2;
                MajorSpacing = 5;
            }
            // Restores the power of ten. The caller then multiplies by its decade.
            GridSpacing *= Math.Pow(10, dec);
        }

		#endregion


		#region " ---- Drawing Methods "

        // Function draws a line from i0,j0 to I1,j1
		public void Drawline(double i0, double j0, double i1, double j1, Color Color)
		{
			//pen object defines the line color
			Pen defpen = new Pen(Color);
			// Pixel coordinates are rounded to whole pixels before drawing.
			grph.DrawLine(defpen, (int)Math.Round(i0), (int)Math.Round(j0), (int)Math.Round(i1), (int)Math.Round(j1));
		}

        // Function draws text on the screen with various options
        public bool DrawText(string S, double X, double Y, Color Col, int Hjustify = LEFT, int Vjustify = LEFT, double Angle = 0,
        float Size = 8, bool Clip = false, bool FillBackground = false)
        {
            // Draws S anchored at (X,Y), optionally rotated about that point. It returns true only
            // if the text was drawn. When Clip is set, the method first scans the target rectangle
            // and refuses to draw if any pixel there already has the text color or lies off the
            // bitmap.
            bool alreadydrawn = false;
            SolidBrush settext;
            SolidBrush setfill;
            Font font;

            //Reset graphic style to none:
            setfill = new SolidBrush(System.Drawing.Color.Black);
            bool drawit = false;
            // Clears any earlier rotation, then rotates about the anchor so that ±90 gives
            // vertical captions.
            grph.ResetTransform();
            Matrix currentMatrix = new Matrix();
            // The rotation is built around the unjustified anchor, so justification happens in the
            // rotated frame.
            currentMatrix.RotateAt((float)Angle, new PointF((float)X, (float)Y));
            grph.Transform = currentMatrix;

            settext = new SolidBrush(Col);
            int i;
            int j;
            i = (int)Math.Round(X);
            j = (int)Math.Round(Y);
            //create font object:
            font = new Font("Arial", Size, FontStyle.Regular, GraphicsUnit.Point, 0);
			// The measured size drives justification and the size of the overlap scan.
			SizeF STRING_SIZE = grph.MeasureString(S, font);
			int textw = (int)Math.Round(STRING_SIZE.Width);
			int texth = (int)Math.Round(STRING_SIZE.Height);

			Color c;
            int imin;
            int imax;
            int jmin;
            int jmax;
            Pen greenpen = new Pen(Color.Red);

            // adjust horizontal text
            if (Hjustify == CENTER) {
                // CENTER moves the text left by half its width; RIGHT moves it by its whole width,
                // so the text ends at X.
                i = (int)Math.Round(i - (textw / 2.0));
            }
            if (Hjustify == RIGHT) {
                i = i - textw;
            }

            // adjust vertcal text
            if (Vjustify == CENTER) {
                // Vertical justification uses the same constants: CENTER centers on Y, and RIGHT
                // places the text bottom at Y.
                j = (int)Math.Round(j - (texth / 2.0));
            }
            if (Vjustify == RIGHT) {
                j = j - texth;
            }

            // check if already have text (ie: overdraw)
            //establish scan area for checking overdraw
            imin = i - 3;
            // The overlap scan covers the text box plus 3 pixels on each side.
            imax = i + textw + 3;
            jmin = j - 3;
            jmax = j + texth + 3;
            // Rotated text does not fit the upright box, so for ±90 the scan becomes a fixed strip
            // 15 to 16 pixels wide at the left or right edge of the bitmap, centered vertically on
            // the anchor.
            if (Angle == -90)
            {
                imin = 1;
                imax = 16;
                jmin = (int)Math.Round(j - (textw / 2.0));
                jmax = (int)Math.Round(j + (textw / 2.0));
            }
            if (Angle == 90)
            {
                imin = picW - 16;
                imax = picW - 2;
                jmin = (int)Math.Round(j - (textw / 2.0));
                jmax = (int)Math.Round(j + (textw / 2.0));
            }
            // The scan reuses X and Y as loop counters, which is possible because the anchor is no
            // longer needed. A hit at any point in the area cancels the drawing.
            if (Clip == true)
            {
                for (X = imin; X <= imax; X++)
                {
                    for (Y = jmin; Y <= jmax; Y++)
                    {
                        // text reaching outside the screen is not drawn
                        if (X < 0 | X > picW - 1 | Y < 0 | Y > picH - 1)
                        {
                            alreadydrawn = true;
                            continue;
                        }
                        //been drawn here???
                        c = videobuffer.GetPixel((int)X, (int)Y);
                        // The colors must match exactly: text in another color, or grid lines,
                        // does not count as a collision.
                        if (c == Col)
                            alreadydrawn = true;
                    }
                }
            }
            // The optional fill paints a black box 2 pixels larger than the text so it hides lines
            // underneath.
            if (alreadydrawn == false)
            {
                if (FillBackground == true)
                    grph.FillRectangle(setfill, i - 2, j - 2, textw + 3, texth + 3);
				grph.DrawString(S, font, settext, i, j);
                drawit = true;
            }
            // Resetting here keeps the rotation from leaking into later line and symbol drawing.
            grph.ResetTransform();
            settext.Dispose();
            setfill.Dispose();
            font.Dispose();

            return drawit;
        }




		#endregion


		#region " ---- Graph Methods "

		/// <summary>
		/// Drawn last in DrawPlot, so the frame sits on top of grid lines and curves that reach the
		/// edges.
		/// </summary>
		private void DrawBorder()
		{
			//draw border around plot area
			Drawline(LeftMargin, TopMargin, picW - RightMargin, TopMargin, BorderColor);
			Drawline(LeftMargin, picH - BottomMargin, picW - RightMargin, picH - BottomMargin, BorderColor);
			Drawline(LeftMargin, TopMargin, LeftMargin, picH - BottomMargin, BorderColor);
			Drawline(picW - RightMargin, TopMargin, picW - RightMargin, picH - BottomMargin, BorderColor);
		}
        
        // Function draws labels on the plot
        // title and axis labels
		private void DrawLabels()
		{
			//title and axis labels
			double labx = (picW - RightMargin + LeftMargin)/2.0;
			double loglabx;
			// labx and laby are the center of the plot area. The title goes 4 pixels from the top
			// and the X caption 20 pixels above the bottom.
			double laby = (picH - BottomMargin + TopMargin)/2.0;
			loglabx = 2 * labx;
			DrawText(GraphTitle, labx, 4, TextColor, CENTER, LEFT, 0, 10);
			// These captions pass no Clip argument, so they draw even over existing text.
			DrawText(XAxisLabel, labx, picH - 20, TextColor, CENTER, LEFT, 0, 10);
			// The Y caption is rotated −90 degrees about a point 4 pixels from the left edge, so
			// it reads bottom to top.
			DrawText(YAxisLabel, 4, laby, TextColor, CENTER, LEFT, -90, 10);
			DrawText(ytext, LeftMargin + 3, TopMargin + 3, TextColor, LEFT, LEFT, 0, LegendFontSize, false, true);
			//Clip is set false to ensure FillBackground works properly
			DrawText(xtext, picW - RightMargin - 1, picH - BottomMargin - 2, TextColor, RIGHT, RIGHT, 0, LegendFontSize, false, true);

		}
        
        // Function draws the graph legend in the right margin
		private void DrawLegend()
		{
			// draw legend items:
            if (numLeg == 0)
                return;

            // Sizes a bordered legend box and places it in the right margin. The method also
            // rewrites RightMargin to fit it, so it must run before any drawing that uses the
            // margins.
            int lx;
            int ly;
            int lx2;
            int ly2;
            int i;
            int thisy;

			// The row height comes from the fixed sample "Tqp", which has an ascender and
			// descenders, so every row is the same height whatever its text.
			int maxwidth = 0;
			int maxheight = 0;
			int maxsymbolwidth = 0;
            int legendwidth;
            int legendheight = 0;

            Color c;
			Font font = new Font("Arial", LegendFontSize, FontStyle.Regular, GraphicsUnit.Point, 0);
			// find mamimum dimensions required to hold legend:

			SizeF STRING_SIZE = grph.MeasureString("Tqp", font);
			// This measured width is replaced in the loop by each entry's own width.
			int textw = (int)Math.Round(STRING_SIZE.Width);
			int texth = (int)Math.Round(STRING_SIZE.Height);

			// Starting from 0, this is simply the rounded height of the sample text.
			maxheight = (int)Math.Round(Math.Max(Math.Round((double)texth), maxheight));
            // The loop finds the widest label and reserves a 20-pixel symbol column if any entry
            // has a symbol or a line.
            for (i = 0; i <= numLeg - 1; i++)
            {
				font = new Font("Arial", LegendFontSize, FontStyle.Regular, GraphicsUnit.Point, 0);
				STRING_SIZE = grph.MeasureString(legString[i], font);
				textw = (int)Math.Round(STRING_SIZE.Width);
				texth = (int)Math.Round(STRING_SIZE.Height);

				if (legSymbol[i] >= 0) {
                    maxsymbolwidth = Math.Max(maxsymbolwidth, 20);
                }
                if (legLine[i]) {
                    maxsymbolwidth = Math.Max(maxsymbolwidth, 20);
                }
                maxwidth = (int)Math.Round(Math.Max(Math.Round((double)textw), maxwidth));
                // Each row takes the text height plus 3 pixels. Example: 3 rows with a text height
                // of 15 give 54, plus 10 padding makes 64.
                legendheight += maxheight + 3;
            }

            // The width is the widest label plus the symbol column plus 10 pixels of padding.
            legendwidth = maxwidth + 10 + maxsymbolwidth;
            legendheight += 10;

            // position legend box on plot:
            ly = (int)(System.Math.Round(TopMargin + (picH - (TopMargin + BottomMargin)) / 2.0 - legendheight / 2.0));
            // update RightMargin so it fits the legend exactly:
            RightMargin = legendwidth + 20;
            // With RightMargin equal to the legend width + 20, the box spans from 10 pixels right
            // of the plot edge to 10 pixels inside the right edge of the bitmap.
            lx = picW - RightMargin + 10;
            lx2 = lx + legendwidth;
            ly2 = ly + legendheight;
            c = BorderColor;
            Drawline(lx, ly, lx, ly2, c);
            Drawline(lx2, ly, lx2, ly2, c);
            Drawline(lx, ly, lx2, ly, c);
            Drawline(lx, ly2, lx2, ly2, c);
            for (i = 0; i <= numLeg - 1; i++)
            {
                // Rows start 14 pixels below the top of the box and are spaced one row height
                // apart. Text is centered vertically on the row, and symbols and line swatches sit
                // on the same row.
                thisy = ly + 14 + i * (maxheight + 3);
				DrawText(legString[i], lx + 5 + maxsymbolwidth, thisy, legColor[i], LEFT, CENTER, 0, LegendFontSize);
                if (legSymbol[i] >= 0)
					DrawSymbol(lx + 13, thisy, legColor[i], legSymbol[i]);
				if (legLine[i]) {
                    Drawline(lx + 6, thisy, lx + 20, thisy, legColor[i]);
                }
            }
        }
        
        // Draws the specified symbol type at the indicated screen location
		private void DrawSymbol(int i0, int j0, Color color, int type)
		{
			// Each shape is centered on (i0,j0). Several shape tests can be written separately
			// because the type codes are distinct.
			Pen defpen = new Pen(color);

			if (type == POINT)
			{
				// A POINT sets a single bitmap pixel directly instead of using the pen.
				videobuffer.SetPixel(i0, j0, color);
			}

			if (type == CIRCLE)
			{
				grph.DrawEllipse(defpen, i0 - 4, j0 - 4, 8, 8);
			}
			if (type == CROSS)
			{
				// Draws a 7x7 cross
				grph.DrawLine(defpen, i0 - 3, j0 - 3, i0 + 3, j0 + 3);
				grph.DrawLine(defpen, i0 + 3, j0 - 3, i0 - 3, j0 + 3);
			}
			if (type == PLUS) {
				// Draws a 9x9 plus
				grph.DrawLine(defpen, i0 - 4, j0, i0 + 4, j0);
				grph.DrawLine(defpen, i0, j0 - 4, i0, j0 + 4);
			}
			if (type == SQUARE) {
				// Draws a 7x7 square
				grph.DrawLine(defpen, i0 - 3, j0 - 3, i0 + 3, j0 - 3);
				grph.DrawLine(defpen, i0 + 3, j0 + 3, i0 + 3, j0 - 3);
				grph.DrawLine(defpen, i0 + 3, j0 + 3, i0 - 3, j0 + 3);
				grph.DrawLine(defpen, i0 - 3, j0 - 3, i0 - 3, j0 + 3);
			}
			if (type == DIAMOND) {
				// Draws a 9x9 diamond
				grph.DrawLine(defpen, i0 - 4, j0, i0, j0 - 4);
				grph.DrawLine(defpen, i0, j0 - 4, i0 + 4, j0);
				grph.DrawLine(defpen, i0 + 4, j0, i0, j0 + 4);
				grph.DrawLine(defpen, i0, j0 + 4, i0 - 4, j0);
			}
			defpen.Dispose();
		}
        
        // function to plot the symbols to the graphics buffer
        private void DrawSymbols()
        {
            // this function will draw any symbols to the buffer
            Isym = new double[numSymbol + 1];
            // Both arrays are rebuilt on each call with one spare slot. Each is indexed like xSym
            // and holds rounded pixel positions.
            Jsym = new double[numSymbol + 1];
            int k;
            int i;
            int j;
            Color c;
            int t;
            for (k = 0; k <= numSymbol - 1; k++)
            {
                // screen scaled locations:
                i = (int)Math.Round(ScaleXtoPixels(xSym[k]));
                // Invalid mappings return 1e30 before rounding, so they never pass IsInside below.
                j = (int)Math.Round(ScaleYtoPixels(ySym[k]));
                // The position is stored even when the symbol falls outside the plot and is not
                // drawn.
                Isym[k] = i;
                Jsym[k] = j;
                c = symColor[k];
                //color
                t = symType[k];
                //symbol type
                if (IsInside(i, j))
                    DrawSymbol(i, j, c, t);
            }
        }

        // fucntion to onscreen clip points outside the drawing area
        // prevents Out Of Memory exceptions
        // Function draws an XY graph from XY point arrays
        private void DrawXYGraph(int GraphNum)
        {
            // Draws Ith xy line
            int i;
            // x0,y0 is the first point, x1,y1 the second point
			int numpts = numPoints[GraphNum];
            // Walks a curve one segment at a time. It keeps the previous point and whether it was
            // inside, so each point is mapped only once.
            double x0 = ScaleXtoPixels(xPoint[0, GraphNum]);
            double y0 = ScaleYtoPixels(yPoint[0, GraphNum]);
            double x1;
            double y1;
            // These are filled by FindIntersection; they start at 0 and keep their last values
            // between segments.
            double xclip = 0;
            double yclip = 0;
            bool xy0Inside = IsInside(x0, y0);
            bool xy1Inside = false;

			// A curve with fewer than 2 points draws nothing.
			for (i = 1; i <= numpts - 1; i++)
			{
				x1 = ScaleXtoPixels(xPoint[i, GraphNum]);
				y1 = ScaleYtoPixels(yPoint[i, GraphNum]);
				xy1Inside = IsInside(x1, y1);
				
                // A segment with both ends outside is not drawn at all, even if it crosses the
                // plot area.
                if (xy0Inside && xy1Inside) {
                    // both points inside the drawing area
                    Drawline(x0, y0, x1, y1, graphColor[GraphNum]);
                }
                // This trims the segment at the boundary it crosses. FindIntersection expects the
                // inside point first and the outside point second.
                if (xy0Inside && xy1Inside == false) {
                    FindIntersection(x0, y0, x1, y1, ref xclip, ref yclip);
                    // draw the line to the edge of the drawing area
                    Drawline(x0, y0, xclip, yclip, graphColor[GraphNum]);
                }
                // The arguments are swapped so that the inside end still comes first.
                if (xy0Inside == false && xy1Inside) {
                    FindIntersection(x1, y1, x0, y0, ref xclip, ref yclip);
                    // draw the line to the edge of the drawing area
                    Drawline(x1, y1, xclip, yclip, graphColor[GraphNum]);
                }
                // Carries the current point forward as the start of the next segment.
                x0 = x1;
                y0 = y1;
                xy0Inside = xy1Inside;
			}
		}
        
        // note: reusing function for clipping x and y
        // function to point of line crossing drawing area boundary
        // the drawing area is from LeftMargin to picW-Rightmargin
        private void FindIntersection(double x0, double y0, double x1, double y1, ref double xclip, ref double yclip)
        {
            // Finds where a segment from the inside point (x0,y0) to the outside point (x1,y1)
            // meets the plot edge. Example: (100,100) to (100,400) with a bottom edge at 260 gives
            // (100,260).
            double xmin = LeftMargin;
            double xmax = picW - RightMargin;
            double ymin = TopMargin;
            double ymax = picH - BottomMargin;
            // The horizontal edges are tested first. A vertical-edge test that also applies runs
            // afterward and replaces the result, so for a point beyond a corner the left or right
            // edge wins.
            if (y1 > ymax) {
                yclip = ymax;
                if (y1 - y0 != 0) {
                    xclip = x0 + (x1 - x0) * (yclip - y0) / (y1 - y0);
                }
            }
            if (y1 < ymin) {
                yclip = ymin;
                if (y1 - y0 != 0) {
                    xclip = x0 + (x1 - x0) * (yclip - y0) / (y1 - y0);
                }
            }
            // The zero-width guard leaves the other coordinate at its last value for a purely
            // vertical segment.
            if (x1 > xmax) {
                xclip = xmax;
                if (x1 - x0 != 0) {
                    yclip = y0 + (y1 - y0) * (xclip - x0) / (x1 - x0);
                }
            }
            if (x1 < xmin) {
                xclip = xmin;
                if (x1 - x0 != 0) {
                    yclip = y0 + (y1 - y0) * (xclip - x0) / (x1 - x0);
                }
            }
        }

        // function to test if X,Y coordinates are inside.
        // true if inside, false if ouside of graphing area
        private bool IsInside(double x, double y)
        {
            // The bounds are inclusive on all four sides, so points exactly on the border count as
            // inside.
            double xmin = LeftMargin;
            double xmax = picW - RightMargin;
            double ymin = TopMargin;
            double ymax = picH - BottomMargin;
            // The 1e30 marker returned by the Scale methods always fails this test.
            if (x < xmin | x > xmax | y < ymin | y > ymax) {
                return false;
            } else {
                return true;
            }
        }

		#endregion


		#region " ---- Graph Methods "

        // Function adds a graph to the graph item list
        public void AddGraph(ref double[] X, ref double[] Y, int Num, Color color)
		{
			// Copies the first Num points into the next free column. Room exists for 11 curves of
			// up to 100001 points each.
			numPoints[numGraph] = Num;
			int i;
			for (i = 0; i <= numPoints[numGraph] - 1; i++)
			{
				xPoint[i, numGraph] = X[i];
				yPoint[i, numGraph] = Y[i];
			}
			graphColor[numGraph] = color;
            numGraph++;
		}

        // Function adds a symbol to the symbol item list
        public void AddSymbol(double X, double Y, int Symbol, Color color)
		{
			// adds a single symbol:
            xSym[numSymbol] = X;
            // Symbols fill the next free slot, with room for 10001 in total.
            ySym[numSymbol] = Y;
            symType[numSymbol] = Symbol;
            symColor[numSymbol] = color;
            numSymbol++;
		}

        // Function adds an array of symbols to the symbol item list
        public void AddSymbols(ref double[] X, ref double[] Y, double Num, int Symbol, Color Color)
        {
            // add multiple copies of the same symbol
            int i;
            // Num is a double and is rounded; for example, Num 3 adds indices 0 to 2.
            for (i = 0; i <= (int)Math.Round(Num - 1.0); i++)
                AddSymbol(X[i], Y[i], Symbol, Color);
        }
        
        // Function adds a Legend label to the legend item list
        public void AddLegend(string Label, Color Color, int Symbol = NONE, bool DrawLine = false)
		{
            // Entries are drawn in the order they were added, with up to 21 in total.
            legString[numLeg] = Label;
			legSymbol[numLeg] = Symbol;
			legLine[numLeg] = DrawLine;
            legColor[numLeg] = Color;
            numLeg++;
		}
        
        // Function automatically scales the plot area to include all graphics
        public void AutoSetPlotArea()
        {
            // The range is seeded from graph 0, point 0, or from the first symbol when there is no
            // graph point.
            if (numGraph > 0 && numPoints[0] > 0) {
                // If graph 0 has no points and there are no symbols, the previous Xmin and Ymin
                // remain as the seed and take part in the range.
                Xmin = xPoint[0, 0];
                Ymin = yPoint[0, 0];
            } else if (numSymbol > 0) {
                Xmin = xSym[0];
                Ymin = ySym[0];
            }
            // With no data at all, this produces a zero-width range, which DrawPlot then refuses
            // to draw.
            Xmax = Xmin;
            Ymax = Ymin;
            // This covers every point of every curve and then every symbol, so the resulting box
            // fits tightly around all queued data.
            for (int i = 0; i <= numGraph - 1; i++) {
                for (int j = 0; j <= numPoints[i] - 1; j++) {
                    Xmin = Math.Min(xPoint[j, i], Xmin);
                    Xmax = Math.Max(xPoint[j, i], Xmax);
                    Ymin = Math.Min(yPoint[j, i], Ymin);
                    Ymax = Math.Max(yPoint[j, i], Ymax);
                }
            }
            for (int k = 0; k <= numSymbol - 1; k++) {
                Xmin = Math.Min(xSym[k], Xmin);
                Xmax = Math.Max(xSym[k], Xmax);
                Ymin = Math.Min(ySym[k], Ymin);
                Ymax = Math.Max(ySym[k], Ymax);
            }
        }
        
        // Function sets the plot area limits to a specified fractional scaling
        public void ExpandPlotArea(double FractionalScaling)
        {
            // Widens each axis by the fraction on both sides. Example: range 0 to 10 with 0.05
            // gives −0.5 to 10.5.
            double dx;
            double dy;
            dx = Xmax - Xmin;
            dy = Ymax - Ymin;
            // On a log axis this can push Xmin to zero or below (1 to 100 with 0.05 gives −3.95),
            // and DrawPlot then skips the plot.
            Xmin -= FractionalScaling * dx;
            Xmax += FractionalScaling * dx;
            Ymin -= FractionalScaling * dy;
            Ymax += FractionalScaling * dy;
        }

        // Function resets the graph item lists and performs cleanup
        public void ResetGraph()
		{
			// Only the counts are reset; old array contents stay and are overwritten by later Add
			// calls.
			numSymbol = 0;
			numGraph = 0;
			numLeg = 0;
		}

        // Function returns a version string
        public string GetVersionString()
        {
            //display module version:
			string s;
			// The name of the calling assembly is the text of its full name before the first
			// comma.
			s = Assembly.GetCallingAssembly().FullName;
			s = s.Remove(s.IndexOf(","));

			// v keeps the seven characters that follow the first "=" in the full name.
			string v = Assembly.GetCallingAssembly().FullName;
			int loc = v.IndexOf("="); v = v.Remove(0, loc + 1);
			v = v.Remove(7);

			return s + " " + v;
		}
        
        // Function draws complete graph, including Axes, Ticks, and Legend
        public void DrawPlot(PictureBox pic)
        {
            // Reallocates the bitmap each call, so the plot starts fresh and matches the current
            // control size.
            InitGraphics(pic);
            // legend must be drawn first because it adjust the right margin
            DrawLegend();
            // check plot size:
            bool drawable = true;
            // The plot area must be at least 30 pixels in each direction. This check uses
            // RightMargin as DrawLegend just set it.
            int wd = picW - (LeftMargin + RightMargin);
            if (wd < 30)
            {
                // screen too small or bad margins
                drawable = false;
            }
            if (picH - (TopMargin + BottomMargin) < 30)
            {
                drawable = false;
            }

            // check axis ranges versus axis types:
            if (Xmax <= Xmin)
            {
                drawable = false;
            }
            if (Ymax <= Ymin)
            {
                drawable = false;
            }
            // A log axis needs a positive minimum; together with the range checks, this keeps the
            // Scale methods from returning their invalid marker for the range ends.
            if (XAxisType == LOG & Xmin <= 0)
            {
                drawable = false;
            }
            if (YAxisType == LOG & Ymin <= 0)
            {
                drawable = false;
            }

            // When the checks fail, nothing but a possible legend is drawn, yet the image is still
            // shown.
            if (drawable)
            {
                // graticules
                if (XAxisType == LOG)
                    DrawLogXGrid();
                else
                    DrawLinearXGrid();

                // The grids go first so that curves and symbols are drawn over them.
                if (YAxisType == LOG)
                    DrawLogYGrid();
                else
                    DrawLinearYGrid();

                // draw each of the plots in the database:
                for (int i = 0; i <= numGraph - 1; i++) {
                    // Each curve is drawn in the order it was added, so later curves cover earlier
                    // ones.
                    DrawXYGraph(i);
                }

                // Symbols come after the curves so markers stay visible on top of the lines.
                DrawSymbols();
                // Labels must follow the grid methods, which set the xtext and ytext exponent
                // captions.
                DrawLabels();
                DrawBorder();
            }

            // Runs whether or not the plot was drawable, so the control always shows the new
            // bitmap.
            LoadImage();
        }

		#endregion

    }



}
