/*
 * Finds stars in a 16-bit image and returns their centroids and fluxes. The constructor copies the
 * image as absolute levels (stored value plus Offset) into an int buffer, estimates a smooth
 * background with a sliding percentile filter, subtracts it back into IntImage.L on a pedestal of
 * 100, then calls ExtractStars. ExtractStars thresholds against a sigma-clipped sky level, labels
 * connected pixels through the recursive FindRegion, measures flux-weighted moments per region,
 * and filters by edge, size and width before filling PlateList in brightness order. Pixels are
 * indexed j + i*py, with i along Px and j along Py. Intermediate buffers are also written to .dat
 * files in the working directory.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Image16b;

namespace NexAlign2PC {
    internal class StarExtractionCl {
        /// <summary>
        /// Deepest recursion reached by FindRegion; it is only ever raised.
        /// </summary>
        private int MaxLevel;
        /// <summary>
        /// Sampling stride: the background histogram and sky statistics read every third pixel in
        /// each axis, and the background map is filled in 3x3 blocks.
        /// </summary>
        private const int MINREGIONSIZE = 3;
        private const double THRESHOLD = 5.25;
        /// <summary>
        /// Minimum pixel count a labelled region needs to survive. StarThreshold is how many sky
        /// sigmas above the mean a pixel must exceed.
        /// </summary>
        private int MinRegionSize;
        private double StarThreshold;

        /// <summary>
        /// Расширенная тестировочная версия
        /// </summary>
        public StarExtractionCl(ref Image16bCl IntImage, int R, double Percentile, int uMinRegionSize, double uStarThreshold, ref List<StarListType> PlateList, ref int NumPlate) {
            // R is the background window half-width in pixels. Percentile (0 to 100) picks which
            // rank in that window becomes the background. NumPlate and PlateList receive the
            // detected count and stars.
            MinRegionSize = uMinRegionSize;
            StarThreshold = uStarThreshold;
            int px, py;
            int i, j;
            double a, ao;

            // copy image
            px = IntImage.Px;
            py = IntImage.Py;
            int[] B = new int[px * py];
            for (i = 0 ; i < px ; i++) {
                for (j = 0 ; j < py ; j++) {
                    // B holds absolute levels, which LargeMedianFilter uses directly as histogram
                    // indices, so they must fall in 0..65535.
                    int l = IntImage.L[j + i * py] + IntImage.Offset;
                    B[j + i * py] = l;
                }
            }


            // DEBUG
            FileStream f0 = new FileStream(@"cs_img.dat", FileMode.Create, FileAccess.Write);
            BinaryWriter Wr0 = new BinaryWriter(f0);
            // Dumps are written with y outer and x inner, so the file is row by row while the
            // buffer is column by column.
            for (i = 0 ; i < py ; i++)
                for (j = 0 ; j < px ; j++)
                    Wr0.Write((int)B[i + j * py]);

            Wr0.Close();
            f0.Close();
 

     // large median filter
            LargeMedianFilter(ref B, px, py, R, Percentile);


            FileStream f = new FileStream(@"cs_imgbd.dat", FileMode.Create, FileAccess.Write);
            BinaryWriter Wr = new BinaryWriter(f);
            for (i = 0 ; i < py ; i++)
                for (j = 0 ; j < px ; j++)
                    Wr.Write(B[i + j * py]);
            Wr.Close();
            f.Close();
  

  // subtract background from image
            ao = IntImage.Offset + 100;
            // Each pixel becomes original minus background plus 100, clamped to 0..65535 as an
            // absolute level and stored back without Offset. E.g. absolute 1500 over background
            // 1400 gives 200, so sky sits near 100 and dips below the background are not clipped
            // to zero.
            for (i = 0 ; i < px ; i++) {
                for (j = 0 ; j < py ; j++) {
                    a = IntImage.L[j + i * py];
                    a += ao;
                    a -= B[j + i * py];
                    
                    if (a < 0)
                        a = 0;
                    if (a > 65535)
                        a = 65535;
                    int l = (int)(a - IntImage.Offset);
                    IntImage.L[j + i * py] = l;
                }
            }


            f = new FileStream(@"cs_img-bgnd.dat", FileMode.Create, FileAccess.Write);
            Wr = new BinaryWriter(f);
            for (i = 0 ; i < py ; i++)
                for (j = 0 ; j < px ; j++)
                    Wr.Write(IntImage.L[i + j * py]);
            Wr.Close();
            f.Close();


    // detect stars
            ExtractStars(ref IntImage, ref PlateList, ref NumPlate);
        }

        // neighbourhood median subtraction routine
        private void LargeMedianFilter(ref int[] A, int Px, int Py, int R, double Percentile) {
            // Builds a background map: for every third column, sampled pixels within R are
            // histogrammed and the Percentile rank is written into 3x3 blocks of A1. A1 then
            // replaces the caller's array through ref.
            int Npixel;
            int i, j, i1, j1, jj1, jj2, Npixel1;
            double a2;
            int XX, YY;
            // One bin per 16-bit level; sample values index it directly.
            int[] Histogram = new int[65536];
            int[] A1;
            int Level, MinLevel, MaxLevel, Nlevel, LowerBound, UpperBound, ii1, ii2;

            A1 = new int[Px * Py];
            // Level tracks the smallest sample and MinLevel the largest.
            Level = 100000;
            MinLevel = 0;
            Npixel1 = 0;
            for (i = 0 ; i < Px ; i += MINREGIONSIZE) {
                for (j = 0 ; j < Py ; j += MINREGIONSIZE) {
                    Npixel1++;
                    a2 = A[j + i * Py];
                    Histogram[(int)a2]++;
                    if (a2 < Level)
                        Level = (int)a2;
                    if (a2 > MinLevel)
                        MinLevel = (int)a2;
                }
            }

            // Writes the sample histogram as 65536 ints.
            FileStream fs = new FileStream(@"cs_hist.dat", FileMode.Create, FileAccess.Write);
            BinaryWriter bw = new BinaryWriter(fs);
            for (i = 0 ; i < 65536 ; i++)
                bw.Write(Histogram[i]);
            fs.Close();

            // The clip bounds cut off 1/500 of the samples at each end. E.g. a 1000x1000 image
            // gives 334x334 = 111556 samples and a target of 223.
            LowerBound = (int)Math.Round((decimal)Npixel1 / 500);
            // go to from left on histogram, where the sum of bins goes to LowerBound
            Level--;
            Nlevel = 0;
            // Level was decremented first so that the pre-increment reads the minimum bin itself.
            while (Nlevel < LowerBound)
                Nlevel += Histogram[++Level];

            LowerBound = Level;
            UpperBound = (int)Math.Round((decimal)Npixel1 / 500);
            // go to from right on histogram, where the sum of bins goes to UpperBound
            Level = MinLevel + 1;
            Nlevel = 0;
            // Starting one above the maximum, the pre-decrement reads the maximum bin first.
            while (Nlevel < UpperBound)
                Nlevel +=
                        Histogram[--Level];
            UpperBound = Level;


            // Per column, only bins in [LowerBound, UpperBound] are cleared, because every sample
            // is clamped into that range before it is counted.
            for (i = 0 ; i < Px ; i += MINREGIONSIZE) {
                MaxLevel = LowerBound;
                for (j = MaxLevel ; j <= UpperBound ; j++)
                    Histogram[j] = 0;
                Npixel = 0;
                // Initial window for the top of column i uses sampled columns i-R..i+R and rows
                // 1..R, both every 3. Npixel counts what was added so FindMedian knows the total.
                for (XX = -R ; XX <= R ; XX += MINREGIONSIZE) {
                    i1 = i + XX;
                    if (i1 < 0 || i1 >= Px)
                        continue;
                    for (YY = 1 ; YY <= R ; YY += MINREGIONSIZE) {
                        j1 = 0 + YY;
                        if (j1 < 0 || j1 >= Py)
                            continue;
                        Npixel++;
                        Level = A[j1 + i1 * Py];
                        if (Level < LowerBound)
                            Level = LowerBound;
                        if (Level > UpperBound)
                            Level = UpperBound;
                        Histogram[Level]++;
                    }
                }
                // Obtain new median
                A1[0 + i * Py] = FindMedian(Histogram, LowerBound, UpperBound, Npixel, Percentile);
                // Copies the value into the 3x3 block starting at (i, 0), stopping at the image
                // edges.
                for (ii1 = 0 ; ii1 < MINREGIONSIZE ; ii1++) {
                    ii2 = i + ii1;
                    if (ii2 < Px)
                        for (jj1 = 0 ; jj1 < MINREGIONSIZE ; jj1++) {
                            jj2 = 0 + jj1;
                            if (jj2 < Py)
                                A1[jj2 + ii2 * Py] = A1[0 + i * Py];
                        }
                }

                // Slides down the column. Each step removes the samples in row j-R and adds those
                // in row j+R for each sampled column offset, keeping Npixel equal to the histogram
                // total without a full rebuild.
                for (j = 2 ; j < Py ; j += MINREGIONSIZE) {
                    jj1 = j - R;
                    jj2 = j + R;
                    for (YY = -R ; YY <= R ; YY += MINREGIONSIZE) {
                        i1 = i + YY;
                        if (i1 < 0 || i1 >= Px)
                            continue;
                        if (jj1 >= 0 && jj1 < Py) {
                            Npixel--;
                            Level = A[jj1 + i1 * Py];
                            if (Level < LowerBound)
                                Level = LowerBound;
                            if (Level > UpperBound)
                                Level = UpperBound;
                            Histogram[Level]--;
                        }
                        if (jj2 >= 0 && jj2 < Py) {
                            Npixel++;
                            Level = A[jj2 + i1 * Py];
                            if (Level < LowerBound)
                                Level = LowerBound;
                            if (Level > UpperBound)
                                Level = UpperBound;
                            Histogram[Level]++;
                        }
                    }
                    // Obtain new median
                    A1[j + i * Py] = FindMedian(Histogram, LowerBound, UpperBound, Npixel, Percentile);
                    for (ii1 = 0 ; ii1 < MINREGIONSIZE ; ii1++) {
                        ii2 = i + ii1;
                        if (ii2 < Px)
                            for (jj1 = 0 ; jj1 < MINREGIONSIZE ; jj1++) {
                                jj2 = j + jj1;
                                if (jj2 < Py)
                                    A1[jj2 + ii2 * Py] = A1[j + i * Py];
                            }
                    }

                }

            }

            // A now refers to the new array, so the caller's B becomes the background map.
            A = A1;
        }

        // find a value in the histogram with bins defined in [N1, N2] 
        // of N*Percentile/100 bins on the left
        private int FindMedian(int[] Histogram, int N1, int N2, int N, double Percentile) {
            // Scans up from N1, adding counts until they reach round(N*Percentile/100), and
            // returns that bin. E.g. N = 100 and Percentile = 50 give a target of 50, so the
            // result is the first level where the running sum reaches 50.
            int i = 0;
            int Median = (int)Math.Round((decimal)(N * Percentile / 100));
            i = N1 - 1;
            int Nsum = 0;
            while (Nsum < Median)
                Nsum += Histogram[++i];

            return i;
        }
        // extract stars from intensity image
        public void ExtractStars(ref Image16bCl IntImage, ref List<StarListType> PlateList, ref int NumPlate) {
            int i, i1, i2, j, nm, px, py, n;
            StarCompareByPixels C;
            StarCompareByBrightness CC;
            double Level, Sum, Sum2, Base;
            double AA1, SS, AAA, SIGMA, SS2, RSS, RSSM1, Total, N, Threshold;
            int Index, Index0;
            int RecursionLevel = 0;
            double StarThreshold;
            // r is the margin fraction. With px = 1000, i1 = 20 and i2 = 980; stars whose centroid
            // falls outside the margins are dropped later.
            double r = 0.02;
            StarThreshold = this.StarThreshold;
            int[] Region;
            List<StarListType> TempPlateList = new List<StarListType>();
            List<StarType> BufferStar = new List<StarType>();

            // NumPlate doubles as the region counter. Labels start at 1, and 0 in Region means
            // unlabelled.
            NumPlate = 0;
            px = IntImage.Px;
            py = IntImage.Py;
            Region = new int[px * py];
            Base = IntImage.Offset;
            i1 = (int)Math.Round((float)px * r);
            i2 = px - i1;
            n = (int)Math.Round((float)py * r);
            nm = py - n;

            // robust estimate of mean sky background and stdev
            N = 0;
            Sum = 0;
            Sum2 = 0;
            // First pass takes the mean and standard deviation of every third pixel inside the
            // margins.
            for (i = i1 ; i <= i2 ; i += MINREGIONSIZE) {
                for (j = n ; j <= nm ; j += MINREGIONSIZE) {
                    Level = IntImage.L[j + i * py] + Base;
                    N++;
                    Sum += Level;
                    Sum2 += (Level * Level);
                }
            }

            AA1 = Sum / N;
            SS = Math.Sqrt((Sum2 / N) - Math.Pow((Sum / N), 2));
            SIGMA = SS;
            AAA = AA1 + (3 * SS);
            N = 0;
            Sum = 0;
            Sum2 = 0;
            // Second pass keeps only samples below mean + 3 sigma, so stars do not inflate the sky
            // estimate.
            for (i = i1 ; i <= i2 ; i += MINREGIONSIZE) {
                for (j = n ; j <= nm ; j += MINREGIONSIZE) {
                    Level = IntImage.L[j + i * py] + Base;
                    if (Level < AAA) {
                        N++;
                        Sum += Level;
                        Sum2 += (Level * Level);
                    }
                }
            }
            AA1 = Sum / N;
            SS = Math.Sqrt((Sum2 / N) - Math.Pow((Sum / N), 2));
            SIGMA = SS;
            // Detection level: e.g. sky 100, sigma 10 and StarThreshold 5.25 give 152.5. A sigma
            // under 1 falls back to 4 counts above the mean.
            AAA = AA1 + (StarThreshold * SS);
            if (SIGMA < 1) AAA = AA1 + 4;

            for (i = 0 ; i < px ; i++) {
                for (j = 0 ; j < py ; j++) {
                    Level = IntImage.L[j + i * py] + Base;
                    // Each above-threshold pixel that is not yet labelled seeds a new region.
                    if (!(Level > AAA) || Region[j + i * py] > 0) continue;
                    NumPlate++;
                    Threshold = AAA;
                    FindRegion(IntImage, i, j, Threshold, Region, NumPlate, ref RecursionLevel);   // look for connected list of pixels
                }
            }

            PlateList.Capacity = NumPlate;
            // Allocates NumPlate + 1 entries so region labels index BufferStar directly; entry 0
            // is a placeholder.
            for (i = 0 ; i <= NumPlate ; i++) {
                StarType S = new StarType();
                BufferStar.Add(S);
            }
            for (i = 0 ; i < px ; i++) {
                for (j = 0 ; j < py ; j++) {
                    Index = Region[j + i * py];
                    if (Index <= 0) continue;

                    // Weights are levels above the sky mean, so all moments are flux-weighted.
                    Level = IntImage.L[j + i * py] + Base - AA1;
                    BufferStar[Index].Total += Level;
                    BufferStar[Index].N += 1;
                    BufferStar[Index].Sx += (Level * i);
                    BufferStar[Index].Sy += (Level * j);
                    BufferStar[Index].Sx2 += (Level * i * i);
                    BufferStar[Index].Sy2 += (Level * j * j);
                }
            }

            for (i = 1 ; i <= NumPlate ; i++) {
                if (BufferStar[i].Total > 0) {
                    BufferStar[i].Xcen = BufferStar[i].Sx / BufferStar[i].Total;
                    BufferStar[i].Ycen = BufferStar[i].Sy / BufferStar[i].Total;
                    // Converts the weighted sum of squares to a variance about the centroid. E.g.
                    // weights 50 at x = 10 and x = 12 give Total 100, Xcen 11 and Sx2 12200, so
                    // (12200 - 121*100)/100 = 1.
                    BufferStar[i].Sx2 = (BufferStar[i].Sx2 - (Math.Pow(BufferStar[i].Xcen, 2) * BufferStar[i].Total)) / BufferStar[i].Total;
                    BufferStar[i].Sy2 = (BufferStar[i].Sy2 - (Math.Pow(BufferStar[i].Ycen, 2) * BufferStar[i].Total)) / BufferStar[i].Total;
                }
                BufferStar[i].RMS = 0;
                // RMS, the radial spread, is the width measure used below; single-pixel regions
                // keep 0.
                if (BufferStar[i].N > 1)
                    BufferStar[i].RMS = Math.Sqrt(BufferStar[i].Sx2 + BufferStar[i].Sy2);

            }

            // remove region on the edges
            for (i = 1 ; i <= NumPlate ; i++) {
                double X = BufferStar[i].Xcen;
                double Y = BufferStar[i].Ycen;

                // Edge centroids get N = 0 and zero-width regions get N = 1, so the size cut below
                // drops them whenever MinRegionSize exceeds that count.
                if (X < i1 || X > i2 || Y < n || Y > nm)
                    BufferStar[i].N = 0;

                if (BufferStar[i].RMS == 0) BufferStar[i].N = 1;
            }

            // remove regions smaller than SIZE
            C = new StarCompareByPixels();
            // Sorts entries 1..NumPlate and leaves the placeholder at 0. The cut that follows
            // trims from the end while N is below MinRegionSize, so it relies on the comparer
            // putting small regions last.
            BufferStar.Sort(1, BufferStar.Count - 1, C);
            i = NumPlate;
            while (i > 0 && BufferStar[i].N < this.MinRegionSize) i--;
            NumPlate = i;
            BufferStar.RemoveRange(NumPlate + 1, BufferStar.Count - NumPlate - 1);

            // determine the mean FWHM
            N = 0;
            SS = 0;
            RSS = 0;
            for (i = 1 ; i <= NumPlate ; i++) {
                Total = BufferStar[i].RMS;
                SS += Total;
                RSS += Math.Pow(Total, 2);
                N++;
            }

            // Width outliers are rejected the same way as sky outliers. Take the mean and stdev of
            // RMS, recompute them from regions below mean + 3 sigma, then keep regions with RMS
            // below the new mean + 6 sigma.
            SS /= N;
            RSSM1 = Math.Sqrt((RSS / N) - Math.Pow(SS, 2));
            Threshold = SS + (3 * RSSM1);
            N = 0;
            SS = 0;
            RSS = 0;
            for (i = 1 ; i <= NumPlate ; i++) {
                Total = BufferStar[i].RMS;
                if (Total < Threshold) {
                    SS += Total;
                    RSS += Math.Pow(Total, 2);
                    N++;
                }
            }

            SS /= N;
            RSSM1 = Math.Sqrt((RSS / N) - Math.Pow(SS, 2));
            Threshold = SS + (6 * RSSM1);
            Index0 = 0;
            for (i = 1 ; i <= NumPlate ; i++) {
                if (BufferStar[i].RMS < Threshold) {
                    Index0++;
                    // Compacts survivors in place, keeping their order.
                    BufferStar[Index0] = BufferStar[i];
                }
            }

            NumPlate = Index0;
            BufferStar.RemoveRange(NumPlate + 1, BufferStar.Count - NumPlate - 1);
            // sort by intensity
            CC = new StarCompareByBrightness();
            BufferStar.Sort(1, BufferStar.Count - 1, CC);

            for (i = 1 ; i <= NumPlate ; i++) {
                // PlateList is 0-based while BufferStar skips entry 0. Intensity is the summed
                // flux above the sky mean.
                PlateList.Add(new StarListType());
                PlateList[i - 1].Xcen = BufferStar[i].Xcen;
                PlateList[i - 1].Ycen = BufferStar[i].Ycen;
                PlateList[i - 1].Intensity = BufferStar[i].Total;
            }

        }

        /// <summary>
        /// Scanline flood fill. It labels the run of above-threshold, unlabelled pixels through (i,
        /// j) along the j axis, then recurses from each qualifying pixel of columns i-1 and i+1
        /// within that run, which gives 4-connected regions. Level is the shared recursion depth;
        /// past 1000 the call returns at once, and pixels left unlabelled that way become separate
        /// regions in ExtractStars' scan.
        /// </summary>
        private void FindRegion(Image16bCl IntImage, int i, int j, double Threshold, int[] Region, int RegionNum, ref int Level) {
            int i1, i2, nm, px, py, n;

            Level++;
            if (Level > MaxLevel)
                MaxLevel = Level;

            px = IntImage.Px;
            py = IntImage.Py;
            // Every exit decrements Level, so it always equals the current depth.
            if (Level > 1000 || (IntImage.L[j + i * py] + IntImage.Offset <= Threshold) || Region[j + i * py] > 0) { Level--; return ; }
            
            i1 = j;
            bool E = false;
            while (!E && (i1 >= 0)) {
                if (IntImage.L[i1 + i * py] + IntImage.Offset <= Threshold || Region[i1 + i * py] > 0) E = true;
                if (!E) Region[i1 + i * py] = RegionNum;
                i1--;
            }

            // nm..n become the first and last j of the run just labelled.
            i1++;
            nm = i1;
            i2 = j + 1;
            E = false;
            while (!E && (i2 < py)) {
                if (IntImage.L[i2 + i * py] + IntImage.Offset <= Threshold || Region[i2 + i * py] > 0) E = true;
                if (!E) Region[i2 + i * py] = RegionNum;
                i2++;
            }
            i2--;
            n = i2;

            if (i > 0)
                for (j = nm ; j <= n ; j++) {
                    if ((IntImage.L[j + (i - 1) * py] + IntImage.Offset > Threshold) && Region[j + (i - 1) * py] == 0)
                        FindRegion(IntImage, i - 1, j, Threshold, Region, RegionNum, ref Level);
                }

            if (i < px - 1)
                for (j = nm ; j <= n ; j++) {
                    if ((IntImage.L[j + (i + 1) * py] + IntImage.Offset > Threshold) && Region[j + (i + 1) * py] == 0)
                        FindRegion(IntImage, i + 1, j, Threshold, Region, RegionNum, ref Level);
                }

            Level--;

        } // FindRegion()                         
    }
}
