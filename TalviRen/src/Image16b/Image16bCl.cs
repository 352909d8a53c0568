/*
 * Loads a single-channel image into the int array L, with pixel (x, y) stored at index y + x * Py
 * so each column is contiguous. One constructor reads a FITS file using the header parsed by
 * FitsFileCl. Another reads a raw two-byte-per-pixel file of given size, a third takes a centred
 * grey crop of a bitmap, and a fourth copies another instance. An early return leaves
 * ProcessedOkay false and may leave L and the other arrays null, so callers should check it first.
 * Histogram is allocated with 65536 zero entries and HaveHistogram left false; nothing here fills
 * them.
 */
using System;
using System.IO;
using FitsFile;
using FitsInfo;

namespace Image16b
{
    public class Image16bCl
    {
        public string mFilePathName;
        /// <summary>
        /// e.g. with Py = 100, pixel x = 2, y = 5 is at index 205.
        /// </summary>
        public int[] L;
        public int Px;
        public int Py;
        /// <summary>
        /// Integer part of BZERO for FITS input (the cast truncates) and 0 otherwise; it is kept
        /// apart and never added to L here.
        /// </summary>
        public int Offset;
        public int Bpp;
        public int[] Histogram;
        public bool HaveHistogram;
        private FitsInfoCl mFitsInfo;
        public readonly bool ProcessedOkay;

        public int[] mImgOut;

        public Image16bCl(string fitsFilePathName)
        {
            ProcessedOkay = false;
            FitsFileCl fitsFile = new FitsFileCl(fitsFilePathName);
            // A failed header parse returns before any field is set, so Px, Py and every array
            // stay 0 or null.
            if (!fitsFile.mHeaderParseOk) return; //Uh oh dude-o!
            mFitsInfo = fitsFile.pfitsInfo;

            mFilePathName = fitsFilePathName;

            int y, x;

            Px = mFitsInfo.mNAxis1;
            Py = mFitsInfo.mNAxis2;
            Offset = (int) mFitsInfo.mBZero;
            L = new int[Px * Py];
            mImgOut = new int[Px * Py];
            
            Histogram = new int[65536];
            HaveHistogram = false;

            FileStream fsFile;
            BinaryReader binFile;
            try
            {
                fsFile = new FileStream(mFilePathName, FileMode.Open, FileAccess.Read);
                // Pixel data is read from byte 2880, the end of the first 2880-byte FITS header
                // block, which assumes the header fits in that one block.
                fsFile.Seek(2880, SeekOrigin.Begin);
                binFile = new BinaryReader(fsFile);
            }
            catch (DirectoryNotFoundException)
            {
                System.Console.WriteLine("Could not find the file!");
                return;
            }

            int i;
            for (i = 0; i < 65536; i++) Histogram[i] = 0;
            switch(mFitsInfo.mBitPix)
            {
                case 16:
                    //Setup for bpp
                    Bpp = 16;
                    for (y = 0; y < Py; y++)
                        for (x = 0; x < Px; x++)
                        {
                            // FITS stores 16-bit values big-endian, so the first byte is the high
                            // byte; values above 32767 become two's-complement negatives, e.g.
                            // bytes 0xFF 0xFE give 65534 and then -2.
                            int L1 = (int) binFile.ReadByte() * 256 + (int) binFile.ReadByte();
                            if (L1 > 32767) L1 -= 65536;

                            L[y + x * Py] = L1;
                        }
                    break;

                case 8:
                // Every BITPIX other than 16 lands here and is read as one unsigned byte per
                // pixel.
                default:
                    //Setup for bpp
                    Bpp = 8;
                    for (y = 0; y < Py; y++)
                        for (x = 0; x < Px; x++)
                        {
                            int L1 = (int)binFile.ReadByte();
                            L[y + x * Py] = L1;
                        }
                    binFile.Close();
                    return;
            };
            binFile.Close();
            ProcessedOkay = true;
        }

        public Image16bCl(string BinaryFileName, int Width, int Height, int bpp)
        {
            ProcessedOkay = false;

            int Max, Min;

            FileStream fsFile;
            BinaryReader binFile;
            try
            {
                fsFile = new FileStream(BinaryFileName, FileMode.Open, FileAccess.Read);
                binFile = new BinaryReader(fsFile);
            }
            catch (DirectoryNotFoundException)
            {
                System.Console.WriteLine("Could not find the file!");
                return;
            }
            catch (FileNotFoundException)
            {
                System.Console.WriteLine("Could not find the file!");
                return;
            }

            //Setup for size
            Px = Width;
            Py = Height;
            Bpp = bpp;
            Offset = 0;
            L = new int[Px * Py];
            mImgOut = new int[Px * Py];
            Histogram = new int[65536];
            HaveHistogram = false;
            Max = 0;
            Min = 65535;

            int i, j;
            for (i = 0; i < 65536; i++) Histogram[i] = 0;

            //load into L
            for (j = 0; j < Py; j++)
                for (i = 0; i < Px; i++)
                {
                    // Raw files are read little-endian (low byte first) and kept unsigned, 0 to
                    // 65535; the file must hold at least Width * Height * 2 bytes or ReadByte
                    // throws EndOfStreamException.
                    int newval = (int)(binFile.ReadByte() + (int)binFile.ReadByte() * 256);
                    if (newval > Max) Max = newval; if (newval < Min) Min = newval;
                    L[j + i * Py] = newval;
                }
            binFile.Close();
            System.Console.WriteLine(string.Format("Min:{0:g} Max:{1:g}", Min, Max));
            ProcessedOkay = true;
        }

