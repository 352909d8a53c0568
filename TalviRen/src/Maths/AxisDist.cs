using System;

namespace TalviRen.Maths
{
    /// <summary>
    /// Represents a single-axis distance value that can be either angular or linear.
    /// Combines Angle and Distance types into a unified axis measurement.
    /// </summary>
    /// <remarks>
    /// <para>AxisDist provides polymorphic distance representation:</para>
    /// <list type="bullet">
    ///   <item>IsLinear: contains a Distance value</item>
    ///   <item>IsRotary: contains an Angle value</item>
    /// </list>
    /// <para>Immutable for thread safety.</para>
    /// <para><b>Note:</b> This is a value type (struct) - copies have value semantics.</para>
    /// </remarks>
    public struct AxisDist
    {
        // fields
        private readonly Angle _angle;
        /// <summary>
        /// Exactly one of these two fields carries the value, and IsLinear says which. The other
        /// stays at its default. A default(AxisDist) has IsLinear false, so it reads as rotary and
        /// holds a default Angle.
        /// </summary>
        private readonly Distance _distance;

        /// <summary>
        /// Creates an axis distance from a numeric value and unit type.
        /// </summary>
        /// <param name="value">Numeric value</param>
        /// <param name="unit">Unit type (determines if linear or rotary)</param>
        public AxisDist(double value, AxisUnit unit)
        {
            // Linear is checked before rotary. A unit that passes neither check reaches the throw
            // below, so every constructed instance has a definite kind.
            if (unit.IsLinear(out var distUnit))
            {
                IsLinear = true;
                _distance = Distance.Create(value, distUnit);
                // A struct constructor must assign every field, so the unused angle is set to its
                // default rather than left out.
                _angle = new Angle();
            }
            else if (unit.IsRotary(out var angUnit))
            {
                IsLinear = false;
                _angle = Angle.Create(value, angUnit);
                // The unused distance is set to its default for the same reason: every field must
                // be assigned.
                _distance = new Distance();
            }
            else
                throw new InvalidOperationException(
                    $"Cannot create AxisDist with unit '{unit}'");
        }

        /// <summary>
        /// Creates an axis distance from an angular distance.
        /// </summary>
        /// <param name="angle">Angular distance</param>
        public AxisDist(Angle angle)
        {
            // The angle is stored as given, with no range check or normalisation here.
            _angle = angle;
            _distance = new Distance();
            IsLinear = false;
        }

        /// <summary>
        /// Creates an axis distance from a linear distance.
        /// </summary>
        /// <param name="distance">Linear distance</param>
        public AxisDist(Distance distance)
        {
            _distance = distance;
            _angle = new Angle();
            IsLinear = true;
        }

        #region Static factory methods

        /// <summary>
        /// Generic factory method to create axis distance:
        /// </summary>
        /// <param name="value">Numeric value</param>
        /// <param name="unit">Unit type</param>
        /// <returns>New AxisDist instance</returns>
        public static AxisDist Create(double value, AxisUnit unit)
        {
            // This adds nothing to the constructor. It throws for the same units the constructor
            // rejects.
            return new AxisDist(value, unit);
        }

        /// <summary>
        /// Creates an axis distance from an angular value.
        /// </summary>
        /// <param name="angle">Angular distance</param>
        /// <returns>New AxisDist instance</returns>
        public static AxisDist FromAngle(Angle angle)
        {
            return new AxisDist(angle);
        }

        /// <summary>
        /// Creates an axis distance from a linear value.
        /// </summary>
        /// <param name="distance">Linear distance</param>
        /// <returns>New AxisDist instance</returns>
        public static AxisDist FromDistance(Distance distance)
        {
            return new AxisDist(distance);
        }

        /// <summary>
        /// Creates an axis distance from revolutions (rotary).
        /// </summary>
        /// <param name="revs">Revolutions</param>
        public static AxisDist FromRevs(double revs)
            => new AxisDist(revs, AxisUnit.Revs);

        /// <summary>
        /// Creates an axis distance from radians (rotary).
        /// </summary>
        public static AxisDist FromRads(double rads)
            => new AxisDist(rads, AxisUnit.Radians);

        /// <summary>
        /// Creates an axis distance from degrees (rotary).
        /// </summary>
        public static AxisDist FromDegs(double degs)
            => new AxisDist(degs, AxisUnit.Degrees);

        /// <summary>
        /// Creates an axis distance from hours (rotary).
        /// </summary>
        public static AxisDist FromHours(double hours)
            => new AxisDist(hours, AxisUnit.Hours);

