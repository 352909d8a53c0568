using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SimpleFits
{
    public class FitsToBitmap
    {
        public FitsToBitmap()
        {
        }

        /// <summary>
        /// Draws the image into the bitmap (same size) in grey: blackLevel and below black,
        /// whiteLevel and above white. Uses Pixels ([y, x]) or, where an image has none,
        /// FloatPixels ([x, y]).
        /// </summary>
        public static void MakeBitmap(GenericFitsImage image, double blackLevel, double whiteLevel, Bitmap bitmap)
        {
            int width = image.Width, height = image.Height;
            double[,] pixels = image.Pixels;
            float[,] floatPixels = image.FloatPixels;
            double factor = 256.0 / Math.Max(whiteLevel - blackLevel, 1e-9);
            var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                byte[] row = new byte[width * 4];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        double grey = ((pixels != null ? pixels[y, x] : floatPixels[x, y]) - blackLevel) * factor;
                        byte val = (byte)(grey < 0 ? 0 : grey >= 256 ? 255 : grey);
                        row[4 * x] = row[4 * x + 1] = row[4 * x + 2] = val;
                        row[4 * x + 3] = 255;
                    }
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
        }
    }
}
