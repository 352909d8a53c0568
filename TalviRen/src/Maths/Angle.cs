/*
 * Holds an angle as one value in radians and converts it to and from revolutions, hours, degrees,
 * arcminutes, arcseconds and sexagesimal text. Create and the From methods convert input into
 * radians, and the unit properties and Get convert it back out. The Rerange methods and the
 * instance Abs change the instance they are called on and return a copy; IsInCircularRange relies
 * on this when it wraps its local differences. Sexagesimal output goes through SplitSexagesimal
 * and then a SexagesimalFormat or ToShortDms, while SplitSexagesimalString parses text for FromDms
 * and FromHms.
 */
using System;
using System.Text.RegularExpressions;

namespace TalviRen.Maths
{
    public struct Angle
    {
        public static Angle Zero = new Angle(0);
        /// <summary>
        /// Sentinel of negative infinity radians; == and Equals both report it equal to itself, and
        /// every unit conversion of it stays infinite.
        /// </summary>
        public static Angle Invalid = new Angle(double.NegativeInfinity);

        /// <summary>
        /// The only stored state: every factory converts into radians and every unit property
        /// converts out, so a round trip through degrees can pick up floating-point error.
        /// </summary>
        double _radians;

        /// <summary>
        /// Accepted by SplitSexagesimalString as an alternative to the ASCII hyphen for a leading
        /// negative sign.
        /// </summary>
        const char UnicodeMinusSign = '−';

        Angle(double radians)
        {
            _radians = radians;
        }

        /// <summary>
        /// Dispatches to the From method for the unit; any unit value without a case throws
        /// ArgumentException. Get mirrors this switch in the other direction.
        /// </summary>
        public static Angle Create(double value, AngleUnit unit)
        {
            switch (unit)
            {
                case AngleUnit.Revs: return FromRevs(value);
                case AngleUnit.Radians: return FromRads(value);
                case AngleUnit.Hours: return FromHours(value);
                case AngleUnit.Degrees: return FromDegs(value);
                case AngleUnit.Arcminutes: return FromArcmin(value);
                case AngleUnit.Arcseconds: return FromArcsec(value);
                default: throw new ArgumentException($"Cannot create angle from unit '{unit}'");
            }
        }
        public static Angle FromRevs(double revolutions)
        {
            return new Angle(revolutions * 2 * Math.PI);
        }
        public static Angle FromRads(double radians)
        {
            return new Angle(radians);
        }
        public static Angle FromDegs(double degrees)
        {
            return new Angle(degrees * Math.PI / 180);
        }
        /// <summary>
        /// Example: 2 hours is 30 degrees, stored as π/6 radians.
        /// </summary>
        public static Angle FromHours(double hours)
        {
            // 15 degs per hour
            return FromDegs(hours * 15);
        }
        public static Angle FromArcmin(double arcmin)
        {
            // 60 arcmins per deg
            return FromDegs(arcmin / 60);
        }
        public static Angle FromArcsec(double arcsec)
        {
            // 3600 arcsecs per deg
            return FromDegs(arcsec / 3600);
        }
        /// <summary>
        /// The sign applies to the summed total, so the components are expected to be non-negative;
        /// this lets a value between -1° and 0° be written with degs 0. Example: sign -1, 1°, 30′,
        /// 0″ gives -1.5°.
        /// </summary>
        public static Angle FromDms(int sign, double degs, double mins, double secs)
        {
            double total = degs + mins / 60 + secs / 3600;
            if (sign < 0)
            {
                total = -total;
            }
            return FromDegs(total);
        }
        /// <summary>
        /// Example: "-12:30:00" parses to sign -1, 12, 30, 0 and gives -12.5 degrees.
        /// </summary>
        public static Angle FromDms(string dms)
        {
            SplitSexagesimalString(dms, out int sign, out double degs, out double mins, out double secs);
            return FromDms(sign, degs, mins, secs);
        }
        /// <summary>
        /// Sums the components in hours, as FromDms does in degrees, then applies 15 degrees per
        /// hour: sign -1, 2 h, 30 m, 0 s gives -2.5 h, which is -37.5°.
        /// </summary>
        public static Angle FromHms(int sign, double hours, double mins, double secs)
        {
            double total = hours + mins / 60 + secs / 3600;
            if (sign < 0)
            {
                total = -total;
            }
            return FromHours(total);
        }
        public static Angle FromHms(string hms)
        {
            SplitSexagesimalString(hms, out int sign, out double degs, out double mins, out double secs);
            return FromHms(sign, degs, mins, secs);
        }
        public double Get(AngleUnit unit)
        {
            switch (unit)
            {
                case AngleUnit.Revs: return Revs;
                case AngleUnit.Radians: return Rads;
                case AngleUnit.Hours: return Hours;
                case AngleUnit.Degrees: return Degs;
                case AngleUnit.Arcminutes: return TotalArcmin;
                case AngleUnit.Arcseconds: return TotalArcsec;
                default: throw new ArgumentException($"Cannot convert angle to unit '{unit}'");
            }
        }
        /// <summary>
        /// Each setter overwrites the stored radians; because Angle is a struct, this changes only
        /// the variable the setter is called on.
        /// </summary>
        public double Revs
        {
            get { return _radians / (2 * Math.PI); }
            set { _radians = value * (2 * Math.PI); }
        }
        public double Rads
        {
            get { return _radians; }
            set { _radians = value; }
        }
        public double Degs
        {
            get { return _radians * 180 / Math.PI; }
            set { _radians = value * Math.PI / 180; }
        }
        public double Hours
        {
            get { return Degs / 15; }
            set { Degs = value * 15; }
        }
        public double TotalArcmin
        {
            get { return Degs * 60; }
        }
        public double TotalArcsec
        {
            get { return Degs * 3600; }
        }

