/*
 * Measures how star size changes with focuser position over a set of images and fits a curve whose
 * minimum is best focus. AddFilesAndAnalyze parses each file's focus position from its name,
 * extracts stars, drops RMS outliers and stores an ExtractionResult. After every image it adds a
 * full-frame FocusSample and refits the full-frame curve. AnalyzeSubregions then splits each image
 * into a grid and fits one curve per cell from the stored sources. AnalyzeSubframe does the same
 * for one rectangle without storing anything. ExtractionResults is the shared state all later
 * analyses read.
 */
using static ValleRa.ImageLib;
using static ValleRa.MatchLib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using TalviRen.Maths;

namespace TalviRen.FocusAnalyzer
{
    public class FocusAnalyzer
    {
        // ---------- external inputs --------------------------
        public int MinStarSizePixels { get; set; } = 3;
        /// <summary>
        /// These extractor settings are copied into ValleRa.MatchLib just before each extraction,
        /// so changes apply to the next file processed, not to stored results.
        /// </summary>
        public double MinSNR { get; set; } = 12;
        public double Saturation { get; set; } = 65000;
        public int MaxStars { get; set; } = 5000;
        public double MaxAspectRatio { get; set; } = 2.5;
        /// <summary>
        /// When true, RMS outliers are dropped by sigma rejection, but only when more than three
        /// sources were found.
        /// </summary>
        public bool SigmaRejectRMSDiameters { get; set; } = true;
        /// <summary>
        /// True fits squared diameters and reads back through a square root; false fits diameters
        /// directly. It is read at fit time, so it affects the next analysis call.
        /// </summary>
        public bool UseVCurve { get; set; } = true;
        // each processed image gets an entry in ExtractionResults
        public List<ExtractionResult> ExtractionResults { get; } = new List<ExtractionResult>();

        // determines resolution of the subgrid.
        public int GridSizeX { get; private set; } = 3;
        /// <summary>
        /// Grid dimensions change only through SetGridSize, which reallocates the cell arrays.
        /// </summary>
        public int GridSizeY { get; private set; } = 3;
        // ------------------------------------------------------

        // ----------- read only products -----------------------
        public List<FocusSample> FullFrameFocusSamples { get; } = new List<FocusSample>();
        /// <summary>
        /// Indexed [x, y]; after AnalyzeSubregions each cell list holds one sample per
        /// ExtractionResult, including invalid ones, which FitCurve later filters out.
        /// </summary>
        public List<FocusSample>[,] GridFocusSamples { get; private set; } = new List<FocusSample>[0, 0];
        public VCurveResult FullFrameVCurveResult { get; private set; }
        public VCurveResult[,] GridVCurveResult { get; private set; } = new VCurveResult[0, 0];

        // -----------------------------------------------------
        public event Action<string> MessageLogged;
        /// <summary>
        /// Raised after each file, once its full-frame sample has been added and the full-frame
        /// curve refitted.
        /// </summary>
        public event Action ImageFinishedProcessing;

        // ---------------------- PUBLIC METHODS/INTERFACE ---------------------

        // Initialize the FocusSample and VCurve allocations so the grid analysis just slots into one.
        public FocusAnalyzer()
        {
            // ClearResults allocates the grid arrays, so the zero-sized initial arrays never
            // survive construction.
            this.ClearResults();
        }

        public void ClearResults()
        {
            ExtractionResults.Clear();
            FullFrameFocusSamples.Clear();
            FullFrameVCurveResult = null;
            // Reallocation empties the grid samples and replaces every cell curve with a blank
            // result.
            AllocateGrid();
        }

        private void AllocateGrid()
        {
            GridFocusSamples = AllocateGridSamples(GridSizeX, GridSizeY);
            GridVCurveResult = AllocateGridVCurves(GridSizeX, GridSizeY);
        }
        public void SetGridSize(int gridSizeX, int gridSizeY)
        {
            // An unchanged size keeps existing grid results; any change discards them until
            // AnalyzeSubregions runs again.
            if (gridSizeX == GridSizeX && gridSizeY == GridSizeY) { return; }

            this.GridSizeX = gridSizeX;
            this.GridSizeY = gridSizeY;
            AllocateGrid();
        }

