/*
 * Converts between screen pixels and directions on the unit sphere, in both directions. A
 * Projection holds a screen centre, a scale in pixels per radian and a rotation quaternion Qrot.
 * TangentPlane chooses how the rotated vector meets the screen: its X and Y are scaled directly,
 * or divided by Z first. Forward calls take RA/Dec or Theta/Phi to a vector, rotate it by Qrot and
 * then scale it. Inverse calls lift a pixel back onto the sphere and undo Qrot with its conjugate.
 * QLib supplies the quaternion arithmetic used for every rotation.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;


namespace ValleRa
{
	public class Projection
	{
		/// <summary>
		/// True selects the divide-by-Z projection in SphereToScreen and its inverse in
		/// ScreenToSphere; false uses X and Y as they stand.
		/// </summary>
		public bool TangentPlane;
		public MathLib.Vect2 Center;
		public QLib.Quaternion Qrot;
		/// <summary>
		/// Stays 0 until SetScreen is called, so SetScreen must run before any screen-to-sphere
		/// conversion, which divides by this value.
		/// </summary>
		public double PixelsPerRadian;

	public Projection(bool ProjToTangentPlane = false)
		
		
		
		{Center = default(MathLib.Vect2);
			
			

			
			
			
			MathLib.Vect3 Vt = MathLib.Vect3Make(0, 0, 1);
			
			
			
			// A zero angle gives T = 1 and a zero vector part, which is the identity rotation.
			Qrot = QLib.MakeRotationQuaternion(Vt, 0);
			
				
			TangentPlane = ProjToTangentPlane;
			
				
		}


		public void SetScreen(MathLib.Vect2 ScreenCenter, double PixPerRad)
		{
			
			Center = ScreenCenter;
			PixelsPerRadian = PixPerRad;
				
		}

		
		public void SetScreen(double Xcen, double YCen, double PixPerRad)
		{
			
			
			MathLib.Vect2 wrkVect2 = default(MathLib.Vect2);
			
			
			wrkVect2.X = Xcen;
			wrkVect2.Y = YCen;
			
			Center = wrkVect2;
			PixelsPerRadian = PixPerRad;
				
		}


		public void SetProjectionJ2000(double RARad2000,double DecRad2000,double Orientation)
		{
			double Theta;
			double Phi;
			
			// Dec is turned into a polar angle from the pole and RA into a negated azimuth;
			// ScreenToJ2000 applies the reverse mapping.
			Theta = 90.0 * (Math.PI / 180.0) - DecRad2000;
			Phi = -RARad2000;
			SetProjection(Theta, Phi, Orientation);
		}

		
		public void SetProjection(double Theta,double Phi, double Orientation)
		{
			MathLib.Vect3 wrkVect3 = default(MathLib.Vect3);
			QLib.Quaternion Qphi = default(QLib.Quaternion);
			QLib.Quaternion Qtheta = default(QLib.Quaternion);
			QLib.Quaternion Qorien = default(QLib.Quaternion);
			
			
			wrkVect3 = QLib.Make(0,0,1);
			// 2-3-1 rotation sequence - rotate(Phi) then rotate(90-Theta) then rotate(orientation - 90)
			// Right hand system rotation, camera is in +z looking towards negative z
			
			Qphi = QLib.MakeRotationQuaternion(wrkVect3,Math.PI-Phi);
			wrkVect3 = QLib.Make(0,1,0);
			Qtheta = QLib.MakeRotationQuaternion(wrkVect3,Theta);
			wrkVect3 = QLib.Make(0,0,-1);
			Qorien = QLib.MakeRotationQuaternion(wrkVect3,Orientation-Math.PI/2);
			
			// RotateQQ computes Qrot·v·conj(Qrot), so the rightmost factor acts first: Qphi, then
			// Qtheta, then Qorien.
			Qrot = QLib.Multiply(Qtheta,Qphi);
			Qrot = QLib.Multiply(Qorien,Qrot);
			
		}

		public void SetProjection(QLib.Quaternion Q)
		{
			
			Qrot = Q;
		}

		
		public QLib.Quaternion GetProjection()
		{
			return Qrot;
		}

		public void GetJ2000(ref double RARad2000,ref double DecRad2000)
		{
			
			// Reads the sky position at the pixel that SetScreen made the screen centre.
			ScreenToJ2000(Center, ref RARad2000, ref DecRad2000);
		}

		

		public double GetOrientation()
		{
			double Orientation = default(double);
			double ThetaScrCen = default(double);
			double PhiScrCen = default(double);
			double Delta;
			
			MathLib.Vect2 ScrPt = default(MathLib.Vect2);
			double dx;
			double dy;
			bool Valid;
			
			
			Delta = 0.00001;
			// The first output of ScreenToThetaPhi is Theta and lands in PhiScrCen, which is
			// passed back in the Theta slot. Delta is subtracted on both lines, so the probe point
			// sits 2e-5 rad from the centre in Theta.
			Valid = ScreenToThetaPhi(Center, ref PhiScrCen, ref ThetaScrCen);
			PhiScrCen = PhiScrCen - Delta;
			
			ScrPt = ThetaPhiToScreen(PhiScrCen - Delta, ThetaScrCen, ref Valid);
			dx = ScrPt.X - Center.X;
			dy = ScrPt.Y - Center.Y;
			// The screen direction from the centre to the probe point, turned a quarter turn,
			// gives the orientation; the screen Y axis points downward.
			Orientation = Math.Atan2(dy, dx) + Math.PI / 2;
			MathLib.DeSpinPiToPi(ref Orientation);
			
			return Orientation;
				
		}

	/// <summary>
	/// Valid follows the VB convention, with -1 meaning true and 0 meaning false.
	/// </summary>
	public MathLib.Vect3 ScreenToSphere(MathLib.Vect2 S, ref double Valid)
		{
			MathLib.Vect3 V = default(MathLib.Vect3);
			MathLib.Vect3 wrkVect31;
			double Radsqr;
			
			wrkVect31 = default(MathLib.Vect3);
			// The screen Y is negated so that sphere +Y points up the screen.
			wrkVect31.X = (S.X - Center.X) / (PixelsPerRadian);
			wrkVect31.Y = -(S.Y - Center.Y) / (PixelsPerRadian);
			
			
			Radsqr = Math.Pow(wrkVect31.X, 2) +  Math.Pow(wrkVect31.Y, 2);
			double @Sqrt;
			
			if (TangentPlane == false) {
				// The orthographic case covers only pixels inside one radius of PixelsPerRadian;
				// outside it, V is returned as the zero vector.
				if (Radsqr >= 1) {
					Valid = 0;
				} else {
					Valid = -1;
				}
				
				if (Valid != 0) {
					
					@Sqrt = 1-Radsqr;
					wrkVect31.Z = Math.Sqrt(@Sqrt);
					MathLib.Normalize(ref wrkVect31);
					V = wrkVect31;
				}
			} else {
				Valid = -1;
				
				
				// This inverts the tangent-plane projection: with a pixel offset (1, 0) radians,
				// Radsqr = 1, Z = 0.7071 and X = 0.7071, a point 45° from the axis.
				@Sqrt = 1/(1+Radsqr);
				wrkVect31.Z = Math.Sqrt(@Sqrt);
				wrkVect31.X = wrkVect31.X * wrkVect31.Z;
				wrkVect31.Y = wrkVect31.Y * wrkVect31.Z;
				MathLib.Normalize(ref wrkVect31);
				V = wrkVect31;
			}
			
			return V;
				
		}

		

		public MathLib.Vect3 ScreenToX(MathLib.Vect2 ScreenPos, ref bool Valid)
		{
			MathLib.Vect3 R = default(MathLib.Vect3);
			MathLib.Vect2 P1;
			double wrkVal;
			MathLib.Vect3 wrkVect3;
			
				
			P1 = ScreenPos;
			// The incoming flag is converted only to fill the ref argument; ScreenToSphere always
			// overwrites it.
			wrkVal = -((Valid) ? 1 : 0);
			wrkVect3 = ScreenToSphere(P1, ref wrkVal);
			Valid = (wrkVal != 0);
			R = wrkVect3;
			if (Valid) {
				// The conjugate undoes the rotation that XtoScreen applies.
				R = QLib.RotateVQ(R, QLib.Conjugate(Qrot));
			}
			return R;
		}

		public MathLib.Vect2 ThetaPhiToScreen(double Theta,double Phi, ref bool Visible)
		{
			MathLib.Vect2 S = default(MathLib.Vect2);
			
			MathLib.Vect3 V = ACT.ThetaPhiToX(Theta, Phi);
			
			S = XtoScreen(V, ref Visible);
			return S;
		}

		public MathLib.Vect2 J2000ToScreen(double RARad2000,double DecRad2000, ref bool Visible)
		{
			double Theta;
			double Phi;
			
			Theta = 90.0 * (Math.PI / 180.0) - DecRad2000;
			Phi = -RARad2000;
			return ThetaPhiToScreen(Theta, Phi, ref Visible);
		}

		

		public bool ScreenToJ2000(MathLib.Vect2 ScreenPos, ref double RARad2000, ref double DecRad2000)
		{
			bool Valid;
			double Theta = default(double);
			double Phi = default(double);
			
			Valid = ScreenToThetaPhi(ScreenPos, ref Theta, ref Phi);
			// If the pixel is invalid, Theta and Phi stay 0, so Dec comes out as π/2 and Valid is
			// false.
			RARad2000 = -Phi;
			DecRad2000 = 90.0 * (Math.PI / 180.0) - Theta;
			MathLib.DeSpin0To2Pi(ref RARad2000);
			return Valid;
		}

		

		public bool ScreenToJ2000(double X,double Y, ref double RARad2000, ref double DecRad2000)
		{
			bool Valid;
			double Theta = default(double);
			double Phi = default(double);
			
			MathLib.Vect2 wrkVect21;
			
			wrkVect21.X = X;
			wrkVect21.Y = Y;
			
			
			Valid = ScreenToThetaPhi(wrkVect21, ref Theta, ref Phi);
			RARad2000 = -Phi;
			DecRad2000 = 90.0 * (Math.PI / 180.0) - Theta;
			MathLib.DeSpin0To2Pi(ref RARad2000);
			return Valid;
		}

		

		public bool ScreenToThetaPhi(MathLib.Vect2 ScreenPos, ref double Theta, ref double Phi)
		{
			MathLib.Vect3 R;
			bool wrkVal = default(bool);
			
			
			
			R = default(MathLib.Vect3);
			
			
			R = ScreenToX(ScreenPos, ref wrkVal);
			if (wrkVal) {
				// Theta and Phi are left unchanged when the pixel is off the sphere.
				ACT.XtoThetaPhi(R, 1, ref Theta, ref Phi);
			}
			
			return wrkVal;
		}

		public MathLib.Vect2 SphereToScreen(MathLib.Vect3 V)
		{
			MathLib.Vect2 S = default(MathLib.Vect2);
			
			if (TangentPlane == false) {
				S.X = Center.X + V.X * PixelsPerRadian;
				S.Y = Center.Y - V.Y * PixelsPerRadian;
				
			} else {
				
				// Math.Abs(V.Z) sends (x, y, -z) to the same pixel as (x, y, z); only XtoScreen's
				// Visible flag tells them apart. A Z of 0 is replaced by 1e-20 so the division
				// stays finite.
				if (V.Z != 0) {
					S.X = Center.X + V.X * PixelsPerRadian / Math.Abs(V.Z);
					S.Y = Center.Y - V.Y * PixelsPerRadian / Math.Abs(V.Z);
				} else {
					S.X = Center.X + V.X * PixelsPerRadian / 1E-20;
					S.Y = Center.Y - V.Y * PixelsPerRadian / 1E-20;
				}
			}
			
			return S;
		}

		public MathLib.Vect2 XtoScreen(MathLib.Vect3 R, ref bool Visible)
		{
			MathLib.Vect2 S = default(MathLib.Vect2);
			MathLib.Vect3 V;
			MathLib.Vect3 wrkVect31;
			
			
			wrkVect31 = default(MathLib.Vect3);
			
			
			
			V = wrkVect31;
			
			
			
			V = QLib.RotateVQ(R, Qrot);
			S = SphereToScreen(V);
			// The camera looks down -Z, so only the hemisphere with positive Z faces it.
			if (V.Z > 0) {
				Visible = true;
			} else {
				Visible = false;
			}
			
			return S;
		}
	}

	public class QLib
	{
		public struct Quaternion
		{
			public double T;
			public double X;
			public double Y;
			public double Z;
		}
		
		public static Quaternion Make(double T,MathLib.Vect3 V)
		{
			
			Quaternion wrkVar1 = default(Quaternion);
			
			wrkVar1.T = T;
			wrkVar1.X = V.X;
			wrkVar1.Y = V.Y;
			wrkVar1.Z = V.Z;
			return wrkVar1;
		}

		public static Quaternion Make(double T,double X,double Y,double Z)
		{
			Quaternion Q = default(Quaternion);
			
			Q.T = T;
			Q.X = X;
			Q.Y = Y;
			Q.Z = Z;
			return Q;
		}

		public static MathLib.Vect3 Make(double X,double Y,double Z)
		{
			MathLib.Vect3 wrkVar2 = default(MathLib.Vect3);
			
			wrkVar2.X = X;
			wrkVar2.Y = Y;
			wrkVar2.Z = Z;
			
			return wrkVar2;
		}

		public static Quaternion Multiply(Quaternion Q1,Quaternion Q2)
		{
			Quaternion Q = default(Quaternion);
			
			// The Hamilton product, which is not commutative; Multiply(A, B) composes rotations so
			// that B is applied first.
			Q.T = Q1.T * Q2.T - Q1.X * Q2.X - Q1.Y * Q2.Y - Q1.Z * Q2.Z;
			Q.X = Q1.T * Q2.X + Q1.X * Q2.T + Q1.Y * Q2.Z - Q1.Z * Q2.Y;
			Q.Y = Q1.T * Q2.Y + Q1.Y * Q2.T + Q1.Z * Q2.X - Q1.X * Q2.Z;
			Q.Z = Q1.T * Q2.Z + Q1.Z * Q2.T + Q1.X * Q2.Y - Q1.Y * Q2.X;
			return Q;
		}

		public static MathLib.Vect3 GetVector(Quaternion Q)
		{
			MathLib.Vect3 wrkVar3 = default(MathLib.Vect3);
			
			wrkVar3.X = Q.X;
			wrkVar3.Y = Q.Y;
			wrkVar3.Z = Q.Z;
			
			return wrkVar3;
		}

		public static Quaternion Normalize(Quaternion Q)
		{
			Quaternion Qn = default(Quaternion);
			
			double Mag;
			Mag = Math.Sqrt(Q.T * Q.T + Q.X * Q.X + Q.Y * Q.Y + Q.Z * Q.Z);
			// A zero quaternion is returned as all zeros.
			if (Mag > 0) {
				Qn.T = Q.T / Mag;
				Qn.X = Q.X / Mag;
				Qn.Y = Q.Y / Mag;
				Qn.Z = Q.Z / Mag;
			}
			
			return Qn;
		}

		public static MathLib.Vect3 Normalize(MathLib.Vect3 V)
		{
			
			MathLib.Vect3 wrkVar4 = default(MathLib.Vect3);
			
			
			double Mag;
			Mag = Math.Sqrt(V.X * V.X + V.Y * V.Y + V.Z * V.Z);
			if (Mag > 0) {
				wrkVar4.X = V.X / Mag;
				wrkVar4.Y = V.Y / Mag;
				wrkVar4.Z = V.Z / Mag;
			} else {
				wrkVar4.X = 1;
				wrkVar4.Y = 0;
				wrkVar4.Z = 0;
			}
			
			
			return wrkVar4;
		}

		public static Quaternion MakeRotationQuaternion(MathLib.Vect3 V,double Alfa)
		{
			Quaternion R = default(Quaternion);
			
			MathLib.Vect3 Vn;
			Vn = Normalize(V);
			double SinAlfa2;
			SinAlfa2 = Math.Sin(Alfa / 2);
			if (!Information.IsNumeric(SinAlfa2)) {
				SinAlfa2 = 0;
			}
			// Half-angle form: an axis of (0, 0, 1) with Alfa = π gives T = 0 and Z = 1.
			R.T = Math.Cos(Alfa / 2);
			R.X = SinAlfa2 * Vn.X;
			R.Y = SinAlfa2 * Vn.Y;
			R.Z = SinAlfa2 * Vn.Z;
			return R;
		}

		public static Quaternion Conjugate(Quaternion Q)
		{
			Quaternion Qc = default(Quaternion);
			Qc.T = Q.T;
			Qc.X = -Q.X;
			Qc.Y = -Q.Y;
			Qc.Z = -Q.Z;
			
			return Qc;
		}

		public static Quaternion RotateQQ(Quaternion Q,Quaternion Qrot)
		{
			Quaternion Qconj;
			
			Qconj = Conjugate(Qrot);
			// This is a rotation only when Qrot has unit length, as quaternions from
			// MakeRotationQuaternion do.
			return Multiply(Qrot,Multiply(Q,Qconj));
		}

		public static MathLib.Vect3 RotateVV(MathLib.Vect3 V,MathLib.Vect3 Vrot,double Alfa)
		{
			Quaternion Q;
			Quaternion Q1;
			Q = Make(0,V);
			Q1 = MakeRotationQuaternion(Vrot,Alfa);
			Q = RotateQQ(Q,Q1);
			return GetVector(Q);
		}

		public static MathLib.Vect3 RotateVQ(MathLib.Vect3 V,Quaternion Qrot)
		{
			Quaternion Q;
			// The vector is embedded as a pure quaternion; the scalar part of the result is
			// discarded.
			Q = Make(0,V);
			Q = RotateQQ(Q,Qrot);
			return GetVector(Q);
		}

		public static string QtoStr(Quaternion Q)
		{
			string Str;
			// Writes T, X, Y and Z in that order, separated by two spaces.
			Str = StringLib.DoubleToStr(Q.T,5,false) + "  ";
			Str = Str + StringLib.DoubleToStr(Q.X,5,false) + "  ";
			Str = Str + StringLib.DoubleToStr(Q.Y,5,false) + "  ";
			Str = Str + StringLib.DoubleToStr(Q.Z,5,false);
			return Str;
		}
	}
}
