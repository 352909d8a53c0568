/*
 * Builds simulated 16-bit star images in a float array seeded with Gaussian noise around 1000 ADU.
 * The catalog generators read stars around the first pointing down to a magnitude limit derived
 * from the noise, then project them through every pointing. MakeImageFromUCAC4 redraws every star
 * as a separate dot at each pointing. MakeImageFromUCAC4WithLines joins successive positions of
 * each star with Bresenham lines of spots or flat pixels to form streaks. Both can rotate
 * positions about a mechanical center and add moving targets, and both report progress through
 * Trace and the static MessageLogged event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using ValleRa;
using static ValleRa.UCAC4;
using static ValleRa.MathLib;
using static ValleRa.ImageLib;

namespace TalviRen.VirtualCamera
{
    /// <summary>
    /// Generates simulated camera images of star fields from the UCAC4 catalog, optionally with
    /// field rotation, mechanical rotation and moving targets.
    /// </summary>
    public class MakeImage
    {
        /// <summary>
        /// Because the event is static, handlers attached here receive progress lines from every
        /// image generation until they are cleared.
        /// </summary>
        public static event Action<string> MessageLogged;

        /// <summary>
        /// Drops every subscriber at once, since the static event outlives any single image.
        /// </summary>
        public static void MessageLogged_ClearHandlers() {
            MessageLogged = null;
        }

        /// <summary>
        /// Renders one exposure as the sum of n pointings. At each index of the RA, Dec and
        /// Rotation arrays, every catalog star is drawn again as a spot, so telescope motion shows
        /// as a series of dots. stopTimeSeconds caps the wall-clock time spent drawing.
        /// </summary>
        public static ImageType MakeImageFromUCAC4(double[] RARad2000, double[] DecRad2000,
            double[] Rotation, int NumXPixels, int NumYPixels, double XPixSizeMicrons, double YPixSizeMicrons, double FocalLengthMM,
            double ZPMag, double Epoch, double RMSNoise, Func<double, double, double> RMSDiamMicronsFunc, double stopTimeSeconds,
            MakeImageMechRotationOptions mechRotationOptions = null,
            ImagePointSampleSet[] movingTargetSamples = null)
        {

            int NumStars = 0;
            int NumHits = 0;
            double RadFOV, RadLimit, fMag;
            Vect2 V;
            var tTemp = new UC4Type[20000];
            var p1 = new Projection(true);
            var isVis = false;

            double r;
            // The signed pixel width is kept for the X conversion below, so a negative value
            // mirrors the image horizontally; everything else uses its magnitude.
            var XPixSize = XPixSizeMicrons;
            XPixSizeMicrons = Math.Abs(XPixSizeMicrons);

            var runningTime = Stopwatch.StartNew();
            // Writes the seconds elapsed since the start plus the message to Trace and to any
            // MessageLogged subscribers.
            Action<string> benchmark = (message) => {
                var debugOutput = String.Format(
                    "{0:0.0000} {1}",
                    runningTime.Elapsed.TotalSeconds,
                    message
                    );
                Trace.WriteLine(debugOutput);
                if (MessageLogged != null) {
                    MessageLogged(debugOutput);
                }
            };

            var timeSinceLastBenchmark = Stopwatch.StartNew();
            // Reports only when more than intervalSec has passed since this helper last reported,
            // then restarts that timer, which keeps per-point loops from flooding the log.
            Action<double, string> benchmarkInIntervals = (intervalSec, message) => {
                if (timeSinceLastBenchmark.Elapsed.TotalSeconds > intervalSec) {
                    benchmark(message);
                    timeSinceLastBenchmark = Stopwatch.StartNew();
                }
            };

            // The three arrays describe the same pointings index by index, so their lengths must
            // match and at least one pointing is required. The first entry also sets the catalog
            // center and the header coordinates.
            if (RARad2000.Length != DecRad2000.Length || RARad2000.Length != Rotation.Length) {
                throw new ArgumentException("RA, Dec, and Rotation arrays must be the same length");
            }
            if (RARad2000.Length < 1) {
                throw new ArgumentException("At least one RA/Dec/Rotation must be specified");
            }
            benchmark("Begin image generation");

            var im = new ImageType();
            im.N1 = NumXPixels;
            im.N2 = NumYPixels;
            im.N3 = 1;
            im.XPixSize = XPixSizeMicrons;
            im.YPixSize = YPixSizeMicrons;
            im.FocalLength = FocalLengthMM;
            im.JulianEpoch = Epoch;
            im.RARad = RARad2000[0];
            im.DecRad = DecRad2000[0];
            im.XBinning = 1;
            im.YBinning = 1;
            im.XOriginSubFrame = 0;
            im.YOriginSubFrame = 0;
            im.Simple = true;
            im.BitsPerPix = 16;
            im.NAxis = 2;
            benchmark("About to allocate array");
            im.Data = new float[NumXPixels, NumYPixels];
            benchmark("About to generate noise");
            // A table of 1024 Gaussian values around 1000 ADU with RMSNoise spread is built once
            // and sampled per pixel, instead of drawing a fresh Gaussian for every pixel.
            var random_values = new float[1024];
            for (int i = 0; i < random_values.Length; i++)
            {
                random_values[i] = (float)MathLib.GaussianRandomVariable(1000.0, RMSNoise);
            }
            var rand = new Random();
            for (int j = 0; j < NumXPixels; j++)
            {
                for (int k = 0; k < NumYPixels; k++)
                {
                    // Masking with 1023 yields a table index in 0..1023, which relies on the table
                    // holding exactly 1024 entries.
                    r = random_values[rand.Next() & 1023];
                    im.Data[j, k] += (float)r;
                }
            }
            benchmark("Generated noise");
            // Half the sensor diagonal in millimetres, divided by focal length, gives the catalog
            // search radius in radians. For example, 4000 by 3000 pixels of 9 microns is 36 by 27
            // mm, the half diagonal is 22.5 mm, and with a 1000 mm focal length the radius is
            // 0.0225.
            var FOVX = (NumXPixels * XPixSizeMicrons) / 1000.0;
            var FOVY = (NumYPixels * YPixSizeMicrons) / 1000.0;
            RadFOV = Math.Sqrt(FOVX * FOVX + FOVY * FOVY) / 2.0;
            RadLimit = (RadFOV / FocalLengthMM);
            double r2;
            // The faintest magnitude read is ZPMag minus 2.5·log10 of the noise times the square
            // root of the central spot diameter, scaled by 1000 to match catalog magnitudes. For
            // example, ZPMag 20, noise 10 and a diameter of 4 px give 20 − 2.5·log10(20) ≈ 16.75,
            // passed as 16747.
            if (RMSNoise > 0) {
                var minSpotDiam = RMSDiamMicronsFunc(0, 0) / XPixSizeMicrons;
                var spotArea = RMSNoise * Math.Sqrt(minSpotDiam);
                var peakAdu = 2.5 * Math.Log10(spotArea);
                r2 = ZPMag - peakAdu;
                r2 *= 1000.0;
            } else {
                r2 = 25000; // magic number
            }

            benchmark("About to read catalog");
            // Fills tTemp with stars around the first pointing only and sets NumStars. Every later
            // pointing reuses this same list.
            MakeUC4Catalog(RARad2000[0], DecRad2000[0], RadLimit, (int)r2, tTemp, ref NumStars, 250000);
            benchmark(string.Format("Read {0} stars from catalog", NumStars));

            int n = RARad2000.Length;
            // Each star is drawn once per pointing, so its magnitude is raised by log base 2.512
            // of n, about 2.5·log10(n). With n = 10 that is 2.5 magnitudes, a tenfold flux cut, so
            // the ten dots together carry one star's flux.
            var noiseReduceFactorLog25122 = Math.Log((double)n) / Math.Log(2.512);

            var magAdjustedCatalogSamples = new List<ImagePointSample>();
            for (int i = 0; i < NumStars; i++)
            {
                var Ra = 0.0;
                var Dec = 0.0;
                UC4ToRad(tTemp[i], Epoch, ref Ra, ref Dec);
                var radAndMagAdjustedStar = new ImagePointSample();
                radAndMagAdjustedStar.RA = Ra;
                radAndMagAdjustedStar.Dec = Dec;
                // Catalog magnitudes are in thousandths, hence the division before the
                // per-pointing dimming is added.
                radAndMagAdjustedStar.Mag = tTemp[i].Mag / 1000.0 + noiseReduceFactorLog25122;
                magAdjustedCatalogSamples.Add(radAndMagAdjustedStar);
            }

            benchmark(String.Format("About to generate image using {0} streak samples", n));
            // For each pointing the projection is re-aimed, then the whole star list plus that
            // pointing's moving targets is projected and drawn.
            for (var nImage = 0; nImage < n; nImage++)
            {
                benchmarkInIntervals(0.2, String.Format("Streak {0} of {1}", nImage, n));
                var X0 = 0.0; var Y0 = 0.0;
                // A zero screen origin puts the pointing center on the optical axis; the
                // half-frame offset is added when converting to pixels.
                p1.SetScreen(X0, Y0, FocalLengthMM);
                p1.SetProjectionJ2000(RARad2000[nImage], DecRad2000[nImage], Rotation[nImage]);

                var pointSamples = new List<ImagePointSample>();
                pointSamples.AddRange(magAdjustedCatalogSamples);

                // Moving-target sets are matched to pointings by index; pointings past the end of
                // the array get stars only.
                if (movingTargetSamples != null && nImage < movingTargetSamples.Length) {
                    pointSamples.AddRange(movingTargetSamples[nImage].Samples);
                }

                var pointSamplesIdx = 0;
                var pointSampleCount = pointSamples.Count;
                foreach(var pointSample in pointSamples.ToArray()) {
                    pointSamplesIdx++;
                    V = p1.J2000ToScreen(pointSample.RA, pointSample.Dec, ref isVis);

                    if (isVis)
                    {
                        // Converts screen millimetres to pixels around the frame center. For
                        // example, V.X of 0.5 mm with 9 micron pixels on a 1000-pixel frame gives
                        // 55.6 + 500 = 555.6. From here on r2 holds the X pixel, no longer the
                        // magnitude limit.
                        r2 = (V.X * 1000.0) / XPixSize + (NumXPixels / 2.0);
                        r = (V.Y * 1000.0) / YPixSizeMicrons + (NumYPixels / 2.0);
                        // Turns the pixel position about CenterOfRotation by this pointing's
                        // angle: shift to the center, apply the 2D rotation matrix, shift back.
                        // MechRotationRads needs at least n entries.
                        if (mechRotationOptions != null) {
                            r2 -= mechRotationOptions.CenterOfRotationX;
                            r -= mechRotationOptions.CenterOfRotationY;
                            var mechRotRad = mechRotationOptions.MechRotationRads[nImage];
                            var rotatedNewX = r2 * Math.Cos(mechRotRad) - r * Math.Sin(mechRotRad);
                            var rotatedNewY = r2 * Math.Sin(mechRotRad) + r * Math.Cos(mechRotRad);
                            r2 = rotatedNewX + mechRotationOptions.CenterOfRotationX;
                            r = rotatedNewY + mechRotationOptions.CenterOfRotationY;
                        }

                        // Only positions strictly inside the frame are drawn; anything on the zero
                        // edge or beyond is skipped.
                        if (r2 > 0 && r2 < NumXPixels && r > 0 && r < NumYPixels)
                        {
                            // The offset from the frame center in microns lets RMSDiamMicronsFunc
                            // vary the spot size across the field; its result is converted to
                            // pixels using the X pixel size.
                            var pointDeltaX = (r2 - NumXPixels / 2) * XPixSizeMicrons;
                            var pointDeltaY = (r - NumYPixels / 2) * YPixSizeMicrons;
                            var RMSDiam = RMSDiamMicronsFunc(pointDeltaX, pointDeltaY) / XPixSizeMicrons;
                            benchmarkInIntervals(0.2, String.Format("Streak {0} of {1}, point {2} of {3}, rms {4:0.0}px", nImage, n, pointSamplesIdx, pointSampleCount, RMSDiam));
                            ValleRa.ImageLib.DrawStarOnImage(pointSample.Mag, ZPMag, r2, r, RMSDiam, ref im);
                            NumHits++;
                        }

                        // The time limit is checked only after visible points. Reaching it returns
                        // the partly drawn image without the remaining pointings.
                        if (runningTime.Elapsed.TotalSeconds > stopTimeSeconds) {
                            benchmark(String.Format("Ending after {0}", stopTimeSeconds));
                            return im;
                        }
                    }
                }

            }

            benchmark("Finished");
            return im;
        }
        
        /// <summary>
        /// Generates a virtual camera image using the UCAC4 catalogs
        /// </summary>
        /// <param name="RARad"></param>
        /// <param name="DecRad"></param>
        /// <param name="N1"></param> Number of horizontal pixels
        /// <param name="N2"></param> Number of vertical pixels
        /// <param name="XPixSize"></param> Horizontal pixel spacing (microns)
        /// <param name="YPixSize"></param> Vertical pixel spacing (microns)
        /// <param name="FL"></param> Focal Length (mm)
        /// <param name="ZPMag"></param> Zero point magnitude at which a star with the given RMSDiam would have a peak of 1000 ADU
        /// <param name="RMSDiamPixels"></param> Diameter of a star image, in pixels
        /// <returns></returns>
        public static ImageType MakeImageFromUCAC4WithLines(double[] RARad2000, double[] DecRad2000,
            double[] Rotation, int N1, int N2,
            double XPixSize, double YPixSize, double FL,
            double ZPMag, double Epoch, double RMSNoise, double RMSDiam,
            MakeImageMechRotationOptions mechRotationOptions = null,
            ImagePointSampleSet[] movingTargetSamples = null,
            int maxStars = -1, bool linesOnly = false)
        {
            // Draws streaks instead of repeated dots. Each star is traced through all pointings,
            // with lines joining successive positions. RMSDiam is given directly in pixels,
            // maxStars limits the stars to the brightest, and linesOnly draws flat one-pixel
            // lines.
            int NumStars = 0;
            double RadFOV, RadLimit, fMag;
            Vect2 V;
            var tTemp = new UC4Type[20000];
            var isVis = false;

            double r;
            double X, Y;

            var runningTime = Stopwatch.StartNew();
            Action<string> benchmark = (message) => {
                var debugOutput = String.Format(
                    "{0:0.0000} {1}",
                    runningTime.Elapsed.TotalSeconds,
                    message
                    );
                Trace.WriteLine(debugOutput);
                if (MessageLogged != null) {
                    MessageLogged(debugOutput);
                }
            };
            
            if (RARad2000.Length != DecRad2000.Length || RARad2000.Length != Rotation.Length)
            {
                throw new ArgumentException("RA, Dec, and Rotation arrays must be the same length");
            }
            if(RARad2000.Length < 1)
            {
                throw new ArgumentException("At least one RA/Dec/Rotation must be specified");
            }
            benchmark("Begin image generation");

            var im = new ImageType();

            im.N1 = N1; im.N2 = N2;
            im.XPixSize = XPixSize;
            im.YPixSize = YPixSize;
            im.FocalLength = FL;
            im.JulianEpoch = Epoch;
            im.RARad = RARad2000[0];
            im.DecRad = DecRad2000[0];
            im.XBinning = 1;
            im.YBinning = 1;
            im.XOriginSubFrame = 0;
            im.YOriginSubFrame = 0;
            im.Simple = true;
            im.BitsPerPix = 16;
            im.NAxis = 2;
            benchmark("About to allocate array");
            im.Data = new float[N1, N2];
            benchmark("About to generate noise");
            var random_values = new float[1024];
            for (int i = 0; i < random_values.Length; i++)
            {
                random_values[i] = (float)MathLib.GaussianRandomVariable(1000.0, RMSNoise);
            }
            var rand = new Random();
            for (int j = 0; j < N1; j++)
            {
                for (int k = 0; k < N2; k++)
                {
                    r = random_values[rand.Next() & 1023];
                    im.Data[j, k] += (float)r;
                }
            }
            benchmark("Generated noise");
            var FOVX = (N1 * XPixSize) / 1000.0;
            var FOVY = (N2 * YPixSize) / 1000.0;
            RadFOV = Math.Sqrt(FOVX * FOVX + FOVY * FOVY) / 2.0;
            RadLimit = (RadFOV / FL);
            // Uses the same limiting-magnitude formula as the dot renderer, but with the fixed
            // RMSDiam in place of a center diameter.
            if (RMSNoise > 0) {
                var spotArea = RMSNoise * Math.Sqrt(RMSDiam);
                var peakAdu = 2.5 * Math.Log10(spotArea);
                fMag = ZPMag - peakAdu;
                fMag *= 1000.0;
            } else {
                fMag = 25000; // magic number
            }

            benchmark("About to read catalog");
            MakeUC4Catalog(RARad2000[0], DecRad2000[0], RadLimit, (int)fMag, tTemp, ref NumStars, 250000);
            benchmark(String.Format("Read {0} stars from catalog", NumStars));

            // A negative maxStars means no limit.
            if (maxStars < 0) {
                maxStars = NumStars;
            }
            // Take(NumStars) drops unfilled slots of the buffer before sorting, so the maxStars
            // lowest magnitudes, the brightest stars, are kept.
            var tempStars = tTemp.Take(NumStars).OrderBy(star => star.Mag).Take(maxStars);

            int n = RARad2000.Length;
            var noiseReduceFactorLog25122 = Math.Log((double)n) / Math.Log(2.512);

            var magAdjustedCatalogSamples = new List<ImagePointSample>();
            foreach(var star in tempStars)
            {
                double Ra = 0.0; double Dec = 0.0;
                UC4ToRad(star, Epoch, ref Ra, ref Dec);
                var radAndMagAdjustedStar = new ImagePointSample();
                radAndMagAdjustedStar.RA = Ra;
                radAndMagAdjustedStar.Dec = Dec;
                radAndMagAdjustedStar.Mag = star.Mag / 1000.0 + noiseReduceFactorLog25122;
                magAdjustedCatalogSamples.Add(radAndMagAdjustedStar);
            }

            benchmark(String.Format("About to generate image using {0} streak samples", n));

            var projectedCoordinates = new List<Projection>();
            // pre-project to account for moving targets
            for (var curRotationIndex = 0; curRotationIndex < n; curRotationIndex++)
            {
                // One projection per pointing is built up front, because the loop below runs
                // through the pointings inside each star rather than the stars inside each
                // pointing.
                var p1 = new Projection(true);
                var X0 = 0.0; var Y0 = 0.0;
                p1.SetScreen(X0, Y0, FL);
                p1.SetProjectionJ2000(RARad2000[curRotationIndex], DecRad2000[curRotationIndex], Rotation[curRotationIndex]);
                projectedCoordinates.Add(p1);
            }

            var pointSamples = new List<ImagePointSample>();
            pointSamples.AddRange(magAdjustedCatalogSamples);
            ImagePointSample tracedTarget = null;
            // Only the first point of the first moving-target set is used. The check further down
            // lets it be drawn at pointing 0 alone, so it appears as a single spot if visible
            // there.
            if (movingTargetSamples != null && movingTargetSamples.Length > 0) {
                tracedTarget = movingTargetSamples[0].Samples[0];
                pointSamples.Add(tracedTarget);
            }

            // These persist across stars, but are reset at each star's first visible position so
            // no segment joins two different stars.
            double prevTargetX = 0;
            double prevTargetY = 0;
            int numBlotsDrawn = 0;
            // Each star, and then the traced target, is followed across every pointing in turn.
            foreach (var pointSample in pointSamples) {

                // Marks that no visible position has been seen yet for this star, so the first one
                // starts a new streak instead of joining another star's.
                var isFirstDrawn = true;
                for (var curRotationIndex = 0; curRotationIndex < projectedCoordinates.Count; curRotationIndex++) {
                    if (pointSample == tracedTarget && curRotationIndex > 0) {
                        break;
                    }

                    var p1 = projectedCoordinates[curRotationIndex];
                    V = p1.J2000ToScreen(pointSample.RA, pointSample.Dec, ref isVis);

                    if (isVis)
                    {
                        X = (V.X * 1000.0) / XPixSize + (N1 / 2.0);
                        Y = (V.Y * 1000.0) / YPixSize + (N2 / 2.0);
                        if (mechRotationOptions != null) {
                            X -= mechRotationOptions.CenterOfRotationX;
                            Y -= mechRotationOptions.CenterOfRotationY;
                            var mechRotRad = mechRotationOptions.MechRotationRads[curRotationIndex];
                            var rotatedNewX = X * Math.Cos(mechRotRad) - Y * Math.Sin(mechRotRad);
                            var rotatedNewY = X * Math.Sin(mechRotRad) + Y * Math.Cos(mechRotRad);
                            X = rotatedNewX + mechRotationOptions.CenterOfRotationX;
                            Y = rotatedNewY + mechRotationOptions.CenterOfRotationY;
                        }

                        // With a single pointing each star is drawn as one spot. Otherwise every
                        // position is joined to the previous position of the same star.
                        if (isFirstDrawn) {
                            prevTargetX = X;
                            prevTargetY = Y;
                        }
                        // With several pointings, the first visible position goes to the line
                        // branch as a zero-length line, which still plots one spot there.
                        if (isFirstDrawn && projectedCoordinates.Count == 1) {
                            DrawStarOnImage(pointSample.Mag, ZPMag, X, Y, RMSDiam, im); numBlotsDrawn++;
                        }
                        else {

                            // The longer axis of the segment equals the number of Bresenham steps,
                            // so it sets how widely the flux is spread.
                            var maxPointDelta = (int)Math.Max(Math.Abs(prevTargetX - X), Math.Abs(prevTargetY - Y));
                            // fudge factor, each pixel travelled dims the target log2.512 because radius doubles
                            double magReductionPerBlot = 0;
                            // Each of the roughly maxPointDelta blots is dimmed by log base 2.512
                            // of that length. For example, a 10-pixel segment dims each blot by
                            // 2.5 magnitudes, a tenth of the flux. Segments of 0 or 1 pixel are
                            // not dimmed.
                            if (maxPointDelta > 1) {
                                magReductionPerBlot = Math.Log((double)maxPointDelta) / Math.Log(2.512);
                            }

                            Action<int, int> actionOnPoint;
                            // linesOnly overwrites each in-bounds pixel with a constant 5000 ADU,
                            // giving a sharp one-pixel trace without spot shapes.
                            if (linesOnly) {
                                actionOnPoint = (
                                    (plotX, plotY) => {
                                        if (plotX < 0 || plotY < 0) return;
                                        if (plotX >= im.N1 || plotY >= im.N2) return;
                                        im.Data[plotX, plotY] = 5000f;
                                        numBlotsDrawn++;
                                    }
                                );
                            }
                            else {
                                // Otherwise each line pixel gets a full Gaussian spot at the
                                // dimmed magnitude, and line points off the frame are cut off by
                                // that method's clamped box.
                                actionOnPoint = (
                                    (plotX, plotY) => {
                                        DrawStarOnImage(pointSample.Mag + magReductionPerBlot, ZPMag, plotX, plotY, RMSDiam, im); numBlotsDrawn++;
                                    }
                                );
                            }
                            // background/target ray
                            PlotBresenhamLine((int)prevTargetX, (int)prevTargetY, (int)X, (int)Y, actionOnPoint
                            );
                        }

                        // The end of this segment becomes the start of the next one, so later
                        // positions of this star are joined rather than restarted.
                        prevTargetX = X;
                        prevTargetY = Y;
                        isFirstDrawn = false;
                    }
                }
            } // foreach pointSample

            benchmark(String.Format("Finished, {0} blots drawn", numBlotsDrawn));
            return im;
        }

        /// <summary>
        /// Builds a noise-free test frame of numStars spots at positions and magnitudes drawn from
        /// RandomSingleton within the bounds shown, with zero point 20. The header optics are fixed
        /// values because nothing is projected.
        /// </summary>
        public static ImageType MakeRandomStarImage(int N1, int N2, int numStars, double RMSDiam) {
            var im = new ImageType();
            im.N1 = N1; im.N2 = N2;
            im.XPixSize = 1;
            im.YPixSize = 1;
            im.FocalLength = 4000;
            im.JulianEpoch = 2000;
            im.RARad = 0;
            im.DecRad = 0;
            im.XBinning = 1;
            im.YBinning = 1;
            im.XOriginSubFrame = 0;
            im.YOriginSubFrame = 0;
            im.Simple = true;
            im.BitsPerPix = 16;
            im.NAxis = 2;
            im.Data = new float[N1, N2];

            for (var nStar = 0; nStar < numStars; nStar++) {
                var X = TalviRen.Maths.RandomSingleton.NextDouble(0, N1);
                var Y = TalviRen.Maths.RandomSingleton.NextDouble(0, N2);
                var mag = TalviRen.Maths.RandomSingleton.NextDouble(10, 16);
                var ZPMag = 20;
                
                DrawStarOnImage(mag, ZPMag, X, Y, RMSDiam, im);
            }

            return im;
        }

        /// <summary>
        /// Adds a background that falls off radially: each pixel gets peakAdu times 1 −
        /// loss·r²/cx², where r is the distance from the center and cx is half the width, floored
        /// at zero. With loss 0.2 and peak 500, the center gets 500 and the middle of the left edge
        /// 400; corners lie farther than cx and lose more.
        /// </summary>
        public static void AddVignettedSkyBackground(ImageType im, double peakAdu, double fractionalLightLossAtLeftEdge) {
            var imageCenterX = im.N1 / 2.0;
            var imageCenterY = im.N2 / 2.0;
            for (var x = 0; x < im.N1; x++) {
                var xDelta2 = (x - imageCenterX) * (x - imageCenterX);
                for (var y = 0; y < im.N2; y++) {
                    var yDelta2 = (y - imageCenterY) * (y - imageCenterY);
                    var radius2 = xDelta2 + yDelta2;
                    var mapVignetteFunction = 1 - ( fractionalLightLossAtLeftEdge * radius2 / (imageCenterX * imageCenterX) );
                    if (mapVignetteFunction < 0) {
                        mapVignetteFunction = 0;
                    }
                    var aduToAdd = peakAdu * mapVignetteFunction;
                    im.Data[x, y] += (float)aduToAdd;
                }
            }
        }

        /// <summary>
        /// Adds a 2D Gaussian spot with sigma RMSDiam/2, scaled so its volume equals the flux
        /// 10^(-(Mag−ZPMag)/2.5). For example, RMSDiam 4 gives sigma 2 and area 2π·4 ≈ 25.1, so a
        /// star 7.5 magnitudes brighter than ZPMag (flux 1000) peaks near 39.8 ADU.
        /// </summary>
        public static void DrawStarOnImage(double Mag, double ZPMag, double X, double Y, double RMSDiam, ImageType Im)
        {
            double r, z, xyconv;

            var rDiam = RMSDiam / 2.0;
            int LeftX, RightX, TopY, BotY;

            // The box spans four sigma each way, rounded and clamped to the frame. For example, X
            // of 10.3 with sigma 2 covers columns 2 through 18.
            LeftX = (int)Math.Round(X - 4 * rDiam);
            if (LeftX < 0) LeftX = 0;
            RightX = (int)Math.Round(X + 4 * rDiam);
            if (RightX >= (Im.N1 - 1)) RightX = Im.N1 - 1 - 1;
            TopY = (int)Math.Round(Y - 4 * rDiam);
            if (TopY < 0) TopY = 0;
            BotY = (int)Math.Round(Y + 4 * rDiam);
            if (BotY >= (Im.N2)) BotY = Im.N2 - 1;

            var SpotArea = 2.0 * Math.PI * rDiam * rDiam;
            xyconv = Math.Pow(10.0, -(Mag - ZPMag) / 2.5) / SpotArea;
            for (var i = LeftX; i <= RightX; i++)
            {
                for (var j = TopY; j <= BotY; j++)
                {

                    r = (X - i) * (X - i) + (Y - j) * (Y - j);
                    z = Math.Exp(-r / (2.0 * rDiam * rDiam));
                    // Adds to the pixel rather than replacing it, so overlapping spots and the
                    // noise floor accumulate.
                    Im.Data[i, j] = Im.Data[i, j] + (float)(z * xyconv);

                }
            }

        }


        /// <summary>
        /// Integer Bresenham line for any direction, using one combined error term. Both endpoints
        /// are plotted, max(|dx|,|dy|) + 1 pixels in all. From (0,0) to (3,1), err starts at 2 and
        /// the pixels are (0,0), (1,0), (2,1), (3,1).
        /// </summary>
        private static void PlotBresenhamLine(int x0, int y0, int x1, int y1, Action<int, int> plot) {
            // determine delta & direction vectors
            int dx = Math.Abs(x1 - x0);
            int sx = x0 < x1 ? 1 : -1;
            int dy = -Math.Abs(y1 - y0);
            int sy = y0 < y1 ? 1 : -1;
            // begin algorithm, "error" value is line's drift from ideal path
            int err = dx + dy, e2;
            while (true) {
                // draw one pixel of the line
                plot(x0, y0);
                if (x0 == x1 && y0 == y1) {
                    break;
                }
                // Doubling err lets the x step and the y step be tested separately, so a diagonal
                // move takes both.
                e2 = 2 * err;
                if (e2 >= dy) { err += dy; x0 += sx; } // e_xy+e_x > 0
                if (e2 <= dx) { err += dx; y0 += sy; } // e_xy+e_y < 0

            }
        }

    }
}
