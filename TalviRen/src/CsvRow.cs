/*
 * Holds one row of loosely typed CSV values and converts them by column index on demand, parsing
 * doubles with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TalviRen
{
  public class CsvRow
  {
    public List<object> Value = new List<object>();
    public int IntValue(int i) => Convert.ToInt32(this.Value[i]);
    public double DblValue(int i) => Convert.ToDouble(this.Value[i], CultureInfo.InvariantCulture);
    /// <summary>
    /// Casts rather than converts, so a non-string value throws InvalidCastException.
    /// </summary>
    public string StrValue(int i) => (string)this.Value[i];
    public double[] ToDoubleArray() { return Value.Select(x => Convert.ToDouble(x, CultureInfo.InvariantCulture)).ToArray(); }
    public int[] ToIntArray() { return Value.Select(x => Convert.ToInt32(x)).ToArray(); }
  }
}