        public void AddFilesAndAnalyze(IEnumerable<string> filenames)
        {
            foreach (var filename in filenames)
            {
                double focusPos;
                // Only parsing the focus position is guarded: a file without one is logged and
                // skipped. Failures opening or extracting the image propagate and stop the
                // remaining files.
                try
                {
                    focusPos = FocusValueFromFilename(filename);
                }
                catch
                {
                    Log("Unable to extract focus position from filename '" + filename + "'");
                    continue;
                }

                Log("Processing " + filename);

                var plateList = this.GetPlateListFromFilename(filename);

                FilterSourcesByRMSDiameter(plateList, out var goodSources, out var rejectedSources);

                Log(string.Format("{0} sources found ({1} good, {2} rejected)", plateList.NumPlate, goodSources.Count, rejectedSources.Count));

                var extResult = new ExtractionResult()
                {
                    Filename = filename,
                    FocusPosition = focusPos,
                    GoodSources = goodSources,
                    RejectedSources = rejectedSources,
                    PlateList = plateList
                };

                this.ExtractionResults.Add(extResult);

                var sample = MeasureWeightedDiameter(extResult.FocusPosition, extResult.GoodSources, null);

                this.FullFrameFocusSamples.Add(sample);
                // The full-frame curve is refitted over all samples so far, so it stays an error
                // result until three valid samples exist.
                this.FullFrameVCurveResult = FitCurve(this.FullFrameFocusSamples, this.UseVCurve);

                // let the UI know we're done and the plot is updated.
                this.ImageFinishedProcessing?.Invoke();
            }

            // now that all the data have been loaded, do the subgrid analysis.
            this.AnalyzeSubregions();
        }

        // Called whenever new files are added.
        public void AnalyzeSubregions()
        {
            // Starting from freshly allocated cells keeps repeated calls from appending duplicate
            // samples.
            AllocateGrid();

            foreach (var extResult in ExtractionResults)
            {
                for (int grid0X = 0; grid0X < GridSizeX; ++grid0X)
                {
                    for (int grid0Y = 0; grid0Y < GridSizeY; ++grid0Y)
                    {
                        // The extractor's Px and Py are passed as the image width and height in
                        // pixels.
                        var bounds = FocusAnalyzer.GetImageBoundsFromGridPoint(grid0X, grid0Y, GridSizeX, GridSizeY, extResult.PlateList.Px, extResult.PlateList.Py);

                        FocusSample sample = MeasureWeightedDiameter(extResult.FocusPosition, extResult.GoodSources, bounds);

                        GridFocusSamples[grid0X, grid0Y].Add(sample);
                    }
                }
            }

            // and get iosmetric curves
            for (int x = 0; x < GridSizeX; ++x)
            {
                for (int y = 0; y < GridSizeY; ++y)
                {
                    var tf = FitCurve(GridFocusSamples[x, y], this.UseVCurve);
                    GridVCurveResult[x, y] = tf;
                }
            }

        }

        /// <summary>
        /// Bounds run from leftX to leftX + width with both edges inclusive; invalid samples are
        /// dropped here, and nothing is stored on the analyzer.
        /// </summary>
        public void AnalyzeSubframe(int leftX, int topY, int width, int height, out List<FocusSample> focusSamples, out VCurveResult vCurve)
        {
            var bounds = new ImageRegionBounds()
            {
                StartX = leftX,
                StartY = topY,
                EndX = leftX + width,
                EndY = topY + height
            };

            focusSamples = new List<FocusSample>();
            foreach (var extResult in ExtractionResults)
            {
                var sample = MeasureWeightedDiameter(extResult.FocusPosition, extResult.GoodSources, bounds);
                if (sample.IsValid)
                {
                    focusSamples.Add(sample);
                }
            }

            vCurve = FitCurve(focusSamples, this.UseVCurve);
        }


        // ------------------------- STATIC CALCULATIONS ---------------------

        public static List<FocusSample>[,] AllocateGridSamples(int gridSizeX, int gridSizeY)
        {
            var arr = new List<FocusSample>[gridSizeX, gridSizeY];
            for (int x = 0; x < gridSizeX; ++x)
            {
                for (int y = 0; y < gridSizeY; ++y)
                {
                    arr[x, y] = new List<FocusSample>();
                }
            }

            return arr;
        }



        public static VCurveResult[,] AllocateGridVCurves(int gridSizeX, int gridSizeY)
        {
            var arr = new VCurveResult[gridSizeX, gridSizeY];
            for (int x = 0; x < gridSizeX; ++x)
            {
                for (int y = 0; y < gridSizeY; ++y)
                {
                    arr[x, y] = new VCurveResult();
                }
            }
            return arr;
        }


        /// <summary>
        /// Matches case-insensitively against the name without its extension, taking the signed
        /// digits after FOC or FOCUS. 'M31_Focus-1250_L.fits' gives -1250 and 'img_foc5400' gives
        /// 5400; the first match wins.
        /// </summary>
        public static double FocusValueFromFilename(string filePath)
        {
            var filename = Path.GetFileNameWithoutExtension(filePath);

            var m = Regex.Match(filename, @"FOC(US)?(-?\d+)", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                return double.Parse(m.Groups[2].Value);
            }

            throw new ArgumentException("No focus value could be found in the filename '" + filename + "'");
        }

