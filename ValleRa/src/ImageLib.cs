/*
 * Loads astronomical and ordinary raster images into the ImageType record, processes them and
 * writes them back out as FITS. Bitmap files go through GDI+ into a byte buffer and then into
 * float arrays. ReadFITS parses 80-character header cards, passes them to GetFITSParms and decodes
 * big-endian samples into Data (one plane) or DataMP (several planes). After loading,
 * GetHistogramAuto fills the histogram that GetHistogramLevels and SetAutoLevels read, so it must
 * run before levels are set. Star detection runs FindRegions, then RegionStats, FindNeighbors and
 * RefineCentroids, which share the Region labels and a Stats array indexed from 1. Errors go
 * through ReportError to a process-wide ErrorHandler, and progress is reported through two static
 * events.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ValleRa
{

    /// <summary>
    /// Every member is static, so images are passed between calls as ImageType values by ref. The
    /// only state kept between calls is the two progress events and the error handler delegate.
    /// </summary>
    public class ImageLib
    {
        /// <summary>
        /// ReadFITS raises this with the zero-based plane index just before decoding each plane. It
        /// raises it with -1 after a successful read, after an exception and when the file does not
        /// exist, so handlers should treat -1 as the end signal.
        /// </summary>
        public static event LoadInProgressEventHandler LoadInProgress;
        public delegate void LoadInProgressEventHandler(int Plane);

        /// <summary>
        /// WriteFITS raises this with the zero-based plane index before encoding each plane, and
        /// with -1 once the data block has been written. Nothing is raised when the bit-depth or
        /// size check rejects the image.
        /// </summary>
        public static event SaveInProgressEventHandler SaveInProgress;
        public delegate void SaveInProgressEventHandler(int Plane);

        /// <summary>
        /// Holds one image: its FITS header cards, the parsed header values, the pixel arrays and
        /// the display statistics. As a struct it is copied on assignment, but its arrays are
        /// references, so a copy still shares Data, DataMP, Header and Histogram with the original.
        /// HotPixelFilter depends on this sharing.
        /// </summary>
        public struct ImageType
        {
            public string FullFileName;
            /// <summary>
            /// Raw header cards in file order. Only the first NumHeader entries count, since
            /// ReadFITS allocates one slot more than it fills.
            /// </summary>
            public string[] Header;
            public int NumHeader;
            public bool Simple;
            public int NAxis;
            public int N1;
            public int N2;
            public int N3;
            public int BitsPerPix;
            public double BZero;
            public double BScale;
            public double Pedestal;
            public double Bias;
            public string ObjectStr;
            public string DateObsStr;
            public double JD;
            /// <summary>
            /// GetFITSParms resets Exposure to -999 and Temperature to -1e30 as "not present"
            /// markers. CreateHeaderFromData writes EXPTIME only when Exposure &gt; 0 and CCD-TEMP
            /// only when Temperature &gt; -1000.
            /// </summary>
            public double Exposure;
            public double Temperature;
            public double XPixSize;
            public double YPixSize;
            public int XBinning;
            public int YBinning;
            public int XOriginSubFrame;
            public int YOriginSubFrame;
            public double EGain;
            public double FocalLength;
            public double AptDiam;
            public double AptArea;
            public string Filter;
            public string RAStr;
            public string DecStr;
            public string FileNameTCS;
            public string SubRectStr;
            public string TargetTCSStr;
            public double RotAngleTCS;
            public string DecOffsetTCSStr;
            public string RAOffsetTCSStr;
            public double ZD;
            public string FilterName;
            public string ReadOutMode;
            public string b;
            public double RotationAngle;
            public string SiteLatStr;
            public string SiteLongStr;
            public double JulianEpoch;
            public DateTime UT;
            public bool HaveDateTime;
            public double RARad;
            public double DecRad;
            /// <summary>
            /// Taken from the IMAGESZX and IMAGESZY cards. When either is zero, GetFITSParms
            /// derives both from pixel size, axis length and focal length or plate scale.
            /// </summary>
            public double ImageSizeX;
            public double ImageSizeY;
            public double XPixSizeAS;
            public double YPixSizeAS;
            public double PltScale;
            /// <summary>
            /// Single-plane pixel values indexed [column, row], that is [0..N1-1, 0..N2-1]. For
            /// multi-plane images ReadFITS fills it with the sum of the planes, and GetMonochrome
            /// later replaces that with their mean.
            /// </summary>
            public float[,] Data;
            /// <summary>
            /// Per-plane pixel values indexed [column, row, plane]. LoadImage stores red in plane
            /// 0, green in plane 1 and blue in plane 2.
            /// </summary>
            public float[,,] DataMP;
            public double DataMin;
            public double DataMax;
            /// <summary>
            /// Per-plane extremes. ReadFITS allocates and fills these only when N3 &gt; 1;
            /// single-plane reads use DataMin and DataMax instead.
            /// </summary>
            public double[] DataMPMin;
            public double[] DataMPMax;
            public double HistogramMin;
            public double HistogramMax;
            /// <summary>
            /// Bin count of the last GetHistogram call. GetHistogramLevels divides by NBins - 1
            /// when it maps a bin index back to a pixel value.
            /// </summary>
            public int NBins;
            public int NBinsMP;
            /// <summary>
            /// Bin counts from GetHistogram. The array has NBins + 1 entries, but indexes are
            /// clamped to NBins - 1, so the last entry stays 0. HistogramTotal counts only the
            /// non-NaN samples that were binned, which is fewer than N1 × N2 when sampling skips
            /// pixels.
            /// </summary>
            public int[] Histogram;
            public int HistogramTotal;
            public int[,] HistogramMP;
            public bool HaveHistogram;
            /// <summary>
            /// BL and WL are the lower and upper levels in pixel units. SetAutoLevels and
            /// SetHistogramLevels compute them and also set HaveLevels.
            /// </summary>
            public double BL;
            public double WL;
            public bool HaveLevels;
            public double HistDispMin;
            public double HistDispMax;
            /// <summary>
            /// Mean background over all pixels. LargeMedianFilter sets it on its output image.
            /// </summary>
            public double AveBG;
            /// <summary>
            /// Byte offset from the start of the FITS file to the first data sample. It covers the
            /// header cards read plus the padding up to the next 2880-byte boundary.
            /// </summary>
            public long StartOfArray;
        }

        /// <summary>
        /// Output buffer for TransformImage. The struct only wraps an array reference, so
        /// TransformImage can take it by value and its writes still reach the caller's array.
        /// </summary>
        public struct ImageArrayType
        {
            public float[,] Data;
        }

        /// <summary>
        /// Fields are declared R, G, B. LoadImageToRGBArray fills them from the B, G, R byte order
        /// of the GDI+ buffer.
        /// </summary>
        public struct RGBType
        {
            public byte R;
            public byte G;
            public byte B;
        }

        /// <summary>
        /// Per-region results indexed by region number, starting at 1; index 0 is never filled.
        /// RegionStats sets the centroid, moments, Total, Max, NumPix and RMS. FindNeighbors sets
        /// Nearest and Dist, and RefineCentroids overwrites Xcen and Ycen.
        /// </summary>
        public struct RegionStatsType
        {
            public double Xcen;
            public double Ycen;
            public double Total;
            /// <summary>
            /// Starts at 0 from the default struct, so it ends as the larger of 0 and the brightest
            /// pixel in the region.
            /// </summary>
            public double Max;
            public double NumPix;
            public int Nearest;
            public double Dist;
            /// <summary>
            /// Sx2, Sy2 and Sxy end as value-weighted central second moments. Each is the weighted
            /// mean of i², j² or i·j minus the matching product of centroid terms.
            /// </summary>
            public double Sx2;
            public double Sy2;
            public double Sxy;
            public double RMS;
        }

        /// <summary>
        /// Opens any file GDI+ Bitmap can decode and copies its locked pixel rows, per-row padding
        /// included, into ByteArray. Width, Height and Stride are returned so callers can find
        /// pixel (x, y) at y × Stride plus x times the bytes per pixel. On any exception it reports
        /// the message and returns false; outputs keep whatever was set before the failure.
        /// </summary>
        public static bool LoadImageToByteArray(string FullFileName, ref byte[] ByteArray, ref int NumBytes, ref int Width, ref int Height, ref int Stride)
        {
            bool LoadImageToByteArrayRet = default;
            LoadImageToByteArrayRet = false;
            try
            {
                var Im = new Bitmap(FullFileName);
                Width = Im.Width;
                Height = Im.Height;
                var Rect = new Rectangle(0, 0, Width, Height);
                // Locks in the image's own pixel format, so the bytes per pixel depend on the
                // file: one for 8-bit indexed images, three for 24-bit and four for 32-bit.
                var BmpData = Im.LockBits(Rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, Im.PixelFormat);
                Stride = BmpData.Stride;
                IntPtr Ptr = BmpData.Scan0;
                // GDI+ rounds each row up to a multiple of four bytes, so the buffer can be larger
                // than Width × bytes per pixel × Height. Abs guards against a negative stride.
                NumBytes = System.Math.Abs(BmpData.Stride) * Im.Height;
                ByteArray = new byte[NumBytes - 1 + 1];
                Marshal.Copy(Ptr, ByteArray, 0, NumBytes);
                // The result is set to true before unlocking. If UnlockBits or Dispose then
                // throws, the catch still turns the result back to false.
                LoadImageToByteArrayRet = true;
                Im.UnlockBits(BmpData);
                Im.Dispose();
            }
            catch (System.Exception e)
            {
                // SetProjectError and ClearProjectError keep the Visual Basic Err object in step
                // with the caught exception; they do not change control flow.
                ProjectData.SetProjectError(e);
                var ex = e;
                LoadImageToByteArrayRet = false;
                ReportError("LoadImageToByteArray created the following exception: " + ex.Message);
                ProjectData.ClearProjectError();
            }

            return LoadImageToByteArrayRet;
        }

        /// <summary>
        /// Builds an [x, y] array of RGBType from the bitmap buffer. Any exception, including an
        /// index past the buffer, is caught and returns false without a report, unlike
        /// LoadImageToByteArray.
        /// </summary>
        public static bool LoadImageToRGBArray(string FullFileName, ref RGBType[,] RGBArray, ref int Width, ref int Height)
        {
            int Stride = default, NumBytes = default;
            bool LoadImageToRGBArrayRet = default;
            int I, J;
            var ByteArray = new byte[2];
            try
            {
                // On failure RGBArray is left untouched, and the byte loader has already reported
                // the error.
                LoadImageToRGBArrayRet = LoadImageToByteArray(FullFileName, ref ByteArray, ref NumBytes, ref Width, ref Height, ref Stride);
                if (!LoadImageToRGBArrayRet)
                    return LoadImageToRGBArrayRet;
                // RGBArray is indexed [x, y], column first, the same order as ImageType.Data.
                RGBArray = new RGBType[Width - 1 + 1, Height - 1 + 1];
                int K;
                int loopTo = Width - 1;
                for (I = 0; I <= loopTo; I++)
                {
                    int loopTo1 = Height - 1;
                    // Stride / Width is integer division and gives the bytes per pixel even with
                    // row padding. For example, width 101 at three bytes per pixel has stride 304,
                    // and 304 / 101 = 3. Row y then starts at y × Stride.
                    for (J = 0; J <= loopTo1; J++)
                    {
                        // Each pixel starts with B, G, R; a 32-bit pixel has a fourth byte that is
                        // skipped.
                        K = Stride / Width * I + J * Stride;
                        RGBArray[I, J].B = ByteArray[K];
                        RGBArray[I, J].G = ByteArray[K + 1];
                        RGBArray[I, J].R = ByteArray[K + 2];
                    }
                }

                // Swapping in a one-byte array drops the reference to the decoded pixel buffer
                // before the method returns.
                ByteArray = new byte[1];
            }
            catch (System.Exception e)
            {
                ProjectData.SetProjectError(e);
                LoadImageToRGBArrayRet = false;
                ProjectData.ClearProjectError();
            }

            return LoadImageToRGBArrayRet;
        }

        /// <summary>
        /// Fills Im from a bitmap file. An image with one byte per pixel becomes a single-plane
        /// 8-bit image in Data; any other becomes three planes in DataMP with their sum in Data.
        /// N1, N2, N3, NAxis and Simple are set and NumHeader is set to 0. FITS-only fields such as
        /// BZero and the histogram are left as they were.
        /// </summary>
        public static bool LoadImage(string FullFileName, ref ImageType Im)
        {
            int Stride = default, NumBytes = default, Width = default, Height = default;
            bool LoadImageRet = default, BitMedium;
            int I, J, K;
            var ByteArray = new byte[2];
            double BitMReduceExp = 2.2d;
            string dummy;
            dummy = Strings.UCase(System.IO.Path.GetExtension(FullFileName));
            if (Operators.CompareString(dummy, ".JPEG", false) == 0 | Operators.CompareString(dummy, ".JPG", false) == 0)
                BitMedium = true;
            else
            {
                BitMedium = false;
            }

            BitMedium = false;
            LoadImageRet = LoadImageToByteArray(FullFileName, ref ByteArray, ref NumBytes, ref Width, ref Height, ref Stride);
            // The failure branch is empty because LoadImageToByteArray has already reported the
            // error, and its false result is returned unchanged. Otherwise Stride / Width
            // separates one-byte-per-pixel images from colour ones: width 101 with stride 104
            // gives 1, and width 101 with stride 304 gives 3.
            if (!LoadImageRet)
            {
            }
            else if (Stride / Width == 1) // Monochrome
            {
                try
                {
                    // DataMP is allocated with three planes here too, but only Data is filled. N3
                    // is 1, so GetMonochrome and CopyPlane never read DataMP.
                    Im.DataMP = new float[Width - 1 + 1, Height - 1 + 1, 3];
                    Im.Data = new float[Width - 1 + 1, Height - 1 + 1];
                    Im.N1 = Width;
                    Im.N2 = Height;
                    Im.N3 = 1;
                    Im.NumHeader = 0;
                    Im.Simple = true;
                    Im.NAxis = 2;
                    Im.BitsPerPix = 8;
                    // The range is fixed at 0..255 rather than scanned. GetHistogramAuto uses the
                    // same bounds when BitsPerPix is 8.
                    Im.DataMin = 0d;
                    Im.DataMax = 255d;
                    int loopTo = Width - 1;
                    for (I = 0; I <= loopTo; I++)
                    {
                        int loopTo1 = Height - 1;
                        for (J = 0; J <= loopTo1; J++)
                        {
                            K = I + J * Stride;
                            Im.Data[I, J] = ByteArray[K];
                        }
                    }

                    ByteArray = new byte[1];
                }
                catch (System.Exception e)
                {
                    ProjectData.SetProjectError(e);
                    var ex = e;
                    ReportError("LoadImage exception, Stride = Width: " + ex.Message);
                    LoadImageRet = false;
                    ProjectData.ClearProjectError();
                }
            }
            else // Color
            {
                try
                {
                    Im.DataMP = new float[Width - 1 + 1, Height - 1 + 1, 3];
                    Im.Data = new float[Width - 1 + 1, Height - 1 + 1];
                    Im.N1 = Width;
                    Im.N2 = Height;
                    // For colour files BitsPerPix, DataMin and DataMax are not set here. The later
                    // GetMonochrome call in OpenAnyImageType recomputes DataMin and DataMax.
                    Im.N3 = 3;
                    Im.NumHeader = 0;
                    Im.Simple = true;
                    Im.NAxis = 3;
                    int loopTo2 = Width - 1;
                    for (I = 0; I <= loopTo2; I++)
                    {
                        int loopTo3 = Height - 1;
                        for (J = 0; J <= loopTo3; J++)
                        {
                            K = Stride / Width * I + J * Stride;
                            // GDI+ stores each pixel's bytes as B, G, R, plus alpha for 32-bit
                            // formats. So the byte at K goes to plane 2 and the byte at K + 2 to
                            // plane 0, and a 32-bit pixel's fourth byte is skipped.
                            Im.DataMP[I, J, 2] = ByteArray[K];
                            Im.DataMP[I, J, 1] = ByteArray[K + 1];
                            Im.DataMP[I, J, 0] = ByteArray[K + 2];
                            if (BitMedium)
                            {
                                Im.DataMP[I, J, 2] = (float)(255d * System.Math.Pow(Im.DataMP[I, J, 2] / 255d, BitMReduceExp));
                                Im.DataMP[I, J, 1] = (float)(255d * System.Math.Pow(Im.DataMP[I, J, 1] / 255d, BitMReduceExp));
                                Im.DataMP[I, J, 0] = (float)(255d * System.Math.Pow(Im.DataMP[I, J, 0] / 255d, BitMReduceExp));
                            }

                            // Data holds the plain sum of the three channels, 0 to 765 for 8-bit
                            // input, not their mean.
                            Im.Data[I, J] = Im.DataMP[I, J, 2] + Im.DataMP[I, J, 1] + Im.DataMP[I, J, 0];
                        }
                    }

                    ByteArray = new byte[1];
                }
                catch (System.Exception e)
                {
                    ProjectData.SetProjectError(e);
                    var ex = e;
                    ReportError("LoadImage exception, Stride > Width: " + ex.Message);
                    LoadImageRet = false;
                    ProjectData.ClearProjectError();
                }
            }

            return LoadImageRet;
        }

        /// <summary>
        /// Sums R, G and B into a new array with the same [x, y] shape, giving values from 0 to
        /// 765. The byte fields are promoted to int before adding, so the sum cannot wrap around.
        /// </summary>
        public static void GetIntensityArray(RGBType[,] RGBArray, ref float[,] Intensity)
        {
            var W = RGBArray.GetLength(0);
            var H = RGBArray.GetLength(1);
            Intensity = new float[W - 1 + 1, H - 1 + 1];
            int i, j;
            int loopTo = W - 1;
            for (i = 0; i <= loopTo; i++)
            {
                int loopTo1 = H - 1;
                for (j = 0; j <= loopTo1; j++)
                    Intensity[i, j] = RGBArray[i, j].R + RGBArray[i, j].G + RGBArray[i, j].B;
            }
        }

        /// <summary>
        /// Same as the float overload but fills a double array. The sums are exact in both
        /// overloads because they never exceed 765.
        /// </summary>
        public static void GetIntensityArray(RGBType[,] RGBArray, ref double[,] Intensity)
        {
            var W = RGBArray.GetLength(0);
            var H = RGBArray.GetLength(1);
            Intensity = new double[W - 1 + 1, H - 1 + 1];
            int i, j;
            int loopTo = W - 1;
            for (i = 0; i <= loopTo; i++)
            {
                int loopTo1 = H - 1;
                for (j = 0; j <= loopTo1; j++)
                    Intensity[i, j] = RGBArray[i, j].R + RGBArray[i, j].G + RGBArray[i, j].B;
            }
        }

        /// <summary>
        /// Min and Max are only narrowed, never initialised. The caller must seed them, for example
        /// with 1e30 and -1e30, or pass earlier results to combine several arrays. RMS is the
        /// population standard deviation, sqrt(mean of squares minus square of mean): values 1 and
        /// 3 give mean 2, mean square 5 and RMS = sqrt(5 - 4) = 1. An empty array gives 0/0, so
        /// Average and RMS are NaN.
        /// </summary>
        public static void ImageStats(ref float[,] A, ref double Min, ref double Max, ref double Average, ref double RMS)
        {
            var W = A.GetLength(0);
            var H = A.GetLength(1);
            float Val;
            double Sum, Sum2, Num;
            Num = 0d;
            Sum = 0d;
            Sum2 = 0d;
            int i, j;
            int loopTo = W - 1;
            for (i = 0; i <= loopTo; i++)
            {
                int loopTo1 = H - 1;
                for (j = 0; j <= loopTo1; j++)
                {
                    Val = A[i, j];
                    Num += 1d;
                    Sum += Val;
                    // Val * Val is a float product. Squares of values above 4096 can exceed
                    // float's 24-bit exact-integer range before they are added to the double sum.
                    Sum2 += Val * Val;
                    Min = System.Math.Min(Min, Val);
                    Max = System.Math.Max(Max, Val);
                }
            }

            Average = Sum / Num;
            RMS = System.Math.Sqrt(Sum2 / Num - System.Math.Pow(Average, 2d));
        }

        /// <summary>
        /// Flood-fills one connected region of above-threshold pixels, writing RegionNum into
        /// Region. It labels the vertical run through (i, j), then recurses into the columns on
        /// either side at the same rows, so pixels join through edge neighbours only, never
        /// diagonals. Level is the recursion depth shared with the caller. Beyond depth 400 a call
        /// labels nothing, and pixels it did not reach stay 0 until FindRegions finds them later
        /// under a new number.
        /// </summary>
        public static void FindRegion(ref float[,] A, int i, int j, double Threshold, ref int[,] Region, int RegionNum, ref int Level)
        {
            // Level is incremented on entry and decremented at the single exit, so it returns to
            // the caller's value.
            Level += 1;
            if (Level <= 400)
            {
                var W = A.GetLength(0);
                var H = A.GetLength(1);
                long Jw, J0, J1, J;
                bool Done;
                bool Below;
                // Each call fills the whole vertical run in column i through pixel j. It then
                // recurses into the neighbouring columns for every row of the run.
                if (A[i, j] > Threshold & Region[i, j] <= 0)
                {
                    // Walks down from j itself, labelling as it goes. The starting pixel has
                    // already passed the test above, so the run holds at least one pixel.
                    Jw = j;
                    Done = false;
                    while (!Done & Jw >= 0L)
                    {
                        // A pixel ends the run when it is at or below Threshold or already carries
                        // a label. Region values of 0 or less count as free here, while the
                        // neighbour checks below require exactly 0.
                        Below = A[i, (int)Jw] <= Threshold | Region[i, (int)Jw] > 0;
                        if (Below)
                            Done = true;
                        if (!Done)
                            Region[i, (int)Jw] = RegionNum;
                        Jw -= 1L;
                    }

                    // J0 and J1 are the inclusive ends of the run. A walk that stopped at a pixel
                    // outside the run has also stepped over it. The neighbour scans below use
                    // J0 to J1 and so never touch rows outside this column's run.
                    J0 = Done ? Jw + 2L : Jw + 1L;
                    // The upward walk starts at j + 1 because the downward walk has already
                    // labelled j.
                    Jw = j + 1;
                    Done = false;
                    while (!Done & Jw <= H - 1L)
                    {
                        Below = A[i, (int)Jw] <= Threshold | Region[i, (int)Jw] > 0;
                        if (Below)
                            Done = true;
                        if (!Done)
                            Region[i, (int)Jw] = RegionNum;
                        Jw += 1L;
                    }

                    // Example: walking up from j = 5, rows 6 and 7 are labelled and row 8 stops
                    // the walk with Jw = 9, so J1 = 7. If the walk runs off the top at H = 10, it
                    // leaves Jw = 10 with Done false, so J1 = 9.
                    J1 = Done ? Jw - 2L : Jw - 1L;
                    if (i > 0)
                    {
                        for (J = J0; J <= J1; J++)
                        {
                            // Each row is checked again just before recursing, because an earlier
                            // recursive call in this loop may already have labelled it.
                            if (A[i - 1, (int)J] > Threshold & Region[i - 1, (int)J] == 0)
                            {
                                FindRegion(ref A, i - 1, (int)J, Threshold, ref Region, RegionNum, ref Level);
                            }
                        }
                    }

                    if (i < W - 1)
                    {
                        for (J = J0; J <= J1; J++)
                        {
                            if (A[i + 1, (int)J] > Threshold & Region[i + 1, (int)J] == 0)
                            {
                                FindRegion(ref A, i + 1, (int)J, Threshold, ref Region, RegionNum, ref Level);
                            }
                        }
                    }
                }
            }

            Level -= 1;
        }

        /// <summary>
        /// Gives every pixel above Threshold a label, numbering regions 1, 2, 3 in order of
        /// discovery. The scan runs column by column, and row by row within each column. Region is
        /// reallocated and zeroed on every call, and NumRegions ends as the highest label used.
        /// Level starts at 0, and each seed call returns it to 0, so FindRegion's depth limit
        /// applies per seed.
        /// </summary>
        public static void FindRegions(ref float[,] A, float Threshold, ref int[,] Region, ref int NumRegions)
        {
            int i, Level = 0;
            var W = A.GetLength(0);
            var H = A.GetLength(1);
            float Val;
            // A fresh array is all zeros, which FindRegion reads as "not yet labelled".
            Region = new int[W - 1 + 1, H - 1 + 1];
            NumRegions = 0;
            int j, k;
            int loopTo = W - 1;
            for (j = 0; j <= loopTo; j++)
            {
                int loopTo1 = H - 1;
                for (k = 0; k <= loopTo1; k++)
                {
                    Val = A[j, k];
                    // Pixels exactly equal to Threshold are never labelled, both here and in
                    // FindRegion.
                    if (Val > Threshold & Region[j, k] == 0)
                    {
                        NumRegions += 1;
                        FindRegion(ref A, j, k, Threshold, ref Region, NumRegions, ref Level);
                    }
                }
            }
        }

        /// <summary>
        /// Makes one pass over the image, accumulating for each label the pixel count, the sum of
        /// values, and value-weighted sums of i, j, i², j² and i·j. A second pass over the labels
        /// turns these into centroids and second moments. Stats gets NumRegions + 1 entries so
        /// labels index it directly. Every labelled pixel exceeded the detection threshold, so
        /// Total is positive whenever that threshold was non-negative.
        /// </summary>
        public static void RegionStats(ref float[,] A, ref int[,] Region, int NumRegions, ref RegionStatsType[] Stats)
        {
            Stats = new RegionStatsType[NumRegions + 1];
            var W = A.GetLength(0);
            var H = A.GetLength(1);
            float Val;
            int J;
            int i, j;
            double Var;
            int loopTo = W - 1;
            for (i = 0; i <= loopTo; i++)
            {
                int loopTo1 = H - 1;
                for (j = 0; j <= loopTo1; j++)
                {
                    J = Region[i, j];
                    // Unlabelled pixels (0) are skipped. Labels above NumRegions would index past
                    // Stats, so Region and NumRegions must come from the same FindRegions call.
                    if (J <= 0)
                        continue;
                    Val = A[i, j];
                    Stats[J].Total = Stats[J].Total + Val;
                    Stats[J].NumPix = Stats[J].NumPix + 1d;
                    Stats[J].Xcen = Stats[J].Xcen + Val * i;
                    Stats[J].Ycen = Stats[J].Ycen + Val * j;
                    Stats[J].Sx2 = Stats[J].Sx2 + Val * System.Math.Pow(i, 2d);
                    Stats[J].Sy2 = Stats[J].Sy2 + Val * System.Math.Pow(j, 2d);
                    Stats[J].Sxy = Stats[J].Sxy + Val * i * j;
                    Stats[J].Max = System.Math.Max(Stats[J].Max, Val);
                }
            }

            int loopTo2 = NumRegions;
            for (J = 1; J <= loopTo2; J++)
            {
                Stats[J].Xcen = Stats[J].Xcen / Stats[J].Total;
                Stats[J].Ycen = Stats[J].Ycen / Stats[J].Total;
                // Example: two pixels of value 1 at i = 2 and i = 4 give Xcen = 6 / 2 = 3 and Sx2
                // = (4 + 16) / 2 - 9 = 1.
                Stats[J].Sx2 = Stats[J].Sx2 / Stats[J].Total - System.Math.Pow(Stats[J].Xcen, 2d);
                Stats[J].Sy2 = Stats[J].Sy2 / Stats[J].Total - System.Math.Pow(Stats[J].Ycen, 2d);
                Stats[J].Sxy = Stats[J].Sxy / Stats[J].Total - Stats[J].Xcen * Stats[J].Ycen;
                Var = Stats[J].Sx2 + Stats[J].Sy2;
                // Rounding, or negative pixels under a negative threshold, can make the summed
                // variance negative. RMS is then set to 0 instead of taking the square root of a
                // negative number.
                if (Var >= 0d)
                    Stats[J].RMS = System.Math.Sqrt(Var);
                else
                {
                    Stats[J].RMS = 0d;
                }
            }
        }

        /// <summary>
        /// For each region, compares its centroid with every other region's and stores the nearest
        /// one's index and distance; the work grows with the square of NumRegions. With a single
        /// region the inner loop skips itself and finds nothing, so Dist stays 1e30 and Nearest
        /// stays 0. Run it after RegionStats and before RefineCentroids, which uses Dist to size
        /// its circle.
        /// </summary>
        public static void FindNeighbors(ref RegionStatsType[] Stats, int NumRegions)
        {
            double Dist, MinDist;
            int MinDistIndex = default;
            int J, K;
            int loopTo = NumRegions;
            for (K = 1; K <= loopTo; K++)
            {
                // 1e30 stands in for infinity, so any real distance below it replaces it.
                MinDist = 1e+30d;
                int loopTo1 = NumRegions;
                for (J = 1; J <= loopTo1; J++)
                {
                    if (J == K)
                        continue;
                    Dist = System.Math.Sqrt(System.Math.Pow(Stats[J].Xcen - Stats[K].Xcen, 2d) + System.Math.Pow(Stats[J].Ycen - Stats[K].Ycen, 2d));
                    if (Dist < MinDist)
                    {
                        MinDist = Dist;
                        MinDistIndex = J;
                    }
                }

                Stats[K].Dist = MinDist;
                Stats[K].Nearest = MinDistIndex;
            }
        }

        /// <summary>
        /// Recomputes each centroid as the value-weighted mean of all pixels inside a circle of
        /// radius Dist × FractionalDist around the current centroid. With FractionalDist &lt; 1
        /// this keeps the nearest neighbour's centre out. Region labels are not consulted, so
        /// background pixels inside the circle count too. It stops at the first region whose box
        /// reaches the image edge and returns false. That region and all later ones keep their old
        /// centroids, while earlier ones keep their refined ones.
        /// </summary>
        public static bool RefineCentroids(ref float[,] A, ref RegionStatsType[] Stats, int NumRegions, double FractionalDist)
        {
            bool RefineCentroidsRet = default;
            RefineCentroidsRet = true;
            //             !All regions must be monochrome and of one plane
            var W = A.GetLength(0);
            var H = A.GetLength(1);
            float Val;
            int I, J, K, I0, I1, J0, J1;
            double Xcen, Ycen, Sum, Rx, Ry, Sx, Sy;
            int loopTo = NumRegions;
            for (K = 1; K <= loopTo; K++)
            {
                Xcen = Stats[K].Xcen;
                Ycen = Stats[K].Ycen;
                Rx = Stats[K].Dist * FractionalDist;
                // The box is the circle's extent rounded, plus one pixel on each side. Example:
                // Xcen = 50.3, Dist = 10 and FractionalDist = 0.5 give Rx = 5, I0 = round(45.3) -
                // 1 = 44 and I1 = round(55.3) + 1 = 56.
                I0 = (int)System.Math.Round(System.Math.Round(Xcen - Rx) - 1d);
                I1 = (int)System.Math.Round(System.Math.Round(Xcen + Rx) + 1d);
                J0 = (int)System.Math.Round(System.Math.Round(Ycen - Rx) - 1d);
                J1 = (int)System.Math.Round(System.Math.Round(Ycen + Rx) + 1d);
                // The test uses <= 0 and >= W - 1, so a box that only touches the first or last
                // row or column also ends the pass.
                if (I0 <= 0 | I1 >= W - 1 | J0 <= 0 | J1 >= H - 1)
                {
                    RefineCentroidsRet = false;
                    break;
                }

                Sx = 0d;
                Sy = 0d;
                Sum = 0d;
                int loopTo1 = I1;
                for (I = I0; I <= loopTo1; I++)
                {
                    int loopTo2 = J1;
                    for (J = J0; J <= loopTo2; J++)
                    {
                        // Distance is measured from the old centroid, which stays fixed while the
                        // box is summed. The new centroid is stored only after the loop.
                        Ry = System.Math.Sqrt(System.Math.Pow(I - Xcen, 2d) + System.Math.Pow(J - Ycen, 2d));
                        if (Ry <= Rx)
                        {
                            Val = A[I, J];
                            Sum += Val;
                            Sx += Val * I;
                            Sy += Val * J;
                        }
                    }
                }

                // Each call makes one refinement pass; calling again re-centres the circle on the
                // new centroid.
                Stats[K].Xcen = Sx / Sum;
                Stats[K].Ycen = Sy / Sum;
            }

            return RefineCentroidsRet;
        }

        /// <summary>
        /// Returns the value from the first card, among the first Num, whose keyword matches
        /// KeywordStr regardless of case, or "" when none matches. The value is whatever GetKeyWord
        /// returns: trimmed, cut at the first '/', with any quotes still in place.
        /// </summary>
        public static string GetKeyWordParmStr(ref string[] Header, int Num, string KeywordStr)
        {
            string GetKeyWordParmStrRet = default;
            string t;
            string Parm = null;
            GetKeyWordParmStrRet = "";
            int i;
            var loopTo = Num - 1;
            for (i = 0; i <= loopTo; i++)
            {
                t = Strings.Trim(Strings.UCase(GetKeyWord(ref Header[i], ref Parm)));
                if (Operators.CompareString(t, Strings.UCase(KeywordStr), false) == 0)
                {
                    GetKeyWordParmStrRet = Parm;
                    break;
                }
            }

            return GetKeyWordParmStrRet;
        }

        /// <summary>
        /// Rewrites the first matching card as the upper-cased keyword run through StringLib.PadStr
        /// with 8, then "= " and NewParmStr, with the whole card padded through PadStr with 80. Any
        /// comment on the old card is lost. Returns false and leaves Header unchanged when no card
        /// among the first Num matches.
        /// </summary>
        public static bool ReplaceKeywordParmStr(ref string[] Header, int Num, string KeywordStr, string NewParmStr)
        {
            bool ReplaceKeywordParmStrRet = default;
            string Parm = null;
            string t;
            int i;
            var loopTo = Num - 1;
            for (i = 0; i <= loopTo; i++)
            {
                t = Strings.Trim(Strings.UCase(GetKeyWord(ref Header[i], ref Parm)));
                if (Operators.CompareString(t, Strings.UCase(KeywordStr), false) == 0)
                {
                    Header[i] = StringLib.PadStr(StringLib.PadStr(Strings.UCase(KeywordStr), 8) + "= " + NewParmStr, 80);
                    ReplaceKeywordParmStrRet = true;
                    return ReplaceKeywordParmStrRet;
                }
            }

            ReplaceKeywordParmStrRet = false;
            return ReplaceKeywordParmStrRet;
        }

        /// <summary>
        /// Inserts a new keyword card just before END. It assumes the card at Num - 1 is END and
        /// overwrites that slot: the first Num - 1 cards are copied, the new card goes to Num - 1,
        /// a fresh END goes to Num, and Num grows by one. Example: SIMPLE, BITPIX, END with Num = 3
        /// becomes SIMPLE, BITPIX, new card, END with Num = 4. Num must be at least 1, since Num =
        /// 0 would write index -1.
        /// </summary>
        public static void AppendHeader(ref string[] Header, ref int Num, string KeywordStr, string ParmStr)
        {
            int i;
            var Temp = new string[2];
            Temp = new string[Num + 1];
            var loopTo = Num - 1;
            for (i = 0; i <= loopTo; i++)
                Temp[i] = Header[i];
            Header = new string[Num + 1];
            var loopTo1 = Num - 2;
            // get header ready
            for (int i1 = 0; i1 <= loopTo1; i1++)
                Header[i1] = Temp[i1];
            // new keyword line, then final header line "END"
            Header[Num - 1] = StringLib.PadStr(StringLib.PadStr(Strings.UCase(KeywordStr), 8) + "= " + ParmStr, 80);
            Header[Num] = StringLib.PadStr("END", 80);
            Num = Num + 1;
        }

        /// <summary>
        /// Resets the parsed header fields to defaults, then walks the first NumHeader cards and
        /// fills the matching fields. A keyword that appears twice takes the later card's value. At
        /// the first numeric keyword whose value is not numeric, it returns false with a message in
        /// ErrorStr, keeping the fields set so far. After the loop it derives the field size when
        /// the IMAGESZX/IMAGESZY pair is incomplete, and converts RAStr and DecStr to radians.
        /// </summary>
        public static bool GetFITSParms(ref ImageType Im, ref string ErrorStr)
        {
            int i;
            string c = "", ParmStr = "";
            ErrorStr = "";
            // Simple, UT and the telescope-control fields further down are not in this reset list.
            // They keep their earlier values when the header lacks their keywords.
            Im.BitsPerPix = 0;
            Im.NAxis = 0; // Number of axis = 0 is no image data
            Im.N1 = 0;
            Im.N2 = 0;
            Im.N3 = 0;
            Im.BZero = 0d;
            Im.BScale = 1d;
            Im.Pedestal = 0d;
            Im.Bias = 0d;
            Im.ObjectStr = "";
            Im.DateObsStr = "";
            Im.HaveDateTime = false;
            Im.JD = 0d;
            Im.JulianEpoch = 0d;
            Im.Exposure = -999d;
            Im.Temperature = -1e+30d;
            Im.XPixSize = 0d;
            Im.YPixSize = 0d;
            Im.XBinning = 1;
            Im.YBinning = 1;
            Im.XOriginSubFrame = 0;
            Im.YOriginSubFrame = 0;
            Im.EGain = 0d;
            Im.FocalLength = 0d;
            Im.AptDiam = 0d;
            Im.AptArea = 0d;
            Im.Filter = "";
            Im.RAStr = "";
            Im.DecStr = "";
            Im.ImageSizeX = 0d;
            Im.ImageSizeY = 0d;
            Im.PltScale = 0d;
            Im.ReadOutMode = "";
            Im.b = "";
            Im.RotationAngle = 0d;
            Im.SiteLatStr = "";
            Im.SiteLongStr = "";
            int loopTo = Im.NumHeader - 1;
            for (i = 0; i <= loopTo; i++)
            {
                // c is the upper-cased, trimmed keyword and ParmStr its value without the comment.
                // Each card is then tested against every keyword below.
                c = Strings.Trim(Strings.UCase(GetKeyWord(ref Im.Header[i], ref ParmStr)));
                if (Operators.CompareString(c, "SIMPLE", false) == 0)
                {
                    // Only the exact strings T and F are accepted; any other value fails the whole
                    // parse.
                    if (Operators.CompareString(ParmStr, "T", false) == 0)
                        Im.Simple = true;
                    if (Operators.CompareString(ParmStr, "F", false) == 0)
                        Im.Simple = false;
                    if (Operators.CompareString(ParmStr, "T", false) != 0 & Operators.CompareString(ParmStr, "F", false) != 0)
                    {
                        ErrorStr = "Nonvalid SIMPLE parameter";
                        return false;
                    }
                }

                // IsNumeric accepts anything Visual Basic can convert to a number. An empty value
                // fails it and stops the parse with this keyword's message.
                if (Operators.CompareString(c, "BITPIX", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.BitsPerPix = Conversions.ToInteger(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric BITPIX parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "NAXIS", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.NAxis = Conversions.ToInteger(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric NAXIS parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "NAXIS1", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.N1 = Conversions.ToInteger(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric NAXIS1 parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "NAXIS2", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.N2 = Conversions.ToInteger(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric NAXIS2 parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "NAXIS3", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.N3 = Conversions.ToInteger(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric NAXIS3 parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "BZERO", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.BZero = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric BZERO parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "BSCALE", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.BScale = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric BSCALE parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "PEDESTAL", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.Pedestal = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric PEDESTAL parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "BIAS", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.Bias = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric BIAS parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "OBJECT", false) == 0)
                    Im.ObjectStr = ParmStr;
                // DATE and DATE-OBS both feed DateObsStr, so when both are present the later card
                // wins. JD and JulianEpoch are computed from whatever UT holds after the call;
                // HaveDateTime records whether StrToDateTime succeeded.
                if (Operators.CompareString(c, "DATE-OBS", false) == 0 | Operators.CompareString(c, "DATE", false) == 0)
                {
                    Im.DateObsStr = ParmStr;
                    Im.HaveDateTime = StringLib.StrToDateTime(Im.DateObsStr, ref Im.UT);
                    Im.JD = TimeLib.JD(Im.UT);
                    Im.JulianEpoch = TimeLib.JulianEpoch(Im.JD);
                }

                // EXPTIME and EXPOSURE are treated as the same keyword, and the error text names
                // EXPTIME for both.
                if (Operators.CompareString(c, "EXPTIME", false) == 0 | Operators.CompareString(c, "EXPOSURE", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.Exposure = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric EXPTIME parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "CCD-TEMP", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.Temperature = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric CCD-TEMP parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "PLTSCALE", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.PltScale = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric PLTSCALE parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "XPIXSZ", false) == 0 | Operators.CompareString(c, "XPIXELSZ", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.XPixSize = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric XPIXSZ parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "YPIXSZ", false) == 0 | Operators.CompareString(c, "YPIXELSZ", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.YPixSize = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric YPIXSZ parameter";
                        return false;
                    }

                // Binning and sub-frame origins are parsed as doubles and rounded, so 2.0 is
                // accepted. Math.Round rounds halves to even, so 2.5 becomes 2.
                if (Operators.CompareString(c, "XBINNING", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.XBinning = (int)System.Math.Round(Conversions.ToDouble(ParmStr));
                    else
                    {
                        ErrorStr = "Non-numeric XBINNING parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "YBINNING", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.YBinning = (int)System.Math.Round(Conversions.ToDouble(ParmStr));
                    else
                    {
                        ErrorStr = "Non-numeric YBINNING parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "XORGSUBF", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.XOriginSubFrame = (int)System.Math.Round(Conversions.ToDouble(ParmStr));
                    else
                    {
                        ErrorStr = "Non-numeric XORGSUBF parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "YORGSUBF", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.YOriginSubFrame = (int)System.Math.Round(Conversions.ToDouble(ParmStr));
                    else
                    {
                        ErrorStr = "Non-numeric YORGSUBF parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "EGAIN", false) == 0 | Operators.CompareString(c, "GAIN", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.EGain = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric EGAIN parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "FOCALLEN", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.FocalLength = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric FOCALLEN parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "APTDIA", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.AptDiam = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric APTDIA parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "APTAREA", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.AptArea = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric APTAREA parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "FILTER", false) == 0)
                    Im.Filter = ParmStr;
                if (Operators.CompareString(c, "OBJCTRA", false) == 0)
                    Im.RAStr = ParmStr;
                if (Operators.CompareString(c, "OBJCTDEC", false) == 0)
                    Im.DecStr = ParmStr;
                // Telescope control parameters
                if (Operators.CompareString(c, "RA", false) == 0 | Operators.CompareString(c, "RA_TCS", false) == 0)
                    Im.RAStr = ParmStr;
                // The quote trimming runs after every card, not just RA cards, so RAStr and DecStr
                // lose surrounding single quotes whichever card set them. OBJCTRA, RA and RA_TCS
                // all write RAStr, and the DEC keywords all write DecStr, with the later card
                // winning.
                Im.RAStr = StringLib.TrimEnds(ref Im.RAStr, @"'");
                if (Operators.CompareString(c, "DEC", false) == 0 | Operators.CompareString(c, "DEC_TCS", false) == 0)
                    Im.DecStr = ParmStr;
                Im.DecStr = StringLib.TrimEnds(ref Im.DecStr, @"'");
                if (Operators.CompareString(c, "IMAGESZX", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.ImageSizeX = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric IMAGESZX parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "IMAGESZY", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.ImageSizeY = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric IMAGESZY parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "READOUTM", false) == 0)
                    Im.ReadOutMode = ParmStr;
                if (Operators.CompareString(c, "IMAGETYP", false) == 0)
                    Im.b = ParmStr;
                if (Operators.CompareString(c, "SITELAT", false) == 0)
                    Im.SiteLatStr = ParmStr;
                if (Operators.CompareString(c, "SITELONG", false) == 0)
                    Im.SiteLongStr = ParmStr;
                if (Operators.CompareString(c, "ROTATANG", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.RotationAngle = Conversions.ToDouble(ParmStr);
                    else
                    {
                        ErrorStr = "Non-numeric ROTATANG parameter";
                        return false;
                    }

                if (Operators.CompareString(c, "SUBRECT", false) == 0)
                    Im.SubRectStr = ParmStr; // LBT parameters
                // The HIERARCH keywords match because GetKeyWord takes everything before '=' as
                // the keyword, inner space included, and trims only the ends.
                if (Operators.CompareString(c, "HIERARCH TARGET_TCS", false) == 0)
                    Im.TargetTCSStr = ParmStr;
                // ROTANGLE_TCS and ZD_TCS differ from the other numeric keywords: a non-numeric
                // value is skipped instead of failing the parse.
                if (Operators.CompareString(c, "HIERARCH ROTANGLE_TCS", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.RotAngleTCS = Conversions.ToDouble(ParmStr);
                if (Operators.CompareString(c, "HIERARCH DECOFFST_TCS", false) == 0)
                    Im.DecOffsetTCSStr = ParmStr;
                if (Operators.CompareString(c, "HIERARCH RAOFFST_TCS", false) == 0)
                    Im.RAOffsetTCSStr = ParmStr;
                if (Operators.CompareString(c, "ZD_TCS", false) == 0)
                    if (Versioned.IsNumeric(ParmStr))
                        Im.ZD = Conversions.ToDouble(ParmStr);
                if (Operators.CompareString(c, "HIERARCH FILENAME_C", false) == 0)
                    Im.FileNameTCS = ParmStr;
                if (Operators.CompareString(c, "HIERARCH FILTER_FNAME", false) == 0)
                    Im.FilterName = ParmStr;
            }

            // Runs only when IMAGESZX or IMAGESZY is missing or zero, and then overwrites both.
            // The focal-length formula is tried first and plate scale is the fallback. Example:
            // pixel size 9, N1 = 1000 and focal length 1000 give ImageSizeX = 3.4377… × 9 × 1000 /
            // 1000 ≈ 30.94.
            if (Im.ImageSizeX == 0d | Im.ImageSizeY == 0d)
                if (Im.FocalLength > 0d & Im.XPixSize > 0d & Im.YPixSize > 0d)
                {
                    Im.ImageSizeX = 3.4377467707849396d * Im.XPixSize * Im.N1 / Im.FocalLength; // arcminutes
                    Im.ImageSizeY = 3.4377467707849396d * Im.YPixSize * Im.N2 / Im.FocalLength; // arcminutes
                }
                else if (Im.XPixSize > 0d & Im.YPixSize > 0d & Im.PltScale > 0d)
                {
                    Im.ImageSizeX = Im.XPixSize * Im.N1 * Im.PltScale / 60000d;
                    Im.ImageSizeY = Im.YPixSize * Im.N2 * Im.PltScale / 60000d;
                }

            // Done after the loop, so the radians reflect the final RAStr and DecStr.
            Im.RARad = StringLib.StrToRARad(Im.RAStr);
            Im.DecRad = StringLib.StrToDecRad(Im.DecStr);
            return true;
        }

        /// <summary>
        /// Returns the keyword of card S, upper-cased and trimmed, and puts its value in ParmStr.
        /// The value is cut at its first '/', so "BITPIX  =  16 / bits" gives "16", and a string
        /// value containing '/' is cut there too. Quotes around string values are kept. A COMMENT
        /// or HISTORY card whose text contains '=' is split at that '=' like a keyword card.
        /// </summary>
        private static string GetKeyWord(ref string S, ref string ParmStr)
        {
            string GetKeyWordRet = default;
            // If a "=" is present the first part of S before "=" is the keyword and the second part is the Parm
            // If no "=" is found then the keyword is the first 8 spaces of S and the Parm is from then to char 80.
            int i;
            i = Strings.InStr(S, "=");
            if (i > 0)
            {
                GetKeyWordRet = Strings.UCase(Strings.Trim(StringLib.Extract(S, 1L, i - 1)));
                ParmStr = Strings.Trim(StringLib.Extract(S, i + 1, 80L));
            }
            else
            {
                GetKeyWordRet = Strings.UCase(Strings.Trim(StringLib.Extract(S, 1L, 8L)));
                ParmStr = Strings.Trim(StringLib.Extract(S, 10L, 80L));
            }

            i = Strings.InStr(ParmStr, "/");
            if (i > 0)
                ParmStr = Strings.Trim(StringLib.Extract(ParmStr, 1L, i - 1));

            return GetKeyWordRet;
        }

        /// <summary>
        /// Swaps the pixel and header arrays for minimal ones so the old ones can be collected.
        /// NumHeader, N1, N2 and N3 are left unchanged, so they must not be used to index the new
        /// arrays.
        /// </summary>
        public static void KillImage(ref ImageType Im)
        {
            Im.Data = new float[1, 1];
            Im.DataMP = new float[1, 1, 1];
            Im.Header = new string[1];
        }

        /// <summary>
        /// Reads a FITS primary image: cards up to END, padding to the 2880-byte block, then N3
        /// planes of N2 rows of N1 big-endian samples. Samples land in Data[column, row] or
        /// DataMP[column, row, plane]. BITPIX 8, 16, 32 and -32 are decoded and PEDESTAL is added
        /// afterwards. It ends by building the histogram and levels. With ReDimMem false the
        /// caller's Data and DataMP are filled in place and must already be large enough. MaxPlanes
        /// &gt; 0 limits the planes read.
        /// </summary>
        public static bool ReadFITS(string FullFileName, ref ImageType Im, [Optional, DefaultParameterValue(null)] ref PictureBox PB, bool ReDimMem = true, int MaxPlanes = 0)
        {
            string CardImage = "";
            int StartOfHeader = 0;
            bool ReadFITSRet = default;
            int j, k, L;
            byte A, B, C, D;
            char[] Card = new char[30001];
            string KeywordStr, ParmStr;
            KeywordStr = "";
            ParmStr = "";
            // Cards are collected here first and copied into Im.Header once their count is known.
            // The 3000-card check below keeps writes within this array.
            string[] HeaderArray = new string[30001];
            string ErrorStr = "";
            bool Exists;
            double Val = default;
            int Len = 80;
            int HeaderIndex;
            var BigInt = new byte[4];
            HeaderIndex = 0;
            if (ReDimMem)
                Im.Data = new float[1, 1];
            if (ReDimMem)
                Im.DataMP = new float[1, 1, 1];
            Im.Header = new string[1];
            // Runs after the old pixel arrays have been replaced, so their memory can be reclaimed
            // before the new arrays are allocated.
            GC.Collect();
            // Release memory
            Im.StartOfArray = 0L;

            // File exists?
            if (System.IO.File.Exists(FullFileName))
            {
                try
                {
                    // BinaryReader decodes with UTF-8 by default, so each ASCII header byte
                    // becomes one char and ReadChars(80) consumes exactly one 80-byte card.
                    var FITSStream = System.IO.File.Open(FullFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    // Assumes files are read in "Card Image" sizes of 80 bytes
                    var Eb = new System.IO.BinaryReader(FITSStream);

                    do // until KeywordStr = "END" // Read the header cards 
                    {
                        Card = Eb.ReadChars(Len);
                        // StartOfHeader is the position within the current 2880-byte block, which
                        // holds 36 cards, and wraps to 0 at each block end. Example: with 40 cards
                        // it ends at 320, so 2560 bytes are skipped and StartOfArray becomes 3200
                        // + 2560 = 5760.
                        StartOfHeader += Len;
                        Im.StartOfArray += Len;
                        // Number of bytes read so far must be a multiple of 2880
                        if (StartOfHeader >= 2880)
                            StartOfHeader = 0;
                        CardImage = new string(Card) + "";
                        HeaderArray[HeaderIndex] = CardImage;
                        HeaderIndex += 1;
                        KeywordStr = GetKeyWord(ref CardImage, ref ParmStr);
                        // The count includes END, so a header of exactly 3000 cards is rejected
                        // even when its last card is END.
                        if (HeaderIndex == 3000)
                        {
                            ReportError("Unable to read FITS file, FITS Header exceeds 3000 lines");
                            ReadFITSRet = false;
                            return ReadFITSRet;
                        }
                    }
                    while (Operators.CompareString(Strings.UCase(KeywordStr), "END", false) != 0);

                    // Byte alignment: Skip to next 2880 byte boundary
                    if (StartOfHeader > 0)
                    {
                        // Skipping 2880 - StartOfHeader chars leaves the reader at the first data
                        // byte. A header that ends on a block boundary skips nothing.
                        Card = Eb.ReadChars(2880 - StartOfHeader);
                        Im.StartOfArray += 2880 - StartOfHeader;
                    }

                    // Header gets one slot more than the card count. NumHeader, not Header.Length,
                    // holds the number of cards, END included.
                    Im.Header = new string[HeaderIndex + 1];
                    Im.NumHeader = HeaderIndex;
                    for (j = 0; j <= HeaderIndex - 1; j++)
                        Im.Header[j] = HeaderArray[j];
                    // GetFITSParms fills N1, N2, N3, BitsPerPix, BZero, BScale and Pedestal, which
                    // drive all the decoding below.
                    Exists = GetFITSParms(ref Im, ref ErrorStr);
                    if (!Exists)
                    {
                        ReportError("An error occurred reading one of the FITS parameters. Unable to open image.");
                        ReadFITSRet = false;
                        return ReadFITSRet;
                    }

                    if (!Im.Simple)
                    {
                        ReportError("Simple = false");
                        ReadFITSRet = false;
                        return ReadFITSRet;
                    }

                    // Other BITPIX values, such as -64, are rejected before any pixel is read.
                    if (Im.BitsPerPix != 8 & Im.BitsPerPix != 16 & Im.BitsPerPix != -32 & Im.BitsPerPix != 32)
                    {
                        ReportError("BitsPerPix = " + Conversions.ToString(Im.BitsPerPix) + " is not supported");
                        ReadFITSRet = false;
                        return ReadFITSRet;
                    }

                    // A two-axis file has no NAXIS3 card, so N3 is 0 after the reset and is raised
                    // to 1. Example: MaxPlanes = 1 on a three-plane file reads only plane 0, and
                    // because N3 is then 1 its samples go into Data.
                    if (Im.N3 == 0)
                        Im.N3 = 1;
                    if (MaxPlanes > 0)
                        Im.N3 = (int)System.Math.Min(MaxPlanes, Im.N3);
                    if (Im.N3 > 1) // Color
                    {
                        if (ReDimMem)
                            Im.DataMP = new float[Im.N1 - 1 + 1, Im.N2 - 1 + 1, Im.N3 - 1 + 1];
                        if (ReDimMem)
                            Im.Data = new float[Im.N1 - 1 + 1, Im.N2 - 1 + 1];
                        Im.DataMPMin = new double[Im.N3 - 1 + 1];
                        Im.DataMPMax = new double[Im.N3 - 1 + 1];
                        var loopTo = Im.N3 - 1;
                        for (j = 0; j <= loopTo; j++)
                        {
                            // Extremes start at ±1e30 so the first sample replaces them.
                            Im.DataMPMin[j] = 1e+30d;
                            Im.DataMPMax[j] = -1e+30d;
                        }
                    }
                    else // Monochrome
                    {
                        if (ReDimMem)
                            Im.Data = new float[Im.N1 - 1 + 1, Im.N2 - 1 + 1];
                        Im.DataMin = 1e+30d;
                        Im.DataMax = -1e+30d;
                    }

                    LoadInProgressEventHandler argevent, argevent1, argevent2;
                    LoadInProgressEventHandler argevent3;
                    // Each bit-depth branch reads planes in file order with N1 as the fastest
                    // axis, so Data[j, k] is column j of row k.
                    if (Im.BitsPerPix == 16) // 16 bit integers
                    {
                        int loopTo1 = Im.N3 - 1;
                        for (L = 0; L <= loopTo1; L++)
                        {
                            argevent = LoadInProgress;
                            if (argevent != null)
                                argevent(L);
                            int loopTo2 = Im.N2 - 1;
                            for (k = 0; k <= loopTo2; k++)
                            {
                                int loopTo3 = Im.N1 - 1;
                                for (j = 0; j <= loopTo3; j++)
                                {
                                    // All binary data in fits format is reverse of what intel CPU's expect: Convert from FITS format
                                    A = Eb.ReadByte();
                                    B = Eb.ReadByte();
                                    Val = A;
                                    if (Val >= 128d)
                                        Val = Val - 256d;
                                    // A 16-bit FITS sample is big-endian: the high byte A comes
                                    // first. The high byte is read as signed two's complement, so
                                    // with BZERO 32768 raw 0x8000 becomes -128*256 + 0 + 32768
                                    // = 0 and 0x7FFF becomes 32767 + 32768 = 65535. BSCALE scales
                                    // the signed value before BZERO is added.
                                    Val = Im.BZero + Im.BScale * (256d * Val + B);
                                    // The N3 > 1 test picks the target array per sample, so one
                                    // loop body serves both layouts.
                                    if (Im.N3 > 1)
                                    {
                                        Im.DataMP[j, k, L] = (float)Val;
                                        Im.DataMPMin[L] = System.Math.Min(Im.DataMPMin[L], Val);
                                        Im.DataMPMax[L] = System.Math.Max(Im.DataMPMax[L], Val);
                                    }
                                    else
                                    {
                                        Im.Data[j, k] = (float)Val;
                                        Im.DataMin = System.Math.Min(Im.DataMin, Val);
                                        Im.DataMax = System.Math.Max(Im.DataMax, Val);
                                    }
                                }

                                // The bar is redrawn every 10th row. Example: plane 1 of 3 at row
                                // 500 of 1000 gives 100 × (1 + 0.5) / 3 = 50 percent.
                                if (!Information.IsNothing(PB))
                                    if (k % 10 == 0)
                                        ImageLib.Progress(ref PB, 100d * (L + k / (double)Im.N2) / Im.N3);
                            }
                        }
                    }

                    if (Im.BitsPerPix == 8) // 8 bit integers
                    {
                        int loopTo4 = Im.N3 - 1;
                        for (L = 0; L <= loopTo4; L++)
                        {
                            argevent1 = LoadInProgress;
                            if (argevent1 != null)
                                argevent1(L);
                            int loopTo5 = Im.N2 - 1;
                            for (k = 0; k <= loopTo5; k++)
                            {
                                int loopTo6 = Im.N1 - 1;
                                for (j = 0; j <= loopTo6; j++)
                                {
                                    // 8-bit samples are unsigned, 0 to 255, and are only shifted
                                    // by BZERO; byte 200 with BZERO 0 stays 200.
                                    Val = Eb.ReadByte();
                                    Val = Im.BZero + Val;
                                    if (Im.N3 > 1)
                                    {
                                        Im.DataMP[j, k, L] = (float)Val;
                                        Im.DataMPMin[L] = System.Math.Min(Im.DataMPMin[L], Val);
                                        Im.DataMPMax[L] = System.Math.Max(Im.DataMPMax[L], Val);
                                    }
                                    else
                                    {
                                        Im.Data[j, k] = (float)Val;
                                        Im.DataMin = System.Math.Min(Im.DataMin, Val);
                                        Im.DataMax = System.Math.Max(Im.DataMax, Val);
                                    }
                                }

                                if (!Information.IsNothing(PB))
                                    if (k % 10 == 0)
                                        ImageLib.Progress(ref PB, 100d * (L + k / (double)Im.N2) / Im.N3);
                            }
                        }
                    }

                    if (Im.BitsPerPix == -32) // Single Precision IEEE floating point
                    {
                        int loopTo7 = Im.N3 - 1;
                        for (L = 0; L <= loopTo7; L++)
                        {
                            argevent2 = LoadInProgress;
                            if (argevent2 != null)
                                argevent2(L);
                            int loopTo8 = Im.N2 - 1;
                            for (k = 0; k <= loopTo8; k++)
                            {
                                int loopTo9 = Im.N1 - 1;
                                for (j = 0; j <= loopTo9; j++)
                                {
                                    // All binary data in fits format is reverse of what intel CPU's expect: Convert from FITS format
                                    BigInt[3] = Eb.ReadByte();
                                    BigInt[2] = Eb.ReadByte();
                                    BigInt[1] = Eb.ReadByte();
                                    BigInt[0] = Eb.ReadByte();
                                    // Float samples pass through BSCALE and BZERO like the integer
                                    // types, and NaN samples stay NaN.
                                    Val = BitConverter.ToSingle(BigInt, 0) * Im.BScale + Im.BZero;
                                    if (Im.N3 > 1)
                                    {
                                        Im.DataMP[j, k, L] = (float)Val;
                                        Im.DataMPMin[L] = System.Math.Min(Im.DataMPMin[L], Val);
                                        Im.DataMPMax[L] = System.Math.Max(Im.DataMPMax[L], Val);
                                    }
                                    else
                                    {
                                        Im.Data[j, k] = (float)Val;
                                        Im.DataMin = System.Math.Min(Im.DataMin, Val);
                                        Im.DataMax = System.Math.Max(Im.DataMax, Val);
                                    }
                                }

                                if (!Information.IsNothing(PB))
                                    if (k % 10 == 0)
                                        ImageLib.Progress(ref PB, 100d * (L + k / (double)Im.N2) / Im.N3);
                            }
                        }
                    }

                    if (Im.BitsPerPix == 32) // Integer
                    {
                        int loopTo10 = Im.N3 - 1;
                        for (L = 0; L <= loopTo10; L++)
                        {
                            argevent3 = LoadInProgress;
                            if (argevent3 != null)
                                argevent3(L);
                            int loopTo11 = Im.N2 - 1;
                            for (k = 0; k <= loopTo11; k++)
                            {
                                int loopTo12 = Im.N1 - 1;
                                for (j = 0; j <= loopTo12; j++)
                                {
                                    // All binary data in fits format is reverse of what intel CPU's expect: Convert from FITS format
                                    A = Eb.ReadByte();
                                    B = Eb.ReadByte();
                                    C = Eb.ReadByte();
                                    D = Eb.ReadByte();
                                    // Only the first byte is read as signed. Example: FF FF FF FE
                                    // gives -1, then (-1 × 256 + 255) × 256 = -256, then (-256 +
                                    // 255) × 256 = -256, and -256 + 254 = -2.
                                    Val = A;
                                    if (Val >= 128d)
                                        Val = Val - 256d;
                                    Val = (Val * 256d + B) * 256d;
                                    Val = (Val + C) * 256d;
                                    Val = Val + D;
                                    // factors in BZERO and BSCALE
                                    Val = Im.BZero + Im.BScale * Val;
                                    if (Im.N3 > 1)
                                    {
                                        Im.DataMP[j, k, L] = (float)Val;
                                        Im.DataMPMin[L] = System.Math.Min(Im.DataMPMin[L], Val);
                                        Im.DataMPMax[L] = System.Math.Max(Im.DataMPMax[L], Val);
                                    }
                                    else
                                    {
                                        Im.Data[j, k] = (float)Val;
                                        Im.DataMin = System.Math.Min(Im.DataMin, Val);
                                        Im.DataMax = System.Math.Max(Im.DataMax, Val);
                                    }
                                }

                                if (!Information.IsNothing(PB))
                                    if (k % 10 == 0)
                                        ImageLib.Progress(ref PB, 100d * (L + k / (double)Im.N2) / Im.N3);
                            }
                        }
                    }

                    if (!Information.IsNothing(PB))
                        ImageLib.Progress(ref PB, 0d);
                    // Closing the reader also closes the file stream beneath it.
                    Eb.Close();
                    // Apply pedestal    
                    if (Im.Pedestal != 0d)
                    {
                        // PEDESTAL is added after decoding, on top of BZERO and BSCALE. The stored
                        // extremes are shifted by the same amount, so no rescan is needed.
                        int loopTo13 = Im.N3 - 1;
                        for (L = 0; L <= loopTo13; L++)
                        {
                            int loopTo14 = Im.N2 - 1;
                            for (k = 0; k <= loopTo14; k++)
                            {
                                int loopTo15 = Im.N1 - 1;
                                for (j = 0; j <= loopTo15; j++)
                                {
                                    if (Im.N3 > 1)
                                    {
                                        Val = Im.DataMP[j, k, L] + Im.Pedestal;
                                        Im.DataMP[j, k, L] = (float)Val;
                                    }
                                    else
                                    {
                                        Val = Im.Data[j, k] + Im.Pedestal;
                                        Im.Data[j, k] = (float)Val;
                                    }
                                }
                            }

                            if (Im.N3 > 1)
                            {
                                Im.DataMPMin[L] = Im.DataMPMin[L] + Im.Pedestal;
                                Im.DataMPMax[L] = Im.DataMPMax[L] + Im.Pedestal;
                            }
                        }

                        if (!(Im.N3 > 1))
                        {
                            Im.DataMin = Im.DataMin + Im.Pedestal;
                            Im.DataMax = Im.DataMax + Im.Pedestal;
                        }
                    }

                    if (Im.N3 > 1)
                    {
                        // Data becomes the sum of all planes, so three planes of values up to 255
                        // give up to 765. DataMin and DataMax are not updated for this sum here.
                        int loopTo16 = Im.N2 - 1;
                        for (k = 0; k <= loopTo16; k++)
                        {
                            int loopTo17 = Im.N1 - 1;
                            for (j = 0; j <= loopTo17; j++)
                            {
                                Val = 0d;
                                int loopTo18 = Im.N3 - 1;
                                for (L = 0; L <= loopTo18; L++)
                                    Val = Val + Im.DataMP[j, k, L];
                                Im.Data[j, k] = (float)Val;
                            }
                        }
                    }

                    Im.HistogramMin = 0d;
                    Im.HistogramMax = 0d;
                    Im.HistDispMin = 0d;
                    Im.HistDispMax = 0d;
                    // The histogram must be built before SetAutoLevels, which reads Histogram,
                    // NBins, HistogramTotal and the histogram bounds.
                    GetHistogramAuto(ref Im);
                    SetAutoLevels(ref Im, 1d, 20d);
                    argevent = LoadInProgress;
                    if (argevent != null)
                        argevent(-1);
                    ReadFITSRet = true;
                }
                catch (Exception e)
                {
                    // Any read or index error lands here, such as a file shorter than its N1 × N2
                    // × N3 samples. The partly filled arrays are kept and false is returned.
                    ProjectData.SetProjectError(e);
                    var ex = e;
                    ReportError("Unable to read FITS file, exception occured: " + ex.Message);
                    LoadInProgressEventHandler argevent4 = LoadInProgress;
                    if (argevent4 != null)
                        argevent4(-1);
                    ReadFITSRet = false;
                    ProjectData.ClearProjectError();
                }
            }
            // File exists?
            else
            {
                ReportError("Unable to open FITS file. File does not exist.");
                LoadInProgressEventHandler argevent5 = LoadInProgress;
                if (argevent5 != null)
                    argevent5(-1);
                ReadFITSRet = false;
            }

            return ReadFITSRet;
        }

        /// <summary>
        /// Replaces Data with the mean of the N3 planes of DataMP and rescans DataMin and DataMax,
        /// keeping DataMP. Example: plane values 10, 20 and 30 give 20. A single-plane image
        /// returns unchanged, extremes included.
        /// </summary>
        public static void GetMonochrome(ref ImageType Im)
        {
            double Val;
            if (Im.N3 == 1) // already monochrome
                return;
            // Recreate the monochrome data
            Im.Data = new float[Im.N1 - 1 + 1, Im.N2 - 1 + 1];
            Im.DataMin = 1e+30d;
            Im.DataMax = -1e+30d;
            int i, j, k;
            int loopTo = Im.N1 - 1;
            for (i = 0; i <= loopTo; i++)
            {
                int loopTo1 = Im.N2 - 1;
                for (j = 0; j <= loopTo1; j++)
                {
                    Val = 0d;
                    int loopTo2 = Im.N3 - 1;
                    for (k = 0; k <= loopTo2; k++)
                        Val = Val + Im.DataMP[i, j, k];
                    Val = Val / Im.N3;
                    Im.Data[i, j] = (float)Val;
                    Im.DataMin = System.Math.Min(Im.DataMin, Val);
                    Im.DataMax = System.Math.Max(Im.DataMax, Val);
                }
            }
        }

        /// <summary>
        /// Copies one plane of DataMP into Data and rescans the extremes. Single-plane images and
        /// Plane &gt;= N3 return unchanged. A negative Plane is not checked, so the array access
        /// throws.
        /// </summary>
        public static void CopyPlane(ref ImageType Im, int Plane)
        {
            float Val;
            // if N3 = 1 or the selected plane does not exist do nothing
            if (Im.N3 == 1)
                return;
            if (Plane >= Im.N3)
                return;
            // Recreate the data from the selected plane
            Im.Data = new float[Im.N1 - 1 + 1, Im.N2 - 1 + 1];
            Im.DataMin = 1e+30d;
            Im.DataMax = -1e+30d;
            int i, j;
            int loopTo = Im.N1 - 1;
            for (i = 0; i <= loopTo; i++)
            {
                int loopTo1 = Im.N2 - 1;
                for (j = 0; j <= loopTo1; j++)
                {
                    Val = Im.DataMP[i, j, Plane];
                    Im.Data[i, j] = Val;
                    Im.DataMin = System.Math.Min(Im.DataMin, Val);
                    Im.DataMax = System.Math.Max(Im.DataMax, Val);
                }
            }
        }

        /// <summary>
        /// Picks a bin count and range for GetHistogram from the image size and bit depth. Images
        /// under 100 pixels get no histogram, and HaveHistogram keeps its old value. For 8- and
        /// 16-bit images the bins match the integer values, and DataMin and DataMax are overwritten
        /// with 0..255 or 0..65535, so afterwards they no longer hold the scanned range.
        /// </summary>
        public static void GetHistogramAuto(ref ImageType Im)
        {
            int NBins;
            int NTot = Im.N1 * Im.N2;
            if (NTot < 100)
                // Too small dont bother
                return;
            // Otherwise about 30 pixels per bin, clamped to 100..65536. Example: 1000 × 1000
            // pixels give round(1e6 / 30) = 33333 bins.
            NBins = (int)System.Math.Round(NTot / 30d);
            if (NBins > 65536)
                NBins = 65536;
            // 2^16
            if (NBins < 100)
                NBins = 100;
            // DataMin and DataMax are passed to GetHistogram as its range, so for 8- and 16-bit
            // images the histogram spans the full integer range.
            if (Im.BitsPerPix == 16)
            {
                NBins = 65536;
                Im.DataMin = 0d;
                Im.DataMax = 65535d; // 2^16 -1
            }

            if (Im.BitsPerPix == 8)
            {
                NBins = 256;
                Im.DataMin = 0d;
                // 2^8 -1
                Im.DataMax = 255d;
            }

            // Speed up
            int Inc = 1;
            // Above two million pixels only every second column and row is binned, a quarter of
            // the pixels. Above six million only every third is binned. HistogramTotal counts only
            // the sampled pixels.
            if (NTot > 2000000L)
                Inc = 2;
            if (NTot > 6000000L)
                Inc = 3;
            GetHistogram(ref Im, NBins, Im.DataMin, Im.DataMax, Inc);
        }

        /// <summary>
        /// Bins Data over [Min, Max] into NBins bins, sampling every Inc-th column and row. NaN
        /// values are skipped, and values out of range go into the first or last bin. If Min equals
        /// Max it returns at once, leaving any earlier histogram and HaveHistogram as they were.
        /// </summary>
        public static void GetHistogram(ref ImageType Im, int NBins = 65536, double Min = 0d, double Max = 65536d, int Inc = 1)
        {
            // Set to values to use full range of data
            double Value, Index;
            int i, j;
            if (Min == Max)
                return;
            Im.Histogram = new int[NBins + 1];
            Im.HistogramMin = Min;
            Im.HistogramMax = Max;
            // Trace output only reaches trace listeners and does not affect the result.
            System.Diagnostics.Trace.WriteLine("GetHistogram: HistogramMin, HistogramMax = " + Conversions.ToString(Im.HistogramMin) + "  " + Conversions.ToString(Im.HistogramMax));
            Im.NBins = NBins;
            Im.HistogramTotal = 0;
            int loopTo = Im.N1 - 1;
            for (i = 0; Inc < 0 ? i >= loopTo : i <= loopTo; i += Inc)
            {
                int loopTo1 = Im.N2 - 1;
                for (j = 0; Inc < 0 ? j >= loopTo1 : j <= loopTo1; j += Inc)
                {
                    Value = Im.Data[i, j];
                    if (!double.IsNaN(Value))
                    {
                        // Example: with Min 0, Max 65535 and 65536 bins, value 100 maps to
                        // round(100 × 65536 / 65535) = 100. Value 65535 maps to 65536, which is
                        // clamped to bin 65535.
                        Index = (Value - Min) / (Max - Min);
                        Index = System.Math.Round(Index * NBins);
                        if (Index < 0.0d)
                            Index = 0.0d;
                        if (Index > NBins - 1)
                            Index = NBins - 1;
                        Im.Histogram[(int)System.Math.Round(Index)] += 1;
                        Im.HistogramTotal += 1;
                    }
                }
            }

            Im.HaveHistogram = true;
        }

        /// <summary>
        /// Stores the P1 and P2 percentile values as BL and WL directly, without the stretch and
        /// clamping that SetAutoLevels applies.
        /// </summary>
        public static void SetHistogramLevels(ref ImageType Im, double P1, double P2)
        {
            double BL = default, WL = default;
            GetHistogramLevels(ref Im, P1, P2, ref BL, ref WL);
            Im.BL = BL;
            Im.WL = WL;
            Im.HaveLevels = true;
        }

        /// <summary>
        /// Turns percentiles into pixel values. BL is the first bin at which the running count from
        /// the bottom reaches P1 percent of HistogramTotal. WL is the first bin at which the count
        /// from the top reaches 100 - P2 percent. Both indexes are then mapped linearly onto
        /// HistogramMin..HistogramMax. A histogram is built first if HaveHistogram is false, but
        /// GetHistogramAuto builds none for images under 100 pixels.
        /// </summary>
        public static void GetHistogramLevels(ref ImageType Im, double P1, double P2, ref double BL, ref double WL)
        {
            if (!Im.HaveHistogram)
                GetHistogramAuto(ref Im);

            // Find values of BL and WL, given P1=BL, P2=WL.

            // BL must go from 0 to 99

            // WL must go from 100 to 0, (as read in, so in reverse order)

            float SumP = default, Percentile = default;

            //  BL
            long i = -1L;
            SumP = 0f;
            Percentile = 0f;
            while (Percentile < P1 / 100d & i < Im.NBins - 1L)
            {
                i += 1L;
                SumP = (float)(SumP + Im.Histogram[(int)i]);
                Percentile = SumP / Im.HistogramTotal;
            }

            // With P1 = 0 the loop never runs and i stays -1, so BL ends one bin width below
            // HistogramMin. LargeMedianFilter's call uses P1 = 0.
            BL = i;

            //  WL
            i = Im.NBins;
            SumP = 0f;
            Percentile = 0f;
            // Example: with P2 = 80 the walk from the top stops at the first bin where the top
            // count reaches 20 percent of HistogramTotal.
            while (Percentile < (100d - P2) / 100d & i > 0L)
            {
                i -= 1L;
                SumP = (float)(SumP + Im.Histogram[(int)i]);
                Percentile = SumP / Im.HistogramTotal;
            }

            WL = i;

            // Convert from Histogram indexes (0 to NBins) to pixel values 
            System.Diagnostics.Trace.WriteLine("GetHistogramLevels: BL, WL, Nbins, HistogramMax, HistogramMin = " + Conversions.ToString(BL) + "  " + Conversions.ToString(WL) + "  " + Conversions.ToString(Im.NBins) + "  " + Conversions.ToString(Im.HistogramMax) + "  " + Conversions.ToString(Im.HistogramMin));
            // Example: 100 bins over 0..99 map index 20 to 0 + 20 × 99 / 99 = 20.
            BL = Im.HistogramMin + BL * (Im.HistogramMax - Im.HistogramMin) / (Im.NBins - 1d);
            WL = Im.HistogramMin + WL * (Im.HistogramMax - Im.HistogramMin) / (Im.NBins - 1d);
        }

        /// <summary>
        /// Draws a blue bar into a new bitmap the size of the PictureBox and shows it. The bar's
        /// width is Progress percent of the box width: a 200-pixel box at 50 percent gets w = 100,
        /// filled 99 wide. ReadFITS calls it with 0 when loading ends.
        /// </summary>
        public static void Progress(ref PictureBox PB, double Progress)
        {
            var B = new SolidBrush(System.Drawing.Color.Blue);
            var I = new Bitmap(PB.Width, PB.Height);
            Graphics g;
            int W = PB.Width, w;
            int H = PB.Height;
            w = (int)System.Math.Round(W * (Progress / 100d));
            g = Graphics.FromImage(I);
            g.FillRectangle(B, 0, 0, w - 1, H - 1);
            PB.Image = I;
        }

        /// <summary>
        /// Positions are rounded to the nearest pixel first, so a point up to half a pixel outside
        /// the first row or column still counts as inside; X = -0.4 rounds to 0. Math.Round rounds
        /// halves to even, so X = -0.5 also gives 0 and is inside.
        /// </summary>
        public static bool IsInside(ref ImageType Im, MathLib.Vect2 Pos)
        {
            if (System.Math.Round(Pos.X) >= 0d & System.Math.Round(Pos.X) < Im.N1 & System.Math.Round(Pos.Y) >= 0d & System.Math.Round(Pos.Y) < Im.N2)
                return true;
            return false;
        }

        /// <summary>
        /// Uses the same rounding rule as the Vect2 overload.
        /// </summary>
        public static bool IsInside(ref ImageType Im, double X, double Y)
        {
            if (System.Math.Round(X) >= 0d & System.Math.Round(X) < Im.N1 & System.Math.Round(Y) >= 0d & System.Math.Round(Y) < Im.N2)
                return true;
            return false;
        }

        public static bool IsInside(ref ImageType Im, int X, int Y)
        {
            if (X >= 0 & X < Im.N1 & Y >= 0 & Y < Im.N2)
                return true;
            return false;
        }

        /// <summary>
        /// Sets BL and WL from the 20th and 80th percentiles, widening to 10/90, 3/97 and 1/99
        /// while the two come out equal. BL is then lowered by StretchLo times the spread and WL
        /// raised by StretchHi times it, each clamped to the histogram range. Example: BL 100, WL
        /// 200, StretchLo 1 and StretchHi 20 give spread 100, BL 0 and WL 2200 before clamping.
        /// </summary>
        public static void SetAutoLevels(ref ImageType ImageData, double StretchLo, double StretchHi)
        {
            long i;
            double BL = default, WL = default;
            GetHistogramLevels(ref ImageData, 20d, 80d, ref BL, ref WL);
            if (BL == WL)
                GetHistogramLevels(ref ImageData, 10d, 90d, ref BL, ref WL);
            if (BL == WL)
                GetHistogramLevels(ref ImageData, 3d, 97d, ref BL, ref WL);
            if (BL == WL)
                GetHistogramLevels(ref ImageData, 1d, 99d, ref BL, ref WL);
            // The spread is rounded to a whole number, so a spread below 0.5, common in
            // small-valued float images, becomes 0 and no stretching is applied.
            i = (long)System.Math.Round(WL - BL);
            BL -= StretchLo * i;
            if (BL < ImageData.HistogramMin)
                BL = ImageData.HistogramMin;
            ImageData.BL = BL;
            WL += StretchHi * i;
            if (WL > ImageData.HistogramMax)
                WL = ImageData.HistogramMax;
            ImageData.WL = WL;
            ImageData.HaveLevels = true;
        }

        /// <summary>
        /// Rescans Data for its extremes. An image with no pixels leaves DataMin at 1e30 and
        /// DataMax at -1e30.
        /// </summary>
        public static void MinMax(ref ImageType ImageData)
        {
            double VMin = 1e+30d;
            double VMax = -1e+30d;
            int i, j;
            float Val;

            int loopTo = ImageData.N1 - 1;
            for (i = 0; i <= loopTo; i++)
            {
                int loopTo1 = ImageData.N2 - 1;
                for (j = 0; j <= loopTo1; j++)
                {
                    Val = ImageData.Data[i, j];
                    VMin = System.Math.Min(VMin, Val);
                    VMax = System.Math.Max(VMax, Val);
                }
            }

            ImageData.DataMin = VMin;
            ImageData.DataMax = VMax;
        }

        /// <summary>
        /// Replaces each interior pixel with the median of itself and its four edge neighbours. The
        /// one-pixel border of Im1.Data stays 0 and is not counted in DataMin or DataMax. Only N1,
        /// N2, Data and the extremes of Im1 are set.
        /// </summary>
        public static void Median5(ref ImageType Im0, ref ImageType Im1)
        {
            int W = Im0.N1;
            int H = Im0.N2;
            Im1.N1 = W;
            Im1.N2 = H;
            Im1.Data = new float[W - 1 + 1, H - 1 + 1];
            double A, B, C, D, X, Temp;
            double VMax = -1e+30d;
            double VMin = 1e+30d;
            int i, j;
            int loopTo = W - 2;
            for (i = 1; i <= loopTo; i++)
            {
                int loopTo1 = H - 2;
                for (j = 1; j <= loopTo1; j++)
                {
                    A = Im0.Data[i - 1, j];
                    B = Im0.Data[i + 1, j];
                    C = Im0.Data[i, j - 1];
                    D = Im0.Data[i, j + 1];
                    X = Im0.Data[i, j];
                    // The seven compare-and-swap steps form a median network. After the first
                    // four, A lies at or below three of the other values and X at or above three,
                    // so neither can be the median. The last three steps order B, C and D so that
                    // C is their middle. Example: A 5, B 1, C 3, D 9, X 7 ends with C = 5, the
                    // median of the five.
                    if (A > B)
                    {
                        Temp = A;
                        A = B;
                        B = Temp;
                    }

                    if (D > X)
                    {
                        Temp = D;
                        D = X;
                        X = Temp;
                    }

                    if (A > D)
                    {
                        Temp = A;
                        A = D;
                        D = Temp;
                    }

                    if (B > X)
                    {
                        Temp = B;
                        B = X;
                        X = Temp;
                    }

                    if (B > C)
                    {
                        Temp = B;
                        B = C;
                        C = Temp;
                    }

                    if (C > D)
                    {
                        Temp = C;
                        C = D;
                        D = Temp;
                    }

                    if (B > C)
                    {
                        Temp = B;
                        B = C;
                        C = Temp;
                    }

                    Im1.Data[i, j] = (float)C;
                    VMax = System.Math.Max(VMax, C);
                    VMin = System.Math.Min(VMin, C);
                }
            }

            Im1.DataMax = VMax;
            Im1.DataMin = VMin;

            // All done
        }

        /// <summary>
        /// Subtracts Dark from Im0 pixel by pixel, in place. Sizes and plane counts must match,
        /// where the count is N3 when NAxis is at least 3 and 1 otherwise; on a mismatch Im0 is
        /// unchanged and false is returned. Single-plane images update Data and its extremes
        /// directly. Multi-plane images are subtracted plane by plane in DataMP, then Data is
        /// rebuilt as the plane mean by GetMonochrome and rescanned by MinMax.
        /// </summary>
        public static bool DarkSubtract(ref ImageType Im0, ref ImageType Dark)
        {
            bool DarkSubtractRet = default;
            double VMax, VMin;
            int W, H, PlanesM, PlanesD;
            W = Im0.N1;
            H = Im0.N2;
            int W2 = Dark.N1;
            int H2 = Dark.N2;
            if (Im0.NAxis >= 3)
                PlanesM = Im0.N3;
            else
            {
                PlanesM = 1;
            }

            if (Dark.NAxis >= 3)
                PlanesD = Dark.N3;
            else
            {
                PlanesD = 1;
            }

            if (!(W == W2 & H == H2 & PlanesM == PlanesD))
            {
                DarkSubtractRet = false;
            }
            else // Dark correct
            {
                VMax = -1e+30d;
                VMin = 1e+30d;
                if (PlanesM == 1)
                {
                    int i, j;
                    int loopTo = W - 1;
                    for (i = 0; i <= loopTo; i++)
                    {
                        int loopTo1 = H - 1;
                        for (j = 0; j <= loopTo1; j++)
                        {
                            Im0.Data[i, j] = (float)(Im0.Data[i, j] - Dark.Data[i, j]);
                            VMax = System.Math.Max(VMax, Im0.Data[i, j]);
                            VMin = System.Math.Min(VMin, Im0.Data[i, j]);
                        }
                    }

                    Im0.DataMax = VMax;
                    Im0.DataMin = VMin;
                }
                else
                {
                    int i, j, k;
                    int loopTo2 = PlanesM - 1;
                    for (k = 0; k <= loopTo2; k++)
                    {
                        int loopTo3 = W - 1;
                        for (i = 0; i <= loopTo3; i++)
                        {
                            int loopTo4 = H - 1;
                            for (j = 0; j <= loopTo4; j++)
                                Im0.DataMP[i, j, k] = (float)(Im0.DataMP[i, j, k] - Dark.DataMP[i, j, k]);
                        }
                    }

                    GetMonochrome(ref Im0);
                    MinMax(ref Im0);
                }

                DarkSubtractRet = true;
            }

            return DarkSubtractRet;
        }

        /// <summary>
        /// Divides Im0.Data by Flat.Data in place when N1 and N2 match, and returns false
        /// otherwise. Only Data is divided; DataMP planes are left as they are. A zero flat value
        /// would give infinity or NaN, which running FlatNormalize first rules out by clamping the
        /// flat to at least 0.2.
        /// </summary>
        public static bool FlatDivide(ref ImageType Im0, ref ImageType Flat)
        {
            bool FlatDivideRet = default;
            double VMax, VMin;
            int W, H, W2, H2;
            W = Im0.N1;
            H = Im0.N2;
            W2 = Flat.N1;
            H2 = Flat.N2;
            if (!(W == W2 & H == H2))
            {
                FlatDivideRet = false;
            }
            else // Flat correct
            {
                VMax = -1e+30d;
                VMin = 1e+30d;
                int i, j;
                int loopTo = W - 1;
                for (i = 0; i <= loopTo; i++)
                {
                    int loopTo1 = H - 1;
                    for (j = 0; j <= loopTo1; j++)
                    {
                        Im0.Data[i, j] = Im0.Data[i, j] / Flat.Data[i, j];
                        VMax = System.Math.Max(VMax, Im0.Data[i, j]);
                        VMin = System.Math.Min(VMin, Im0.Data[i, j]);
                    }
                }

                Im0.DataMax = VMax;
                Im0.DataMin = VMin;
                FlatDivideRet = true;
            }

            return FlatDivideRet;
        }

        /// <summary>
        /// Divides the flat by its mean so it averages about 1, then raises any normalised value at
        /// or below Lim = 0.2 to 0.2. Example: with mean 1000, a pixel of 150 gives 0.15 and is
        /// stored as 0.2, while 1200 becomes 1.2.
        /// </summary>
        public static void FlatNormalize(ref ImageType Flat)
        {
            int W, H;
            const double Lim = 0.2d;
            double VMax, VMin, Sum, Num, Var;
            W = Flat.N1;
            H = Flat.N2;
            VMax = -1e+30d;
            VMin = 1e+30d;

            // Compute average
            Sum = 0d;
            Num = 0d;
            int i, j;
            int loopTo = W - 1;
            for (i = 0; i <= loopTo; i++)
            {
                int loopTo1 = H - 1;
                for (j = 0; j <= loopTo1; j++)
                {
                    Sum = Sum + Flat.Data[i, j];
                    Num += 1d;
                }
            }

            Sum = Sum / Num;
            int loopTo2 = W - 1;
            for (i = 0; i <= loopTo2; i++)
            {
                int loopTo3 = H - 1;
                for (j = 0; j <= loopTo3; j++)
                {
                    Var = Flat.Data[i, j] / Sum;
                    if (Var > Lim)
                        Flat.Data[i, j] = (float)Var;
                    else
                    {
                        Flat.Data[i, j] = (float)Lim;
                    }

                    VMax = System.Math.Max(VMax, Flat.Data[i, j]);
                    VMin = System.Math.Min(VMin, Flat.Data[i, j]);
                }
            }

            Flat.DataMax = VMax;
            Flat.DataMin = VMin;
        }

        /// <summary>
        /// Replaces each interior pixel with the middle of the nine values in its 3 × 3 block; X[4]
        /// is that middle once MathLib.Sort has put the nine values in order. The border stays 0,
        /// and Im1 gets only N1, N2, Data and its extremes.
        /// </summary>
        public static void Median3X3(ref ImageType Im0, ref ImageType Im1)
        {
            int W, H;
            var X = new double[9];
            W = Im0.N1;
            H = Im0.N2;
            Im1.N1 = W;
            Im1.N2 = H;
            Im1.Data = new float[W - 1 + 1, H - 1 + 1];
            double VMax = -1e+30d;
            double VMin = 1e+30d;
            int i, j;
            int loopTo = W - 2;
            for (i = 1; i <= loopTo; i++)
            {
                int loopTo1 = H - 2;
                for (j = 1; j <= loopTo1; j++)
                {
                    X[0] = Im0.Data[i - 1, j];
                    X[1] = Im0.Data[i + 1, j];
                    X[2] = Im0.Data[i, j - 1];
                    X[3] = Im0.Data[i, j + 1];
                    X[4] = Im0.Data[i, j];
                    X[5] = Im0.Data[i - 1, j - 1];
                    X[6] = Im0.Data[i + 1, j - 1];
                    X[7] = Im0.Data[i - 1, j + 1];
                    X[8] = Im0.Data[i + 1, j + 1];
                    MathLib.Sort(ref X, 8);
                    Im1.Data[i, j] = (float)X[4];
                    VMax = System.Math.Max(VMax, X[4]);
                    VMin = System.Math.Min(VMin, X[4]);
                }
            }

            Im1.DataMax = VMax;
            Im1.DataMin = VMin;

            // All done
        }

        /// <summary>
        /// Replaces any interior pixel that exceeds the largest of its four edge neighbours by more
        /// than Threshold percent with that largest value. Example: with Threshold 5 and neighbour
        /// maximum 1000, a pixel of 1060 becomes 1000 while 1040 is kept. The returned struct is a
        /// copy of Im0 that shares its Data array. Im0 is therefore changed in place too, and
        /// pixels later in the scan are compared against neighbours already replaced.
        /// </summary>
        public static ImageType HotPixelFilter(ref ImageType Im0, double Threshold = 5d)
        {
            ImageType HotPixelFilterRet = default;
            // Routine to identify and Filter out "hot pixels" from CCD, "Bad" pixels are pixels Above a given percentage of the neighors max
            int i;
            int j;
            int W, H;
            W = Im0.N1;
            H = Im0.N2;
            HotPixelFilterRet = Im0;
            double VMax;
            int loopTo = W - 2;
            for (i = 1; i <= loopTo; i++)
            {
                int loopTo1 = H - 2;
                for (j = 1; j <= loopTo1; j++)
                {
                    VMax = Math.Max(Im0.Data[i - 1, j], Im0.Data[i + 1, j]);
                    VMax = System.Math.Max(VMax, Im0.Data[i, j - 1]);
                    VMax = System.Math.Max(VMax, Im0.Data[i, j + 1]);
                    if (Im0.Data[i, j] > VMax * (1d + Threshold / 100d))
                        HotPixelFilterRet.Data[i, j] = (float)VMax;
                }
            }

            return HotPixelFilterRet;
        }

        /// <summary>
        /// Estimates a smooth background as a running percentile over a (2R + 1) × (2R + 1) window
        /// on a subsampled copy of Im0. It then writes either that background or Im0 minus it into
        /// Im1. One subsampling factor is used in both directions, giving a coarse grid of about
        /// 400 cells along the longer side. Each window percentile comes from a 1000-bin histogram
        /// that slides down a coarse column. Im1 also gets AveBG, its extremes and a new histogram.
        /// </summary>
        public static void LargeMedianFilter(ref ImageType Im0, ref ImageType Im1, int R, double Percentile = 50d, bool SubtractBackground = false)
        {
            int I, J, K, W, H, i, j, k, l, L;
            var Hist = new int[100001];
            double NHist;
            int Temp, Temp2, Val, Bins;
            W = Im0.N1;
            H = Im0.N2;

            // Number of pixels in large area per bin
            int Mx = (int)System.Math.Round(W / 400d);
            if (Mx < 1)
                Mx = 1;
            int My = (int)System.Math.Round(H / 400d);
            if (My < 1)
                My = 1;
            if (My > Mx)
                Mx = My;
            if (Mx > My)
                My = Mx;

            // Binning for histogram
            double Min = default, Max = default, Val2, Fract;
            Bins = 1000;
            // The histogram range starts from Im0's 0 and 99.5 percentile levels and is widened.
            // The span is doubled, Min is lowered by half the original span but not below 0, and
            // Max = Min + twice the span. Example: levels 100 and 300 give Fract = 400, Min = 0
            // and Max = 400. Values outside this range go into the first or last bin.
            GetHistogramLevels(ref Im0, 0d, 99.5d, ref Min, ref Max);
            System.Diagnostics.Trace.WriteLine("Hmin, Hmax = " + Conversions.ToString(Min) + "  " + Conversions.ToString(Max));
            Fract = 2d * (Max - Min); // Extra
            if (Fract <= 0d)
                Fract = 1d;
            Min = Min - Fract / 4d; // Add extra 50%
            if (Min < 0d)
                Min = 0d;
            Max = Min + Fract;

            // Find X and Y range of results
            int MaxX = (int)System.Math.Round(W / (double)Mx);
            int MaxY = (int)System.Math.Round(H / (double)My);

            // Create the results matrix
            var Temp0 = new double[MaxX + 1, MaxY + 1];
            var Temp00 = new double[MaxX + 1, MaxY + 1];
            double Total = 0d;
            // Subsample the image
            int loopTo = MaxX - 1;
            for (I = 0; I <= loopTo; I++)
            {
                int loopTo1 = MaxY - 1;
                // Each coarse cell takes the single pixel at (I × Mx, J × My) rather than an
                // average of its block.
                for (J = 0; J <= loopTo1; J++)
                    Temp0[I, J] = Im0.Data[I * Mx, J * My];
            }

            int loopTo2 = MaxX - 1;
            for (I = 0; I <= loopTo2; I++)
            {
                int loopTo3 = Bins;
                for (L = 0; L <= loopTo3; L++)
                    Hist[L] = 0;
                NHist = 0d;
                // For each coarse column the histogram is rebuilt from scratch at row 0 and then
                // updated row by row. Each step costs in proportion to R instead of R².
                J = 0; // begin on edge

                // First, calc full kernel
                int loopTo4 = R;
                // The first window covers columns I - R to I + R and rows 0 to R. Negative rows do
                // not exist, so this is already the clipped window for J = 0.
                for (k = 0 - R; k <= loopTo4; k++)
                {
                    i = I + k;
                    if (i >= 0 & i < MaxX)
                    {
                        int loopTo5 = R;
                        for (l = 0; l <= loopTo5; l++)
                        {
                            j = J + l;
                            if (j >= 0 & j < MaxY)
                            {
                                Val2 = Temp0[i, j];
                                Val2 = (Val2 - Min) / (Max - Min);
                                Val = (int)System.Math.Round(Val2 * Bins);
                                if (Val < 0)
                                    Val = 0;
                                if (Val > Bins - 1)
                                    Val = Bins - 1;
                                Hist[Val] += 1;
                                NHist += 1d;
                            }
                        }
                    }
                }

                // FindHistogramMedian receives Min and Max rounded to integers, so its result is
                // mapped onto that rounded range.
                Temp00[I, J] = FindHistogramMedian(Hist, (int)System.Math.Round(Min), (int)System.Math.Round(Max), (int)System.Math.Round(NHist), Bins, Percentile);
                int loopTo6 = MaxY - 1;
                for (J = 1; J <= loopTo6; J++)
                {
                    // First remove line at top, then add line at bottom
                    Temp = J - (R + 1);
                    // Moving from row J - 1 to J drops row J - R - 1 and adds row J + R, keeping
                    // the window at rows J - R..J + R clipped to the grid. NHist follows the
                    // count, which is smaller near the edges. Example: R = 2 and J = 5 drop row 2
                    // and add row 7.
                    Temp2 = J + R;
                    int loopTo7 = R;
                    for (k = 0 - R; k <= loopTo7; k++)
                    {
                        i = I + k;
                        if (i >= 0 & i < MaxX)
                        {
                            if (Temp >= 0 & Temp < MaxY)
                            {
                                Val2 = Temp0[i, Temp];
                                Val2 = (Val2 - Min) / (Max - Min);
                                Val = (int)System.Math.Round(Val2 * Bins);
                                if (Val < 0)
                                    Val = 0;
                                if (Val > Bins - 1)
                                    Val = Bins - 1;
                                Hist[Val] -= 1;
                                NHist -= 1d;
                            }

                            if (Temp2 >= 0 & Temp2 < MaxY)
                            {
                                Val2 = Temp0[i, Temp2];
                                Val2 = (Val2 - Min) / (Max - Min);
                                Val = (int)System.Math.Round(Val2 * Bins);
                                if (Val < 0)
                                    Val = 0;
                                if (Val > Bins - 1)
                                    Val = Bins - 1;
                                Hist[Val] += 1;
                                NHist += 1d;
                            }
                        }
                    }

                    Temp00[I, J] = FindHistogramMedian(Hist, (int)System.Math.Round(Min), (int)System.Math.Round(Max), (int)System.Math.Round(NHist), Bins, Percentile);
                }
            }

            Im1.Data = new float[W - 1 + 1, H - 1 + 1];
            Im1.N1 = W;
            Im1.N2 = H;
            if (!SubtractBackground)
            {
                // Fill in results image from the binned medians
                int loopTo8 = W - 1;
                for (I = 0; I <= loopTo8; I++)
                {
                    int loopTo9 = H - 1;
                    for (J = 0; J <= loopTo9; J++)
                    {
                        // Integer division maps each full-resolution pixel to the coarse cell that
                        // contains it, so the background is constant over each Mx × My block with
                        // no interpolation.
                        K = I / Mx;
                        L = J / My;
                        Im1.Data[I, J] = (float)Temp00[K, L];
                        Total += Temp00[K, L];
                    }
                }
            }
            else
            {
                // Subtract the binned medians from the image
                int loopTo10 = W - 1;
                for (I = 0; I <= loopTo10; I++)
                {
                    int loopTo11 = H - 1;
                    for (J = 0; J <= loopTo11; J++)
                    {
                        K = I / Mx;
                        L = J / My;
                        Im1.Data[I, J] = (float)(Im0.Data[I, J] - Temp00[K, L]);
                        Total += Temp00[K, L];
                    }
                }
            }

            // Compute average
            Total /= W * H;
            // Total adds up the background value of every pixel, so AveBG is the mean background
            // even when the subtracted image is written.
            Im1.AveBG = Total;
            MinMax(ref Im1);
            GetHistogramAuto(ref Im1);

            // all done
        }

        /// <summary>
        /// Walks the bins until the running count reaches Percentile percent of N, rounded. It maps
        /// the index just past the last bin added linearly onto N1..N2. Example: N = 100,
        /// Percentile 50 and ten counts in each of bins 0 to 4 stop at i = 5, returning N1 + (N2 -
        /// N1) × 5 / (Nbins - 1). Percentile 0 returns N1.
        /// </summary>
        private static double FindHistogramMedian(int[] Histogram, int N1, int N2, int N, int Nbins, double Percentile)
        {
            int i = 0;
            int Count = 0;
            var Num = (int)System.Math.Round(System.Math.Round(N * Percentile / 100d, 0));
            while (Count < Num & i < Nbins)
            {
                Count += Histogram[i];
                i += 1;
            }

            return N1 + (double)(N2 - N1) * i / (Nbins - 1);
        }

        public static RGBType MakeRGB(byte R, byte G, byte B)
        {
            RGBType MakeRGBRet = default;
            MakeRGBRet.R = R;
            MakeRGBRet.G = G;
            MakeRGBRet.B = B;
            return MakeRGBRet;
        }

        /// <summary>
        /// Creates or truncates the file and writes through the stream overload. The using block
        /// closes the file even if writing throws.
        /// </summary>
        public static void WriteFITS(ref ImageType Im, string FullFileName, bool UseHeaderArray = false)
        {
            using (var FITSStream = new System.IO.FileStream(FullFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                System.IO.Stream Output = FITSStream;
                WriteFITS(ref Im, ref Output, UseHeaderArray);
            }
        }

        /// <summary>
        /// Writes FITS with BITPIX 16 or -32. The output is header cards padded with spaces to a
        /// 2880-byte boundary, then big-endian samples with N1 fastest, then zero bytes up to the
        /// next boundary. BITPIX 0 becomes -32; other depths, or N1 or N2 not positive, only report
        /// an error and write nothing. BScale is set to 1 and BZero to 32768 or 0 before the header
        /// is built. With UseHeaderArray and cards present, dimensions come from those cards, which
        /// are written as they are.
        /// </summary>
        public static void WriteFITS(ref ImageType Im, ref System.IO.Stream Output, bool UseHeaderArray = false)
        {
            var Eb = new System.IO.BinaryWriter(Output);

            // The Header array must have NAxis, BitsPerPixel, 
            if (UseHeaderArray & Im.NumHeader > 0)
            {
                // These cards must hold integer values; NAXIS3 is read only when NAXIS is 3.
                Im.NAxis = Conversions.ToInteger(GetKeyWordParmStr(ref Im.Header, Im.NumHeader, "NAXIS"));
                Im.BitsPerPix = Conversions.ToInteger(GetKeyWordParmStr(ref Im.Header, Im.NumHeader, "BITPIX"));
                Im.N1 = Conversions.ToInteger(GetKeyWordParmStr(ref Im.Header, Im.NumHeader, "NAXIS1"));
                Im.N2 = Conversions.ToInteger(GetKeyWordParmStr(ref Im.Header, Im.NumHeader, "NAXIS2"));
                if (Im.NAxis == 3)
                    Im.N3 = Conversions.ToInteger(GetKeyWordParmStr(ref Im.Header, Im.NumHeader, "NAXIS3")); // get NAXIS3
            }

            if (Im.BitsPerPix == 0)
                Im.BitsPerPix = -32; // Default to 32 bit float
            Im.Simple = true;
            string Card;
            int i, j, k, L, Val = default, PadLen, Val2;
            byte A, B;
            var Array = new byte[2];
            bool Works = false;
            int Planes;
            // Only NAXIS 3 gives more than one plane; a larger N3 with NAXIS 2 writes a single
            // plane from Data.
            if (Im.NAxis == 3)
                Planes = Im.N3;
            else
            {
                Planes = 1;
            }

            if (Im.BitsPerPix == 16 | Im.BitsPerPix == -32)
                Works = true;
            if (!Works)
                ReportError("FITS writing error: BitsPerPix must be equal to 16 or -32");
            else if (Im.N1 <= 0 | Im.N2 <= 0)
                ReportError("FITS writing error: N1 and N2 must be greater than zero");
            else
            {
                Im.BScale = 1d;
                if (Im.BitsPerPix == 16)
                    Im.BZero = 32768d; // Force unsigned integers
                if (Im.BitsPerPix == -32)
                    Im.BZero = 0d;
                if (!UseHeaderArray | Im.NumHeader == 0)
                    CreateHeaderFromData(ref Im);
                float Val1;
                // Now enough header info to write file. Do so.
                int loopTo = Im.NumHeader - 1;
                for (i = 0; i <= loopTo; i++)
                {
                    Card = Im.Header[i];
                    // BinaryWriter encodes chars as UTF-8 by default, one byte per ASCII
                    // character, so an 80-character card takes 80 bytes.
                    Eb.Write(Card.ToArray(), 0, Card.Length);
                }

                // Pad with spaces till end of this portion of image
                i = Im.NumHeader; // number of 80 char Cards
                // The padding assumes every card is 80 characters. Example: 27 cards make 2160
                // bytes, so 720 spaces complete the 2880-byte block; a header ending exactly on a
                // boundary gets none.
                j = i * 80;
                j %= 2880;
                if (j > 0 & j < 2880)
                {
                    A = 32;
                    for (k = j + 1; k <= 2880; k++)
                        Eb.Write(A);
                }

                // Pad data with null bytes to a multiple of 2880
                if (Im.BitsPerPix == 16)
                    j = 2 * Im.N1 * Im.N2 * Planes;
                if (Im.BitsPerPix == -32)
                    j = 4 * Im.N1 * Im.N2 * Planes;
                // Example: a 100 × 100 single-plane 16-bit image has 20000 data bytes. 20000 mod
                // 2880 = 2720, so 160 zero bytes pad it to 20160, which is seven blocks.
                k = j % 2880;
                if (k > 0)
                    PadLen = 2880 - k;
                else
                {
                    PadLen = 0;
                }

                // The buffer is one byte longer than needed; only Val bytes, exactly the data plus
                // padding, are written.
                var Array2 = new byte[j + PadLen + 1];

                if (Im.BitsPerPix == 16) // 16 Bit integers in two's complement
                {
                    Val = 0;
                    int loopTo1 = Planes - 1;
                    for (L = 0; L <= loopTo1; L++)
                    {
                        var loopTo2 = SaveInProgress;
                        if (loopTo2 != null)
                            loopTo2(L);
                        int loopTo3 = Im.N2 - 1;
                        for (i = 0; i <= loopTo3; i++)
                        {
                            int loopTo4 = Im.N1 - 1;
                            for (j = 0; j <= loopTo4; j++)
                            {
                                if (Planes == 1)
                                    Val1 = Im.Data[j, i];
                                else
                                {
                                    Val1 = Im.DataMP[j, i, L];
                                }

                                // Values are shifted by -32768, rounded, clamped to the signed
                                // 16-bit range and stored as two's complement, high byte first.
                                // Example: 0 becomes -32768 and is stored as 0x80 0x00. 70000
                                // clamps to 32767 and is stored as 0x7F 0xFF, which ReadFITS turns
                                // back into 65535.
                                Val2 = (int)System.Math.Round(Val1 - Im.BZero);
                                if (Val2 < -32768)
                                    Val2 = -32768;
                                if (Val2 > 32767)
                                    Val2 = 32767;
                                if (Val2 < 0)
                                    Val2 = Val2 + 65536; // 2^16 
                                // A is the high byte and B the remainder; for example, 32768 gives
                                // A = 128 and B = 0.
                                A = (byte)(Val2 / 256);
                                B = (byte)(Val2 - 256 * A);
                                Array2[Val] = A;
                                Array2[Val + 1] = B;
                                Val += 2;
                            }
                        }
                    }
                }

                if (Im.BitsPerPix == -32) // Convert to byte array
                {
                    Array = new byte[4];
                    Val = 0;
                    int loopTo5 = Planes - 1;
                    for (j = 0; j <= loopTo5; j++)
                    {
                        var loopTo6 = SaveInProgress;
                        if (loopTo6 != null)
                            loopTo6.Invoke(j);
                        int loopTo7 = Im.N2 - 1;
                        for (k = 0; k <= loopTo7; k++)
                        {
                            int loopTo8 = Im.N1 - 1;
                            // In this branch j counts planes, k rows and L columns, unlike the
                            // 16-bit branch's names, but the sample order written is the same.
                            for (L = 0; L <= loopTo8; L++)
                            {
                                if (Planes == 1)
                                    Val1 = Im.Data[L, k];
                                else
                                {
                                    Val1 = Im.DataMP[L, k, j];
                                }

                                // BitConverter returns the float's bytes in host order, and they
                                // are written reversed. On a little-endian machine this gives
                                // big-endian output, matching what ReadFITS expects.
                                Array = BitConverter.GetBytes(Val1);
                                Array2[Val] = Array[3];
                                Array2[Val + 1] = Array[2];
                                Array2[Val + 2] = Array[1];
                                Array2[Val + 3] = Array[0];
                                Val += 4;
                            }
                        }
                    }
                }

                if (PadLen > 0)
                {
                    A = 0;
                    int loopTo9 = PadLen;
                    for (L = 1; L <= loopTo9; L++)
                    {
                        Array2[Val] = A;
                        Val += 1;
                    }
                }

                Eb.Write(Array2, 0, Val);
                var loopTo10 = SaveInProgress;
                if (loopTo10 != null)
                    loopTo10.Invoke(-1);
            }
        }

        /// <summary>
        /// Adds a circular Gaussian star of width R0 = RMSDiam / 2 into Data over a ±4 R0 box
        /// clipped to the image. The total flux is 10^(-(Mag - ZPMag) / 2.5). The peak is that flux
        /// divided by 2πR0², the integral of the unscaled Gaussian, so the added values sum to
        /// about the flux. Example: Mag = ZPMag - 5 gives flux 100, and with RMSDiam 2 the peak is
        /// 100 / 2π ≈ 15.9.
        /// </summary>
        public static void DrawStarOnImage(double Mag, double ZPMag, double X, double Y, double RMSDiam, ref ImageType Im)
        {
            double r, Val;
            double R0 = RMSDiam / 2d;
            int I0 = (int)System.Math.Round(X - 4d * R0);
            if (I0 < 0)
                I0 = 0;
            int I1;
            int J0;
            int J1;
            I1 = (int)System.Math.Round(X + 4d * R0);
            if (!(I1 < Im.N1 - 1))
                I1 = Im.N1 - 1 - 1;
            J0 = (int)System.Math.Round(Y - 4d * R0);
            if (J0 < 0)
                J0 = 0;
            J1 = (int)System.Math.Round(Y + 4d * R0);
            if (!(J1 < Im.N2))
                J1 = Im.N2 - 1;
            double Area = 2d * Math.PI * System.Math.Pow(R0, 2d);
            r = System.Math.Pow(10d, -(Mag - ZPMag) / 2.5d) / Area;
            int I, J;
            int loopTo = I1;
            for (I = I0; I <= loopTo; I++)
            {
                int loopTo1 = J1;
                for (J = J0; J <= loopTo1; J++)
                {
                    Val = System.Math.Pow(X - I, 2d) + System.Math.Pow(Y - J, 2d);
                    Val = System.Math.Exp(-Val / (2d * System.Math.Pow(R0, 2d)));
                    Im.Data[I, J] = (float)(Im.Data[I, J] + Val * r);
                }
            }
        }

        /// <summary>
        /// Builds a synthetic image. Data is filled with values from
        /// MathLib.GaussianRandomVariable(1000, RMSNoise), and stars come from UCAC4.MakeUC4Catalog
        /// within the half-diagonal field radius and a limit set by the noise. Visible stars that
        /// land inside the frame are projected to pixels and drawn with DrawStarOnImage. Data is
        /// allocated N1 + 1 by N2 + 1, so the last column and row get no noise, and the returned
        /// image has no header cards.
        /// </summary>
        public static ImageType MakeImageFromUCAC4(double RARad2000, double DecRad2000, double Rotation, int N1, int N2, double XPixSize, double YPixSize, double FL, double ZPMag, double Epoch, double RMSNoise, double RMSDiam)
        {
            ImageType MakeImageFromUCAC4Ret = default;
            int Num = default;
            double RARad = default, DecRad = default, MagLimit, ZeroVal, DMag;
            double X, Y, XLen, RadFOV;
            bool Visible = default;
            MathLib.Vect2 S;
            var UC = new UCAC4.UC4Type[250001];
            var Proj = new Projection(true);
            MakeImageFromUCAC4Ret.N1 = N1;
            MakeImageFromUCAC4Ret.N2 = N2;
            MakeImageFromUCAC4Ret.XPixSize = XPixSize;
            MakeImageFromUCAC4Ret.YPixSize = YPixSize;
            MakeImageFromUCAC4Ret.FocalLength = FL;
            MakeImageFromUCAC4Ret.JulianEpoch = Epoch;
            MakeImageFromUCAC4Ret.RARad = RARad2000;
            MakeImageFromUCAC4Ret.DecRad = DecRad2000;
            MakeImageFromUCAC4Ret.XBinning = 1;
            MakeImageFromUCAC4Ret.YBinning = 1;
            MakeImageFromUCAC4Ret.XOriginSubFrame = 0;
            MakeImageFromUCAC4Ret.YOriginSubFrame = 0;
            MakeImageFromUCAC4Ret.Simple = true;
            MakeImageFromUCAC4Ret.BitsPerPix = 16;
            MakeImageFromUCAC4Ret.NAxis = 2;
            MakeImageFromUCAC4Ret.Data = new float[N1 + 1, N2 + 1];

            // Create random noise
            double temp;
            int I, J;
            int loopTo = N1 - 1;
            for (I = 0; I <= loopTo; I++)
            {
                int loopTo1 = N2 - 1;
                for (J = 0; J <= loopTo1; J++)
                {
                    temp = MathLib.GaussianRandomVariable(1000d, RMSNoise);
                    MakeImageFromUCAC4Ret.Data[I, J] = (float)(MakeImageFromUCAC4Ret.Data[I, J] + temp);
                }
            }

            // XLen is half the frame diagonal, and XLen / FL is the field radius as a small angle.
            // Pixel sizes are divided by 1000 here and multiplied back when screen positions are
            // turned into pixels below.
            XLen = System.Math.Sqrt(System.Math.Pow(N1 * XPixSize / 1000d, 2d) + System.Math.Pow(N2 * YPixSize / 1000d, 2d)) / 2d;
            RadFOV = XLen / FL;
            Proj.SetProjectionJ2000(RARad2000, DecRad2000, Rotation);
            Proj.SetScreen(0d, 0d, FL);
            // Example: RMSNoise 10 and RMSDiam 4 give ZeroVal 20 and DMag = 2.5 × log10 20 ≈ 3.25.
            // With ZPMag 20 the limit is 16.75, passed as 16750 because catalogue magnitudes are
            // handled in thousandths, as UC[K].Mag / 1000 below shows.
            ZeroVal = RMSNoise * System.Math.Sqrt(RMSDiam);
            DMag = 2.5d * System.Math.Log10(ZeroVal);
            MagLimit = ZPMag - DMag;
            MagLimit *= 1000d;
            // Num comes back by ref and bounds the loop over UC below.
            UCAC4.MakeUC4Catalog(RARad2000, DecRad2000, RadFOV, (int)System.Math.Round(MagLimit), UC, ref Num, 250000);

            int loopTo2 = Num - 1;
            for (int K = 0; K <= loopTo2; K++)
            {
                UCAC4.UC4ToRad(UC[K], Epoch, ref RARad, ref DecRad);
                S = Proj.J2000ToScreen(RARad, DecRad, ref Visible);
                // Screen coordinates are scaled back to pixels and offset so the field centre
                // lands at (N1 / 2, N2 / 2). A star must fall strictly inside 0..N1 and 0..N2 to
                // be drawn.
                if (Visible)
                {
                    // now to pixels, centered on image.
                    X = S.X * 1000d / XPixSize + N1 / 2d;
                    Y = S.Y * 1000d / YPixSize + N2 / 2d;
                    if (X > 0d & X < N1 & Y > 0d & Y < N2)
                    {
                        DrawStarOnImage(UC[K].Mag / 1000d, ZPMag, X, Y, RMSDiam, ref MakeImageFromUCAC4Ret);
                    }
                }
            }

            return MakeImageFromUCAC4Ret;
        }

        /// <summary>
        /// Fills output rows Y1 to Y1 + dY - 1, Px columns wide, by inverse mapping. Each output
        /// pixel is normalised about the centre of Xform's Px × Py frame and, when distortion terms
        /// are set, divided by 1 - Eps·r². It is then mapped through the affine A, B, C, D, U0, V0
        /// into Im and sampled there bilinearly or bicubically. Points needing pixels outside Im
        /// get -1e30. Transformed.Data is indexed [Ix, Iy], so it holds only the strip.
        /// </summary>
        public static void TransformImage(ImageType Im, ImageArrayType Transformed, long Px, long Y1, long dY, MatchLib.TransformType Xform, bool BiCubic = false)
        {
            long Ix, Iy, k;
            double X, Y, XTrans, YTrans, Val, XInt, YInt, Fx, Fy;
            double H11, H00, H10, H01, C0, C1, C2, C3, T;
            double[] Z = new double[4];
            // Rad is half the frame diagonal, so the frame corners sit at normalised radius 1.
            // Example: Px 300 and Py 400 give Rad 250, and pixel (300, 400) gives NormX 0.6, NormY
            // 0.8 and r² = 1; with EpsX 0.01, NormX becomes 0.6 / 0.99.
            double Rad = Math.Sqrt(System.Math.Pow(Xform.Px / 2d, 2d) + System.Math.Pow(Xform.Py / 2d, 2d));
            if (Rad == 0d)
                Rad = 1d;
            double NormX, NormY, R2;
            bool Unity = false;
            // With both distortion terms zero, dividing by 1 - 0·r² would change nothing, so that
            // step is skipped.
            if (Xform.EpsX == 0d & Xform.EpsY == 0d)
                Unity = true;
            var loopTo = Px - 1L;
            for (Ix = 0L; Ix <= loopTo; Ix++)
            {
                X = Ix;
                var loopTo1 = dY - 1L;
                for (Iy = 0L; Iy <= loopTo1; Iy++)
                {
                    Y = Iy + Y1;
                    NormX = (X - Xform.Px / 2d) / Rad;
                    NormY = (Y - Xform.Py / 2d) / Rad;
                    if (!Unity) // don't bother if unity
                    {
                        R2 = System.Math.Pow(NormX, 2d) + System.Math.Pow(NormY, 2d);
                        NormX = NormX / (1d - Xform.EpsX * R2);
                        NormY = NormY / (1d - Xform.EpsY * R2);
                    }

                    XTrans = Xform.A * NormX + Xform.B * NormY + Xform.U0;
                    YTrans = Xform.C * NormX + Xform.D * NormY + Xform.V0;
                    Val = -1e+30d;
                    XInt = Conversion.Int(XTrans);
                    YInt = Conversion.Int(YTrans);
                    Fx = XTrans - XInt;
                    Fy = YTrans - YInt;
                    // XInt + 1 and YInt + 1 must be valid indexes, so the integer parts must lie
                    // in 0..N1 - 2 and 0..N2 - 2. Int rounds toward negative infinity, so a
                    // coordinate of -0.2 gives -1 and is rejected.
                    if (!(XInt < 0d | XInt >= Im.N1 - 1 | YInt < 0d | YInt >= Im.N2 - 1))
                    {
                        if (!(BiCubic))
                        {
                            // Bilinear sampling blends the two pixels of row YInt and of row YInt
                            // + 1 by Fx, then blends those two results by Fy. Example: Fx = 0.25
                            // and Fy = 0.5 weight (XInt, YInt), (XInt + 1, YInt), (XInt, YInt + 1)
                            // and (XInt + 1, YInt + 1) by 0.375, 0.125, 0.375 and 0.125.
                            Z[0] = (1d - Fx) * Im.Data[(int)System.Math.Round(XInt), (int)System.Math.Round(YInt)] + Fx * Im.Data[(int)System.Math.Round(XInt + 1d), (int)System.Math.Round(YInt)];
                            Z[1] = (1d - Fx) * Im.Data[(int)System.Math.Round(XInt), (int)System.Math.Round(YInt + 1d)] + Fx * Im.Data[(int)System.Math.Round(XInt + 1d), (int)System.Math.Round(YInt + 1d)];
                            Val = (1d - Fy) * Z[0] + Fy * Z[1];
                        }
                        // BiCubic interpolation: Formula taken from Numerical Recipies
                        // description pp1016-1017
                        else if (XInt < 1d | YInt < 1d | XInt >= Im.N1 - 2 | YInt >= Im.N2 - 2)
                        {
                            // The bicubic stencil needs columns XInt - 1..XInt + 2 and rows YInt -
                            // 1..YInt + 2, so within one pixel of the border the bilinear formula
                            // is used instead.
                            Z[0] = (1d - Fx) * Im.Data[(int)System.Math.Round(XInt), (int)System.Math.Round(YInt)] + Fx * Im.Data[(int)System.Math.Round(XInt + 1d), (int)System.Math.Round(YInt)];
                            Z[1] = (1d - Fx) * Im.Data[(int)System.Math.Round(XInt), (int)System.Math.Round(YInt + 1d)] + Fx * Im.Data[(int)System.Math.Round(XInt + 1d), (int)System.Math.Round(YInt + 1d)];
                            Val = (1d - Fy) * Z[0] + Fy * Z[1];
                        }
                        else
                        {
                            // Do 4 row by row cubic interpolations to replace Y values
                            k = 0L;
                            // Each pass fits a cubic through four pixels at t = 0..3, columns XInt
                            // - 1..XInt + 2 of row YInt - 1 + k, and evaluates it at t = 1 + Fx.
                            // The coefficients make the cubic pass through all four points, so Fx
                            // = 0 returns exactly H01, the pixel at XInt. The same cubic formula
                            // is then applied across the four results with T = 1 + Fy.
                            do
                            {
                                H00 = Im.Data[(int)System.Math.Round(XInt - 1d), (int)System.Math.Round(k + YInt - 1d)];
                                H01 = Im.Data[(int)System.Math.Round(XInt), (int)System.Math.Round(k + YInt - 1d)];
                                H10 = Im.Data[(int)System.Math.Round(XInt + 1d), (int)System.Math.Round(k + YInt - 1d)];
                                H11 = Im.Data[(int)System.Math.Round(XInt + 2d), (int)System.Math.Round(k + YInt - 1d)];
                                C0 = H00;
                                C1 = (2d * H11 - 9d * H10 + 18d * H01 - 11d * H00) / 6d;
                                C2 = (-H11 + 4d * H10 - 5d * H01 + 2d * H00) / 2d;
                                C3 = (H11 - 3d * H10 + 3d * H01 - H00) / 6d;
                                T = 1d + Fx;
                                Z[(int)k] = ((C3 * T + C2) * T + C1) * T + C0;
                                k += 1L;
                            }
                            while (k <= 3L);
                            C0 = Z[0];
                            C1 = (2d * Z[3] - 9d * Z[2] + 18d * Z[1] - 11d * Z[0]) / 6d;
                            C2 = (-Z[3] + 4d * Z[2] - 5d * Z[1] + 2d * Z[0]) / 2d;
                            C3 = (Z[3] - 3d * Z[2] + 3d * Z[1] - Z[0]) / 6d;
                            T = 1d + Fy;
                            Val = ((C3 * T + C2) * T + C1) * T + C0;
                        }
                    }

                    checked
                    {
                        // Inside the checked block, the long-to-int casts of Ix and Iy throw
                        // OverflowException instead of wrapping. Transformed.Data must be at least
                        // Px by dY.
                        Transformed.Data[(int)Ix, (int)Iy] = (float)Val;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces Header with a new card list built from Im's fields and sets NumHeader. The list
        /// runs from 18 cards, when every optional field is absent, to 34, with END always last,
        /// inside a 41-slot array. Optional cards such as NAXIS3, PEDESTAL, EXPTIME or CCD-TEMP
        /// appear only when their field passes the test before it. Each card is "KEY = value /",
        /// and GetKeyWord cuts at that '/' on reading to give back just the value. String values
        /// are written without quotes.
        /// </summary>
        public static void CreateHeaderFromData(ref ImageType Im)
        {
            // Creates a generic header with minimal info based on image plane info
            int j;
            Im.Header = new string[41];
            string S;
            j = 0;
            S = StringLib.PadStr(StringLib.PadStr("SIMPLE", 8) + "= T /", 80);
            Im.Header[j] = S;
            j += 1;
            S = StringLib.PadStr(StringLib.PadStr("BITPIX", 8) + "= " + Conversions.ToString(Im.BitsPerPix) + " /", 80);
            Im.Header[j] = S;
            j += 1;
            S = StringLib.PadStr(StringLib.PadStr("NAXIS", 8) + "= " + Conversions.ToString(Im.NAxis) + " /", 80);
            Im.Header[j] = S;
            j += 1;
            S = StringLib.PadStr(StringLib.PadStr("NAXIS1", 8) + "= " + Conversions.ToString(Im.N1) + " /", 80);
            Im.Header[j] = S;
            j += 1;
            S = StringLib.PadStr(StringLib.PadStr("NAXIS2", 8) + "= " + Conversions.ToString(Im.N2) + " /", 80);
            Im.Header[j] = S;
            j += 1;
            if (Im.N3 > 1)
            {
                S = StringLib.PadStr(StringLib.PadStr("NAXIS3", 8) + "= " + Conversions.ToString(Im.N3) + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            S = StringLib.PadStr(StringLib.PadStr("BSCALE", 8) + "= " + Conversions.ToString(Im.BScale) + " /", 80);
            Im.Header[j] = S;
            j += 1;
            S = StringLib.PadStr(StringLib.PadStr("BZERO", 8) + "= " + Conversions.ToString(Im.BZero) + " /", 80);
            Im.Header[j] = S;
            j += 1;
            if (Im.Pedestal != 0d)
            {
                S = StringLib.PadStr(StringLib.PadStr("PEDESTAL", 8) + "= " + Conversions.ToString(Im.Pedestal) + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            if (Im.Bias != 0d)
            {
                S = StringLib.PadStr(StringLib.PadStr("BIAS", 8) + "= " + Conversions.ToString(Im.Bias) + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            // OBJECT and DATE-OBS are written only when non-empty. A DATE-OBS containing '/' is
            // cut at that character when read back, because GetKeyWord ends values at the first
            // '/'.
            if (Operators.CompareString(Im.ObjectStr, "", false) != 0)
            {
                S = StringLib.PadStr(StringLib.PadStr("OBJECT", 8) + "= " + Im.ObjectStr + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            if (Operators.CompareString(Im.DateObsStr, "", false) != 0)
            {
                S = StringLib.PadStr(StringLib.PadStr("DATE-OBS", 8) + "= " + Im.DateObsStr + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            if (Im.JD != 0d)
            {
                S = StringLib.PadStr(StringLib.PadStr("JD", 8) + "= " + Conversions.ToString(Im.JD) + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            if (Im.Exposure > 0d)
            {
                S = StringLib.PadStr(StringLib.PadStr("EXPTIME", 8) + "= " + Conversions.ToString(Im.Exposure) + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            if (Im.Temperature > -1000d)
            {
                S = StringLib.PadStr(StringLib.PadStr("CCD-TEMP", 8) + "= " + Conversions.ToString(Im.Temperature) + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            if (Im.XPixSize > 0d)
            {
                S = StringLib.PadStr(StringLib.PadStr("XPIXSZ", 8) + "= " + Conversions.ToString(Im.XPixSize) + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            if (Im.YPixSize > 0d)
            {
                S = StringLib.PadStr(StringLib.PadStr("YPIXSZ", 8) + "= " + Conversions.ToString(Im.YPixSize) + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            if (Im.XBinning > 0)
            {
                S = StringLib.PadStr(StringLib.PadStr("XBINNING", 8) + "= " + Conversions.ToString(Im.XBinning) + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            if (Im.YBinning > 0)
            {
                S = StringLib.PadStr(StringLib.PadStr("YBINNING", 8) + "= " + Conversions.ToString(Im.YBinning) + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            S = StringLib.PadStr(StringLib.PadStr("XORGSUBF", 8) + "= " + Conversions.ToString(Im.XOriginSubFrame) + " /", 80);
            Im.Header[j] = S;
            j += 1;
            S = StringLib.PadStr(StringLib.PadStr("YORGSUBF", 8) + "= " + Conversions.ToString(Im.YOriginSubFrame) + " /", 80);
            Im.Header[j] = S;
            j += 1;
            if (Im.FocalLength > 0d)
            {
                S = StringLib.PadStr(StringLib.PadStr("FOCALLEN", 8) + "= " + Conversions.ToString(Im.FocalLength) + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            // OBJCTRA and OBJCTDEC are formatted from RARad and DecRad rather than copied from
            // RAStr and DecStr, so they are written even for an image with no coordinates.
            S = StringLib.PadStr(StringLib.PadStr("OBJCTRA", 8) + "= " + StringLib.RARadtoStrHrMinSec(Im.RARad, 0) + " /", 80);
            Im.Header[j] = S;
            j += 1;
            S = StringLib.PadStr(StringLib.PadStr("OBJCTDEC", 8) + "= " + StringLib.DecRadtoStrDegMinSec(Im.DecRad, 0) + " /", 80);
            Im.Header[j] = S;
            j += 1;
            S = StringLib.PadStr(StringLib.PadStr("FILTER", 8) + "= " + Im.Filter + " /", 80);
            Im.Header[j] = S;
            j += 1;
            if (Im.AptDiam > 0d)
            {
                S = StringLib.PadStr(StringLib.PadStr("APTDIA", 8) + "= " + Conversions.ToString(Im.AptDiam) + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            if (Im.AptArea > 0d)
            {
                S = StringLib.PadStr(StringLib.PadStr("APTAREA", 8) + "= " + Conversions.ToString(Im.AptArea) + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            if (Im.EGain > 0d)
            {
                S = StringLib.PadStr(StringLib.PadStr("EGAIN", 8) + "= " + Conversions.ToString(Im.EGain) + " /", 80);
                Im.Header[j] = S;
                j += 1;
            }

            S = StringLib.PadStr(StringLib.PadStr("READOUTM", 8) + "= " + Im.ReadOutMode + " /", 80);
            Im.Header[j] = S;
            j += 1;
            S = StringLib.PadStr(StringLib.PadStr("IMAGETYP", 8) + "= " + Im.b + " /", 80);
            Im.Header[j] = S;
            j += 1;
            S = StringLib.PadStr(StringLib.PadStr("ROTATANG", 8) + "= " + Conversions.ToString(Im.RotationAngle) + " /", 80);
            Im.Header[j] = S;
            j += 1;
            S = StringLib.PadStr(StringLib.PadStr("SITELAT", 8) + "= " + Im.SiteLatStr + " /", 80);
            Im.Header[j] = S;
            j += 1;
            S = StringLib.PadStr(StringLib.PadStr("SITELONG", 8) + "= " + Im.SiteLongStr + " /", 80);
            Im.Header[j] = S;
            j += 1;
            S = StringLib.PadStr("END", 80);
            Im.Header[j] = S;
            j += 1;
            Im.NumHeader = j;
        }

        /// <summary>
        /// Prepares an image whose Data, N1 and N2 were filled elsewhere. It scans the extremes and
        /// marks the image as single-plane 32-bit float FITS with no scaling. It then builds the
        /// histogram and levels. The scan is seeded from Data[0, 0], so the image needs at least
        /// one pixel.
        /// </summary>
        public static void AddImageInfo(ref ImageType Im)
        {
            double VMax, VMin;
            int W, H;
            int i, j;
            W = Im.N1;
            H = Im.N2;
            VMin = Im.Data[0, 0];
            VMax = Im.Data[0, 0];
            int loopTo = W - 1;
            for (i = 0; i <= loopTo; i++)
            {
                int loopTo1 = H - 1;
                for (j = 0; j <= loopTo1; j++)
                {
                    VMin = System.Math.Min(VMin, Im.Data[i, j]);
                    VMax = System.Math.Max(VMax, Im.Data[i, j]);
                }
            }

            Im.DataMin = VMin;
            Im.DataMax = VMax;
            Im.N3 = 1;
            Im.Simple = true;
            Im.BitsPerPix = -32;
            Im.NAxis = 2;
            Im.BZero = 0d;
            Im.BScale = 1d;
            GetHistogramAuto(ref Im);
            SetAutoLevels(ref Im, 1d, 2d); // Default coping limits
        }

        /// <summary>
        /// Chooses the loader by file extension, ignoring case: FITS extensions go to ReadFITS
        /// without a progress bar, and common bitmap extensions go to LoadImage. A multi-plane
        /// result is then collapsed to the plane mean in Data, and FullFileName is stored even on
        /// failure. The histogram and levels are rebuilt because Data changed. An unsupported
        /// extension reports two messages: the type error and the general open failure.
        /// </summary>
        public static bool OpenAnyImageType(string FullFileName, ref ImageType ImageData)
        {
            bool ImageLoaded = false;
            string LastExtension = Strings.UCase(System.IO.Path.GetExtension(FullFileName));
            if (Operators.CompareString(LastExtension, ".FIT", false) == 0 | Operators.CompareString(LastExtension, ".FITS", false) == 0 | Operators.CompareString(LastExtension, ".FTS", false) == 0)
            {
                // ReadFITS takes the PictureBox by ref, so a null local is passed to mean "no
                // progress bar".
                PictureBox PB = null;
                ImageLoaded = ImageLib.ReadFITS(FullFileName, ref ImageData, ref PB, true, 0);
                if (ImageLoaded)
                    ImageLib.GetMonochrome(ref ImageData);
                ImageData.FullFileName = FullFileName;
            }
            else if (Operators.CompareString(LastExtension, ".JPG", false) == 0 | Operators.CompareString(LastExtension, ".JPEG", false) == 0 | Operators.CompareString(LastExtension, ".BMP", false) == 0 | Operators.CompareString(LastExtension, ".GIF", false) == 0 | Operators.CompareString(LastExtension, ".PNG", false) == 0)
            {
                ImageLoaded = ImageLib.LoadImage(FullFileName, ref ImageData);
                if (ImageLoaded)
                    ImageLib.GetMonochrome(ref ImageData);
                ImageData.FullFileName = FullFileName;
            }
            else
            {
                ReportError("File type is not supported");
            }

            if (!ImageLoaded)
                ReportError("Could not open image: " + FullFileName);
            else
            {
                ImageData.HistogramMin = 0d;
                ImageData.HistogramMax = 0d;
                ImageData.HistDispMin = 0d;
                ImageData.HistDispMax = 0d;
                ImageLib.GetHistogramAuto(ref ImageData);
                ImageLib.SetAutoLevels(ref ImageData, 1d, 20d);
            }

            return ImageLoaded;
        }

        /// <summary>
        /// Process-wide sink for every ReportError message, initially a modal message box.
        /// Replacing it changes error handling for all callers at once.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Action<string> _ErrorHandler = s => Interaction.MsgBox(s, MsgBoxStyle.OkOnly, null);

        public static Action<string> ErrorHandler
        {
            get
            {
                return _ErrorHandler;
            }
            set
            {
                _ErrorHandler = value;
            }
        }

        /// <summary>
        /// After this call ReportError throws. Methods that report from within a try block or catch
        /// handler, such as ReadFITS and LoadImageToByteArray, then throw a new exception carrying
        /// the handler's message instead of returning false. Statements after the report in those
        /// handlers, like ReadFITS's LoadInProgress(-1), are then skipped.
        /// </summary>
        public static void ThrowExceptionOnError()
        {
            ErrorHandler = s => throw new Exception(s);
        }

        /// <summary>
        /// Sends messages to the console instead, so the methods return their failure values
        /// without waiting on the user.
        /// </summary>
        public static void ConsoleWriteOnError()
        {
            ErrorHandler = Console.WriteLine;
        }

        /// <summary>
        /// Every error message in the class passes through here, so swapping ErrorHandler is the
        /// one place to redirect them.
        /// </summary>
        private static void ReportError(string ErrorMessage)
        {
            ErrorHandler(ErrorMessage);
        }
    }
}