        /// <summary>
        /// Creates an axis distance from arcminutes (rotary).
        /// </summary>
        public static AxisDist FromArcmin(double arcmin)
            => new AxisDist(arcmin, AxisUnit.Arcminutes);

        /// <summary>
        /// Creates an axis distance from arcseconds (rotary).
        /// </summary>
        public static AxisDist FromArcsec(double arcsec)
            => new AxisDist(arcsec, AxisUnit.Arcseconds);

        /// <summary>
        /// Creates an axis distance from microns (linear).
        /// </summary>
        public static AxisDist FromMicrons(double microns)
            => new AxisDist(microns, AxisUnit.Microns);

        /// <summary>
        /// Creates an axis distance from millimeters (linear).
        /// </summary>
        public static AxisDist FromMillimeters(double millimeters)
            => new AxisDist(millimeters, AxisUnit.Millimeters);

        /// <summary>
        /// Creates an axis distance from inches (linear).
        /// </summary>
        public static AxisDist FromInches(double inches)
            => new AxisDist(inches, AxisUnit.Inches);

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this distance is linear (contains Distance value).
        /// </summary>
        public bool IsLinear { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this distance is rotary (contains Angle value).
        /// </summary>
        public bool IsRotary => !IsLinear;

        /// <summary>
        /// Gets the stored angular distance.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown if this is a linear distance</exception>
        public Angle Angle
        {
            get
            {
                // IsRotary is simply !IsLinear, so this guard and the Distance guard are exact
                // opposites. Exactly one of the two getters succeeds on any instance.
                if (!IsRotary)
                    throw new InvalidOperationException("Cannot retrieve Angle from linear value");
                return _angle;
            }
        }

        /// <summary>
        /// Gets the stored linear distance.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown if this is an angular distance</exception>
        public Distance Distance
        {
            get
            {
                // Every linear-only accessor (Microns, Millimeters, Inches) goes through this
                // getter. For example, FromDegs(90).Millimeters throws here instead of returning
                // the zero stored in _distance.
                if (!IsLinear)
                    throw new InvalidOperationException("Cannot retrieve Distance from angular value");
                return _distance;
            }
        }

        #endregion

        #region Value accessors

        /// <summary>
        /// Gets the distance in the specified axis unit.
        /// </summary>
        /// <param name="unit">Desired axis unit</param>
        /// <returns>Distance value in the requested unit</returns>
        /// <exception cref="InvalidOperationException">Thrown if unit type doesn't match distance type</exception>
        public double Get(AxisUnit unit)
        {
            // The requested unit must be of the same kind as the stored value. Asking for a rotary
            // unit on a linear value does not convert; it throws.
            if (unit.IsLinear(out var distUnit))
            {
                // This reads the Distance property, not _distance, so a kind mismatch throws
                // instead of returning the default distance.
                return Distance.Get(distUnit);
            }
            else if (unit.IsRotary(out var angUnit))
            {
                // The rotary-only accessors (Revs, Rads, Hours, Degs, TotalArcmin, TotalArcsec)
                // also go through the Angle getter. For example, FromMillimeters(5).Degs throws
                // InvalidOperationException.
                return Angle.Get(angUnit);
            }
            // This is reached only for a unit that is neither linear nor rotary. That is the same
            // case the value constructor rejects.
            throw new InvalidOperationException($"Cannot retrieve AxisDist value with unit '{unit}'");
        }

        /// <summary>
        /// Gets the distance in revolutions (rotary only).
        /// </summary>
        public double Revs => Angle.Revs;

        /// <summary>
        /// Gets the distance in radians (rotary only).
        /// </summary>
        public double Rads => Angle.Rads;

        /// <summary>
        /// Gets the distance in hours (rotary only).
        /// </summary>
        public double Hours => Angle.Hours;

        /// <summary>
        /// Gets the distance in degrees (rotary only).
        /// </summary>
        public double Degs => Angle.Degs;

        /// <summary>
        /// Gets the distance in total arcminutes (rotary only).
        /// </summary>
        public double TotalArcmin => Angle.TotalArcmin;

        /// <summary>
        /// Gets the distance in total arcseconds (rotary only).
        /// </summary>
        public double TotalArcsec => Angle.TotalArcsec;

        /// <summary>
        /// Gets the distance in microns (linear only).
        /// </summary>
        public double Microns => Distance.Microns;

        /// <summary>
        /// Gets the distance in millimeters (linear only).
        /// </summary>
        public double Millimeters => Distance.Millimeters;

        /// <summary>
        /// Gets the distance in inches (linear only).
        /// </summary>
        public double Inches => Distance.Inches;

        #endregion
    }
}
