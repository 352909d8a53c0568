/*
 * Maps RA/Dec to flat X/Y around a chosen center and back again. The constructor caches the
 * center's sines and cosines. Project turns a direction into a unit vector, rotates it so the
 * center lies on +X, and keeps the other two components scaled by PScale, an orthographic
 * projection. DeProject rebuilds the unit vector and undoes both rotations.
 */
using System;

namespace NexAlign2PC
{
  /// <summary>
  /// This class represents a spherical projection; a mapping from aspherical
  /// coordinate system, like Ra/Dec for example to a flat plane, using some 
  /// kind of mapping function.
  /// </summary>
	public class SphericalProjectionCl
	{
		public ProjectionType Projection;

		public SphericalProjectionCl(double RARad, double DecRad, double PScale)
		{
			Projection = new ProjectionType();
    
			Projection.RARad = RARad;
			Projection.DecRad = DecRad;

			Projection.CosRA = Math.Cos(RARad);
			Projection.SinRA = Math.Sin(RARad);
			Projection.CosDec = Math.Cos(DecRad);
			Projection.SinDec = Math.Sin(DecRad);

			Projection.PScale = PScale;
		}

		public double Project(double RARad, double DecRad, ref double X, ref double Y)
		{
			Vect3Type  Pos1 = new Vect3Type();
			Vect3Type  Pos2 = new Vect3Type();
			Vect3Type  Pos3 = new Vect3Type();
   
			double CosDec;
			CosDec = Math.Cos(DecRad);

			Pos1 = new Vect3Type(Math.Cos(RARad)*CosDec,
													 Math.Sin(RARad)*CosDec,
													 Math.Sin(DecRad));

			Pos2 = new Vect3Type(Projection.CosRA*Pos1.X + Projection.SinRA*Pos1.Y,
													 -Projection.SinRA*Pos1.X + Projection.CosRA*Pos1.Y,
													 Pos1.Z);

			Pos3 = new Vect3Type(Projection.CosDec * Pos2.X + Projection.SinDec * Pos2.Z,
				Pos2.Y,-Projection.SinDec * Pos2.X + Projection.CosDec * Pos2.Z);

			// Negating Pos3.Y makes X grow as RA decreases across the center. The returned Pos3.X
			// is the cosine of the angle from the center and is negative on the far hemisphere.
			X = - Pos3.Y * Projection.PScale;
			Y =  Pos3.Z * Projection.PScale;

			return Pos3.X;
		}

		public void DeProject(double X, double Y, ref double RARad, ref double DecRad)
		{
			double R2;
			double R2Z;
			double aCosTest;
			Vect3Type Pos1 = new Vect3Type();
			Vect3Type Pos2 = new Vect3Type();
      Vect3Type Pos3 = new Vect3Type();

			Pos1 = new Vect3Type(0.0, -X/Projection.PScale, Y/Projection.PScale);

			R2 = Pos1.Y*Pos1.Y + Pos1.Z*Pos1.Z;
			aCosTest = 1.0 - R2;

			// A point farther than PScale from the center has no unit vector, so Pos1.X stays 0
			// and the point lands on the limb.
			if(aCosTest >= 0)
			{
				Pos1.X = Math.Sqrt(aCosTest);
			}

			Pos2 = new Vect3Type(Projection.CosDec*Pos1.X - Projection.SinDec*Pos1.Z, 
			                     +Pos1.Y, 
			                     +Projection.SinDec*Pos1.X + Projection.CosDec*Pos1.Z);

			Pos3 = new Vect3Type(Projection.CosRA*Pos2.X - Projection.SinRA*Pos2.Y, 
			                     Projection.SinRA*Pos2.X + Projection.CosRA*Pos2.Y, 
			                     Pos2.Z);

			R2Z   = Math.Sqrt(Pos3.X*Pos3.X + Pos3.Y*Pos3.Y);
			DecRad = Math.Atan2(Pos3.Z, R2Z);
			RARad = Math.Atan2(Pos3.Y, Pos3.X);

			// Atan2 returns values in -π..π, so a negative RA is shifted into 0..2π.
			if(RARad < 0)
			{
				RARad = RARad + 2 * Math.PI;
			}
			if(RARad > 2 * Math.PI)
			{
				RARad = RARad - 2 * Math.PI;
			}
		}

    //=====================================================================================
    public class ProjectionType
    { public double RARad;
      public double DecRad;
      public double OrientRad;
      public double CosRA;
      public double SinRA;
      public double CosDec;
      public double SinDec;
      /// <summary>
      /// Plane units per radian. SolveLisaCl passes arcseconds per radian.
      /// </summary>
      public double PScale;

      public ProjectionType()
      { RARad = 0.0;
        DecRad = 0.0;
        OrientRad = 0.0;
        CosRA = 0.0;
        SinRA = 0.0;
        CosDec = 0.0;
        SinDec = 0.0;
        PScale = 0;
      }
    }

    public class Vect3Type
    {   public double X;
        public double Y;
        public double Z;

        public Vect3Type()
        {   X = 0.0;
            Y = 0.0;
            Z = 0.0;
        }

        public Vect3Type(double ux, double uy, double uz)
        {   X = ux;
            Y = uy;
            Z = uz;
        }
    }
  }
}