        public override string ToString()
        {
            return $"{Degs} degs";
        }
        /// <summary>
        /// Picks the unit by magnitude: under 60 arcsec prints arcseconds, else under 60 arcmin
        /// prints arcminutes, else degrees. With 0 decimal places, 0.5° is 1800 arcsec but 30
        /// arcmin, so it prints "30 arcmin".
        /// </summary>
        public string ToStringWithUnits(int numDecimalPlaces)
        {
            string decPlacesStr = "";
            if (numDecimalPlaces > 0)
            {
                decPlacesStr = "." + "0".Repeat(numDecimalPlaces);
            }
            string wholeNumberFormatStr = "{0:0" + decPlacesStr + "} {1}";

            // The magnitude only chooses the unit; the printed value comes from this, so a
            // negative angle keeps its sign.
            Angle absAngle = Abs(this);
            if (absAngle.TotalArcsec < 60)
            {
                return string.Format(wholeNumberFormatStr, TotalArcsec, "arcsec");
            }
            else if (absAngle.TotalArcmin < 60)
            {
                return string.Format(wholeNumberFormatStr, TotalArcmin, "arcmin");
            }
            else
            {
                return string.Format(wholeNumberFormatStr, Degs, "degs");
            }
        }

        /// <summary>
        /// Makes this angle non-negative and returns it.
        /// </summary>
        /// <returns>absolute angle</returns>
        public Angle Abs()
        {
            // Changes this instance's field and then returns a copy, unlike the static Abs, which
            // leaves its argument alone.
            _radians = Math.Abs(_radians);
            return this;
        }

        /// <summary>
        /// Rerange angle to be within [min, max]
        /// </summary>
        /// <returns>angle within circular range</returns>
        public Angle Rerange(Angle min, Angle max)
        {
            // Width of the target range; when max equals min it is zero and the modulo below
            // yields NaN.
            double radsRange = max._radians - min._radians;
            // C# % keeps the dividend's sign, so the width is added before a second modulo to make
            // the offset non-negative; the result lies in [min, max), and an input equal to max
            // wraps to min. Example in degrees with [0, 360): -30 gives (360 + -30) % 360 = 330,
            // and 370 gives (360 + 10) % 360 = 10.
            _radians = ((radsRange + ((_radians - min._radians) % radsRange)) % radsRange) + min._radians;
            return this;
        }

        /// <summary>
        /// Rerange the angle to be within [min, max] in degrees
        /// </summary>
        public Angle RerangeDegs(double min, double max)
        {
            return Rerange(Angle.FromDegs(min), Angle.FromDegs(max));
        }

        /// <summary>
        /// Rerange angle in degrees to be within [min, min + 360).
        /// </summary>
        public Angle RerangeDegs(double min)
        {
            // With min -180 this maps onto [-180, 180); for example 190° gives (360 + 370 % 360) %
            // 360 - 180 = -170°.
            return Rerange(Angle.FromDegs(min), Angle.FromDegs(min + 360));
        }

        /// <summary>
        /// Rerange angle to be within [min, min + 2 * pi]
        /// </summary>
        public Angle RerangeRads(double minRads)
        {
            return Rerange(Angle.FromRads(minRads), Angle.FromRads(minRads + 2 * Math.PI));
        }
        /// <summary>
        /// Rerange angle to be within [min, max] in hours
        /// </summary>
        public Angle RerangeHours(double min, double max)
        {
            return Rerange(Angle.FromHours(min), Angle.FromHours(max));
        }

