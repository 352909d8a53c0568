/*
 * Holds a sky position as right ascension and declination in radians. It offers a plain Euclidean
 * distance over the two angles and a text form that converts RA to hours and Dec to degrees.
 */
using System;

namespace PlateMakerSolver.Model.Lisa2P0
{
    public class CelestialCoordinate
    {
        public double raRad { get; private set; }
        public double decRad { get; private set; }

        public CelestialCoordinate(double raRad, double decRad)
        {
            this.raRad = raRad;
            this.decRad = decRad;
        }

        public double GetDistanceFrom(CelestialCoordinate other)
        {

            return Math.Sqrt((raRad - other.raRad) * (raRad - other.raRad) + (decRad - other.decRad) * (decRad - other.decRad));
        }

        public override string ToString()
        {
            return (raRad * 12 / Math.PI).ToString() + " hours " + (decRad * 180 / Math.PI).ToString() + " degs";
        }
    }
}
