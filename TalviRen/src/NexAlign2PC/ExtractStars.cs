/*
 * Holds per-star accumulators (intensity total, coordinate sums and squared sums, pixel count,
 * centroid) plus two comparers that sort stars in descending order, one by Total and one by N.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Image16b;

namespace NexAlign2PC
{
  //=====================================================================================
  public class StarType
  { public double Total;
    public double Sx;
    public double Sy;
    public double Sx2;
    public double Sy2;
    public double RMS;
    public double N;
    public double Xcen;
    public double Ycen;

    public StarType()
    { Total = 0.0;
      Sx = 0.0;
      Sy = 0.0;
      Sx2 = 0.0;
      Sy2 = 0.0;
      RMS = 0.0;
      N = 0.0;
      Xcen = 0.0;
      Ycen = 0.0;
    }
  }
  //=====================================================================================
  public class StarCompareByBrightness : IComparer<StarType>
  {
    /// <summary>
    /// Returns -1 when A has the larger Total, so List.Sort puts the brightest star first; equal
    /// totals compare as 0.
    /// </summary>
    public virtual int Compare(StarType StarA, StarType StarB)
    { if (StarA.Total > StarB.Total) return -1;
      if (StarA.Total == StarB.Total) return 0;
      return 1;
    }
  }
  //=====================================================================================
  public class StarCompareByPixels : IComparer<StarType>
  {
    /// <summary>
    /// Same descending order, keyed on pixel count N.
    /// </summary>
    public virtual int Compare(StarType StarA, StarType StarB)
    { if (StarA.N > StarB.N) return -1;
      if (StarA.N == StarB.N) return 0;
      return 1;
    }
  }
}
