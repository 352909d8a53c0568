/*
 * Provides a mutable three-component vector with in-place rotations and normalisation, plus static
 * helpers that return new vectors. Rotations and Normalize change the instance itself, so a caller
 * that needs the old value must copy it first, for example with the copy constructor. Subtract,
 * Cross and Dot leave their arguments unchanged.
 */
using System;

namespace TalviRen.PointXP
{
    public class Vect3
    {
        public double X, Y, Z;

        public Vect3()
        {
        }

        public Vect3(Vect3 other)
        {
            X = other.X;
            Y = other.Y;
            Z = other.Z;
        }

        public Vect3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public void Normalize()
        {
            double r = Math.Sqrt(X * X + Y * Y + Z * Z);

            // A zero-length vector is left as it is instead of being divided by zero.
            if (r > 0.0)
            {
                X /= r;
                Y /= r;
                Z /= r;
            }
        }
        public void RotAboutY(double Alfa)
        {
          double TempX;

          // TempX keeps the old X because X is overwritten before Z's formula needs it;
          // RotAboutY(π/2) takes (1,0,0) to (0,0,-1).
          TempX = X;
          X = TempX * Math.Cos(Alfa) + Z * Math.Sin(Alfa);
          Z = -TempX * Math.Sin(Alfa) + Z * Math.Cos(Alfa);
        }
        public void RotAboutX(double Alfa)
        {
          double TempY;

          // The same pattern in the Y-Z plane: RotAboutX(π/2) takes (0,1,0) to (0,0,-1).
          TempY = Y;
          Y = TempY * Math.Cos(Alfa) + Z * Math.Sin(Alfa);
          Z = -TempY * Math.Sin(Alfa) + Z * Math.Cos(Alfa);
        }
        public void RotAboutZ(double Alfa)
        {
          double TempX;

          // RotAboutZ(π/2) takes (1,0,0) to (0,1,0).
          TempX = X;
          X = TempX * Math.Cos(Alfa) - Y * Math.Sin(Alfa);
          Y = TempX * Math.Sin(Alfa) + Y * Math.Cos(Alfa);
        }

        static public Vect3 Subtract(Vect3 a, Vect3 b)
        {
            return new Vect3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        static public Vect3 Cross(Vect3 a, Vect3 b)
        {
            // Every component is read from a and b only, never from the new object, so the order
            // of the initializer makes no difference; Cross((1,0,0),(0,1,0)) gives (0,0,1).
            return new Vect3() { 
                Z = a.X * b.Y - a.Y * b.X,
                X = a.Y * b.Z - a.Z * b.Y,
                Y = a.Z * b.X - a.X * b.Z
            };    
        }

        static public double Dot(Vect3 a, Vect3 b)
        {
            return (a.X * b.X) + (a.Y * b.Y) + (a.Z * b.Z);
        }

        public override string ToString()
        {
            return String.Format("[{0}, {1}, {2}]", X, Y, Z);
        }
    }
}