        /// <summary>
        /// Split the value in degrees into sign, degrees, minutes and seconds
        /// E.g. -1.65 is converted to -1, 1, 39, 0
        /// E.g. 1.65 is converted to 1, 1, 39, 0
        /// </summary>
        public void ToDms(out int sign, out int degs, out int mins, out double secs)
        {
            // Splits the signed degree value; the sign comes back separately so that all three
            // components are non-negative.
            Angle.SplitSexagesimal(Degs, out sign, out degs, out mins, out secs);
        }
        /// <summary>
        /// Convert the value in degrees to sexagesimal format, e.g. -1.65 becomes -01:39:00.0
        /// </summary>
        public string ToDms()
        {
            return ToDms(SexagesimalFormat.Simple1);
        }
        /// <summary>
        /// Convert the value in degrees to sexagesimal format using the given format
        /// </summary>
        public string ToDms(SexagesimalFormat format)
        {
            // Integer degrees and minutes are passed to the format as doubles, and the format pads
            // them to two digits.
            this.ToDms(out int sign, out int degs, out int mins, out double secs);
            return format.ToString(sign, degs, mins, secs);
        }

        /// <summary>
        /// Convert the value in degrees to a simple string with selected components, e.g. 10° 16′ 00"
        /// </summary>
        public string ToShortDms()
        {
            this.ToDms(out int sign, out int degs, out int mins, out double secs);
            // Seconds are rounded to whole numbers when degrees or minutes will be shown,
            // otherwise to one decimal, with halves rounded away from zero.
            secs = Math.Round(secs, (degs > 0 || mins > 0) ? 0 : 1, MidpointRounding.AwayFromZero);
            // Rounding can reach 60, which is carried upward: 0° 59′ 59.7″ rounds to 60″, becomes
            // 0″ and 60′, then 0′ and 1°, and prints as 1° 00′ 00″.
            if (secs >= 60)
            {
                secs -= 60;
                mins++;
                if (mins >= 60)
                {
                    mins -= 60;
                    degs++;
                }
            }
            string signStr = "";
            if (sign < 0)
            {
                signStr = "-";
            }
            // The largest non-zero component picks the layout: degrees with padded minutes and
            // seconds, minutes with padded seconds, or seconds alone with one decimal.
            if (degs > 0)
            {
                return $"{signStr}{degs}° {mins:00}′ {secs:00}\"";
            }
            else if (mins > 0)
            {
                return $"{signStr}{mins}′ {secs:00}\"";
            }
            else
            {
                return $"{signStr}{secs:0.0}\"";
            }
        }

        /// <summary>
        /// Split the value in hours into sign, hours, minutes and seconds
        /// E.g. -1.65 is converted to -1, 1, 39, 0
        /// E.g. 1.65 is converted to 1, 1, 39, 0
        /// </summary>
        public void ToHms(out int sign, out int hours, out int mins, out double secs)
        {
            // Same split as ToDms, applied to the value in hours.
            Angle.SplitSexagesimal(Hours, out sign, out hours, out mins, out secs);
        }
        /// <summary>
        /// Convert the value in hours to sexagesimal format, e.g. -1.65 becomes -01:39:00.00
        /// </summary>
        public string ToHms()
        {
            return ToHms(SexagesimalFormat.Simple2);
        }
        /// <summary>
        /// Convert the value in hours to sexagesimal format using the given format
        /// </summary>
        public string ToHms(SexagesimalFormat format)
        {
            this.ToHms(out int sign, out int hours, out int mins, out double secs);
            return format.ToString(sign, hours, mins, secs);
        }

        /// <summary>
        /// The hash depends only on the stored double; the int multiplication wraps on overflow in
        /// the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            hash += 1000000007 * _radians.GetHashCode();
            return hash;
        }
        public override bool Equals(object obj)
        {
            return (obj is Angle) && this.Equals((Angle)obj);
        }
        public bool Equals(Angle other)
        {
            // Object.Equals on the boxed doubles uses Double.Equals, which treats NaN as equal to
            // NaN, whereas the == operator does not.
            return Object.Equals(_radians, other._radians);
        }

        /// <summary>
        /// Tests whether this angle lies on the arc that runs from startAngle in the positive
        /// direction to endAngle, both ends included.
        /// </summary>
        public bool IsInCircularRange(Angle startAngle, Angle endAngle)
        {
            // Both this angle and the end are measured from the start and wrapped into [0, 360)
            // degrees. Example: start 350°, end 10°, this 5° gives offsets 15° and 20°, so true;
            // this 20° gives 30°, so false.
            Angle retVal = this - startAngle;
            retVal.RerangeDegs(0, 360);
            Angle endValRerange = endAngle - startAngle;
            endValRerange.RerangeDegs(0, 360);
            // When the end equals the start, its offset is 0, so only an angle equal to the start
            // passes.
            return (retVal <= endValRerange);
        }

