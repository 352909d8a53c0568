using System;
using TalviRen.Maths;

namespace TalviRen.Astro
{
  /// <summary>
  /// This struct encapsulates an angle, while providing manipulation in various units.  To construct a new angle from a given unit,
  /// use one of the factory methods, such as Angle.FromDegs().
  /// </summary>
  public struct Angle
  {
    private double _radians; // The actual scalar for any given Angle instance, stored as radians

    private Angle(double radians)
    {
      _radians = radians;
    }

    /// <summary>
    /// Convert the given value, in revolutions, into an Angle
    /// </summary>
    /// <param name="revolutions">Revolutions (2Pi radians per revolution).</param>
    /// <returns>An Angle of the given value</returns>
    public static Angle FromRevs(double revolutions)
    {
      return new Angle(revolutions * (2.0 * Math.PI));
    }

    /// <summary>
    /// Convert the given value, in radians, into an Angle
    /// </summary>
    /// <param name="radians">Radians</param>
    /// <returns>An Angle of the given value</returns>
    public static Angle FromRads(double radians)
    {
      return new Angle(radians);
    }

    /// <summary>
    /// Convert the given value, in degrees, into an Angle
    /// </summary>
    /// <param name="degrees">Degrees</param>
    /// <returns>An Angle of the given value</returns>
    public static Angle FromDegs(double degrees)
    {
      return new Angle(degrees * Math.PI / 180);
    }

    /// <summary>
    /// Convert the given value, in hours (15 degrees per hour), into an Angle
    /// </summary>
    /// <param name="hours">Hours</param>
    /// <returns>An Angle of the given value</returns>
    public static Angle FromHours(double hours)
    {
      return Angle.FromDegs(hours * 15.0);
    }

    /// <summary>
    /// Convert the given value, in arcminutes, into an Angle
    /// </summary>
    /// <param name="arcmin">Arcmin</param>
    /// <returns>An Angle of the given value</returns>
    public static Angle FromArcmin(double arcmin)
    {
      return Angle.FromDegs(arcmin / 60);
    }

    /// <summary>
    /// Convert the given value, in Arcsec, into an Angle
    /// </summary>
    /// <param name="arcsec">Arcsec</param>
    /// <returns>An Angle of the given value</returns>
    public static Angle FromArcsec(double arcsec)
    {
      return Angle.FromDegs(arcsec / 3600);
    }

    /// <summary>
    /// Convert the given sexagesimal dms values into an Angle
    /// </summary>
    /// <param name="sign">1 for +, -1 for -</param>
    /// <param name="degs">Degrees</param>
    /// <param name="mins">Arcminutes</param>
    /// <param name="secs">Arcseconds</param>
    /// <returns>An Angle of the given value</returns>
    public static Angle FromDms(int sign, double degs, double mins, double secs)
    {
      // The parts are summed as magnitudes and the sign is applied after. A negative degs passed
      // with sign 1 therefore subtracts only the degrees, not the minutes and seconds.
      double value = degs + mins / 60 + secs / 3600;
      if (sign < 0)
        value = -value;
      return Angle.FromDegs(value);
    }

    /// <summary>
    /// Convert the given sexagesimal dms string (e.g. "23:59:42.123", or "23:59:42" or "+125:45") into an Angle
    /// </summary>
    /// <param name="dms">Sexagesimal string</param>
    /// <returns>An Angle of the given value</returns>
    public static Angle FromDms(string dms)
    {
      int sign;
      double degs, mins, secs;
      SplitSexagesimalString(dms, out sign, out degs, out mins, out secs);

      return Angle.FromDms(sign, degs, mins, secs);
    }

    /// <summary>
    /// Convert the given sexagesimal hms values into an Angle
    /// </summary>
    /// <param name="sign">1 for +, -1 for -</param>
    /// <param name="hours">Hours</param>
    /// <param name="mins">Arcminutes</param>
    /// <param name="secs">Arcseconds</param>
    /// <returns>An Angle of the given value</returns>
    public static Angle FromHms(int sign, double hours, double mins, double secs)
    {
      // This is the same as FromDms, but the total is in hours and gets multiplied by 15 later.
      // For example, 1h 30m gives 1.5 h, which is 22.5 degs.
      double value = hours + mins / 60 + secs / 3600;
      if (sign < 0)
        value = -value;
      return Angle.FromHours(value);
    }

