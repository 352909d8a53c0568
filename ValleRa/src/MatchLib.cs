/*
 * Solves astronomical images against the UCAC4 catalog. ExtractStars turns an image into a
 * brightness-sorted star list with photometry. PlateMatch then tries, in turn, triangle voting
 * around a known centre, four-star patterns (ORCAs) built around that centre, and precomputed
 * all-sky ORCA files. RefineMatch then runs twice on the match to fit linear, distortion and
 * polynomial transforms. The public entry points set field of view and starting centre in a
 * PlateListType before calling these two stages in order. Static fields share the tuning limits,
 * the KillPlateSolve cancel flag polled by loops, the t0 stopwatch PlateMatch starts for the
 * MaxTime limit, and the OrcaFile table from GetOrcaCatalogInfo.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using static System.Math;

namespace ValleRa
{

    // Library for matching extracted stars from an astronomical image to celestial coordinates in the UCAC4 catalog.

    // The main library routine is PlateMatchImage.

    public class MatchLib
    {
        /// <summary>
        /// Working record for one image. ExtractStars fills Plate, NumPlate, Px, Py, AveBG, WRMS
        /// and WElongation. Callers fill XSize, YSize, HaveStartingCoords and the starting centre.
        /// The matchers write Xform, SeqNum on matched stars, the solved centre, NumMatched and
        /// MagOffset.
        /// </summary>
        public struct PlateListType
        {
            public StarStatsType[] Plate;      // star data
            /// <summary>
            /// Plate is indexed from 0 and only the first NumPlate entries are meaningful.
            /// ExtractStars allocates one slot per found region plus one and compacts survivors to
            /// the front, so the array is usually longer than NumPlate.
            /// </summary>
            public int NumPlate;               // number of stars in list
            /// <summary>
            /// Image width and height in pixels (N1 and N2 of the image). They are copied into
            /// Xform.Px and Xform.Py before fitting, where they set the centre and the
            /// half-diagonal used to normalise plate coordinates.
            /// </summary>
            public int Px; // image dimensions
            public int Py;
            /// <summary>
            /// Copied from the background-subtracted image produced in ExtractStars.
            /// </summary>
            public double AveBG;
            public double RelFlux;             // relative flux relative to reference image
            public MatchMemberType[] MatchMember;   // stars matched
            public int NumMatched;
            public double FitError;
            /// <summary>
            /// Set in ExtractStars as the sqrt(SNR)-weighted mean RMS size in pixels of the kept
            /// stars; it stays zero if no star has positive weight.
            /// </summary>
            public double WRMS;                // RMS round point sources
            /// <summary>
            /// Weighted the same way as WRMS. AR is at least 1 when both axis variances are
            /// positive, so a round star contributes 0.
            /// </summary>
            public double WElongation;         // elongation of point sources (AR-1)
            /// <summary>
            /// ApRad and the two background radii are written by ExtractStarsOldVersion;
            /// ExtractStars sizes each aperture per star and leaves these unchanged.
            /// </summary>
            public double ApRad;               // aperture radius for photometry
            public double BG1Rad;              // background inner radius
            public double BG2Rad;              // background outer radius
            /// <summary>
            /// Sky centre in J2000 radians. When HaveStartingCoords is true it seeds catalog
            /// extraction for the triangle and local ORCA searches. Every successful initial match
            /// and each RefineMatch pass overwrites it with the centre computed from the fitted
            /// transform at (Px/2, Py/2).
            /// </summary>
            public double RARadCen;
            public double DecRadCen;
            /// <summary>
            /// When false, InitialMatchByTriangles and InitialMatchLocalOrca return false at once,
            /// leaving the all-sky search as the only way to a match.
            /// </summary>
            public bool HaveStartingCoords;
            /// <summary>
            /// Field of view in radians along X and Y. The searches derive pixels per radian as Px
            /// / XSize and catalog magnitude limits from the smaller of the two. PlateMatch
            /// rescales both when retrying the all-sky search, and RefineMatch replaces them with
            /// Px / Scale and Py / Scale.
            /// </summary>
            public double XSize;
            public double YSize;
            /// <summary>
            /// Current transform from plate pixels to tangent-plane coordinates about (Xform.RACen,
            /// Xform.DecCen). InitialMatchByTriangles and RefineMatch fit it, while the ORCA
            /// searches set only its Scale.
            /// </summary>
            public TransformType Xform;
            /// <summary>
            /// Set false by PlateMatch and the initial matchers, and true only at the start of
            /// RefineMatch.
            /// </summary>
            public bool IsMatched;
            /// <summary>
            /// Catalog magnitude minus instrumental magnitude -2.5 log10(Total), averaged with
            /// sqrt(SNR) weights over matched stars in RefineMatch. Adding it to an instrumental
            /// magnitude gives MagEstimate.
            /// </summary>
            public double MagOffset;
        }

        /// <summary>
        /// Bundles a match list with its count, RMS fit error, success flag and transform.
        /// </summary>
        public struct MatchListType
        {
            public MatchMemberType[] Match;    // identifies the star match from list 1 to list 2
            public int NumMatch;
            public double FitError;
            public bool IsMatched;
            public TransformType Xform;
        }

        /// <summary>
        /// Measurements of one star. Image stars get them from region statistics in ExtractStars
        /// and from AperturePhotometry. Projected catalog stars reuse the same type in the
        /// matchers, with Xcen/Ycen holding tangent-plane coordinates and SeqNum/Mag taken from
        /// UCAC4.
        /// </summary>
        public struct StarStatsType
        {
            // Photometry
            public double Total;       // Total pixel values in star

            /// <summary>
            /// Set in RefineMatch as -2.5 log10(Total) + MagOffset; a Total of zero or below gives
            /// an infinite or NaN value.
            /// </summary>
            public double MagEstimate;   // Estimate of star magnitude based upon total star light and reference star light
            /// <summary>
            /// Stored in whole magnitudes (the UCAC4 record's thousandths divided by 1000), and
            /// only for stars that carry a catalog sequence number.
            /// </summary>
            public double UC4Mag;   // Using star identification, this is the star magnitude from UC4

            // Moments
            public double Sx;          // First order moments
            public double Sy;
            /// <summary>
            /// Sx2, Sy2 and Sxy come from the region statistics in ExtractStars and drive the
            /// ellipse orientation computed there. AperturePhotometry does not write them, so they
            /// read zero once photometry has replaced the record.
            /// </summary>
            public double Sx2;         // Second order moments
            public double Sy2;
            public double Sxy;

            // Derived from moments
            public double RMS;         // Radius of gyration
            /// <summary>
            /// R2x and R2y are flux-weighted third moments about the centroid, (dx or dy) times
            /// r^2. They are divided by the total and by (Mx2 + My2)^1.5 so they do not scale with
            /// star size, and are zero when the second moments are not positive.
            /// </summary>
            public double R2x;
            public double R2y;
            /// <summary>
            /// Region pixel count copied in ExtractStars before photometry.
            /// </summary>
            public double N;           // Number of pixels in star
            public double Xcen;        // First moment center (X)
            public double Ycen;        // First moment center (Y)
            /// <summary>
            /// AperturePhotometry stores the largest raw pixel value inside the aperture, taken
            /// before background subtraction.
            /// </summary>
            public double Max;         // Max pixel value

            /// <summary>
            /// From AperturePhotometry this is Total / (sqrt(aperture pixel count) * background
            /// sigma), or 100 when the background sigma is zero. ExtractStars' region pass uses the
            /// region pixel count and the clipped image sigma instead.
            /// </summary>
            public double SNR;         // Signal to noise ratio (for entire star)

            // Centers determined from aperture photometry
            public double XcenAp;      // X center from aperture photometry
            public double YcenAp;      // Y center from aperture photometry

            // Elongation
            public double U2;          // Second moment major axis
            /// <summary>
            /// U2 and V2 are the flux-weighted variances along the major and minor axes found from
            /// the second moments. Theta is the major-axis angle in radians from the X axis.
            /// </summary>
            public double V2;          // Second moment minor axis
            public double Theta;       // Rotation angle
            /// <summary>
            /// Computed as sqrt(U2 / V2), so it is 1 for a round star and grows with elongation; it
            /// is 0 when either axis variance is not positive. Example: X2 = 4, Y2 = 1, Xy = 0 give
            /// U2 = 4, V2 = 1, AR = 2.
            /// </summary>
            public double AR;          // U2/V2 for second moments

            public double X2;          // Second moment in X
            public double Y2;          // Second moment in Y
            public double Xy;          // Secondd moment X*Y product


            // Background
            public double BGAve;       // Average background level
            /// <summary>
            /// BGAve and BGSig are the mean and population standard deviation of the pixels in the
            /// background annulus.
            /// </summary>
            public double BGSig;       // Standard deviation of background level


            // Gaussian fit
            public double FWHMGauss;

            // Moffat fit
            public double FWHMmoff;

            // Removal flag
            public bool Remove;

            // Star ID
            public int SeqNum;
            /// <summary>
            /// SeqNum above is the UCAC4 sequence number of the paired catalog star, set to -1 by
            /// the matchers before they pair. Mag holds a catalog magnitude in thousandths and is
            /// only filled for projected catalog entries.
            /// </summary>
            public double Mag;
            /// <summary>
            /// RARad and DecRad are filled for every plate star at the end of RefineMatch from the
            /// final transform.
            /// </summary>
            public double RARad;
            public double DecRad;
        }

        /// <summary>
        /// One pairing between two lists. Match lists in this class are filled from index 1. Used
        /// lets a fit ignore a pair without removing it, and the lists are compacted separately
        /// when needed.
        /// </summary>
        public struct MatchMemberType
        {
            public int StarList1Index;     // index of member in first list
            public int StarList2Index;     // index of member in second list
            /// <summary>
            /// Vote count from MakeMatchArray; pairs added later by proximity get 0.
            /// </summary>
            public int Votes;              // number of votes when matching
            /// <summary>
            /// False removes the pair from fits and statistics while it stays in the list.
            /// </summary>
            public bool Used;              // used flag
        }

        /// <summary>
        /// Transform from plate pixels to a target frame: list 2 pixels in AlignImages,
        /// tangent-plane coordinates elsewhere. Plate positions are centred on (Px/2, Py/2),
        /// divided by the half-diagonal, and corrected by 1 / (1 - Eps * r^2) per axis. They are
        /// then mapped by U = A x + B y + U0 and V = C x + D y + V0.
        /// </summary>
        public struct TransformType
        {
            public double A;               // linear coefficients
            public double B;
            public double C;
            public double D;
            public double U0;              // offsets
            public double V0;
            /// <summary>
            /// Filled by XformToGeo. Alfa is target units per pixel, Beta the Y-to-X scale ratio
            /// (negative when mirrored), Theta the rotation angle in radians, and Gamma the skew.
            /// </summary>
            public double Alfa;            // geometric properties
            public double Beta;
            public double Theta;
            public double Gamma;
            /// <summary>
            /// Radial coefficients, fitted only when CoordTransformLSF is asked for distortion.
            /// They are zero otherwise, which makes the radial step a no-op.
            /// </summary>
            public double EpsX;            // radial distortion
            public double EpsY;
            /// <summary>
            /// Tangent point, in J2000 radians, of the projection the transform was fitted in.
            /// </summary>
            public double RACen;           // projection center
            public double DecCen;
            /// <summary>
            /// Must equal the plate image size before fitting or converting, since normalisation
            /// uses them. Zero falls back to no centring and a divisor of 1.
            /// </summary>
            public double Px;              // image dimensions
            public double Py;
            /// <summary>
            /// Nine-coefficient polynomials from RefineMatch. The plate side uses pixel coordinates
            /// divided by the half-diagonal, without centring.
            /// </summary>
            public double[] UCoef;         // polynomial coefficients plate to sky
            public double[] VCoef;
            public double[] XCoef;         // polynomial coefficients sky to plate
            public double[] YCoef;
            /// <summary>
            /// A value of 9 selects the polynomials in the plate/sky conversions. RefineMatch
            /// resets it to 0 before fitting, so the linear model is used otherwise.
            /// </summary>
            public int NumCoef;
            /// <summary>
            /// RMS residual of the linear fit in tangent-plane units; FitErrorPix is the same value
            /// times Scale.
            /// </summary>
            public double FitErrorRadians;
            public double FitErrorPix;
            /// <summary>
            /// Polynomial residuals: FitError3Radians for plate-to-sky, FitError3Pix for
            /// sky-to-plate converted back to pixels.
            /// </summary>
            public double FitError3Radians;
            public double FitError3Pix;
            /// <summary>
            /// Stretch = |(|Beta| - 1)|, Skew = |Gamma|, Scale = 1 / Alfa (pixels per target unit),
            /// and Rotation is in degrees. XformToGeo sets them all, though the ORCA searches set
            /// Scale alone.
            /// </summary>
            public double Stretch;
            public double Skew;
            public double Scale;
            public double Rotation;
        }

        /// <summary>
        /// Triangle shape key. A is the longest side in pixels; B and c are the middle and shortest
        /// sides divided by A, so both lie below 0.95 and B &gt; c. Index1, Index2 and Index3 are
        /// the stars facing the shortest, middle and longest side.
        /// </summary>
        private struct TriangleType
        {
            public double A;               // long side
            public double B;               // relative side lengths
            public double c;
            public int Index1;             // star indices
            public int Index2;
            public int Index3;
        }

        /// <summary>
        /// Five scaled separations of one catalog pattern as stored in a distance file: five Int16
        /// values, 10 bytes per record, in D0..D4 order.
        /// </summary>
        private struct OrcaDistType
        {
            public short D0;
            public short D1;
            public short D2;
            public short D3;
            public short D4;
        }

        /// <summary>
        /// One precomputed all-sky catalog: the distance file, its parallel star file, Ndec from
        /// the file name, and the pattern radius. DistCat is loaded on first use and IsLoaded stays
        /// true afterwards.
        /// </summary>
        private struct OrcaFileCatType
        {
            public string FullDistFileName;
            public string FullStarFileName;
            /// <summary>
            /// The four-digit number in the distance file's name.
            /// </summary>
            public int Ndec;
            /// <summary>
            /// Pattern radius in radians, 90 / Ndec degrees.
            /// </summary>
            public double CatRadiusRad;
            public bool IsLoaded;
            /// <summary>
            /// The whole distance table, held in memory after the first load.
            /// </summary>
            public OrcaDistType[] DistCat;
            public int NumCat;
        }

        /// <summary>
        /// Four UCAC4 sequence numbers of one catalog pattern, stored as four Int32 values (16
        /// bytes) at the same record index as its distances.
        /// </summary>
        private struct OrcaStarType
        {
            public int S0;
            public int S1;
            public int S2;
            public int S3;
        }

        /// <summary>
        /// Scale- and rotation-free code for four stars, built by MakeOrca. S0 and S1 end the
        /// longest separation, with S0 the end nearest S2, and S3 is the fourth star. D0..D4 are
        /// |S0S2|, |S0S3|, |S1S2|, |S1S3| and |S2S3|, scaled so the longest separation would be
        /// 30000.
        /// </summary>
        private struct OrcaType
        {
            public int S0;                 // star indices / sequence numbers
            public int S1;
            public int S2;
            public int S3;
            public short D0;               // normalized distances
            public short D1;
            public short D2;
            public short D3;
            public short D4;
        }

        /// <summary>
        /// Projected catalog star for the local search: tangent-plane position, UCAC4 sequence
        /// number and magnitude in thousandths.
        /// </summary>
        private struct PlateCatType
        {
            public MathLib.Vect2 Pos;
            public int SeqNum;
            public int Mag;
        }

        /// <summary>
        /// Used in MakeVotingArray both as the window half-width in c and as the radius in (c, B)
        /// ratio space.
        /// </summary>
        private static double MaxTDist;    // maximum triangle side-ratio error (0.01 is default)
        /// <summary>
        /// MakeMatchArray requires round(max(4, (M - 1)(M - 2) / VoteThreshold)) votes, where M is
        /// the smaller star count; a larger divisor lowers the requirement.
        /// </summary>
        private static int VoteThreshold;  // divisor used to compute the vote threshold when matching
        /// <summary>
        /// ExtractStars keeps this many of the brightest stars by Total.
        /// </summary>
        public static int MaxStars;        // max number of stars kept from extraction
        /// <summary>
        /// Tested by AlignImages against |(|Beta| - 1)|; the sky matchers use their own fixed
        /// limits.
        /// </summary>
        private static double MaxStretch;  // maximum stretch allowed in X vs Y solution, unitless
        private static double MaxSkew;     // maximum skew allowed in final solution
        /// <summary>
        /// AlignImages compares its pixel-to-pixel fit error with this directly and uses 2 *
        /// MaxError as the pairing radius. RefineMatch converts it to radians by dividing by Scale.
        /// </summary>
        public static double MaxError;          // max allowed RMS error in fit (0.6 = 0.6 pixel)
        /// <summary>
        /// Read by AlignImages to decide whether to run its extra pairing pass. CoordTransformLSF
        /// takes its own parameter of the same name and does not read this field.
        /// </summary>
        public static bool EnableDistortion;    // If enabled, will fit radial distortion to data.


        /// <summary>
        /// Example: with 1000 pixels and 0.015, ExtractStars accepts centres strictly between 15
        /// and 984.
        /// </summary>
        public static double EdgeExclude;  // fraction of image to exclude from edges
        /// <summary>
        /// Regions with fewer pixels are dropped before any other test. SetParms rounds its
        /// argument to the nearest integer, halves to even, so 2.5 becomes 2.
        /// </summary>
        public static int MinStarSizePixels; // minimum star size in pixels (used during detection)
        /// <summary>
        /// ExtractStars requires region RMS above this and, in its second size filter, Sx2 + Sy2
        /// above its square.
        /// </summary>
        public static double MinStarSizeRMS;  // minimum star size RMS star size
        /// <summary>
        /// Compared with the region SNR and again with the photometric SNR; stars must exceed it.
        /// </summary>
        public static double MinSNR;         // minimum signal to noise ratio in star peak
        /// <summary>
        /// Tested only in ExtractStarsOldVersion; with the default of 100, only an AR of 100 or
        /// more fails.
        /// </summary>
        public static double MaxAspectRatio;  // maximum aspect ratio of a star (1.3 = 30% elongated)
        /// <summary>
        /// Passed to UCAC4.UC4ToRad for every catalog star position.
        /// </summary>
        public static double Epoch;           // enter observation epoch
        /// <summary>
        /// Compared with the time elapsed on t0, which PlateMatch restarts. The search methods stop
        /// and report failure once it is exceeded.
        /// </summary>
        public static double MaxTime;         // Max time in seconds to try to match

        /// <summary>
        /// Added, in magnitudes, to the catalog magnitude limit in RefineMatch only.
        /// </summary>
        public static double CatalogDepth;    // additional depth to extract (modifies UCAC4 limiting mag formula)
        public static double Saturation;      // saturation level of star peak values
        /// <summary>
        /// One entry per distance file found by GetOrcaCatalogInfo, in the order the directory
        /// listing returned them. InitialMatchAllSky walks the entries by index.
        /// </summary>
        private static MatchLib.OrcaFileCatType[] OrcaFile = new MatchLib.OrcaFileCatType[21];
        /// <summary>
        /// Set by GetOrcaCatalogInfo; it stays 0 until that has run.
        /// </summary>
        public static int NumOrcaFiles; // The number of catalog files available

        /// <summary>
        /// Signature for status messages. Handlers are invoked synchronously through the
        /// null-conditional Invoke calls, on whatever thread runs the solve.
        /// </summary>
        public delegate void MatchInProgressEventHandler(string S);
        /// <summary>
        /// Hides the backing delegate field from debugger displays.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static MatchInProgressEventHandler MatchInProgressEvent;
        /// <summary>
        /// Raised with a short status text at each stage of matching.
        /// </summary>
        public static event MatchInProgressEventHandler MatchInProgress
        {
            // Each accessor combines or removes the handler on a snapshot and publishes it with
            // Interlocked.CompareExchange. It retries until no other thread changed the field in
            // between, so concurrent subscriptions are not lost.
            add { MatchInProgressEventHandler matchInProgressEvent = MatchInProgressEvent; MatchInProgressEventHandler handler2; do { handler2 = matchInProgressEvent; MatchInProgressEventHandler handler3 = (MatchInProgressEventHandler)System.Delegate.Combine(handler2, value); matchInProgressEvent = System.Threading.Interlocked.CompareExchange<MatchInProgressEventHandler>(ref MatchInProgressEvent, handler3, handler2); } while (matchInProgressEvent != handler2); }
            remove { MatchInProgressEventHandler matchInProgressEvent = MatchInProgressEvent; MatchInProgressEventHandler handler2; do { handler2 = matchInProgressEvent; MatchInProgressEventHandler handler3 = (MatchInProgressEventHandler)System.Delegate.Remove(handler2, value); matchInProgressEvent = System.Threading.Interlocked.CompareExchange<MatchInProgressEventHandler>(ref MatchInProgressEvent, handler3, handler2); } while (matchInProgressEvent != handler2); }
        }

        public delegate void ExtractionInProgressEventHandler(string S);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ExtractionInProgressEventHandler ExtractionInProgressEvent;
        /// <summary>
        /// Raised with status texts at the stages of ExtractStars.
        /// </summary>
        public static event ExtractionInProgressEventHandler ExtractionInProgress
        {
            // Same lock-free combine-and-swap loop as the MatchInProgress accessors.
            add { ExtractionInProgressEventHandler extractionInProgressEvent = ExtractionInProgressEvent; ExtractionInProgressEventHandler handler2; do { handler2 = extractionInProgressEvent; ExtractionInProgressEventHandler handler3 = (ExtractionInProgressEventHandler)System.Delegate.Combine(handler2, value); extractionInProgressEvent = System.Threading.Interlocked.CompareExchange<ExtractionInProgressEventHandler>(ref ExtractionInProgressEvent, handler3, handler2); } while (extractionInProgressEvent != handler2); }
            remove { ExtractionInProgressEventHandler extractionInProgressEvent = ExtractionInProgressEvent; ExtractionInProgressEventHandler handler2; do { handler2 = extractionInProgressEvent; ExtractionInProgressEventHandler handler3 = (ExtractionInProgressEventHandler)System.Delegate.Remove(handler2, value); extractionInProgressEvent = System.Threading.Interlocked.CompareExchange<ExtractionInProgressEventHandler>(ref ExtractionInProgressEvent, handler3, handler2); } while (extractionInProgressEvent != handler2); }
        }

        /// <summary>
        /// Durations in seconds: TimeToExtractStars is written at the end of ExtractStars and
        /// TimeToMatch at the end of PlateMatch.
        /// </summary>
        public static double TimeToOpenImage;
        public static double TimeToExtractStars;
        public static double TimeToMatch;
        /// <summary>
        /// PlateMatchImage sets all three Enable flags true on each call, overriding values set
        /// here.
        /// </summary>
        public static bool EnableTriangleMatch;     // If enabled, uses triangle method to match
        public static bool EnableLocalOrcaMatch;    // If enabled, uses local ORCA method to match
        public static bool EnableAllSkyMatch;       // If enabled, uses all of sky ORCA method to match
        /// <summary>
        /// True while PlateSolveFile or PlateMatchImage runs; both clear it before each return.
        /// </summary>
        public static bool BusySolving;
        public static bool HaveCatalogInfo;				// True once GetOrcaCatalogInfo has run
        /// <summary>
        /// Started by PlateMatch. MatchDistOrca and InitialMatchAllSky read its elapsed time, so
        /// they rely on PlateMatch having started it.
        /// </summary>
        private static Stopwatch t0;
        /// <summary>
        /// Set by KillProcess and cleared when AlignImages, ExtractStars or PlateMatch start. Loops
        /// poll it and return early.
        /// </summary>
        private static bool KillPlateSolve;
        /// <summary>
        /// Sets default tuning values and loads the ORCA catalog table when the marker file exists
        /// under the UCAC4 directory known at this point. An exception from GetOrcaCatalogInfo here
        /// surfaces as a TypeInitializationException on first use of MatchLib.
        /// </summary>
        static MatchLib()
        {
            MaxTDist = 0.01;
            VoteThreshold = 150;
            MaxStars = 500;
            MaxStretch = 0.025;
            MaxSkew = 0.025;
            MaxError = 1;
            EnableDistortion = false;

            EdgeExclude = 0.015;
            MinStarSizePixels = 3;
            MinStarSizeRMS = 0.4;
            MinSNR = 7.0;
            MaxAspectRatio = 100.0;
            Epoch = 2014.5;
            MaxTime = 60;           // Default time to try matching
            CatalogDepth = 0;
            Saturation = 65000.0;
            EnableAllSkyMatch = true;
            EnableLocalOrcaMatch = true;
            EnableTriangleMatch = true;

            // If the catalog is not found now, HaveCatalogInfo stays false, and MatchDistOrca and
            // ReadDistOrcaCat load the table on first use.
            if (VerifyCatalog()) GetOrcaCatalogInfo();

            BusySolving = false;
            KillPlateSolve = false;
            return;
        }

        /// <summary>
        /// Overwrites eight tuning values at once; MinStarSizeRMS, MaxAspectRatio and EdgeExclude
        /// keep their current values. The minimum size in pixels is rounded halves to even, so 2.5
        /// becomes 2 and 3.5 becomes 4.
        /// </summary>
        public static void SetParms(int pMaxStars, double pMinSNR, double pMaxErrorPix, double pMinStarSizePix, double pMaxTime, double pSaturation, double pEpoch, double pCatalogDepth)
        {
            int pMinStarSize;

            MaxStars = pMaxStars;
            MaxError = pMaxErrorPix;
            pMinStarSize = (int)Math.Round(pMinStarSizePix);
            MinStarSizePixels = pMinStarSize;
            MaxTime = pMaxTime;
            MinSNR = pMinSNR;
            Saturation = pSaturation;
            Epoch = pEpoch;
            CatalogDepth = pCatalogDepth;
        }
        /// <summary>
        /// Changes only the UCAC4 directory. The ORCA table is not rebuilt, so paths gathered
        /// earlier stay in OrcaFile.
        /// </summary>
        public static void SetCatalogLocation(string Path)
        {
            UCAC4.UCAC4Dir = Path;
        }
        /// <summary>
        /// Checks for a single marker file, DistOrca0025.orc, in the Orca subfolder of the UCAC4
        /// directory.
        /// </summary>
        public static bool VerifyCatalog()
        {
            string DirName = System.IO.Path.Combine(UCAC4.UCAC4Dir, "Orca");
            string TestFileName = System.IO.Path.Combine(DirName, "DistOrca0025.orc");
            return File.Exists(TestFileName);
        }

        /// <summary>
        /// Resets the star list to one empty slot with a count of zero; other fields keep their
        /// values.
        /// </summary>
        public static void KillPlateList(ref PlateListType PlateList)
        {
            PlateList.Plate = new StarStatsType[1];
            PlateList.NumPlate = 0;
            return;
        }

        // =============================================================================
        // AlignImages
        // StarList1 - first star list
        // NumStars1 - number of stars in list
        // StarList2 - second star list to match with
        // NumStars2 - number of stars
        // MatchList - Match list, identifies matched pairs between star list 1 and 2
        //             MatchList.Match(1).StarList1Index is the index of the star in star list one
        //                                                 that is matched
        //             MatchList.Match(1).StarList2Index is the index of the star in star list two
        //                                                 that is matched
        // NumMatch - number of stars in match list
        // Xform - linear transformation from star list 1 to list 2
        // FitError - RMS deviation in fit
        public static bool AlignImages(StarStatsType[] StarList1, long NumStars1, StarStatsType[] Starlist2, long NumStars2, ref MatchMemberType[] MatchList, ref int NumMatch, ref TransformType Xform, ref double FitError)
        {
            // Pairs the stars of two lists and fits a linear transform from list 1 pixel positions
            // to list 2 pixel positions. Both lists are read from index 1 upward, and only the
            // first 45 stars of each form triangles. Returns true with at least five pairs; the
            // failure paths after matching set NumMatch to 0.
            int t = 0;
            bool Lsq = false;
            double Us, U, U2;
            TriangleType[] TriTable2 = new TriangleType[2];
            TriangleType[] TriTable1 = new TriangleType[2];
            long NumTri1;
            long NumTri2;
            // Votes[j, k] counts how many matched triangle pairs put list 1 star j on list 2 star
            // k. The 101 slots per side cover the 45-star cap.
            long[,] Votes = new long[101, 101];
            long NumVotes;
            // Residual distance of each pair under the current fit, in list 2 pixels, filled by
            // CoordTransformLSF from index 1. Pairs not in use still get a value.
            double[] DistError = new double[501];
            int N1;
            int N2;
            int i;
            int j;
            int k;
            double UCat0;
            double VCat0;
            double Udiff;
            double Vdiff;
            double TotalOld = 0.0;
            double PixelScale = 0.0;
            bool IsOK;
            double MaxD;
            double F;
            long F2;
            bool[] y1;
            bool[] y2;
            double fitBak;

            // Match slots run from 1. The 501 slots leave room for pairs added by the later scans,
            // which look at no more than the first 500 stars of each list.
            MatchList = new MatchMemberType[501];
            // Cleared here so a KillProcess call made before this solve started does not stop it.
            // A call during the solve makes the loops below return false.
            KillPlateSolve = false;

            // Maximum difference in star count before match
            F = 15;
            // F limits how far the star counts may differ before triangles are built. Example: 80
            // stars in list 1 and 30 in list 2 give N1 = 45 (30 + 15), which the cap keeps at 45,
            // and N2 = 30.
            N1 = (int)NumStars1;
            if (N1 > NumStars2 + F)
            {
                N1 = (int)(NumStars2 + F);
            }
            N2 = (int)NumStars2;
            if (N2 > NumStars1 + F)
            {
                N2 = (int)(NumStars1 + F);
            }
            // The 45-star cap keeps the vote matrix and triangle tables small. Stars beyond it do
            // not vote but can still be paired in the later scans.
            N1 = Math.Min(N1, 45);
            N2 = Math.Min(N2, 45);
            // Fewer than five stars on either side cannot give enough pairs for the tests below.
            if (N1 < 5 | N2 < 5)
            {
                return false;
            }
            // Make triangle tables and Voting array
            NumTri2 = MakeTriangleArray(Starlist2, N2, ref TriTable2);
            NumTri1 = MakeTriangleArray(StarList1, N1, ref TriTable1);
            // Triangles from each list are ranked by shape. Each close pair of shapes votes for
            // its three vertex pairings, so stars that appear in many similar triangles collect
            // many votes.
            NumVotes = MakeVotingArray(ref Votes, N1, N2, TriTable1, (int)NumTri1, TriTable2, (int)NumTri2);

            // Make match
            NumMatch = MakeMatchArray(ref Votes, N1, N2, ref MatchList);

            // Dist, including X & Y (linear)
            i = NumMatch;
            // First pruning pass: while at least three pairs remain and the fit is not acceptable,
            // refit and drop the pair with the largest residual. i only counts the drops; each fit
            // runs over all NumMatch entries, and Used decides which take part.
            while (i >= 3 & !Lsq)
            {
                if (KillPlateSolve)
                {
                    return false;
                }
                // Fit
                FitError = CoordTransformLSF(StarList1, Starlist2, MatchList, NumMatch, ref Xform, ref DistError, false);

                // Determine if these are reasonable
                Lsq = true;
                // Beta is the Y-to-X scale ratio from XformToGeo. With MaxStretch 0.025, an
                // absolute ratio outside 0.975..1.025 fails; Gamma, the skew, has the same limit.
                if (Math.Abs(Math.Abs(Xform.Beta) - 1) > MaxStretch)
                    Lsq = false;
                if (Math.Abs(Xform.Gamma) > MaxSkew)
                    Lsq = false;

                // Look for stars way off as values
                Us = 0;
                U = 0;
                U2 = 0;
                MaxD = 0;
                int loopTo = NumMatch;
                // Mean and worst residual over the pairs still in use; t remembers the worst so it
                // can be dropped.
                for (j = 1; j <= loopTo; j++)
                {
                    if (MatchList[j].Used)
                    {
                        Us = Us + DistError[j];
                        U = U + Pow(DistError[j], 2.0);
                        U2 = U2 + 1;
                        if (DistError[j] > MaxD)
                        {
                            MaxD = DistError[j];
                            t = j;
                        }
                    }
                }
                Us = Us / U2;
                // Population standard deviation of the residuals. With n pairs the worst value can
                // lie at most sqrt(n - 1) deviations above the mean, so the 2.9-deviation test
                // only fires with 10 or more pairs. Smaller sets are pruned only by the fit error
                // and shape tests.
                U = Sqrt(U / U2 - Pow(Us, 2.0));
                if (MaxD > Us + 2.9 * U)
                    Lsq = false;
                if (FitError > MaxError)
                    Lsq = false;
                // Whichever test failed, the pair with the largest residual is the one dropped,
                // even when the failure was stretch or skew.
                if (!Lsq)
                {
                    // nix worst of these
                    i = i - 1;

                    // The pair stays in the list with Used false. CoordTransformLSF skips it but
                    // still reports its residual.
                    MatchList[t].Used = false;
                }
            }

            // Compute shift
            FitError = CoordTransformLSF(StarList1, Starlist2, MatchList, NumMatch, ref Xform, ref DistError, false);
            // Success needs an acceptable fit with at least three pairs left; otherwise the match
            // is discarded.
            if (i < 3 | Lsq == false)
            {
                NumMatch = 0;
                return false;
            }
            // From here F and F2 are reused as the number of stars of each list scanned for extra
            // pairs, capped at 500.
            F = Math.Min(NumStars1, 500L);
            F2 = Math.Min(NumStars2, 500L);

            // Remove matches that are unused
            j = 0;
            var loopTo1 = NumMatch;
            // Compacts the list so used pairs occupy 1..NumMatch with no gaps; the later scan
            // appends new pairs after them.
            for (i = 1; i <= loopTo1; i++)
            {
                if (MatchList[i].Used)
                {
                    j = j + 1;
                    MatchList[j] = MatchList[i];
                }
            }
            // NumMatch now counts only the pairs that survived pruning.
            NumMatch = j;

            // Recheck match test
            y1 = new bool[(int)F + 1];
            // y1 and y2 mark stars already paired; only unmarked stars are tried in the scan
            // below.
            for (i = 1; i <= NumMatch; i++)
            {
                k = MatchList[i].StarList1Index;
                if (k <= F)
                    y1[k] = true; // mark stars that are matched
            }
            y2 = new bool[(int)F2 + 1];
            for (i = 1; i <= NumMatch; i++)
            {
                k = MatchList[i].StarList2Index;
                if (k <= F2)
                    y2[k] = true; // mark stars that are matched
            }
            // fitBak fixes the reference error for the whole scan. Once more than four pairs
            // exist, a new pair is rejected if it makes the fit error more than 2.9 times this
            // value.
            fitBak = FitError;
            var loopTo3 = (int)F;
            for (i = 1; i <= loopTo3; i++)
            {
                if (KillPlateSolve)
                {
                    return false;
                }
                // Brute-force scan: each unpaired list 1 star is predicted into list 2 with the
                // current transform and compared with every unpaired list 2 star. The fit is
                // redone after each addition, so the transform improves as pairs are added.
                if (y1[i] == false)
                {
                    UCat0 = StarList1[i].Xcen;
                    VCat0 = StarList1[i].Ycen;
                    var loopTo4 = (int)F2;
                    for (j = 1; j <= loopTo4; j++)
                    {
                        if (y2[j] == false)
                        {
                            // Udiff and Vdiff hold the list 2 position here. TotalOld and
                            // PixelScale receive the predicted U and V, and TotalOld is then
                            // reused for the squared distance.
                            Udiff = Starlist2[j].Xcen;
                            Vdiff = Starlist2[j].Ycen;

                            // Predicted position of the star from list 1
                            TransformCoords(Xform, UCat0, VCat0, ref TotalOld, ref PixelScale);

                            // If a star is close enough, add this as a new match
                            TotalOld = Pow((Udiff - TotalOld), 2.0) + Pow((Vdiff - PixelScale), 2.0);
                            // The acceptance radius is twice MaxError pixels; with the default
                            // MaxError of 1, a predicted position must fall within 2 pixels.
                            if (Sqrt(TotalOld) < 2 * MaxError)
                            {
                                // The new pair is appended after the existing ones with zero votes
                                // and in use, and the fit is redone including it.
                                NumMatch = NumMatch + 1;
                                MatchList[NumMatch].StarList1Index = i;
                                MatchList[NumMatch].StarList2Index = j;
                                MatchList[NumMatch].Votes = 0;
                                MatchList[NumMatch].Used = true;

                                // Compute shift
                                FitError = CoordTransformLSF(StarList1, Starlist2, MatchList, NumMatch, ref Xform, ref DistError, false);

                                // Sanity check
                                IsOK = true;
                                // If error is jumped way up, remove this match
                                if (NumMatch > 4)
                                {
                                    // Example: a starting error of 0.3 pixel allows the fit error
                                    // to grow up to 0.87.
                                    if (FitError > 2.9 * fitBak)
                                        IsOK = false;
                                }
                                // If transform looks funny/bad, leave it out
                                if (Math.Abs(Math.Abs(Xform.Beta) - 1) > MaxStretch)
                                    IsOK = false;
                                // A skew above MaxSkew also rejects the new pair.
                                if (Math.Abs(Xform.Gamma) > MaxSkew)
                                    IsOK = false;
                                // A rejected pair is dropped by decrementing NumMatch, so its slot
                                // is overwritten by the next candidate.
                                if (!IsOK)
                                {
                                    NumMatch = NumMatch - 1;
                                }
                                else
                                {
                                    // This match is good, recompute arrays
                                    y2[j] = true;
                                    // Marking both stars stops them being offered as partners to
                                    // later stars in the scan.
                                    y1[i] = true;
                                }
                            }
                        }
                    }
                }
            }

            // Don't continue until we have at least 5 matches
            if (NumMatch < 5)
            {
                // Fewer than five pairs after the scan means failure.
                NumMatch = 0;
                return false;
            }
            // Do Lsqs as before
            i = NumMatch;
            IsOK = true;
            // Second pruning pass with a tighter 2-deviation outlier test. It drops the worst pair
            // while either that test or the MaxError test fails, stopping once i, counted down
            // from NumMatch, reaches 5. By the sqrt(n - 1) bound, the outlier test needs at least
            // 6 pairs to fire.
            while (i > 5 & IsOK)
            {
                // Fit
                FitError = CoordTransformLSF(StarList1, Starlist2, MatchList, NumMatch, ref Xform, ref DistError, false);

                // Remove worst outlier
                Us = 0;
                U = 0;
                U2 = 0;
                MaxD = 0;
                int loopTo5 = NumMatch;
                for (j = 1; j <= loopTo5; j++)
                {
                    if (MatchList[j].Used)
                    {
                        Us = Us + DistError[j];
                        U = U + Pow(DistError[j], 2.0);
                        U2 = U2 + 1;
                        if (DistError[j] > MaxD)
                        {
                            MaxD = DistError[j];
                            t = j;
                        }
                    }
                }
                Us = Us / U2;
                U = Sqrt(U / U2 - Pow(Us, 2.0));

                IsOK = false;
                // Bitwise | evaluates both sides; either condition drops the worst pair.
                if (MaxD > Us + 2.0 * U | FitError > MaxError)
                {
                    {
                        i = i - 1;
                        IsOK = true;

                        // Remove worst outlier
                        MatchList[t].Used = false;
                    }
                }
            }

            // Remove matches that are unused
            i = 0;
            // Compacts again so the final list holds only used pairs.
            var loopTo6 = NumMatch;
            for (j = 1; j <= loopTo6; j++)
            {
                if (MatchList[j].Used)
                {
                    i = i + 1;
                    MatchList[i] = MatchList[j];
                }
            }
            NumMatch = i;

            // Recompute transform
            FitError = CoordTransformLSF(StarList1, Starlist2, MatchList, NumMatch, ref Xform, ref DistError, false);

            // Make sure we have enough
            if (NumMatch < 5)
            {
                NumMatch = 0;
                return false;
            }

            // Without distortion, the linear fit above is the result.
            if (EnableDistortion == false)
            {
                return true;
            }

            // Distortion requested, look for additional match pairs
            FitError = CoordTransformLSF(StarList1, Starlist2, MatchList, NumMatch, ref Xform, ref DistError, false);

            // Set up the mask arrays
            y1 = new bool[(int)F + 1];
            // Rebuilds the masks from the compacted list for one more pairing scan.
            for (i = 1; i <= NumMatch; i++)
            {
                k = MatchList[i].StarList1Index;
                if (k <= F)
                    y1[k] = true;  // mark stars that are matched
            }
            y2 = new bool[(int)F2 + 1];
            for (i = 1; i <= NumMatch; i++)
            {
                k = MatchList[i].StarList2Index;
                if (k <= F2)
                    y2[k] = true;  // mark stars that are matched
            }


            // Try to find new match pairs on next round
            fitBak = FitError;
            // This scan uses looser checks than the first: an absolute limit of 2 * MaxError on
            // the fit error and twice the stretch and skew limits. Every fit in this method passes
            // false for distortion, so the transform stays linear.
            var loopTo7 = (int)F;
            for (i = 1; i <= loopTo7; i++)
            {
                if (KillPlateSolve)
                {
                    return false;
                }
                if (y1[i] == false)
                {
                    UCat0 = StarList1[i].Xcen;
                    VCat0 = StarList1[i].Ycen;
                    var loopTo8 = (int)F2;
                    for (j = 1; j <= loopTo8; j++)
                    {
                        if (y2[j] == false)
                        {
                            Udiff = Starlist2[j].Xcen;
                            Vdiff = Starlist2[j].Ycen;

                            // Predicted position of the star from list 1
                            TransformCoords(Xform, UCat0, VCat0, ref TotalOld, ref PixelScale);

                            // If a star is close enough, add this as a new match
                            TotalOld = Pow((Udiff - TotalOld), 2.0) + Pow((Vdiff - PixelScale), 2.0);
                            if (Sqrt(TotalOld) < 2 * MaxError)
                            {
                                NumMatch = NumMatch + 1;
                                MatchList[NumMatch].StarList1Index = i;
                                MatchList[NumMatch].StarList2Index = j;
                                MatchList[NumMatch].Votes = 0;
                                MatchList[NumMatch].Used = true;

                                // Compute shift
                                FitError = CoordTransformLSF(StarList1, Starlist2, MatchList, NumMatch, ref Xform, ref DistError, false);

                                // Sanity check
                                IsOK = true;

                                // If error is jumped way up, remove this match
                                if (FitError > 2 * MaxError)
                                    IsOK = false;

                                // If transform looks funny/bad, remove it
                                if (Math.Abs(Math.Abs(Xform.Beta) - 1) > 2 * MaxStretch)
                                    IsOK = false;
                                // Twice MaxSkew is allowed in this scan.
                                if (Math.Abs(Xform.Gamma) > 2 * MaxSkew)
                                    IsOK = false;
                                if (!IsOK)
                                {
                                    NumMatch = NumMatch - 1;
                                }
                                else
                                {
                                    // This match is good, recompute arrays
                                    y2[j] = true;
                                    y1[i] = true;
                                }
                            }
                        }
                    }
                }
            }

            // Redo Lsqs
            FitError = CoordTransformLSF(StarList1, Starlist2, MatchList, NumMatch, ref Xform, ref DistError, false);
            i = NumMatch;
            IsOK = true;
            // Same outlier pruning as before, run over the enlarged list.
            while (i > 5 & IsOK)
            {
                // Fit
                FitError = CoordTransformLSF(StarList1, Starlist2, MatchList, NumMatch, ref Xform, ref DistError, false);

                // Remove worst outlier
                Us = 0;
                U = 0;
                U2 = 0;
                MaxD = 0;
                int loopTo9 = NumMatch;
                for (j = 1; j <= loopTo9; j++)
                {
                    if (MatchList[j].Used)
                    {
                        Us = Us + DistError[j];
                        U = U + Pow(DistError[j], 2.0);
                        U2 = U2 + 1;
                        if (DistError[j] > MaxD)
                        {
                            MaxD = DistError[j];
                            t = j;
                        }
                    }
                }
                Us = Us / U2;
                U = Sqrt(U / U2 - Pow(Us, 2.0));

                IsOK = false;
                if (MaxD > Us + 2.0 * U | FitError > MaxError)
                {
                    {
                        i = i - 1;
                        IsOK = true;

                        // Remove worst outlier
                        MatchList[t].Used = false;
                    }
                }
            }

            // Remove matches that are unused
            i = 0;
            // Final compaction so callers see only used pairs from index 1.
            var loopTo10 = NumMatch;
            for (j = 1; j <= loopTo10; j++)
            {
                if (MatchList[j].Used)
                {
                    i = i + 1;
                    MatchList[i] = MatchList[j];
                }
            }
            NumMatch = i;

            // Recompute transform
            FitError = CoordTransformLSF(StarList1, Starlist2, MatchList, NumMatch, ref Xform, ref DistError, false);
            return true;
        }

        // ==========================================================
        // MakeTriangleArray
        // StarList() - star list
        // NumStarsUsed - number of stars in list to use
        // T() - triangle table to build
        // ==========================================================
        private static int MakeTriangleArray(StarStatsType[] StarList, int NumStarsUsed, ref TriangleType[] T)
        {
            // Builds every well-shaped triangle of stars 1..NumStarsUsed and describes it by its
            // two shorter sides divided by the longest. It returns the count after sorting by the
            // shortest-side ratio. The table is allocated inside, so the caller's array is
            // replaced.
            int j;
            int k;
            int i0;
            int i1;
            int i2;
            // Pairwise pixel distances; 101 slots per side cover the 45-star limit the callers
            // apply.
            var Dist = new double[101, 101];
            double a0;
            double a1;
            double a2;
            double p;
            int L;
            int Index0;
            int Index1;
            int Index2;
            long N0 = NumStarsUsed;
            // Table size example: 45 stars give NT = 45 * 44 * 43 / 12 = 7095, so 7097 slots.
            long NT = (long)Math.Round(N0 * (N0 - 1) * (N0 - 2) / 12.0);
            long NumTri = 0;
            T = new TriangleType[(int)(NT + 1) + 1];

            // Compute distance matrix
            int loopTo = (int)N0;
            for (j = 1; j <= loopTo; j++)
            {
                for (k = 1; k <= loopTo; k++)
                    Dist[j, k] = Sqrt(Pow(StarList[j].Xcen - StarList[k].Xcen, 2.0) + Pow(StarList[j].Ycen - StarList[k].Ycen, 2.0));
            }

            // Make triangle table
            for (i0 = 1; i0 <= loopTo; i0++)
            {
                for (i1 = i0 + 1; i1 <= loopTo; i1++)
                {
                    for (i2 = i1 + 1; i2 <= loopTo; i2++)
                    {
                        // a0 is the side between i0 and i1, opposite i2; a1 lies between i0 and
                        // i2, opposite i1; a2 lies between i1 and i2, opposite i0. Each swap below
                        // moves the indices with their sides. After sorting to a0 >= a1 >= a2,
                        // Index2 faces the longest side, Index1 the middle and Index0 the
                        // shortest.
                        a0 = Dist[i0, i1];
                        a1 = Dist[i0, i2];
                        a2 = Dist[i1, i2];
                        Index0 = i0;
                        Index1 = i1;
                        Index2 = i2;

                        // Make sure a0 is the long side
                        if (a0 < a1)
                        {
                            p = a0;
                            a0 = a1;
                            a1 = p;
                            L = Index1;
                            Index1 = Index2;
                            Index2 = L;
                        }
                        // The three compare-and-swap steps sort the sides in descending order,
                        // with the indices travelling alongside their opposite sides.
                        if (a1 < a2)
                        {
                            p = a1;
                            a1 = a2;
                            a2 = p;
                            L = Index0;
                            Index0 = Index1;
                            Index1 = L;
                        }
                        if (a0 < a1)
                        {
                            p = a0;
                            a0 = a1;
                            a1 = p;
                            L = Index1;
                            Index1 = Index2;
                            Index2 = L;
                        }
                        // A zero long side means the three stars coincide; such triangles are
                        // skipped.
                        if (a0 > 0.0)
                        {
                            a1 = a1 / a0;
                            a2 = a2 / a0;
                            // Shape filter. Ratios below 0.95 reject a second side nearly as long
                            // as the longest. A sum above 1.3 rejects flat triangles, since the
                            // triangle inequality only guarantees above 1. A difference above 0.05
                            // keeps the middle and short sides distinguishable, so vertex labels
                            // stay stable. Example: sides 10, 8 and 6 give 0.8 and 0.6, sum 1.4,
                            // accepted.
                            if (a1 < 0.95 & a2 < 0.95 & a1 + a2 > 1.3 & Math.Abs(a1 - a2) > 0.05)
                            {
                                NumTri = NumTri + 1L;
                                // Vertices are stored by the side they face (Index1 shortest,
                                // Index2 middle, Index3 longest), so two similar triangles from
                                // different lists vote for corresponding stars.
                                T[(int)NumTri].Index1 = Index0;
                                T[(int)NumTri].Index2 = Index1;
                                T[(int)NumTri].Index3 = Index2;
                                T[(int)NumTri].B = a1;
                                T[(int)NumTri].c = a2;
                                T[(int)NumTri].A = a0;
                            }
                        }
                    }
                }
            }

            // Sort
            SortTriangleArray(ref T, (int)NumTri);
            // Valid entries run from 1 to the returned count; slot 0 holds a default triangle.
            return (int)NumTri;
        }

        // SortTriangleArray
        private static void SortTriangleArray(ref TriangleType[] T, int NT)
        {
            // Comb sort by c ascending over indices 0..NT, shrinking the gap by 1.3 each round.
            // Slot 0 is the default triangle with c = 0, which is not above any real ratio, so it
            // stays first. Example gaps for NT = 20: 10, 7, 5, 3, 2, 1.
            long i;
            long j;
            long gap;
            TriangleType temp;
            gap = NT / 2;
            while (gap != 0L)
            {
                var loopTo1 = (long)NT;
                for (i = gap; i <= loopTo1; i++)
                {
                    j = i - gap;
                    if (T[j].c > T[i].c)
                    {
                        temp = T[j];
                        T[j] = T[i];
                        T[i] = temp;
                        // On the gap-1 pass a swap steps i back, so the moved element is compared
                        // again with its new left neighbour. This turns that pass into an
                        // insertion sort that finishes the ordering.
                        if (gap == 1L)
                        {
                            if (j > 0L)
                            {
                                i = j - 1L;
                            }
                        }
                    }
                }
                gap = (long)Conversion.Int(gap / 1.3d);
            }
        }

        // Make voting array
        // V() - voting array
        // T0(), NT0 - triangle table and size
        // T1(), NT1 - second triangle table and size
        // NumStars1 - number of stars in star list 1
        // NumStars2 - number of stars in star list 2
        // Returns total number of elements entered
        private static int MakeVotingArray(ref long[,] V, int NumStars1, int NumStars2, TriangleType[] T0, int NT0, TriangleType[] T1, int NT1)
        {
            // Pairs each triangle of the smaller table with its nearest-shape triangle in the
            // other table and counts the votes. Both tables must be sorted by c ascending, because
            // the window bounds LowS and HiS only move forward as the outer loop walks up through
            // c. Returns the number of triangle pairs that voted.
            long j;
            long k;
            double c0;
            double b0;
            double b1;
            double d2;
            long Index0 = 0;
            long N0 = 0;
            long LowS;
            long HiS;
            double MinDist;
            double SearchDist;
            SearchDist = MaxTDist;


            // Initialize votes to zero
            for (j = 1; j <= NumStars1; j++)
            {
                for (k = 1L; k <= NumStars2; k++)
                    V[j, k] = 0L;
            }

            // Squared tolerance, so squared distances can be compared without square roots.
            // Example: with 0.01, ratio differences of 0.006 in c and 0.007 in B (0.000085) vote,
            // while 0.008 and 0.008 (0.000128) do not.
            d2 = Pow(SearchDist, 2.0);
            // The smaller table drives the loop, so each of its triangles gets at most one
            // partner.
            if (NT0 <= NT1)
            {
                LowS = 1;
                HiS = 1;
                for (j = 1L; j <= NT0; j++)
                {
                    c0 = T0[j].c;
                    b0 = T0[j].B;
                    // LowS stops at the first triangle whose c is not below c0 - SearchDist, HiS
                    // at the first not below c0 + SearchDist, both capped at the last entry. The
                    // candidate range therefore includes HiS itself.
                    while (T1[LowS].c < c0 - SearchDist & LowS < NT1)
                        LowS = LowS + 1;
                    while (T1[HiS].c < c0 + SearchDist & HiS < NT1)
                        HiS = HiS + 1;
                    MinDist = 1E+20;
                    for (k = LowS; k <= HiS; k++)
                    {
                        b1 = Pow(c0 - T1[k].c, 2.0) + Pow(b0 - T1[k].B, 2.0);
                        if (b1 < MinDist)
                        {
                            MinDist = b1;
                            Index0 = k;
                        }
                    }
                    // Votes for the three corresponding vertex pairings of the best candidate; the
                    // votes are always indexed [list 1 star, list 2 star].
                    if (MinDist < d2)
                    {
                        N0 = N0 + 1L;
                        V[T0[j].Index1, T1[Index0].Index1] = V[T0[j].Index1, T1[Index0].Index1] + 1L;
                        V[T0[j].Index2, T1[Index0].Index2] = V[T0[j].Index2, T1[Index0].Index2] + 1L;
                        V[T0[j].Index3, T1[Index0].Index3] = V[T0[j].Index3, T1[Index0].Index3] + 1L;
                    }
                }
            }
            else
            {
                LowS = 1;
                HiS = 1;
                for (j = 1L; j <= NT1; j++)
                {
                    c0 = T1[j].c;
                    b0 = T1[j].B;
                    while (T0[LowS].c < c0 - SearchDist & LowS < NT0)
                        LowS = LowS + 1;
                    while (T0[HiS].c < c0 + SearchDist & HiS < NT0)
                        HiS = HiS + 1;
                    MinDist = 1E+20;
                    for (k = LowS; k <= HiS; k++)
                    {
                        b1 = Pow(c0 - T0[k].c, 2.0) + Pow(b0 - T0[k].B, 2.0);
                        if (b1 < MinDist)
                        {
                            MinDist = b1;
                            Index0 = k;
                        }
                    }
                    if (MinDist < d2)
                    {
                        N0 = N0 + 1L;
                        V[T0[Index0].Index1, T1[j].Index1] = V[T0[Index0].Index1, T1[j].Index1] + 1L;
                        V[T0[Index0].Index2, T1[j].Index2] = V[T0[Index0].Index2, T1[j].Index2] + 1L;
                        V[T0[Index0].Index3, T1[j].Index3] = V[T0[Index0].Index3, T1[j].Index3] + 1L;
                    }
                }
            }
            return (int)N0;
        }

        // ================================================
        // MakeMatchArray
        // V() - voting array
        // MatchList() - match array to build
        // ================================================
        private static int MakeMatchArray(ref long[,] V, int NumStars1, int NumStars2, ref MatchMemberType[] MatchList)
        {
            int MakeMatchArray;
            int MinStars;
            long N;
            int L;
            int j;
            int k;
            long Votes;
            double VTThres;
            int jm = 0;

            // Set binary matrix
            MinStars = Math.Min(NumStars1, NumStars2);
            VTThres = (MinStars - 1) * (MinStars - 2) / (double)VoteThreshold;
            VTThres = Math.Round(Math.Max(4.0, VTThres));
            N = 0L;
            int loopTo = NumStars1;
            for (j = 1; j <= loopTo; j++)
            {
                Votes = 0L;
                int loopTo1 = NumStars2;
                for (k = 1; k <= loopTo1; k++)
                {
                    if (V[j, k] > Votes)
                    {
                        Votes = V[j, k];
                        jm = k;
                    }
                }
                if (Votes >= VTThres)
                {
                    N += 1L;
                    MatchList[(int)N].StarList1Index = j;
                    MatchList[(int)N].StarList2Index = jm;
                    MatchList[(int)N].Votes = (int)Votes;
                    int loopTo2 = NumStars2;
                    for (k = 1; k <= loopTo2; k++)
                        V[j, k] = 0L;
                    int loopTo3 = NumStars1;
                    for (k = 1; k <= loopTo3; k++)
                        V[k, jm] = 0L;
                }
            }

            // Sort
            SortMatchArray(ref MatchList, (int)N);
            MakeMatchArray = (int)N;
            int loopTo4 = (int)N;
            for (L = 1; L <= loopTo4; L++)
                MatchList[L].Used = true;
            return MakeMatchArray;
        }

        // ==============================================
        // SortMatchArray
        // ==============================================
        private static void SortMatchArray(ref MatchMemberType[] Match, int N)
        {
            long j;
            long L;
            long i;
            MatchMemberType temp;
            j = N / 2;
            while (j != 0L)
            {
                for (L = j; L <= N; L++)
                {
                    i = L - j;
                    if (Match[i].Votes > Match[L].Votes)
                    {
                        temp = Match[i];
                        Match[i] = Match[L];
                        Match[L] = temp;
                        if (j == 1L)
                        {
                            if (i > 0L)
                            {
                                L = i - 1L;
                            }
                        }
                    }
                }
                j = (long)Conversion.Int(j / 1.3d);
            }


            // Reverse order
            i = 1L;
            L = N;
            while (i < L)
            {
                temp = Match[i];
                Match[i] = Match[L];
                Match[L] = temp;
                i = i + 1L;
                L = L - 1L;
            }
        }

        // ======================================================
        // ClippedImageStats
        // computes clipped average and variance of image
        // used to compute the threshold for star detection
        // ImageData - image
        // SigmaClip - hard threshold rejects in sigma
        // Mean - mean value output
        // Sigma - sigma value output
        // ======================================================
        public static void ClippedImageStats(ImageLib.ImageType ImageData, double SigmaClip, double EdgeExclude, ref double Mean, ref double Sigma)
        {
            int i;
            int j;
            int IStep;
            int JStep;
            int N1 = ImageData.N1;
            int N2 = ImageData.N2;
            var IStart = (int)Math.Round(N1 * EdgeExclude);
            var JStart = (int)Math.Round(N2 * EdgeExclude);
            if (IStart < 1)
                IStart = 1;
            if (JStart < 1)
                JStart = 1;
            int IEnd = (int)(N1 - IStart);
            int JEnd = (int)(N2 - JStart);

            // If image is 600x600 or more, we don't sample every point to save time
            IStep = (int)Math.Round(N1 / 600.0);
            JStep = (int)Math.Round(N2 / 600.0);
            if (IStep < 1)
                IStep = 1;
            if (JStep < 1)
                JStep = 1;
            double S = 0.0;
            double S2 = 0.0;
            double N = 0.0;
            int loopTo = IEnd;
            for (i = IStart; IStep >= 0 ? i <= loopTo : i >= loopTo; i += IStep)
            {
                int loopTo1 = JEnd;
                for (j = JStart; JStep >= 0 ? j <= loopTo1 : j >= loopTo1; j += JStep)
                {
                    N = N + 1.0;
                    S = S + ImageData.Data[i, j];
                    S2 = S2 + Pow(ImageData.Data[i, j], 2.0);
                }
            }

            // Calculate s1 values
            double MeanA = S / N;
            double VarA = S2 - N * Pow(MeanA, 2.0);

            // Compute sigma
            VarA = Math.Sqrt(VarA / N);

            // Compute hard threshold
            double MinZ = MeanA - SigmaClip * VarA;
            double MaxZ = MeanA + SigmaClip * VarA;

            // Eliminate values outside the thresholds
            // loop again, finding averages in s array
            S = 0.0;
            S2 = 0.0;
            N = 0.0;
            int loopTo2 = IEnd;
            for (i = IStart; IStep >= 0 ? i <= loopTo2 : i >= loopTo2; i += IStep)
            {
                int loopTo3 = JEnd;
                for (j = JStart; JStep >= 0 ? j <= loopTo3 : j >= loopTo3; j += JStep)
                {
                    Mean = ImageData.Data[i, j];
                    if (Mean >= MinZ & Mean <= MaxZ)
                    {
                        N = N + 1.0;
                        S = S + Mean;
                        S2 = S2 + Pow(Mean, 2.0);
                    }
                }
            }

            // Calculate s1 values
            MeanA = S / N;
            VarA = S2 - N * Pow(MeanA, 2.0);

            // Compute sigma
            VarA = Math.Sqrt(VarA / N);

            // Output
            Mean = MeanA;
            Sigma = VarA;
        }

        // ============================================
        // ClippedRMS
        // Plate - plate data
        // NumPlate - Number of stars in plate
        // ClipSigma - clipping sigma
        // MeanRMS - mean RMS star size
        // SigmaRMS - Sigma RMS star size
        // Star sizes are weighted by the square root of the SNR.
        // ============================================
        private static void ClippedRMS(StarStatsType[] Plate, int NumPlate, double ClipSigma, ref double MeanRMS, ref double SigmaRMS)
        {
            double W = 0.0;
            double M = 0.0;
            double Var2 = 0.0;
            double a;
            int loopTo = NumPlate - 1;
            for (int n = 0; n <= loopTo; n++)
            {
                a = Sqrt(Plate[n].SNR);
                W = W + a;
                M = M + a * Plate[n].RMS;
                Var2 = Var2 + a * Pow(Plate[n].RMS, 2.0);
            }
            M = M / W;
            SigmaRMS = Var2 / W - Pow(M, 2.0);
            if (SigmaRMS >= 0.0)
            {
                SigmaRMS = Sqrt(SigmaRMS);
            }
            else
            {
                SigmaRMS = 0.0;
            }

            // Reject and recompute
            double Max = M + ClipSigma * SigmaRMS;
            double Min = M - ClipSigma * SigmaRMS;
            W = 0.0;
            M = 0.0;
            Var2 = 0.0;
            int loopTo1 = NumPlate - 1;
            for (int n = 0; n <= loopTo1; n++)
            {
                if (Plate[n].RMS < Max & Plate[n].RMS > Min)
                {
                    a = Sqrt(Plate[n].SNR);
                    W = W + a;
                    M = M + a * Plate[n].RMS;
                    Var2 = Var2 + a * Pow(Plate[n].RMS, 2.0);
                }
            }
            M = M / W;
            SigmaRMS = Var2 / W - Pow(M, 2.0);
            if (SigmaRMS >= 0.0)
            {
                SigmaRMS = Sqrt(SigmaRMS);
            }
            else
            {
                SigmaRMS = 0.0;
            }
            MeanRMS = M;
        }

        private static void SortBySNR(ref StarStatsType[] Plate, int NumPlate)
        {
            StarStatsType temp;
            long gap;
            long i;
            long j;
            gap = (NumPlate - 1) / 2;
            while (gap != 0L)
            {
                for (i = gap; i <= NumPlate - 1; i++)
                {
                    j = i - gap;
                    if (Plate[j].SNR > Plate[i].SNR)
                    {
                        temp = Plate[j];
                        Plate[j] = Plate[i];
                        Plate[i] = temp;
                        if (gap == 1L)
                        {
                            if (j > 0L)
                            {
                                i = j - 1L;
                            }
                        }
                    }
                }
                gap = (long)Conversion.Int(gap / 1.3d);
            }
            // Reverse order
            var loopTo1 = Conversion.Int(NumPlate / 2.0) - 1.0;
            for (double m = 0.0; m <= loopTo1; m++)
            {
                temp = Plate[(int)Math.Round(m)];
                Plate[(int)Math.Round(m)] = Plate[(int)Math.Round(NumPlate - (m + 1.0))];
                Plate[(int)Math.Round(NumPlate - (m + 1.0))] = temp;
            }
        }
        private static void SortByRMS(ref StarStatsType[] Plate, int NumPlate)
        {
            StarStatsType temp;
            long gap;
            long i;
            long j;
            gap = (NumPlate - 1) / 2;
            while (gap != 0L)
            {
                for (i = gap; i <= NumPlate - 1; i++)
                {
                    j = i - gap;
                    if (Plate[j].RMS > Plate[i].RMS)
                    {
                        temp = Plate[j];
                        Plate[j] = Plate[i];
                        Plate[i] = temp;
                        if (gap == 1L)
                        {
                            if (j > 0L)
                            {
                                i = j - 1L;
                            }
                        }
                    }
                }
                gap = (long)Conversion.Int(gap / 1.3d);
            }
            // Reverse order
            var loopTo1 = Conversion.Int(NumPlate / 2.0) - 1.0;
            for (double m = 0.0; m <= loopTo1; m++)
            {
                temp = Plate[(int)Math.Round(m)];
                Plate[(int)Math.Round(m)] = Plate[(int)Math.Round(NumPlate - (m + 1.0))];
                Plate[(int)Math.Round(NumPlate - (m + 1.0))] = temp;
            }
        }
        public static void SortByTotal(ref StarStatsType[] Plate, int NumPlate)
        {
            StarStatsType temp;
            long gap;
            long i;
            long j;
            gap = (NumPlate - 1) / 2;
            while (gap != 0L)
            {
                for (i = gap; i <= NumPlate - 1; i++)
                {
                    j = i - gap;
                    if (Plate[j].Total > Plate[i].Total)
                    {
                        temp = Plate[j];
                        Plate[j] = Plate[i];
                        Plate[i] = temp;
                        if (gap == 1L)
                        {
                            if (j > 0L)
                            {
                                i = j - 1L;
                            }
                        }
                    }
                }
                gap = (long)Conversion.Int(gap / 1.3d);
            }
            // Reverse order
            var loopTo1 = Conversion.Int(NumPlate / 2.0) - 1.0;
            for (double m = 0.0; m <= loopTo1; m++)
            {
                temp = Plate[(int)Math.Round(m)];
                Plate[(int)Math.Round(m)] = Plate[(int)Math.Round(NumPlate - (m + 1.0))];
                Plate[(int)Math.Round(NumPlate - (m + 1.0))] = temp;
            }
        }

        // ================================================================
        // Function FitLinearOld
        // Fits linear transform to data
        // StarList1() - first data list
        // StarList2() - second data list
        // DistError() - distance error between match points
        // Xform - linear transformation structure
        // Returns the error in fit
        // ================================================================
        private static double FitLinearOld(StarStatsType[] StarList1, StarStatsType[] StarList2, MatchMemberType[] MatchList, int NumMatch, ref TransformType Xform, ref double[] DistError)
        {
            int i;
            int j;
            double x1;
            double Y1;
            double x2;
            double Y2;
            double Nx0 = default;
            double Ny0 = default;
            double Mx0 = default;
            double My0 = default;
            double Mxy0 = default;
            double UV = default;
            double VV = default;
            double NFOV = default;
            double XU = default;
            double YU = default;
            double YV = default;
            double XV = default;
            var Arr = new double[4, 4];
            var Brr = new double[4, 4];
            var Lrr = new double[4];
            var AFStar = new double[4];
            int ka;
            int kb;
            double R;
            double mean = 0.0;
            double PixelScale;
            PixelScale = Sqrt(Pow(Xform.Px / 2.0, 2.0) + Pow(Xform.Py / 2.0, 2.0));
            if (PixelScale == 0.0)
                PixelScale = 1.0;
            int loopTo = NumMatch;
            for (i = 1; i <= loopTo; i++)
            {
                if (MatchList[i].Used)
                {
                    ka = MatchList[i].StarList1Index;
                    kb = MatchList[i].StarList2Index;
                    x1 = StarList1[ka].Xcen;
                    Y1 = StarList1[ka].Ycen;
                    x2 = StarList2[kb].Xcen;
                    Y2 = StarList2[kb].Ycen;
                    x1 = (x1 - Xform.Px / 2.0) / PixelScale;
                    Y1 = (Y1 - Xform.Py / 2.0) / PixelScale;
                    NFOV = NFOV + 1.0;
                    Nx0 = Nx0 + x1;
                    Ny0 = Ny0 + Y1;
                    Mx0 = Mx0 + x1 * x1;
                    My0 = My0 + Y1 * Y1;
                    Mxy0 = Mxy0 + x1 * Y1;
                    XU = XU + x2;
                    YU = YU + Y2;
                    UV = UV + x2 * x1;
                    VV = VV + x2 * Y1;
                    XV = XV + Y2 * x1;
                    YV = YV + Y2 * Y1;
                }
            }
            Brr[1, 1] = Mx0;
            Brr[1, 2] = Mxy0;
            Brr[1, 3] = Nx0;
            Brr[2, 1] = Mxy0;
            Brr[2, 2] = My0;
            Brr[2, 3] = Ny0;
            Brr[3, 1] = Nx0;
            Brr[3, 2] = Ny0;
            Brr[3, 3] = NFOV;
            for (i = 1; i <= 3; i++)
            {
                for (j = 1; j <= 3; j++)
                    Arr[i, j] = Brr[i, j];
            }
            AFStar[1] = UV;
            AFStar[2] = VV;
            AFStar[3] = XU;
            Lrr[1] = XV;
            Lrr[2] = YV;
            Lrr[3] = YU;
            MathLib.MatrixInversion(ref Arr, ref AFStar, 3);
            MathLib.MatrixInversion(ref Brr, ref Lrr, 3);
            Xform.A = AFStar[1];
            Xform.B = AFStar[2];
            Xform.U0 = AFStar[3];
            Xform.C = Lrr[1];
            Xform.D = Lrr[2];
            Xform.V0 = Lrr[3];
            Xform.EpsX = 0.0;
            Xform.EpsY = 0.0;
            R = 0.0;
            NFOV = 0.0;
            int loopTo3 = NumMatch;
            for (i = 1; i <= loopTo3; i++)
            {
                ka = MatchList[i].StarList1Index;
                kb = MatchList[i].StarList2Index;
                x1 = StarList1[ka].Xcen;
                Y1 = StarList1[ka].Ycen;
                x2 = StarList2[kb].Xcen;
                Y2 = StarList2[kb].Ycen;
                TransformCoords(Xform, x1, Y1, ref mean, ref PixelScale);
                DistError[i] = Pow(x2 - mean, 2.0) + Pow(Y2 - PixelScale, 2.0);
                if (MatchList[i].Used)
                {
                    R = R + DistError[i];
                    NFOV = NFOV + 1.0;
                }
                DistError[i] = Sqrt(DistError[i]);
            }
            if (NFOV > 0.0)
                return Sqrt(R / NFOV);
            return 1E+20;
        }


        private static double CoordTransformLSF(StarStatsType[] StarList1, StarStatsType[] Starlist2, MatchMemberType[] MatchList, int NumMatch, ref TransformType Xform, ref double[] DistError, bool EnableDistortion = false)
        {
            // FitError  return value
            double FitError;
            // Index to match lists
            int i;
            int j;
            int k;
            // Star center coordinates
            double X;
            double Y;
            double XCat;
            double YCat;
            // Matrix sums
            double NFOV = 0.0;
            double Nx0 = 0.0;
            double Ny0 = 0.0;
            double Mx0 = 0.0;
            double My0 = 0.0;
            double Mxy0 = 0.0;
            double XU = 0.0;
            double YU = 0.0;
            // Star catalog sums
            double UV = 0.0;
            double VV = 0.0;
            double XV = 0.0;
            double YV = 0.0;
            // Distortion sums
            double UUR4 = 0.0;
            double UR2 = 0.0;
            double UUR2 = 0.0;
            double XUR2 = 0.0;
            double YUR2 = 0.0;
            double VVR4 = 0.0;
            double VR2 = 0.0;
            double VVR2 = 0.0;
            double XVR2 = 0.0;
            double YVR2 = 0.0;
            // Matrix
            var Arr = new double[5, 5];
            var Brr = new double[5, 5];
            // A vector
            var AFStar = new double[5];
            var Lrr = new double[5];
            // Matrix order
            int Order;

            double PixelScale, TotalFitError;
            double U = 0.0;
            double V = 0.0;
            PixelScale = Sqrt(Pow(Xform.Px / 2.0, 2.0) + Pow(Xform.Py / 2.0, 2.0));
            if (PixelScale == 0.0)
                PixelScale = 1.0;
            double pj;
            int loopTo = NumMatch;
            for (i = 1; i <= loopTo; i++)
            {
                if (MatchList[i].Used)
                {
                    j = MatchList[i].StarList1Index;
                    k = MatchList[i].StarList2Index;
                    X = StarList1[j].Xcen;
                    Y = StarList1[j].Ycen;
                    // Normalized plate coordinates
                    X = (X - Xform.Px / 2.0) / PixelScale;
                    Y = (Y - Xform.Py / 2.0) / PixelScale;
                    XCat = Starlist2[k].Xcen;
                    YCat = Starlist2[k].Ycen;
                    pj = Pow(X, 2.0) + Pow(Y, 2.0);
                    NFOV = NFOV + 1.0;
                    Nx0 = Nx0 + X;
                    Ny0 = Ny0 + Y;
                    Mx0 = Mx0 + X * X;
                    My0 = My0 + Y * Y;
                    Mxy0 = Mxy0 + X * Y;
                    XU = XU + XCat;
                    YU = YU + YCat;
                    UV = UV + XCat * X;
                    VV = VV + XCat * Y;
                    XV = XV + YCat * X;
                    YV = YV + YCat * Y;
                    if (EnableDistortion == true)
                    {
                        UUR4 = UUR4 + XCat * XCat * pj * pj;
                        UR2 = UR2 + XCat * pj;
                        UUR2 = UUR2 + XCat * XCat * pj;
                        XUR2 = XUR2 + X * XCat * pj;
                        YUR2 = YUR2 + Y * XCat * pj;
                        VVR4 = VVR4 + YCat * YCat * pj * pj;
                        VR2 = VR2 + YCat * pj;
                        VVR2 = VVR2 + YCat * YCat * pj;
                        XVR2 = XVR2 + X * YCat * pj;
                        YVR2 = YVR2 + Y * YCat * pj;
                    }
                }
            }

            Brr[1, 1] = Mx0;
            Brr[1, 2] = Mxy0;
            Brr[1, 3] = Nx0;
            Brr[2, 1] = Mxy0;
            Brr[2, 2] = My0;
            Brr[2, 3] = Ny0;
            Brr[3, 1] = Nx0;
            Brr[3, 2] = Ny0;
            Brr[3, 3] = NFOV;
            for (i = 1; i <= 3; i++)
            {
                for (j = 1; j <= 3; j++)
                    Arr[i, j] = Brr[i, j];
            }
            if (EnableDistortion == true)
            {
                Arr[1, 4] = XUR2;
                Arr[2, 4] = YUR2;
                Arr[3, 4] = UR2;
                Arr[4, 4] = UUR4;
                Arr[4, 3] = UR2;
                Arr[4, 2] = YUR2;
                Arr[4, 1] = XUR2;
                Brr[1, 4] = XVR2;
                Brr[2, 4] = YVR2;
                Brr[3, 4] = VR2;
                Brr[4, 4] = VVR4;
                Brr[4, 3] = VR2;
                Brr[4, 2] = YVR2;
                Brr[4, 1] = XVR2;
            }
            AFStar[1] = UV;
            AFStar[2] = VV;
            AFStar[3] = XU;
            AFStar[4] = UUR2;
            Lrr[1] = XV;
            Lrr[2] = YV;
            Lrr[3] = YU;
            Lrr[4] = VVR2;

            // Matrix inversion (this is a 3 or 4 order matrix problem)
            if (EnableDistortion == true)
            {
                Order = 4;
            }
            else
            {
                Order = 3;
            }
            MathLib.MatrixInversion(ref Arr, ref AFStar, Order);
            MathLib.MatrixInversion(ref Brr, ref Lrr, Order);

            // Output the linear component of the transform
            Xform.A = AFStar[1];
            Xform.B = AFStar[2];
            Xform.U0 = AFStar[3];
            Xform.C = Lrr[1];
            Xform.D = Lrr[2];
            Xform.V0 = Lrr[3];
            if (EnableDistortion == true)
            {
                Xform.EpsX = AFStar[4];
                Xform.EpsY = Lrr[4];
            }
            else
            {
                Xform.EpsX = 0.0;
                Xform.EpsY = 0.0;
            }

            TotalFitError = 0.0;
            NFOV = 0.0;

            // Compute fit error
            int loopTo3 = NumMatch;
            for (i = 1; i <= loopTo3; i++)
            {
                j = MatchList[i].StarList1Index;
                k = MatchList[i].StarList2Index;
                X = StarList1[j].Xcen;
                Y = StarList1[j].Ycen;
                XCat = Starlist2[k].Xcen;
                YCat = Starlist2[k].Ycen;
                TransformCoords(Xform, X, Y, ref U, ref V);
                DistError[i] = Pow(XCat - U, 2.0) + Pow(YCat - V, 2.0);

                // to compute average distance error
                if (MatchList[i].Used)
                {
                    TotalFitError = TotalFitError + DistError[i];
                    NFOV = NFOV + 1.0;
                }
                DistError[i] = Sqrt(DistError[i]);
            }
            if (NFOV > 0.0)
            {
                FitError = Sqrt(TotalFitError / NFOV);
            }
            else
            {
                FitError = -1E+20;
            }
            XformToGeo(ref Xform);
            return FitError;
        }


        // ==========================================================
        // XformToGeo
        // Computes Geometric properties of transform:
        // Scale, Rotation, Strech, Skew
        // ==========================================================
        private static void XformToGeo(ref TransformType Xform)
        {
            double Det;
            double Beta;
            double Theta;
            double Gamma;
            double T;
            double sinTheta;
            double cosTheta;
            double PixelScale;
            PixelScale = Sqrt(Pow(Xform.Px / 2.0, 2.0) + Pow(Xform.Py / 2.0, 2.0));
            if (PixelScale == 0.0)
                PixelScale = 1.0;
            Det = Sqrt(Pow(Xform.A, 2.0) + Pow(Xform.B, 2.0));
            Beta = (Xform.A * Xform.D - Xform.B * Xform.C) / Pow(Det, 2.0);
            Theta = Math.Atan2(-Xform.B, Xform.A);
            sinTheta = Math.Sin(Theta);
            cosTheta = Math.Cos(Theta);
            if (Math.Abs(sinTheta) > Math.Abs(cosTheta))
            {
                Gamma = (cosTheta - Xform.D / (Det * Beta)) / sinTheta;
            }
            else
            {
                Gamma = (-sinTheta + Xform.C / (Det * Beta)) / cosTheta;
            }

            // Results
            Xform.Alfa = Det / PixelScale;
            Xform.Beta = Beta;
            Xform.Gamma = Gamma;
            Xform.Theta = Theta;
            Xform.Scale = 1.0d / Xform.Alfa;
            Xform.Stretch = Math.Abs(Math.Abs(Beta) - 1.0d);
            Xform.Skew = Math.Abs(Gamma);

            // Rotation...X axis is zero
            T = -Xform.Theta * 180.0d / Math.PI;
            if (Beta < 0.0d)
            {
                T += 180.0d;
                T = -T;
            }
            MathLib.DeSpin0To360(ref T);
            Xform.Rotation = T;
        }

        // ==========================================================
        // TransformCoords
        // Transforms from screen pixels to plate pixels
        // Using the given tranformation
        // Input parms X and Y are the coordinates to be transformed
        // Output parms U and V are the transformed coordinates
        // ==========================================================
        public static void TransformCoords(TransformType Xform, double X, double Y, ref double U, ref double V)
        {
            double D = Sqrt(Pow(Xform.Px / 2.0, 2.0) + Pow(Xform.Py / 2.0, 2.0));
            if (D == 0.0)
                D = 1.0;
            double R;
            double xp = (X - Xform.Px / 2.0) / D;
            double yp = (Y - Xform.Py / 2.0) / D;

            // Radial distortion
            R = Pow(xp, 2.0) + Pow(yp, 2.0);
            xp = xp / (1 - Xform.EpsX * R);
            yp = yp / (1 - Xform.EpsY * R);
            U = Xform.A * xp + Xform.B * yp + Xform.U0;
            V = Xform.C * xp + Xform.D * yp + Xform.V0;
        }

        // ==========================================================
        // TransformCoordsInverse
        // Transforms from plate pixels to screen pixels
        // Using the given tranformation
        // Input parms U and V are the coordinates to be transformed
        // Output parms X and Y are the transformed coordinates
        // ==========================================================
        public static void TransformCoordsInverse(TransformType Xform, double U, double V, ref double X, ref double Y)
        {
            double N;
            double N1;
            double N2;
            double N3;
            double N4;
            double D = Sqrt(Pow(Xform.Px / 2.0, 2.0) + Pow(Xform.Py / 2.0, 2.0));
            if (D == 0.0)
                D = 1.0;
            double R;
            N = Xform.A * Xform.D - Xform.C * Xform.B;
            if (N != 0.0)
            {
                N1 = (Xform.D * (U - Xform.U0) - Xform.B * (V - Xform.V0)) / N;
                N2 = (-Xform.C * (U - Xform.U0) + Xform.A * (V - Xform.V0)) / N;
            }
            else
            {
                N1 = 0.0;
                N2 = 0.0;
            }


            // Distortion assuming zero distortion to first cut
            R = Pow(N1, 2.0) + Pow(N2, 2.0);
            N3 = N1 * (1 - Xform.EpsX * R);
            N4 = N2 * (1 - Xform.EpsY * R);

            // Recalculate distortion
            R = Pow(N3, 2.0) + Pow(N4, 2.0);
            N3 = N1 * (1 - Xform.EpsX * R);
            N4 = N2 * (1 - Xform.EpsY * R);
            X = N3 * D + Xform.Px / 2.0;
            Y = N4 * D + Xform.Py / 2.0;
        }

        // ======================================================
        // ExtractStarsOldVersion
        // ======================================================
        private void ExtractStarsOldVersion(ImageLib.ImageType Im, ref PlateListType PlateList)
        {
            double AveA = default;
            double SigA = default;

            // Find regions of stars
            double Sig;
            int[,] Regions;
            int NumRegions = default;
            var RegionStats = new ImageLib.RegionStatsType[2];
            int i;
            int StarNum = default;
            double IStart;
            double IEnd;
            double JStart;
            double JEnd;
            ImageLib.ImageType Im1; // background reduced image

            var tempLoc1 = default(ImageLib.ImageType);
            ImageLib.LargeMedianFilter(ref Im, ref tempLoc1, 20, 50.0, true); // Background subtract
            Im1 = tempLoc1;
            int N1 = Im1.N1;
            int N2 = Im1.N2;
            IStart = N1 * EdgeExclude;
            IEnd = N1 - (IStart + 1d);
            JStart = N2 * EdgeExclude;
            JEnd = N2 - (JStart + 1d);
            Regions = new int[N1 - 1 + 1, N2 - 1 + 1];
            ClippedImageStats(Im1, 3.0, EdgeExclude, ref AveA, ref SigA);

            // Set threshold  to 2.5 sigma above background
            Sig = AveA + 2.5 * SigA;
            ImageLib.FindRegions(ref Im1.Data, (float)Sig, ref Regions, ref NumRegions);
            ImageLib.RegionStats(ref Im1.Data, ref Regions, NumRegions, ref RegionStats);

            // Convert region stats into a StarStatsType array
            PlateList.Plate = new StarStatsType[NumRegions + 1];
            int loopTo = NumRegions;
            for (i = 1; i <= loopTo; i++)
            {
                if (RegionStats[i].NumPix >= MinStarSizePixels)
                {
                    if (RegionStats[i].Xcen > IStart & RegionStats[i].Xcen < IEnd & RegionStats[i].Ycen > JStart & RegionStats[i].Ycen < JEnd)
                    {
                        Sig = RegionStats[i].Total / (Math.Sqrt(RegionStats[i].NumPix) * SigA);
                        if (Sig > MinSNR & RegionStats[i].RMS > 0.7 & RegionStats[i].RMS < 15d)
                        {
                            PlateList.Plate[StarNum].Total = RegionStats[i].Total;
                            PlateList.Plate[StarNum].Xcen = RegionStats[i].Xcen;
                            PlateList.Plate[StarNum].Ycen = RegionStats[i].Ycen;
                            PlateList.Plate[StarNum].SNR = Sig;
                            PlateList.Plate[StarNum].RMS = RegionStats[i].RMS;
                            StarNum = StarNum + 1;
                        }
                    }
                }
            }
            PlateList.NumPlate = StarNum;

            // Sort by total
            SortByTotal(ref PlateList.Plate, PlateList.NumPlate);
            if (PlateList.NumPlate > MaxStars)
                PlateList.NumPlate = MaxStars;
            ClippedRMS(PlateList.Plate, PlateList.NumPlate, 2.0, ref PlateList.WRMS, ref AveA);

            // Step to remove close pairs
            var Remove = new bool[1001];
            double MinDist = Pow(3.0 * PlateList.WRMS, 2.0);
            int loopTo1 = PlateList.NumPlate - 1;
            for (int n = loopTo1; n >= 1; n += -1)
            {
                int loopTo2 = n - 1;
                for (int m = loopTo2; m >= 0; m += -1)
                {
                    Sig = Pow(PlateList.Plate[n].Xcen - PlateList.Plate[m].Xcen, 2.0) + Pow(PlateList.Plate[n].Ycen - PlateList.Plate[m].Ycen, 2.0);
                    if (Sig < MinDist)
                        Remove[n] = true;
                }
            }

            int temp = 0;
            int loopTo3 = PlateList.NumPlate - 1;
            for (int n = 0; n <= loopTo3; n++)
            {
                if (!Remove[n])
                {
                    PlateList.Plate[temp] = PlateList.Plate[n];
                    temp++;
                }
            }
            PlateList.NumPlate = temp;

            // Do preliminary aperture photometry and remove bad stars
            double SizeD = 3.3d * PlateList.WRMS;
            double BR0 = SizeD + 2.5;
            double BR1 = BR0 + 2.5;
            PlateList.ApRad = SizeD;
            PlateList.BG1Rad = BR0;
            PlateList.BG2Rad = BR1;
            int loopTo4 = PlateList.NumPlate - 1;
            int m2;
            for (m2 = 0; m2 <= loopTo4; m2++)
                AperturePhotometry(PlateList.Plate[m2].Xcen, PlateList.Plate[m2].Ycen, SizeD, BR0, BR1, Im, ref PlateList.Plate[m2], false);
            SortByTotal(ref PlateList.Plate, PlateList.NumPlate);
            temp = 0;
            int loopTo5 = PlateList.NumPlate - 1;
            for (m2 = 0; m2 <= loopTo5; m2++)
            {
                if (PlateList.Plate[m2].SNR >= MinSNR & PlateList.Plate[m2].AR < MaxAspectRatio & PlateList.Plate[m2].RMS > MinStarSizeRMS)
                {
                    PlateList.Plate[temp] = PlateList.Plate[m2];
                    temp++;
                }
            }
            PlateList.NumPlate = temp;
            ClippedRMS(PlateList.Plate, PlateList.NumPlate, 2.0, ref PlateList.WRMS, ref AveA);

            // Do ap phot again, with new star sizes
            SizeD = 3.3d * PlateList.WRMS;
            BR0 = SizeD + 2.5;
            BR1 = BR0 + 2.5;
            PlateList.ApRad = SizeD;
            PlateList.BG1Rad = BR0;
            PlateList.BG2Rad = BR1;
            int loopTo6 = PlateList.NumPlate - 1;
            for (m2 = 0; m2 <= loopTo6; m2++)
                AperturePhotometry(PlateList.Plate[m2].Xcen, PlateList.Plate[m2].Ycen, SizeD, BR0, BR1, Im, ref PlateList.Plate[m2], false);

            // .. repeat removal of bad outliers
            temp = 0;
            int loopTo7 = PlateList.NumPlate - 1;
            for (m2 = 0; m2 <= loopTo7; m2++)
            {
                if (PlateList.Plate[m2].SNR >= MinSNR & PlateList.Plate[m2].AR < MaxAspectRatio & PlateList.Plate[m2].RMS > MinStarSizeRMS)
                {
                    PlateList.Plate[temp] = PlateList.Plate[m2];
                    temp++;
                }
            }
            PlateList.NumPlate = temp;
            ClippedRMS(PlateList.Plate, PlateList.NumPlate, 2.0, ref PlateList.WRMS, ref AveA);
        }

        // =========================================================================
        // AperturePhotometry
        // X, Y - center
        // ApRad - aperture
        // BGRad0 - background inner radius
        // BGRad1 - background outer radius
        // ImData() - image data
        // Stats - returned star stats
        // =========================================================================
        public static void AperturePhotometry(double X, double Y, double ApRad, double BGRad0, double BGRad1, ImageLib.ImageType ImData, ref StarStatsType Stats, bool RemoveBGGrad = false)
        {
            int i;
            int j;
            int n;
            int IStart;
            int IEnd;
            int JStart;
            int JEnd;
            double CD;
            double R;
            double R2;
            double BGLevel;
            double BGTotal;
            double BGTotal2;
            double BGVar;
            double XC;
            double YC;
            double Total;
            double Mx;
            double My;
            double Mxy;
            double Mrx2;
            double Mry2;
            double Mrx3;
            double Mry3;
            double Mx2 = 0.0;
            double My2 = 0.0;
            double M = 0.0;
            double Mx3 = 0.0;
            double My3 = 0.0;
            double Max;
            double MaxY;
            double Test;
            double Parm0;
            double Parm1;
            double Parm1X;
            double S;
            double Sr2;
            double Sr4;
            double SLr2;
            double Det;
            double Slope;
            double Intercept = 0.0;
            double Sigma;
            double Fwhm = 0.0;
            double Alfa0;
            double Alfa;
            int N1;
            int N2;

            XC = X;
            YC = Y;
            // Image size
            N1 = ImData.N1;
            N2 = ImData.N2;
            // Background sample points for gradient fit
            var BGx = new double[10001];
            var BGy = new double[10001];
            var BGData = new double[10001];
            int NumBG = 0;
            double[] BGParm = new double[11];

            // Get background levels
            IStart = (int)Math.Round(Math.Max(0.0, Math.Round(XC - (BGRad1 + 0.5))));
            IEnd = (int)Math.Round(Math.Min((double)N1 - 1, Math.Round(XC + (BGRad1 + 0.5))));
            JStart = (int)Math.Round(Math.Max(0.0, Math.Round(YC - (BGRad1 + 0.5))));
            JEnd = (int)Math.Round(Math.Min((double)N2 - 1, Math.Round(YC + (BGRad1 + 0.5))));
            n = 0;
            BGTotal = 0.0;
            BGTotal2 = 0.0;
            for (i = IStart; i <= IEnd; i++)
            {
                for (j = JStart; j <= JEnd; j++)
                {
                    R = Sqrt(Pow(XC - i, 2.0) + Pow(YC - j, 2.0));

                    // Inside the background annulus
                    if (R <= BGRad1 & R > BGRad0)
                    {
                        CD = ImData.Data[i, j];
                        n = n + 1;
                        BGTotal = BGTotal + CD;
                        BGTotal2 = BGTotal2 + Pow(CD, 2.0);
                        if (RemoveBGGrad)
                        {
                            BGx[NumBG] = i;
                            BGy[NumBG] = j;
                            BGData[NumBG] = CD;
                            NumBG = NumBG + 1;
                        }
                    }
                }
            }
            BGLevel = BGTotal / n;
            BGVar = Sqrt(BGTotal2 / n - Pow(BGLevel, 2.0));
            Stats.BGAve = BGLevel;
            Stats.BGSig = BGVar;

            // Assume 2nd order bipoly surface is the background gradient
            // This uses only the background sample points to find it.
            // It then can subtract this background gradient on a pixel by pixel basis
            if (RemoveBGGrad)
                MathLib.BiPolyFit(BGx, BGy, BGData, NumBG, ref BGParm, 2);

            // Star aperture
            IStart = (int)Math.Round(Math.Max(0.0, Math.Round(XC - (ApRad + 0.5))));
            IEnd = (int)Math.Round(Math.Min((double)N1 - 1, Math.Round(XC + (ApRad + 0.5))));
            JStart = (int)Math.Round(Math.Max(0.0, Math.Round(YC - (ApRad + 0.5))));
            JEnd = (int)Math.Round(Math.Min((double)N2 - 1, Math.Round(YC + (ApRad + 0.5))));

            // Find star total and star centroid (as first moment)
            Total = 0.0;
            Mx = 0.0;
            My = 0.0;
            for (i = IStart; i <= IEnd; i++)
            {
                for (j = JStart; j <= JEnd; j++)
                {
                    R = Sqrt(Pow(XC - i, 2.0) + Pow(YC - j, 2.0));
                    if (R <= ApRad)
                    {
                        CD = ImData.Data[i, j];
                        if (!RemoveBGGrad)
                        {
                            CD -= BGLevel;
                        }
                        else
                        {
                            CD -= MathLib.BipolySurface(ref BGParm, 2, i, j);
                        }
                        Total = Total + CD;
                        Mx = Mx + CD * i;
                        My = My + CD * j;
                    }
                }
            }
            if (Total > 0d)
            {
                XC = Mx / Total;
                YC = My / Total;
            }
            else
            {
                XC = 0d;
                YC = 0d;
            }

            // Not off the edge
            if (XC > N1)
                XC = N1;
            if (YC > N2)
                YC = N2;
            if (XC < 0d)
                XC = 0d;
            if (YC < 0d)
                YC = 0d;

            // Save total and centroid
            Stats.Xcen = XC;
            Stats.Ycen = YC;
            Stats.Total = Total;

            // Second and third moments around the centroid
            n = 0;
            Total = 0.0;
            Mrx2 = 0.0;
            Mry2 = 0.0;
            Mxy = 0.0;
            Mrx3 = 0.0;
            Mry3 = 0.0;
            MaxY = 0.0;
            for (i = IStart; i <= IEnd; i++)
            {
                for (j = JStart; j <= JEnd; j++)
                {
                    R = Sqrt(Pow(XC - i, 2.0) + Pow(YC - j, 2.0));
                    if (R <= ApRad)
                    {
                        CD = ImData.Data[i, j];
                        MaxY = Math.Max(MaxY, CD);
                        if (!RemoveBGGrad)
                        {
                            CD -= BGLevel;
                        }
                        else
                        {
                            CD -= MathLib.BipolySurface(ref BGParm, 2, i, j);
                        }
                        Total = Total + CD;
                        Mrx2 = Mrx2 + CD * Pow(i - XC, 2.0);
                        Mry2 = Mry2 + CD * Pow(j - YC, 2.0);
                        Mxy = Mxy + CD * (i - XC) * (j - YC);
                        Mrx3 = Mrx3 + CD * (i - XC) * (Pow(i - XC, 2.0) + Pow(j - YC, 2.0));
                        Mry3 = Mry3 + CD * (j - YC) * (Pow(i - XC, 2.0) + Pow(j - YC, 2.0));
                        n = n + 1;
                    }
                }
            }
            if (Total > 0)
            {
                Mx2 = Mrx2 / Total;
                My2 = Mry2 / Total;
                M = Mxy / Total;
                Mx3 = Mrx3 / Total;
                My3 = Mry3 / Total;
                if (Mx2 + My2 > 0.0)
                {
                    Mx3 = Mx3 / (Pow(Mx2 + My2, 1.5));
                    My3 = My3 / (Pow(Mx2 + My2, 1.5));
                }
                else
                {
                    Mx3 = 0.0;
                    My3 = 0.0;
                }
            }
            Max = Mx2 + My2;
            if (Max > 0.0)
            {
                Stats.RMS = Sqrt((Mx2 + My2) / 2.0);
            }
            else
            {
                Stats.RMS = 0d;
            }

            // Signal to noise ratio
            if (n > 0 & BGVar > 0.0)
            {
                Stats.SNR = Stats.Total / (Sqrt(n) * BGVar);
            }
            else
            {
                Stats.SNR = 0d;
            }
            if (BGVar == 0.0)
                Stats.SNR = 100d;

            // elongation
            Parm0 = Atan2(2.0 * M, Mx2 - My2) / 2.0;
            Parm1 = Mx2 * Pow(Cos(Parm0), 2.0) + My2 * Pow(Sin(Parm0), 2.0) + 2.0 * M * Sin(Parm0) * Cos(Parm0);
            Parm1X = My2 * Pow(Cos(Parm0), 2.0) + Mx2 * Pow(Sin(Parm0), 2.0) - 2.0 * M * Sin(Parm0) * Cos(Parm0);
            if (Parm1 > 0.0 & Parm1X > 0.0)
            {
                Test = Sqrt(Parm1 / Parm1X);
            }
            else
            {
                Test = 0.0;
            }
            Stats.AR = Test;
            Stats.Theta = Parm0;
            Stats.U2 = Parm1;
            Stats.V2 = Parm1X;
            Stats.X2 = Mx2;
            Stats.Y2 = My2;
            Stats.Xy = M;
            Stats.R2x = Mx3;
            Stats.R2y = My3;
            Stats.Max = MaxY;

            IStart = (int)Math.Round(Math.Max(0.0, Math.Round(XC - (ApRad + 0.5))));
            IEnd = (int)Math.Round(Math.Min((double)N1 - 1, Math.Round(XC + (ApRad + 0.5))));
            JStart = (int)Math.Round(Math.Max(0.0, Math.Round(YC - (ApRad + 0.5))));
            JEnd = (int)Math.Round(Math.Min((double)N2 - 1, Math.Round(YC + (ApRad + 0.5))));

            // Gaussian FWHM from a linear fit of log(intensity) against r^2
            S = 0.0;
            Sr2 = 0.0;
            Sr4 = 0.0;
            SLr2 = 0.0;
            n = 0;
            for (i = IStart; i <= IEnd; i++)
            {
                for (j = JStart; j <= JEnd; j++)
                {
                    R2 = Pow(XC - i, 2.0) + Pow(YC - j, 2.0);
                    R = Sqrt(R2);
                    if (R <= ApRad)
                    {
                        CD = ImData.Data[i, j];
                        if (!RemoveBGGrad)
                        {
                            CD -= BGLevel;
                        }
                        else
                        {
                            CD -= MathLib.BipolySurface(ref BGParm, 2, i, j);
                        }
                        if (CD > 0.1 * (MaxY - BGLevel))
                        {
                            CD = Log(CD);
                            n = n + 1;
                            S = S + CD;
                            Sr2 = Sr2 + R2;
                            Sr4 = Sr4 + R2 * R2;
                            SLr2 = SLr2 + CD * R2;
                        }
                    }
                }
            }
            Slope = 0.0;
            Det = Sr2 * Sr2 - n * Sr4;
            if (Det != 0.0)
                Slope = (Sr2 * S - n * SLr2) / Det;
            Sigma = 0.0;
            if (Slope < 0.0)
                Sigma = Sqrt(-1.0 / (2.0 * Slope));
            Stats.FWHMGauss = 2.35 * Sigma;

            // FWHM, Moffat profile
            Alfa = 2.5d;
            Alfa0 = 1.0d / Alfa;
            S = 0.0;
            Sr2 = 0.0;
            Sr4 = 0.0;
            SLr2 = 0.0;
            n = 0;
            for (i = IStart; i <= IEnd; i++)
            {
                for (j = JStart; j <= JEnd; j++)
                {
                    R2 = Pow(XC - i, 2.0) + Pow(YC - j, 2.0);
                    R = Sqrt(R2);
                    if (R <= ApRad) // if in aperture...
                    {
                        CD = ImData.Data[i, j];
                        if (!RemoveBGGrad)
                        {
                            CD -= BGLevel;
                        }
                        else
                        {
                            CD -= MathLib.BipolySurface(ref BGParm, 2, i, j);
                        }
                        if (CD > 0.1 * (MaxY - BGLevel) & CD > 3 * BGVar)
                        {
                            CD = Pow(MaxY / CD, Alfa0);
                            n = n + 1;
                            S = S + CD;
                            Sr2 = Sr2 + R2;
                            Sr4 = Sr4 + R2 * R2;
                            SLr2 = SLr2 + CD * R2;
                        }
                    }
                }
            }
            Slope = 0.0;
            Det = Sr2 * Sr2 - n * Sr4;
            if (Det != 0.0)
                Slope = (Sr2 * S - n * SLr2) / Det;
            if (n > 0)
                Intercept = (S - Slope * Sr2) / n;
            if (Intercept != 0.0)
                Slope = Slope / Intercept;
            if (Slope > 0.0)
                Fwhm = Pow(1.0 / Slope, 0.5); // characteristic radius of the Moffat profile
            Stats.FWHMmoff = Fwhm * 2d * Pow((Pow(2, Alfa0) - 1), 0.5);
        }


        // =======================================================================================================================
        // AperturePhotometryAuto
        // Performs aperture photometry, then repeats it with the aperture sized from the measured RMS star size until
        // the size settles.  The ImData is the image being analyzed. The stats are returned in the Stats struct.
        // =======================================================================================================================
        public static void AperturePhotometryAuto(double X, double Y, ref double ApRad, ref double BGRad0, ref double BGRad1, ImageLib.ImageType ImData, ref StarStatsType Stats, bool RemoveBGGrad = false)
        {
            BGRad0 = ApRad + 2.5;
            BGRad1 = BGRad0 + 2.5;
            int i = 0;
            AperturePhotometry(X, Y, ApRad, BGRad0, BGRad1, ImData, ref Stats, false);
            if (Stats.RMS > 0.5 & Stats.RMS < 10d & Stats.SNR >= 3d)
            {
                for (double RMSA = 1.0d; RMSA > 0.1 & i < 6 & Stats.SNR >= 3d; i++)
                {
                    ApRad = Stats.RMS * 3.3;
                    if (ApRad < 2.5)
                        ApRad = 2.5;
                    if (ApRad > 150.0d)
                        ApRad = 150.0d;
                    BGRad0 = ApRad + 2.5;
                    BGRad1 = BGRad0 + 2.5;
                    RMSA = Stats.RMS;
                    AperturePhotometry(X, Y, ApRad, BGRad0, BGRad1, ImData, ref Stats, RemoveBGGrad);
                    RMSA = Math.Abs(Stats.RMS - RMSA);
                }
            }
        }

        // ===============================================================================
        // TransformPlateToJ2000
        // Transforms a point in plate coords (X, Y) to celestial coordinates RA and Dec
        // Xform - transformation structure (assumes projection has been set)
        // X, Y - X & Y plate coords
        // RA - Right ascension
        // Dec - Declination
        // ===============================================================================
        public static void TransformPlateToJ2000(TransformType Xform, double X, double Y, ref double RA, ref double Dec)
        {
            // Create a projection
            var P = new Projection(true);
            P.SetScreen(0.0d, 0.0d, 1.0d);
            P.SetProjectionJ2000(Xform.RACen, Xform.DecCen, 0.0d);
            double U = 0.0;
            double V = 0.0;
            double XP;
            double YP;
            if (Xform.NumCoef == 9)
            {
                // 9 coefficients uses polynomial function to map
                // Compute normalized coordinates
                double D = Sqrt(Pow(Xform.Px, 2.0) + Pow(Xform.Py, 2.0)) / 2.0;
                XP = X / D;
                YP = Y / D;
                U = MathLib.BipolySurface(ref Xform.UCoef, 9, XP, YP);
                V = MathLib.BipolySurface(ref Xform.VCoef, 9, XP, YP);
            }
            else
            {
                // Linear transform to map
                TransformCoords(Xform, X, Y, ref U, ref V);
            }

            // Convert from X, Y to RA & Dec
            P.ScreenToJ2000(U, V, ref RA, ref Dec);
        }

        // ===============================================================================
        // TransformJ2000ToPlate
        // Transforms from celestial coordinates in J2000 to X & Y plate coords
        // Xform - transform structure
        // RA - right ascension (J2000)
        // Dec - declination (J2000)
        // X - plate X coordinate
        // Y - plate Y coordinate
        // ===============================================================================
        public static bool TransformJ2000ToPlate(TransformType Xform, double RA, double Dec, ref double X, ref double Y)
        {
            double AD;
            double XA;
            double U;
            double V;
            double D;

            var Proj = new Projection(true);
            Proj.SetScreen(0.0d, 0.0d, 1.0d);
            Proj.SetProjectionJ2000(Xform.RACen, Xform.DecCen, 0.0d);
            bool Valid = false;
            MathLib.Vect2 tempLoc = Proj.J2000ToScreen(RA, Dec, ref Valid);
            U = tempLoc.X;
            V = tempLoc.Y;
            if (Valid)
                if (Xform.NumCoef == 9)
                {
                    // 9 coefficients uses polynomial function to map
                    D = Sqrt(Pow(Xform.Px, 2.0) + Pow(Xform.Py, 2.0)) / 2.0;
                    XA = MathLib.BipolySurface(ref Xform.XCoef, 9, U, V);
                    AD = MathLib.BipolySurface(ref Xform.YCoef, 9, U, V);
                    X = XA * D;
                    Y = AD * D;
                }
                else
                {
                    // Linear transform to map
                    TransformCoordsInverse(Xform, U, V, ref X, ref Y);
                }
            return Valid;
        }

        // ============================================================================================================
        // ExtractStars
        // Main star extraction routine, finds star regions in the background subtracted image, removes
        // objects that are not star like and calls aperture photometry to compute star stats.
        // ============================================================================================================
        public static void ExtractStars(ref ImageLib.ImageType Im, ref PlateListType PlateList, bool DoAperturePhotometry = true)
        {
            // Find regions of stars
            double Sig;
            int[,] Regions;
            int NumRegions = 0;
            ImageLib.RegionStatsType[] RegionStats = new ImageLib.RegionStatsType[2];
            int i;
            int m2;
            int StarNum = 0;
            double IStart;
            double IEnd;
            double JStart;
            double JEnd;
            double AveA = 0;
            double SigA = 0;
            ImageLib.ImageType Im1 = default(ImageLib.ImageType); // background reduced image
            double SizeD;
            double BR0;
            double BR1;
            int StartIndex;
            int EndIndex;
            double Count = 0.0;
            double SumRMS = 0.0;
            double SumRMS2 = 0.0;
            double RMSAvg;
            double RMSDev;
            double Upper;
            double Lower;
            double Parm0;
            double Parm1;
            double Parm1X;
            double Sx2;
            double Sy2;
            double Sxy;
            double AR;
            double CloseRad;
            double CloseRad2;
            double MinDistVal;
            double W;
            double TotalW;
            int Max;
            bool[] Bad;
            StarStatsType[] Hit;
            KillPlateSolve = false;
            Stopwatch sw = Stopwatch.StartNew();

            ExtractionInProgressEvent?.Invoke("Subtracting background");
            ImageLib.GetMonochrome(ref Im);
            ImageLib.GetHistogramAuto(ref Im);
            ImageLib.SetAutoLevels(ref Im, 1, 20.0d); // Set image levels
            ImageLib.LargeMedianFilter(ref Im, ref Im1, 16, 50.0, true); // Background subtraction
            PlateList.AveBG = Im1.AveBG;
            int N1 = Im1.N1;
            int N2 = Im1.N2;
            PlateList.Px = N1;
            PlateList.Py = N2;
            IStart = N1 * EdgeExclude;
            IEnd = N1 - (IStart + 1.0d);
            JStart = N2 * EdgeExclude;
            JEnd = N2 - (JStart + 1.0d);
            Regions = new int[N1 - 1 + 1, N2 - 1 + 1];
            ClippedImageStats(Im1, 3.0, EdgeExclude, ref AveA, ref SigA); // Image statistics

            // Set threshold  to 2.5 sigma above background
            Sig = AveA + 2.5 * SigA;

            ExtractionInProgressEvent?.Invoke("Finding regions");
            ImageLib.FindRegions(ref Im1.Data, (float)Sig, ref Regions, ref NumRegions); // Find stars
            ImageLib.RegionStats(ref Im1.Data, ref Regions, NumRegions, ref RegionStats); // Stats for found star areas

            // Convert region stats into a StarStatsType array
            PlateList.Plate = new StarStatsType[NumRegions + 1];
            ExtractionInProgressEvent?.Invoke("Analyzing regions");
            int loopTo = NumRegions;
            for (i = 1; i <= loopTo; i++)
            {
                if (KillPlateSolve) return;
                if (RegionStats[i].NumPix < MinStarSizePixels) continue; // minimum star size
                if (!(RegionStats[i].Xcen > IStart & RegionStats[i].Xcen < IEnd & RegionStats[i].Ycen > JStart & RegionStats[i].Ycen < JEnd)) continue; //  accept only stars away from the edges
                Sig = RegionStats[i].Total / (Sqrt(RegionStats[i].NumPix) * SigA);
                if (!(Sig > MinSNR & RegionStats[i].RMS > MinStarSizeRMS)) continue; // accept only if above limits
                PlateList.Plate[StarNum].Total = RegionStats[i].Total;
                PlateList.Plate[StarNum].Xcen = RegionStats[i].Xcen;
                PlateList.Plate[StarNum].Ycen = RegionStats[i].Ycen;
                PlateList.Plate[StarNum].SNR = Sig;
                PlateList.Plate[StarNum].RMS = RegionStats[i].RMS;
                PlateList.Plate[StarNum].Sx2 = RegionStats[i].Sx2;
                PlateList.Plate[StarNum].Sy2 = RegionStats[i].Sy2;
                PlateList.Plate[StarNum].Sxy = RegionStats[i].Sxy;
                PlateList.Plate[StarNum].N = RegionStats[i].NumPix;
                PlateList.Plate[StarNum].Max = RegionStats[i].Max;
                StarNum = StarNum + 1;
            }
            PlateList.NumPlate = StarNum;

            // Sort by total
            SortByTotal(ref PlateList.Plate, PlateList.NumPlate);
            if (PlateList.NumPlate > MaxStars)
                PlateList.NumPlate = MaxStars;

            // Find out the orientation of the ellipse fit of the star profile and record it in PlateList
            int loopTo1 = PlateList.NumPlate - 1;
            for (i = 0; i <= loopTo1; i++)
            {
                Sx2 = PlateList.Plate[i].Sx2;
                Sy2 = PlateList.Plate[i].Sy2;
                Sxy = PlateList.Plate[i].Sxy;
                Parm0 = Atan2(2.0 * Sxy, Sx2 - Sy2) / 2.0;
                Parm1 = Sx2 * Pow(Cos(Parm0), 2.0) + Sy2 * Pow(Sin(Parm0), 2.0) + 2.0 * Sxy * Sin(Parm0) * Cos(Parm0);
                Parm1X = Sy2 * Pow(Cos(Parm0), 2.0) + Sx2 * Pow(Sin(Parm0), 2.0) - 2.0 * Sxy * Sin(Parm0) * Cos(Parm0);
                if (Parm1 > 0.0d & Parm1X > 0.0d)
                {
                    AR = Sqrt(Parm1 / Parm1X);
                }
                else
                {
                    AR = 0.0d;
                }
                PlateList.Plate[i].U2 = Parm1;
                PlateList.Plate[i].V2 = Parm1X;
                PlateList.Plate[i].AR = AR;
                PlateList.Plate[i].Theta = Parm0;
            }

            // Use the middle of the list (skip brightest and faintest stars) for size statistics
            EndIndex = (int)Math.Round(PlateList.NumPlate * 0.8);
            if (PlateList.NumPlate < 16) EndIndex = PlateList.NumPlate;
            StartIndex = (int)Math.Round(PlateList.NumPlate * 0.2);
            if (PlateList.NumPlate < 12) StartIndex = 0;
            for (i = StartIndex; i <= EndIndex - 1; i++)
            {
                SumRMS = SumRMS + PlateList.Plate[i].RMS;
                SumRMS2 = SumRMS2 + Pow(PlateList.Plate[i].RMS, 2.0);
                Count = Count + 1.0;
            }
            RMSDev = Sqrt(SumRMS2 / Count - Pow(SumRMS, 2.0) / Pow(Count, 2.0));
            RMSAvg = SumRMS / Count;

            // Size limits
            Upper = RMSAvg + 1000.0d * RMSDev;
            Lower = RMSAvg - 3.0d * RMSDev;
            StarNum = -1;  // end index of list to return
            int loopTo4 = PlateList.NumPlate - 1;
            for (i = 0; i <= loopTo4; i++)
            {
                if (!(PlateList.Plate[i].RMS <= Upper & PlateList.Plate[i].RMS > Lower & PlateList.Plate[i].SNR > MinSNR)) // keep only stars inside the limits
                    continue;
                StarNum = StarNum + 1;
                PlateList.Plate[StarNum] = PlateList.Plate[i];
            }
            PlateList.NumPlate = StarNum + 1;

            // Repeat the statistics with the reduced list
            EndIndex = (int)Math.Round(PlateList.NumPlate * 0.8);
            if (PlateList.NumPlate < 16) EndIndex = PlateList.NumPlate;
            StartIndex = (int)Math.Round(PlateList.NumPlate * 0.2);
            if (PlateList.NumPlate < 12) StartIndex = 0;
            for (i = StartIndex; i <= EndIndex - 1; i++)
            {
                SumRMS = SumRMS + PlateList.Plate[i].RMS;
                SumRMS2 = SumRMS2 + Pow(PlateList.Plate[i].RMS, 2.0);
                Count = Count + 1.0;
            }
            RMSDev = Sqrt(SumRMS2 / Count - Pow(SumRMS, 2.0) / Pow(Count, 2.0));
            RMSAvg = SumRMS / Count;
            Upper = RMSAvg + 1000.0d * RMSDev;
            Lower = RMSAvg - 3.0d * RMSDev;

            StarNum = -1;  // end index of list to return
            int loopTo5 = PlateList.NumPlate - 1;
            for (i = 0; i <= loopTo5; i++)
            {
                if (!(PlateList.Plate[i].RMS <= Upper & PlateList.Plate[i].RMS > Lower & PlateList.Plate[i].SNR > MinSNR & PlateList.Plate[i].Sx2 + PlateList.Plate[i].Sy2 > Pow(MinStarSizeRMS, 2.0))) // keep only stars inside the limits
                    continue;
                StarNum = StarNum + 1;
                PlateList.Plate[StarNum] = PlateList.Plate[i];
            }
            PlateList.NumPlate = StarNum + 1;
            if (KillPlateSolve) return;
            Hit = new StarStatsType[PlateList.NumPlate + 1];

            // Perform aperture photometry
            if (DoAperturePhotometry == true)
            {
                int loopTo6 = PlateList.NumPlate - 1;
                for (i = 0; i <= loopTo6; i++)
                {
                    SizeD = 3.0d * PlateList.Plate[i].RMS;
                    if (SizeD < 3.0d)
                        SizeD = 3.0d;
                    BR0 = SizeD + 2.0;
                    BR1 = BR0 + 1.5;
                    AperturePhotometry(PlateList.Plate[i].Xcen, PlateList.Plate[i].Ycen, SizeD, BR0, BR1, Im, ref Hit[i], false);
                    PlateList.Plate[i] = Hit[i];
                }
            }

            // Keep stars above the SNR limit
            StarNum = -1;
            int loopTo7 = PlateList.NumPlate - 1;
            for (i = 0; i <= loopTo7; i++)
            {
                if (PlateList.Plate[i].SNR > MinSNR)
                {
                    StarNum = StarNum + 1;
                    PlateList.Plate[StarNum] = PlateList.Plate[i];
                }
            }
            PlateList.NumPlate = StarNum + 1;

            // Flag stars too close to another star
            Bad = new bool[PlateList.NumPlate + 1];
            Max = Math.Max(N1, N2);
            CloseRad = Max / 300.0;
            if (CloseRad < 8.0)
                CloseRad = 8.0;
            CloseRad2 = Pow(CloseRad, 2.0);
            int loopTo8 = PlateList.NumPlate - 1;
            for (i = loopTo8; i >= 2; i += -1)
            {
                int loopTo9 = i - 1;
                for (m2 = 1; m2 <= loopTo9; m2++)
                {
                    MinDistVal = Pow(PlateList.Plate[i].Xcen - PlateList.Plate[m2].Xcen, 2.0) + Pow(PlateList.Plate[i].Ycen - PlateList.Plate[m2].Ycen, 2.0);
                    if (MinDistVal < CloseRad2)
                        Bad[i] = true;
                }
            }

            // Copy back stars
            StarNum = -1;
            int loopTo10 = PlateList.NumPlate - 1;
            for (i = 0; i <= loopTo10; i++)
            {
                if (!Bad[i])
                {
                    StarNum = StarNum + 1;
                    PlateList.Plate[StarNum] = PlateList.Plate[i];
                }
            }
            PlateList.NumPlate = StarNum + 1;
            if (KillPlateSolve) return;

            // Weighted star size and elongation
            PlateList.WRMS = 0.0d;
            PlateList.WElongation = 0.0d;
            TotalW = 0.0d;
            int loopTo11 = PlateList.NumPlate - 1;
            for (StarNum = 0; StarNum <= loopTo11; StarNum++)
            {
                W = Sqrt(PlateList.Plate[StarNum].SNR);
                PlateList.WRMS = PlateList.WRMS + W * PlateList.Plate[StarNum].RMS;
                PlateList.WElongation = PlateList.WElongation + W * (PlateList.Plate[StarNum].AR - 1.0d);
                TotalW = TotalW + W;
            }
            if (TotalW > 0.0d)
            {
                PlateList.WRMS = PlateList.WRMS / TotalW;
                PlateList.WElongation = PlateList.WElongation / TotalW;
            }
            TimeSpan ts = sw.Elapsed;
            TimeToExtractStars = ts.TotalSeconds;
        }

        // =============================================================================
        // Now that we have found the initial match, we can refine it using more
        // catalog stars, this is where the distortion model kicks in
        // =============================================================================
        private static void RefineMatch(ref PlateListType PL)
        {
            int NumCat = 0;
            var Cat = new UCAC4.UC4Type[200001];
            bool Valid = false;
            MathLib.Vect2 Pos;
            var Proj = new Projection(true);
            double RA = 0.0;
            double Dec = 0.0;
            double DistError;
            var MatchList = new MatchMemberType[2];
            int NumMatch = 0;
            int i;
            int j;
            int k;
            int n;
            int m;
            int test;
            int NumGood;
            int NumCat1;
            var Cat1 = new StarStatsType[2];
            var UsedCat = new bool[2];
            double UCat0 = 0.0;
            double VCat0 = 0.0;
            double Distance;
            double R;
            double RadiusDeg;
            double MagLimit;
            double FOVRad;
            var DD = new double[2];
            double FitError;
            double Total;
            double CatMag;
            double MagPhot;
            double W;
            double SumW = 0.0;
            double SumPhot = 0.0;
            double SumCat = 0.0;
            int SeqNum;
            UCAC4.UC4Type Rec;

            MatchInProgressEvent?.Invoke("Refining match");

            if (PL.Xform.Scale > 0.0d)
            {
                PL.XSize = PL.Px / PL.Xform.Scale;
                PL.YSize = PL.Py / PL.Xform.Scale;
            }
            MatchList = new MatchMemberType[2001];
            Cat1 = new StarStatsType[2001];
            UsedCat = new bool[2001];
            DD = new double[2001];
            PL.IsMatched = true;
            PL.Xform.Px = PL.Px;
            PL.Xform.Py = PL.Py;
            PL.Xform.NumCoef = 0;
            RadiusDeg = MathLib.RadToDeg(Math.Min(PL.XSize, PL.YSize) / 2.0);
            MagLimit = Math.Round((CatalogDepth + 14d - 5.0d * Math.Log10(RadiusDeg)) * 1000.0);
            FOVRad = 1.1 * Math.Sqrt(Math.Pow(PL.XSize, 2.0) + Math.Pow(PL.YSize, 2.0)) / 2.0;
            UCAC4.MakeUC4Catalog(PL.RARadCen, PL.DecRadCen, FOVRad, (int)Math.Round(MagLimit), Cat, ref NumCat, 200000);
            UCAC4.SortUC4byMag(Cat, NumCat);
            Proj.SetScreen(0.0d, 0.0d, 1.0d);
            Proj.SetProjectionJ2000(PL.RARadCen, PL.DecRadCen, 0.0d);
            PL.Xform.RACen = PL.RARadCen;
            PL.Xform.DecCen = PL.DecRadCen;
            NumCat1 = Math.Min(NumCat, 2000);
            int loopTo = NumCat1 - 1;
            for (i = 0; i <= loopTo; i++)
            {
                UCAC4.UC4ToRad(Cat[i], Epoch, ref RA, ref Dec);
                Pos = Proj.J2000ToScreen(RA, Dec, ref Valid);
                Cat1[i].SeqNum = Cat[i].SeqNum;
                Cat1[i].Xcen = Pos.X;
                Cat1[i].Ycen = Pos.Y;
                Cat1[i].Mag = Cat[i].Mag;
            }

            // Collect the stars on the plate that already have matches
            int loopTo1 = PL.NumPlate - 1;
            for (i = 0; i <= loopTo1; i++)
            {
                if (KillPlateSolve)
                    return;

                if (PL.Plate[i].SeqNum > -1)
                {
                    m = NumCat1 - 1;
                    for (test = 0; test <= m; test++)
                    {
                        if (Cat1[test].SeqNum == PL.Plate[i].SeqNum)
                        {
                            NumMatch = NumMatch + 1;
                            MatchList[NumMatch].StarList1Index = i;
                            MatchList[NumMatch].StarList2Index = test;
                            MatchList[NumMatch].Used = true;
                            UsedCat[test] = true;
                            break;
                        }
                    }
                }
            }
            FitError = CoordTransformLSF(PL.Plate, Cat1, MatchList, NumMatch, ref PL.Xform, ref DD, false);

            // Pick out matches
            DistError = Pow(2.0 * MaxError / PL.Xform.Scale, 2.0);
            int loopTo2 = PL.NumPlate - 1;
            for (i = 0; i <= loopTo2; i++)
            {
                if (KillPlateSolve)
                    return;

                // No match, try to find one with unmatched image and catalog star within radius
                if (PL.Plate[i].SeqNum == -1)
                {
                    TransformCoords(PL.Xform, PL.Plate[i].Xcen, PL.Plate[i].Ycen, ref UCat0, ref VCat0);
                    for (j = 0; j <= NumCat1 - 1; j++)
                        if (!UsedCat[j])
                        {
                            Distance = Pow(Cat1[j].Xcen - UCat0, 2.0) + Pow(Cat1[j].Ycen - VCat0, 2.0);
                            if (Distance < DistError)
                            {
                                UsedCat[j] = true;
                                NumMatch = NumMatch + 1;
                                MatchList[NumMatch].Used = true;
                                MatchList[NumMatch].StarList1Index = i;
                                MatchList[NumMatch].StarList2Index = j;
                                PL.Plate[i].SeqNum = Cat1[j].SeqNum;
                                break;
                            }
                        }
                }
            }
            if (NumMatch > 6)
            {
                FitError = CoordTransformLSF(PL.Plate, Cat1, MatchList, NumMatch, ref PL.Xform, ref DD, true);
            }
            else
            {
                FitError = CoordTransformLSF(PL.Plate, Cat1, MatchList, NumMatch, ref PL.Xform, ref DD, false);
            }

            // Remove matches with large errors, keep at least 8
            NumGood = NumMatch;
            if (NumGood >= 8)
            {
                int loopTo3 = NumMatch;
                for (i = 1; i <= loopTo3; i++)
                    if (DD[i] * PL.Xform.Scale > 2d * MaxError)
                    {
                        MatchList[i].Used = false;
                        n = MatchList[i].StarList1Index;
                        m = MatchList[i].StarList2Index;
                        UsedCat[m] = false;
                        PL.Plate[n].SeqNum = -1;
                        NumGood = NumGood - 1;
                        if (NumGood < 8)
                        {
                            break;
                        }
                    }
            }
            test = 0;
            int loopTo4 = NumMatch;
            for (i = 1; i <= loopTo4; i++)
            {
                if (MatchList[i].Used)
                {
                    test = test + 1;
                    MatchList[test] = MatchList[i];
                }
            }
            NumMatch = test;

            // Recompute fit
            if (NumGood > 6)
            {
                FitError = CoordTransformLSF(PL.Plate, Cat1, MatchList, NumMatch, ref PL.Xform, ref DD, true);
            }
            else
            {
                FitError = CoordTransformLSF(PL.Plate, Cat1, MatchList, NumMatch, ref PL.Xform, ref DD, false);
            }

            // Look again for unmatched stars with the improved fit
            DistError = Pow(2.0 * MaxError / PL.Xform.Scale, 2.0);
            int loopTo5 = PL.NumPlate - 1;
            for (i = 0; i <= loopTo5; i++)
            {
                if (KillPlateSolve)
                    return;
                if (PL.Plate[i].SeqNum == -1)
                {
                    // No match, try to find one with unmatched image and catalog star within radius
                    TransformCoords(PL.Xform, PL.Plate[i].Xcen, PL.Plate[i].Ycen, ref UCat0, ref VCat0);
                    for (j = 0; j <= NumCat1 - 1; j++)
                    {
                        if (!UsedCat[j])
                        {
                            Distance = Pow(Cat1[j].Xcen - UCat0, 2.0) + Pow(Cat1[j].Ycen - VCat0, 2.0);
                            if (Distance < DistError)
                            {
                                UsedCat[j] = true;
                                NumMatch = NumMatch + 1;
                                MatchList[NumMatch].Used = true;
                                MatchList[NumMatch].StarList1Index = i;
                                MatchList[NumMatch].StarList2Index = j;
                                PL.Plate[i].SeqNum = Cat1[j].SeqNum;
                                break;
                            }
                        }
                    }
                }
            }
            if (NumGood > 6)
            {
                FitError = CoordTransformLSF(PL.Plate, Cat1, MatchList, NumMatch, ref PL.Xform, ref DD, true);
            }
            else
            {
                FitError = CoordTransformLSF(PL.Plate, Cat1, MatchList, NumMatch, ref PL.Xform, ref DD, false);
            }
            PL.Xform.FitErrorRadians = FitError;
            FitError = FitError * PL.Xform.Scale;
            PL.Xform.FitErrorPix = FitError;
            if (NumMatch > 14)
            {
                // Fit polynomial...
                if (KillPlateSolve)
                    return;
                var U = new double[10001];
                var V = new double[10001];
                var UCat = new double[10001];
                var VCat = new double[10001];
                double Norm;
                double Xn;
                double Yn;
                double Up;
                double Vp;
                double SumErr1 = 0.0;
                double SumErr2 = 0.0;
                PL.Xform.UCoef = new double[10];
                PL.Xform.VCoef = new double[10];
                PL.Xform.NumCoef = 9;
                Norm = Sqrt(Pow((double)PL.Px, 2.0) + Pow((double)PL.Py, 2.0)) / 2.0;
                int loopTo7 = NumMatch;
                for (int jj = 1; jj <= loopTo7; jj++)
                {
                    n = MatchList[jj].StarList1Index;
                    k = MatchList[jj].StarList2Index;
                    U[jj - 1] = PL.Plate[n].Xcen / Norm;
                    V[jj - 1] = PL.Plate[n].Ycen / Norm;
                    UCat[jj - 1] = Cat1[k].Xcen;
                    VCat[jj - 1] = Cat1[k].Ycen;
                }
                MathLib.BiPolyFit(U, V, UCat, NumMatch, ref PL.Xform.UCoef, 9);
                MathLib.BiPolyFit(U, V, VCat, NumMatch, ref PL.Xform.VCoef, 9);
                MathLib.BiPolyFit(UCat, VCat, U, NumMatch, ref PL.Xform.XCoef, 9);
                MathLib.BiPolyFit(UCat, VCat, V, NumMatch, ref PL.Xform.YCoef, 9);

                // Compute errors of the transforms in both directions
                int loopTo8 = NumMatch;
                for (int jj = 1; jj <= loopTo8; jj++)
                {
                    n = MatchList[jj].StarList1Index;
                    k = MatchList[jj].StarList2Index;
                    Xn = PL.Plate[n].Xcen / Norm;
                    Yn = PL.Plate[n].Ycen / Norm;
                    Up = MathLib.BipolySurface(ref PL.Xform.UCoef, 9, Xn, Yn);
                    Vp = MathLib.BipolySurface(ref PL.Xform.VCoef, 9, Xn, Yn);
                    UCat0 = Cat1[k].Xcen;
                    VCat0 = Cat1[k].Ycen;
                    R = Pow(Up - UCat0, 2.0) + Pow(Vp - VCat0, 2.0);
                    SumErr1 = SumErr1 + R;
                    Up = MathLib.BipolySurface(ref PL.Xform.XCoef, 9, UCat0, VCat0);
                    Vp = MathLib.BipolySurface(ref PL.Xform.YCoef, 9, UCat0, VCat0);
                    R = Pow(Up - Xn, 2.0) + Pow(Vp - Yn, 2.0);
                    SumErr2 = SumErr2 + R;
                }
                PL.Xform.FitError3Radians = Math.Sqrt(SumErr1 / NumMatch);
                PL.Xform.FitError3Pix = Norm * Math.Sqrt(SumErr2 / NumMatch);
            }

            // Convert to J2000
            TransformPlateToJ2000(PL.Xform, PL.Px / 2.0, PL.Py / 2.0, ref PL.RARadCen, ref PL.DecRadCen);
            PL.XSize = PL.Px / PL.Xform.Scale;
            PL.YSize = PL.Py / PL.Xform.Scale;
            PL.NumMatched = NumMatch;

            // Magnitude offset between photometry and catalog
            int loopTo9 = NumMatch;
            for (int jj = 1; jj <= loopTo9; jj++)
            {
                n = MatchList[jj].StarList1Index;
                Total = PL.Plate[n].Total;
                Rec = UCAC4.ReadUC4RecordBySeqNum(PL.Plate[n].SeqNum); // read the same star in the catalog
                CatMag = Rec.Mag / 1000.0; // magnitude from catalog
                if (Total > 0.0)
                {
                    W = Sqrt(PL.Plate[n].SNR);
                    MagPhot = -2.5 * Math.Log10(Total); // magnitude from photometry
                    SumW = SumW + W;
                    SumPhot = SumPhot + W * MagPhot;
                    SumCat = SumCat + W * CatMag;
                }
            }
            if (SumW > 0.0)
                PL.MagOffset = -(SumPhot - SumCat) / SumW;
            int loopTo10 = PL.NumPlate - 1;
            for (i = 0; i <= loopTo10; i++)
            {
                Total = PL.Plate[i].Total;
                PL.Plate[i].MagEstimate = -2.5 * Math.Log10(Total) + PL.MagOffset;
                SeqNum = PL.Plate[i].SeqNum;
                if (SeqNum > -1) // matched star, store catalog magnitude
                {
                    Rec = UCAC4.ReadUC4RecordBySeqNum(SeqNum);
                    CatMag = Rec.Mag / 1000.0;
                    PL.Plate[i].UC4Mag = CatMag;
                }
            }
            int loopTo11 = PL.NumPlate - 1;
            for (i = 0; i <= loopTo11; i++)
                TransformPlateToJ2000(PL.Xform, PL.Plate[i].Xcen, PL.Plate[i].Ycen, ref PL.Plate[i].RARad, ref PL.Plate[i].DecRad);
        }

        // ======================================================================
        // Find initial match using triangles
        // ======================================================================
        private static bool InitialMatchByTriangles(ref PlateListType PL)
        {
            if (!PL.HaveStartingCoords)
                return false;
            if (PL.NumPlate < 6)
                return false;

            MatchInProgressEvent?.Invoke("Triangles");

            var Cat = new UCAC4.UC4Type[200001];
            int NumCat = 0;
            double CenterRA;
            double CenterDec;
            double RA = 0.0;
            double Declination = 0.0;
            bool InsideFOV = false;
            double RadiusRad;
            double RadiusDeg;
            double MaxMag;
            var Projection = new Projection(true);
            MathLib.Vect2 Pos;
            int NumMatch;
            var TriListStarList1 = new TriangleType[2];
            var TriListStarList2 = new TriangleType[2];
            int i;
            int j;
            int k;
            int temp;
            var Votes = new long[101, 101];
            long NumVotes;
            double X = 0.0;
            double Y = 0.0;
            double R2 = 0.0;
            double D = 0.0;
            double[] DistError = new double[501];
            double FitError;
            double MaxErr;
            bool IsOK;
            bool Found;
            int NStarsList1;
            int NStarsList2;
            var MatchList = new MatchMemberType[501];
            StarStatsType[] Cat1 = new StarStatsType[101];

            CenterRA = PL.RARadCen;
            CenterDec = PL.DecRadCen;
            PL.IsMatched = false;
            temp = 0;
            int loopTo = PL.NumPlate - 1;
            for (int n = 0; n <= loopTo; n++)
                PL.Plate[n].SeqNum = -1;
            PL.Xform.Px = PL.Px;
            PL.Xform.Py = PL.Py;

            // Make UCAC4 catalog in area of interest
            RadiusDeg = MathLib.RadToDeg(Math.Min(PL.XSize, PL.YSize) / 2.0);
            MaxMag = Math.Round((14d - 5.0d * Math.Log10(RadiusDeg)) * 1000.0d);
            RadiusRad = Math.Sqrt(Math.Pow(PL.XSize, 2.0) + Math.Pow(PL.YSize, 2.0)) / 2.0;
            UCAC4.MakeUC4Catalog(CenterRA, CenterDec, RadiusRad, (int)Math.Round(MaxMag), Cat, ref NumCat, 200000);
            UCAC4.SortUC4byMag(Cat, NumCat);
            Projection.SetScreen(0.0d, 0.0d, 1.0d);
            Projection.SetProjectionJ2000(CenterRA, CenterDec, 0.0d);
            PL.Xform.RACen = CenterRA;
            PL.Xform.DecCen = CenterDec;
            if (NumCat > 100)
                NumCat = 100; // use only the brightest catalog stars
            int loopTo1 = NumCat - 1;
            for (i = 0; i <= loopTo1; i++) // project catalog stars
            {
                UCAC4.UC4ToRad(Cat[i], Epoch, ref RA, ref Declination);
                Pos = Projection.J2000ToScreen(RA, Declination, ref InsideFOV);
                Cat1[temp].SeqNum = Cat[i].SeqNum;
                Cat1[temp].Xcen = Pos.X;
                Cat1[temp].Ycen = Pos.Y;
                Cat1[temp].Mag = Cat[i].Mag;
                temp = temp + 1;
            }
            NStarsList1 = PL.NumPlate;
            NStarsList2 = temp;

            // Limit difference in star counts
            if (NStarsList1 > 10 + NStarsList2)
                NStarsList1 = NStarsList2 + 10;
            if (NStarsList2 > 10 + NStarsList1)
                NStarsList2 = NStarsList1 + 10;
            NStarsList1 = Math.Min(NStarsList1, 45);
            NStarsList2 = Math.Min(NStarsList2, 45);
            if (NStarsList1 < 5 | NStarsList2 < 5)
                return false;

            // Make triangle tables
            long NumTriList1 = MakeTriangleArray(PL.Plate, NStarsList1, ref TriListStarList1);
            long NumTriList2 = MakeTriangleArray(Cat1, NStarsList2, ref TriListStarList2);

            // Make voting array
            NumVotes = MakeVotingArray(ref Votes, NStarsList1, NStarsList2, TriListStarList1, (int)NumTriList1, TriListStarList2, (int)NumTriList2);

            // Make match array
            NumMatch = MakeMatchArray(ref Votes, NStarsList1, NStarsList2, ref MatchList);
            if (NumMatch < 5)
                return false;

            // Loop until a match condition is reached
            int KU = 0;
            Found = false;
            while (NumMatch > 4 & KU < 5)
            {
                if (KillPlateSolve)
                    return false;
                KU = KU + 1;

                FitError = CoordTransformLSF(PL.Plate, Cat1, MatchList, NumMatch, ref PL.Xform, ref DistError, false);
                FitError = FitError * PL.Xform.Scale;
                if (FitError < 1.5d & PL.Xform.Stretch < 0.015 & PL.Xform.Skew < 0.015 & NumMatch > 4)
                {
                    Found = true;
                    break;
                }
                j = NumMatch;
                IsOK = FitError < 1.5d & PL.Xform.Stretch < 0.015 & PL.Xform.Skew < 0.015;
                while (j > 5 & !IsOK)
                {
                    MaxErr = -1E+30;
                    k = -1;
                    int loopTo2 = NumMatch;
                    for (i = 1; i <= loopTo2; i++)
                        if (MatchList[i].Used & DistError[i] > MaxErr)
                        {
                            MaxErr = DistError[i];
                            k = i;
                        }

                    // nix individual worst error of these
                    MatchList[k].Used = false;
                    FitError = CoordTransformLSF(PL.Plate, Cat1, MatchList, NumMatch, ref PL.Xform, ref DistError, false);
                    FitError = FitError * PL.Xform.Scale;
                    IsOK = FitError < 1.5d & PL.Xform.Stretch < 0.015 & PL.Xform.Skew < 0.015;
                    j = j - 1;
                }
                if (FitError < 1.5d & PL.Xform.Stretch < 0.015 & PL.Xform.Skew < 0.015 & NumMatch > 4)
                {
                    Found = true;
                    break;
                }
                int loopTo3 = NumMatch;
                for (i = 1; i <= loopTo3; i++)
                    MatchList[i].Used = true;

                // Reduce the number of matches used
                if (NumMatch > 10)
                {
                    NumMatch = NumMatch - 2;
                }
                else
                {
                    NumMatch = NumMatch - 1;
                }
                if (NumMatch > 16)
                    NumMatch = NumMatch - 1;
            }
            if (!Found)
                return false;

            PL.Xform.RACen = CenterRA;
            PL.Xform.DecCen = CenterDec;
            Projection.SetScreen(0.0d, 0.0d, 1.0d);
            Projection.SetProjectionJ2000(PL.Xform.RACen, PL.Xform.DecCen, 0.0d);
            TransformCoords(PL.Xform, PL.Px / 2.0, PL.Py / 2.0, ref X, ref Y);
            Projection.ScreenToJ2000(X, Y, ref R2, ref D);

            PL.RARadCen = R2;
            PL.DecRadCen = D;

            // Mark matched stars
            int loopTo4 = NumMatch;
            for (i = 1; i <= loopTo4; i++)
            {
                if (MatchList[i].Used)
                {
                    k = MatchList[i].StarList1Index;
                    j = MatchList[i].StarList2Index;
                    PL.Plate[k].SeqNum = Cat1[j].SeqNum;
                }
            }
            return true;
        }

        // ======================================================================
        //   SortOrcaCat
        //
        //   This subroutine sorts a ORCA array by the D0 field ascending
        // ======================================================================
        private static void SortOrcaCat(OrcaType[] Cat, int NumCat)
        {
            OrcaType temp;
            long i;
            long j;
            long gap;
            var loopTo = NumCat - 1L;
            for (gap = loopTo / 2; gap != 0L; gap = (long)Conversion.Int(gap / 1.3d))
            {
                var loopTo1 = NumCat - 1L;
                for (i = gap; i <= loopTo1; i++)
                {
                    j = i - gap;
                    if (Cat[j].D0 > Cat[i].D0)
                    {
                        temp = Cat[j];
                        Cat[j] = Cat[i];
                        Cat[i] = temp;
                        if (gap == 1L)
                        {
                            if (j > 0L)
                            {
                                i = j - 1L;
                            }
                        }
                    }
                }
            }
        }
        // SortPlateCatbyMag
        private static void SortPlateCatbyMag(PlateCatType[] Cat, int NumCat)
        {
            PlateCatType temp;
            long i;
            long j;
            long gap;
            var loopTo = (long)(NumCat / 2);
            for (gap = loopTo; gap != 0L; gap = (long)Conversion.Int(gap / 1.3d))
            {
                var loopTo1 = NumCat - 1L;
                for (i = gap; i <= loopTo1; i++)
                {
                    j = i - gap;
                    if (Cat[j].Mag > Cat[i].Mag)
                    {
                        temp = Cat[j];
                        Cat[j] = Cat[i];
                        Cat[i] = temp;
                        if (gap == 1L)
                        {
                            if (j > 0L)
                            {
                                i = j - 1L;
                            }
                        }
                    }
                }
            }
        }

        // ======================================================================
        //   MakeOrca
        //
        //   This function makes an orca on the fly, given points in a Vect2() and
        //   list of matching indices in S().  May have more than four points
        //   given, though extras will simply be ignored.
        // ======================================================================
        private static OrcaType MakeOrca(MathLib.Vect2[] P, ref int[] S)
        {
            OrcaType MakeOrca = new OrcaType();
            double A;
            var D = new double[4, 4];
            double MaxD;
            double MinD;
            int a;
            int b;
            int c;
            int I0 = 0;
            int I1 = 0;
            int I2 = 0;
            int I3 = 0;
            bool AB = false;
            int temp;
            MaxD = -1;

            // Find the longest distance
            for (a = 0; a <= 3; a++)
            {
                for (b = a + 1; b <= 3; b++)
                {
                    A = Sqrt(Pow(P[a].X - P[b].X, 2.0) + Pow(P[a].Y - P[b].Y, 2.0));
                    D[a, b] = A;
                    D[b, a] = A;
                    if (A > MaxD)
                    {
                        MaxD = A;
                        I0 = a;
                        I1 = b;
                    }
                }
            }
            if (MaxD <= 0.0d)
                return MakeOrca;

            // Find the star closest to one of the ends
            MinD = 1E+30;
            for (c = 0; c <= 3; c++)
            {
                if (c != I0 & c != I1)
                {
                    A = D[I0, c];
                    if (A < MinD)
                    {
                        MinD = A;
                        AB = true;
                        I2 = c;
                    }
                    A = D[I1, c];
                    if (A < MinD)
                    {
                        MinD = A;
                        AB = false;
                        I2 = c;
                    }
                }
            }

            // The remaining star
            for (c = 0; c <= 3; c++)
            {
                if (c != I0 & c != I1 & c != I2)
                    I3 = c;
            }
            if (!AB)
            {
                temp = I0;
                I0 = I1;
                I1 = temp;
            }
            MakeOrca.S0 = S[I0];
            MakeOrca.S1 = S[I1];
            MakeOrca.S2 = S[I2];
            MakeOrca.S3 = S[I3];
            MakeOrca.D0 = (short)Math.Round(D[I0, I2] * 30000.0d / MaxD);
            MakeOrca.D1 = (short)Math.Round(D[I0, I3] * 30000.0d / MaxD);
            MakeOrca.D2 = (short)Math.Round(D[I1, I2] * 30000.0d / MaxD);
            MakeOrca.D3 = (short)Math.Round(D[I1, I3] * 30000.0d / MaxD);
            MakeOrca.D4 = (short)Math.Round(D[I2, I3] * 30000.0d / MaxD);
            return MakeOrca;
        }

        // ======================================================================
        //   MakeOrcaRADec
        //
        //   This function makes an orca on the fly from the brightest catalog
        //   stars around RA, Dec within a radius (rad)
        // ======================================================================
        private static OrcaType MakeOrcaRADec(double RARad, double DecRad, double Radius, double Epoch)
        {
            OrcaType MakeOrcaRADec = new OrcaType();
            var UC = new UCAC4.UC4Type[100001];
            var Mag2 = default(double);
            int NumUC = 0;
            double temp;
            Projection Proj;
            double RA = 0.0;
            double Dec = 0.0;
            var P = new MathLib.Vect2[11];
            var Sn = new int[11];
            bool Valid = false;
            int Test;
            int n;
            int i;
            int j;

            // Only this radius in deg
            Mag2 = Radius * 180.0d / Math.PI;

            // Compute mag needed to cover the radius
            Mag2 = Math.Round((14.0d - 5.0d * Math.Log10(Mag2)) * 1000.0d);
            UCAC4.MakeUC4Catalog(RARad, DecRad, Radius, (int)Math.Round(Mag2), UC, ref NumUC, 100000);

            // Sort the catalog by mag
            UCAC4.SortUC4byMag(UC, NumUC);
            if (NumUC < 4)
                return MakeOrcaRADec;
            Proj = new Projection(true);
            Proj.SetScreen(0.0d, 0.0d, 1.0d);
            Proj.SetProjectionJ2000(RARad, DecRad, 0.0d);

            // Convert the brightest stars to screen positions
            int loopTo = Math.Min(NumUC - 1, 8);
            for (i = 0; i <= loopTo; i++)
            {
                UCAC4.UC4ToRad(UC[i], Epoch, ref RA, ref Dec);
                P[i] = Proj.J2000ToScreen(RA, Dec, ref Valid);
                Sn[i] = UC[i].SeqNum;
            }

            // Only four
            if (NumUC < 5)
            {
                return MakeOrca(P, ref Sn);
            }

            // Replace a star if it is close to another one
            Test = 4;
            {
                int loopTo1 = 2;
                for (n = 0; n <= loopTo1; n++)
                {
                    int loopTo2 = 3;
                    for (j = n + 1; j <= loopTo2; j++)
                    {
                        temp = Sqrt(Pow(P[n].X - P[j].X, 2.0) + Pow(P[n].Y - P[j].Y, 2.0));
                        if (temp < Radius / 100.0d)
                        {
                            P[j] = P[Test];
                            Sn[j] = Sn[Test];
                        }
                    }
                }
            }
            if (NumUC < 6)
                return MakeOrca(P, ref Sn);
            Test = 5;
            {
                int loopTo3 = 2;
                for (n = 0; n <= loopTo3; n++)
                {
                    int loopTo4 = 3;
                    for (j = n + 1; j <= loopTo4; j++)
                    {
                        temp = Sqrt(Pow(P[n].X - P[j].X, 2.0) + Pow(P[n].Y - P[j].Y, 2.0));
                        if (temp < Radius / 100.0d)
                        {
                            P[j] = P[Test];
                            Sn[j] = Sn[Test];
                        }
                    }
                }
            }
            if (NumUC < 7)
                return MakeOrca(P, ref Sn);
            Test = 6;
            {
                int loopTo5 = 2;
                for (n = 0; n <= loopTo5; n++)
                {
                    int loopTo6 = 3;
                    for (j = n + 1; j <= loopTo6; j++)
                    {
                        temp = Sqrt(Pow(P[n].X - P[j].X, 2.0) + Pow(P[n].Y - P[j].Y, 2.0));
                        if (temp < Radius / 100.0d)
                        {
                            P[j] = P[Test];
                            Sn[j] = Sn[Test];
                        }
                    }
                }
            }
            if (NumUC < 8)
                return MakeOrca(P, ref Sn);
            Test = 7;
            {
                int loopTo7 = 2;
                for (n = 0; n <= loopTo7; n++)
                {
                    int loopTo8 = 3;
                    for (j = n + 1; j <= loopTo8; j++)
                    {
                        temp = Sqrt(Pow(P[n].X - P[j].X, 2.0) + Pow(P[n].Y - P[j].Y, 2.0));
                        if (temp < Radius / 100.0d)
                        {
                            P[j] = P[Test];
                            Sn[j] = Sn[Test];
                        }
                    }
                }
            }
            return MakeOrca(P, ref Sn);
        }

        // ======================================================================
        //   OrcaDist
        //
        //   Normalized distance between the shapes of two ORCAs
        // ======================================================================
        private static double OrcaDist(OrcaType Orca1, OrcaType Orca2)
        {
            double OrcaDist;
            OrcaDist = unchecked((short)(Orca1.D0 - Orca2.D0));
            var qw = Pow(OrcaDist, 2.0);
            OrcaDist = unchecked((short)(Orca1.D1 - Orca2.D1));
            qw = qw + Pow(OrcaDist, 2.0);
            OrcaDist = unchecked((short)(Orca1.D2 - Orca2.D2));
            qw = qw + Pow(OrcaDist, 2.0);
            OrcaDist = unchecked((short)(Orca1.D3 - Orca2.D3));
            qw = qw + Pow(OrcaDist, 2.0);
            OrcaDist = unchecked((short)(Orca1.D4 - Orca2.D4));
            OrcaDist = Sqrt(qw + Pow(OrcaDist, 2.0)) / 30000.0d;
            return OrcaDist;
        }

        // ======================================================================
        //   DistOrcaDistance
        // ======================================================================
        private static double DistOrcaDistance(OrcaType Orca1, OrcaDistType Orca2)
        {
            double DistOrcaDistance;
            DistOrcaDistance = unchecked((short)(Orca1.D0 - Orca2.D0));
            var qw = Pow(DistOrcaDistance, 2.0);
            DistOrcaDistance = unchecked((short)(Orca1.D1 - Orca2.D1));
            qw = qw + Pow(DistOrcaDistance, 2.0);
            DistOrcaDistance = unchecked((short)(Orca1.D2 - Orca2.D2));
            qw = qw + Pow(DistOrcaDistance, 2.0);
            DistOrcaDistance = unchecked((short)(Orca1.D3 - Orca2.D3));
            qw = qw + Pow(DistOrcaDistance, 2.0);
            DistOrcaDistance = unchecked((short)(Orca1.D4 - Orca2.D4));
            DistOrcaDistance = Sqrt(qw + Pow(DistOrcaDistance, 2.0)) / 30000.0d;
            return DistOrcaDistance;
        }
        // ======================================================================
        //   CompareOrca()
        //
        //   This function tests whether two ORCAs are identical
        // ======================================================================
        private static bool CompareOrca(OrcaType Orca1, OrcaType Orca2)
        {
            bool CompareOrca;
            bool output;
            if (Orca1.S0 == Orca2.S0 & Orca1.S1 == Orca2.S1 & Orca1.S2 == Orca2.S2 & Orca1.S3 == Orca2.S3)
            {
                output = true;
            }
            else
            {
                output = false;
            }
            CompareOrca = output;
            return CompareOrca;
        }
        // ======================================================================
        //  MatchOrca
        // ======================================================================
        private static bool MatchOrca(ref PlateListType PL, OrcaType[] Cat, int NumCat, double CatalogRadiusRad)
        {
            if (!PL.HaveStartingCoords)
            {
                return false;
            }

            // Make sure we have at least seven sources extracted
            if (PL.NumPlate < 7)
            {
                return false;
            }

            MathLib.Vect2[] p = new MathLib.Vect2[101];   // plate positions
            var qu = new MathLib.Vect2[101];              // catalog positions
            int[] si = new int[101];
            var Tested = new OrcaType[1001];
            int NumTested = 0;
            var Proj = new Projection(true);
            var UC = new UCAC4.UC4Type[100001];
            var CatPos = new MathLib.Vect2[1001];
            var CatSeq = new int[1001];
            int NumUC = 0;
            OrcaType Test2;
            OrcaType Test;
            bool Tried;
            bool Valid = false;
            MathLib.AffineType Affine = default(MathLib.AffineType);
            UCAC4.UC4Type ret;
            double RA0 = 0.0;
            double Dec0 = 0.0;
            double RA = 0.0;
            double Dec = 0.0;
            double Xp = 0.0;
            double Yp = 0.0;
            double D;
            double FOV;
            double MaxSS;
            double MaxErr;
            double SearchRad;
            double C1;
            double CatRadius;
            double CatRadiusDeg;
            double MagLimit;
            double Err;
            double scale;
            double stretch;
            double skew;
            double Dist;
            double Angle;
            double dAngle;
            double Xs;
            double Ys;
            int DWidth;
            int i;
            int j;
            int jj;
            int nc;
            int nq;
            int nm;
            int Lo;
            int Hi;
            int Lo1;
            int Hi1;
            int IndexLo;
            int IndexHi;

            // Clear old tranformation
            int loopTo = PL.NumPlate - 1;
            for (i = 0; i <= loopTo; i++)
                PL.Plate[i].SeqNum = -1;
            Proj.SetScreen(0.0d, 0.0d, 1.0d);
            D = Sqrt(Pow((double)PL.Px, 2.0) + Pow((double)PL.Py, 2.0)) / 2.0;
            FOV = PL.Px / PL.XSize;   // pixels per radian
            MaxSS = 0.01;             // max stretch and skew
            MaxErr = 1.0;             // max fit error in pixels
            SearchRad = MaxErr / FOV;
            DWidth = 300;
            C1 = CatalogRadiusRad * FOV * 1.0;   // search radius in pixels
            CatRadius = D / FOV;
            CatRadiusDeg = CatRadius * 180.0 / Math.PI;
            MagLimit = Math.Round((14.0 - 5.0 * Math.Log10(CatRadiusDeg)) * 1000.0);

            // Search in expanding rings over the image, starting at the center
            double Stop = D - C1 / 2.0;
            double Step = C1 / 1.5;
            bool StepUp = Step >= 0.0;
            double t = 0.0;
            while (StepUp ? t <= Stop : t >= Stop)
            {
                nc = (int)Math.Round(9.42477796076938 * t / (C1 / 1.5) + 1.0);
                dAngle = 6.283185307179586 / nc;
                for (j = 0; j <= nc - 1; j++)
                {
                    if (KillPlateSolve)
                        return false;
                    Angle = j * dAngle;
                    Xs = t * Math.Cos(Angle) + PL.Px / 2.0;
                    Ys = t * Math.Sin(Angle) + PL.Py / 2.0;

                    // Don't go off the image
                    if (Xs < C1 / 1.5 | Xs > PL.Px - C1 / 1.5 | Ys < C1 / 1.5 | Ys > PL.Py - C1 / 1.5)
                        continue;

                    // Find the first four stars within the search radius
                    nq = 0;
                    jj = 0;
                    while (nq < 4 & jj < PL.NumPlate)
                    {
                        Dist = Sqrt(Pow(PL.Plate[jj].Xcen - Xs, 2.0) + Pow(PL.Plate[jj].Ycen - Ys, 2.0));
                        if (Dist <= C1)
                        {
                            p[nq].X = PL.Plate[jj].Xcen;
                            p[nq].Y = PL.Plate[jj].Ycen;
                            si[nq] = jj;
                            nq = nq + 1;
                        }
                        jj = jj + 1;
                    }
                    if (nq == 4)
                    {
                        Test2 = MakeOrca(p, ref si);

                        // Skip ORCAs that were tested already
                        Tried = false;
                        for (i = 0; i <= NumTested - 1; i++)
                            if (CompareOrca(Test2, Tested[i]))
                                Tried = true;
                        if (!Tried)
                        {
                            Tested[NumTested] = Test2;
                            NumTested = NumTested + 1;
                            Lo = Test2.D0 - DWidth;
                            Hi = Test2.D0 + DWidth;
                            Lo1 = Test2.D1 - DWidth;
                            Hi1 = Test2.D1 + DWidth;
                            IndexLo = FindOrcaIndex(Cat, NumCat, Lo);
                            IndexHi = FindOrcaIndex(Cat, NumCat, Hi);
                            for (int CatIndex = IndexLo; CatIndex <= IndexHi; CatIndex++)
                            {
                                // Quick test on the second distance first
                                if (Cat[CatIndex].D1 > Lo1 & Cat[CatIndex].D1 < Hi1)
                                {
                                    Dist = OrcaDist(Test2, Cat[CatIndex]);
                                    if (Dist < 0.01)
                                    {
                                        Test = Cat[CatIndex];

                                        // Candidate found, fit the four stars
                                        ret = UCAC4.ReadUC4RecordBySeqNum(Test.S0);
                                        UCAC4.UC4ToRad(ret, Epoch, ref RA0, ref Dec0);
                                        Proj.SetProjectionJ2000(RA0, Dec0, 0.0d);
                                        qu[0].X = 0.0d;
                                        qu[0].Y = 0.0d;
                                        p[0].X = PL.Plate[Test2.S0].Xcen;
                                        p[0].Y = PL.Plate[Test2.S0].Ycen;
                                        ret = UCAC4.ReadUC4RecordBySeqNum(Test.S1);
                                        UCAC4.UC4ToRad(ret, Epoch, ref RA, ref Dec);
                                        qu[1] = Proj.J2000ToScreen(RA, Dec, ref Valid);
                                        p[1].X = PL.Plate[Test2.S1].Xcen;
                                        p[1].Y = PL.Plate[Test2.S1].Ycen;
                                        ret = UCAC4.ReadUC4RecordBySeqNum(Test.S2);
                                        UCAC4.UC4ToRad(ret, Epoch, ref RA, ref Dec);
                                        qu[2] = Proj.J2000ToScreen(RA, Dec, ref Valid);
                                        p[2].X = PL.Plate[Test2.S2].Xcen;
                                        p[2].Y = PL.Plate[Test2.S2].Ycen;
                                        ret = UCAC4.ReadUC4RecordBySeqNum(Test.S3);
                                        UCAC4.UC4ToRad(ret, Epoch, ref RA, ref Dec);
                                        qu[3] = Proj.J2000ToScreen(RA, Dec, ref Valid);
                                        p[3].X = PL.Plate[Test2.S3].Xcen;
                                        p[3].Y = PL.Plate[Test2.S3].Ycen;
                                        Err = MathLib.AffineFit0(p, qu, 4, ref Affine);
                                        scale = 1.0d / Affine.Alfa;
                                        stretch = Math.Abs(Math.Abs(Affine.Beta) - 1.0d);
                                        skew = Math.Abs(Affine.Gamma);
                                        Err = Err * scale;
                                        if (Err < MaxErr * 2.0 & stretch < MaxSS * 2.0 & skew < MaxSS * 2.0)
                                        {
                                            // Reset all plate stars marked as matched
                                            int loopTo3 = PL.NumPlate - 1;
                                            for (i = 0; i <= loopTo3; i++)
                                                PL.Plate[i].SeqNum = -1;

                                            // Mark these stars as matched
                                            PL.Plate[Test2.S0].SeqNum = Test.S0;
                                            PL.Plate[Test2.S1].SeqNum = Test.S1;
                                            PL.Plate[Test2.S2].SeqNum = Test.S2;
                                            PL.Plate[Test2.S3].SeqNum = Test.S3;

                                            // Make UC4 catalog around this RA/Dec to verify with more stars
                                            UCAC4.MakeUC4Catalog(RA0, Dec0, CatRadius, (int)Math.Round(MagLimit), UC, ref NumUC, 100000);
                                            UCAC4.SortUC4byMag(UC, NumUC);
                                            NumUC = Math.Min(NumUC, 60);
                                            nm = 0;
                                            var loopTo4 = NumUC - 1;
                                            for (i = 0; i <= loopTo4; i++)
                                                if (UC[i].SeqNum != Test.S0 & UC[i].SeqNum != Test.S1 & UC[i].SeqNum != Test.S2 & UC[i].SeqNum != Test.S3)
                                                {
                                                    UCAC4.UC4ToRad(UC[i], Epoch, ref RA, ref Dec);
                                                    CatPos[nm] = Proj.J2000ToScreen(RA, Dec, ref Valid);
                                                    CatSeq[nm] = UC[i].SeqNum;
                                                    nm = nm + 1;
                                                }
                                            NumUC = nm;

                                            // Add matches of other plate stars
                                            nm = 4;
                                            var loopTo5 = Math.Min(PL.NumPlate, 60) - 1;
                                            for (jj = 0; jj <= loopTo5; jj++)
                                            {
                                                if (jj != Test2.S0 & jj != Test2.S1 & jj != Test2.S2 & jj != Test2.S3)
                                                {
                                                    // Locate predicted position
                                                    MathLib.AffineTransform(ref Affine, PL.Plate[jj].Xcen, PL.Plate[jj].Ycen, ref Xp, ref Yp);

                                                    var loopTo6 = NumUC - 1;
                                                    for (i = 0; i <= loopTo6; i++)
                                                    {
                                                        Dist = Sqrt(Pow(Xp - CatPos[i].X, 2.0) + Pow(Yp - CatPos[i].Y, 2.0));
                                                        if (Dist < SearchRad * 3.0)
                                                        {
                                                            qu[nm] = CatPos[i];
                                                            p[nm].X = PL.Plate[jj].Xcen;
                                                            p[nm].Y = PL.Plate[jj].Ycen;
                                                            PL.Plate[jj].SeqNum = CatSeq[i];
                                                            nm = nm + 1;
                                                        }
                                                    }
                                                }
                                            }
                                            if (nm >= 7)
                                            {
                                                Err = MathLib.AffineFit0(p, qu, nm, ref Affine);
                                                scale = 1.0d / Affine.Alfa;
                                                stretch = Math.Abs(Math.Abs(Affine.Beta) - 1.0d);
                                                skew = Math.Abs(Affine.Gamma);
                                                Err = Err * scale;
                                                if (Err < MaxErr & stretch < MaxSS & skew < MaxSS)
                                                {
                                                    // Match found, compute the image center in J2000
                                                    MathLib.AffineTransform(ref Affine, PL.Px / 2.0d, PL.Py / 2.0d, ref Xp, ref Yp);
                                                    Proj.ScreenToJ2000(Xp, Yp, ref RA, ref Dec);
                                                    PL.RARadCen = RA;
                                                    PL.DecRadCen = Dec;
                                                    PL.Xform.Scale = scale;
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                t += Step;
            }
            return false;
        }

        // ======================================================================
        //   FindOrcaIndex
        //
        //   This function finds an index in a (sorted!) ORCA catalog array,
        //   corresponding to the entry with D0 value equal or next-to-lower than D0.
        //
        //   It is a binary search.
        // ======================================================================
        private static int FindOrcaIndex(OrcaType[] Cat, int NumCat, double D0)
        {
            int FindOrcaIndex;
            int AL;
            int AR;
            int i;
            AL = 0;
            AR = NumCat - 1;
            i = (int)Math.Floor(NumCat / 2.0d);
            int output;
            while (true)
            {
                if (Cat[i].D0 > D0)
                {
                    AR = i;
                    i = (int)Math.Round((AL + AR) / 2.0d);
                    bool argobj2 = i == AR | i == AL;
                    if (argobj2) { output = i; break; }
                }
                else
                {
                    AL = i;
                    i = (int)Math.Round((AL + AR) / 2.0d);
                    bool argobj2 = i == AR | i == AL;
                    if (argobj2) { output = i; break; }
                }
            }
            FindOrcaIndex = output;
            return FindOrcaIndex;
        }

        // ======================================================================
        //   InitialMatchLocalOrca
        //
        //    This is the local orca match algorithm.
        // ======================================================================
        private static bool InitialMatchLocalOrca(ref PlateListType PL)
        {
            if (!PL.HaveStartingCoords)
                return false;
            if (PL.NumPlate < 7)
                return false;

            int i;
            int j;
            int k;
            int m;
            int nf;
            int nc;
            int Np;
            int NumKernels;
            int CatSize;
            MathLib.Vect2[] Star;
            int[] Index;
            UCAC4.UC4Type[] UCOrca;
            int NumUCOrca = 0;
            double RA = 0.0;
            double Dec = 0.0;
            bool Valid = false;
            OrcaType[] Kernels;
            MathLib.Vect2 Pos;
            Projection Proj;
            double CenterRA;
            double CenterDec;
            double MinQuadRad;
            double MaxSearchRad;
            double RadiusDeg;
            double Mag;
            double FOV;
            double DistP;
            double DistC;
            double Step;
            double dAngle;
            double Angle;
            double Xc;
            double Yc;
            double DistPix;
            double Offset;
            int[,,] KernelIndex;
            int[,] KernelCount;
            PlateCatType[] PlateCat;
            PlateCatType[] PlateCat1;

            MatchInProgressEvent?.Invoke("Local Quads");
            Star = new MathLib.Vect2[101];
            Index = new int[101];
            UCOrca = new UCAC4.UC4Type[250001];
            Kernels = new OrcaType[50001];
            Proj = new Projection(true);
            CenterRA = PL.RARadCen;
            CenterDec = PL.DecRadCen;
            PL.IsMatched = false;
            PlateCat = new PlateCatType[200001];
            PlateCat1 = new PlateCatType[2001];
            MinQuadRad = MathLib.DegToRad(0.05);
            MaxSearchRad = MathLib.DegToRad(10.0);
            RadiusDeg = MathLib.RadToDeg(Math.Min(PL.XSize, PL.YSize) / 2.0);
            Mag = Math.Round((14.0d - 5.0d * Math.Log10(RadiusDeg)) * 1000.0d);
            KernelIndex = new int[43, 43, 41];
            KernelCount = new int[43, 43];
            Offset = 21.0;

            // Quad radius and search radius
            FOV = Math.Min(PL.XSize, PL.YSize);
            DistP = Math.Max(FOV * 0.125, MinQuadRad);
            DistC = Math.Min(40.0d * DistP, MaxSearchRad);

            UCAC4.MakeUC4Catalog(CenterRA, CenterDec, DistC, (int)Math.Round(Mag), UCOrca, ref NumUCOrca, 250000);
            UCAC4.SortUC4byMag(UCOrca, NumUCOrca);
            Proj.SetScreen(0.0d, 0.0d, 1.0d);
            Proj.SetProjectionJ2000(CenterRA, CenterDec, 0.0d);
            if (NumUCOrca > 200000)
                NumUCOrca = 200000; // Limited to prevent bogging down
            int loopTo1 = NumUCOrca - 1;
            for (i = 0; i <= loopTo1; i++)
            {
                UCAC4.UC4ToRad(UCOrca[i], Epoch, ref RA, ref Dec);
                Pos = Proj.J2000ToScreen(RA, Dec, ref Valid);
                PlateCat[i].Pos = Pos;
                PlateCat[i].SeqNum = UCOrca[i].SeqNum;
                PlateCat[i].Mag = UCOrca[i].Mag;

                // Sort the catalog stars into bins
                k = (int)Math.Round(Pos.X / (2.0d * DistP) + Offset);
                m = (int)Math.Round(Pos.Y / (2.0d * DistP) + Offset);
                if (KernelCount[k, m] < 40)
                {
                    KernelIndex[k, m, KernelCount[k, m]] = i;
                    KernelCount[k, m] = KernelCount[k, m] + 1;
                }
            }

            // Build catalog quads in expanding rings
            Step = DistP / 1.5d;
            NumKernels = 0;
            double CatStop_ = DistC - DistP / 2.0d;
            bool CatTest_ = Step >= 0.0d;
            double CatI = 0.0d;
            while (CatTest_ ? CatI <= CatStop_ : CatI >= CatStop_)
            {
                nc = (int)Math.Round(Math.Round(9.42477796076938 * CatI / Step) + 1d);
                dAngle = 6.283185307179586d / nc;
                var loopTo2 = nc - 1;
                for (int II = 0; II <= loopTo2; II++)
                {
                    if (KillPlateSolve)
                        return false;
                    Angle = II * dAngle;
                    Xc = CatI * Math.Cos(Angle);
                    Yc = CatI * Math.Sin(Angle);
                    k = (int)Math.Round(Xc / (2.0d * DistP) + Offset);
                    m = (int)Math.Round(Yc / (2.0d * DistP) + Offset);

                    // Collect catalog stars of the neighbouring bins
                    CatSize = 0;
                    for (int JJ = k - 1; JJ <= k + 1; JJ++)
                    {
                        for (int II2 = m - 1; II2 <= m + 1; II2++)
                        {
                            nf = KernelCount[JJ, II2];
                            for (int ii = 0; ii <= nf - 1; ii++)
                            {
                                j = KernelIndex[JJ, II2, ii];
                                PlateCat1[CatSize] = PlateCat[j];
                                CatSize = CatSize + 1;
                            }
                        }
                    }

                    // Use the brightest stars near this position
                    SortPlateCatbyMag(PlateCat1, CatSize);
                    Np = 0;
                    j = 0;
                    while (Np < 4 & j < CatSize)
                    {
                        DistPix = Sqrt(Pow(PlateCat1[j].Pos.X - Xc, 2.0) + Pow(PlateCat1[j].Pos.Y - Yc, 2.0));
                        if (DistPix <= DistP)
                        {
                            Star[Np] = PlateCat1[j].Pos;
                            Index[Np] = PlateCat1[j].SeqNum;
                            Np = Np + 1;
                        }
                        j = j + 1;
                    }
                    if (Np == 4)
                    {
                        Kernels[NumKernels] = MakeOrca(Star, ref Index);
                        NumKernels = NumKernels + 1;
                    }
                }
                CatI += Step;
            }
            SortOrcaCat(Kernels, NumKernels);
            return MatchOrca(ref PL, Kernels, NumKernels, DistP);
        }
        // ======================================================================
        //   MatchDistOrca
        //
        //   Match by searching a catalog file, the star records are only
        //   loaded as needed. Faster with large database files.
        //
        //   OrcaFile[CatNum].CatRadiusRad == radius of this kernel region
        //   OrcaFile[CatNum].FullDistFileName  == filename of this catalog
        // ======================================================================
        private static bool MatchDistOrca(ref PlateListType PL, int CatNum, double CatRadiusMult = 1.0d)
        {
            if (PL.NumPlate < 7)
            {
                return false;
            }
            var p = new MathLib.Vect2[101];   // plate positions
            var qu = new MathLib.Vect2[101];  // catalog positions
            int[] si = new int[101];
            var Tested = new OrcaType[5001];
            int NumTested = 0;
            var Proj = new Projection(true);
            var UC = new UCAC4.UC4Type[100001];
            var CatPos = new MathLib.Vect2[1001];
            var CatSeq = new int[1001];
            int NumUC = 0;
            OrcaType Test2;
            OrcaStarType Test;
            bool Tried;
            bool Valid = false;
            MathLib.AffineType Affine = default(MathLib.AffineType);
            UCAC4.UC4Type ret;
            double RA0 = 0.0;
            double Dec0 = 0.0;
            double RA = 0.0;
            double Dec = 0.0;
            double Xp = 0.0;
            double Yp = 0.0;
            double D;
            double FOV;
            double MaxSS;
            double MaxErr;
            double SearchRad;
            double C1;
            double CatRadius;
            double CatRadiusDeg;
            double MagLimit;
            double Err;
            double scale;
            double stretch;
            double skew;
            double Dist;
            double Angle;
            double dAngle;
            double Xs;
            double Ys;
            int DWidth;
            int i;
            int j;
            int jj;
            int nc;
            int nq;
            int nm;
            int Lo;
            int Hi;
            int Lo1;
            int Hi1;
            int IndexLo;
            int IndexHi;

            if (!OrcaFile[CatNum].IsLoaded)
            {
                if (!HaveCatalogInfo)
                    GetOrcaCatalogInfo();
                ReadDistOrcaCat(OrcaFile[CatNum].FullDistFileName, ref OrcaFile[CatNum].DistCat, ref OrcaFile[CatNum].NumCat);
                OrcaFile[CatNum].IsLoaded = true;
            }

            // Set these to the cat file we want
            double DistC = OrcaFile[CatNum].CatRadiusRad;

            // Clear old tranformation
            int loopTo = PL.NumPlate - 1;
            for (i = 0; i <= loopTo; i++)
                PL.Plate[i].SeqNum = -1;
            Proj.SetScreen(0.0d, 0.0d, 1.0d);
            D = Sqrt(Pow((double)PL.Px, 2.0) + Pow((double)PL.Py, 2.0)) / 1.75;
            FOV = PL.Px / PL.XSize;   // pixels per radian
            FOV *= 0.9d;
            MaxSS = 0.01;             // max stretch and skew
            MaxErr = 2.0;             // max fit error in pixels
            SearchRad = MaxErr / FOV;
            DWidth = 300;
            C1 = DistC * FOV * CatRadiusMult;   // search radius in pixels
            CatRadius = D / FOV;
            CatRadiusDeg = CatRadius * 180.0 / Math.PI;
            MagLimit = Math.Round((14.0 - 5.0 * Math.Log10(CatRadiusDeg)) * 1000.0);

            // Search in expanding rings over the image, starting at the center
            double Stop = D - C1 / 2.0d;
            double Step = C1 / 1.5;
            bool StepUp = Step >= 0.0d;
            double u = 0.0d;
            while (StepUp ? u <= Stop : u >= Stop)
            {
                nc = (int)Math.Round(9.42477796076938 * u / (C1 / 1.5) + 1d);
                dAngle = 6.283185307179586d / nc;
                for (j = 0; j <= nc - 1; j++)
                {
                    if (KillPlateSolve)
                        return false;
                    Angle = j * dAngle;
                    Xs = u * Math.Cos(Angle) + PL.Px / 2.0d;
                    Ys = u * Math.Sin(Angle) + PL.Py / 2.0d;

                    // Don't go off the image
                    if (!(Xs < C1 / 1.5 | Xs > PL.Px - C1 / 1.5 | Ys < C1 / 1.5 | Ys > PL.Py - C1 / 1.5))
                    {
                        // Find the first four stars within the search radius
                        nq = 0;
                        jj = 0;
                        while (nq < 4 & jj < PL.NumPlate)
                        {
                            Dist = Sqrt(Pow(PL.Plate[jj].Xcen - Xs, 2.0) + Pow(PL.Plate[jj].Ycen - Ys, 2.0));
                            if (Dist <= C1)
                            {
                                p[nq].X = PL.Plate[jj].Xcen;
                                p[nq].Y = PL.Plate[jj].Ycen;
                                si[nq] = jj;
                                nq = nq + 1;
                            }
                            jj = jj + 1;
                        }
                        if (nq == 4)
                        {
                            Test2 = MakeOrca(p, ref si);

                            // Skip ORCAs that were tested already
                            Tried = false;
                            for (i = 0; i <= NumTested - 1; i++)
                                if (CompareOrca(Test2, Tested[i]))
                                    Tried = true;
                            if (!Tried)
                            {
                                Tested[NumTested] = Test2;
                                NumTested = NumTested + 1;
                                Lo = Test2.D0 - DWidth;
                                Hi = Test2.D0 + DWidth;
                                Lo1 = Test2.D1 - DWidth;
                                Hi1 = Test2.D1 + DWidth;

                                // Search in this catalog for matching patterns
                                IndexLo = FindDistOrcaIndex(OrcaFile[CatNum].DistCat, OrcaFile[CatNum].NumCat, Lo);
                                IndexHi = FindDistOrcaIndex(OrcaFile[CatNum].DistCat, OrcaFile[CatNum].NumCat, Hi);
                                for (int CatIndex = IndexLo; CatIndex <= IndexHi; CatIndex++)
                                {
                                    // Quick test on the second distance first
                                    if (OrcaFile[CatNum].DistCat[CatIndex].D1 > Lo1 & OrcaFile[CatNum].DistCat[CatIndex].D1 < Hi1)
                                    {
                                        Dist = DistOrcaDistance(Test2, OrcaFile[CatNum].DistCat[CatIndex]);
                                        if (Dist < 0.01)
                                        {
                                            Test = ReadOrcaStarRecord(OrcaFile[CatNum].FullStarFileName, CatIndex);

                                            // Candidate found, may be a false match, fit the four stars
                                            ret = UCAC4.ReadUC4RecordBySeqNum(Test.S0);
                                            UCAC4.UC4ToRad(ret, Epoch, ref RA0, ref Dec0);
                                            Proj.SetProjectionJ2000(RA0, Dec0, 0.0d);
                                            qu[0].X = 0.0d;
                                            qu[0].Y = 0.0d;
                                            p[0].X = PL.Plate[Test2.S0].Xcen;
                                            p[0].Y = PL.Plate[Test2.S0].Ycen;
                                            ret = UCAC4.ReadUC4RecordBySeqNum(Test.S1);
                                            UCAC4.UC4ToRad(ret, Epoch, ref RA, ref Dec);
                                            qu[1] = Proj.J2000ToScreen(RA, Dec, ref Valid);
                                            p[1].X = PL.Plate[Test2.S1].Xcen;
                                            p[1].Y = PL.Plate[Test2.S1].Ycen;
                                            ret = UCAC4.ReadUC4RecordBySeqNum(Test.S2);
                                            UCAC4.UC4ToRad(ret, Epoch, ref RA, ref Dec);
                                            qu[2] = Proj.J2000ToScreen(RA, Dec, ref Valid);
                                            p[2].X = PL.Plate[Test2.S2].Xcen;
                                            p[2].Y = PL.Plate[Test2.S2].Ycen;
                                            ret = UCAC4.ReadUC4RecordBySeqNum(Test.S3);
                                            UCAC4.UC4ToRad(ret, Epoch, ref RA, ref Dec);
                                            qu[3] = Proj.J2000ToScreen(RA, Dec, ref Valid);
                                            p[3].X = PL.Plate[Test2.S3].Xcen;
                                            p[3].Y = PL.Plate[Test2.S3].Ycen;
                                            Err = MathLib.AffineFit0(p, qu, 4, ref Affine);
                                            scale = 1.0d / Affine.Alfa;
                                            stretch = Math.Abs(Math.Abs(Affine.Beta) - 1.0d);
                                            skew = Math.Abs(Affine.Gamma);
                                            Err = Err * scale;
                                            if (Err < MaxErr * 2.0 & stretch < MaxSS * 2d & skew < MaxSS * 2d)
                                            {
                                                // Reset all plate stars marked as matched
                                                int loopTo4 = PL.NumPlate - 1;
                                                for (i = 0; i <= loopTo4; i++)
                                                    PL.Plate[i].SeqNum = -1;

                                                // Mark these stars as matched
                                                PL.Plate[Test2.S0].SeqNum = Test.S0;
                                                PL.Plate[Test2.S1].SeqNum = Test.S1;
                                                PL.Plate[Test2.S2].SeqNum = Test.S2;
                                                PL.Plate[Test2.S3].SeqNum = Test.S3;

                                                // Make UC4 catalog around this RA/Dec to verify with more stars
                                                UCAC4.MakeUC4Catalog(RA0, Dec0, CatRadius, (int)Math.Round(MagLimit), UC, ref NumUC, 100000);
                                                UCAC4.SortUC4byMag(UC, NumUC);
                                                NumUC = Math.Min(NumUC, 60);
                                                nm = 0;
                                                var loopTo5 = NumUC - 1;
                                                for (i = 0; i <= loopTo5; i++)
                                                    if (UC[i].SeqNum != Test.S0 & UC[i].SeqNum != Test.S1 & UC[i].SeqNum != Test.S2 & UC[i].SeqNum != Test.S3)
                                                    {
                                                        UCAC4.UC4ToRad(UC[i], Epoch, ref RA, ref Dec);
                                                        CatPos[nm] = Proj.J2000ToScreen(RA, Dec, ref Valid);
                                                        CatSeq[nm] = UC[i].SeqNum;  // Catalog sequence number associated with that record
                                                        nm = nm + 1;
                                                    }
                                                NumUC = nm;

                                                // Add matches of other plate stars
                                                nm = 4;
                                                var loopTo6 = Math.Min(PL.NumPlate, 60) - 1;
                                                for (jj = 0; jj <= loopTo6; jj++)
                                                {
                                                    if (jj != Test2.S0 & jj != Test2.S1 & jj != Test2.S2 & jj != Test2.S3)
                                                    {
                                                        // Locate predicted position
                                                        MathLib.AffineTransform(ref Affine, PL.Plate[jj].Xcen, PL.Plate[jj].Ycen, ref Xp, ref Yp);

                                                        var loopTo7 = NumUC - 1;
                                                        for (i = 0; i <= loopTo7; i++)
                                                        {
                                                            Dist = Sqrt(Pow(Xp - CatPos[i].X, 2.0) + Pow(Yp - CatPos[i].Y, 2.0));
                                                            if (Dist < SearchRad * 3d)
                                                            {
                                                                qu[nm] = CatPos[i];
                                                                p[nm].X = PL.Plate[jj].Xcen;
                                                                p[nm].Y = PL.Plate[jj].Ycen;
                                                                PL.Plate[jj].SeqNum = CatSeq[i];
                                                                nm = nm + 1;
                                                            }
                                                        }
                                                    }
                                                }
                                                // With at least seven matched stars check the fit again
                                                if (nm >= 7)
                                                {
                                                    Err = MathLib.AffineFit0(p, qu, nm, ref Affine);
                                                    scale = 1.0d / Affine.Alfa;
                                                    stretch = Math.Abs(Math.Abs(Affine.Beta) - 1.0d);
                                                    skew = Math.Abs(Affine.Gamma);
                                                    Err = Err * scale;
                                                    if (Err < MaxErr & stretch < MaxSS & skew < MaxSS)
                                                    {
                                                        // Match found, compute the image center in J2000
                                                        MathLib.AffineTransform(ref Affine, PL.Px / 2.0d, PL.Py / 2.0d, ref Xp, ref Yp);
                                                        Proj.ScreenToJ2000(Xp, Yp, ref RA, ref Dec);
                                                        PL.RARadCen = RA;
                                                        PL.DecRadCen = Dec;
                                                        PL.Xform.Scale = scale;
                                                        return true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (t0.Elapsed.TotalSeconds > MaxTime)
                        return false;
                }
                u += Step;
            }
            return false;
        }

        private static void ReadDistOrcaCat(string FullFileName, ref OrcaDistType[] DistCat, ref int NumCat)
        {
            if (!HaveCatalogInfo)
                GetOrcaCatalogInfo();
            if (!File.Exists(FullFileName))
                return;
            OrcaDistType test;
            var fi = new FileInfo(FullFileName);
            FileStream fs;
            NumCat = checked((int)Math.Round(fi.Length / 10.0));
            DistCat = new OrcaDistType[NumCat];
            fs = new FileStream(FullFileName, FileMode.Open, FileAccess.Read);
            var br = new BinaryReader(fs);
            int loopTo = NumCat - 1;
            for (int i = 0; i <= loopTo; i++)
            {
                test.D0 = br.ReadInt16();
                test.D1 = br.ReadInt16();
                test.D2 = br.ReadInt16();
                test.D3 = br.ReadInt16();
                test.D4 = br.ReadInt16();
                DistCat[i] = test;
            }
            br.Close();
            fs.Close();
        }
        private static int FindDistOrcaIndex(OrcaDistType[] DistCat, int NumCat, double D0)
        {
            int FindDistOrcaIndex;
            int AL;
            int AR;
            int i;
            AL = 0;
            AR = NumCat - 1;
            i = (int)Math.Floor(NumCat / 2.0d);
            int output;
            while (true)
            {
                if (DistCat[i].D0 > D0)
                {
                    AR = i;
                    i = (int)Math.Round((AL + AR) / 2.0d);
                    bool argobj2 = i == AR | i == AL;
                    if (argobj2) { output = i; break; }
                }
                else
                {
                    AL = i;
                    i = (int)Math.Round((AL + AR) / 2.0d);
                    bool argobj2 = i == AR | i == AL;
                    if (argobj2) { output = i; break; }
                }
            }
            FindDistOrcaIndex = output;
            return FindDistOrcaIndex;
        }
        private static OrcaStarType ReadOrcaStarRecord(string FullFileName, int RecNum)
        {
            OrcaStarType ReadOrcaStarRecord;
            BinaryReader br;
            FileStream fs;
            int NumRec;
            var fi = new FileInfo(FullFileName);
            NumRec = checked((int)Math.Round(fi.Length / 16.0d));
            if (RecNum < 0 | RecNum > NumRec - 1)
            {
                ReadOrcaStarRecord = new OrcaStarType();
            }
            else
            {
                fs = new FileStream(FullFileName, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fs);
                br.BaseStream.Seek((long)RecNum * 16, SeekOrigin.Begin);
                ReadOrcaStarRecord.S0 = br.ReadInt32();
                ReadOrcaStarRecord.S1 = br.ReadInt32();
                ReadOrcaStarRecord.S2 = br.ReadInt32();
                ReadOrcaStarRecord.S3 = br.ReadInt32();
                br.Close();
                fs.Close();
            }
            return ReadOrcaStarRecord;
        }
        private static string CatRadiusArcmin(int OrcaCatNum)
        {
            return (57.29577951308232 * OrcaFile[OrcaCatNum].CatRadiusRad * 60.0d).ToString("0.0");
        }
        // ======================================================================
        //   InitialMatchAllSky
        //
        //    This is the all-sky orca match.
        // ======================================================================
        private static bool InitialMatchAllSky(ref PlateListType PL)
        {
            if (PL.NumPlate < 7)
            {
                return false;
            }

            // Set up return, assume no match
            bool match = false;
            // Clear previous solution
            PL.IsMatched = false;

            // Get narrowest field dimension
            double FOV = Math.Min(PL.XSize, PL.YSize);

            // Find the catalog with a radius fitting the field of view
            int CatBak;
            int CatNum = 0;
            while (OrcaFile[CatNum].CatRadiusRad > FOV / 1.5d & CatNum < NumOrcaFiles - 1)
                CatNum = CatNum + 1;
            CatBak = CatNum;

            // Try the correct catalog...
            MatchInProgressEvent?.Invoke("All sky match, Catalog = " + Conversions.ToString(CatNum) + ", Radius = " + CatRadiusArcmin(CatNum) + " arcmin");
            if (KillPlateSolve) return false;
            if (MatchDistOrca(ref PL, CatNum, 1.0d))
            {
                return true;
            }

            // If that didn't work, see if we have time for more
            if (t0.Elapsed.TotalSeconds > MaxTime) return false;

            // Try smaller catalog radii if we have time
            int i;
            int KDif = NumOrcaFiles - 1 - CatNum;
            int loopTo = Math.Min(KDif, 4);
            for (i = 1; i <= loopTo; i++)
            {
                CatNum = CatNum + 1;
                MatchInProgressEvent?.Invoke("All sky match, Catalog = " + Conversions.ToString(CatNum) + ", Radius = " + CatRadiusArcmin(CatNum) + " arcmin");
                if (KillPlateSolve) return false;
                if (MatchDistOrca(ref PL, CatNum, 1.0d))
                {
                    return true;
                }

                // If that didn't work, see if we have time for more
                if (t0.Elapsed.TotalSeconds > MaxTime) return false;
            }

            // Try all of them with the search radius reduced and enlarged
            int loopTo1 = NumOrcaFiles - 1;
            for (CatNum = 1; CatNum <= loopTo1; CatNum++)
            {
                MatchInProgressEvent?.Invoke("All sky match, Cat = " + Conversions.ToString(CatNum) + ", Radius = " + CatRadiusArcmin(CatNum) + " arcmin, Scale = 0.8");
                if (KillPlateSolve)
                {
                    match = false;
                    break;
                }
                if (MatchDistOrca(ref PL, CatNum, 0.8d))
                {
                    match = true;
                    break;
                }

                // If that didn't work, see if we have time for more
                if (t0.Elapsed.TotalSeconds > MaxTime) break;
                MatchInProgressEvent?.Invoke("All sky match, Cat = " + Conversions.ToString(CatNum) + ", Radius = " + CatRadiusArcmin(CatNum) + " arcmin, Scale = 1.3");
                if (KillPlateSolve)
                {
                    match = false;
                    break;
                }
                if (MatchDistOrca(ref PL, CatNum, 1.3d))
                {
                    match = true;
                    break;
                }

                if (t0.Elapsed.TotalSeconds > MaxTime) break;
            }
            return match;
        }
        // ======================================================================
        //   PlateMatch
        //
        //   Matches the extracted star list with the catalog, trying the
        //   enabled methods in turn and refining the match that is found.
        // ======================================================================
        public static bool PlateMatch(ref PlateListType PL)
        {
            bool foundMatch = false;
            t0 = Stopwatch.StartNew();
            KillPlateSolve = false;
            PL.IsMatched = false;

            // Triangle matching works well if we have a hint of the sky
            // coordinates of the image, use this first
            if (EnableTriangleMatch)
                foundMatch = InitialMatchByTriangles(ref PL);

            if (KillPlateSolve)
                return false;
            if (t0.Elapsed.TotalSeconds > MaxTime)
                return false;

            // Not found with triangles (or no hint given), try the local area
            if (!foundMatch & EnableLocalOrcaMatch)
            {
                if (KillPlateSolve)
                    return false;
                foundMatch = InitialMatchLocalOrca(ref PL);
            }
            if (t0.Elapsed.TotalSeconds > MaxTime)
                return false;

            // Search whole sky
            if (!foundMatch & EnableAllSkyMatch)
            {
                if (KillPlateSolve)
                    return false;
                foundMatch = InitialMatchAllSky(ref PL);
            }
            if (t0.Elapsed.TotalSeconds > MaxTime)
                return false;
            if (!foundMatch & EnableAllSkyMatch)
            {
                MatchInProgressEvent?.Invoke("Retry All sky match, Scale * 1.5");
                PL.XSize *= 1.5d;
                PL.YSize *= 1.5d;
                if (KillPlateSolve)
                    return false;
                foundMatch = InitialMatchAllSky(ref PL);
            }
            if (!foundMatch & EnableAllSkyMatch)
            {
                MatchInProgressEvent?.Invoke("Retry All sky match, Scale * 2.25");
                PL.XSize *= 1.5d;
                PL.YSize *= 1.5d;
                if (KillPlateSolve)
                    return false;
                foundMatch = InitialMatchAllSky(ref PL);
            }
            if (!foundMatch & EnableAllSkyMatch)
            {
                MatchInProgressEvent?.Invoke("Retry All sky match, Scale / 1.5");
                PL.XSize = PL.XSize / 3.375d;
                PL.YSize = PL.YSize / 3.375d;
                if (KillPlateSolve)
                    return false;
                foundMatch = InitialMatchAllSky(ref PL);
            }

            // Call the iterative refinement match function
            if (foundMatch)
            {
                RefineMatch(ref PL);
                // Two passes
                RefineMatch(ref PL);
            }
            TimeToMatch = t0.Elapsed.TotalSeconds;
            return foundMatch;
        }
        public static void GetOrcaCatalogInfo()
        {
            string DirName = System.IO.Path.Combine(UCAC4.UCAC4Dir, "Orca");
            string FullName; string FileIndex; string StarFileName;
            int NumFiles = 0;

            var fi = new DirectoryInfo(DirName);
            FileInfo[] aFile = fi.GetFiles("Dist*.orc");
            foreach (var fis in aFile)
            {
                FullName = fis.FullName;
                var fiTest = new FileInfo(FullName);
                if (fiTest.Length == 0L)
                {
                    throw new FileNotFoundException("Catalog file " + fiTest.FullName + " not found");
                }

                FileIndex = Strings.Right(FullName, 8);
                FileIndex = Strings.Left(FileIndex, 4);
                StarFileName = System.IO.Path.Combine(UCAC4.UCAC4Dir, "Orca");
                StarFileName = System.IO.Path.Combine(StarFileName, "StarOrca" + FileIndex + ".orc");
                int ndecOrca = Conversions.ToInteger(FileIndex);
                double orcaRadRad = 90.0 / ndecOrca * Math.PI / 180.0;
                OrcaFile[NumFiles].FullDistFileName = FullName;
                OrcaFile[NumFiles].FullStarFileName = StarFileName;
                OrcaFile[NumFiles].Ndec = ndecOrca;
                OrcaFile[NumFiles].CatRadiusRad = orcaRadRad;
                var fiSa = new FileInfo(OrcaFile[NumFiles].FullStarFileName); // matching star file
                if (!fiSa.Exists | fiSa.Length == 0L)
                {
                    throw new FileNotFoundException("Catalog file " + fiSa.FullName + " not found");
                }

                NumFiles = NumFiles + 1;
            }
            NumOrcaFiles = NumFiles;
            // Keep track that we have called this routine
            HaveCatalogInfo = true;
        }
        // ============================================================
        // PlateSolveFile
        // This is the main subroutine to solve a specific file on
        // disk, it opens an image, extracts the stars and calls the
        // PlateMatch routine to actually tie up the image with the
        // catalog.  The function returns true if a solution is found.
        // FullFileName - file to solve, this should be a valid path
        // PlateList - PlateListType filled with data
        // XsizeRad - fov of x axis in rad
        // YsizeRad - fov of y axis in rad
        // ============================================================
        public static bool PlateSolveFile(string FullFileName, ref PlateListType PlateList, double XsizeRad = 0.0d, double YSizeRad = 0.0d)
        {
            BusySolving = true;
            bool Success;
            ImageLib.ImageType Im = default(ImageLib.ImageType);
            PictureBox Pb;
            string R;
            string D;
            double Rad;
            double Dec;

            // Open the image
            Pb = null;

            Success = ImageLib.ReadFITS(FullFileName, ref Im, ref Pb, true, 0);
            if (Success)
            {
                PlateList.Px = Im.N1;
                PlateList.Py = Im.N2;
                PlateList.XSize = MathLib.DegToRad(Im.ImageSizeX / 60.0d);
                PlateList.YSize = MathLib.DegToRad(Im.ImageSizeY / 60.0d);
                if (Im.ImageSizeX == 0.0d | Im.ImageSizeY == 0.0d)
                {
                    // Get FOV from caller
                    if (XsizeRad > 0.0d & YSizeRad > 0.0d)
                    {
                        PlateList.XSize = XsizeRad;
                        PlateList.YSize = YSizeRad;
                    }
                    else
                    { // Can't solve without FOV
                        PlateList.IsMatched = false;
                        BusySolving = false;
                        return false;
                    }
                }

                // Get RA/Dec estimates (for speed reasons)
                R = StringLib.TrimEnds(ref Im.RAStr, "'");
                D = StringLib.TrimEnds(ref Im.DecStr, "'");
                Rad = StringLib.StrToRARad(R);
                Dec = StringLib.StrToDecRad(D);

                // -1E+100 is the error code for invalid coordinates
                if (Rad != -1E+100 & Dec != -1E+100)
                {
                    PlateList.HaveStartingCoords = true;
                }
                else
                {
                    PlateList.HaveStartingCoords = false;
                }
                if (PlateList.HaveStartingCoords)
                {

                    PlateList.RARadCen = Rad;
                    PlateList.DecRadCen = Dec;
                }

                // Extract the list
                ExtractStars(ref Im, ref PlateList, true);

                // Match the star list with the catalog
                Success = PlateMatch(ref PlateList);
                BusySolving = false;
                return Success;
            }
            else
            {
                BusySolving = false;
                return false;
            }
        }
        // =========================================================================
        // SimplePhotometry
        // X, Y - center
        // ApRad - aperture
        // ImData() - image data
        // Stats - returned star stats
        // =========================================================================
        public static void SimplePhotometry(double X, double Y, double ApRad, ImageLib.ImageType ImData, ref StarStatsType Stats)
        {
            int i;
            int j;
            int n;
            int IStart;
            int IEnd;
            int JStart;
            int JEnd;
            double p;
            double R2;
            double CD;
            double Total;
            double Mx;
            double My;
            double Mxy;
            double Mrx2;
            double Mry2;
            double Mrx3;
            double Mry3;
            double Mx2 = 0.0d;
            double My2 = 0.0d;
            double M = 0.0d;
            double Mx3 = 0.0d;
            double My3 = 0.0d;
            double Max;
            double XC;
            double YC;
            double MaxY;
            double Test;
            double Parm0;
            double Parm1;
            double Parm1X;
            double S;
            double Sr2;
            double Sr4;
            double SLr2;
            double Det;
            double Slope;
            double Intercept = 0.0d;
            double Sigma;
            double Fwhm = 0.0d;
            double Alfa;
            double Alfa0;
            int N1;
            int N2;
            XC = X;
            YC = Y;
            N1 = ImData.N1;
            N2 = ImData.N2;
            IStart = (int)Math.Round(Math.Max(0.0, Math.Round(XC - (ApRad + 0.5))));
            IEnd = (int)Math.Round(Math.Min((double)N1 - 1, Math.Round(XC + (ApRad + 0.5))));
            JStart = (int)Math.Round(Math.Max(0.0, Math.Round(YC - (ApRad + 0.5))));
            JEnd = (int)Math.Round(Math.Min((double)N2 - 1, Math.Round(YC + (ApRad + 0.5))));

            // Find star total and star centroid (as first moment)
            Total = 0.0d;
            Mx = 0.0d;
            My = 0.0d;
            for (i = IStart; i <= IEnd; i++)
            {
                for (j = JStart; j <= JEnd; j++)
                {
                    p = Sqrt(Pow(XC - i, 2.0) + Pow(YC - j, 2.0));
                    if (p <= ApRad)
                    {
                        CD = ImData.Data[i, j];
                        Total = Total + CD;
                        Mx = Mx + CD * i;
                        My = My + CD * j;
                    }
                }
            }
            if (Total > 0.0d)
            {
                XC = Mx / Total;
                YC = My / Total;
            }
            else
            {
                XC = 0.0d;
                YC = 0.0d;
            }
            Stats.Xcen = XC;
            Stats.Ycen = YC;
            Stats.Total = Total;

            // Second and third moments around the centroid
            n = 0;
            Total = 0.0d;
            Mrx2 = 0.0d;
            Mry2 = 0.0d;
            Mxy = 0.0d;
            Mrx3 = 0.0d;
            Mry3 = 0.0d;
            MaxY = 0.0d;
            for (i = IStart; i <= IEnd; i++)
            {
                for (j = JStart; j <= JEnd; j++)
                {
                    p = Sqrt(Pow(XC - i, 2.0) + Pow(YC - j, 2.0));
                    if (p <= ApRad)
                    {
                        CD = ImData.Data[i, j];
                        MaxY = Math.Max(MaxY, CD);
                        Total = Total + CD;
                        Mrx2 = Mrx2 + CD * Pow(i - XC, 2.0);
                        Mry2 = Mry2 + CD * Pow(j - YC, 2.0);
                        Mxy = Mxy + CD * (i - XC) * (j - YC);
                        Mrx3 = Mrx3 + CD * (i - XC) * (Pow(i - XC, 2.0) + Pow(j - YC, 2.0));
                        Mry3 = Mry3 + CD * (j - YC) * (Pow(i - XC, 2.0) + Pow(j - YC, 2.0));
                        n = n + 1;
                    }
                }
            }
            if (Total > 0.0d)
            {
                Mx2 = Mrx2 / Total;
                My2 = Mry2 / Total;
                M = Mxy / Total;
                Mx3 = Mrx3 / Total;
                My3 = Mry3 / Total;
                if (Mx2 + My2 > 0.0d)
                {
                    Mx3 = Mx3 / Pow(Mx2 + My2, 1.5d);
                    My3 = My3 / Pow(Mx2 + My2, 1.5d);
                }
                else
                {
                    Mx3 = 0.0d;
                    My3 = 0.0d;
                }
            }
            Max = Mx2 + My2;
            if (Max > 0.0d)
                Stats.RMS = Sqrt((Mx2 + My2) / 2.0d);
            else
            {
                Stats.RMS = 0.0d;
            }

            // elongation
            Parm0 = Atan2(2.0 * M, Mx2 - My2) / 2.0;
            Parm1 = Mx2 * Pow(Cos(Parm0), 2.0) + My2 * Pow(Sin(Parm0), 2.0) + 2.0 * M * Sin(Parm0) * Cos(Parm0);
            Parm1X = My2 * Pow(Cos(Parm0), 2.0) + Mx2 * Pow(Sin(Parm0), 2.0) - 2.0 * M * Sin(Parm0) * Cos(Parm0);
            if (Parm1 > 0.0d & Parm1X > 0.0d)
            {
                Test = Sqrt(Parm1 / Parm1X);
            }
            else
            {
                Test = 0.0d;
            }
            Stats.AR = Test;
            Stats.Theta = Parm0;
            Stats.U2 = Parm1;
            Stats.V2 = Parm1X;
            Stats.X2 = Mx2;
            Stats.Y2 = My2;
            Stats.Xy = M;
            Stats.R2x = Mx3;
            Stats.R2y = My3;
            Stats.Max = MaxY;
            IStart = (int)Math.Round(Math.Max(0.0, Math.Round(XC - (ApRad + 0.5))));
            IEnd = (int)Math.Round(Math.Min((double)N1 - 1, Math.Round(XC + (ApRad + 0.5))));
            JStart = (int)Math.Round(Math.Max(0.0, Math.Round(YC - (ApRad + 0.5))));
            JEnd = (int)Math.Round(Math.Min((double)N2 - 1, Math.Round(YC + (ApRad + 0.5))));

            // Gaussian FWHM from a linear fit of log(intensity) against r^2
            S = 0.0d;
            Sr2 = 0.0d;
            Sr4 = 0.0d;
            SLr2 = 0.0d;
            n = 0;
            for (i = IStart; i <= IEnd; i++)
            {
                for (j = JStart; j <= JEnd; j++)
                {
                    R2 = Pow(XC - i, 2.0) + Pow(YC - j, 2.0);
                    p = Sqrt(R2);
                    if (p <= ApRad)
                    {
                        CD = ImData.Data[i, j];
                        if (CD > 0.1 * MaxY)
                        {
                            CD = Log(CD);
                            n = n + 1;
                            S = S + CD;
                            Sr2 = Sr2 + R2;
                            Sr4 = Sr4 + R2 * R2;
                            SLr2 = SLr2 + CD * R2;
                        }
                    }
                }
            }
            Slope = 0.0d;
            Det = Sr2 * Sr2 - n * Sr4;
            if (Det != 0.0d)
                Slope = (Sr2 * S - n * SLr2) / Det;
            Sigma = 0.0d;
            if (Slope < 0.0d)
                Sigma = Sqrt(-1.0 / (2.0 * Slope));
            Stats.FWHMGauss = 2.35 * Sigma;

            // FWHM, Moffat profile
            Alfa = 2.5d;
            Alfa0 = 1.0d / Alfa;
            S = 0.0d;
            Sr2 = 0.0d;
            Sr4 = 0.0d;
            SLr2 = 0.0d;
            n = 0;
            for (i = IStart; i <= IEnd; i++)
            {
                for (j = JStart; j <= JEnd; j++)
                {
                    R2 = Pow(XC - i, 2.0) + Pow(YC - j, 2.0);
                    p = Sqrt(R2);
                    if (p <= ApRad)
                    {
                        CD = ImData.Data[i, j];
                        if (CD > 0.1 * MaxY)
                        {
                            CD = Pow(MaxY / CD, Alfa0);
                            n = n + 1;
                            S = S + CD;
                            Sr2 = Sr2 + R2;
                            Sr4 = Sr4 + R2 * R2;
                            SLr2 = SLr2 + CD * R2;
                        }
                    }
                }
            }
            Slope = 0.0d;
            Det = Sr2 * Sr2 - n * Sr4;
            if (Det != 0.0d)
                Slope = (Sr2 * S - n * SLr2) / Det;
            if (n > 0)
                Intercept = (S - Slope * Sr2) / n;
            if (Intercept != 0.0d)
                Slope = Slope / Intercept;
            if (Slope > 0.0d)
                Fwhm = Pow(1.0d / Slope, 0.5d);
            Stats.FWHMmoff = Fwhm * 2d * Pow((Pow(2, Alfa0) - 1), 0.5);
        }

        // =========================================================================
        // FindNearestExtracted
        // Given X and Y, returns index to the closest extracted star in the plate
        // list, if distance is >5 pixels, returns -1. (meaning not found)
        // X, Y - area to search
        // PL - plate list
        // =========================================================================
        public static int FindNearestExtracted(double X, double Y, PlateListType PL)
        {
            int FindNearestExtracted;
            int i = default;
            double D0 = 1E+30;
            int MaxStar;
            double D;
            double XP;
            double YP;
            MaxStar = PL.NumPlate;
            int loopTo = MaxStar - 1;
            for (int n = 0; n <= loopTo; n++)
            {
                XP = PL.Plate[n].Xcen;
                YP = PL.Plate[n].Ycen;
                D = Pow(XP - X, 2.0) + Pow(YP - Y, 2.0);
                if (D < D0)
                {
                    i = n;
                    D0 = D;
                }
            }
            D0 = Sqrt(D0);
            if (D0 < 5.0d)
                FindNearestExtracted = i;
            else
            {
                FindNearestExtracted = -1;
            }
            return FindNearestExtracted;
        }

        // ============================================================
        // PlateMatchImage
        // Extracts the stars in the image and matches them to the catalog
        // PL - plate list
        // Im - image
        // XsizeDefault - x-width of image in arcmin
        // YsizeDefault - y-width of image in arcmin
        // ============================================================
        public static bool PlateMatchImage(ref ImageLib.ImageType Im, ref PlateListType PL, double XsizeDefault = 30.0d, double YsizeDefault = 30.0d)
        {
            bool PlateMatchImage = default;
            double RA0;
            double Dec0;
            double F;
            double w;
            double h;
            double XF;
            double YF;
            bool IsOK;
            BusySolving = true;
            EnableTriangleMatch = true;
            EnableLocalOrcaMatch = true;
            EnableAllSkyMatch = true;
            if (UCAC4.VerifyCatalog() & VerifyCatalog()) // Make sure the catalogs exist before we continue...
            {

                // Get RA/Dec estimates from the image
                RA0 = StringLib.StrToRARad(StringLib.TrimEnds(ref Im.RAStr, "'"));
                Dec0 = StringLib.StrToDecRad(StringLib.TrimEnds(ref Im.DecStr, "'"));

                // Use FOV from header (arcmin)
                XF = Im.ImageSizeX;
                YF = Im.ImageSizeY;
                XF = XF / 60.0d;
                YF = YF / 60.0d;
                XF = MathLib.DegToRad(XF);
                YF = MathLib.DegToRad(YF);

                // ... or try computing value
                if (XF == 0.0d | YF == 0.0d)
                {
                    F = Im.FocalLength;
                    // use focal length and detector size to compute FOV
                    if (F > 0.0d)
                    {
                        w = Im.XPixSize;
                        h = Im.YPixSize;
                        if (w > 0.0d & h > 0.0d)
                        {
                            XF = Im.N1 * w / F;
                            YF = Im.N2 * h / F;
                        }
                    }
                }

                // -1E+100 is the error code for invalid coordinates
                if (RA0 != -1E+100 & Dec0 != -1E+100)
                {
                    PL.HaveStartingCoords = true;
                }
                else
                {
                    PL.HaveStartingCoords = false;
                }

                if (PL.HaveStartingCoords)
                {
                    PL.RARadCen = RA0;
                    PL.DecRadCen = Dec0;
                }

                PL.Px = Im.N1;
                PL.Py = Im.N2;
                if (XF == 0.0d | YF == 0.0d)
                {
                    // No FOV data
                    PL.XSize = MathLib.DegToRad(XsizeDefault / 60.0d);
                    PL.YSize = MathLib.DegToRad(YsizeDefault / 60.0d);
                }
                else
                {
                    // FOV data
                    PL.XSize = XF;
                    PL.YSize = YF;
                }
                ExtractStars(ref Im, ref PL, true); // Extract the list of stars from this image
                if (PL.NumPlate < 5)
                {
                    // We need at least five stars for a match
                    BusySolving = false;
                    PlateMatchImage = false;
                    return PlateMatchImage;
                }
                // Match the extracted star list with the catalog
                IsOK = PlateMatch(ref PL);
                BusySolving = false;
                PlateMatchImage = IsOK;
                return PlateMatchImage;
            }

            // No star catalog available
            BusySolving = false;
            PlateMatchImage = false;
            return PlateMatchImage;
        }
        // ==============================================================================
        //  PlateSolveAnyFile(FileName)
        //  Simple file name access for solving a plate
        //
        //  The initial values do not need to be super accurate.
        //
        //  FileName = image file name
        //  Xsize = field of view in the X direction (radians)
        //  Ysize = field of view in the Y direction (radians)
        //  RA2000 = Right Ascension in Radians
        //  Dec2000 = Declination in Radians
        //  Rotation = Computed Camera Rotation in Radians
        // ==============================================================================
        public static bool PlateSolveAnyFile(string FileName, ref double Xsize, ref double Ysize, ref double RA2000, ref double Dec2000, ref double Rotation)
        {
            bool PlateSolveAnyFile = default;
            ImageLib.ImageType Im = default(ImageLib.ImageType);
            var PL = new PlateListType();
            bool Success;
            bool CheckIn;
            if (!File.Exists(FileName))
            {
                Interaction.MsgBox("File does not exist");
                PlateSolveAnyFile = false;
                return PlateSolveAnyFile;
            }

            // Read the file
            Success = ImageLib.OpenAnyImageType(FileName, ref Im);
            if (!Success)
                return PlateSolveAnyFile;

            PL.Px = Im.N1;
            PL.Py = Im.N2;

            // Use reasonable defaults (about 0.25 deg x 0.25 deg camera FOV)
            CheckIn = true;
            if (Xsize <= 0 | Xsize >= 0.3)
                CheckIn = false;
            if (Ysize <= 0 | Ysize >= 0.3)
                CheckIn = false;
            if (!CheckIn)
            {
                Xsize = 0.0044;
                Ysize = 0.0044;
            }
            PL.XSize = Xsize;
            PL.YSize = Ysize;

            // Use RA and Dec estimate
            CheckIn = true;
            if (RA2000 < 0 | RA2000 > 2.0 * Math.PI)
                CheckIn = false;
            if (Dec2000 < -Math.PI / 2.0 | Dec2000 > Math.PI / 2.0)
                CheckIn = false;
            if (CheckIn)
            {
                PL.HaveStartingCoords = true;
                PL.RARadCen = RA2000;
                PL.DecRadCen = Dec2000;
            }
            else
            {
                PL.HaveStartingCoords = false;
            }
            // Extract star database
            ExtractStars(ref Im, ref PL, true);

            // Need at least this many objects to do a match
            if (PL.NumPlate < 6)
                return PlateSolveAnyFile;

            // Try to match plate
            PlateSolveAnyFile = PlateMatch(ref PL);
            if (PlateSolveAnyFile)
            {
                // All was well, return parms...
                Rotation = MathLib.DegToRad(PL.Xform.Rotation);
                RA2000 = PL.RARadCen;
                Dec2000 = PL.DecRadCen;
                double Scale = PL.Xform.Scale;
                Xsize = PL.Px / Scale;
                Ysize = PL.Py / Scale;
            }
            return PlateSolveAnyFile;
        }
        // ==============================================================================
        //  PlateSolveFilePlateList(FileName)
        //  Simple file name access for solving a plate that also returns the plate list
        //
        //  The initial values do not need to be super accurate.
        //
        //  FileName = image file name
        //  Xsize = field of view in the X direction (radians)
        //  Ysize = field of view in the Y direction (radians)
        //  RA2000 = Right Ascension in Radians
        //  Dec2000 = Declination in Radians
        //  Rotation = Computed Camera Rotation in Radians
        //  PL = plate list
        // ==============================================================================
        public static bool PlateSolveFilePlateList(string FileName, ref double Xsize, ref double Ysize, ref double RA2000, ref double Dec2000, ref double Rotation, ref PlateListType PL)
        {
            bool PlateSolveFilePlateList = default;
            ImageLib.ImageType Im = default(ImageLib.ImageType);
            bool Success;
            bool CheckIn;
            if (!File.Exists(FileName))
            {
                Interaction.MsgBox("File does not exist");
                PlateSolveFilePlateList = false;
                return PlateSolveFilePlateList;
            }

            // Read the file
            Success = ImageLib.OpenAnyImageType(FileName, ref Im);
            if (!Success)
                return PlateSolveFilePlateList;

            PL.Px = Im.N1;
            PL.Py = Im.N2;

            // Use reasonable defaults (about 0.25 deg x 0.25 deg camera FOV)
            CheckIn = true;
            if (Xsize <= 0 | Xsize >= 0.3)
                CheckIn = false;
            if (Ysize <= 0 | Ysize >= 0.3)
                CheckIn = false;
            if (!CheckIn)
            {
                Xsize = 0.0044;
                Ysize = 0.0044;
            }
            PL.XSize = Xsize;
            PL.YSize = Ysize;

            // Use RA and Dec estimate
            CheckIn = true;
            if (RA2000 < 0.0d | RA2000 > 2.0 * Math.PI)
                CheckIn = false;
            if (Dec2000 < -Math.PI / 2.0 | Dec2000 > Math.PI / 2.0)
                CheckIn = false;
            if (CheckIn)
            {
                PL.HaveStartingCoords = true;
                PL.RARadCen = RA2000;
                PL.DecRadCen = Dec2000;
            }
            else
            {
                PL.HaveStartingCoords = false;
            }
            // Extract star database
            ExtractStars(ref Im, ref PL, true);

            // Need at least this many objects to do a match
            if (PL.NumPlate < 6)
                return PlateSolveFilePlateList;

            // Try to match plate
            PlateSolveFilePlateList = PlateMatch(ref PL);
            if (PlateSolveFilePlateList)
            {
                // All was well, return parms...
                Rotation = MathLib.DegToRad(PL.Xform.Rotation);
                RA2000 = PL.RARadCen;
                Dec2000 = PL.DecRadCen;
                double Scale = PL.Xform.Scale;
                Xsize = PL.Px / Scale;
                Ysize = PL.Py / Scale;
            }
            return PlateSolveFilePlateList;
        }
        public static void KillProcess() // Terminates a running plate solve
        {
            KillPlateSolve = true;
        }
    }
}