        /// <summary>
        /// Arithmetic works on raw radians and never wraps, so a result can leave any range and may
        /// need a Rerange call.
        /// </summary>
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
        /// <summary>
        /// Comparisons use raw radians with no wrapping, so 350° &gt; 10° even though the two are
        /// 20° apart on the circle.
        /// </summary>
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
        public static bool operator ==(Angle left, Angle right)
        {
            return left._radians == right._radians;
        }
        public static bool operator !=(Angle left, Angle right)
        {
            return left._radians != right._radians;
        }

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
        /// <summary>
        /// Results follow the System.Math ranges: Asin in [-π/2, π/2], Acos in [0, π] and Atan2 in
        /// [-π, π]; Asin and Acos give NaN for arguments outside [-1, 1].
        /// </summary>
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

        /// <summary>
        /// Returns a new value and leaves arg unchanged, unlike the instance Abs.
        /// </summary>
        public static Angle Abs(Angle arg)
        {
            return new Angle(Math.Abs(arg.Rads));
        }
        /// <summary>
        /// On equal values, Min and Max both return a.
        /// </summary>
        public static Angle Min(Angle a, Angle b)
        {
            return a.Rads <= b.Rads ? a : b;
        }
        public static Angle Max(Angle a, Angle b)
        {
            return a.Rads >= b.Rads ? a : b;
        }

        public static Angle SphericalDistance(Angle lon1, Angle lat1, Angle lon2, Angle lat2)
        {
            double radsVal = MathUtil.SphericalDistanceRads(lon1.Rads, lat1.Rads, lon2.Rads, lat2.Rads);
            return Angle.FromRads(radsVal);
        }

        /// <summary>
        /// Works on any decimal value: ToDms passes degrees and ToHms passes hours. Example: 10.5
        /// gives sign 1, 10, 30, 0, and -10.5 gives sign -1 with the same components.
        /// </summary>
        public static void SplitSexagesimal(double input, out int sign, out int degs, out int mins, out double secs)
        {
            if (input < 0)
            {
                sign = -1;
                input = -input;
            }
            else
            {
                sign = 1;
            }
            double dvalue = input;
            // The cast truncates toward zero, which on the now non-negative value is the whole
            // part, and the remaining fraction is scaled by 60 for the next component. Seconds
            // keep their fraction and, through floating-point error, can land just below a whole
            // number.
            degs = (int)dvalue;
            dvalue = 60 * (dvalue - degs);
            mins = (int)dvalue;
            dvalue = 60 * (dvalue - mins);
            secs = dvalue;
        }

        /// <summary>
        /// Parses text of one to three numbers into a separate sign and degree or hour, minute and
        /// second parts; FromDms and FromHms both use it.
        /// </summary>
        public static void SplitSexagesimalString(string dms, out int sign, out double degs, out double mins, out double secs)
        {
            sign = 1;
            dms = dms.Trim();

            // Handle a leading minus sign of either variety.
            if (dms.Length > 0 && (dms[0] == '-' || dms[0] == UnicodeMinusSign))
            {
                sign = -1;
                dms = dms.Substring(1);
            }

            // Split the string on any delimiter (allow presence or absence of a space on either side)
            string[] parts = Regex.Split(dms, " *[ :_hdms°′'″\"] *");

            // Any of the listed characters, with optional spaces around it, separates components.
            // Examples: "12:30:15" and "12h 30m 15s" both give 12, 30, 15, the second with a
            // trailing empty part, and "12d30m" gives 12, 30.
            int numSplits = parts.Length;

            // If there is a trailing delimiter there'll be an extra, empty string at the end.
            if (numSplits > 0 && parts[numSplits - 1].Trim() == "")
            {
                // Only one trailing empty part is dropped. An input that trims to empty splits
                // into a single empty part, leaves zero components and so throws below.
                --numSplits;
            }
            if (numSplits < 1 || numSplits > 3)
            {
                throw new FormatException("Sexagesimal number must have 1, 2, or 3 components");
            }

            // Convert the degs. We know this part must be present.
            degs = StringUtil.ParseDoubleStrict(parts[0]);

            // Missing components count as zero, so "12" parses as 12, 0, 0.
            mins = 0.0;
            secs = 0.0;

            // Check for the presence of the optional parts and convert them.
            if (numSplits > 1)
            {
                mins = StringUtil.ParseDoubleStrict(parts[1]);
            }
            if (numSplits > 2)
            {
                secs = StringUtil.ParseDoubleStrict(parts[2]);
            }
        }
    }
}