    /// <summary>
    /// Convert the given sexagesimal hms string (e.g. "23:59:42.123", or "23:59:42" or "+12.543" or "+12:32.4") into an Angle
    /// </summary>
    /// <param name="hms">Sexagesimal string</param>
    /// <returns>An Angle of the given value</returns>
    public static Angle FromHms(string hms)
    {
      int sign;
      double hours, mins, secs;
      SplitSexagesimalString(hms, out sign, out hours, out mins, out secs);

      return Angle.FromHms(sign, hours, mins, secs);
    }

    /// <summary>
    /// Get this Angle in revolutions
    /// </summary>
    public double Revs
    {
      get { return _radians / (2 * Math.PI); }
      set { _radians = value * 2 * Math.PI; }
    }

    /// <summary>
    /// Get this Angle in radians
    /// </summary>
    public double Rads
    {
      get { return _radians; }
      set { _radians = value; }
    }

    /// <summary>
    /// Get this Angle in degrees
    /// </summary>
    public double Degs
    {
      get { return _radians * 180.0 / Math.PI; }
      set { _radians = value * Math.PI / 180; }
    }

    /// <summary>
    /// Get this Angle in hours (15 degrees per hour)
    /// </summary>
    public double Hours
    {
      get { return Degs / 15.0; }
      set { Degs = value * 15.0; }
    }

    /// <summary>
    /// Get this Angle in arcminutes 
    /// </summary>
    public double TotalArcmin
    {
      get { return Degs * 60.0; }
    }

    /// <summary>
    /// Get this Angle in arcsec
    /// </summary>
    public double TotalArcsec
    {
      get { return Degs * 3600.0; }
    }

    /// <summary>
    /// Returns string representation of this Angle as degrees, followed by " degs".
    /// </summary>
    /// <returns>Degrees</returns>
    public override string ToString() // default is as degrees, simple
    {
      return string.Format("{0} degs", Degs);
    }

    /// <summary>
    /// Return this Angle, as either degrees, arcmin, or arcsec (depending on size) with the given number of decimal places
    /// </summary>
    /// <param name="numDecimalPlaces">Number of decimal places</param>
    /// <returns>String representation of this Angle, with the units</returns>
    public string ToStringWithUnits(int numDecimalPlaces)
    {
      string decString = "";
      if (numDecimalPlaces > 0)
      {
        // Repeat is used here as an extension method on string. It builds a custom format such as
        // "{0:0.000} {1}" for 3 places. With zero or a negative count, it formats as a whole
        // number.
        decString = "." + "0".Repeat(numDecimalPlaces);
      }
      var arcStr = "{0:0" + decString + "} {1}";

      Angle absThis = Abs(this);

      // The unit is chosen from the magnitude, but the signed value is printed. So -30 arcsec
      // still prints as "-30 arcsec". The cut-offs are 60 arcsec and 60 arcmin, which is 1 deg.
      if (absThis.TotalArcsec < 60.0)
      {
        return string.Format(arcStr, TotalArcsec, "arcsec");
      }
      else if (absThis.TotalArcmin < 60.0)
      {
        return string.Format(arcStr, TotalArcmin, "arcmin");
      }
      else
      {
        return string.Format(arcStr, Degs, "degs");
      }
    }

    // Methods

    /// <summary>
    /// Return an angle equal to this angle's absolute value
    /// </summary>
    public Angle Abs()
    {
      // This writes to the field and then returns a copy. The instance it is called on changes, so
      // a call on a local variable alters that local as well as producing the result.
      _radians = Math.Abs(_radians);
      return this;
    }

    /// <summary>
    /// Return an angle range-normalized to be between min and max, for example, to be between -pi and pi radians, or -90 and 90 degs.
    /// </summary>
    /// <param name="min">Minimum angle</param>
    /// <param name="max">Maximum angle</param>
    public Angle Rerange(Angle min, Angle max)
    {
      // This assumes max > min. If max equals min, dRange is zero and the % yields NaN. If max is
      // below min, results fall in (max-min, 0] offset by min.
      var dRange = max._radians - min._radians; // +ve
      // C# % keeps the sign of the dividend, so the first % can be negative; adding dRange and
      // taking % again lands the result in [min, max). Example: -30 degs into 0..360 gives (360 +
      // -30) % 360 + 0 = 330. A value equal to max wraps to min.
      _radians = ((dRange + (_radians - min._radians) % dRange) % dRange) + min._radians; // adds an initial multiple of range here so we never get negative numbers after the mod
      return this;
    }

