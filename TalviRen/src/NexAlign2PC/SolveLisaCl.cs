/*
 * Matches detected plate stars against a binary star catalog and a precomputed quad catalog to
 * find an affine transform between image pixels and a flat sky projection measured in arcseconds.
 * Each constructor copies the stars and runs SolvePlate. SolvePlate loads both catalog files and
 * builds four-star quads from nearby plate stars. It looks up catalog quads with similar shape
 * signatures, tries each ordering of the four pairs through AffineFitCl, then grows the match set
 * from a projected catalog chart and refits. The resulting Aff, Geo, SphericalProjection and
 * center RA/Dec back the read-only properties and the pixel/sky conversions. Those conversions
 * need a solve that has set AffineFitOp and SphericalProjection first.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using Image16b;
using TalviRen;
using NLog;
using System.Management;

namespace NexAlign2PC
{
  /// <summary>
  /// This is the core object that solves star fields against a star catalog. Class was originally structured
  /// as code that you used directly, but has now been encapsulated into basically a full solver object.
  /// Constructors are where a class solves a field, and the solution is stored in several fields accessible 
  /// to the program from within the class. The class can also convert grid coordinates from the field it solved
  /// into the various coordinate systems.
  /// 
  /// Version X-1:
  /// There are two main APIs - one for the main form, and one
  /// for the solve engine.
  /// <code>
  /// SolveLisaCl LisaSolve(<Imager Data>, XSizeRad, YSizeRad, centerX, centerY)
  /// 
  /// </code>
  /// <para><p class="notes">IMAGER DATA</p>
  /// <code>
  /// new SolveLisaCl( ref FitImager.ImagerLocation, FitImager.XAngleSizeRad, FitImager.YAngleSizeRad, 
  /// 						(int)FitImager.ImagerSize.X/2, (int)FitImager.ImagerSize.Y/2);
  /// </code> 
  /// </para> *
  /// </summary>
	public class SolveLisaCl
	{
		public bool Solved
		{ get { return FoundFit; }
		}

		public double PlateCenterRa
		{ get { return RARadCenter; }
		}

    public string PlateCenterRaString
    { get { return GetRAStringFromRad(RARadCenter); }
    }

		public double PlateCenterDec
		{ get { return DecRadCenter; }
		}

    public string PlateCenterDecString
    { get { return GetDecStringFromRad(DecRadCenter); }
    }

		public int Extracted
        { get { return NumPlate; } }

		public int FoundInCatalog
		{ get { return NumCatalog; } }
		
    public int Matched
		{ get { return NumMatch; } }
		
    /// <summary>
    /// Scales the last affine fit error by 1/Geo.Alfa, the same factor PixelSize reports, and
    /// rounds it to three decimal places.
    /// </summary>
    public double RMSDifference
		{ get { return Math.Round(FitError / Geo.Alfa, 3); } }

    public double PixelSize
    { get { return 1 / Geo.Alfa; } }

    public double PlateScale
    { get { return ASperRad; } }

    /// <summary>
    /// Negates the rotation Geo.Theta, converts it to degrees and wraps it once into -180..180. For
    /// example, Theta = -3.5 rad gives about 200.5, which wraps to about -159.5.
    /// </summary>
    public double Angle
    { get { double a = -Geo.Theta * 180/Math.PI;
            if(a < -180) a = a + 360;
            if(a > 180) a = a - 360;
            return a;
          } 
    }

    public double Stretch
    { get { return Geo.Beta; } }

    public double Skew
    { get { return Geo.Gamma; } }

    /// <summary>
    /// The plate width is the fixed 1280 set by the constructors, scaled by 1/Geo.Alfa in the same
    /// way as PixelSize.
    /// </summary>
    public double PlateSizeX
    { get { return plateWidth / Geo.Alfa; } }

    public double PlateSizeY
    { get { return plateHeight / Geo.Alfa; } }

    public Image16bCl ProcessedImage;

    /// <summary>
    /// Star and quad catalogs are reloaded by ReadAPMFile and ReadQuadFile on every SolvePlate
    /// call. Each quad's S[0..3] refers to CatLISA entries by 1-based index.
    /// </summary>
    public List<APMType> CatLISA;
    public List<QuadType> QuadLISA;
    /// <summary>
    /// These counts are computed from the file length, not from the records actually read.
    /// MakeLISAPlate loops up to NStarLISA.
    /// </summary>
    private int NStarLISA = 0;
    private int NQuadLISA = 0;

    //MAIN VALUES FOR SOLUTION
    public List<StarListType> Plate = new List<StarListType>(200);

    /// <summary>
    /// After an accepted quad fit, Cat holds every chart star transformed to plate pixels. Match
    /// holds each accepted pair, with the catalog RA/Dec and the plate star's pixel position. Both
    /// lists are cleared before each rebuild.
    /// </summary>
    public List<StarListType> Cat = new List<StarListType>(200);
    public List<StarListType> Match = new List<StarListType>(200);

    public AffineFitCl AffineFitOp;
    public SphericalProjectionCl SphericalProjection;
    
    public delegate void UpdateImageStatusDel(string UpdateText);

    /// <summary>
    /// NumPlate starts as the constructor's list count and is capped at 200 inside the fit loop.
    /// NumCatalog and NumSavedStars are written by MakeLISAPlate through ref.
    /// </summary>
    public int NumCatalog = 0, NumPlate = 0, NumMatch = 0, NumSavedStars = 0;
    
    /// <summary>
    /// Indexed by plate star. The first NumPlate entries are reset before each match-growing pass,
    /// then the four seed stars are flagged.
    /// </summary>
    public bool[] UsedPlateStar = new bool[5000];
    
    private double RARadCenter = 0, DecRadCenter = 0;

    private double FitError = 0.0;
    private double plateWidth = 0;
    private double plateHeight = 0;

    private bool FoundFit = false;

    /// <summary>
    /// Working lists handed to AffineFitCl together with MatchList. Positions 0 to 3 carry the seed
    /// quad, and later positions carry the matches added by the growing pass.
    /// </summary>
    List<StarListType> PlateList = new List<StarListType>(200);
    List<StarListType> CatList = new List<StarListType>(1000);
    List<StarListType> Catalog = new List<StarListType>(1000);

    // we'll save stars that you saved!
    List<StarListType> SavedStars = new List<StarListType>(200);

    /// <summary>
    /// Arcseconds per radian. It is passed as the projection scale, so projected X/Y values are in
    /// arcseconds, and the PlateScale property returns it.
    /// </summary>
    const double ASperRad = 206264.8062;

    AffineTransformType Aff = new AffineTransformType();
    GeometricTransformType Geo = new GeometricTransformType();

    List<MatchListType> MatchList = new List<MatchListType>(200);

    /// <summary>
    /// Create a simple class to hold the bias
    /// </summary>
    public class Bias
    {
        /// <summary>
        /// Angular radius around (raRad, decRad). SolvePlate skips any catalog quad whose first
        /// star is at this GetDistance or farther.
        /// </summary>
        public double distanceRad;
        public double raRad;
        public double decRad;

        public override string ToString()
        {
            return "Distance: " + distanceRad + "rad, " +
                    "RA: " + raRad + "rad, Dec: " + decRad;
        }
    }

    /// <summary>
    /// Use a bias value to find a solution better in the specified location
    /// </summary>
    /// <param name="UserPlate"></param>
    /// <param name="XSizeRad"></param>
    /// <param name="YSizeRad"></param>
    /// <param name="centerX"></param>
    /// <param name="centerY"></param>
    /// <param name="bias"></param>
    public SolveLisaCl(ref List<StarListType> UserPlate, double XSizeRad, double YSizeRad, 
        int centerX, int centerY, Bias bias)
    {
        // NumPlate is fixed from the caller's count before solving, and Plate receives its own
        // copy of the star references.
        NumPlate = UserPlate.Count;
        Plate.Clear();

        foreach (StarListType star in UserPlate)
        {
            Plate.Add(star);
        }

        // The plate size is fixed at 1280 by 960 pixels, whatever XSizeRad and YSizeRad are. It
        // sets the pixel scale in SolvePlate and the bounds test in GetObjectLocationOnImage.
        plateWidth = 1280;
        plateHeight = 960;
        // isBiased and bias must be set before SolvePlate runs, because it reads them while
        // filtering candidate quads.
        isBiased = true;
        this.bias = bias;

        // SolvePlate receives UserPlate itself, and its parameter named Plate hides the Plate
        // field. The solve therefore reads the caller's list, while the copy made above is what
        // the public Plate field exposes.
        SolvePlate(XSizeRad, YSizeRad, centerX, centerY, ref UserPlate);
    }

    /// <summary>
    /// Defaults to false, so the constructor without a Bias never filters quads by distance.
    /// </summary>
    bool isBiased = false;
    Bias bias;

	public SolveLisaCl(ref List<StarListType> UserPlate, double XSizeRad, double YSizeRad, 
		int centerX, int centerY)
	{
		NumPlate = UserPlate.Count;
        Plate.Clear();

        foreach (StarListType star in UserPlate)
        {
            Plate.Add(star);
        }

		plateWidth = 1280;
		plateHeight = 960; 

		SolvePlate(XSizeRad, YSizeRad, centerX, centerY, ref UserPlate);
	}

    /// <summary>
    /// Resetting the fields for solving a new star field
    /// </summary>
	public void Reset()
	{
		// Clears the counts, the center and the public result lists. It leaves Aff, Geo, FitError,
		// FoundFit, the projection and the working lists untouched, so Solved and the conversion
		// methods keep reporting the previous fit.
		NumCatalog = 0;
		NumPlate = 0;
		NumMatch = 0;
        NumSavedStars = 0;
		RARadCenter = 0.0;
		DecRadCenter = 0.0;
        Plate = new List<StarListType>(200);
        Cat = new List<StarListType>(200);
        Match = new List<StarListType>(200);
	}

    /// <summary>
    /// This is used to find where something would be, given a position, instead of it being on the grid
    /// </summary>
    /// <param name="RaRadF"></param>
    /// <param name="DecRadF"></param>
    /// <param name="Xcen"></param>
    /// <param name="Ycen"></param>
    /// <returns></returns>
    public bool GetObjectLocationOnImage(double RaRadF, double DecRadF, ref double Xcen, ref double Ycen)
    {
        double X = 0,Y = 0;

        // Projects the sky position around the solve's projection center into arcseconds, then
        // maps it through Aff to pixels. It returns false when the pixel lies outside 0..1280 by
        // 0..960, but Xcen and Ycen are written in either case.
        SphericalProjection.Project(RaRadF, DecRadF, ref X, ref Y);
        AffineFitOp.AffineTransform(Aff, X, Y, ref Xcen, ref Ycen);

        if(Xcen < 0 || Xcen > plateWidth || Ycen < 0 || Ycen > plateHeight) 
            return false;
        return true;
    }

    /// <summary>
    /// Solve a star field
    /// </summary>
    /// <param name="XSizeRad"></param>
    /// <param name="YSizeRad"></param>
    /// <param name="centerX"></param>
    /// <param name="centerY"></param>
    /// <param name="Plate"></param>
    /// <returns></returns>
	public bool SolvePlate(double XSizeRad, double YSizeRad, int centerX, int centerY,
		ref List<StarListType> Plate)
	{
        double Xcen = 0.0, Ycen = 0.0;
        int ix, ip;
        double RAhr2Rad, Dec2Rad, RA, Dec;
        double Dist, Dvec;
        double XHold = 0.0, YHold = 0.0;

        // Scratch buffer of 200 entries passed unchanged to every AffineFitCl call.
        double[] Dtemp = new double[200];
        int[] A = new int[4];

        // Both catalogs are reread from the data folder next to the executable. A missing file
        // makes the reader print a message and return 0, leaving CatLISA or QuadLISA as it was.
        NStarLISA = ReadAPMFile(PathUtil.CombinePaths(Paths.CurrentExecutableDir,"data","StarCatV0.apm"), ref CatLISA);
        NQuadLISA = ReadQuadFile(PathUtil.CombinePaths(Paths.CurrentExecutableDir,"data","QuadCatV0.apm"), ref QuadLISA);

        // LIMITING RADIUS
        double RadMax = Math.Sqrt(XSizeRad * XSizeRad + YSizeRad * YSizeRad) / 2.0;  // Radians

        // FIND LIMITING MAGNITUDE
        double RadMaxMin = RadMax * 180.0 / Math.PI * 60.0 / 14.0; // Arcminutes
        // Maglimit = 15 - 2.5*log10((r/14)^2), with r the half-diagonal in arcminutes. For
        // example, r = 14 gives 0 and a limit of 15.0, while r = 140 gives 5 and a limit of 10.0,
        // so wider fields keep only brighter catalog stars.
        RadMaxMin = 2.5 * Math.Log(RadMaxMin * RadMaxMin) / Math.Log(10.0);
        double Maglimit = 15.0 - RadMaxMin;

        // FIND QUADS
        int BrightStar;
        BrightStar = 0;
        // With fewer than six plate stars the solve returns at once, before FoundFit and the
        // counters below are reset.
        if (NumPlate < 6)
        { return false;
        }

        double SCAL, Dmin, Rad, C;
        // SCAL converts radians to pixels using the 1280-pixel width, and Rad becomes 1.5 degrees
        // in pixels, the largest neighbour distance for a quad. For example, XSizeRad = 0.02 gives
        // SCAL = 64000 and Rad of about 1675 px, wider than the plate, so any three stars qualify.
        SCAL = plateWidth / XSizeRad;
        Rad = 1.5;        // I defined it as "Rad" to avoid mistakenly using "RAD" as is used by the original LISA code
        C = Rad * (Math.PI / 180.0);
        Rad = C * SCAL;
        // Dmin is the signature tolerance. The catalog window spans plus or minus 2*Dmin on D[0],
        // and a candidate is accepted only when QuadDistance is below Dmin.
        Dmin = 0.01;
        NumCatalog = 0;
        NumSavedStars = 0;
        FoundFit = false;

        double lastError = 9999.0;
        int quads = 0;

        Console.WriteLine("LISA solve on " + NumPlate + " number of stars");

        for (int i = 0; i < NumPlate; i++)
        {
            Console.WriteLine( Plate[i].Xcen + "\t" + Plate[i].Ycen );
        }

        // Each plate star in turn seeds a quad, and the outer loop stops as soon as a fit is
        // accepted.
        for (int i = 0; i < NumPlate && !FoundFit; i++)
        {
            int j = 0, N = 0;

            A[0] = i;
            // Collects the first three other stars, in list order, that lie within Rad pixels of
            // star i. A[0] is the seed and A[1..3] are those neighbours. If fewer than three are
            // close, star i yields no quad.
            while (N < 3 && j < NumPlate)
            {
                Dist = PlateDistance(Plate[i], Plate[j]);
                if (i != j && Dist < Rad)
                {
                    N += 1;
                    A[N] = j;
                }
                j += 1;
            }

            if (N == 3)
            {
                quads++;
                QuadType aQuad =
                    MakePlateQuad(Plate[A[0]], Plate[A[1]], Plate[A[2]], Plate[A[3]]);

                // FindStartQ binary-searches QuadLISA, which must be sorted ascending by D[0], for
                // a start near the lower bound. The loop then walks forward while D[0] stays below
                // the upper bound.
                int k = FindStartQ(QuadLISA, NQuadLISA, aQuad.D[0] - 2.0 * Dmin);

                while (k < NQuadLISA && QuadLISA[k].D[0] < aQuad.D[0] + 2.0 * Dmin &&
                    !FoundFit)
                {
                    QuadType Quad1 = QuadLISA[k];
                    Dvec = QuadDistance(aQuad, Quad1);
                    if (Dvec < lastError) lastError = Dvec;

                    if (Dvec < Dmin)
                    {
                        BrightStar++;
                        // Star indices in S are 1-based, hence the -1. The quad's first star
                        // becomes the anchor for the bias test and the projection.
                        RA = CatLISA[Quad1.S[0] - 1].RARad;
                        Dec = CatLISA[Quad1.S[0] - 1].DecRad;

                        // In biased mode, a candidate whose anchor star lies outside the bias
                        // circle is skipped before any projection or fit work.
                        if (isBiased)
                        {
                            // if we're using a bias
                            double distance = GetDistance(RA, Dec, bias.raRad, bias.decRad);

                            // can't use this region when it's too far
                            if (distance >= bias.distanceRad)
                            {
                                // go to next quad
                                k++;
                                continue;
                            }
                        }

                        // Centers the projection on the anchor star, so catalog positions are in
                        // arcseconds relative to it. This object stays in use for the later
                        // conversions.
                        SphericalProjection = new SphericalProjectionCl(RA, Dec, ASperRad);
                        NumMatch = 4;

                        // Fills slots 0..3 with the four catalog stars' projected positions and
                        // RA/Dec and with the four seed plate stars. MatchList[m].StarList2Index
                        // is fixed to m.
                        for (int m = 0; m < 4; m++)
                        {
                            Xcen = 0.0;
                            Ycen = 0.0;

                            RAhr2Rad = CatLISA[Quad1.S[m] - 1].RARad;
                            Dec2Rad = CatLISA[Quad1.S[m] - 1].DecRad;
                            SphericalProjection.Project(RAhr2Rad, Dec2Rad, ref Xcen, ref Ycen);
                            CatList.Add(new StarListType());
                            CatList[m].Xcen = Xcen;
                            CatList[m].Ycen = Ycen;
                            CatList[m].RARad = RAhr2Rad;
                            CatList[m].DecRad = Dec2Rad;

                            MatchList.Add(new MatchListType());
                            MatchList[m].StarList2Index = m;
                            MatchList[m].Used = true;

                            PlateList.Add(new StarListType());
                            PlateList[m] = Plate[A[m]];
                        }

                        FoundFit = false;

                        // Tries all 24 orderings by permuting StarList1Index over the four
                        // MatchList entries while StarList2Index stays 0..3. The first ordering
                        // that passes every test ends all loops.
                        for (int a = 0; a < 4 && !FoundFit; a++)
                        {
                            MatchList[0].StarList1Index = a;

                            for (int b = 0; b < 4 && !FoundFit; b++)
                            {
                                if (a != b)
                                {
                                    MatchList[1].StarList1Index = b;

                                    for (int c = 0; c < 4 && !FoundFit; c++)
                                    {
                                        if (c != a && c != b)
                                        {
                                            MatchList[2].StarList1Index = c;

                                            for (int d = 0; d < 4 && !FoundFit; d++)
                                            {
                                                if (d != a && d != c && d != b)
                                                {
                                                    MatchList[3].StarList1Index = d;

                                                    NumMatch = 4;

                                                    // Fits the transform using only the four seed pairs.
                                                    AffineFitOp = new AffineFitCl(CatList, PlateList,
                                                        MatchList, NumMatch, Aff, Dtemp);

                                                    // Caps NumPlate at 200 before the growing pass,
                                                    // which indexes UsedPlateStar and Plate up to it.
                                                    if (NumPlate > 200) NumPlate = 200;
                                                    FitError = AffineFitOp.AffineFit;

                                                    Console.WriteLine(
                                                        string.Format("{0} {1} {2} {3} {4:0.0000}", a, b, c, d, FitError)
                                                    );

                                                    // A fit error under 4.0 is kept only if the geometry
                                                    // is plausible: |Beta| within 0.5 of 1 and |Gamma|
                                                    // at most 0.05. For example, Beta = 1.6 gives 0.6
                                                    // and is rejected, while Beta = -0.9 gives 0.1 and
                                                    // passes.
                                                    if (FitError < 4.0)
                                                    {
                                                        // then match up these stars and get transform
                                                        FoundFit = true;
                                                        Geo = AffineFitOp.AffToGeo(Aff);

                                                        if (Math.Abs(Math.Abs(Geo.Beta) - 1) > 0.5) FoundFit = false;
                                                        if (Math.Abs(Geo.Gamma) > 0.05) FoundFit = false;

                                                        if (FoundFit)
                                                        {
                                                            // make catalog - since we know we are close enough, 
                                                            //                don't allow too many stars
                                                            MakeLISAPlate(RA, Dec, RadMax, Maglimit, ref Catalog, ref NumCatalog);

                                                            for (ip = 0; ip < NumPlate; ip++)
                                                            {
                                                                UsedPlateStar[ip] = false;
                                                            }

                                                            // we know that we used these 4 plate stars already
                                                            for (ip = 0; ip < 4; ip++)
                                                            {
                                                                UsedPlateStar[A[ip]] = true;
                                                            }

                                                            // now find more matches 
                                                            Match.Clear();
                                                            Cat.Clear();

                                                            // Warned is false only while the first plate star is
                                                            // processed, so Cat receives each chart star,
                                                            // transformed to pixels, exactly once.
                                                            bool Warned = false;
                                                            double XPlate, YPlate;
                                                            for (ip = 0; ip < NumPlate; ip++)
                                                            {
                                                                XPlate = Plate[ip].Xcen;
                                                                YPlate = Plate[ip].Ycen;

                                                                for (ix = 0; ix < NumCatalog; ix++)
                                                                {
                                                                    Xcen = Catalog[ix].Xcen;
                                                                    Ycen = Catalog[ix].Ycen;
                                                                    // Maps each chart star from arcseconds to pixels
                                                                    // with the current four-star transform.
                                                                    AffineFitOp.AffineTransform(Aff, Xcen, Ycen, ref XHold, ref YHold);

                                                                    if (!Warned)
                                                                    {
                                                                        Cat.Add(new StarListType(Catalog[ix].RARad, Catalog[ix].DecRad,
                                                                            XHold, YHold, Catalog[ix].Intensity));
                                                                    }

                                                                    Dist = Math.Sqrt(Math.Pow((XPlate - XHold), 2) + Math.Pow((YPlate - YHold), 2));

                                                                    // A plate star within 4 pixels of a transformed
                                                                    // chart star becomes a new pair, unless it is one of
                                                                    // the four seed stars.
                                                                    if (Dist < 4.0 && !UsedPlateStar[ip])
                                                                    {
                                                                        CatList.Add(new StarListType());
                                                                        // Stores the pair at index NumMatch, so the seed
                                                                        // pairs keep slots 0..3 and each new MatchList entry
                                                                        // links equal indices in both lists.
                                                                        CatList[NumMatch] = Catalog[ix];

                                                                        PlateList.Add(new StarListType());
                                                                        PlateList[NumMatch] = Plate[ip];

                                                                        MatchList.Add(new MatchListType());
                                                                        MatchList[NumMatch].StarList1Index = NumMatch;
                                                                        MatchList[NumMatch].StarList2Index = NumMatch;
                                                                        MatchList[NumMatch].Used = true;

                                                                        Match.Add(new StarListType(Catalog[ix].RARad, Catalog[ix].DecRad,
                                                                            XPlate, YPlate, Catalog[ix].Intensity));

                                                                        NumMatch++;
                                                                    }
                                                                }

                                                                Warned = true;
                                                            }

                                                            // At least one match beyond the seed four is
                                                            // required. Otherwise FoundFit is cleared and the
                                                            // permutation search continues.
                                                            if (NumMatch > 4)
                                                            {
                                                                Console.WriteLine("LISA SOLVED!");
                                                                Console.WriteLine("Matched plate indices: " + a + " " + b + " " + c + " " + d);
                                                                Console.WriteLine("Total matched stars: " + NumMatch);

                                                                // HERE IS WHERE THE FIT HAPPENS
                                                                AffineFitOp = new AffineFitCl(CatList, PlateList,
                                                                    MatchList, NumMatch, Aff, Dtemp);
                                                                FitError = AffineFitOp.AffineFit;

                                                                // TRANSFORM THE IMAGER CENTER TO SKY COORDINATES
                                                                AffineFitOp.AffineTransformInverse(Aff, (double)centerX, (double)centerY,
                                                                    ref XHold, ref YHold);

                                                                SphericalProjection.DeProject(XHold, YHold, ref RARadCenter, ref DecRadCenter);

                                                                // MAKE LOCAL CHART
                                                                MakeLISAPlate(RARadCenter, DecRadCenter, RadMax, Maglimit, ref SavedStars, ref NumSavedStars);

                                                                FoundFit = true;
                                                            }
                                                            else
                                                            {
                                                                FoundFit = false;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Advances to the next candidate quad. The biased branch advances k itself
                    // before continue.
                    k++;
                }
            }
        }

        if (!FoundFit) 
            return false;
        return true;
	}

    /// <summary>
    /// get the distance between two RA's and Dec's (in radians)
    /// </summary>
    /// <returns></returns>
    public static double GetDistance(double raRad1, double decRad1, double raRad2, double decRad2)
    {
        // Great-circle angle in radians from the spherical law of cosines. For example, two
        // equator points 0.1 rad apart in RA give acos(cos 0.1) = 0.1.
        return Math.Acos(Math.Sin(decRad1) *
          Math.Sin(decRad2) +
          Math.Cos(decRad1) *
          Math.Cos(decRad2) *
          Math.Cos(raRad1 - raRad2));
    }

    /// <summary>
    /// Find the distance in RA and Dec between two stars
    /// </summary>
    /// <param name="Q1"></param>
    /// <param name="Q2"></param>
    /// <returns></returns>
    public double QuadDistance(QuadType Q1, QuadType Q2)
    {
        int i;
        double D=0.0;

        // Euclidean distance over the five distance ratios D[1]..D[5]. D[0], the sum used as the
        // search key, is not included.
        for(i = 1; i<=5; i++)
        {	D = D + Math.Pow((Q1.D[i]-Q2.D[i]),2);
        }

        D = Math.Sqrt(D);
        return D;
    }

    /// <summary>
    /// Q must be non-empty and ascending by D[0]. The method returns 1 when D0 is at or below the
    /// first entry and N when it is above the last, so the caller's loop does not run. Otherwise it
    /// returns the last midpoint probed, which is within one slot of where D0 falls. For example,
    /// D[0] values 0,1,2,3,4 with D0 = 2.5 probe indices 2 and 3 and return 3.
    /// </summary>
    public int FindStartQ(List<QuadType> Q, int N, double D0)
    {	int Start = 0;
        int Mid = 0;
        int End = N - 1;

        if(D0 <= Q[0].D[0])
        {	return 1;  // return 1 for ARRAY
        }
        if(D0 > Q[N-1].D[0])
        { return N;
        }

        while(Start + 1 < End)
        {
            Mid = (Start + End) / 2;

            if(D0 >= Q[Mid].D[0])
                Start = Mid;

            if(D0 < Q[Mid].D[0]) 
                End = Mid;
        }

        return Mid;
    }

    private QuadType MakePlateQuad(StarListType P1, StarListType P2, StarListType P3, StarListType P4)
    {
        // The signature is the six pairwise pixel distances, sorted largest first, with the five
        // smaller ones divided by the largest so they are scale-free in 0..1. D[0] is then
        // replaced by their sum. For example, a unit square gives ratios 1 and four of 0.707, so
        // D[0] = 3.83.
        QuadType Q = new QuadType();
        double[] D = new double[6];

        D[0] = PlateDistance(P1, P2);
        D[1] = PlateDistance(P1, P3);
        D[2] = PlateDistance(P1, P4);
        D[3] = PlateDistance(P2, P3);
        D[4] = PlateDistance(P2, P4);
        D[5] = PlateDistance(P3, P4);

        Array.Sort(D);
        Array.Reverse(D);  // Apparently LISA does both of these

        Q.D[0] = D[0];
        Q.D[1] = D[1] / D[0];
        Q.D[2] = D[2] / D[0];
        Q.D[3] = D[3] / D[0];
        Q.D[4] = D[4] / D[0];
        Q.D[5] = D[5] / D[0];

        Q.D[0] = Q.D[1] + Q.D[2] + Q.D[3] + Q.D[4] + Q.D[5];

        return Q;
    }

    private double PlateDistance(StarListType P1, StarListType P2)
    {
        double Dist = Math.Sqrt(Math.Pow((P1.Xcen-P2.Xcen),2) + Math.Pow((P1.Ycen-P2.Ycen),2));
        return Dist;
    }

    private int ReadAPMFile(string FileName, ref List<APMType> Cat)
    {
        int count, size;
        FileStream FS;
        BinaryReader BR;

        try
        {
            // A missing file or folder prints a message and returns 0 without assigning Cat. Other
            // exceptions from opening the file propagate.
            FS = new FileStream(FileName, FileMode.Open, FileAccess.Read);
            BR = new BinaryReader(FS);
        }

        catch (DirectoryNotFoundException)
        {
            Console.WriteLine("Could not find the file!");
            return 0;
        }
        catch (FileNotFoundException)
        {
            Console.WriteLine("Could not find the file!");
            return 0;
        }

        // Each record is 10 bytes: two single-precision floats holding RA and Dec in radians, then
        // a 16-bit magnitude in hundredths, which MakeLISAPlate divides by 100. The returned size
        // is this length-based count even if reading stops early.
        size = (int)(FS.Length / 10);
        Cat = new List<APMType>();
        Cat.Capacity = count = size;

        int maxMag = 0;
        int minMag = 99;

        while (count-- > 0)
        {
            APMType point = new APMType();

            try
            {
                point.RARad = BR.ReadSingle();
                point.DecRad = BR.ReadSingle();
                point.Mag = BR.ReadInt16();

                if (point.Mag > maxMag)
                {
                    maxMag = point.Mag;
                }

                if (point.Mag < minMag)
                {
                    minMag = point.Mag;
                }
            }

            catch (System.IO.EndOfStreamException)
            {
                break;
            }

            Cat.Add(point);
        }

        return size;
    }

    private int ReadQuadFile(string FileName, ref List<QuadType> Q)
    {
        int count, size;
        FileStream FS;
        BinaryReader BR;

        try
        {
            FS = new FileStream(FileName, FileMode.Open, FileAccess.Read);
            BR = new BinaryReader(FS);
        }

        catch (DirectoryNotFoundException)
        {
            Console.WriteLine("Could not find the file!");
            return 0;
        }
        catch (FileNotFoundException)
        {
            Console.WriteLine("Could not find the file!");
            return 0;
        }

        // Each record is 40 bytes: four 32-bit 1-based star indices, then six floats in
        // MakePlateQuad's signature layout. Any read failure is swallowed, and the partly filled
        // quad is still added.
        count = size = (int)(FS.Length / 40);
        Q = new List<QuadType>();
        Q.Capacity = size;

        while (count-- > 0)
        {
            QuadType obj = new QuadType();

            try
            {
                obj.S[0] = BR.ReadInt32();
                obj.S[1] = BR.ReadInt32();
                obj.S[2] = BR.ReadInt32();
                obj.S[3] = BR.ReadInt32();
                obj.D[0] = BR.ReadSingle();
                obj.D[1] = BR.ReadSingle();
                obj.D[2] = BR.ReadSingle();
                obj.D[3] = BR.ReadSingle();
                obj.D[4] = BR.ReadSingle();
                obj.D[5] = BR.ReadSingle();
            }

            catch { }

            Q.Add(obj);
        }

        return size;
    }

    /// <summary>
    /// Writes to Catalog by index after each Add, and fills at most 1000 stars. Only the range
    /// filled in this call is sorted. The return value is the arcseconds-per-radian scale.
    /// </summary>
    private double MakeLISAPlate(double RACenterRad, double DecCenterRad, double RadiusRad, 
                        double MaxMag, ref List<StarListType> Catalog, ref int NumCatalog)
	{
		double PlateScale, RadiusArcSec;

        PlateScale = ASperRad;
		RadiusArcSec = RadiusRad * PlateScale;
		double X,Y;
		double Rad,Mag;
		double CosX;
		
		SphericalProjectionCl SphericalProjection = new SphericalProjectionCl(RACenterRad, DecCenterRad, PlateScale);

		NumCatalog = 0;

		X = 0.0;
		Y = 0.0;

		int i;

		for(i = 0; i < NStarLISA; i++)
		{
			// Stored magnitudes are in hundredths, so 1234 becomes 12.34 and is kept when MaxMag
			// is 12.34 or more.
			Mag = CatLISA[i].Mag / 100.0;

            if (Mag <= MaxMag)
            {
                double RA = CatLISA[i].RARad;
                double Dec = CatLISA[i].DecRad;
                CosX = SphericalProjection.Project(RA, Dec, ref X, ref Y);
                
                Rad = Math.Sqrt(X * X + Y * Y);

                // The projected offset in arcseconds is compared with the radius in arcseconds.
                // CosX is the cosine of the angle from the center, so CosX < 0 rejects far-side
                // stars that an orthographic projection would fold onto near positions.
                if (Rad <= RadiusArcSec && CosX >= 0.0 && NumCatalog < 1000)
                {
                    Catalog.Add(new StarListType());
                    Catalog[NumCatalog].Xcen = X;
                    Catalog[NumCatalog].Ycen = Y;
                    Catalog[NumCatalog].Intensity = Mag;
                    Catalog[NumCatalog].RARad = RA;
                    Catalog[NumCatalog].DecRad = Dec;

                    NumCatalog = NumCatalog + 1;
                }
            }
		}

        StarListCompareByBrightness brightnessComparer = new StarListCompareByBrightness();

        Catalog.Sort(0, NumCatalog, brightnessComparer);

        return PlateScale;
	}

    public string GetRAStringFromRad(double RaVal)
    {
        // Converts radians to hours (×12/π), then takes whole hours, then whole minutes. For
        // example, 1.0 rad = 3.8197 h, which gives 03h 49m 11s, with seconds rounded by the
        // format.
        double tmp = RaVal * 12 / Math.PI;
        int hours = (int)(tmp % 24);
        tmp -= hours;
        tmp *= 60;
        int minutes = (int)(tmp % 60);
        tmp -= minutes;
        double seconds = (tmp) * 60;
        string val = String.Format("{0:00}h {1:00}m {2:00}s", hours, minutes, seconds);
        return val;
    }

    public string GetDecStringFromRad(double DecVal)
    {
        // Degrees are truncated toward zero, so a negative Dec leaves negative minutes and
        // seconds, which are printed as absolute values. For example, -0.5 rad = -28.6479° gives
        // -28º 38' 52''.
        double tmp = DecVal * 180 / Math.PI;
        int degrees = (int)(tmp % 360);
        tmp -= degrees;
        tmp *= 60;
        int minutes = (int)(tmp % 60);
        tmp -= minutes;
        double seconds = (tmp * 60);
        string val = String.Format("{0:00}º {1:00}' {2:00}''", degrees, Math.Abs(minutes), Math.Abs(seconds));
        return val;
    }

    public void GetRaDecFromXY(double Xpos, double Ypos, ref double RaRadF, ref double DecRadF)
    {
        double X = 0, Y = 0;

        // Inverse of GetObjectLocationOnImage: pixels go to projected arcseconds through the
        // inverse affine transform, then to RA/Dec around the solve's projection center.
        AffineFitOp.AffineTransformInverse(Aff, Xpos,Ypos, ref X,ref Y);
        SphericalProjection.DeProject(X, Y, ref RaRadF, ref DecRadF); 
    }
} // END LISASolve Class

}
