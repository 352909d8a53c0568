/*
 * Maps sky coordinates to a flat plane and back around a fixed center. Project turns RA/Dec into a
 * unit vector and rotates it by the center's RA about the pole, then by the center's Dec, so the
 * center lies on +X. It keeps the other two components scaled by pixelScale as an orthographic
 * view. DeProject rebuilds the missing component from unit length and applies the reverse
 * rotations.
 */
using System;

namespace PlateMakerSolver.Model.Lisa2P0
{
    public class SphericalProjection
    {
        private double raRad;
        private double decRad;

        /// <summary>
        /// Center trigonometry is computed once because every call reuses it.
        /// </summary>
        private double cosRA;
        private double sinRA;
        private double cosDec;
        private double sinDec;

        private double pixelScale;

        public SphericalProjection (double raRad, double decRad, double pixelScale)
        {
            this.raRad = raRad;
            this.decRad = decRad;
            this.pixelScale = pixelScale;

            cosRA = Math.Cos(raRad);
            sinRA = Math.Sin(raRad);
            cosDec = Math.Cos(decRad);
            sinDec = Math.Sin(decRad);
        }

        public PlateCoordinate Project (CelestialCoordinate celestial)
        {
            Vect3 cartVect, R1, R2;
            double cosRad = Math.Cos(celestial.decRad);

            cartVect = new Vect3 (Math.Cos(celestial.raRad)*cosRad, Math.Sin(celestial.raRad)*cosRad, Math.Sin(celestial.decRad));
            R1 = new Vect3 (cosRA*cartVect.X + sinRA*cartVect.Y, -sinRA*cartVect.X + cosRA*cartVect.Y, cartVect.Z);
            R2 = new Vect3 (cosDec*R1.X + sinDec*R1.Z, R1.Y, -sinDec*R1.X + cosDec*R1.Z);

            // X is dropped, so a point and its mirror on the far hemisphere give the same plate
            // position; the center maps to (0,0).
            return new PlateCoordinate (-R2.Y * pixelScale, R2.Z * pixelScale);
        }

        public CelestialCoordinate DeProject (PlateCoordinate plate)
        {
            double tempRa, mag, dec;

            Vect3 R0 = new Vect3 (0.0, -plate.x/pixelScale, plate.y/pixelScale);
            // Outside the unit disk the square root is skipped and X stays 0, placing the point 90
            // degrees from the center.
            tempRa = 1.0 - (R0.Y*R0.Y + R0.Z*R0.Z);
            if (tempRa >= 0.0)
            {
                R0.X = Math.Sqrt (tempRa);
            }

            Vect3 R1 = new Vect3 (cosDec*R0.X - sinDec*R0.Z, R0.Y, sinDec*R0.X + cosDec*R0.Z);
            Vect3 R2 = new Vect3 (cosRA*R1.X - sinRA*R1.Y, sinRA*R1.X + cosRA*R1.Y, R1.Z);

            mag = Math.Sqrt (R2.X*R2.X + R2.Y*R2.Y);

            dec = Math.Atan2 (R2.Z, mag);
            tempRa = Math.Atan2 (R2.Y, R2.X);

            // Atan2 returns -π..π; adding 2π moves RA into 0..2π.
            if (tempRa < 0.0)
                tempRa += 2.0 * Math.PI;

            if (tempRa > 2.0 * Math.PI)
                tempRa -= 2.0 * Math.PI;

            return new CelestialCoordinate (tempRa, dec);
        }

        private class Vect3
        {
            public double X;
            public double Y;
            public double Z;
            public Vect3()
            {
                X = 0.0;
                Y = 0.0;
                Z = 0.0;
            }

            public Vect3(double ux, double uy, double uz)
            {
                X = ux;
                Y = uy;
                Z = uz;
            }
        };
    }
}