    /// <summary>
    /// Rerange this angle, such that its value in degrees is between min and max, for example, between 0 and 180
    /// </summary>
    /// <param name="min">Minimum value in degrees</param>
    /// <param name="max">Maximum value in degrees</param>
    public Angle RerangeDegs(double min, double max)
    {
      return Rerange(FromDegs(min), FromDegs(max));
    }

    /// <summary>
    /// Rerange this angle, such that its value in degs is between (min) and (min+360)
    /// </summary>
    /// <param name="min">Minimum value in degrees</param>
    public Angle RerangeDegs(double min)
    {
      return Rerange(FromDegs(min), FromDegs(min + 360));
    }

    /// <summary>
    /// Rerange this angle, such that its value in radians is between (min) and (min+2*PI)
    /// </summary>
    /// <param name="min">Minimum value in radians</param>
    /// <returns>Modified version of this Angle</returns>
    public Angle RerangeRads(double minRads)
    {
      return Rerange(FromRads(minRads), FromRads(minRads + 2 * Math.PI));
    }

    /// <summary>
    /// Rerange this angle, such that its value in hours is between min and max, for example, between 0 and 24
    /// </summary>
    /// <param name="min">Mimimum value in hours</param>
    /// <param name="max">Maximum value in hours</param>
    public Angle RerangeHours(double min, double max)
    {
      return Rerange(FromHours(min), FromHours(max));
    }

    /// <summary>
    /// Return the components of this angle, as degs (sign, deg, arcmin, arcsec)
    /// </summary>
    /// <param name="sign">1 for positive (0 or greater), or -1 for negative</param>
    /// <param name="degs">Absolute value of whole degrees, as integer</param>
    /// <param name="mins">Absolute value of arcmins</param>
    /// <param name="secs">Absolute value of arcseconds</param>
    public void ToDms(out int sign, out int degs, out int mins, out double secs)
    {
      // The split is done on the degree value, so the sign comes from Degs. Zero counts as
      // positive.
      SplitSexagesimal(Degs, out sign, out degs, out mins, out secs);
    }

    /// <summary>
    /// Return the sexagesimal representation, of form "DD:MM:SS", where DD is degrees, MM is arcmins, and SS is arcseconds
    /// </summary>
    /// <returns>Sexagesimal string</returns>
    public string ToDms()
    {
      return this.ToDms(SexagesimalFormat.Simple1);
    }

    /// <summary>
    /// Return the sexagesimal representation, using the given Sexagesimal Format
    /// </summary>
    /// <param name="format">SexagesimalFormat</param>
    /// <returns>Sexagesimal string</returns>
    public string ToDms(SexagesimalFormat format)
    {
      int sign, degs, mins;
      double secs;
      this.ToDms(out sign, out degs, out mins, out secs);
      return format.ToString(sign, degs, mins, secs);
    }

    /// <summary>
    /// Return a string using minimal sexagesimal format (degs, arcmin, arcsec), using only 
    /// the maximum necessary components.  For example, 3.014 degs returns "3° 00′ 50"",
    /// 0.001 degs returns "3.6"", and -3.0 degs returns "-3° 00′ 00""
    /// </summary>
    public string ToShortDms()
    {
      int sign, degs, mins;
      double secs;
      ToDms(out sign, out degs, out mins, out secs);
      secs = Math.Round(secs, (degs > 0 || mins > 0) ? 0 : 1, MidpointRounding.AwayFromZero);
      if (secs >= 60)
      {
        secs -= 60;
        if (++mins >= 60)
        {
          mins -= 60;
          degs++;
        }
      }

      string sgnTxt = "";
      if (sign < 0)
        sgnTxt = "-";

      // The unit shown is picked from the most significant non-zero component. secs is rounded and
      // carried first, so 59.6 prints as "00" in the next minute.
      if (degs > 0)
        return string.Format("{0}{1}° {2:00}′ {3:00}\"", sgnTxt, degs, mins, secs);
      else if (mins > 0)
        return string.Format("{0}{1}′ {2:00}\"", sgnTxt, mins, secs);
      else
        return string.Format("{0}{1:0.0}\"", sgnTxt, secs);
    }

