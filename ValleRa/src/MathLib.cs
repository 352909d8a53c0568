/*
 * Static numeric helpers in one class. They cover 3-D and 2-D vector arithmetic, angle conversion
 * and wrapping, packed RGB colors and color ramps, surface polynomials and least-squares fitting.
 * Every fit here (affine, bipolynomial, Zernike, 1-D polynomial, 2-D quadratic) builds 1-based
 * normal equations and passes them to MatrixInversion, which overwrites the matrix and leaves the
 * solution in the right-hand vector. The Remove… routines treat an (N+1)×(N+1) grid as samples of
 * the square [-1,1]², fit a few terms over the annulus InnerRadius ≤ r ≤ 1, and can subtract them
 * in place. The only shared state is the RanClass generator used by the random-variate methods.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static System.Math;

namespace ValleRa {
	public class MathLib {
		/// <summary>
		/// A value type, so most methods here work on copies; a change inside a method reaches the
		/// caller only through a ref parameter, as in Normalize.
		/// </summary>
		public struct Vect3 {
			public double X;
			public double Y;
			public double Z;
		}
		public struct Vect2 {
			public double X;
			public double Y;
		}
		public struct ThetaPhi {
			public double Theta;
			public double Phi;
		}
		public struct AltAz {
			public double Alt;
			public double Az;
		}
		/// <summary>
		/// A, B and U0 give U, and C, D and V0 give V, as U = A·X + B·Y + U0 and V = C·X + D·Y +
		/// V0. Alfa, Beta, Theta and Gamma are filled only by AffToGeo, from those six.
		/// </summary>
		public struct AffineType {
			public double A;
			public double B;
			public double C;
			public double D;
			public double U0;
			public double V0;
			public double Alfa;
			public double Beta;
			public double Theta;
			public double Gamma;
		}
		public const double TwoPI = 2 * PI;
		public const double PiOverTwo = PI / 2;
		public const double ASPerRad = 206264.80624709636;
		/// <summary>
		/// One generator shared by RandomNumber, GaussianRandomVariable and PoissonRandomVariable,
		/// so all their draws come from a single sequence.
		/// </summary>
		public static Random RanClass = new Random();

		/// <summary>
		/// Returns a value in [0, 1) from the shared generator.
		/// </summary>
		public static double RandomNumber() {
			return RanClass.NextDouble();
		}

		public static double RadToDeg(double Rad) { 
			return Rad * 180 / PI;
		}
		public static double RadToHr(double Rad) {
			return Rad * 12 / PI;
		}
		public static double DegToRad(double Deg) {
			return Deg * PI / 180.0;
		}
		public static double HrToRad(double Hr) {
			return Hr * PI / 12.0;
		}
		/// <summary>
		/// Wraps an angle into (-π, π] by whole turns, so -π itself becomes π. Example: 3π/2 loses
		/// one 2π and becomes -π/2. Val must be finite, because an infinite value is unchanged by
		/// the additions.
		/// </summary>
		public static void DeSpinPiToPi(ref double Val) {
			while (Val <= -PI) 
				Val = Val + TwoPI;
			while (Val > PI)
				Val = Val - TwoPI;
		}
		/// <summary>
		/// Wraps into [0, 2π]. Unlike DeSpinPiToPi, both ends are kept, so exactly 2π stays 2π.
		/// Example: -π/2 becomes 3π/2.
		/// </summary>
		public static void DeSpin0To2Pi(ref double Val) {
			while (Val < 0) 
				Val = Val + TwoPI;
			while (Val > TwoPI)
				Val = Val - TwoPI;
		}
		/// <summary>
		/// Degree form of DeSpin0To2Pi: -30 becomes 330, and 360 stays 360.
		/// </summary>
		public static void DeSpin0To360(ref double Val) {
			while (Val < 0)
				Val = Val + 360;
			while (Val > 360)
				Val = Val - 360;
		}
		public static void Normalize(ref Vect3 P) {
			/*This procedure normalizes a vector to make the 
			 * length of the vector = 1 */
			double L;
			L = Sqrt(Pow(P.X, 2.0) + Pow(P.Y, 2.0) + Pow(P.Z, 2.0));
			// A zero-length vector is left as all zeros instead of being divided by zero.
			if (L > 0) {
				P.X = P.X / L;
				P.Y = P.Y / L;
				P.Z = P.Z / L;
			}
		}
		/// <summary>
		/// Packs R into the low byte and B into the third byte: (1, 2, 3) gives 1 + 512 + 196608 =
		/// 197121. checked makes an int overflow throw OverflowException instead of wrapping.
		/// </summary>
		public static int MakeColorFromRGB(int R, int G, int B) {
			return checked(R + G * 256 + B * 256 * 256);
		}
		/// <summary>
		/// Inverse of MakeColorFromRGB. For 197121, R = 197121 % 256 = 1, G = (197120 / 256) % 256
		/// = 770 % 256 = 2, and B = 197121 / 65536 = 3 by integer division. The checked casts throw
		/// OverflowException for negative values or for a top part above 255.
		/// </summary>
		public static void GetColor(int Val, ref byte R, ref byte G, ref byte B) {
			R = checked((byte)(Val % 256));
			G = checked((byte)Round((Val - R) / 256.0 % 256));
			B = checked((byte)(Val / 256 / 256));
		}
		/// <summary>
		/// Builds an opaque System.Drawing.Color from a value packed as in MakeColorFromRGB.
		/// </summary>
		public static Color MakeColor(int Col) {
			byte R = 0, G = 0, B = 0;
			GetColor(Col, ref R, ref G, ref B);
			return Color.FromArgb(R, G, B);
		}
		public static double Vect3Dist(Vect3 V1, Vect3 V2) {
			return Sqrt(Pow(V1.X - V2.X, 2.0) + Pow(V1.Y - V2.Y, 2.0) + Pow(V1.Z - V2.Z, 2.0));
		}
		public static Vect3 ProjectToTangentPlane(Vect3 TangentPlaneNorm, Vect3 V1) {
			/*This procedure projects a vector onto a tangent plane
			 or other plane with a given surface normal vector.  The
			 tangentplanenorm vector must be normalized.
			 The user should make sure that the vv1 vector
			 is a a direction that the tangentplanenorm vector can
			 project.  This means the dot product u2 must be positive,
			 so that the projected component is not zero.  No check for
			 this condition is given.  The user must know the constraints of
			 their problem.  This will not project to the opposite side of a sphere*/
			double U2;
			Vect3 TangentProj = default(Vect3);
			// TangentPlaneNorm is a copy, so normalizing it here leaves the caller's vector
			// unchanged.
			Normalize(ref TangentPlaneNorm);
			U2 = TangentPlaneNorm.X * V1.X + TangentPlaneNorm.Y * V1.Y + TangentPlaneNorm.Z * V1.Z;
			// Dividing by U2 scales V1 until its component along the unit normal is exactly 1.
			// This puts V1 on the plane at unit distance along the normal: with normal (0,0,1), V1
			// = (0.5, 0, 0.5) gives U2 = 0.5 and (1, 0, 1). When U2 ≤ 0, the default zero vector
			// is returned.
			if (U2 > 0) {
				TangentProj.X = V1.X / U2;
				TangentProj.Y = V1.Y / U2;
				TangentProj.Z = V1.Z / U2;
			} 
			return TangentProj;
		}
		/*This procedure find orthogonal basis vectors in the 
		 * tangent plane of a unit vector in two or three space.*/
		public static void TangentPlane(Vect3 P, ref Vect3 T1, 
				ref Vect3 T2) {
		  // Picks a component of P larger than 0.2 to divide by, sets the other two components of
		  // T1 to 1, and solves for the third so that T1·P = 0. A unit P always has such a
		  // component, since three squares each at most 0.04 cannot sum to 1. Otherwise T1 keeps
		  // the caller's value. Example: P = (1,0,0) gives T1 = (0,1,1), normalized to (0, 0.707,
		  // 0.707).
		  if (Abs(P.X) > 0.2) {
			T1.Y = 1;
			T1.Z = 1;
			T1.X = -(P.Y + P.Z) / P.X;
		  } else if (Abs(P.Y) > 0.2) {
			T1.Z = 1;
			T1.X = 1;
			T1.Y = -(P.Z + P.X) / P.Y;
		  } else if (Abs(P.Z) > 0.2) {
			T1.X = 1;
			T1.Y = 1;
			T1.Z = -(P.X + P.Y) / P.Z;
		  } else {
		  }
		  Normalize(ref T1);
		  // T1 × P is perpendicular to both, which completes the orthogonal pair; for P = (1,0,0)
		  // it is (0, 0.707, -0.707). It is normalized because P need not be exactly unit length.
		  T2 = Vect3Cross(T1, P);
		  Normalize(ref T2);
		}
		/*This procedure rotates a axis vector about the Y axis.*/
		public static void RotAboutY(ref Vect3 P, double Alfa) {
		  var Temp = P.X;
		  P.X = Temp * Cos(Alfa) + P.Z * Sin(Alfa);
		  P.Z = -Temp * Sin(Alfa) + P.Z * Cos(Alfa);
		}
		/// <summary>
		/// Same pattern in the Y–Z plane: with Alfa = π/2, (0, 1, 0) becomes (0, 0, -1).
		/// </summary>
		public static void RotAboutX(ref Vect3 P, double Alfa)	{
		  var Temp = P.Y;
		  P.Y = Temp * Cos(Alfa) + P.Z * Sin(Alfa);
		  P.Z = -Temp * Sin(Alfa) + P.Z * Cos(Alfa);
		}
		/// <summary>
		/// Rotates in the X–Y plane: with Alfa = π/2, (1, 0, 0) becomes (0, 1, 0).
		/// </summary>
		public static void RotAboutZ(ref Vect3 P, double Alfa) {
		  var Temp = P.X;
		  P.X = Temp * Cos(Alfa)  - P.Y * Sin(Alfa);
		  P.Y = Temp * Sin(Alfa)  + P.Y * Cos(Alfa);
		}
		public static bool MatrixInversion(ref double[,] Am, ref double[] Bm, int N) {
		/*This function inverts a square matrix A and matrix vector B.
		 *
		*/
		/*N is the size of the square matrix
		
		  A is the n by n matrix which will be changed to its inverse
		*(A must be nonsingular)
		
		  B is the vector either input or output.
		
		*/
		/*Local Variables*/
			int[] Column = new int[501];
			// The bookkeeping arrays have 501 slots and are used from index 1, so N can be at most
			// 500. Am and Bm are also indexed 1..N, so their index 0 is never touched.
			int[] Row = new int[501];
			int[] Pivot = new int[501];
			int Icol = 0, Irow = 0, I, C, NN, L;
			double Maxim, X, F;
			// Bad records that some pivot was exactly zero; elimination still runs to the end and
			// the return value reports it.
			bool Bad = false;
			for (I = 1; I <= N; I++) {
				Pivot[I] = 0;
			}
			// Gauss–Jordan elimination with full pivoting. Each of the N passes takes the largest
			// element among rows and columns not yet used as pivots, moves it to the diagonal by a
			// row swap, scales that row and clears its column in every other row. Bm gets the same
			// row operations, so at the end it holds the solution x of Am·x = Bm.
			for (C = 1; C <= N; C++) {
				Maxim = 0.0;
				for (I = 1; I <= N; I++) {
					if (Pivot[I] != 1) {
						for (NN = 1; NN <= N; NN++) {
							if (Pivot[NN] == 0) {
								// Because the test is >=, ties and a remaining block of all zeros
								// still select an element, so Irow and Icol are set on every pass.
								if (Abs(Am[I, NN]) >= Maxim) {
									Maxim = Abs(Am[I, NN]);
									Irow = I;
									Icol = NN;
								}
							}
						}
					}
				}
				// Marks column Icol as used. The Pivot[I] != 1 test above then skips it as a row
				// source, and Pivot[NN] == 0 skips it as a column.
				++(Pivot[Icol]);
				// The row swap puts the pivot on the diagonal at (Icol, Icol). Row and Column
				// record each swap so the columns of the inverse can be swapped back at the end.
				if (Irow != Icol) {
					for (L = 1; L <= N; L++) {
						F = Am[Irow, L];
						Am[Irow, L] = Am[Icol, L];
						Am[Icol, L] = F;
					}
					F = Bm[Irow];
					Bm[Irow] = Bm[Icol];
					Bm[Icol] = F;
				}
				Row[C] = Irow;
				Column[C] = Icol;
				// A zero pivot flags failure and uses a huge scale factor so the arithmetic keeps
				// going instead of dividing by zero.
				if (Am[Icol, Icol] != 0.0) {
					X = 1 / Am[Icol, Icol];
				} else {
					Bad = true;
					X = 1.0E+12;
				}
				// The diagonal is set to 1 before the row is scaled, so after scaling it holds
				// 1/pivot. This builds the inverse in the same storage as Am.
				Am[Icol, Icol] = 1.0;
				for (L = 1; L <= N; L++) {
					Am[Icol, L] = Am[Icol, L] * X;
				}
				Bm[Icol] = Bm[Icol] * X;
				for (NN = 1; NN <= N; NN++) {
					if (NN != Icol) {
						// F keeps the row's entry in the pivot column. That entry is zeroed first,
						// so the update below leaves 0 − F/pivot there, which is the matching
						// entry of the inverse.
						F = Am[NN, Icol];
						Am[NN, Icol] = 0.0;
						for (L = 1; L <= N; L++) {
							Am[NN, L] = Am[NN, L] - Am[Icol, L] * F;
						}
						Bm[NN] = Bm[NN] - Bm[Icol] * F;
					}
				}
			}
			// Swaps columns back in reverse order of the recorded row swaps, turning the permuted
			// result into the inverse of the original Am. Bm needs no such step, because swapping
			// equations does not reorder the unknowns.
			for (L = N; L >= 1; L--) {
				if (Row[L] != Column[L]) {
					for (NN = 1; NN <= N; NN++) {
						F = Am[NN, Row[L]];
						Am[NN, Row[L]] = Am[NN, Column[L]];
						Am[NN, Column[L]] = F;
					}
				}
			}
			// True when every pivot was nonzero; a tiny but nonzero pivot still counts as success.
			return !Bad;
		}
		/// <summary>
		/// Right-handed cross product: (1,0,0) × (0,1,0) = (0,0,1).
		/// </summary>
		public static Vect3 Vect3Cross(Vect3 A, Vect3 B) {
			Vect3 C;
			C.Z = A.X * B.Y - A.Y * B.X;
			C.X = A.Y * B.Z - A.Z * B.Y;
			C.Y = A.Z * B.X - A.X * B.Z;
			return C;
		}
		public static Vect3 Vect3Make(double X, double Y, double Z) {
			Vect3 P;
			P.X = X;
			P.Y = Y;
			P.Z = Z;
			return P;
		}
		/// <summary>
		/// Multiplies N×N matrices over indices 1..N, matching MatrixInversion. C must be a
		/// different array from A and B, because each C[I, J] is zeroed and summed while A and B
		/// are still being read.
		/// </summary>
		public static void MatrixMult(double[,] A, double[,] B, double[,] C, int N) {
			int I, J, K;
			for (I = 1; I <= N; I++) {
				for (J = 1; J <= N; J++) {
					C[I, J] = 0;
					for (K = 1; K <= N; K++) {
						C[I, J] = C[I, J] + A[I, K] * B[K, J];
					}
				}
			}
		}
		/// <summary>
		/// Copies only indices 1..N; row and column 0 of B are left as they are.
		/// </summary>
		public static void MatrixCopy(double[,] A, double[,] B, int N) {
			int I, J;
			for (I = 1; I <= N; I++) {
				for (J = 1; J <= N; J++) {
					B[I, J] = A[I, J];
				}
			}
		}
		public static double Dot(Vect3 V1, Vect3 V2) {
			return V1.X * V2.X + V1.Y * V2.Y + V1.Z * V2.Z;
		}
		public static double Dot(Vect2 V1, Vect2 V2) {
			return V1.X * V2.X + V1.Y * V2.Y;
		}
		public static Vect3 Add(Vect3 V1, Vect3 V2) {
			Vect3 V3;
			V3.X = V1.X + V2.X;
			V3.Y = V1.Y + V2.Y;
			V3.Z = V1.Z + V2.Z;
			return V3;
		}
		public static Vect2 Add(Vect2 V1, Vect2 V2) {
			Vect2 V3;
			V3.X = V1.X + V2.X;
			V3.Y = V1.Y + V2.Y;
			return V3;
		}
		public static Vect3 Subtract(Vect3 V1, Vect3 V2) {
			Vect3 V3;
			V3.X = V1.X - V2.X;
			V3.Y = V1.Y - V2.Y;
			V3.Z = V1.Z - V2.Z;
			return V3;
		}
		public static Vect2 Subtract(Vect2 V1, Vect2 V2) {
			Vect2 V3;
			V3.X = V1.X - V2.X;
			V3.Y = V1.Y - V2.Y;
			return V3;
		}
		public static Vect3 Multiply(Vect3 V1, double M) {
			Vect3 V3;
			V3.X = M * V1.X;
			V3.Y = M * V1.Y;
			V3.Z = M * V1.Z;
			return V3;
		}
		public static Vect2 Multiply(Vect2 V1, double M) {
			Vect2 V3;
			V3.X = M * V1.X;
			V3.Y = M * V1.Y;
			return V3;
		}
		/// <summary>
		/// Takes V by ref but only reads it.
		/// </summary>
		public static double Length(ref Vect2 V) {
			return Sqrt(V.X * V.X + V.Y * V.Y);
		}
		public static double Length(ref Vect3 V) {
			return Sqrt(V.X * V.X + V.Y * V.Y + V.Z * V.Z);
		}
		/*Finds distance from line defined by two points P1 and P2 to external
		 * point.  The distance from P1 or P2 to an external point must
		 * have the same units as the coordinates of P1 and P2. */
		public static double DistancePointToLine(Vect2 P1, Vect2 P2, 
											Vect2 Point) {
			double U, DX, DY;
			Vect2 PInt;
			DX = P2.X - P1.X;
			DY = P2.Y - P1.Y;
			// U places the foot of the perpendicular along P1→P2, in units of the segment length.
			// It is not clamped, so the result is the distance to the infinite line. Example: P1 =
			// (0,0), P2 = (2,0), Point = (1,3) gives U = 2/4 = 0.5, foot (1,0) and distance 3. If
			// P1 equals P2, the division is 0/0 and the result is NaN.
			U = ((Point.X-P1.X)*DX+(Point.Y-P1.Y)*DY)/(Pow(DX, 2.0)+Pow(DY, 2.0));
			PInt.X = P1.X + U * DX;
			PInt.Y = P1.Y + U * DY;
			return Sqrt(Pow(Point.X-PInt.X, 2.0)+Pow(Point.Y-PInt.Y, 2.0));
		}
		/*This version returns the nearest point on the line in P0.X and P0.Y*/
		public static double DistancePointToLine(Vect2 P1, Vect2 P2, 
									Vect2 Point, ref Vect2 P0) {
			double U, DX, DY;
			Vect2 PInt;
			DX = P2.X - P1.X;
			DY = P2.Y - P1.Y;
			// Same computation as the overload above; the foot point is also written to P0, for
			// example (1, 0) in that example.
			U = ((Point.X-P1.X)*DX+(Point.Y-P1.Y)*DY)/(Pow(DX, 2.0)+Pow(DY, 2.0));
			PInt.X = P1.X + U * DX;
			PInt.Y = P1.Y + U * DY;
			P0.X = PInt.X;
			P0.Y = PInt.Y;
			return Sqrt(Pow(Point.X-P0.X, 2.0)+Pow(Point.Y-P0.Y, 2.0));

		}
		/// <summary>
		/// Evaluates term i at (X, Y), with Rho2 = X² + Y². Indices 0 to 48 have closed forms, and
		/// any other i returns 0. Case 3 is the 2ρ² − 1 shape and case 8 the 6ρ⁴ − 6ρ² + 1 shape
		/// that the grid routines fit directly. At (1, 0), cases 3, 6 and 8 each give 1, for
		/// example case 6 as -2 + 3.
		/// </summary>
		public static double Zernike(int i, double X, double Y) {
			double Value, Rho2;
			Rho2 = Pow(X, 2.0) + Pow(Y, 2.0);
			Value = 0.0;
			switch (i) {
				case 0:
					Value = 1.0;
					break;
				case 1:
					Value = X;
					break;
				case 2:
					Value = Y;
					break;
				case 3:
					Value = -1.0 + 2.0 * Rho2;
					break;
				case 4:
					Value = Pow(X, 2.0) - Pow(Y, 2.0);
					break;
				case 5:
					Value = 2.0 * X * Y;
					break;
				case 6:
					Value = -2.0 * X + 3.0 * X * Rho2;
					break;
				case 7:
					Value = -2.0 * Y + 3.0 * Y * Rho2;
					break;
				case 8:
					Value = 1.0 - 6.0 * Rho2 + 6.0 * Pow(Rho2, 2.0);
					break;
				case 9:
					Value = Pow(X, 3.0) - 3.0 * X * Pow(Y, 2.0);
					break;
				case 10:
					Value = 3.0 * Pow(X, 2.0) * Y - Pow(Y, 3.0);
					break;
				case 11:
					Value = -3.0 * Pow(X, 2.0) + 3.0 * Pow(Y, 2.0) + (4.0 * Pow(X, 2.0) - 4.0 * Pow(Y, 2.0)) * Rho2;
					break;
				case 12:
					Value = -6.0 * X * Y + 8.0 * X * Y * Rho2;
					break;
				case 13:
					Value = 3.0 * X - 12.0 * X * Rho2 + 10.0 * X * Pow(Rho2, 2.0);
					break;
				case 14:
					Value = 3.0 * Y - 12.0 * Y * Rho2 + 10.0 * Y * Pow(Rho2, 2.0);
					break;
				case 15:
					Value = -1.0 + 12.0 * Rho2 - 30.0 * Pow(Rho2, 2.0) + 20.0 * Pow(Rho2, 3.0);
					break;
				case 16:
					Value = Pow(X, 4.0) - 6.0 * Pow(X, 2.0) * Pow(Y, 2.0) + Pow(Y, 4.0);
					break;
				case 17:
					Value = 4.0 * Pow(X, 3.0) * Y - 4.0 * X * Pow(Y, 3.0);
					break;
				case 18:
					Value = -4.0 * Pow(X, 3.0) + 12.0 * X * Pow(Y, 2.0) + 5.0 * Pow(X, 3.0) * Rho2 - 15.0 * X * Pow(Y, 2.0) * Rho2;
					break;
				case 19:
					Value = -12.0 * Pow(X, 2.0) * Y + 4.0 * Pow(Y, 3.0) + 15.0 * Pow(X, 2.0) * Y * Rho2 - 5.0 * Pow(Y, 3.0) * Rho2;
					break;
				case 20:
					Value = 6.0 * (Pow(X, 2.0) - Pow(Y, 2.0)) + 20.0 * (Pow(Y, 2.0) - Pow(X, 2.0)) * Rho2 + 15.0 * (Pow(X, 2.0) - Pow(Y, 2.0)) * Pow(Rho2, 2.0);
					break;
				case 21:
					Value = 12.0 * X * Y - 40.0 * X * Y * Rho2 + 30.0 * X * Y * Pow(Rho2, 2.0);
					break;
				case 22:
					Value = -4.0 * X + 30.0 * X * Rho2 - 60.0 * X * Pow(Rho2, 2.0) + 35.0 * X * Pow(Rho2, 3.0);
					break;
				case 23:
					Value = -4.0 * Y + 30.0 * Y * Rho2 - 60.0 * Y * Pow(Rho2, 2.0) + 35.0 * Y * Pow(Rho2, 3.0);
					break;
				case 24:
					Value = 1.0 - 20.0 * Rho2 + 90.0 * Pow(Rho2, 2.0) - 140.0 * Pow(Rho2, 3.0) + 70.0 * Pow(Rho2, 4.0);
					break;
				case 25:
					Value = Pow(X, 5.0) - 10.0 * Pow(X, 3.0) * Pow(Y, 2.0) + 5.0 * X * Pow(Y, 4.0);
					break;
				case 26:
					Value = 5.0 * Pow(X, 4.0) * Y - 10.0 * Pow(X, 2.0) * Pow(Y, 3.0) + Pow(Y, 5.0);
					break;
				case 27:
					Value = -5.0 * Pow(X, 4.0) + 30.0 * Pow(X, 2.0) * Pow(Y, 2.0) - 5.0 * Pow(Y, 4.0) + 6.0 * Pow(X, 4.0) * Rho2 - 36.0 * Pow(X, 2.0) * Pow(Y, 2.0) * Rho2 + 6.0 * Pow(Y, 4.0) * Rho2;
					break;
				case 28:
					Value = -20.0 * Pow(X, 3.0) * Y + 20.0 * X * Pow(Y, 3.0) + 24.0 * Pow(X, 3.0) * Y * Rho2 - 24.0 * X * Pow(Y, 3.0) * Rho2;
					break;
				case 29:
					Value = 10.0 * Pow(X, 3.0) - 30.0 * X * Pow(Y, 2.0) - 30.0 * Pow(X, 3.0) * Rho2 + 90.0 * X * Pow(Y, 2.0) * Rho2 + 21.0 * Pow(X, 3.0) * Pow(Rho2, 2.0) - 63.0 * X * Pow(Y, 2.0) * Pow(Rho2, 2.0);
					break;
				case 30:
					Value = -10.0 * Pow(Y, 3.0) + 30.0 * Y * Pow(X, 2.0) + 30.0 * Pow(Y, 3.0) * Rho2 - 90.0 * Y * Pow(X, 2.0) * Rho2 - 21.0 * Pow(Y, 3.0) * Pow(Rho2, 2.0) + 63.0 * Y * Pow(X, 2.0) * Pow(Rho2, 2.0);
					break;
				case 31:
					Value = -10.0 * Pow(X, 2.0) + 10.0 * Pow(Y, 2.0) + Rho2 * (60.0 * Pow(X, 2.0) - 60.0 * Pow(Y, 2.0)) + Pow(Rho2, 2.0) * (-105.0 * Pow(X, 2.0) + 105.0 * Pow(Y, 2.0)) + Pow(Rho2, 3.0) * (56.0 * Pow(X, 2.0) - 56.0 * Pow(Y, 2.0));
					break;
				case 32:
					Value = -20.0 * X * Y + 120.0 * X * Y * Rho2 - 210.0 * X * Y * Pow(Rho2, 2.0) + 112.0 * X * Y * Pow(Rho2, 3.0);
					break;
				case 33:
					Value = 5.0 * X - 60.0 * X * Rho2 + 210.0 * X * Pow(Rho2, 2.0) - 280.0 * X * Pow(Rho2, 3.0) + 126.0 * X * Pow(Rho2, 4.0);
					break;
				case 34:
					Value = 5.0 * Y - 60.0 * Y * Rho2 + 210.0 * Y * Pow(Rho2, 2.0) - 280.0 * Y * Pow(Rho2, 3.0) + 126.0 * Y * Pow(Rho2, 4.0);
					break;
				case 35:
					Value = -1.0 + 30.0 * Rho2 - 210.0 * Pow(Rho2, 2.0) + 560.0 * Pow(Rho2, 3.0) - 630.0 * Pow(Rho2, 4.0) + 252.0 * Pow(Rho2, 5.0);
					break;
				case 36:
					Value = Pow(X, 6.0) - 15.0 * Pow(X, 4.0) * Pow(Y, 2.0) + 15.0 * Pow(X, 2.0) * Pow(Y, 4.0) - Pow(Y, 6.0);
					break;
				case 37:
					Value = 6.0 * Pow(X, 5.0) * Y - 20.0 * Pow(X, 3.0) * Pow(Y, 3.0) + 6.0 * X * Pow(Y, 5.0);
					break;
				case 38:
					Value = -6.0 * Pow(X, 5.0) + 60.0 * Pow(X, 3.0) * Pow(Y, 2.0) - 30.0 * X * Pow(Y, 4.0) + 7.0 * Pow(X, 5.0) * Rho2 - 70.0 * Pow(X, 3.0) * Pow(Y, 2.0) * Rho2 + 35.0 * X * Pow(Y, 4.0) * Rho2;
					break;
				case 39:
					Value = -6.0 * Pow(Y, 5.0) + 60.0 * Pow(Y, 3.0) * Pow(X, 2.0) - 30.0 * Y * Pow(X, 4.0) + 7.0 * Pow(Y, 5.0) * Rho2 - 70.0 * Pow(Y, 3.0) * Pow(X, 2.0) * Rho2 + 35.0 * Y * Pow(X, 4.0) * Rho2;
					break;
				case 40:
					Value = 15.0 * Pow(X, 4.0) - 90.0 * Pow(X, 2.0) * Pow(Y, 2.0) + 15.0 * Pow(Y, 4.0) + Rho2 * (-42.0 * Pow(X, 4.0) + 252.0 * Pow(X, 2.0) * Pow(Y, 2.0) - 42.0 * Pow(Y, 4.0)) + Pow(Rho2, 2.0) * (28.0 * Pow(X, 4.0) - 168.0 * Pow(X, 2.0) * Pow(Y, 2.0) + 28.0 * Pow(Y, 4.0));
					break;
				case 41:
					Value = 60.0 * Pow(X, 3.0) * Y - 60.0 * X * Pow(Y, 3.0) + Rho2 * (-168.0 * Pow(X, 3.0) * Y + 168.0 * X * Pow(Y, 3.0)) + Pow(Rho2, 2.0) * (112.0 * Pow(X, 3.0) * Y - 112.0 * X * Pow(Y, 3.0));
					break;
				case 42:
					Value = -20.0 * Pow(X, 3.0) + 60.0 * X * Pow(Y, 2.0) + Rho2 * (105.0 * Pow(X, 3.0) - 315.0 * X * Pow(Y, 2.0)) + Pow(Rho2, 2.0) * (-168.0 * Pow(X, 3.0) + 504.0 * X * Pow(Y, 2.0)) + Pow(Rho2, 3.0) * (84.0 * Pow(X, 3.0) - 252.0 * X * Pow(Y, 2.0));
					break;
				case 43:
					Value = -(-20.0 * Pow(Y, 3.0) + 60.0 * Y * Pow(X, 2.0) + Rho2 * (105.0 * Pow(Y, 3.0) - 315.0 * Y * Pow(X, 2.0)) + Pow(Rho2, 2.0) * (-168.0 * Pow(Y, 3.0) + 504.0 * Y * Pow(X, 2.0)) + Pow(Rho2, 3.0) * (84.0 * Pow(Y, 3.0) - 252.0 * Y * Pow(X, 2.0)));
					break;
				case 44:
					Value = 15.0 * (Pow(X, 2.0) - Pow(Y, 2.0)) - 140.0 * Rho2 * (Pow(X, 2.0) - Pow(Y, 2.0)) + 420.0 * Pow(Rho2, 2.0) * (Pow(X, 2.0) - Pow(Y, 2.0)) - 504.0 * Pow(Rho2, 3.0) * (Pow(X, 2.0) - Pow(Y, 2.0)) + 210.0 * Pow(Rho2, 4.0) * (Pow(X, 2.0) - Pow(Y, 2.0));
					break;
				case 45:
					Value = 30.0 * X * Y - 280.0 * X * Y * Rho2 + 840.0 * X * Y * Pow(Rho2, 2.0) - 1008.0 * X * Y * Pow(Rho2, 3.0) + 420.0 * X * Y * Pow(Rho2, 4.0);
					break;
				case 46:
					Value = -6.0 * X + 105.0 * X * Rho2 - 560.0 * X * Pow(Rho2, 2.0) + 1260.0 * X * Pow(Rho2, 3.0) - 1260.0 * X * Pow(Rho2, 4.0) + 462.0 * X * Pow(Rho2, 5.0);
					break;
				case 47:
					Value = -6.0 * Y + 105.0 * Y * Rho2 - 560.0 * Y * Pow(Rho2, 2.0) + 1260.0 * Y * Pow(Rho2, 3.0) - 1260.0 * Y * Pow(Rho2, 4.0) + 462.0 * Y * Pow(Rho2, 5.0);
					break;
				case 48:
					Value = 1.0 - 42.0 * Rho2 + 420.0 * Pow(Rho2, 2.0) - 1680.0 * Pow(Rho2, 3.0) + 3150.0 * Pow(Rho2, 4.0) - 2772.0 * Pow(Rho2, 5.0) + 924.0 * Pow(Rho2, 6.0);
					break;
			}
			return Value;
		}
		/// <summary>
		/// One-sided forward differences with step h = 1e-4, at the cost of three evaluations. The
		/// error is about h/2 times the second derivative in that direction.
		/// </summary>
		public static void ZGrad(int i, double X, double Y, ref double dZdX, ref double dZdY) {
			double Z0, Z1, Z2;
			double h = 0.0001;
			Z0 = Zernike(i, X, Y);
			Z1 = Zernike(i, X + h, Y);
			Z2 = Zernike(i, X, Y + h);
			dZdX = (Z1 - Z0) / h;
			dZdY = (Z2 - Z0) / h;
		}
		
		/// <summary>
		/// Table lookup by term index, with paired indices such as 1 and 2, or 4 and 5, sharing one
		/// weight. Indices outside 0 to 48 fall through and return 1.
		/// </summary>
		public static double ZernikeWeight(int N) {
			double Weight = 1;
			switch (N) {
				case 0:
					Weight = 1;
					break;
				case 1:
				      case 2:
					Weight = 4;
					break;
				case 3:
					Weight = 3;
					break;
				case 4:
				      case 5:
					Weight = 6;
					break;
				case 6:
				      case 7:
					Weight = 8;
					break;
				case 8:
					Weight = 5;
					break;
				case 9:
				      case 10:
					Weight = 8;
					break;
				case 11:
				      case 12:
					Weight = 10;
					break;
				case 13:
				      case 14:
					Weight = 12;
					break;
				case 15:
					Weight = 7;
					break;
				case 16:
				      case 17:
					Weight = 10;
					break;
				case 18:
				      case 19:
					Weight = 12;
					break;
				case 20:
				      case 21:
					Weight = 14;
					break;
				case 22:
				      case 23:
					Weight = 16;
					break;
				case 24:
					Weight = 9;
					break;
				case 25:
				      case 26:
					Weight = 12;
					break;
				case 27:
				      case 28:
					Weight = 14;
					break;
				case 29: 
				      case 30:
					Weight = 16;
					break;
				case 31:
				      case 32:
					Weight = 18;
					break;
				case 33:
				      case 34:
					Weight = 20;
					break;
				case 35:
					Weight = 11;
					break;
				case 36:
				      case 37:
					Weight = 14;
					break;
				case 38:
				      case 39:
					Weight = 16;
					break;
				case 40:
				      case 41:
					Weight = 18;
					break;
				case 42:
				      case 43:
					Weight = 20;
					break;
				case 44:
				      case 45:
					Weight = 22;
					break;
				case 46:
				      case 47:
					Weight = 24;
					break;
				case 48:
					Weight = 13;
					break;
		    }
			return Weight;
		}
		/// <summary>
		/// Maps a fit order to its highest term index: 4 → 8, 6 → 15, 8 → 24, 10 → 35, 12 → 48.
		/// These are the indices of Zernike's purely radial terms. Any other order, including odd
		/// ones, returns 0.
		/// </summary>
		public static int GetMaxZernikeNumber(int ZFitOrder) {
			int MaxZernikeNumber = 0;
			switch (ZFitOrder) {
				case 12:
					MaxZernikeNumber = 48;
					break;
				case 10:
					MaxZernikeNumber = 35;
					break;
				case 8:
					MaxZernikeNumber = 24;
					break;
				case 6:
					MaxZernikeNumber = 15;
					break;
				case 4:
					MaxZernikeNumber = 8;
					break;
			}
			return MaxZernikeNumber;
		}
		/// <summary>
		/// Sums Z[i]·Zernike(i, X, Y) over enabled terms 0..NumZern inclusive, so Z and Used need
		/// NumZern + 1 entries. Term 8 enters with Z8Null subtracted from its coefficient: Z[8] =
		/// 0.3 with Z8Null = 0.1 contributes 0.2·Zernike(8, X, Y).
		/// </summary>
		public static double ZernikeSurface(ref double[] Z, ref bool[] Used,
							int NumZern, double X, double Y, double Z8Null) {
			double Value = 0.0F;
			int i;
			for (i = 0; i <= NumZern; i++) {
				if (Used[i]) {
					if (i == 8) {
						Value += (Z[i] - Z8Null) * Zernike(i, X, Y);
						continue;
					}
					Value += Z[i] * Zernike(i, X, Y);
				}
			}
			return Value;
		}
		/// <summary>
		/// Unmasked form: every term 0..NumZern is added, with no offset on term 8.
		/// </summary>
		public static double ZernikeSurface(ref double[] Z,	int NumZern, double X, double Y) {
			double Value = 0.0F;
			int i;
			for (i = 0; i <= NumZern; i++) {
				Value += Z[i] * Zernike(i, X, Y);
			}
			return Value;
		}
		/// <summary>
		/// Fits Z ≈ Z0 + Z3·(2r² − 1) by least squares over grid points whose normalized radius
		/// lies in [InnerRadius, 1]. It can then subtract the fit from those points; points outside
		/// the annulus are never read or changed.
		/// </summary>
		public static void RemoveDefocus(ref double[,] Z, int N, double InnerRadius, ref double Z0, ref double Z3, bool Remove = true) {
			double n2 = N / 2.0F;
			int i, j;
			double s1 = 0, s2 = 0, s3 = 0, s4 = 0, s5 = 0, x, y, z;
			for (i = 0; i <= N; i++) {
				// Grid index i maps to x = (i − N/2)/(N/2), so for N = 100, indices 0, 50 and 100
				// map to -1, 0 and 1. Both dimensions of Z therefore need at least N + 1 entries.
				x = (i - n2) / n2;
				for (j = 0; j <= N; j++) {
					y = (j - n2) / n2;
					z = Sqrt(Pow(x, 2.0) + Pow(y, 2.0));
					if (z <= 1.0F && z >= InnerRadius) {
						s1 += Z[i, j];
						s2 += Z[i, j] * (2.0F * Pow(z, 2.0) - 1);
						s3++;
						s4 += 2.0F * Pow(z, 2.0) - 1;
						s5 += Pow(2.0F * Pow(z, 2.0) - 1, 2.0F);
					}
				}
			}
			// Solves the 2×2 normal equations [s3 s4; s4 s5]·[Z0; Z3] = [s1; s2], first Z3 by
			// eliminating Z0, then Z0 from the first row. An empty annulus makes every sum zero
			// and both results NaN.
			Z3 = (s1 * s4 - s2 * s3) / (s4 * s4 - s5 * s3);
			Z0 = (s1 - Z3 * s4) / s3;
			// With Remove false, only Z0 and Z3 are reported and Z is left untouched.
			if (!Remove)
				return;
			for (i = 0; i <= N; i++) {
				x = (i - n2) / n2;
				for (j = 0; j <= N; j++) {
					y = (j - n2) / n2;
					z = Sqrt(Pow(x, 2.0) + Pow(y, 2.0));
					if (z <= 1.0F && z >= InnerRadius)
						Z[i, j] = Z[i, j] - Z3 * (2.0F * Pow(z, 2.0) - 1) - Z0;
				}
			}
		}
		/// <summary>
		/// Fits x² − y² and 2xy each on its own as a one-term projection, for example Z4 =
		/// Σ(x²−y²)Z / Σ(x²−y²)². No piston or other term is fitted alongside them. The grid
		/// mapping and annulus test match RemoveDefocus.
		/// </summary>
		public static void RemoveAstigmatism(ref double[,] Z, int N, double InnerRadius, 
								ref double Z4, ref double Z5, bool Remove = true) {
			/*Z4 is 0 deg astigmatism and Z5 is 45 deg astigmatism.*/
			double n2 = N / 2.0F;
			int i, j;
			double s1 = 0, s2 = 0, s3 = 0, s4 = 0, x, y, z;
			for (i = 0; i <= N; i++) {
				x = (i - n2) / n2;
				for (j = 0; j <= N; j++) {
					y = (j - n2) / n2;
					z = Sqrt(Pow(x, 2.0) + Pow(y, 2.0));
					if (z <= 1.0F && z >= InnerRadius) {
						s1 += (Pow(x, 2.0) - Pow(y, 2.0)) * Z[i, j];
						s2 += 2.0F * x * y * Z[i, j];
						s3 += Pow(Pow(x, 2.0) - Pow(y, 2.0), 2.0);
						s4 += Pow(2.0F * x * y, 2.0);
					}
				}
			}
			// If the annulus holds no point off the axes, the denominator sums are zero and the
			// coefficients are NaN.
			Z4 = s1 / s3;
			Z5 = s2 / s4;
			if (!Remove)
				return;
			for (i = 0; i <= N; i++) {
				x = (i - n2) / n2;
				for (j = 0; j <= N; j++) {
					y = (j - n2) / n2;
					z = Sqrt(Pow(x, 2.0) + Pow(y, 2.0));
					if (z <= 1.0F && z >= InnerRadius)
						Z[i, j] = Z[i, j] - Z4 * (Pow(x, 2.0) - Pow(y, 2.0)) - Z5 * (2.0F * x * y);
				}
			}
		}
		/// <summary>
		/// Fits X and Y separately, each as a 2×2 least-squares system with no piston term: x with
		/// x(3r² − 2), and y with y(3r² − 2). s5, s7 and s9 are the X normal-matrix entries Σx²,
		/// Σx·x(3r²−2) and Σ(x(3r²−2))², with s1 and s3 the right-hand sides. s6, s8, s10, s2 and
		/// s4 are the Y counterparts.
		/// </summary>
		public static void RemoveTiltComa(ref double[,] Z, int N, double InnerRadius, 
											ref double Z1, ref double Z2, ref double Z6, ref double Z7, bool Remove = true) {
			/*Z1 is X tilt, Z2 is Y tilt, Z6 is X-coma, Z7 is Y-coma*/
			double n2 = N / 2.0F;
			int i, j;
			double s1 = 0, s2 = 0, s3 = 0, s4 = 0, s5 = 0, s6 = 0, s7 = 0, s8 = 0, s9 = 0, s10 = 0, x, y, z;
			for (i = 0; i <= N; i++) {
				x = (i - n2) / n2;
				for (j = 0; j <= N; j++) {
					y = (j - n2) / n2;
					z = Sqrt(Pow(x, 2.0) + Pow(y, 2.0));
					if (z <= 1.0F && z >= InnerRadius) {
						s1 += Z[i, j] * x;
						s2 += Z[i, j] * y;
						s3 += x * (3 * Pow(z, 2.0) - 2) * Z[i, j];
						s4 += y * (3 * Pow(z, 2.0) - 2) * Z[i, j];
						s5 += x * x;
						s6 += y * y;
						s7 += x * (x * (3.0F * Pow(z, 2.0) - 2));
						s8 += y * (y * (3.0F * Pow(z, 2.0) - 2));
						s9 += Pow(x * (3.0F * Pow(z, 2.0) - 2), 2.0);
						s10 += Pow(y * (3.0F * Pow(z, 2.0) - 2), 2.0);
					}
				}
			}
			// Same elimination as in RemoveDefocus: solve for the coma coefficient first, then
			// back-substitute for the tilt.
			Z6 = (s1 * s7 - s3 * s5) / (s7 * s7 - s9 * s5);
			Z1 = (s1 - Z6 * s7) / s5;
			Z7 = (s2 * s8 - s4 * s6) / (s8 * s8 - s10 * s6);
			Z2 = (s2 - Z7 * s8) / s6;
			if (!Remove)
				return;
			for (i = 0; i <= N; i++) {
				x = (i - n2) / n2;
				for (j = 0; j <= N; j++) {
					y = (j - n2) / n2;
					z = Sqrt(Pow(x, 2.0) + Pow(y, 2.0));
					if (z <= 1.0F && z >= InnerRadius)
						Z[i, j] = Z[i, j] - (Z6 * x * (3 * Pow(z, 2.0) - 2) + Z7 * y * (3 * Pow(z, 2.0) - 2) + Z1 * x + Z2 * y);
				}
			}
		}
		/// <summary>
		/// Computes the same four coefficients as RemoveTiltComa but always subtracts only the two
		/// tilt terms. Z6 and Z7 are reported, and their shapes stay in Z.
		/// </summary>
		public static void RemoveTiltEstimateComa(ref double[,] Z, int N, double InnerRadius,
			ref double Z1, ref double Z2, ref double Z6, ref double Z7) {
			/*Z1 is X tilt, Z2 is Y tilt, Z6 is X-coma, Z7 is Y-coma*/
			double n2 = N / 2.0F;
			int i, j;
			double s1 = 0, s2 = 0, s3 = 0, s4 = 0, s5 = 0, s6 = 0, s7 = 0, s8 = 0, s9 = 0, s10 = 0, x, y, z;
			for (i = 0; i <= N; i++) {
				x = (i - n2) / n2;
				for (j = 0; j <= N; j++) {
					y = (j - n2) / n2;
					z = Sqrt(Pow(x, 2.0) + Pow(y, 2.0));
					if (z <= 1.0F && z >= InnerRadius) {
						s1 += Z[i, j] * x;
						s2 += Z[i, j] * y;
						s3 += x * (3 * Pow(z, 2.0) - 2) * Z[i, j];
						s4 += y * (3 * Pow(z, 2.0) - 2) * Z[i, j];
						s5 += x * x;
						s6 += y * y;
						s7 += x * (x * (3.0F * Pow(z, 2.0) - 2));
						s8 += y * (y * (3.0F * Pow(z, 2.0) - 2));
						s9 += Pow(x * (3.0F * Pow(z, 2.0) - 2), 2.0);
						s10 += Pow(y * (3.0F * Pow(z, 2.0) - 2), 2.0);
					}
				}
			}
			Z6 = (s1 * s7 - s3 * s5) / (s7 * s7 - s9 * s5);
			Z1 = (s1 - Z6 * s7) / s5;
			Z7 = (s2 * s8 - s4 * s6) / (s8 * s8 - s10 * s6);
			Z2 = (s2 - Z7 * s8) / s6;
			for (i = 0; i <= N; i++) {
				x = (i - n2) / n2;
				for (j = 0; j <= N; j++) {
					y = (j - n2) / n2;
					z = Sqrt(Pow(x, 2.0) + Pow(y, 2.0));
					if (z <= 1.0F && z >= InnerRadius)
						Z[i, j] = Z[i, j] - (Z1 * x + Z2 * y);
				}
			}
		}
		/// <summary>
		/// Full 3×3 least-squares fit of piston 1, defocus 2r² − 1 and spherical 1 − 6r² + 6r⁴ over
		/// the annulus. a11..a33 are the symmetric normal-matrix entries and s1..s3 the right-hand
		/// sides.
		/// </summary>
		public static void RemovePistonDefocusSpherical(ref double[,] Z, int N, 
							double InnerRadius, ref double Z0, ref double Z3, ref double Z8, bool Remove = true) {
			double n2 = N / 2.0F;
			int i, j;
			double a11 = 0, a22 = 0, a33 = 0, a23 = 0, a12 = 0, a13 = 0, s1 = 0, s2 = 0, s3 = 0, x, y, z, den;
			double piston, defocus, spherical, d1, d2, d3, d4, d5;
			for (i = 0; i <= N; i++) {
				x = (i - n2) / n2;
				for (j = 0; j <= N; j++) {
					y = (j - n2) / n2;
					z = Sqrt(Pow(x, 2.0) + Pow(y, 2.0));
					if (z <= 1.0F && z >= InnerRadius) {
						piston = 1;
						defocus = 2.0 * Pow(z, 2.0) - 1;
						spherical = 1.0 - 6 * Pow(z, 2.0) + 6 * Pow(z, 4.0);
						a11 += piston * piston;
						a12 += piston * defocus;
						a13 += piston * spherical;
						a22 += defocus * defocus;
						a23 += defocus * spherical;
						a33 += spherical * spherical;
						s1 += Z[i, j] * piston;
						s2 += Z[i, j] * defocus;
						s3 += Z[i, j] * spherical;
					}
				}
			}

			// Elimination by hand. Row1·a12 − row2·a11 gives d1·Z3 + d2·Z8 = den, and row1·a13 −
			// row3·a11 gives d4·Z3 + d5·Z8 = d3. d2 and d4 are the same product because the matrix
			// is symmetric. Solving that 2×2 pair yields Z8, then Z3.
			den = a12 * s1 - a11 * s2;
			d1 = a12 * a12 - a11 * a22;
			d2 = a13 * a12 - a11 * a23;
			d3 = a13 * s1 - a11 * s3;
			d4 = a13 * a12 - a11 * a23;
			d5 = a13 * a13 - a11 * a33;
			Z8 = (d4 * den - d1 * d3) / (d2 * d4 - d1 * d5);
			Z3 = (den - d2 * Z8) / d1;
			// Back-substitution into the first row, with numerator and denominator both multiplied
			// by a12; it equals (s1 − a12·Z3 − a13·Z8)/a11.
			Z0 = (a12 * s1 - a12 * a12 * Z3 - a13 * a12 * Z8) / (a11 * a12);
			if (!Remove)
				return;
			for (i = 0; i <= N; i++) {
				x = (i - n2) / n2;
				for (j = 0; j <= N; j++) {
					y = (j - n2) / n2;
					z = Sqrt(Pow(x, 2.0) + Pow(y, 2.0));
					if (z <= 1.0F && z >= InnerRadius) {
						piston = 1;
						defocus = 2.0 * Pow(z, 2.0) - 1;
						spherical = 1.0 - 6 * Pow(z, 2.0) + 6 * Pow(z, 4.0);
						Z[i, j] = Z[i, j] - (Z8 * spherical + Z3 * defocus + Z0 * piston);
					}
				}
			}
		}
		/// <summary>
		/// Same fit as RemovePistonDefocusSpherical, reporting all three coefficients. It always
		/// removes only piston and defocus: spherical is set to 0 in the subtraction loop, so the
		/// Z8 shape stays in the data.
		/// </summary>
		public static void RemovePistionDefocusEstimateSpherical(ref double[,] Z, int N,
									double InnerRadius, ref double Z0, ref double Z3, ref double Z8) {
			double n2 = N / 2.0F;
			int i, j;
			double a11 = 0, a22 = 0, a33 = 0, a23 = 0, a12 = 0, a13 = 0, s1 = 0, s2 = 0, s3 = 0, x, y, z, den;
			double piston, defocus, spherical, d1, d2, d3, d4, d5;
			for (i = 0; i <= N; i++) {
				x = (i - n2) / n2;
				for (j = 0; j <= N; j++) {
					y = (j - n2) / n2;
					z = Sqrt(Pow(x, 2.0) + Pow(y, 2.0));
					if (z <= 1.0F && z >= InnerRadius) {
						piston = 1;
						defocus = 2.0 * Pow(z, 2.0) - 1;
						spherical = 1.0 - 6 * Pow(z, 2.0) + 6 * Pow(z, 4.0);
						a11 += piston * piston;
						a12 += piston * defocus;
						a13 += piston * spherical;
						a22 += defocus * defocus;
						a23 += defocus * spherical;
						a33 += spherical * spherical;
						s1 += Z[i, j] * piston;
						s2 += Z[i, j] * defocus;
						s3 += Z[i, j] * spherical;
					}
				}
			}

			den = a12 * s1 - a11 * s2;
			d1 = a12 * a12 - a11 * a22;
			d2 = a13 * a12 - a11 * a23;
			d3 = a13 * s1 - a11 * s3;
			d4 = a13 * a12 - a11 * a23;
			d5 = a13 * a13 - a11 * a33;
			Z8 = (d4 * den - d1 * d3) / (d2 * d4 - d1 * d5);
			Z3 = (den - d2 * Z8) / d1;
			Z0 = (a12 * s1 - a12 * a12 * Z3 - a13 * a12 * Z8) / (a11 * a12);
			for (i = 0; i <= N; i++) {
				x = (i - n2) / n2;
				for (j = 0; j <= N; j++) {
					y = (j - n2) / n2;
					z = Sqrt(Pow(x, 2.0) + Pow(y, 2.0));
					if (z <= 1.0F && z >= InnerRadius) {
						piston = 1;
						defocus = 2.0 * Pow(z, 2.0) - 1;
						spherical = 0;
						Z[i, j] = Z[i, j] - (Z8 * spherical + Z3 * defocus + Z0 * piston);
					}
				}
			}
		}
		/// <summary>
		/// Scans the same annulus as the Remove routines for extreme values. It returns the root
		/// mean square of the values themselves, not about their mean. With no points inside, Zmin
		/// and Zmax keep their ±1e99 starting values and the return is 0/0, which is NaN.
		/// </summary>
		public static double ApertureMinMax(ref double[,] Z, int N,
							double InnerRadius, ref double Zmin, ref double Zmax) {
			double n2 = N / 2.0F;
			Zmin = 1.0E+99;
			Zmax = -1.0E+99;
			int i, j;
			double x, y, z, Contor = 0, ZRMS2 = 0;
			for (i = 0; i <= N; i++) {
				x = (i - n2) / n2;
				for (j = 0; j <= N; j++) {
					y = (j - n2) / n2;
					z = Sqrt(Pow(x, 2.0) + Pow(y, 2.0));
					if (z <= 1.0F && z >= InnerRadius) {
						Zmin = Min(Zmin, Z[i, j]);
						Zmax = Max(Zmax, Z[i, j]);
						Contor++;
						ZRMS2 += Pow(Z[i, j], 2.0);
					}
				}
			}
			return Sqrt(ZRMS2 / Contor);
		}
		/// <summary>
		/// Fills 301 entries by stepping a phase through 2π·i/350, so the ramp covers 300/350 of a
		/// cycle and does not return to its first color. The three cosines are 120° apart, and R
		/// and B are swapped when stored. Example i = 0: LocalR = 251, LocalG = 56, LocalB = 86,
		/// stored as R = 86, G = 56, B = 251. All values stay within 1 to 251, so the byte casts
		/// fit.
		/// </summary>
		public static void MakeContourColors(ref ImageLib.RGBType[] Colors) {
			Colors = new ImageLib.RGBType[301];
			int i = 0;
			do {
				double LocalPhi = (TwoPI) * i / 350.0F;
				int LocalR;
				int LocalG;
				int LocalB;
				LocalR = (int)Round(141.0F + 110.0F * (Cos(LocalPhi)));
				LocalG = (int)Round(111.0F + 110.0F * (Cos(LocalPhi + 4 * PI / 3)));
				LocalB = (int)Round(141.0F + 110.0F * (Cos(LocalPhi + 2 * PI / 3)));
				Colors[i].R = (byte)LocalB;
				Colors[i].G = (byte)LocalG;
				Colors[i].B = (byte)LocalR;
				i++;
			} while (i <= 300);
		}
		/*This procedure sets up colors which can be used to show 
		 * contours of constant value by setting the output to the
		 * color table which is returned by this procedure.   801 colors.*/
		public static void MakeColors800(ref ImageLib.RGBType[] Colors) {
			ImageLib.RGBType NS = default(ImageLib.RGBType);
			Vect3[] A = new Vect3[21];
			int[] B = new int[21];
			Colors = new ImageLib.RGBType[801];
			// B holds breakpoint indices every 50 steps from 0 to 800, and A holds the color at
			// each breakpoint as X, Y, Z. Only slots 0 to 16 of the 21 are used.
			B[0] = 0;
			A[0] = Vect3Make(0, 0, 25);
			B[1] = 50;
			A[1] = Vect3Make(0, 0, 100);
			B[2] = 100;
			A[2] = Vect3Make(0, 50, 175);
			B[3] = 150;
			A[3] = Vect3Make(0, 100, 225);
			B[4] = 200;
			A[4] = Vect3Make(0, 150, 250);
			B[5] = 250;
			A[5] = Vect3Make(0, 190, 200);
			B[6] = 300;
			A[6] = Vect3Make(0, 200, 110);
			B[7] = 350;
			A[7] = Vect3Make(0, 220, 95);
			B[8] = 400;
			A[8] = Vect3Make(70, 230, 30);
			B[9] = 450;
			A[9] = Vect3Make(150, 250, 0);
			B[10] = 500;
			A[10] = Vect3Make(230, 240, 0);
			B[11] = 550;
			A[11] = Vect3Make(250, 210, 0);
			B[12] = 600;
			A[12] = Vect3Make(250, 150, 0);
			B[13] = 650;
			A[13] = Vect3Make(255, 100, 0);
			B[14] = 700;
			A[14] = Vect3Make(255, 50, 75);
			B[15] = 750;
			A[15] = Vect3Make(255, 100, 150);
			B[16] = 800;
			A[16] = Vect3Make(255, 250, 250);

			for (int I = 0; I <= 800; I++) {
				// J becomes the first breakpoint with B[J] ≥ I, starting from 1, so I = 0 starts
				// exactly on A[0] and I = 800 ends exactly on A[16]. Example I = 75: J = 2, and
				// the color lies halfway between A[1] and A[2].
				int J = 1;
				while (I > B[J])
					J++;
				var XX = A[J - 1].X + (A[J].X - A[J - 1].X) * (I - B[J - 1]) / (B[J] - B[J - 1]);
				var YY = A[J - 1].Y + (A[J].Y - A[J - 1].Y) * (I - B[J - 1]) / (B[J] - B[J - 1]);
				var ZZ = (double)A[J - 1].Z + (A[J].Z - A[J - 1].Z) * (I - B[J - 1]) / (B[J] - B[J - 1]);
				// The cast through int truncates toward zero rather than rounding.
				NS.R = (byte)(int)(XX);
				NS.G = (byte)(int)(YY);
				NS.B = (byte)(int)(ZZ);
				Colors[I] = NS;
			}
		}
		//////////////////////////////////////////////////////////////
		//****************Poly*Transformations***************//
		//////////////////////////////////////////////////////////////
		public static void AffineTransform(ref AffineType Aff, double X, double Y, 
											ref double U, ref double V)	{
			U = Aff.A * X + Aff.B * Y + Aff.U0;
			V = Aff.C * X + Aff.D * Y + Aff.V0;
		}
		public static void AffineTransform(ref AffineType Aff, Vect2 XY, 
												ref Vect2 UV) {
			UV.X = Aff.A * XY.X + Aff.B * XY.Y + Aff.U0;
			UV.Y = Aff.C * XY.X + Aff.D * XY.Y + Aff.V0;
		}
		public static void AffineTransform(ref AffineType Aff, Vect2[] XY, ref Vect2[] UV, int NumPoints) {
			int I;
			// Uses indices 1..NumPoints, so element 0 of both arrays is skipped and each needs
			// NumPoints + 1 entries. UV must already be allocated.
			for (I = 1; I <= NumPoints; I++) {
				UV[I].X = Aff.A * XY[I].X + Aff.B * XY[I].Y + Aff.U0;
				UV[I].Y = Aff.C * XY[I].X + Aff.D * XY[I].Y + Aff.V0;
			}
		}
		/// <summary>
		/// Removes the offsets, then inverts the 2×2 linear part by Cramer's rule. Example: A = D =
		/// 2, B = C = 0, U0 = V0 = 1 maps (U, V) = (5, 3) back to (2, 1). A zero determinant
		/// returns (0, 0).
		/// </summary>
		public static void AffineTransformInverse(ref AffineType Aff, double U, 
									double V, ref double X, ref double Y) {
			double den;
			den = Aff.A * Aff.D - Aff.C * Aff.B;
			if (den != 0.0F) {
				X = (Aff.D * (U - Aff.U0) - Aff.B * (V - Aff.V0)) / den;
				Y = (-Aff.C * (U - Aff.U0) + Aff.A * (V - Aff.V0)) / den;
			} else {
				X = 0.0F;
				Y = 0.0F;
			}
		}
		public static void AffineTransformInverse(ref AffineType Aff, Vect2 UV, ref Vect2 XY) {
			double den;
			den = Aff.A * Aff.D - Aff.C * Aff.B;
			if (den != 0.0F) {
				XY.X = (Aff.D * (UV.X - Aff.U0) - Aff.B * (UV.Y - Aff.V0)) / den;
				XY.Y = (-Aff.C * (UV.X - Aff.U0) + Aff.A * (UV.Y - Aff.V0)) / den;
			} else {
				XY.X = 0.0F;
				XY.Y = 0.0F;
			}
		}
		/// <summary>
		/// 1-based like the forward array version. Every output is zeroed first, so a zero
		/// determinant leaves all of XY at (0, 0).
		/// </summary>
		public static void AffineTransformInverse(ref AffineType Aff, Vect2[] UV, 
									ref Vect2[] XY, int NumPoints) {
			int i;
			double den;
			for (i = 1; i <= NumPoints; i++) {
				XY[i].X = 0.0F;
				XY[i].Y = 0.0F;
			}
			den = Aff.A * Aff.D - Aff.C * Aff.B;
			if (den != 0.0F) {
				for (i = 1; i <= NumPoints; i++) {
					XY[i].X = (Aff.D * (UV[i].X - Aff.U0) - Aff.B * (UV[i].Y - Aff.V0)) / den;
					XY[i].Y = (-Aff.C * (UV[i].X - Aff.U0) + Aff.A * (UV[i].Y - Aff.V0)) / den;
				}
			}
		}
		public static void AffToGeo(ref AffineType Aff){
			double Alpha, Beta, Theta, Gamma;
			/*Convrsion from affine tranformation parameters to
			 * frequently used geometric parameters.  Returns the
			 * magnification in Alpha, the parallelism in Beta
			 * and then rotation angle Theta and the skew angle
			 * in Gamma.*/
			Alpha = Sqrt(Pow(Aff.A, 2.0) + Pow(Aff.B, 2.0));
			Beta = (Aff.A * Aff.D - Aff.B * Aff.C) / Pow(Alpha, 2.0);
			// Gamma can be solved from either D or C; the branch divides by whichever of sin θ and
			// cos θ is larger in magnitude. For a rotation by t scaled by s (A = D = s·cos t, B =
			// −s·sin t, C = s·sin t), this gives Alpha = s, Beta = 1, Theta = t and Gamma = 0. A
			// and B both zero make Alpha zero and the divisions non-finite.
			Theta = Atan2(-Aff.B, Aff.A);
			/*Here we check denominator to make sure it isn't zero.*/
			if (Abs(Sin(Theta)) > Abs(Cos(Theta)))
				Gamma = (Cos(Theta) - Aff.D / (Alpha * Beta)) / Sin(Theta);/*This where a zero denominator can occur.*/
			else
				Gamma = (-Sin(Theta) + Aff.C / (Alpha * Beta)) / Cos(Theta);
			Aff.Alfa = Alpha;
			Aff.Beta = Beta;
			Aff.Gamma = Gamma;
			Aff.Theta = Theta;
		}
		/*Given two arrays of 2D points these procedures find the
		 * Affine Transformation coefficients.  The third argument
		 * specifies the number of points in the arrays.  This
		 * procedure fits the X,Y input to the U,V output regardless
		 * of one being body and the other being focal plane, but
		 * the input XY to output UV must be consistent.*/

		public static double AffineFit(ref Vect2[] XY, ref Vect2[] UV, int NumPoints, ref AffineType Aff) {
			double RMSResidual;
			int i, j;
			double x, y, u, v, n = 0, sx = 0, sy = 0, sx2 = 0, sy2 = 0, sxy = 0, su = 0, sv = 0, sxu = 0, syu = 0, sxv = 0, syv = 0, a = 0, c = 0, f, z;
			double[,] Array1 = new double[4, 4];
			double[,] Array2 = new double[4, 4];
			double[] Vec1 = new double[4];
			double[] Vec2 = new double[4];
			bool good;
			RMSResidual = 1.0E+30;
			// Reads indices 1..NumPoints, so element 0 is ignored; AffineFit0 is the 0-based
			// counterpart.
			for (i = 1; i <= NumPoints; i++) {
				x = XY[i].X;
				y = XY[i].Y;
				u = UV[i].X;
				v = UV[i].Y;
				n = n + 1;
				sx = sx + x;
				sy = sy + y;
				sx2 = sx2 + x * x;
				sy2 = sy2 + y * y;
				sxy = sxy + x * y;
				su = su + u;
				sv = sv + v;
				sxu = sxu + u * x;
				syu = syu + u * y;
				sxv = sxv + v * x;
				syv = syv + v * y;
			}
			// The normal matrix is the same for U and V. Array1 gets a copy because
			// MatrixInversion overwrites its matrix and each solve needs an intact one. Unknowns
			// are ordered A, B, U0 in Vec1 and C, D, V0 in Vec2.
			Array2[1, 1] = sx2;
			Array2[1, 2] = sxy;
			Array2[1, 3] = sx;
			Array2[2, 1] = sxy;
			Array2[2, 2] = sy2;
			Array2[2, 3] = sy;
			Array2[3, 1] = sx;
			Array2[3, 2] = sy;
			Array2[3, 3] = n;
			
			for (i = 1; i <= 3; i++) {
				for (j = 1; j <= 3; j++) {
					Array1[i, j] = Array2[i, j];
				}
			}
			Vec1[1] = sxu;
			Vec1[2] = syu;
			Vec1[3] = su;
			Vec2[1] = sxv;
			Vec2[2] = syv;
			Vec2[3] = sv;
			good = MatrixInversion(ref Array1, ref Vec1, 3);
			if (good)
				good = MatrixInversion(ref Array2, ref Vec2, 3);
			// On a zero pivot, the 1e30 sentinel is returned and Aff is left unchanged. A
			// nonsingular matrix needs at least three points that are not all on one line.
			if (!good) {
				return RMSResidual;
			}
			Aff.A = Vec1[1];
			Aff.B = Vec1[2];
			Aff.U0 = Vec1[3];
			Aff.C = Vec2[1];
			Aff.D = Vec2[2];
			Aff.V0 = Vec2[3];
			z = 0;
			n = 0;
			// The residual is the RMS Euclidean distance between each UV and the transformed XY;
			// three non-collinear points fit exactly and give 0.
			for (i = 1; i <= NumPoints; i++) {
				x = XY[i].X;
				y = XY[i].Y;
				u = UV[i].X;
				v = UV[i].Y;
				AffineTransform(ref Aff, x, y, ref a, ref c);
				f = Pow(u - a, 2.0) + Pow(v - c, 2.0);
				z = z + f;
				n++;
			}
			if (n > 0)
				RMSResidual = Sqrt(z / n);
			// Derives Alfa, Beta, Theta and Gamma from the fitted coefficients.
			AffToGeo(ref Aff);
			return RMSResidual;
		}
		/// <summary>
		/// Same algorithm over 0-based arrays XY[0..NumPoints−1]; XY and UV are passed by value
		/// here but are only read.
		/// </summary>
		public static double AffineFit0(Vect2[] XY, Vect2[] UV, int NumPoints, ref AffineType Aff) {
			double RMSResidual;
			int I, J;
			double X, Y, U, V, N = 0, SX = 0, SY = 0, SXX = 0, SYY = 0, SXY = 0, SU = 0, SV = 0, SUX = 0, SUY = 0, SVX = 0, SVYY = 0, A = 0, C = 0, Q, Z;
			/*The input arrays start at index 0; the matrices passed
			 * to the matrix inversion procedure start at index 1.*/
			var Array1 = new double[4, 4];
			var Array2 = new double[4, 4];
			var Vec1 = new double[4];
			var Vec2 = new double[4];
			bool good;
			RMSResidual = 1.0E+30;
			for (I = 0; I <= NumPoints - 1; I++) {
				X = XY[I].X;
				Y = XY[I].Y;
				U = UV[I].X;
				V = UV[I].Y;
				N = N + 1;
				SX = SX + X;
				SY = SY + Y;
				SXX = SXX + X * X;
				SYY = SYY + Y * Y;
				SXY = SXY + X * Y;
				SU = SU + U;
				SV = SV + V;
				SUX = SUX + U * X;
				SUY = SUY + U * Y;
				SVX = SVX + V * X;
				SVYY = SVYY + V * Y;
			}
			Array2[1, 1] = SXX;
			Array2[1, 2] = SXY;
			Array2[1, 3] = SX;
			Array2[2, 1] = SXY;
			Array2[2, 2] = SYY;
			Array2[2, 3] = SY;
			Array2[3, 1] = SX;
			Array2[3, 2] = SY;
			Array2[3, 3] = N;
			for (I = 1; I <= 3; I++) {
				for (J = 1; J <= 3; J++) {
					Array1[I, J] = Array2[I, J];
				}
			}
			Vec1[1] = SUX;
			Vec1[2] = SUY;
			Vec1[3] = SU;
			Vec2[1] = SVX;
			Vec2[2] = SVYY;
			Vec2[3] = SV;
			good = MatrixInversion(ref Array1, ref Vec1, 3);
			if (good) 
				good = MatrixInversion(ref Array2, ref Vec2, 3);
			if (!good) 
				return RMSResidual;
			Aff.A = Vec1[1];
			Aff.B = Vec1[2];
			Aff.U0 = Vec1[3];
			Aff.C = Vec2[1];
			Aff.D = Vec2[2];
			Aff.V0 = Vec2[3];
			Z = 0;
			N = 0;
			for (I = 0; I <= NumPoints - 1; I++) {
				X = XY[I].X;
				Y = XY[I].Y;
				U = UV[I].X;
				V = UV[I].Y;
				AffineTransform(ref Aff, X, Y, ref A, ref C);
				Q = Pow(U - A, 2.0) + Pow(V - C, 2.0);
				Z = Z + Q;
				N++;
			}
			if (N > 0)
				RMSResidual = Sqrt(Z / N);
			AffToGeo(ref Aff);
			return RMSResidual;
		}
		/// <summary>
		/// Numbers the monomial X^i·Y^j by total degree d = i + j: d(d+1)/2 terms of lower degree
		/// come first, then i counts within the degree. So (0,0) → 0, (0,1) → 1, (1,0) → 2, (0,2) →
		/// 3, (1,1) → 4, (2,0) → 5.
		/// </summary>
		public static int BiPolyIndex(int i, int j) {
			return (int)Round(i + (i + j) * (i + j + 1) / 2.0F);
		}
		/// <summary>
		/// Uses Visual Basic late-bound object arithmetic to compute (Q+1)(Q+2)/2 − 1, the index of
		/// the last term of degree Q, which equals BiPolyIndex(Q, 0): Q = 0 → 0, 1 → 2, 2 → 5. The
		/// product is always even, so the division is exact before ToInteger.
		/// </summary>
		public static int BiPolyNumTerms(object Q) {
			return Conversions.ToInteger(Operators.SubtractObject(Operators.DivideObject(Operators.MultiplyObject(Operators.AddObject(Q, 1), Operators.AddObject(Q, 2)), 2), 1));
		}
		/*Returns a the two indices of the biolynomial needed to reference
		 *that term to calculate the BiPoly value from the coefficient value.
		 *For example if we want the term X^2Y =>BiPoly[pos(X,Y)] to use
		 *BiPoly you need to know whether use [2,1] or [1,2].  GetBiPolyIndex
		 *will return i=1, j=2 and it doesn't matter if you type call it with
		 *BiPolyGetIndex(BiPolyIndex(2,1), i, j) or BiPolyGetIndex(BiPolyIndex(1,2), i, j)*/
		public static void BiPolyGetIndex(int k, ref int i, ref int j, [Optional, DefaultParameterValue(0)] ref int Q) {
			// Raises Q to the smallest degree whose last index is at least k, then counts back: j
			// = last − k and i = Q − j. Example k = 4: Q stops at 2 with last index 5, so j = 1, i
			// = 1, the X·Y term, and BiPolyIndex(1, 1) is 4. Q must start at or below the term's
			// degree (callers here pass 0) and returns holding that degree.
			while (BiPolyNumTerms(Q) < k)
				Q = Q + 1;
			j = BiPolyNumTerms(Q) - k;
			i = Q - j;
		}
		/// <summary>
		/// Evaluates the single monomial numbered k; for example k = 3 gives Y².
		/// </summary>
		public static double BipolyTerm(int k, double X, double Y) {
			int i = 0, j = 0;
			int Q = 0;
			BiPolyGetIndex(k, ref i, ref j, ref Q);
			return Pow(X, i) * Pow(Y, j);
		}
		public static void BipolyGrad(int k, double X, double Y, ref double dZdX, ref double dZdY) {
			int i = 0, j = 0;
			int Q = 0;
			BiPolyGetIndex(k, ref i, ref j, ref Q);
			// Exact derivatives of X^i·Y^j. The i > 0 and j > 0 tests avoid Pow with a negative
			// exponent, which is infinite at a zero base.
			if (i > 0)
				dZdX = i * Pow(X, (i - 1)) * Pow(Y, j);
			else 
				dZdX = 0;
			if (j > 0)
				dZdY = j * Pow(X, i) * Pow(Y, (j - 1));
			else
				dZdY = 0;
		}
		/// <summary>
		/// Adds BP[k]·X^i·Y^j for enabled k from 0 to Num inclusive, so BP and Used need Num + 1
		/// entries. Each term restarts the index search from Q = 0.
		/// </summary>
		public static double BipolySurface(ref double[] BP, bool[] Used, int Num, double X, double Y) {
			double Value = 0;
			int i = 0, j = 0;
			for (int k = 0; k <= Num; k++) {
				if (Used[k]) {
					int Q = 0;
					BiPolyGetIndex(k, ref i, ref j, ref Q);
					Value = Value + BP[k] * Pow(X, i) * Pow(Y, j);
				}
			}
			return Value;
		}
		public static double BipolySurface(ref double[] BP, int Num, double X, double Y) {
			double Value = 0;
			int i = 0, j = 0;
			for (int k = 0; k <= Num; k++) {
				int Q = 0;
				BiPolyGetIndex(k, ref i, ref j, ref Q);
				Value = Value + BP[k] * Pow(X, i) * Pow(Y, j);
			}
			return Value;
		}
		/// <summary>
		/// Bipolynomial least squares over X, Y, Z [0..N-1] with the terms 0..Num of BipolyTerm, so
		/// that BipolySurface(ref Coeff, Num, X, Y) gives the fitted Z. The normal matrix is 1-based.
		/// </summary>
		public static bool BiPolyFit(double[] X, double[] Y, double[] Z, int N, ref double[] Coeff, int Num) {
			int I, J, L;
			double[ ,] B = new double[Num + 2, Num + 2];
			double[] A = new double[Num + 2];
			double[] T = new double[Num + 1];
			Coeff = new double[Num + 1];
			// Accumulates the normal equations point by point: B gets T·Tᵀ and A gets Z·T, where T
			// holds all Num + 1 term values at that point. Fewer points than terms leave B
			// rank-deficient.
			for (L = 0; L <= N - 1; L++) {
				for (I = 0; I <= Num; I++)
					T[I] = BipolyTerm(I, X[L], Y[L]);
				for (I = 1; I <= Num + 1; I++) {
					A[I] = A[I] + Z[L] * T[I - 1];
					for (J = 1; J <= Num + 1; J++)
						B[I, J] = B[I, J] + T[I - 1] * T[J - 1];
				}
			}
			bool Good = MatrixInversion(ref B, ref A, Num + 1);
			// Coefficients are copied back even when Good is false, so only the return value tells
			// whether they come from a full solve.
			for (I = 0; I <= Num; I++)
				Coeff[I] = A[I + 1];
			return Good;
		}
		/*****************************************************************/
		public static double ClippedMean(ref double[] A, int N, double ClipLevel) {
			double AMean = 0, SD = 0, Min2, Max2;
			int i;
			double Sum, NumGood;
			ArrayStats(ref A, N, ref AMean, ref SD);
			Min2 = AMean - ClipLevel * SD;
			Max2 = AMean + ClipLevel * SD;
			Sum = 0;
			NumGood = 0;
			for (i = 0; i <= N - 1; i++) {
				if (A[i] >= Min2 && A[i] <= Max2) {
					Sum += A[i];
					NumGood++;
				}
			}
			if (NumGood > 0)
				return Sum / NumGood;
			else
				return 0.0F;
		}
		/// <summary>
		/// Population statistics in one pass, with variance as the mean of squares minus the
		/// squared mean. For N &lt; 2, the mean is A[0] and SD is 0, so A still needs at least one
		/// element.
		/// </summary>
		public static void ArrayStats(ref double[] A, int N, ref double Mean, ref double SD) {
			int J;
			double Sum, Sum2;
			Mean = A[0];
			SD = 0;
			if (N < 2)
				return;
			Sum = 0;
			Sum2 = 0;
			for (J = 0; J <= N - 1; J++) {
				Sum = Sum + A[J];
				Sum2 = Sum2 + Pow(A[J], 2.0);
			}
			Mean = Sum / N;
			SD = Sum2 / N - Pow(Mean, 2.0);
			SD = Sqrt(SD);
		}
		/// <summary>
		/// Copies A[0..N], N + 1 values, so A itself is not reordered; Sort then orders only
		/// B[0..N−1]. The result is B[N/2] by integer division: index 2 for N = 5, the middle of
		/// five, and index 2 for N = 4, the upper of the two middle values. For N &lt; 2, A[0] is
		/// returned.
		/// </summary>
		public static double Median(ref double[] A, int N) {
			int i;
			var B = new double[N + 1];
			for (i = 0; i <= N; i++)
				B[i] = A[i];
			if (N < 2)
				return B[0];
			Sort(ref B, N);
			return B[N / 2];
		}
		/// <summary>
		/// Comb sort with shrink factor 1.3, starting at gap N/2. At gap 1, after a swap the
		/// index steps back to K-1 and rechecks, like an insertion pass, so the last pass finishes
		/// the ordering.
		/// </summary>
		public static void Sort(ref double[] A, int N) {
			long I, J;
			double P;
			// Gap sequence for N = 10: 5, 3, 2, 1, then Int(1/1.3) = 0 ends the loop. N = 1 starts
			// at gap 0 and does nothing.
			for (I = N / 2; I != 0; I = (long)Conversion.Int(I / 1.3)) {
				for (J = I; (J <= N - 1); J++) {
					var K = J - I;
					// checked makes the long-to-int index casts throw OverflowException rather
					// than wrap.
					checked {
						if (A[K] > A[J]) {
							P = A[(int)K];
							A[(int)K] = A[(int)J];
							A[(int)J] = P;
							// Setting J = K − 1 is followed by the loop's J++, so the next
							// comparison is A[K − 1] against A[K], carrying the moved value
							// further down.
							if (I == 1)
								if (K > 0)
									J = K - 1;
						}
					}
				}
			}
		}
		/// <summary>
		/// Converts both positions, in radians, to unit vectors with colatitude π/2 − Dec and
		/// returns the straight chord between them, not the angle. Example: two points at Dec = 0
		/// whose RA differs by π are opposite vectors, giving 2. For small separations, the chord
		/// is close to the angle in radians.
		/// </summary>
		public static double DistanceRADec(double RA1, double Dec1, double RA2, double Dec2)
		{
			Vect3 dir1, dir2, diff;
			double theta1, theta2,rho1,rho2;
			theta1 = PiOverTwo - Dec1;
			theta2 = PiOverTwo - Dec2;
			rho1 = RA1;
			rho2 = RA2 ;
			dir1.X = Cos(rho1) * Sin(theta1);
			dir1.Y = Sin(rho1) * Sin(theta1);
			dir1.Z = Cos(theta1);

			dir2.X = Cos(rho2) * Sin(theta2);
			dir2.Y = Sin(rho2) * Sin(theta2);
			dir2.Z = Cos(theta2);

			diff.X = dir1.X - dir2.X;
			diff.Y = dir1.Y - dir2.Y;
			diff.Z = dir1.Z - dir2.Z;

			return Sqrt(Pow(diff.X,2)+ Pow(diff.Y, 2)+ Pow(diff.Z,2));
		}
		/// <summary>
		/// Angle between two vectors as atan2(|V1 × V2|, V1·V2), in [0, π]. Both parts scale with
		/// the vector lengths, so inputs need not be normalized. Example: (1,0,0) and (0,2,0) give
		/// cross length 2, dot 0 and π/2.
		/// </summary>
		public static double ArcLength(Vect3 V1, Vect3 V2) {
			double U, P;
			Vect3 W;
			W = Vect3Cross(V1, V2);
			P = Length(ref W);
			U = Dot(V1, V2);
			return Atan2(P, U);
		}
		public static double ArcLengthRADec(double RA1, double Dec1, double RA2, double Dec2)
		{
		  // use the Haversine Formula, since it doesn't break down near 0 or at small distances
			double Dist;

			// Example: Dec1 = Dec2 = 0 with RA differing by π/2 gives Dist = sin(π/4) ≈ 0.7071 and
			// 2·asin(Dist) = π/2.
			Dist = Sqrt( Pow(Sin((Dec2 - Dec1) / 2), 2) + Cos(Dec1) * Cos(Dec2) * Pow(Sin((RA2 - RA1) / 2), 2));
			return(2*Asin(Dist));
		}
		/*This procedure returns a random variable which is normally
		 * distributed around a mean, with a standard deviation SD */
		public static double GaussianRandomVariable(double Mean, double SD) {
			double V1, V2, S;
			// Polar method: draws points uniformly in the square [-1,1]² until one falls strictly
			// inside the unit circle. Scaling by sqrt(−2 ln S / S) then gives a standard normal
			// value. Only the V2 variate is returned.
			do {
				V1 = 2 * RanClass.NextDouble() - 1;
				V2 = 2 * RanClass.NextDouble() - 1;
				S = Pow(V1, 2.0) + Pow(V2, 2.0);
			} while (S >= 1);
			double FAC;
			FAC = Sqrt(-2.0F * Log(S) / S);
			return Mean + SD * V2 * FAC;
		}
		/// <summary>
		/// One milliarcsecond is 1/(1000·3600) of a degree, so 3,600,000 mas gives π/180.
		/// </summary>
		public static double MasToRad(double Mas) {
			return 2 * PI / 360 * Mas / (1000 * 3600);
		}
		/// <summary>
		/// Inverse of MasToRad: π/180 radians gives 3,600,000 mas.
		/// </summary>
		public static double RadToMas(double Rad) {
			return Rad * 360.0 / (2 * PI) * (1000.0 * 3600.0);
		}
		public static object ZernikeFit(Vect3[] P, int NumPoints, ref double[] Zernike, int NumZern) {
			double[ ,] b = new double[NumZern+1, NumZern+1];
			double[] a = new double[NumZern+1];
			// Zernike gets NumZern + 1 slots, but only 0..NumZern − 1 are filled; the last stays
			// 0.
			Zernike = new double[NumZern+1];
			int I, J, L;
			for (I = 1; I <= NumZern; I++) {
				for (J = 1; J <= NumZern; J++) {
					b[I, J] = 0;
					for (L = 0; L <= NumPoints - 1; L++) {
						b[I, J] += MathLib.Zernike(I - 1, P[L].X, P[L].Y) * MathLib.Zernike(J - 1, P[L].X, P[L].Y);
					}
				}
			}
			for (I = 1; I <= NumZern; I++) {
				a[I] = 0;
				for (L = 0; L <= NumPoints - 1; L++) {
					a[I] += P[L].Z * MathLib.Zernike(I - 1, P[L].X, P[L].Y);
				}
			}
			// The result is MatrixInversion's bool boxed as object; coefficients are copied
			// whether or not it is true.
			var result = MatrixInversion(ref b, ref a, NumZern);
			for (I = 0; I <= NumZern - 1; I++)
				Zernike[I] = a[I + 1];
			return result;
		}
		/// <summary>
		/// Fits a degree-M polynomial in X to Y over points 0..N−1 through the normal matrix B[I,
		/// J] = Σ x^(I+J−2). Coeff[k] multiplies x^k, and the last of the M + 2 slots stays 0.
		/// Example: points (0,1), (1,3), (2,5) with M = 1 fit exactly, giving Coeff[0] = 1 and
		/// Coeff[1] = 2.
		/// </summary>
		public static bool PolyLSF(double[] X, double[] Y, long N, ref double[] Coeff, int M) {
			/*--------------------------------------
			   Calc: y = b[M]x^M+...+b[1]x+b[0]
			   ------------------*/
			bool Good;
			int J, I, L;
			double[ ,] B = new double[M + 1 + 1, M + 1 + 1];
			double[] A = new double[M + 1 + 1];
			Coeff = new double[M + 1 + 1];

			// For X and Y
			for (I = 1; I <= M + 1; I++) {
				A[I] = 0;
				for (J = 1; J <= M + 1; J++)
					B[I, J] = 0;
			}

			// Initiated Matrix
			for (I = 1; I <= M + 1; I++) {
				for (J = 1; J <= M + 1; J++) {
					for (L = 0; L <= (int)(N - 1); L++)
						B[I, J] = B[I, J] + Pow(X[L], (I - 1)) * Pow(X[L], (J - 1));
				}
			}

			//First Matrix for X
			for (I = 1; I <= M + 1; I++) {
				for (L = 0; L <= (int)(N - 1); L++)
					A[I] = A[I] + Y[L] * Pow(X[L], (I - 1));
			}
			Good = MatrixInversion(ref B, ref A, M + 1);
			for (I = 0; I <= M; I++)
				Coeff[I] = A[I + 1];
			return Good;
		}
		/// <summary>
		/// Scans an N×N block from index 0, seeded with Data[0, 0], so no sentinel is needed; N of
		/// 0 returns that element.
		/// </summary>
		public static void MinMax(double[ ,] Data, int N, ref double Min, ref double Max) {
			int I, J;
			Min = Data[0, 0];
			Max = Data[0, 0];
			for (I = 0; I <= N - 1; I++) {
				for (J = 0; J <= N - 1; J++) {
					Min = System.Math.Min(Min, Data[I, J]);
					Max = System.Math.Max(Max, Data[I, J]);
				}
			}
		}
		/// <summary>
		/// Inverse-transform sampling. L walks the Poisson probabilities e^(−Mean)·Mean^k/k! by
		/// multiplying by Mean/k, P accumulates them, and the count stops at the first k whose
		/// cumulative probability reaches X. Mean goes through Visual Basic late-bound operators.
		/// Example Mean = 1, X = 0.5: P(0) ≈ 0.368 is below 0.5, P(≤1) ≈ 0.736 is not, so the
		/// result is 1.
		/// </summary>
		public static int PoissonRandomVariable(object Mean) {
			int result = 0;
			double X = RanClass.NextDouble();
			double L = Exp(Conversions.ToDouble(Operators.NegateObject(Mean)));
			double P = L;
			// The count is capped at 10·Mean + 10. If Exp(−Mean) underflows to 0, P never grows
			// and the cap is what is returned.
			while ((X > P) && Conversions.ToBoolean(Operators.CompareObjectLess(result, Operators.AddObject(Operators.MultiplyObject(10, Mean), 10), false)))
			{
				result = checked(result + 1);
				L = Conversions.ToDouble(Operators.DivideObject(Operators.MultiplyObject(L, Mean), (double)result));
				P += L;
			}
			return result;
		}
		/*This procedure returns the two arrays (Ku and Kv) with the transformation coefficients.
		 * The Ku transforms x,y to u.  The Kv transforms x,y to v. */
		public static double QuadFit2D(ref Vect2[] XY, ref Vect2[] UV, int NumPoints, ref double[] Ku, double[] Kv) {
			double RMSResidual;
			int i, j;
			double x, y, u, v, n = 0, sx = 0, sy = 0, sx2 = 0, sxy = 0, sy2 = 0, sx3 = 0, sx2y = 0, sxy2 = 0, sy3 = 0, sx4 = 0, sx3y = 0, sx2y2 = 0, sxy3 = 0, sy4 = 0;
			double su = 0, sv = 0, sux = 0, suy = 0, sux2 = 0, sux1y1 = 0, suy2 = 0, svx = 0, svy = 0, svx2 = 0, svx1y1 = 0, svy2 = 0, a = 0, c = 0;
			double[ ,] Array1 = new double[7, 7];
			double[ ,] Array2 = new double[7, 7];
			double[] Vec1 = new double[7];
			double[] Vec2 = new double[7];
			double Chi2;
			bool good;
			double xmin, xmax, ymin, ymax, xrange, yrange;
			xmin = 1.0E+30;
			xmax = -1.0E+30;
			ymin = 1.0E+30;
			ymax = -1.0E+30;
			// XY and UV are read from index 1 to NumPoints. X and Y are divided by their ranges
			// before the sums are formed, which keeps the fourth-power sums on a similar scale.
			// The points must therefore differ in both X and Y.
			for (i = 1; i <= NumPoints; i++) {
				xmin = Min(xmin, XY[i].X);
				xmax = Max(xmax, XY[i].X);
				ymin = Min(ymin, XY[i].Y);
				ymax = Max(ymax, XY[i].Y);
			}

			//Calculate matrices
			xrange = xmax - xmin;
			yrange = ymax - ymin;
			RMSResidual = 1.0E+30;
			for (i = 1; i <= NumPoints; i++) {
				x = XY[i].X / xrange;
				y = XY[i].Y / yrange;
				u = UV[i].X;
				v = UV[i].Y;
				n = n + 1;
				sx = sx + x;
				sy = sy + y;
				sx2 = sx2 + x * x;
				sy2 = sy2 + y * y;
				sxy = sxy + x * y;
				sx3 = sx3 + x * x * x;
				sx2y = sx2y + x * x * y;
				sxy2 = sxy2 + x * y * y;
				sy3 = sy3 + y * y * y;
				sx4 = sx4 + x * x * x * x;
				sx3y = sx3y + x * x * x * y;
				sx2y2 = sx2y2 + x * x * y * y;
				sxy3 = sxy3 + x * y * y * y;
				sy4 = sy4 + y * y * y * y;
				su = su + u;
				sv = sv + v;
				sux = sux + u * x;
				suy = suy + u * y;
				sux2 = sux2 + u * x * x;
				sux1y1 = sux1y1 + u * x * y;
				suy2 = suy2 + u * y * y;
				svx = svx + v * x;
				svy = svy + v * y;
				svx2 = svx2 + v * x * x;
				svx1y1 = svx1y1 + v * x * y;
				svy2 = svy2 + v * y * y;
			}
			Array1[1, 1] = n;
			Array1[1, 2] = sx;
			Array1[1, 3] = sy;
			Array1[1, 4] = sx2;
			Array1[1, 5] = sxy;
			Array1[1, 6] = sy2;
			Array1[2, 1] = sx;
			Array1[2, 2] = sx2;
			Array1[2, 3] = sxy;
			Array1[2, 4] = sx3;
			Array1[2, 5] = sx2y;
			Array1[2, 6] = sxy2;
			Array1[3, 1] = sy;
			Array1[3, 2] = sxy;
			Array1[3, 3] = sy2;
			Array1[3, 4] = sx2y;
			Array1[3, 5] = sxy2;
			Array1[3, 6] = sy3;
			Array1[4, 1] = sx2;
			Array1[4, 2] = sx3;
			Array1[4, 3] = sx2y;
			Array1[4, 4] = sx4;
			Array1[4, 5] = sx3y;
			Array1[4, 6] = sx2y2;
			Array1[5, 1] = sxy;
			Array1[5, 2] = sx2y;
			Array1[5, 3] = sxy2;
			Array1[5, 4] = sx3y;
			Array1[5, 5] = sx2y2;
			Array1[5, 6] = sxy3;
			Array1[6, 1] = sy2;
			Array1[6, 2] = sxy2;
			Array1[6, 3] = sy3;
			Array1[6, 4] = sx2y2;
			Array1[6, 5] = sxy3;
			Array1[6, 6] = sy4;
			Vec1[1] = su;
			Vec1[2] = sux;
			Vec1[3] = suy;
			Vec1[4] = sux2;
			Vec1[5] = sux1y1;
			Vec1[6] = suy2;
			Vec2[1] = sv;
			Vec2[2] = svx;
			Vec2[3] = svy;
			Vec2[4] = svx2;
			Vec2[5] = svx1y1;
			Vec2[6] = svy2;
			// The matrix is shared by U and V, so Array2 takes a copy before the first solve
			// overwrites Array1. Unknowns are ordered for 1, x, y, x², xy, y², matching
			// QuadTransform2D.
			for (i = 1; i <= 6; i++) {
				for (j = 1; j <= 6; j++) {
					Array2[i, j] = Array1[i, j];
				}
			}
			// A zero pivot returns −1, and Ku and Kv are not written in that case.
			good = MatrixInversion(ref Array1, ref Vec1, 6);
			if (!good) {
				RMSResidual = -1;
				return RMSResidual;
			}
			good = MatrixInversion(ref Array2, ref Vec2, 6);
			if (!good) {
				RMSResidual = -1;
				return RMSResidual;
			}

			//Prepare the coefficients
			for (i = 1; i <= 6; i++) {
				// Kv is passed by value but is an array reference, so its elements are still
				// written; both arrays need at least six entries.
				Ku[i - 1] = Vec1[i];
				Kv[i - 1] = Vec2[i];
			}
			// Undoes the scaling. With x' = x/xrange, a term k·x'² equals (k/xrange²)·x², so each
			// coefficient is divided by the ranges of its powers and then applies to raw
			// coordinates.
			Ku[1] = Ku[1] / xrange;
			Ku[2] = Ku[2] / yrange;
			Ku[3] = Ku[3] / (xrange * xrange);
			Ku[4] = Ku[4] / (xrange * yrange);
			Ku[5] = Ku[5] / (yrange * yrange);
			Kv[1] = Kv[1] / xrange;
			Kv[2] = Kv[2] / yrange;
			Kv[3] = Kv[3] / (xrange * xrange);
			Kv[4] = Kv[4] / (xrange * yrange);
			Kv[5] = Kv[5] / (yrange * yrange);
			//Calculate the Chisquare GOF value:
			Chi2 = 0;
			n = 0;
			// The residual runs raw coordinates through QuadTransform2D, so it also exercises the
			// rescaling. It is the RMS distance, and 0 when there are no points.
			for (i = 1; i <= NumPoints; i++) {
				x = XY[i].X;
				y = XY[i].Y;
				u = UV[i].X;
				v = UV[i].Y;
				QuadTransform2D(Ku, Kv, x, y, ref a, ref c);
				Chi2 = Chi2 + Pow(u - a, 2.0) + Pow(v - c, 2.0);
				n = n + 1;
			}
			if (n > 0)
				RMSResidual = Sqrt(Chi2 / n);
			else
				RMSResidual = 0;
			return RMSResidual;
		}
		/// <summary>
		/// Evaluates both quadratic maps in QuadFit2D's coefficient order; Ku and Kv need six
		/// entries each.
		/// </summary>
		public static void QuadTransform2D(double[] Ku, double[] Kv, double X, double Y, ref double U, ref double V) {
			U = Ku[0] + Ku[1] * X + Ku[2] * Y + Ku[3] * X * X + Ku[4] * X * Y + Ku[5] * Y * Y;
			V = Kv[0] + Kv[1] * X + Kv[2] * Y + Kv[3] * X * X + Kv[4] * X * Y + Kv[5] * Y * Y;
		}

	}//class mathlib
} //namespace ValleRa
