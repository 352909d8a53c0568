using System;
using TalviRen.Maths;
using ValleRa;

namespace TalviRen
{
  /// <summary>
  /// Identifies the center of rotation, given two plate solutions of
  /// the same field from the same center of rotation.
  /// </summary>
  public class CenterOfRotation
  {
    // Used to identify the working area; will halt prematurely if the
    // algorithm guesses a point that is outside the area specified by
    // the two images. This situation can occur if the two images have
    // a large enough field of rotation to make convergence impossible.
    private double _minX, _minY, _maxX, _maxY;

    // Max number of iterations to attempt before quitting.
    public int MaxIterations { get; set; } = 10000;

    // Criteria, in pixels, that is acceptable as convergence
    // ((0, 0) position of the plates have the same RA, Dec center)
    public double ConvergenceCriteriaPixels { get; set; } = 0.1;

    // Two images must be separated by at least this many degrees
    // in order for the algo to be able to solve.
    public double MinDeltaAngleDegs { get; set; } = 5;

    // When identifying the working area, calculate the "half-diagonal"
    // of the original image. Then expand every direction by this
    // number of times, and consider all points within that area
    // as part of the working area.
    public double MaxWorkingAreaFovs { get; set; } = 2;

    public event Action<string> TextLogged;

    public void FindCenterOfRotation(
      MatchLib.PlateListType plate1, MatchLib.PlateListType plate2,
      double x0, double y0,
      out double xCenter, out double yCenter,
      out bool converged)
    {
      SanityCheckPlates(plate1, plate2);
      SetWorkingArea(plate1);
      FindCenterOfRotationUsingChordMidpoints(plate1, plate2, x0, y0, out xCenter, out yCenter, out converged);
    }

    private void CheckIfInWorkingArea(double x, double y)
    {
      if (x < _minX || x > _maxX ||
        y < _minY || y > _maxY)
      {
        throw new Exception(string.Format("No solution found; travelled too far off frame ({0}, {1})", x, y));
      }
    }

    /// <summary>
    /// Repeatedly maps a point through plate1 to sky and back into plate2, then moves to the
    /// midpoint of the point and its image. The fixed point of that mapping is the rotation center.
    /// </summary>
    private void FindCenterOfRotationUsingChordMidpoints(
      MatchLib.PlateListType plate1, MatchLib.PlateListType plate2,
      double x0, double y0,
      out double xCenter, out double yCenter,
      out bool converged)
    {
      xCenter = x0;
      yCenter = y0;

      for (var iter = 0; iter < MaxIterations; ++iter)
      {
        var x1 = 0.0;
        var y1 = 0.0;
        var eqX = 0.0;
        var eqY = 0.0;
        MatchLib.TransformPlateToJ2000(plate1.Xform, x0, y0, ref eqX, ref eqY);
        MatchLib.TransformJ2000ToPlate(plate2.Xform, eqX, eqY, ref x1, ref y1);

        var x1_ = (x0 + x1) / 2;
        var y1_ = (y0 + y1) / 2;
        // Throws rather than reporting non-convergence when the midpoint leaves the working area.
        CheckIfInWorkingArea(x1_, y1_);

        // The step from the old point to the midpoint is half the point-to-image distance, so
        // convergence at 0.1 px means the image lies within 0.2 px of the point.
        var distance = MathUtil.Hypot(x1_ - x0, y1_ - y0);

        Log(string.Format("Iteration {0}: start = ({1}, {2}), mid = ({3}, {4}), dist = {5}", iter, x0, y0, x1_, y1_, distance));
        xCenter = x1_;
        yCenter = y1_;
        
        if (distance < ConvergenceCriteriaPixels)
        {
          converged = true;
          return;
        }

        x0 = x1_;
        y0 = y1_;
      }

      converged = false;
    }

    private void SanityCheckPlates(MatchLib.PlateListType plate1, MatchLib.PlateListType plate2)
    {
      if (!plate1.IsMatched || !plate2.IsMatched)
      {
        throw new Exception("Images do not have a valid plate solution");
      }

      if ((plate1.Px != plate2.Px) || (plate1.Py != plate2.Py))
      {
        throw new Exception(string.Format("Images do not have the same dimensions: ({0} x {1}) vs ({2} x {3})",
          plate1.Px, plate1.Py, plate2.Px, plate2.Py));
      }

      // The difference is wrapped to -180..180, so 359 and 1 degrees count as 2 degrees apart, not
      // 358.
      var deltaAngle = MathUtil.Rerange(plate1.Xform.Rotation - plate2.Xform.Rotation, -180, +180);
      if (System.Math.Abs(deltaAngle) < MinDeltaAngleDegs)
      {
        throw new Exception(string.Format("Not enough difference in rotation between the two images (measured {0:0.000} degs; need at least {1}",
          deltaAngle, MinDeltaAngleDegs));
      }
    }

    private void SetWorkingArea(MatchLib.PlateListType plate1)
    {
      // halfDiag is the full diagonal times MaxWorkingAreaFovs. For example, a 3000x2000 image
      // with the default 2 gives about 7211 px on each side of the center.
      var diagonal = MathUtil.Hypot(plate1.Px, plate1.Py);
      var centerX = plate1.Px / 2.0;
      var centerY = plate1.Py / 2.0;
      var halfDiag = diagonal * MaxWorkingAreaFovs;

      _minX = centerX - halfDiag;
      _minY = centerY - halfDiag;
      _maxX = centerX + halfDiag;
      _maxY = centerY + halfDiag;
    }

    private void Log(string text)
    {
      if (TextLogged != null)
      {
        TextLogged(text);
      }
    }
  }
}