        /// <summary>
        /// Cell sizes use integer division, and starts are computed from the full product. For a
        /// 1000-pixel width and 3 columns, column 2 starts at 2000/3 = 666 and ends at 666 + 333 =
        /// 999. Because IsInRegion includes both edges, a star at x = 333 counts in columns 0 and
        /// 1.
        /// </summary>
        public static ImageRegionBounds GetImageBoundsFromGridPoint(int gridX0, int gridY0, int gridSizeX, int gridSizeY, int imageWidthPixels, int imageHeightPixels)
        {
            var result = new ImageRegionBounds();

            var regionW = imageWidthPixels / gridSizeX;
            var regionH = imageHeightPixels / gridSizeY;
            result.StartX = (imageWidthPixels * gridX0) / gridSizeX;
            result.StartY = (imageHeightPixels * gridY0) / gridSizeY;

            result.EndX = result.StartX + regionW;
            result.EndY = result.StartY + regionH;

            return result;
        }

        //---------------------PRIVATE METHODS AND UTIL----------------------------

        public PlateListType GetPlateListFromFilename(string filename)
        {
            // Sets static ValleRa settings, so concurrent analyzers would share them.
            ImageType image = default;
            // The image is opened before the settings are applied; the extractor then receives it
            // by reference, together with a default plate list to fill.
            ValleRa.ImageLib.OpenAnyImageType(filename, ref image);
            Log("Opened " + filename);

            // configure the vallera star extractor.
            ValleRa.MatchLib.MinStarSizePixels = MinStarSizePixels;
            ValleRa.MatchLib.MinSNR = MinSNR;
            ValleRa.MatchLib.MaxStars = MaxStars;
            ValleRa.MatchLib.Saturation = Saturation;

            var plateList = default(PlateListType);

            var sw = Stopwatch.StartNew();
            ValleRa.MatchLib.ExtractStars(ref image, ref plateList, true);
            sw.Stop();

            // WRMS is logged doubled, as a diameter, matching the diameter MeasureWeightedDiameter
            // reports.
            Log($"Extracted {plateList.NumPlate} stars. RMS diameter = {2 * plateList.WRMS:0.00}");
            Log(string.Format("Took {0:0.000} seconds", sw.Elapsed.TotalSeconds));

            return plateList;
        }

        public string SourcesToString(List<StarStatsType> sources)
        {
            var sb = new StringBuilder();

            sb.AppendLine("STATE\tX\tY\tMAX\tTOTAL\tAR\tRMS\tSNR\tWRMS");

            foreach (var s in sources)
            {
                var line = string.Format("{0:0.0}\t{1:0.0}\t{2:0.0}\t{3:0.0}\t{4:0.00}\t{5:0.00}\t{6:0.00}\t{7}",
                    s.Xcen,
                    s.Ycen,
                    s.Max,
                    s.Total,
                    s.AR,
                    s.RMS,
                    s.SNR,
                    s.N);

                sb.AppendLine(line);
            }

            return sb.ToString();
        }

        public void FilterSourcesByRMSDiameter(PlateListType plateList, out List<StarStatsType> goodSources, out List<StarStatsType> rejectedSources)
        {
            var keepSources = new List<StarStatsType>();

            for (int k = 0; k < plateList.NumPlate; ++k)
            {
                keepSources.Add(plateList.Plate[k]);
            }

            // Sigma rejection on each source's RMS, passing 3, runs only for four or more sources;
            // smaller sets pass through unchanged.
            if (this.SigmaRejectRMSDiameters && keepSources.Count > 3)
            {
                keepSources = Rejection.SigmaReject(keepSources, (star) => star.RMS, 3);
            }

            goodSources = keepSources;
            rejectedSources = new List<StarStatsType>();
        }
        public static List<StarStatsType> FilterSourcesByPosition(List<StarStatsType> sources, ImageRegionBounds region)
        {
            var result = new List<StarStatsType>();
            return sources.Where(s => region.IsInRegion(s.Xcen, s.Ycen)).ToList();
        }

