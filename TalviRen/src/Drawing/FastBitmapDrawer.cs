/*
 * Gives a callback direct pointer access to the pixel memory of a 32-bit ARGB bitmap. Draw locks
 * the whole bitmap for reading and writing, passes the address of the first scan line with the
 * width and height to the handler, and unlocks in a finally block even if the handler throws.
 * SetPixel writes one pixel through such a pointer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace TalviRen.Drawing
{
    public class FastBitmapDrawer
    {
        public unsafe delegate void DrawHandler(byte* pointer, int width, int height);

        public static unsafe void Draw(Bitmap bmp, DrawHandler drawHandler)
        {
            // Other formats are refused because SetPixel writes exactly four bytes per pixel.
            if (bmp.PixelFormat != PixelFormat.Format32bppArgb)
            {
                throw new InvalidOperationException("Pixel format " + bmp.PixelFormat + " not supported");
            }

            int width = bmp.Width;
            int height = bmp.Height;

            BitmapData bitmapData = bmp.LockBits(
                new Rectangle(0, 0, width, height),
                ImageLockMode.ReadWrite, bmp.PixelFormat);
            try
            {
                byte* scan0 = (byte*)bitmapData.Scan0.ToPointer();
                drawHandler.Invoke(scan0, width, height);
            }
            finally
            {
                bmp.UnlockBits(bitmapData);
            }
        }

        public static unsafe void SetPixel(byte* imgPtr, int imgWidth, int x, int y, byte red, byte green, byte blue)
        {
            // Rows are taken as exactly 4*width bytes apart, so x = 2, y = 1 in a 10-wide image
            // lands at byte 48; bytes go blue, green, red, then alpha 255 (opaque).
            byte* addr = imgPtr + 4 * (y * imgWidth + x);
            *addr++ = blue;
            *addr++ = green;
            *addr++ = red;
            *addr++ = 255;
        }
    }
}
