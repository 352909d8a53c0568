/*
 * A mutable double 3-vector. The static Add, Subtract and Scale build new vectors, while the
 * instance Scale and Normalize overwrite X, Y and Z and return the same object, so those calls can
 * be chained.
 */
namespace TalviRen.Astro
{
	/// <summary>A 3-vector of doubles; Scale and Normalize change this vector and return it.</summary>
	public class Vector3
	{
		public double X, Y, Z;

		public Vector3(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public double LengthSquared => X * X + Y * Y + Z * Z;

		public static Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		public static Vector3 Subtract(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		public static Vector3 Scale(Vector3 v, double factor) => new Vector3(v.X * factor, v.Y * factor, v.Z * factor);

		public double DotProduct(Vector3 other) => X * other.X + Y * other.Y + Z * other.Z;
		public Vector3 CrossProduct(Vector3 other) => new Vector3(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);

		public Vector3 Scale(double factor)
		{
			X *= factor;
			Y *= factor;
			Z *= factor;
			return this;
		}

		/// <summary>
		/// A zero vector gives 1.0 / 0 = infinity, and 0 times infinity makes every component NaN.
		/// </summary>
		public Vector3 Normalize() => Scale(1.0 / System.Math.Sqrt(LengthSquared));
	}
}