        public Image16bCl(System.Drawing.Bitmap b, int Width, int Height, int bpp)
        {
            ProcessedOkay = false;

            //Setup for size
            Px = Width;
            Py = Height;
            Bpp = bpp;
            Offset = 0;
            L = new int[Px * Py];
            mImgOut = new int[Px * Py];
            Histogram = new int[65536];
            HaveHistogram = false;

            System.Drawing.Imaging.BitmapData bmd;

            int i, Stride;
            System.IntPtr Scan0;

            for (i = 0; i < 65536; i++) Histogram[i] = 0;

            //locking and unlocking the bits is the only way to getting a pointer to the data, and this allows us to change and read the pixel values
            bmd = b.LockBits(new System.Drawing.Rectangle(0, 0, b.Width, b.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            Stride = bmd.Stride;
            Scan0 = bmd.Scan0;

            int Xoffset, Yoffset, XCounter, YCounter, X, Y, L1, deltaX, deltaY;

            // A bitmap smaller than the requested size in either direction returns with
            // ProcessedOkay false.
            if (b.Width < Width || b.Height < Height) return;

            // Centres the Width x Height window, e.g. a 1001-pixel-wide bitmap with Width 800
            // gives deltaX = 100 and keeps columns 100 to 899, so an odd surplus drops the extra
            // column on the right.
            XCounter = deltaX = (b.Width - Width) / 2;
            YCounter = deltaY = (b.Height - Height) / 2;
            unsafe
            {
                byte* p = (byte*)(void*)Scan0;

                // Padding bytes at the end of each locked row, since Stride can exceed b.Width *
                // 3.
                int bppSkipFactor = Stride - b.Width * 3;
                double runningMax = 0;
                double runningMin = 65536;

                // Rows past deltaY + Height are never visited, which drops the bottom margin.
                for (Y = 0; Y < deltaY + Height; Y++)
                {
                    if (YCounter > 0) YCounter--;
                    else
                    {
                        for (X = 0; X < b.Width; X++)
                        {
                            // Left-margin columns are passed by counting XCounter down; it is
                            // reset to deltaX after each processed row.
                            if (XCounter > 0) XCounter--;
                            else if (X < deltaX + Width)
                            {
                                // Grey level is the integer mean of the three bytes times 32, so
                                // values run 0 to 8160; e.g. bytes 30, 60, 90 give 60 and then
                                // 1920.
                                L1 = (*(p) + *(p + 1) + *(p + 2)) / 3 * 32;
                                L[Y - deltaY + (X - deltaX) * Py] = L1;
                                if (L1 > runningMax) runningMax = (double)L1;
                                if (L1 < runningMin) runningMin = (double)L1;
                            }
                            
                            p += 3; // increment after transfering to array
                        }
                        XCounter = deltaX;
                    }
                    p += bppSkipFactor; // increment each new row to compensate for the offset
                }
                System.Console.WriteLine(string.Format("Max:{0:g} Min:{1:g}", runningMax, runningMin));
            }

            b.UnlockBits(bmd);
            // Disposes the caller's bitmap, so the caller must not use b after this constructor
            // returns.
            b.Dispose(); // frees the file to open elsewhere

            ProcessedOkay = true;
        }

        public Image16bCl(Image16bCl fromImage)
        {
            // A null source leaves every field at its default and ProcessedOkay false.
            if (fromImage == null) return;
            mFilePathName = fromImage.mFilePathName;
            // The source's arrays must be allocated or Clone throws; the copy gets its own int
            // arrays, and mFitsInfo is not copied and stays null.
            L = (int[])fromImage.L.Clone();
            Px = fromImage.Px;
            Py = fromImage.Py;
            Bpp = fromImage.Bpp;
            Offset = fromImage.Offset;
            Histogram = (int[])fromImage.Histogram.Clone();
            HaveHistogram = fromImage.HaveHistogram;
            mImgOut = (int[])fromImage.mImgOut.Clone();
            // Set true whatever the source's ProcessedOkay was.
            ProcessedOkay = true;
        }

        public int[] GetImageData()
        {
            // Returns the live array, not a copy, so writes through it change this image.
            return L;
        }

    }
}