    /// <summary>
    /// Return the components of this angle, as hours (sign, hr, min, sec)
    /// </summary>
    /// <param name="sign">1 for positive (0 or greater), or -1 for negative</param>
    /// <param name="hours">Absolute value of whole hours, as integer</param>
    /// <param name="mins">Absolute value of arcmins</param>
    /// <param name="secs">Absolute value of arcseconds</param>
    public void ToHms(out int sign, out int hours, out int mins, out double secs)
    {
      // This is the same split done on the hour value. For example, -1.5 h gives sign -1, 1 h, 30
      // min and 0 s.
      SplitSexagesimal(Hours, out sign, out hours, out mins, out secs);
    }

    /// <summary>
    /// Return a string of this Angle in hms format with the most common default format (HH:MM:SS.SSS)
    /// </summary>
    public string ToHms()
    {
      return ToHms(SexagesimalFormat.Simple2);
    }

    /// <summary>
    /// Return a string of this Angle in hms format with the given SexagesimalFormat
    /// </summary>
    /// <param name="format">SexagesimalFormat (default is SexagesimalFormat.Simple2)</param>
    public string ToHms(SexagesimalFormat format)
    {
      int sign, hours, mins;
      double secs;
      ToHms(out sign, out hours, out mins, out secs);
      return format.ToString(sign, hours, mins, secs);
    }

    // Equality Operations

    /// <summary>
    /// Returns hashcode for this Angle.
    /// </summary>
    public override int GetHashCode()
    {
      unchecked // Overflow is fine, just wrap
      {
        int hash = 0;
        // This hashes only _radians. Because == and Equals compare that same double, equal angles
        // get equal hashes.
        hash += 1000000007 * _radians.GetHashCode();
        return hash;
      }
    }

    public override bool Equals(object obj)
    {
      return obj is Angle && Equals((Angle)obj);
    }

    public bool Equals(Angle other)
    {
      // Object.Equals boxes the doubles and uses Double.Equals. That treats NaN as equal to NaN,
      // while == below does not. So Equals and == disagree for NaN.
      return Object.Equals(this._radians, other._radians);
    }

    public bool IsInCircularRange(Angle startAngle, Angle endAngle)
    {
      // The start angle is shifted to zero, and both the point and the end angle are wrapped into
      // [0, 360). The range is then read counter-clockwise from startAngle. So a range from 350 to
      // 10 degs holds 5 degs (relative 15 <= 20).
      Angle relativeAngle = this - startAngle;
      // Rerange changes the variable it is called on, so its return value can be ignored here.
      relativeAngle.RerangeDegs(0, 360);
      Angle relativeEndAngle = endAngle - startAngle;
      relativeEndAngle.RerangeDegs(0, 360);
      // A point at startAngle always gives relative 0 and is counted in the range. When startAngle
      // equals endAngle, only that exact point passes.
      return relativeAngle <= relativeEndAngle;
    }

    /// <summary>
    /// These are public mutable static fields. Because Rerange and Abs change the instance they are
    /// called on, calling them on Zero or Invalid changes the shared value.
    /// </summary>
    static public Angle Zero = new Angle(0);
    /// <summary>
    /// A negative infinity is used here as the marker value. Any finite angle compares greater than
    /// it.
    /// </summary>
    static public Angle Invalid = new Angle(Double.NegativeInfinity);


    // MATH OPERATIONS

    public static Angle operator +(Angle a, Angle b)
    {
      return Angle.FromRads(a._radians + b._radians);
    }

    public static Angle operator -(Angle a, Angle b)
    {
      return Angle.FromRads(a._radians - b._radians);
    }

    public static Angle operator -(Angle a)
    {
      return Angle.FromRads(-a._radians);
    }

    public static Angle operator *(Angle left, double right)
    {
      return Angle.FromRads(left._radians * right);
    }

    public static Angle operator *(double left, Angle right)
    {
      return Angle.FromRads(left * right._radians);
    }

    public static Angle operator /(Angle left, double right)
    {
      return Angle.FromRads(left._radians / right);
    }

    public static bool operator <(Angle left, Angle right)
    {
      return left._radians < right._radians;
    }

    public static bool operator >(Angle left, Angle right)
    {
      return left._radians > right._radians;
    }

    public static bool operator <=(Angle left, Angle right)
    {
      return left._radians <= right._radians;
    }

    public static bool operator >=(Angle left, Angle right)
    {
      return left._radians >= right._radians;
    }

    /// <summary>
    /// This is an exact floating-point comparison. Angles produced through different unit
    /// conversions can differ in the last bit.
    /// </summary>
    public static bool operator ==(Angle left, Angle right)
    {
      return left._radians == right._radians;
    }

