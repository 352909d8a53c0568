/*
 * Exercises ValleRa's optics and drawing helpers. Each fact builds its own input and checks the
 * output by number: an FFT and its inverse, the point spread function of an unaberrated pupil, a
 * hex point pattern in an annulus, a plotted graph read back from its bitmap, and a flood fill
 * over a region grid. The facts share no state, so they can run in any order.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ValleRa;
using Xunit;

namespace Tests.ValleRa
{
    public class OpticsPlotTests
    {
        [Fact]
        public void FftFindsTheFrequencyAndInvertsBack()
        {
            // Four whole cycles of a cosine over 32 samples, so its energy lies in bin 4 and in
            // the mirror bin 32 − 4 = 28.
            var data = Enumerable.Range(0, 32).Select(n => new MathLib.Vect2 { X = Math.Cos(2 * Math.PI * 4 * n / 32) }).ToArray();
            // 5 is log2 of 32. The forward transform here is divided by the length, so a unit
            // cosine splits into two peaks of 0.5.
            ComplexLib.CFFT(true, 5, ref data);
            Assert.Equal(0.5, data[4].X, 9);
            Assert.Equal(0.5, data[28].X, 9);
            Assert.Equal(0.0, data[5].X, 9);
            // The inverse must bring the samples back; sample n = 3 is compared with the original
            // cosine.
            ComplexLib.CFFT(false, 5, ref data);
            Assert.Equal(Math.Cos(2 * Math.PI * 4 * 3 / 32), data[3].X, 9);
        }

        [Fact]
        public void PerfectPupilGivesACentredNormalisedPsf()
        {
            double[,] psf = null;
            ComplexLib.MakePSFfromZernikes(16, 0, new double[10], 9, 6, ref psf);    // terms 0..9, all zero
            double sum = 0, max = 0; int at = -1;
            // Sums the 64 by 64 result and records the row-major index of its largest value.
            for (int r = 0; r < 64; r++) for (int c = 0; c < 64; c++) { sum += psf[r, c]; if (psf[r, c] > max) { max = psf[r, c]; at = r * 64 + c; } }
            Assert.Equal(1.0, sum, 9);
            // The peak is at row 32, column 32, which is index 32·64 + 32 = 2080, the centre of
            // the grid.
            Assert.Equal(32 * 64 + 32, at);
        }

        [Fact]
        public void HartmannHexMaskFillsTheAnnulus()
        {
            var points = new MathLib.Vect2[1000];
            int n = 0;
            // n counts the points written into the preallocated array, and only the first n are
            // checked.
            HartmannLib.MakeHexPattern(2, 10, 2, ref points, ref n);
            Assert.InRange(n, 60, 80);                                   // ~ annulus area / hex cell area
            Assert.All(points.Take(n), p => Assert.InRange(Math.Sqrt(p.X * p.X + p.Y * p.Y), 2, 10));
        }

        [Fact]
        public void PlotDrawsTheGraphAtItsScaledPosition()
        {
            var pic = new PictureBox { Width = 400, Height = 300 };
            var plot = new PlotLib(pic);
            plot.SetPlotArea(0, 0, 10, 10);
            double[] x = { 0, 10 }, y = { 5, 5 };
            plot.AddGraph(ref x, ref y, 2, Color.Red);
            plot.DrawPlot(pic);
            var bmp = (Bitmap)pic.Image;
            // The expected pixel comes from the plot's own scaling, so margins do not matter; x =
            // 3 lies on the segment from 0 to 10.
            int i = (int)Math.Round(plot.ScaleXtoPixels(3)), j = (int)Math.Round(plot.ScaleYtoPixels(5));
            Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(i, j).ToArgb());
            // Twenty pixel rows away from the line must not be red, so a line was drawn and not a
            // filled area.
            Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel(i, j + 20).ToArgb());
        }

        [Fact]
        public void FloodFillFillsOneSideOfADiagonalUpToThePictureEdge()
        {
            var g = new GraphicsLib(new PictureBox { Width = 20, Height = 20 });
            g.SetGraphRegion(0, 0, 19, 19);
            g.DrawBaseLine(0, 0, 19, 19, 255, 255, 255, true);
            g.FloodFill(15, 2);
            int marked = 0;
            // On a 20 by 20 grid the diagonal covers 20 cells, and 20·19/2 = 190 cells lie
            // strictly on one side. The fill from (15, 2) must stop at the diagonal and reach the
            // edges.
            for (int i = 0; i < 20; i++) for (int j = 0; j < 20; j++) if (g.Region[i, j] != 0) marked++;
            Assert.Equal(20 + 190, marked);                                   // the border and every pixel above it
        }
    }
}
