/*
 * Holds a length stored in millimetres and converts it to and from inches and microns. Create and
 * Get switch on DistanceUnit and throw ArgumentException for any other unit. The static helpers
 * convert plain doubles between millimetres, inches, microns and thou at 25.4 mm per inch and 1000
 * microns per millimetre. Arithmetic, comparison and equality all work on the stored millimetres.
 */
using System;

namespace TalviRen.Maths
{
    public struct Distance
    {
        /// <summary>
        /// The only stored state; the inch and micron properties compute from it on each read.
        /// </summary>
        double _millimeters;

        Distance(double millimeters)
        {
            _millimeters = millimeters;
        }

        public static Distance Create(double value, DistanceUnit unit)
        {
            switch (unit)
            {
                case DistanceUnit.Inches: return FromInches(value);
                case DistanceUnit.Millimeters: return FromMillimeters(value);
                case DistanceUnit.Microns: return FromMicrons(value);
                default: throw new ArgumentException($"Cannot create distance from unit '{unit}'");
            }
        }
        public static Distance FromMillimeters(double mm)
        {
            return new Distance(mm);
        }
        public static Distance FromMicrons(double microns)
        {
            return new Distance(MicronsToMillimeters(microns));
        }
        public static Distance FromInches(double inches)
        {
            return new Distance(InchesToMillimeters(inches));
        }

        public double Get(DistanceUnit unit)
        {
            switch (unit)
            {
                case DistanceUnit.Inches: return Inches;
                case DistanceUnit.Millimeters: return Millimeters;
                case DistanceUnit.Microns: return Microns;
                default: throw new ArgumentException($"Cannot convert Distance to unit '{unit}'");
            }
        }
        public double Millimeters
        {
            get { return _millimeters; }
            private set { _millimeters = value; }
        }
        public double Microns
        {
            get { return MillimetersToMicrons(Millimeters); }
        }
        public double Inches
        {
            get { return MillimetersToInches(Millimeters); ; }
        }

        public override bool Equals(object obj)
        {
            return (obj is Distance) && this.Equals((Distance)obj);
        }
        public bool Equals(Distance other)
        {
            // Object.Equals on the boxed doubles treats NaN as equal to NaN, unlike the ==
            // operator.
            return Object.Equals(_millimeters, other._millimeters);
        }
        public override int GetHashCode()
        {
            int hash = 0;
            // The hash depends only on the stored double; the multiplication wraps on overflow in
            // the default unchecked context.
            hash += 1000000007 * _millimeters.GetHashCode();
            return hash;
        }

        /// <summary>
        /// Sums and differences are plain millimetre arithmetic, with no clamping, so a result may
        /// be negative.
        /// </summary>
        public static Distance operator +(Distance left, Distance right)
        {
            return new Distance(left.Millimeters + right.Millimeters);
        }
        public static Distance operator -(Distance left, Distance right)
        {
            return new Distance(left.Millimeters - right.Millimeters);
        }
        public static bool operator <(Distance left, Distance right)
        {
            return left.Millimeters < right.Millimeters;
        }
        public static bool operator >(Distance left, Distance right)
        {
            return left.Millimeters > right.Millimeters;
        }
        public static bool operator ==(Distance left, Distance right)
        {
            return left.Millimeters == right.Millimeters;
        }
        public static bool operator !=(Distance left, Distance right)
        {
            return left.Millimeters != right.Millimeters;
        }

        /// <summary>
        /// Example: 25.4 mm is 1 inch and 25400 microns.
        /// </summary>
        public static double MillimetersToInches(double millimeters)
        {
            return millimeters / 25.4;
        }
        public static double MillimetersToMicrons(double millimeters)
        {
            return millimeters * 1000;
        }
        public static double InchesToMillimeters(double inches)
        {
            return inches * 25.4;
        }
        public static double MicronsToMillimeters(double microns)
        {
            return microns / 1000;
        }
        public static double InchesToMicrons(double inches)
        {
            return InchesToMillimeters(inches) * 1000;
        }
        public static double MicronsToInches(double microns)
        {
            return MillimetersToInches(microns / 1000);
        }
        /// <summary>
        /// A thou is a thousandth of an inch: 1 thou is 0.001 in, 0.0254 mm and 25.4 microns, so
        /// MicronsToThou(25.4) returns 1 up to floating-point error.
        /// </summary>
        public static double ThouToMicrons(double thou)
        {
            return InchesToMicrons(thou / 1000);
        }
        public static double MicronsToThou(double microns)
        {
            return MicronsToInches(microns) * 1000;
        }
    }
}