    public static bool operator !=(Angle left, Angle right)
    {
      return left._radians != right._radians;
    }

    // TRIG DUPLICATE OF SYSTEM.MATH
    public static double Sin(Angle arg)
    {
      return Math.Sin(arg._radians);
    }

    public static double Cos(Angle arg)
    {
      return Math.Cos(arg._radians);
    }

    public static double Tan(Angle arg)
    {
      return Math.Tan(arg._radians);
    }

    public static Angle Asin(double arg)
    {
      return Angle.FromRads(Math.Asin(arg));
    }

    public static Angle Acos(double arg)
    {
      return Angle.FromRads(Math.Acos(arg));
    }

    public static Angle Atan2(double y, double x)
    {
      return Angle.FromRads(Math.Atan2(y, x));
    }

    public static Angle Abs(Angle arg)
    {
      return new Angle(Math.Abs(arg.Rads));
    }

    /// <summary>
    /// The inputs are converted to radians for MathUtil, and its radian result is wrapped back into
    /// an Angle.
    /// </summary>
    public static Angle SphericalDistance(Angle lon1, Angle lat1, Angle lon2, Angle lat2)
    {
      double dist = MathUtil.SphericalDistanceRads(lon1.Rads, lat1.Rads, lon2.Rads, lat2.Rads);
      return Angle.FromRads(dist);
    }

    public static void SplitSexagesimal(double input, out int sign, out int degs, out int mins, out double secs)
    {
      if (input < 0.0)
      {
        sign = -1;
        input = -input;
      }
      else
      {
        sign = 1;
      }

      // The cast truncates toward zero. That is correct only because input was made non-negative
      // above. Each stage takes the fraction times 60. Example: 12.5125 gives 12, 30.75 -> 30,
      // 45.0, give or take floating-point error.
      degs = (int)input;
      input = 60.0 * (input - (double)degs);
      mins = (int)input;
      // secs is not rounded. After that error, a formatter may print it as 60 without carrying
      // into mins.
      secs = 60.0 * (input - (double)mins);
    }

    /// <summary>
    /// Split the given dms string into sign (1 for + or 0, -1 for -), degrees, arcmin, arcsec as doubles (for modern fractional SDMS notations).
    /// Allowable strings can be: [+-]dd:mm:ss, [+-]dd:mm.m, [+-]dd ...
    /// </summary>
    /// <param name="dms">dd:mm:ss</param>
    /// <param name="sign">1 for positive, or -1</param>
    /// <param name="degs">degs, absolute value</param>
    /// <param name="mins">mins, absolute value</param>
    /// <param name="secs">secs, absolute value</param>
    public static void SplitSexagesimalString(string dms, out int sign, out double degs, out double mins, out double secs)
    {
      // Positive or negative sign, optional
      sign = 1; // assume first
      dms = dms.Trim();
      // Only a leading '-' is stripped. A leading '+' stays on the first component, and the double
      // parser has to accept it. The sign is applied to the whole value, so "-0:30" is -0.5 even
      // though degs parses as 0.
      if (dms.Length > 0 && dms[0] == '-')
      {
        sign = -1;
        dms = dms.Substring(1);
      }
      // TrimEnd removes every trailing 's', not just one.
      dms = dms.TrimEnd(new char[] { 's' }); // In case they added an 's' at the end...
      // Any of these characters separates components, so "12h30m15s" splits into three parts. Two
      // adjacent separators, such as a double space, make an empty part and an extra element. That
      // either causes the length check to fail or leaves an empty string for ParseDoubleStrict.
      string[] sexES = dms.Split(new char[] { ':', ' ', '_', 'd', 'm', 'h' });
      // Split always returns at least one element, so the lower bound is only a guard. An empty
      // string gives one empty component.
      if (sexES.Length < 1 || sexES.Length > 3)
      {
        throw new FormatException("Sexagesimal number must have 1, 2, or 3 components");
      }

      // Components may be fractional. "12:32.4" gives mins = 32.4, and a fractional degs is simply
      // added to the later parts in FromDms/FromHms.
      degs = StringUtil.ParseDoubleStrict(sexES[0]);
      mins = 0.0;
      secs = 0.0;
      if (sexES.Length > 1)
      {
        mins = StringUtil.ParseDoubleStrict(sexES[1]);
      }
      if (sexES.Length > 2)
      {
        secs = StringUtil.ParseDoubleStrict(sexES[2]);
      }
    }
  }
}
