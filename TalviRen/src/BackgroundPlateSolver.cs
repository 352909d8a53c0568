using TalviRen.Maths;
using ValleRa;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace TalviRen
{
  /// <summary>
  /// Handy class for doing background plate solves
  /// </summary>
  public class BackgroundPlateSolver
  {
    /// <summary>
    /// Location of plate solve catalogs
    /// </summary>
    public static readonly string CatalogPath = PathUtil.CombinePaths(
      Paths.MyDocs, "Kepler");

    /// <summary>
    /// To use a filename as an input image
    /// </summary>
    /// <param name="filename"></param>
    public BackgroundPlateSolver(string filename)
      : this()
    {
      Filename = filename;
    }

    /// <summary>
    /// To use an ImageType as an input image
    /// </summary>
    /// <param name="imageToSolve"></param>
    public BackgroundPlateSolver(ImageLib.ImageType imageToSolve)
      : this()
    {
      Filename = null;
      ImageToSolve = imageToSolve;
    }

    /// <summary>
    /// Every public constructor chains here, so the MatchLib flags and the ImageLib error mode are
    /// set each time a solver is created.
    /// </summary>
    private BackgroundPlateSolver()
    {
      // Throw C# exceptions, instead of ugly messageboxes
      ImageLib.ThrowExceptionOnError();

      RunningTime = new Stopwatch();
      CancelTime = new Stopwatch();

      // If client knows a value for ArcsecPerPixelGuess,
      // then it may optionally specify that guess. The plate solver
      // will then prioritize finding matches that are consistent
      // with that pixel scale.
      ArcsecPerPixelGuess = 1.0;

      // Experimental DLL flags; enables newer, experimental matching algorithms
      MatchLib.EnableAllSkyMatch = true;
      // These are static library settings, so they apply to every solve in the process, not just
      // this instance.
      MatchLib.EnableLocalOrcaMatch = true;
      MatchLib.EnableTriangleMatch = true;
    }

    /// <summary>
    /// Log messages for the caller to display
    /// </summary>
    public event Action<string> OnLogEvent;

    /// <summary>
    /// Called when the search is complete. At that point, the caller can inspect the data.
    /// </summary>
    public event Action<BackgroundPlateSolver> OnSolveFinished;

    /// <summary>
    /// The file containing the image to plate solve, or null if we are using ImageToSolve instead
    /// </summary>
    public string Filename { get; private set; }

    /// <summary>
    /// If Filename is null, use this instead.
    /// </summary>
    public ImageLib.ImageType ImageToSolve { get; private set; }

    /// <summary>
    /// Optionally, clients may specify and expected pixel scale.
    /// This allows the plate solver to priotize finding solutions
    /// with a close enough match to this pixel scale.
    /// Assuming nothing else, your initial guess can be fairly crude;
    /// the search algorithm is designed to consider a wide range of
    /// plate scales nearby to this value. For best results, the value
    /// specified here should be the highest accuracy possible -
    /// typically +/- 1%
    /// </summary>
    public double ArcsecPerPixelGuess { get; set; }

    /// <summary>
    /// Set this value to indicate that CenterRa2000GuessRads and
    /// CenterDec2000GuessRads have valid values.
    /// </summary>
    public bool UseStartingCoordinates { get; set; }
    public double CenterRa2000GuessRads { get; set; }
    public double CenterDec2000GuessRads { get; set; }

    /// <summary>
    /// How long did it take to find a match?
    /// </summary>
    public Stopwatch RunningTime { get; private set; }

    /// <summary>
    /// How long did it take to stop a search once Cancel() was called?
    /// </summary>
    public Stopwatch CancelTime { get; private set; }

    /// <summary>
    /// Set once the image is loaded
    /// </summary>
    public bool IsLoading { get; private set; }
    public bool IsLoaded { get; private set; }

    /// <summary>
    /// Set once it begins extracting
    /// </summary>
    public bool IsExtracting { get; private set; }
    public bool IsExtracted { get; private set; }
    public int NumExtractedStars { get; private set; }

    /// <summary>
    /// Set once it finishes extracting and begins matching
    /// </summary>
    public bool IsMatching { get; private set; }
    public bool FoundMatch { get; private set; }

    /// <summary>
    /// Set once it is finished, whether successful or not
    /// </summary>
    public bool IsFinished { get; private set; }

    /// <summary>
    /// These properties are only valid once it has finished successfuly
    /// </summary>
    public int NumMatchedStars { get; private set; }
    public double MatchRmsErrorArcsec { get; private set; }
    public double MatchRmsErrorPixels { get; private set; }
    public double CenterRaRad2000 { get; private set; }
    public double CenterDecRad2000 { get; private set; }
    public double MatchedArcsecPerPixel { get; private set; }
    public double RotationAngleDegs { get; private set; }
    public MatchLib.PlateListType Plate { get; private set; }

    /// <summary>
    /// Not set if it never finished; will be set if there is an exception to look at (out of memory, etc)
    /// </summary>
    public Exception Error { get; private set; }

    /// <summary>
    /// Checks if the PlateSolve catalog is in place.
    /// Optionally, returns an error message if the catalog couldn't be found.
    /// </summary>
    public static bool IsCatalogOk(out string errorMessage)
    {
      MatchLib.SetCatalogLocation(CatalogPath);
      var found = MatchLib.VerifyCatalog();
      if (!found)
      {
        errorMessage = "Catalog files not found at " + CatalogPath;
        return false;
      }

      try
      {
        MatchLib.GetOrcaCatalogInfo();
        errorMessage = null;
        return true;
      }
      catch (Exception ex)
      {
        errorMessage = ex.Message;
        return false;
      }
    }

    private void DoSolve()
    {
      try
      {
        // Replaces the stopwatch from the constructor, so RunningTime measures only the solve
        // itself.
        RunningTime = Stopwatch.StartNew();
        // MatchLib events are static; the handlers are removed in finally so a finished solver
        // stops receiving log text from later solves.
        MatchLib.MatchInProgress += Log;
        MatchLib.ExtractionInProgress += Log;

        string errMsg;
        if (!IsCatalogOk(out errMsg))
        {
          var msg = string.Format("Unable to find PlateSolve catalog at {0}: {1}", CatalogPath, errMsg);
          Log(msg);
          throw new Exception(msg);
        }

        Log("Loading image");
        IsLoading = true;

        ImageLib.ImageType image;
        if (Filename != null)
        {
          image = new ImageLib.ImageType();
          ImageLib.OpenAnyImageType(Filename, ref image);
        }
        else
        {
          image = ImageToSolve;
        }

        IsLoaded = true;
        IsLoading = false;

        // A cancel request is checked only between stages. An early return still runs the finally
        // block, so IsFinished is set and OnSolveFinished is raised.
        if (_cancelRequested) return;

        var plate = new MatchLib.PlateListType();
        plate.Px = image.N1;
        plate.Py = image.N2;
        // Plate size is given in radians; 206264.806 is arcseconds per radian. For example, 4096
        // px at 1.0"/px gives about 0.01986 rad.
        plate.XSize = image.N1 * ArcsecPerPixelGuess / 206264.806;
        plate.YSize = image.N2 * ArcsecPerPixelGuess / 206264.806;
        plate.HaveStartingCoords = UseStartingCoordinates;
        if (UseStartingCoordinates)
        {
          plate.RARadCen = CenterRa2000GuessRads;
          plate.DecRadCen = CenterDec2000GuessRads;
        }

        Log("Extracting stars");
        IsExtracting = true;
        MatchLib.ExtractStars(ref image, ref plate, true);
        if (_cancelRequested) return;

        NumExtractedStars = plate.NumPlate;
        IsExtracted = true;
        IsExtracting = false;
        Log("Matching with " + plate.NumPlate + " stars");
        IsMatching = true;

        MatchLib.PlateMatch(ref plate);
        if (_cancelRequested) return;

        FoundMatch = plate.IsMatched;
        NumMatchedStars = plate.NumMatched;

        // Chooses which fit error to report based on NumCoef: FitError* when NumCoef is 0, and
        // FitError3* otherwise.
        if (plate.Xform.NumCoef == 0)
        {
          MatchRmsErrorArcsec = MathUtil.RadsToArcsec(plate.Xform.FitErrorRadians);
          MatchRmsErrorPixels = plate.Xform.FitErrorPix;
        }
        else
        {
          MatchRmsErrorArcsec = MathUtil.RadsToArcsec(plate.Xform.FitError3Radians);
          MatchRmsErrorPixels = plate.Xform.FitError3Pix;
        }

        CenterRaRad2000 = plate.RARadCen;
        CenterDecRad2000 = plate.DecRadCen;
        // Converts the matched scale back to arcsec per pixel using the same arcseconds-per-radian
        // constant.
        MatchedArcsecPerPixel = 206264.806 / plate.Xform.Scale;
        RotationAngleDegs = plate.Xform.Rotation;
        Plate = plate;
        IsMatching = false;
      }
      catch (Exception ex)
      {
        Log("Error: " + ex.Message);
        FoundMatch = false;
        Error = ex;
      }
      finally
      {
        RunningTime.Stop();
        // Stops CancelTime even when no cancel happened; the stopwatch from the constructor was
        // never started, so it stays at zero.
        CancelTime.Stop();
        IsFinished = true;
        MatchLib.MatchInProgress -= Log;
        MatchLib.ExtractionInProgress -= Log;
        if (_cancelRequested)
        {
          Log("Cancelled");
        }
        else
        {
          Log("Finished searching");
        }

        if (OnSolveFinished != null)
        {
          // Raised on the solver thread, not the caller's thread, so handlers that touch UI must
          // marshal back themselves.
          OnSolveFinished(this);
        }
      }
    }

    public void BeginSolve()
    {
      _solveThread = new System.Threading.Thread(DoSolve);
      // A fixed culture on the worker thread keeps number formatting in the solver independent of
      // the user's locale.
      _solveThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
      _solveThread.Start();
    }

    // Terminates the thread to kill an ongoing plate solve.
    // This is currently known to lead CPU usage to drop,
    // but for whatever reason the ORCA solver keeps chuggin
    // along in the background. As a result, the current behavior
    // is to simply let the matches "run to completion" in the
    // background.
    public void KillThread()
    {
      // Only a thread in the Running state is aborted; a thread that is blocked or waiting is left
      // alone.
      if (_solveThread != null &&
        _solveThread.ThreadState == System.Threading.ThreadState.Running)
      {
        Log("Aborting match");
        _solveThread.Abort();
      }
    }

    public void Cancel()
    {
      Debug.WriteLine("User wants to cancel");
      // Restarts timing from the cancel request; the finally block in DoSolve stops it, so it
      // measures how long the stop took.
      CancelTime = Stopwatch.StartNew();
      // A plain field written from the caller's thread and read by the solver thread without
      // locking.
      _cancelRequested = true;
      MatchLib.KillProcess();  // Kills any subprocess used as part of this operation
    }

    /// <summary>
    /// Stops the solve at its next stage (the Stop button); the solver thread is left to end itself, as KillThread explains.
    /// </summary>
    public void Abort()
    {
      Cancel();
    }

    private void Log(string text)
    {
      var handler = OnLogEvent;
      if (handler == null) return;
      handler(text);
    }

    private Thread _solveThread;
    private bool _cancelRequested = false;
  }
}