        /// <summary>
        /// Returns an SNR-weighted mean RMS, doubled into a diameter, over the sources inside
        /// region, or all sources when region is null. Each weight is SNR^0.3, which narrows the
        /// gap between bright and faint stars. For example, RMS 2.0 at SNR 100 (weight 3.98) and
        /// RMS 3.0 at SNR 10 (weight 2.00) average to 13.95 / 5.98 = 2.33, diameter 4.67.
        /// </summary>
        public static FocusSample MeasureWeightedDiameter(double focusPos, List<StarStatsType> sources, ImageRegionBounds region = null)
        {
            double weightedRMSSum = 0.0;
            double totalWeight = 0;
            var aspectRatios = new List<double>();

            int numStars = 0;

            foreach (var star in sources)
            {
                if (region != null && !region.IsInRegion(star.Xcen, star.Ycen)) { continue; }
                ++numStars;

                var rms = star.RMS;
                var snr = star.SNR;
                var weight = Math.Pow(snr, 0.3);

                totalWeight += weight;
                weightedRMSSum += weight * rms;

                aspectRatios.Add(star.AR);
            }

            // With no sources in the region both sums stay zero, and the sample comes back invalid
            // with only its focus position set.
            if (weightedRMSSum > 0 && totalWeight > 0)
            {
                var weightedRMS = weightedRMSSum / totalWeight;
                var weightedRMSDiameter = 2 * weightedRMS;

                // The median aspect ratio covers the same stars as the weighted diameter.
                var medianAR = new PercentileCalculator(aspectRatios).GetValue(0.5);

                return new FocusSample
                {
                    IsValid = true,
                    FocusPosition = focusPos,
                    StarDiameter = weightedRMSDiameter,
                    NumStars = numStars,
                    WRMS = weightedRMS,
                    MedianAspectRatio = medianAR
                };
            }

            return new FocusSample
            {
                IsValid = false,
                FocusPosition = focusPos
            };
        }

        /// <summary>
        /// Fits a parabola to the valid samples and takes its vertex as best focus. In V-curve mode
        /// diameters are squared first, so the model is d^2 = A x^2 + B x + C and diameters come
        /// back through VCurve's square root. Otherwise the diameter itself is fitted and read
        /// through Poly.
        /// </summary>
        public static VCurveResult FitCurve(List<FocusSample> focusSamples, bool useVCurve)
        {
            var result = new VCurveResult();

            var validSamples = focusSamples.Where(samp => samp.IsValid);

            // Fewer than three valid points cannot determine a quadratic, so an error result is
            // returned.
            if (validSamples.Count() < 3)
            {
                return VCurveResult.Error($"Need at least 3 datapoints; only got {focusSamples.Count}");
            }

            var abc = new double[3];

            var x = validSamples.Select(samp => samp.FocusPosition).ToArray();
            var y = validSamples.Select(samp => samp.StarDiameter).ToArray();

            bool vStatus;

            if (useVCurve)
            {
                // Squaring overwrites the local y array only; the samples keep their linear
                // diameters.
                for (int i = 0; i < y.Length; ++i) { y[i] = y[i] * y[i]; }
                vStatus = ValleRa.MathLib.PolyLSF(x, y, x.Length, ref abc, 2);
            }
            else
            {
                vStatus = ValleRa.MathLib.PolyLSF(x, y, x.Length, ref abc, 2);
            }
            if (!vStatus)
            {
                result.IsValid = false;
                result.ErrorMessage = "Unable to find solution for focus curve (matrix was singular)";
                return result;
            }

            // Coefficients are read with abc[0] as the constant term and abc[2] as the squared
            // term.
            result.A = abc[2];
            result.B = abc[1];
            result.C = abc[0];
            result.FocusSamples = focusSamples;

            // A non-positive A means the parabola has no minimum, so no best focus exists.
            if (result.A <= 0)
            {
                result.IsValid = false;
                result.ErrorMessage = $"A must be > 0, but was {result.A}";
                return result;
            }

            // Best focus is the vertex -B/(2A): A = 0.0001, B = -1, C = 2600 gives 5000, where
            // VCurve yields sqrt(2500 - 5000 + 2600) = 10.
            result.BestFocusPosition = -result.B / (2 * result.A);
            if (useVCurve)
            {
                result.StarDiamAtBestFocusPosition = result.VCurve(result.BestFocusPosition);

                var stSquared = result.StarDiamAtBestFocusPosition * result.StarDiamAtBestFocusPosition;
                if (result.A == 0)
                {
                    result.Tolerance = 0;
                }
                else
                {
                    // Tolerance is the offset t from best focus at which d^2 rises by 5%, since
                    // d^2 grows by A t^2. With d = 10 and A = 0.0001, t = sqrt(0.05 * 100 /
                    // 0.0001) ≈ 224, where the diameter is about 2.5% larger.
                    var toleranceTerm = 0.05 * stSquared / result.A;

                    if (toleranceTerm < 0)
                    {
                        result.Tolerance = 0;
                    }
                    else
                    {
                        result.Tolerance = Math.Sqrt(toleranceTerm);
                    }
                }
            }
            else
            {
                result.StarDiamAtBestFocusPosition = result.Poly(result.BestFocusPosition);
            }

            // Only the plain-polynomial path can yield a negative value here, since VCurve returns
            // a square root.
            if (result.StarDiamAtBestFocusPosition < 0)
            {
                result.IsValid = false;
                result.ErrorMessage = $"Star diameter should not be less than zero (value: {result.StarDiamAtBestFocusPosition:0.000})";
                return result;
            }

            result.IsValid = true;
            return result;
        }

        void Log(string message)
        {
            MessageLogged?.Invoke(message);
        }
    }
}
