/*
 * Models a telescope mount's pointing. It converts between raw axis encoder readings and sky
 * directions by way of a mount-frame unit vector, a tilt and colatitude rotation, and a weighted
 * sum of up to 46 error terms, and it fits those terms to stored calibration points by least
 * squares. Forward conversions run encoder angles through EnctoThetaPhi, EnctoTwithErrors and TtoX
 * before ACT produces sky coordinates. Reverse conversions run ACT, XtoT, the iterative
 * TtoThetaPhiwithErrors and then ThetaPhitoEnc. Calibrate must run again after the point list
 * changes, and AddCalPoint, RemoveCalPoint and ReadCalibration call it themselves. Static members
 * separately thin a file of sphere points into well-spread calibration targets, in the order
 * MakeCalPoints calls them.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.IO;
using System.Linq;
using Vect3 = ValleRa.MathLib.Vect3;

namespace ValleRa
{
    /// <summary>
    /// Instance state is shared by every conversion: the offsets, scale factors,
    /// ErrorNorth/ErrorWest, Latitude, Mount and the fitted MountErrors all feed each
    /// encoder-to-sky and sky-to-encoder call. Changing any of them changes every later result.
    /// </summary>
    public class PXPLib
    {

        /// <summary>
        /// One stored calibration observation: encoder readings, the catalogue position with its
        /// time marks, and the per-point results that CalPointErrors writes back.
        /// </summary>
        [Serializable]
        public struct CalPointType
        {
            public string Name;
            public bool Used;
            /// <summary>
            /// Raw encoder readings in the same angular units as the offsets; CalPointErrors turns
            /// them into Theta and Phi through EnctoThetaPhi.
            /// </summary>
            public double ThetaEnc;
            public double PhiEnc;
            /// <summary>
            /// Catalogue position, passed to ACT.J2000toX together with LSTMark and JDMark both
            /// when fitting and when scoring the point.
            /// </summary>
            public double RA;
            public double Dec;
            public double LSTMark;
            public double JDMark;
            public string TimeStr;
            public string DateStr;
            /// <summary>
            /// Angular distance between the catalogue direction and the modelled direction,
            /// computed as a chord length of unit vectors by CalPointErrors.
            /// </summary>
            public double DistErrRad;
            public double RAErrRad;
            public double DecErrRad;
            /// <summary>
            /// Written through ACT.XtoThetaPhi from the catalogue vector before it is rotated into
            /// the mount frame.
            /// </summary>
            public double ZenithDist;
            public double Azimuth;
            /// <summary>
            /// Ideal mount angles from the encoders, wrapped by DeSpin; a negative Theta makes
            /// CalPointErrors use Tsign -1 for this point.
            /// </summary>
            public double Theta;
            public double Phi;
            /// <summary>
            /// Phi error scaled by |sin Theta| so that it measures arc on the sky rather than raw
            /// axis angle.
            /// </summary>
            public double PhiErrRad;
            public double ThetaErrRad;
        }

        /// <summary>
        /// Every type except AltAz gets the extra colatitude rotation in TtoX and XtoT.
        /// ReadOldCalFile can only produce AltAz, GEM or EqFork.
        /// </summary>
        public enum MountType
        {
            AltAz,
            EqFork,
            GEM,
            AltAlt
        }
        /// <summary>
        /// Small rotation angles in radians about the Y and X axes, applied in TtoX and XtoT.
        /// Calibrate fits them from terms 3 and 4.
        /// </summary>
        public double ErrorNorth;
        public double ErrorWest;
        /// <summary>
        /// Added to the scaled encoder angle in ThetaPhitoEnc and subtracted in EnctoThetaPhi.
        /// Calibrate fits them from terms 1 and 2, and SyncEncoders overwrites them.
        /// </summary>
        public double PhiEncOffset;
        public double ThetaEncOffset;
        /// <summary>
        /// Degrees, converted to radians in TtoX and XtoT; Longitude is only stored and saved here.
        /// </summary>
        public double Latitude;
        public double Longitude;
        public MountType Mount;
        /// <summary>
        /// Divisor from encoder units to radians; the constructor sets it to 1 and ReadOldCalFile
        /// resets it to 1.
        /// </summary>
        public double PhiScaleFactor;
        public double ThetaScaleFactor;
        /// <summary>
        /// Direction flags: PhiPosCW negates Phi, and ThetaPosUp measures Theta from π/2 instead of
        /// from zero.
        /// </summary>
        public bool PhiPosCW;
        public bool ThetaPosUp;
        /// <summary>
        /// Indexed by error term 1..MaxErrorTerms; index 0 is unused. Only terms flagged here enter
        /// the error sum and the least-squares fit, and SetUsed rewrites the flags.
        /// </summary>
        public bool[] UseError;
        public double[] MountErrors;
        public bool EnableRefraction;
        public double Temperature;
        public double Pressure;
        /// <summary>
        /// Largest absolute entry left in the normal matrix by MathLib.MatrixInversion in
        /// FindErrors. Calibrate compares it with MaxSensitivity to decide whether a term set is
        /// too unstable.
        /// </summary>
        public double Instability;
        /// <summary>
        /// Set by CalPointErrors and read by GetErrors; the RMS values are square roots of mean
        /// squared DistErrRad.
        /// </summary>
        public int NumPointsUsed;
        public double RMSErrorAll;
        public double RMSErrorSelected;
        public double MaxErrorAll;
        public double MaxErrorSelected;
        /// <summary>
        /// Fixed 1001-slot array; only indices 0..NumCalPoints-1 hold live points.
        /// </summary>
        public CalPointType[] CalPoint;
        /// <summary>
        /// Point count held as a double and rounded to an int wherever it indexes CalPoint.
        /// AddCalPoint stops at 1000.
        /// </summary>
        public double NumCalPoints;
        /// <summary>
        /// Threshold for Instability in Calibrate, 300 by default; a larger value lets more terms
        /// survive.
        /// </summary>
        public double MaxSensitivity;
        public int NumTerms;
        /// <summary>
        /// Per-group switches indexed 1..22, which SetUsed expands into error-term flags: Enable[1]
        /// gives term 5, Enable[2] gives term 6, and Enable[I] for I≥3 gives terms 2I+1 and 2I+2.
        /// </summary>
        public bool[] Enable;
        public string FileName;

        /// <summary>
        /// Resets mount geometry, refraction inputs and offsets to defaults and turns on every
        /// Enable slot. Enable must already be allocated, so the constructor calls this after
        /// creating the arrays.
        /// </summary>
        public void InitPointXP()
        {
            PhiPosCW = true;
            PhiScaleFactor = 1;

            ThetaPosUp = true;
            ThetaScaleFactor = 1;

            Latitude = 33.5;
            Longitude = -118;

            Pressure = 1018;
            Temperature = 16;

            EnableRefraction = true;

            ErrorNorth = 0;
            ErrorWest = 0;

            PhiEncOffset = 0;
            ThetaEncOffset = 0;
            Instability = 0;
            MaxSensitivity = 300;

            // Covers indices 0 through 100, the whole 101-element Enable array.
            int c = 0;
            do
            {
                Enable[c] = true;
                c++;
            }
            while (c <= 100);
        }

        /// <summary>
        /// Boxed integers, converted with Conversions.ToInteger at every use. 46 is the highest
        /// error-term column that PartialDerivatives fills, and 22 is the highest Enable group.
        /// </summary>
        public static object MaxErrorTerms = 46;
        /// <summary>
        /// Multiplier turning seconds of time into sidereal seconds. The time-step routines below
        /// use 0.1 s × 1.002737908 × 2π/86400 ≈ 7.29e-6 rad of LST.
        /// </summary>
        public const double SiderealRate = 1.002737908;
        public static object MaxEnables = 22;

        /// <summary>
        /// Arrays are sized to 101 so that 1-based term indices up to 100 fit. CalPoint gets 1001
        /// slots.
        /// </summary>
        public PXPLib()
        {
            UseError = new bool[101];
            Enable = new bool[101];
            MountErrors = new double[101];
            CalPoint = new CalPointType[1001];
            InitPointXP();
        }

        /// <summary>
        /// Turns a mount-frame unit vector into the frame ACT works in: a tilt about Y by
        /// ErrorNorth, then about X by ErrorWest, then for non-AltAz mounts a further Y rotation by
        /// the colatitude. XtoT applies the inverse.
        /// </summary>
        public Vect3 TtoX(Vect3 T)
        {
            double m;
            Vect3 R = T;
            MathLib.RotAboutY(ref R, ErrorNorth);
            MathLib.RotAboutX(ref R, ErrorWest);
            if (Mount != PXPLib.MountType.AltAz)
            {
                // Colatitude in radians; for Latitude 33.5 this is 1.5708 − 0.5847 ≈ 0.986 rad.
                m = Math.PI / 2 - Latitude * (Math.PI / 180);
                MathLib.RotAboutY(ref R, m);
            }

            return R;
        }

        /// <summary>
        /// Inverse of TtoX: the same three rotations with negated angles in reverse order. A round
        /// trip TtoX(XtoT(v)) therefore returns v.
        /// </summary>
        public Vect3 XtoT(Vect3 P)
        {
            double m;
            Vect3 R = P;

            if (Mount != PXPLib.MountType.AltAz)
            {
                m = Math.PI / 2 - Latitude * (Math.PI / 180);
                MathLib.RotAboutY(ref R, -m);
            }
            MathLib.RotAboutX(ref R, -ErrorWest);
            MathLib.RotAboutY(ref R, -ErrorNorth);
            return R;
        }

        /// <summary>
        /// Maps ideal mount angles in radians to encoder readings by applying direction, scale and
        /// offset. For example, with PhiPosCW, scale 1 and offset 0.1, Phi 0.5 gives −0.5+0.1 =
        /// −0.4 before wrapping.
        /// </summary>
        public void ThetaPhitoEnc(double Theta, double Phi, ref double ThetaEnc, ref double PhiEnc)
        {
            int m;
            if (PhiPosCW) m = -1; else m = 1;
            PhiEnc = Phi * m * PhiScaleFactor + PhiEncOffset;

            // With ThetaPosUp the encoder counts from π/2: Theta 0.2 becomes 1.3708 before
            // scaling.
            if (ThetaPosUp) ThetaEnc = Math.PI / 2 - Theta; else ThetaEnc = Theta;
            ThetaEnc = ThetaEnc * ThetaScaleFactor + ThetaEncOffset;
            // Phi is wrapped into the 0..2π range and Theta into the −π..π range, so reverse
            // conversions can give encoder values that differ from raw readings by whole turns.
            MathLib.DeSpin0To2Pi(ref PhiEnc);
            MathLib.DeSpinPiToPi(ref ThetaEnc);
        }

        /// <summary>
        /// Undoes ThetaPhitoEnc step by step in the reverse order: remove the offset, divide by the
        /// scale, then undo the direction flips. Results are not wrapped. Because the inputs are
        /// value parameters, a caller may pass the same variables as inputs and ref outputs.
        /// </summary>
        public void EnctoThetaPhi(double ThetaEnc, double PhiEnc, ref double Theta, ref double Phi)
        {
            Theta = (ThetaEnc - ThetaEncOffset) / ThetaScaleFactor;
            if (ThetaPosUp) Theta = Math.PI / 2 - Theta;

            int m;
            if (PhiPosCW) m = -1; else m = 1;

            // For example, with PhiPosCW, offset 0.1, scale 1 and PhiEnc 5.883, Phi = −(5.783) =
            // −5.783; this is the same direction as 0.5 once wrapped.
            Phi = m * (PhiEnc - PhiEncOffset) / PhiScaleFactor;
        }


        /// <summary>
        /// Forward error model: builds the ideal unit vector for the encoder angles, adds each
        /// enabled term's column times its coefficient, and renormalises. The result is in the
        /// mount frame, before TtoX.
        /// </summary>
        public Vect3 EnctoTwithErrors(double ThetaEnc , double PhiEnc) 
        {
            double Theta = 0, Phi = 0;
            int I;
	        Vect3 Tplus;

		    // Rows 1..3 are the x, y and z components and columns 1..46 are terms. Row 0 and
		    // column 0 stay unused.
		    double[,] P = new double[101, 101];

            EnctoThetaPhi(ThetaEnc, PhiEnc, ref Theta, ref Phi);

            Tplus = ACT.ThetaPhiToX(Theta, Phi);
            PartialDerivatives(Theta, Phi, ref P);
            // Only terms with UseError set contribute, so after SetUsed(4) just the first four
            // columns move the vector.
            int t = Conversions.ToInteger(MaxErrorTerms);
            for (I = 1; I <= t; ++I)
                if (UseError[I])
                    {
                        Tplus.X = Tplus.X + P[1,I] * MountErrors[I];
                        Tplus.Y = Tplus.Y + P[2,I] * MountErrors[I];
                        Tplus.Z = Tplus.Z + P[3,I] * MountErrors[I];
                    }

            // Normalising keeps the result a unit vector, which TtoX and the ACT conversions
            // receive.
            MathLib.Normalize(ref Tplus);
            return Tplus;


        }

        /// <summary>
        /// Inverts EnctoTwithErrors by fixed-point iteration. It starts from the plain angles of R,
        /// evaluates the term columns at the current angles, subtracts the modelled error from R,
        /// renormalises and recomputes the angles. It stops after 7 passes or once the corrected
        /// vector moves less than 1e-6 (squared change below 1e-12).
        /// </summary>
        public void TtoThetaPhiwithErrors(ref Vect3 R, int Tsign, ref double Theta, ref double Phi) 
        { 
            double X, Y, Z, LastX, LastY, LastZ, xy, Radius, DeltaR2;
	        int I, J;

		    double[,] P = new double[101, 101];

		    X = R.X;
            Y = R.Y;
            Z = R.Z;
		    // Phi is measured from the X axis toward Y, and Theta from the Z axis, so Theta starts
		    // in the 0..π range.
		    Phi = Math.Atan2(Y,X);
            xy = Math.Sqrt(Math.Pow(X, 2) + Math.Pow(Y, 2));
            Theta = Math.Atan2(xy, Z);
            // A negative Tsign chooses the other angle pair for the same vector: (−Theta, Phi+π)
            // gives sin(−θ)cos(φ+π) = sinθ cosφ, and likewise for y, so the mount reaches the same
            // direction with the opposite Theta sign.
            if (Tsign < 0)
            {
                Theta = -Theta;
                Phi = Phi + Math.PI;
                MathLib.DeSpin0To2Pi(ref Phi);
            }

            // Starting at 1 forces at least one correction pass.
            DeltaR2 = 1;
            for (J = 0; J < 7 && DeltaR2 > 1e-12; ++J)
                {
                    // The columns are re-evaluated at the latest angles, so each pass corrects
                    // with derivatives closer to the final solution.
                    PartialDerivatives(Theta, Phi, ref P);
                    LastX = X;
                    LastY = Y;
                    LastZ = Z;
                    X = R.X;
                    Y = R.Y;
                    Z = R.Z;
		            int t;
                    for (I = 1, t = Conversions.ToInteger(MaxErrorTerms); I <= t; ++I)
                    {
                        if (UseError[I])
                        {
                            // The model adds P×MountErrors to the ideal vector, so subtracting the
                            // same sum from the target gives the ideal vector the encoders must
                            // reach.
                            X = X - P[1 ,I] * MountErrors[I];
                            Y = Y - P[2,I] * MountErrors[I];
                            Z = Z - P[3,I] * MountErrors[I];
                        }
                    }

                    // Renormalising keeps the corrected vector on the unit sphere before its
                    // angles are taken.
                    Radius = Math.Sqrt(Math.Pow(X, 2) + Math.Pow(Y, 2) + Math.Pow(Z, 2));
                    X = X / Radius;
                    Y = Y / Radius;
                    Z = Z / Radius;
                    Phi = Math.Atan2(Y, X);
                    xy = Math.Sqrt(Math.Pow(X, 2) + Math.Pow(Y, 2));
                    Theta = Math.Atan2(xy, Z);
                    if (Tsign < 0)
                    {
                        Theta = -Theta;
                        Phi = Phi + Math.PI;
                        MathLib.DeSpin0To2Pi(ref Phi);
                    }

                    // This compares the corrected vector with the previous pass; on the first pass
                    // it compares with the raw R.
                    DeltaR2 = Math.Pow(LastX - X, 2) + Math.Pow(LastY - Y, 2) + Math.Pow(LastZ - Z, 2);
                }
        }

        /// <summary>
        /// Sky-to-encoder tail shared by ApparentToEnc and J2000toEnc: it removes the modelled
        /// errors, then applies offsets, scale and direction.
        /// </summary>
        public void TtoEncwithErrors(ref Vect3 R, int Tsign, ref double ThetaEnc, ref double PhiEnc) 
        {
            double Theta = 0, Phi = 0;
            TtoThetaPhiwithErrors(ref R, Tsign, ref Theta, ref Phi);
            ThetaPhitoEnc(Theta, Phi, ref ThetaEnc, ref PhiEnc);
        }

        /// <summary>
        /// Returns altitude and azimuth in radians. The angle ACT.XtoThetaPhi returns is taken as a
        /// distance from the zenith, and the azimuth is negated to reverse the direction of
        /// increase.
        /// </summary>
        public void EncToAltAz(double ThetaEnc, double PhiEnc, ref double Alt, ref double Az) 
        { 
            Vect3 R;
            double Beta = 0;

            R = EnctoTwithErrors(ThetaEnc, PhiEnc);
            R = TtoX(R);
            ACT.XtoThetaPhi(R, 1,ref Beta, ref Az);
            // For example, Beta 0.3 rad gives Alt = 1.5708 − 0.3 = 1.2708 rad.
            Alt = Math.PI / 2 - Beta;
            // After negation, an azimuth of 0.5 becomes −0.5 and is wrapped back into the 0..2π
            // range.
            Az = -Az;
            MathLib.DeSpin0To2Pi(ref Az);
        }

        /// <summary>
        /// Encoder → error model → TtoX → ACT.XtoApparent, which also receives Latitude and the
        /// refraction settings.
        /// </summary>
        public void EnctoApparent(double LST, double JD, double ThetaEnc, double PhiEnc, ref double RARadApp, ref double DecRadApp)
        {
            Vect3 R = EnctoTwithErrors(ThetaEnc, PhiEnc);

            R = TtoX(R);
            ACT.XtoApparent(R, LST, JD, ref RARadApp, ref DecRadApp, Latitude, EnableRefraction, Temperature, Pressure);
        }

        /// <summary>
        /// Same chain as EnctoApparent but ending in ACT.XtoJ2000. CalPointErrors uses it to
        /// compare each point's RA and Dec.
        /// </summary>
        public void EnctoJ2000(double LST, double JD, double ThetaEnc, double PhiEnc, ref double RARad2000, ref double DecRad2000)
        {
            Vect3 P = EnctoTwithErrors(ThetaEnc, PhiEnc);
            P = TtoX(P);

            ACT.XtoJ2000(P, LST, JD, ref RARad2000, ref DecRad2000, Latitude, EnableRefraction, Temperature, Pressure);
        }

        /// <summary>
        /// Reverse of EnctoApparent. Tsign selects which of the two encoder solutions is returned,
        /// and the tracking, guiding, Jacobian and field-angle routines all depend on it.
        /// </summary>
        public void ApparentToEnc(double LST, double JD, double RARadApp, double DecRadApp, int Tsign, ref double ThetaEnc, ref double PhiEnc) 
        {
            var R = ACT.ApparentToX(RARadApp, DecRadApp, LST, JD, Latitude, EnableRefraction, Temperature, Pressure);
            R = XtoT(R);
            TtoEncwithErrors(ref R, Tsign, ref ThetaEnc, ref PhiEnc);
        }

        /// <summary>
        /// Reverse of EnctoJ2000, used by SyncEncoders and CalPointErrors.
        /// </summary>
        public void J2000toEnc(double LST, double JD, double RARad2000, double DecRad2000, int Tsign, ref double ThetaEnc, ref double PhiEnc) 
        {
            Vect3 R;
            R = ACT.J2000toX(RARad2000, DecRad2000, LST, JD, Latitude, EnableRefraction, Temperature, Pressure);
            R = XtoT(R);
            TtoEncwithErrors(ref R, Tsign, ref ThetaEnc, ref PhiEnc);
        }

        /// <summary>
        /// Fills the 3×46 sensitivity matrix of the unit vector (sinθcosφ, sinθsinφ, cosθ). Column
        /// 1 is its φ-derivative and column 2 its θ-derivative. Most other columns are one of these
        /// two directions times a harmonic of θ or φ. Every column 1..46 is written on each call.
        /// </summary>
        private void PartialDerivatives(double Theta, double Phi, ref double[,] P) 
        {
            double CT, ST, CP, SP, CT2, ST2, CP2, SP2, CT3, ST3, CT4, ST4, CT5, ST5, CP3, SP3, CP4, SP4, CP5, SP5, CP6, SP6;
    		double rowx12, rowx13, rowx14, rowx15;

            CT = Math.Cos(Theta);
            ST = Math.Sin(Theta);
            CP = Math.Cos(Phi);
            SP = Math.Sin(Phi);
            CT2 = Math.Cos(2 * Theta);
            ST2 = Math.Sin(2 * Theta);
            CP2 = Math.Cos(2 * Phi);
            SP2 = Math.Sin(2 * Phi);
            CT3 = Math.Cos(3 * Theta);
            ST3 = Math.Sin(3 * Theta);
            CT4 = Math.Cos(4 * Theta);
            ST4 = Math.Sin(4 * Theta);
            CT5 = Math.Cos(5 * Theta);
            ST5 = Math.Sin(5 * Theta);
            CP3 = Math.Cos(3 * Phi);
            SP3 = Math.Sin(3 * Phi);
            CP4 = Math.Cos(4 * Phi);
            SP4 = Math.Sin(4 * Phi);
            CP5 = Math.Cos(5 * Phi);
            SP5 = Math.Sin(5 * Phi);
            CP6 = Math.Cos(6 * Phi);
            SP6 = Math.Sin(6 * Phi);
		    // These names are the components of the φ-derivative divided by −1 and of the
		    // θ-derivative without its z part: rowx12 = cosφ sinθ and rowx13 = sinφ sinθ.
		    rowx12 = CP * ST;
		    rowx13 = SP * ST;
		    rowx14 = CT;
		    rowx15 = CP * CT;

            double rowx17 = SP * CT;


            // Column 1 equals the φ-derivative, which Calibrate folds into PhiEncOffset; column 2
            // equals the θ-derivative, which it folds into ThetaEncOffset.
            P[1 , 1]  = -rowx13;	
            P[2 , 1]  = rowx12;
            P[3 , 1]  = 0;
            P[1 , 2]  = CP * CT;
            P[2 , 2]  = SP * CT;
            P[3 , 2]  = -ST;
            // Column 3 is (z, 0, −x) for the vector, a small rotation about Y. Column 4 is (0, z,
            // −y), a small rotation about X. Calibrate folds these into ErrorNorth and ErrorWest.
            P[1 , 3]  = CT;
        
            P[2 , 3]  = 0;
            P[3 , 3]  = -rowx12;
            P[1 , 4]  = 0;
            P[2 , 4]  = CT;
            P[3 , 4]  = -rowx13;
            // Column 5 is the φ-direction divided by sinθ. Column 6 is the φ-direction times
            // cosθ/sinθ.
            P[1 , 5]  = -SP;
            P[2 , 5]  = CP;
            P[3 , 5]  = 0;
            P[1 , 6]  = -SP * CT;
            P[2 , 6]  = CP * CT;
            P[3 , 6]  = 0;
            // The φ-direction times sinφ and cosφ (columns 9 and 10), then times sin/cos of 2φ,
            // 3φ, 4φ and 5φ (columns 21/22, 29/30, 39/40 and 41/42).
            P[1 , 9]  = -rowx13 * SP;
            P[2 , 9]  = rowx12 * SP;
            P[3 , 9]  = 0;
            P[1 , 10] = -rowx13 * CP;
            P[2 , 10] = rowx12 * CP;
            P[3 , 10] = 0;
            P[1 , 21] = -rowx13 * SP2;
            P[2 , 21] = rowx12 * SP2;
            P[3 , 21] = 0;
            P[1 , 22] = -rowx13 * CP2;
            P[2 , 22] = rowx12 * CP2;
            P[3 , 22] = 0;
            P[1 , 29] = -rowx13 * SP3;
            P[2 , 29] = rowx12 * SP3;
            P[3 , 29] = 0;
            P[1 , 30] = -rowx13 * CP3;
            P[2 , 30] = rowx12 * CP3;
            P[3 , 30] = 0;
            P[1 , 39] = -rowx13 * SP4;
            P[2 , 39] = rowx12 * SP4;
            P[3 , 39] = 0;
            P[1 , 40] = -rowx13 * CP4;
            P[2 , 40] = rowx12 * CP4;
            P[3 , 40] = 0;
            P[1 , 41] = -rowx13 * SP5;
            P[2 , 41] = rowx12 * SP5;
            P[3 , 41] = 0;
            P[1 , 42] = -rowx13 * CP5;
            P[2 , 42] = rowx12 * CP5;
            P[3 , 42] = 0;
            // The θ-direction times sin and cos of θ (columns 7 and 8), then of 2θ, 3θ, 4θ and 5θ
            // (columns 19/20, 27/28, 43/44 and 45/46).
            P[1 , 7]  = rowx15 * ST;
            P[2 , 7]  = rowx17 * ST;
            P[3 , 7]  = (-ST) * ST;
            P[1 , 8]  = rowx15 * CT;
            P[2 , 8]  = rowx17 * CT;
            P[3 , 8]  = (-ST) * CT;
            P[1 , 19] = rowx15 * ST2;
            P[2 , 19] = rowx17 * ST2;
            P[3 , 19] = (-ST) * ST2;
            P[1 , 20] = rowx15 * CT2;
            P[2 , 20] = rowx17 * CT2;
            P[3 , 20] = (-ST) * CT2;
            P[1 , 27] = rowx15 * ST3;
            P[2 , 27] = rowx17 * ST3;
            P[3 , 27] = (-ST) * ST3;
            P[1 , 28] = rowx15 * CT3;
            P[2 , 28] = rowx17 * CT3;
            P[3 , 28] = (-ST) * CT3;
            P[1 , 43] = rowx15 * ST4;
            P[2 , 43] = rowx17 * ST4;
            P[3 , 43] = (-ST) * ST4;
            P[1 , 44] = rowx15 * CT4;
            P[2 , 44] = rowx17 * CT4;
            P[3 , 44] = (-ST) * CT4;
            P[1 , 45] = rowx15 * ST5;
            P[2 , 45] = rowx17 * ST5;
            P[3 , 45] = (-ST) * ST5;
            P[1 , 46] = rowx15 * CT5;
            P[2 , 46] = rowx17 * CT5;
            P[3 , 46] = (-ST) * CT5;
            // The θ-direction times sin and cos of φ (columns 11 and 12), then of 2φ through 6φ
            // (columns 23/24, 31/32, 33/34, 35/36 and 37/38).
            P[1 , 11] = rowx15 * SP;
            P[2 , 11] = rowx17 * SP;
            P[3 , 11] = (-ST) * SP;
            P[1 , 12] = rowx15 * CP;
            P[2 , 12] = rowx17 * CP;
            P[3 , 12] = (-ST) * CP;
            P[1 , 23] = rowx15 * SP2;
            P[2 , 23] = rowx17 * SP2;
            P[3 , 23] = (-ST) * SP2;
            P[1 , 24] = rowx15 * CP2;
            P[2 , 24] = rowx17 * CP2;
            P[3 , 24] = (-ST) * CP2;
            P[1 , 31] = rowx15 * SP3;
            P[2 , 31] = rowx17 * SP3;
            P[3 , 31] = (-ST) * SP3;
            P[1 , 32] = rowx15 * CP3;
            P[2 , 32] = rowx17 * CP3;
            P[3 , 32] = (-ST) * CP3;
            P[1 , 33] = rowx15 * SP4;
            P[2 , 33] = rowx17 * SP4;
            P[3 , 33] = (-ST) * SP4;
            P[1 , 34] = rowx15 * CP4;
            P[2 , 34] = rowx17 * CP4;
            P[3 , 34] = (-ST) * CP4;
            P[1 , 35] = rowx15 * SP5;
            P[2 , 35] = rowx17 * SP5;
            P[3 , 35] = (-ST) * SP5;
            P[1 , 36] = rowx15 * CP5;
            P[2 , 36] = rowx17 * CP5;
            P[3 , 36] = (-ST) * CP5;
            P[1 , 37] = rowx15 * SP6;
            P[2 , 37] = rowx17 * SP6;
            P[3 , 37] = (-ST) * SP6;
            P[1 , 38] = rowx15 * CP6;
            P[2 , 38] = rowx17 * CP6;
            P[3 , 38] = (-ST) * CP6;
            // Mixed terms: the θ-direction times sinθcosφ, cosθcosφ, sinθsinφ and cosθsinφ in
            // columns 13, 14, 17 and 18.
            P[1 , 13] = rowx15 * ST * CP;
            P[2 , 13] = rowx17 * ST * CP;
            P[3 , 13] = (-ST) * ST * CP;
            P[1 , 14] = rowx15 * CT * CP;
            P[2 , 14] = rowx17 * CT * CP;
            P[3 , 14] = (-ST) * CT * CP;
            P[1 , 17] = rowx15 * ST * SP;
            P[2 , 17] = rowx17 * ST * SP;
            P[3 , 17] = (-ST) * ST * SP;
            P[1 , 18] = rowx15 * CT * SP;
            P[2 ,18] = rowx17 * CT * SP;
            P[3 , 18] = (-ST) * CT * SP;
            // Mixed terms: the φ-direction times the same four products, in columns 15, 16, 25 and
            // 26.
            P[1 , 15] = -rowx13 * ST * CP;
            P[2 , 15] = rowx12 * ST * CP;
            P[3 , 15] = 0;
            P[1 , 16] = -rowx13 * CT * CP;
            P[2 , 16] = rowx12 * CT * CP;
            P[3 , 16] = 0;
            P[1 , 25] = -rowx13 * ST * SP;
            P[2 , 25] = rowx12 * ST * SP;
            P[3 , 25] = 0;
            P[1 , 26] = -rowx13 * CT * SP;
            P[2 , 26] = rowx12 * CT * SP;
            P[3 , 26] = 0;

        }

        /// <summary>
        /// Least-squares fit of the enabled error terms. For each used calibration point it
        /// compares the catalogue vector in the mount frame with the ideal encoder vector, builds
        /// normal equations A·x = B over x, y and z, and writes the solution into MountErrors. It
        /// leaves MountErrors as it was when no point or no term is in use.
        /// </summary>
        private void FindErrors() 
        {
            int I, J, R, C;
	        double[,] P = new double[4, 101];
	        double[,] A = new double[101, 101];
	        double[] B = new double[101];
	        double[] Tact = new double[4];
	        double[] Tplus = new double[4];
	        Vect3 Tperf;
	        double Theta = 0, Phi = 0;
	        int NUsed;
	        int[] TermList = new int[1001];

            double Condition;
	        double NumUsed = 0;
            // NumCalPoints is a double, so it is rounded before it becomes a loop bound; with zero
            // points the bound is −1 and the loop body never runs.
            int t0 = Conversions.ToInteger(Math.Round(NumCalPoints - 1));
            for (I = 0; I <= t0; ++I)
                if (CalPoint[I].Used)
                    {
                        NumUsed += 1;
                    }
            if (NumCalPoints == 0 || NumUsed == 0)
                return;

            int t1 = Conversions.ToInteger(MaxErrorTerms);
            for (I = 1; I <= t1; ++I)
                {
                    MountErrors[I] = 0;
                    // Every coefficient is cleared first, so terms that end up disabled keep zero
                    // rather than an earlier fit.
                    TermList[I] = I;
                    B[I] = 0;
                    int t2 = Conversions.ToInteger(MaxErrorTerms);
                    for (J = 1; J <= t2; ++J)
                        A[I, J] = 0;
                }

            // TermList compacts the enabled term numbers. For example, if only terms 1, 2 and 5
            // are on, TermList[1..3] = 1, 2, 5 and the system is 3×3.
            NUsed = 0;
            int t3 = Conversions.ToInteger(MaxErrorTerms);
            for (I = 1; I <= t3; ++I)
                if (UseError[I])
                {
                    NUsed = NUsed + 1;
                    TermList[NUsed] = I;
                }

            // With no enabled term the cleared MountErrors stand and Instability keeps its
            // previous value.
            if (NUsed == 0)
                return;

            int t4 = Conversions.ToInteger(Math.Round(NumCalPoints - 1));
            for (I = 0; I <= t4; ++I)
                if (CalPoint[I].Used)
                {
                    double ThetaEnc = CalPoint[I].ThetaEnc;
                    double Phie = CalPoint[I].PhiEnc;
                    double LST = CalPoint[I].LSTMark;
                    double JD = CalPoint[I].JDMark;
                    double rA = CalPoint[I].RA;
                    double dec = CalPoint[I].Dec;

                    // The target goes through the same sky-to-mount chain as J2000toEnc, so the
                    // residual below is measured in the mount frame.
                    Vect3 T = ACT.J2000toX(rA, dec, LST, JD, Latitude, EnableRefraction, Temperature, Pressure);

                    T = XtoT(T);
                    Tact[1] = T.X;
                    Tact[2] = T.Y;
                    Tact[3] = T.Z;

                    // The ideal vector uses only offsets, scale and direction, without any error
                    // term, so the residual is the whole error the terms must explain.
                    EnctoThetaPhi(ThetaEnc, Phie, ref Theta, ref Phi);
                    Tperf = ACT.ThetaPhiToX(Theta, Phi);
                    Tplus[1] = Tperf.X;
                    Tplus[2] = Tperf.Y;
                    Tplus[3] = Tperf.Z;
                    PartialDerivatives(Theta, Phi, ref P);
                    for (J = 1; J <= 3; ++J)
                    {
                        int t5 = NUsed;
                        for (R = 1; R <= t5; ++R)
                        {
                            int term1 = TermList[R];
                            // B gathers column·residual and A gathers column·column, summed over
                            // the three components and all used points.
                            B[R] = B[R] + (Tact[J] - Tplus[J]) * P[J ,term1];
                            int t6 = NUsed;
                            for (C = 1; C <= t6; ++C)
                            {
                                int term2 = TermList[C];
                                A[R, C] = A[R, C] + P[J, term2] * P[J, term1];
                            }
                        }
                    }
                }





            // After this call B is read as the fitted coefficients, in TermList order.
            MathLib.MatrixInversion(ref A, ref B, NUsed);
            // Instability is the largest absolute entry left in A, so a larger value flags a
            // poorly determined term set.
            Condition = 0;
            for (R = 1; R <= NUsed; ++R)
                for (C = 1; C <= NUsed; ++C)
                    if (Math.Abs(A[R, C]) > Condition)
                        Condition = Math.Abs(A[R, C]);

            Instability = Condition;
            // This scatters the compact solution back to the real term numbers, the inverse of the
            // TermList mapping.
            for (C = 1; C <= NUsed; ++C)
            {
                J = TermList[C];
                MountErrors[J] = B[C];
            }


        }

        /// <summary>
        /// Two-stage fit. First it chooses how many terms to enable by lowering the count until
        /// Instability is within MaxSensitivity. Then it repeatedly folds terms 1–4 into the
        /// encoder offsets and ErrorNorth/ErrorWest until they stop changing. A final FindErrors
        /// then leaves the remaining coefficients consistent with those values.
        /// </summary>
        public void Calibrate()
        {
            int I, T = 0, NUsed = 0, MaxIt = 200;
            bool Done = false;
            double OldPhiEncOffset, OldThetaEncOffset, OldErrorNorth, OldErrorWest, Delt;
	        int OldMaxErrorTerms;

            // Offsets and the tilt are cleared so that the first FindErrors measures the whole
            // error from zero.
            ErrorWest = 0.0f;
            ErrorNorth = 0.0f;
            ThetaEncOffset = 0.0f;
            PhiEncOffset = 0.0f;
            int t0 = Conversions.ToInteger(Math.Round(NumCalPoints - 1));
            for (I = 0; I <= t0; ++I)
                if (CalPoint[I].Used)
                    {
                        NUsed = NUsed + 1;
                    }
            // This allows two terms per used point, capped at 46. For example, 5 used points give
            // 10, and 30 used points give 46.
            OldMaxErrorTerms = 2 * NUsed;
            if (OldMaxErrorTerms > Conversions.ToInteger(MaxErrorTerms))
                OldMaxErrorTerms = Conversions.ToInteger(MaxErrorTerms);
            SetUsed(OldMaxErrorTerms);

            Done = false;
            // The count steps down 8+ → −2, 6 → 5, 5 → 4, 4 → 2 and 2 → 0, and the loop ends at
            // zero. For example, 10 with Instability above MaxSensitivity tries 8, then 6, then 5.
            while (Done == false && OldMaxErrorTerms > 0)
            {
                FindErrors();
                if (Instability <= MaxSensitivity)
                    Done = true;
                else
                {
                    if (OldMaxErrorTerms == 2)
                        OldMaxErrorTerms = 0;
                    if (OldMaxErrorTerms == 4)
                        OldMaxErrorTerms = 2;
                    if (OldMaxErrorTerms == 5)
                        OldMaxErrorTerms = 4;
                    if (OldMaxErrorTerms == 6)
                        OldMaxErrorTerms = 5;
                    if (OldMaxErrorTerms >= 8)
                        OldMaxErrorTerms = OldMaxErrorTerms - 2;
                    SetUsed(OldMaxErrorTerms);
                }
            }

            // The selection stage changed the offsets only through MountErrors, but they are
            // cleared again so that the folding loop starts from zero.
            ErrorWest = 0.0f;
            ErrorNorth = 0.0f;
            ThetaEncOffset = 0.0f;
            PhiEncOffset = 0.0f;
            Done = false;
            // T counts passes, with at most MaxIt = 200.
            while (!(Done || T >= MaxIt))
            {
                OldPhiEncOffset = PhiEncOffset;
                OldThetaEncOffset = ThetaEncOffset;
                OldErrorNorth = ErrorNorth;
                OldErrorWest = ErrorWest;

                T = T + 1;
                FindErrors();
                // The sign of a fitted term folded into an offset follows the encoder direction
                // flags, because ThetaPhitoEnc and EnctoThetaPhi negate the angle under those
                // settings.
                if (PhiPosCW) 
                    PhiEncOffset = PhiEncOffset + MountErrors[1]; 
                else 
                    PhiEncOffset = PhiEncOffset - MountErrors[1];
                if (ThetaPosUp) 
                    ThetaEncOffset = ThetaEncOffset + MountErrors[2]; 
                else 
                    ThetaEncOffset = ThetaEncOffset - MountErrors[2];
                // Terms 3 and 4 are rotation columns and accumulate straight into the tilt angles.
                ErrorNorth = ErrorNorth + MountErrors[3];
                ErrorWest = ErrorWest + MountErrors[4];
                Delt = 0;
                Delt = Math.Abs(OldPhiEncOffset - PhiEncOffset);
                Delt = Math.Max(Delt, Math.Abs(OldThetaEncOffset - ThetaEncOffset));
                Delt = Math.Max(Delt, Math.Abs(OldErrorNorth - ErrorNorth));
                Delt = Math.Max(Delt, Math.Abs(OldErrorWest - ErrorWest));
                // This converges once the largest change of the four quantities in one pass is
                // below 1e-6.
                Done = Delt < 0.000001;
            }

            // This refit uses the final offsets, so that terms 1–4 come out near zero and the
            // other coefficients match them.
            FindErrors();
        }

        /// <summary>
        /// Rebuilds UseError from a term budget and the Enable groups, then counts the result into
        /// NumTerms. Terms 1–4 need only the budget. A pair 2I+1, 2I+2 needs Enable[I] and a budget
        /// of at least 2I+2, so an odd budget such as 9 admits only whole pairs up to 8.
        /// </summary>
        public void SetUsed(int MaxEnable)
        {
            int I;

            int t1 = Conversions.ToInteger(MaxErrorTerms);
            for (I = 1; I <= t1; ++I)
                UseError[I] = false;
            // Terms 1–4 ignore Enable, so they are on whenever the budget reaches them.
            if (MaxEnable >= 1) UseError[1] = true;
            if (MaxEnable >= 2) UseError[2] = true;
            if (MaxEnable >= 3) UseError[3] = true;
            if (MaxEnable >= 4) UseError[4] = true;
            if (Enable[1] && MaxEnable >= 5) UseError[5] = true;
            if (Enable[2] && MaxEnable >= 6) UseError[6] = true;
            int t2 = Conversions.ToInteger(MaxEnables);
            // For example, with MaxEnable 10 and all groups enabled, I = 3 turns on terms 7 and 8
            // and I = 4 turns on terms 9 and 10; I = 5 would need 12.
            for (I = 3; I <= t2; ++I)
                if (Enable[I] && MaxEnable >= 2 * I + 2)
                    {
                        UseError[2 * I + 1] = true;
                        UseError[2 * I + 2] = true;
                    }

            // NumTerms counts every flag set above, for example 10 in the example just given.
            NumTerms = 0;
            int t3 = Conversions.ToInteger(MaxErrorTerms);
            for (I = 1; I <= t3; ++I)
                if (UseError[I])
                    NumTerms++;
        }

        /// <summary>
        /// Parses a line-oriented text format. It returns true only when every expected line
        /// parses; a missing file returns false, and any read or conversion error shows a message
        /// box and returns false. It does not call Calibrate, and Longitude and EnableRefraction
        /// keep their current values.
        /// </summary>
        public bool ReadOldCalFile(string FullFileName)
        {
            bool ReadOldCalFile = false;
            if (File.Exists(FullFileName))
            {
                try
                {
                    string S;
                    bool IsAltAz, IsGEM;

                    var R = new StreamReader(FullFileName);
                    try
                    {
                        // The first line is skipped and the second holds the point count.
                        S = R.ReadLine();
                        NumCalPoints = Conversions.ToDouble(R.ReadLine());
                        // Each point takes 15 lines: two skipped, name, skipped, RA, Dec, skipped,
                        // ThetaEnc, PhiEnc, skipped, LST, JD, skipped, time string and date
                        // string. A count above 1001 makes the array index throw, which the outer
                        // catch reports.
                        for (double I = 0; I <= NumCalPoints - 1; ++I)
                        {
                            S = R.ReadLine();
                            S = R.ReadLine();
                            CalPoint[Conversions.ToInteger(Math.Round(I))].Name = R.ReadLine();
                            S = R.ReadLine();
                            CalPoint[Conversions.ToInteger(Math.Round(I))].RA = Conversions.ToDouble(R.ReadLine());
                            CalPoint[Conversions.ToInteger(Math.Round(I))].Dec = Conversions.ToDouble(R.ReadLine());
                            S = R.ReadLine();
                            CalPoint[Conversions.ToInteger(Math.Round(I))].ThetaEnc = Conversions.ToDouble(R.ReadLine());
                            CalPoint[Conversions.ToInteger(Math.Round(I))].PhiEnc = Conversions.ToDouble(R.ReadLine());
                            S = R.ReadLine();
                            CalPoint[Conversions.ToInteger(Math.Round(I))].LSTMark = Conversions.ToDouble(R.ReadLine());
                            CalPoint[Conversions.ToInteger(Math.Round(I))].JDMark = Conversions.ToDouble(R.ReadLine());
                            S = R.ReadLine();
                            CalPoint[Conversions.ToInteger(Math.Round(I))].TimeStr = R.ReadLine();
                            CalPoint[Conversions.ToInteger(Math.Round(I))].DateStr = R.ReadLine();
                            CalPoint[Conversions.ToInteger(Math.Round(I))].Used = true;
                        }

                        // The trailer is fixed-position: two skipped, latitude, five skipped,
                        // PhiPosCW, three skipped, ThetaPosUp, three skipped, the AltAz and GEM
                        // flags, two skipped, then temperature and pressure.
                        S = R.ReadLine();
                        S = R.ReadLine();
                        Latitude = Conversions.ToDouble(R.ReadLine());
                        S = R.ReadLine();
                        S = R.ReadLine();
                        S = R.ReadLine();
                        S = R.ReadLine();
                        S = R.ReadLine();
                        PhiPosCW = Conversions.ToBoolean(R.ReadLine());
                        S = R.ReadLine();
                        S = R.ReadLine();
                        S = R.ReadLine();
                        ThetaPosUp = Conversions.ToBoolean(R.ReadLine());
                        S = R.ReadLine();
                        S = R.ReadLine();
                        S = R.ReadLine();
                        IsAltAz = Conversions.ToBoolean(R.ReadLine());
                        IsGEM = Conversions.ToBoolean(R.ReadLine());
                        // AltAz wins if both flags are set; with neither set the mount is taken as
                        // EqFork.
                        if (IsAltAz) Mount = MountType.AltAz; else if (IsGEM) Mount = MountType.GEM; else Mount = MountType.EqFork;
                        S = R.ReadLine();
                        S = R.ReadLine();
                        Temperature = Conversions.ToDouble(R.ReadLine());
                        Pressure = Conversions.ToDouble(R.ReadLine());
                        // This format carries no term switches, so groups 1–15 are turned on and
                        // 16–22 turned off.
                        int t2 = 1;
                        do
                        {
                            Enable[t2] = true;
                            t2 = t2 + 1;
                        }
                        while (t2 <= 15);
                        int t3 = 16;
                        do
                        {
                            Enable[t3] = false;
                            t3 = t3 + 1;
                        }
                        while (t3 <= 22);
                        for (double t4 = 0; t4 <= NumCalPoints - 1; ++t4)
                            CalPoint[Conversions.ToInteger(Math.Round(t4))].Used = true;
                        ThetaScaleFactor = 1;
                        PhiScaleFactor = 1;
                        // Set only after the whole file has parsed; the finally block then closes
                        // the reader on success and on error.
                        ReadOldCalFile = true;
                    }
                    finally
                    {
                        if (R != null) ((IDisposable)R).Dispose();
                    }
                }
                catch (Exception exception1)
                {
                    // The VB project-error calls record and clear the exception around the message
                    // box, and the method then returns false.
                    ProjectData.SetProjectError(exception1);
                    var exception = exception1;
                    Interaction.MsgBox("Unable to read the input file");
                    ProjectData.ClearProjectError();
                }
            }

            return ReadOldCalFile;
        }

        /// <summary>
        /// Scores every calibration point, used or not, against the current model. It stores
        /// per-point angle, distance, RA and Dec errors and accumulates maximum and RMS of
        /// DistErrRad over all points and over used points. Call it after Calibrate so that the
        /// errors reflect the latest fit.
        /// </summary>
        public void CalPointErrors()
        {
            int I;
            double rA, dec, LSTMark, JDMark, ThetaEnc, PhiEnc, RAp = 0, DecP = 0;
            Vect3 T, TM;
            double TP = 0, TM1 = 0, PP = 0, PM = 0, DelPhi, DelTheta;
            int TermSign;

            NumPointsUsed = 0;
            RMSErrorAll = 0;
            RMSErrorSelected = 0;
            MaxErrorAll = 0;
            MaxErrorSelected = 0;
            int t0 = Conversions.ToInteger(Math.Round(NumCalPoints - 1));
            for (I = 0; I <= t0; ++I)
                {
                    rA = CalPoint[I].RA;
                    dec = CalPoint[I].Dec;
                    LSTMark = CalPoint[I].LSTMark;
                    JDMark = CalPoint[I].JDMark;
                    ThetaEnc = CalPoint[I].ThetaEnc;
                    PhiEnc = CalPoint[I].PhiEnc;

                    // The ideal angles from the encoders are wrapped and stored on the point;
                    // their Theta sign later picks the encoder solution.
                    EnctoThetaPhi(ThetaEnc, PhiEnc, ref TP, ref PP);
                    DeSpin(ref TP, ref PP);
                    CalPoint[I].Theta = TP;
                    CalPoint[I].Phi = PP;
                    // The target vector is taken before XtoT so that zenith distance and azimuth
                    // are stored in the ACT frame; afterwards it is moved into the mount frame to
                    // compare with TM.
                    T = ACT.J2000toX(rA, dec, LSTMark, JDMark, Latitude, EnableRefraction, Temperature, Pressure);
                    ACT.XtoThetaPhi(T, 1, ref CalPoint[I].ZenithDist, ref CalPoint[I].Azimuth);
                    T = XtoT(T);

                    // The modelled mount-frame vector for the actual encoder readings; the chord
                    // between it and T becomes DistErrRad.
                    TM = EnctoTwithErrors(ThetaEnc, PhiEnc);

                    // Using the same Theta sign as the reading makes J2000toEnc return the
                    // solution on the same side of the mount, so the angle differences stay small.
                    if (CalPoint[I].Theta < 0)
                        TermSign = -1;
                    else
                        TermSign = 1;
                    // This predicts encoders for the catalogue position, then converts both the
                    // prediction and the actual reading to angles, so that both sides are compared
                    // in the same wrapped form.
                    J2000toEnc(LSTMark, JDMark, rA, dec, TermSign, ref TM1, ref PM);
                    // The value parameters read TM1 and PM before the ref outputs overwrite the
                    // same variables, so this in-place conversion works.
                    EnctoThetaPhi(TM1, PM, ref TM1, ref PM);
                    EnctoThetaPhi(ThetaEnc, PhiEnc, ref TP, ref PP);
                    DeSpin(ref TM1, ref PM);
                    DeSpin(ref TP, ref PP);
                    // Phi difference wrapped into (−π, π]: for example, 6.2 − 0.1 = 6.1 becomes
                    // 6.1 − 2π ≈ −0.183.
                    DelPhi = PM - PP;
                    if (DelPhi > Math.PI) DelPhi = DelPhi - 2 * Math.PI;
                    if (DelPhi < -Math.PI) DelPhi = DelPhi + 2 * Math.PI;
                    DelTheta = TM1 - TP;
                    CalPoint[I].ThetaErrRad = DelTheta;
                    // Scaling by |sin Theta| turns an axis difference into arc, so near Theta = 0,
                    // where Phi barely moves the direction, the error shrinks toward zero.
                    CalPoint[I].PhiErrRad = Math.Abs(Math.Sin(CalPoint[I].Theta)) * DelPhi;
                    // Both vectors are unit length, so for small errors the chord length
                    // approximates the angle in radians.
                    CalPoint[I].DistErrRad = Math.Sqrt(Math.Pow(T.X - TM.X, 2) + Math.Pow(T.Y - TM.Y, 2) + Math.Pow(T.Z - TM.Z, 2));
                    EnctoJ2000(LSTMark, JDMark, ThetaEnc, PhiEnc, ref RAp, ref DecP);
                    // RA error times cos(Dec) gives arc on the sky; at Dec 60° an RA error of 2e-4
                    // rad counts as 1e-4.
                    CalPoint[I].RAErrRad = (RAp - rA) * Math.Cos(dec);
                    CalPoint[I].DecErrRad = DecP - dec;
                    if (CalPoint[I].DistErrRad > MaxErrorAll)
                        MaxErrorAll = CalPoint[I].DistErrRad;
                    // All points contribute here and used points also to the selected totals, so
                    // MaxErrorAll is never below MaxErrorSelected.
                    RMSErrorAll = RMSErrorAll + Math.Pow(CalPoint[I].DistErrRad, 2);
                    if (CalPoint[I].Used)
                    {
                        if (CalPoint[I].DistErrRad > MaxErrorSelected) MaxErrorSelected = CalPoint[I].DistErrRad;
                        RMSErrorSelected = RMSErrorSelected + Math.Pow(CalPoint[I].DistErrRad, 2);
                        NumPointsUsed++;
                    }
                }

            // For example, used errors of 3e-4 and 4e-4 give √((9e-8+16e-8)/2) ≈ 3.54e-4. With no
            // points the sums stay at zero.
            if (NumPointsUsed > 0) RMSErrorSelected = Math.Sqrt(RMSErrorSelected / NumPointsUsed);
            if (NumCalPoints > 0) RMSErrorAll = Math.Sqrt(RMSErrorAll / NumCalPoints);
        }

        /// <summary>
        /// Wraps by at most one turn: Phi into 0..2π and Theta into (−π, π]. For example, Phi −0.5
        /// becomes 5.783, but −7 would stay negative.
        /// </summary>
        private void DeSpin(ref double Theta, ref double Phi)
        {
            if (Phi < 0) Phi = Phi + 2 * Math.PI;
            if (Phi >= 2 * Math.PI) Phi = Phi - 2 * Math.PI;
            if (Theta <= -Math.PI) Theta = Theta + 2 * Math.PI;
            if (Theta > Math.PI) Theta = Theta - 2 * Math.PI;
        }

        /// <summary>
        /// Appends one point at index NumCalPoints, flagged used, and refits at once. Name, time
        /// and date strings are left as they were in that slot. After 1000 points the call does
        /// nothing.
        /// </summary>
        public void AddCalPoint(double PhiEnc, double ThetaEnc, double RA2000, double Dec2000, double LST, double JD)
        {

            // This limit keeps the write index within the 1001-slot CalPoint array.
            if (NumCalPoints >= 1000) return;
            CalPoint[Conversions.ToInteger(Math.Round(NumCalPoints))].Used = true;
            CalPoint[Conversions.ToInteger(Math.Round(NumCalPoints))].PhiEnc = PhiEnc;
            CalPoint[Conversions.ToInteger(Math.Round(NumCalPoints))].ThetaEnc = ThetaEnc;
            CalPoint[Conversions.ToInteger(Math.Round(NumCalPoints))].RA = RA2000;
            CalPoint[Conversions.ToInteger(Math.Round(NumCalPoints))].Dec = Dec2000;
            CalPoint[Conversions.ToInteger(Math.Round(NumCalPoints))].LSTMark = LST;
            CalPoint[Conversions.ToInteger(Math.Round(NumCalPoints))].JDMark = JD;
            NumCalPoints = NumCalPoints + 1;
            // Every addition triggers a full Calibrate, so the fit and MountErrors always include
            // the new point.
            Calibrate();
        }

        /// <summary>
        /// Copies a stored point's inputs to the caller; an index outside 0..NumCalPoints-1 leaves
        /// every output unchanged.
        /// </summary>
        public void GetCalPoint(int Index, ref double PhiEnc, ref double ThetaEnc, ref double RA, ref double Dec, ref double LST, ref double JD, ref bool Used)
        {
            if (Index >= 0 && Index < NumCalPoints)
            {
                PhiEnc = CalPoint[Index].PhiEnc;
                ThetaEnc = CalPoint[Index].ThetaEnc;
                RA = CalPoint[Index].RA;
                Dec = CalPoint[Index].Dec;
                LST = CalPoint[Index].LSTMark;
                Used = CalPoint[Index].Used;
                JD = CalPoint[Index].JDMark;
            }

        }

        /// <summary>
        /// Returns the per-point results last written by CalPointErrors; out-of-range indices leave
        /// the outputs untouched.
        /// </summary>
        public void GetCalPointErrors(int Index, ref double DistErr, ref double RAErr, ref double DecErr, ref double ThetaErr, ref double PhiErr)
        {
            if (Index >= 0 && Index < NumCalPoints)
            {
                DistErr = CalPoint[Index].DistErrRad;
                RAErr = CalPoint[Index].RAErrRad;
                DecErr = CalPoint[Index].DecErrRad;
                ThetaErr = CalPoint[Index].ThetaErrRad;
                PhiErr = CalPoint[Index].PhiErrRad;
            }

        }

        /// <summary>
        /// Replaces both encoder offsets by the difference between the encoder values predicted for
        /// the given sky position and the readings passed in. The prediction uses the offsets
        /// already in place, so with offset 0, predicted 1.20 and read 1.15 the new PhiEncOffset is
        /// 0.05.
        /// </summary>
        public void SyncEncoders(double PhiEnc, double ThetaEnc, double RA2000, double Dec2000, double LST, double JD, int Tsign)
        {
            double TEnc = 0, PEnc = 0;

            J2000toEnc(LST, JD, RA2000, Dec2000, Tsign, ref TEnc, ref PEnc);
            PhiEncOffset = PEnc - PhiEnc;
            ThetaEncOffset = TEnc - ThetaEnc;

        }

        /// <summary>
        /// Shifts later points down by one to close the gap and lowers the count, then refits.
        /// Calibrate runs even when the index is out of range.
        /// </summary>
        public void RemoveCalPoint(int Index)
        {
            long I;

            if (Index >= 0 && Index < NumCalPoints)
            {
                checked
                {
                    // The last index copied from is NumCalPoints−1; for 5 points and Index 1,
                    // slots 1..3 take the contents of 2..4.
                    for (I = Index; I <= Conversions.ToInteger(Math.Round(NumCalPoints - 2)); ++I)
                        CalPoint[(int)I] = CalPoint[(int)(I + 1L)];
                    --NumCalPoints;
                }
            }

            Calibrate();
        }

        /// <summary>
        /// Returns encoder speed in radians per second by central difference. It converts the fixed
        /// apparent position at LST ∓ 0.1 sidereal second and divides the wrapped encoder change by
        /// the 0.2 s span.
        /// </summary>
        public void GetTrackingRates(double LSTRad, double JD, double RARadApp, double DecRadApp, int Tsign, ref double ThetaEncRate, ref double PhiEncRate)
        {
            // 0.1 s × 1.002737908 × 2π/86400 ≈ 7.29e-6 rad of LST.
            double Offset = 0.1 * SiderealRate * (2 * Math.PI / (24 * 60 * 60));
            double ThetaEncM = 0, PhiEncM = 0, ThetaEncP = 0, PhiEncP = 0, LSTp, LSTm;

            LSTm = LSTRad - Offset;
            LSTp = LSTRad + Offset;
            ApparentToEnc(LSTm, JD, RARadApp, DecRadApp, Tsign, ref ThetaEncM, ref PhiEncM);
            ApparentToEnc(LSTp, JD, RARadApp, DecRadApp, Tsign, ref ThetaEncP, ref PhiEncP);
            // Differences are wrapped into (−π, π] so that an encoder passing through 0/2π does
            // not produce a rate near ±2π/0.2.
            ThetaEncRate = ThetaEncP - ThetaEncM;
            if (ThetaEncRate > Math.PI) ThetaEncRate = ThetaEncRate - 2 * Math.PI;
            if (ThetaEncRate < (-Math.PI)) ThetaEncRate = ThetaEncRate + 2 * Math.PI;
            PhiEncRate = PhiEncP - PhiEncM;
            if (PhiEncRate > Math.PI) PhiEncRate = PhiEncRate - 2 * Math.PI;
            if (PhiEncRate < (-Math.PI)) PhiEncRate = PhiEncRate + 2 * Math.PI;
            // 0.2 is the total time span in seconds between the two samples.
            ThetaEncRate = ThetaEncRate / 0.2;
            PhiEncRate = PhiEncRate / 0.2;
        }

        /// <summary>
        /// Encoder change in radians needed to move from an apparent position by dRA and dDec at
        /// the same instant. Only the Phi difference is wrapped, because ThetaPhitoEnc wraps Phi
        /// into 0..2π.
        /// </summary>
        public void GetGuideError(double LSTRad, double JD, double RARadApp, double DecRadApp, int Tsign, double dRA, double dDec, ref double dThetaEnc, ref double dPhiEnc)
        {


            double ThetaEnc = 0, PhiEnc = 0; // encoder values with no offset
            ApparentToEnc(LSTRad, JD, RARadApp, DecRadApp, Tsign, ref ThetaEnc, ref PhiEnc);

            double ThetaEnc2 = 0, PhiEnc2 = 0; // encoder values with offset
            ApparentToEnc(LSTRad, JD, RARadApp + dRA, DecRadApp + dDec, Tsign, ref ThetaEnc2, ref PhiEnc2);

            dThetaEnc = ThetaEnc2 - ThetaEnc;
            dPhiEnc = PhiEnc2 - PhiEnc;
            // For example, a raw Phi difference of 6.27 across the 0/2π seam becomes 6.27 − 2π ≈
            // −0.013.
            if (dPhiEnc > Math.PI) dPhiEnc = dPhiEnc - 2 * Math.PI;
            if (dPhiEnc < (-Math.PI)) dPhiEnc = dPhiEnc + 2 * Math.PI;

        }

        /// <summary>
        /// Numerical Jacobian of encoder angles with respect to apparent Dec and RA, using
        /// one-sided differences with 1e-5 rad steps and the same Tsign branch for every
        /// evaluation.
        /// </summary>
        public void GetJacobian(double LSTRad, double JD, double RARadApp, double DecRadApp, int Tsign, ref double dThetaEnc_dDec, ref double dThetaEnc_dRA, ref double dPhiEnc_dDec, ref double dPhiEnc_dRA)
        {

            double ThetaEnc = 0, PhiEnc = 0, ThetaEnctickec = 0, PhiEnctickec = 0, ThetaEnctick = 0, PhiEnctick = 0;
            // Both steps are 1e-5 rad; smaller steps would let the 1e-6 convergence tolerance of
            // TtoThetaPhiwithErrors dominate the difference.
            var ticker = 0.00001; // [rad], used to calc numeric jacobian
            double tickec = 0.00001; // [rad], used to calc numeric jacobian

            ApparentToEnc(LSTRad, JD, RARadApp, DecRadApp, Tsign, ref ThetaEnc, ref PhiEnc);

            ApparentToEnc(LSTRad, JD, RARadApp, DecRadApp + tickec, Tsign, ref ThetaEnctickec, ref PhiEnctickec);

            dThetaEnc_dDec = (ThetaEnctickec - ThetaEnc) / tickec;
            // The Phi difference is wrapped before dividing, so a seam crossing gives a small
            // value rather than about 2π/1e-5.
            dPhiEnc_dDec = PhiEnctickec - PhiEnc;
            if (dPhiEnc_dDec > Math.PI) dPhiEnc_dDec = dPhiEnc_dDec - 2 * Math.PI;
            if (dPhiEnc_dDec < (-Math.PI)) dPhiEnc_dDec = dPhiEnc_dDec + 2 * Math.PI;
            dPhiEnc_dDec = dPhiEnc_dDec / tickec;

            // The RA step reuses the unshifted ThetaEnc and PhiEnc computed first as its base
            // point.
            ApparentToEnc(LSTRad, JD, RARadApp + ticker, DecRadApp, Tsign, ref ThetaEnctick, ref PhiEnctick);

            dThetaEnc_dRA = (ThetaEnctick - ThetaEnc) / ticker;
            dPhiEnc_dRA = PhiEnctick - PhiEnc;
            if (dPhiEnc_dRA > Math.PI) dPhiEnc_dRA = dPhiEnc_dRA - 2 * Math.PI;
            if (dPhiEnc_dRA < (-Math.PI)) dPhiEnc_dRA = dPhiEnc_dRA + 2 * Math.PI;
            dPhiEnc_dRA = dPhiEnc_dRA / ticker;

        }


        /// <summary>
        /// Angle between the direction the sky drifts across the field and the direction the Theta
        /// axis moves the pointing. Both directions are taken perpendicular to the line of sight
        /// and combined through atan2 into a signed angle in (−π, π].
        /// </summary>
        public double GetFieldAngle(double LSTRad, double JD, double RARadApp, double DecRadApp, int Tsign)
        {
            double GetFieldAngle, ThetaEnc = 0, PhiEnc = 0, LST, DelLST, DelEnc;
            Vect3 PTrue, Vx, VxD, VxDC, VyD;
            Vect3 POdd, PEven;

            // PTrue is the target direction in the ACT frame, the frame that EnctoTwithErrors
            // followed by TtoX also produces.
            PTrue = ACT.ApparentToX(RARadApp, DecRadApp, LSTRad, JD, Latitude, EnableRefraction, Temperature, Pressure);

            // The same ±0.1 sidereal second LST step as in GetTrackingRates, here used to find the
            // drift direction.
            DelLST = 0.1 * SiderealRate * (2 * Math.PI / (24 * 60 * 60));

            LST = LSTRad - DelLST;
            POdd = ACT.ApparentToX(RARadApp, DecRadApp, LST, JD, Latitude, EnableRefraction, Temperature, Pressure);

            LST = LSTRad + DelLST;
            PEven = ACT.ApparentToX(RARadApp, DecRadApp, LST, JD, Latitude, EnableRefraction, Temperature, Pressure);

            // The chord between the positions at the later and earlier LST points along the sky
            // drift; the cross product with PTrue then turns it 90° about the line of sight.
            Vx = MathLib.Subtract(PEven, POdd);
            MathLib.Normalize(ref Vx);
            VxD = MathLib.Vect3Cross(Vx, PTrue);

            // Encoders for the current position give the point about which the Theta axis is
            // moved.
            ApparentToEnc(LSTRad, JD, RARadApp, DecRadApp, Tsign, ref ThetaEnc, ref PhiEnc);
            // 1e-6 of a turn in radians: 0.000001 × 360° × π/180 ≈ 6.28e-6 rad.
            DelEnc = 0.000001 * 360 * Math.PI / 180;
            POdd = EnctoTwithErrors(ThetaEnc - DelEnc, PhiEnc);
            POdd = TtoX(POdd);
            PEven = EnctoTwithErrors(ThetaEnc + DelEnc, PhiEnc);
            PEven = TtoX(PEven);
            // The direction the pointing moves when only the Theta encoder changes, through the
            // full error model and TtoX.
            VyD = MathLib.Subtract(PEven, POdd);
            MathLib.Normalize(ref VyD);
            // VxDC lies in the field plane perpendicular to both; dotting with PTrue gives the
            // sine-like component and VyD·VxD the cosine-like one.
            VxDC = MathLib.Vect3Cross(VyD, VxD);

            double Y = MathLib.Dot(VyD, VxD);
            double X = MathLib.Dot(PTrue, VxDC);
            GetFieldAngle = Math.Atan2(X, Y);

            return GetFieldAngle;
        }

        /// <summary>
        /// Change in field angle per second, from GetFieldAngle at LST ∓ 0.1 sidereal second,
        /// wrapped into (−π, π] and divided by 0.2 s.
        /// </summary>
        public double GetFieldAngleRate(double LSTRad, double JD, double RARadApp, double DecRadApp, int Tsign)
        {
            double GetFieldAngleRate, FWest, FEast, Offset;
            Offset = 0.1 * SiderealRate * (2 * Math.PI / (24 * 60 * 60));
            double LSTWest = LSTRad - Offset;
            double LSTEast = LSTRad + Offset;
            FWest = GetFieldAngle(LSTWest, JD, RARadApp, DecRadApp, Tsign);
            FEast = GetFieldAngle(LSTEast, JD, RARadApp, DecRadApp, Tsign);

            // Wrapping keeps an angle passing ±π from giving a jump of about 2π/0.2.
            GetFieldAngleRate = FEast - FWest;
            if (GetFieldAngleRate > Math.PI)
                GetFieldAngleRate = GetFieldAngleRate - 2 * Math.PI;
            if (GetFieldAngleRate < (-Math.PI))
                GetFieldAngleRate = GetFieldAngleRate + 2 * Math.PI;
            GetFieldAngleRate = GetFieldAngleRate / 0.2;
            return GetFieldAngleRate;
        }

        /// <summary>
        /// Turns off groups 3..22 and leaves groups 1 and 2 (terms 5 and 6) unchanged. The effect
        /// appears at the next SetUsed, which Calibrate calls.
        /// </summary>
        public void DisableAllTerms()
        {
            int I;

            int t0 = Conversions.ToInteger(MaxEnables);
            for (I = 3; I <= t0; ++I) Enable[I] = false;
        }

        /// <summary>
        /// Turns on groups 3..22; groups 1 and 2 keep their state.
        /// </summary>
        public void EnableAllTerms()
        {
            int I;

            int t0 = Conversions.ToInteger(MaxEnables);
            for (I = 3; I <= t0; ++I) Enable[I] = true;
        }

        /// <summary>
        /// Enables groups 1–14 (terms 5–30) and disables 15–22 (terms 31–46).
        /// </summary>
        public void EnableTermsForEquatorial()
        {
            int I;

            int t0 = Conversions.ToInteger(MaxEnables);
            for (I = 1; I <= t0; ++I) Enable[I] = true;
            Enable[19] = false;
            Enable[20] = false;
            Enable[21] = false;
            Enable[22] = false;
            Enable[15] = false;
            Enable[16] = false;
            Enable[17] = false;
            Enable[18] = false;
        }

        /// <summary>
        /// Enables only groups 1, 2, 3, 4, 5, 10, 11, 14 and 15 and clears the rest. Through
        /// SetUsed these become terms 5, 6, 7–10, 11–12, 21–22, 23–24, 29–30 and 31–32.
        /// </summary>
        public void EnableTermsForAltAz()
        {
            int I;

            int t0 = Conversions.ToInteger(MaxEnables);
            for (I = 1; I <= t0; ++I) Enable[I] = false;
            Enable[1] = true;
            Enable[2] = true;
            Enable[3] = true;
            Enable[4] = true;
            Enable[5] = true;
            Enable[10] = true;
            Enable[14] = true;
            Enable[11] = true;
            Enable[15] = true;
        }

        /// <summary>
        /// Hands out the statistics from the last CalPointErrors run without recomputing them.
        /// </summary>
        public void GetErrors(ref double MaxErrSel, ref double RMSErrSel, ref double MaxErrAll, ref double RMSErrAll)
        {
            MaxErrSel = MaxErrorSelected;
            RMSErrSel = RMSErrorSelected;
            MaxErrAll = MaxErrorAll;
            RMSErrAll = RMSErrorAll;
        }

        /// <summary>
        /// Snapshot written by BinaryFormatter in SaveCalibration and read back in ReadCalibration.
        /// Mount is stored as its int value and cast back on load.
        /// </summary>
        [Serializable]
        public struct SaveType
        {
            public double ErrorNorth;
            public double ErrorWest;
            public double PhiEncOffset;
            public double ThetaEncOffset;
            public double Latitude;
            public double Longitude;
            public int Mount;
            public double PhiScaleFactor;
            public double ThetaScaleFactor;
            public bool PhiPosCW;
            public bool ThetaPosUp;
            public bool[] UseError;
            public double[] MountErrors;
            public bool EnableRefraction;
            public double Temperature;
            public double Pressure;
            public CalPointType[] CalPoint;
            public double NumCalPoints;
            public double MaxSensitivity;
            public bool[] Enable;
            public string FileName;
        }

        /// <summary>
        /// Serialization binder used in ReadCalibration. It resolves a requested type only if that
        /// type, or its array element type, is SaveType, CalPointType, string or a primitive.
        /// </summary>
        private sealed class CalibrationBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The lookup passes false for throwOnError, so a type that does not resolve yields
                // null and reaches the exception below.
                Type T = Type.GetType(typeName + ", " + assemblyName, false);
                if (T != null)
                {
                    Type E = T.IsArray ? T.GetElementType() : T;
                    if (E == typeof(SaveType) || E == typeof(CalPointType) || E == typeof(string) || E.IsPrimitive)
                        return T;
                }
                // Any other type aborts deserialization; ReadCalibration's catch turns this into a
                // message box.
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in calibration file");
            }
        }

        /// <summary>
        /// Scratch snapshot shared by SaveCalibration and ReadCalibration.
        /// </summary>
        private SaveType strSave;

        /// <summary>
        /// Copies the calibration state into strSave and writes it as one BinaryFormatter blob. The
        /// arrays are assigned by reference, so the snapshot shares them with the live instance.
        /// </summary>
        public void SaveCalibration(string FullFileName)
        {
            strSave.Enable = new bool[101];
            strSave.CalPoint = new CalPointType[1001];
            strSave.UseError = new bool[101];
            strSave.MountErrors = new double[101];

            strSave.ErrorNorth = ErrorNorth;
            strSave.ErrorWest = ErrorWest;
            strSave.PhiEncOffset = PhiEncOffset;
            strSave.ThetaEncOffset = ThetaEncOffset;
            strSave.Latitude = Latitude;
            strSave.Longitude = Longitude;
            strSave.Mount = (int)Mount;
            strSave.PhiScaleFactor = PhiScaleFactor;
            strSave.ThetaScaleFactor = ThetaScaleFactor;
            strSave.PhiPosCW = PhiPosCW;
            strSave.ThetaPosUp = ThetaPosUp;
            strSave.UseError = UseError;
            strSave.MountErrors = MountErrors;
            strSave.EnableRefraction = EnableRefraction;
            strSave.Temperature = Temperature;
            strSave.Pressure = Pressure;
            strSave.CalPoint = CalPoint;
            strSave.NumCalPoints = NumCalPoints;
            strSave.MaxSensitivity = MaxSensitivity;
            strSave.Enable = Enable;

            // The whole MemoryStream buffer is written with File.WriteAllBytes, which replaces any
            // existing file.
            var FormattedBinaryfmt = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            var SerializationStream = new System.IO.MemoryStream();
            FormattedBinaryfmt.Serialize(SerializationStream, strSave);
            File.WriteAllBytes(FullFileName, SerializationStream.GetBuffer());
        }

        /// <summary>
        /// Loads a SaveType blob through CalibrationBinder, copies every field back and refits with
        /// Calibrate. A missing file returns silently, and any failure shows a message box, so no
        /// exception reaches the caller.
        /// </summary>
        public void ReadCalibration(string FullFileName)
        {
            strSave.Enable = new bool[101];
            strSave.CalPoint = new CalPointType[1001];
            strSave.UseError = new bool[101];
            strSave.MountErrors = new double[101];

            // If the file is missing, the instance state stays as it was.
            if (!File.Exists(FullFileName)) return;

            try
            {
                var FormattedBinaryfmt = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The binder is attached before Deserialize, so the type check applies to every
                // object in the stream.
                FormattedBinaryfmt.Binder = new CalibrationBinder();
                var SerializationStream = File.ReadAllBytes(FullFileName);
                strSave = (SaveType)FormattedBinaryfmt.Deserialize(new System.IO.MemoryStream(SerializationStream));
                // Fields are assigned one by one after Deserialize returns, so a file that fails
                // to parse leaves the current calibration untouched.
                ErrorNorth = strSave.ErrorNorth;
                ErrorWest = strSave.ErrorWest;
                PhiEncOffset = strSave.PhiEncOffset;
                ThetaEncOffset = strSave.ThetaEncOffset;
                Latitude = strSave.Latitude;
                Longitude = strSave.Longitude;
                Mount = (MountType)strSave.Mount;
                PhiScaleFactor = strSave.PhiScaleFactor;
                ThetaScaleFactor = strSave.ThetaScaleFactor;
                PhiPosCW = strSave.PhiPosCW;
                ThetaPosUp = strSave.ThetaPosUp;
                UseError = strSave.UseError;
                MountErrors = strSave.MountErrors;
                EnableRefraction = strSave.EnableRefraction;
                Temperature = strSave.Temperature;
                Pressure = strSave.Pressure;
                CalPoint = strSave.CalPoint;
                NumCalPoints = strSave.NumCalPoints;
                MaxSensitivity = strSave.MaxSensitivity;
                Enable = strSave.Enable;

                // Calibrate clears and refits ErrorNorth, ErrorWest and both encoder offsets and
                // rewrites UseError, so the loaded values of those fields are replaced by a fit of
                // the loaded points.
                Calibrate();
            }
            catch (Exception exception1)
            {
                // Errors during loading or refitting end here; a failure inside Calibrate can
                // leave fields already replaced by the file's values.
                ProjectData.SetProjectError(exception1);
                var exception = exception1;

                Interaction.MsgBox("Unable to read the calibration file");
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Horizon profile as parallel azimuth and elevation arrays in degrees with N live entries;
        /// the arrays have one spare slot.
        /// </summary>
        public struct HorizonType
        {

            public double[] Az;
            public double[] El;

            public int N;
        }

        /// <summary>
        /// One pair of sphere points and their separation; MakeDistanceArray fills these and
        /// SortDistArray orders them by Dist.
        /// </summary>
        public struct DistType
        {
            public float Dist;
            public int Index1;
            public int Index2;
        }

        /// <summary>
        /// Per-point exclusion flags used by GenerateCalPoints, reallocated by ReadPoints.
        /// </summary>
        public static bool[] Removed = new bool[2001];

        /// <summary>
        /// Candidate directions, with X and Y taken as horizontal components and Z as up by
        /// GenerateCalPoints and RemovePointsBelowElevation.
        /// </summary>
        public static Vect3[] PointsOnSphere = new Vect3[2001];

        public static string Folder = @"C:\Users\Observer\Documents\Kepler";

        /// <summary>
        /// Count of live entries in PointsOnSphere; RemovePointsBelowElevation shrinks it.
        /// </summary>
        public static int NumPoints;

        /// <summary>
        /// Pair list and its used length, built by MakeDistanceArray and ordered by SortDistArray.
        /// </summary>
        private static DistType[] DistArray;
        private static int NumDistArray;
        public static HorizonType Horizon;

        /// <summary>
        /// Reads comma-separated azimuth,elevation lines into Horizon, up to 1001 entries. If the
        /// file is missing, Horizon gets N = 0 and one-element arrays. Extra columns after the
        /// second are ignored.
        /// </summary>
        public static void ReadHorizonFile(string FullFileName, ref HorizonType Horizon)
        {
            string[] Textline;
            string[] Comma = new[] { "," };
            double[] Az = new double[1001];
            double[] El = new double[1001];
            int Dim;
            StreamReader sr;
            int N = 0;
            string S;

            if (File.Exists(FullFileName))
            {
                sr = new StreamReader(FullFileName);
                do
                {
                    // ReadLine returns null at end of file; the null check skips that last pass
                    // and the loop condition then stops.
                    S = sr.ReadLine();
                    {
                        if (!Information.IsNothing(S))
                        {
                            Textline = S.Split(Comma, StringSplitOptions.None);
                            Dim = Textline.GetLength(0);
                            Az[N] = Conversions.ToDouble(Textline[0]);
                            El[N] = Conversions.ToDouble(Textline[1]);
                            N = N + 1;
                        }
                    }
                }
                while (S is object);

                sr.Close();
            }

            // The arrays are sized N+1, so even an empty horizon has valid one-element arrays.
            Horizon.Az = new double[N + 1];
            Horizon.El = new double[N + 1];
            Horizon.N = N;

            for (int I = 0; I <= N - 1; ++I)
            {
                Horizon.Az[I] = Az[I];
                Horizon.El[I] = El[I];
            }
        }

        /// <summary>
        /// Expands the horizon into ElArray[0..360], one elevation per integer degree. It
        /// interpolates linearly between consecutive points, which are taken to be in increasing
        /// azimuth, and wraps the last segment back to the first point.
        /// </summary>
        public static void InterpolateHorizon(ref HorizonType Horizon, ref double[] ElArray)
        {
            int I, J, N;
            double Az0, Az1, El0, El1, El;

            ElArray = new double[360 + 1];

            // No points means a flat horizon at 0°; one point gives that elevation all the way
            // round.
            if (Horizon.N == 0)
            {
                for (I = 0; I <= 360; ++I)
                    ElArray[I] = 0.0d;
            }
            else if (Horizon.N == 1)
            {
                for (I = 0; I <= 360; ++I)
                    ElArray[I] = Horizon.El[0];
            }
            else
            {
                // Each segment fills the whole degrees from ceil(Az0) to floor(Az1); for 10.4→20.7
                // that is degrees 11 to 20.
                for (N = 0; N <= Horizon.N - 1; ++N)
                {
                    Az0 = Horizon.Az[N];
                    El0 = Horizon.El[N];
                    // Azimuths are expected within 0..360 so that these indices stay inside
                    // ElArray.
                    I = Conversions.ToInteger(Math.Ceiling(Az0));
                    if (N < Horizon.N - 1)
                    {
                        Az1 = Horizon.Az[N + 1];
                        J = Conversions.ToInteger(Math.Floor(Az1));
                        El1 = Horizon.El[N + 1];
                        // A segment with Az1 ≤ Az0 would divide by zero or a negative span, so it
                        // uses the mean of the two elevations instead.
                        for (int R = I, t = J; R <= t; ++R)
                        {
                            if (Az1 > Az0)
                                ElArray[R] = El0 + (El1 - El0) * (R - Az0) / (Az1 - Az0);
                            else
                                ElArray[R] = (El0 + El1) / 2.0d;
                        }
                    }
                    else
                    {
                        // The closing segment goes to the first point plus 360. For example, with
                        // the last point (350°, 10) and the first (10°, 20), R runs 350..370; R =
                        // 360 gives 15 at indices 360 and 0, and R = 365 gives 17.5 at index 5.
                        Az1 = Horizon.Az[0] + 360.0d;
                        J = Conversions.ToInteger(Math.Floor(Az1));
                        El1 = Horizon.El[0];
                        for (int R = I, t = J; R <= t; ++R)
                        {
                            if (Az1 > Az0)
                                El = El0 + (El1 - El0) * (R - Az0) / (Az1 - Az0);
                            else
                                El = (El0 + El1) / 2.0d;
                            // Indices above 360 fold back by 360; the value at 360 is also copied
                            // to 0 so that both ends of the array agree.
                            if (R <= 360)
                                ElArray[R] = El;
                            else
                                ElArray[R - 360] = El;
                            if (R == 360)
                                ElArray[0] = El;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks unwanted sphere points in Removed, then thins the rest toward NumCal by walking
        /// the sorted pair list from the closest pair and dropping one point of each pair whose two
        /// points both remain. It relies on MakeDistanceArray and SortDistArray having run on the
        /// current PointsOnSphere.
        /// </summary>
        public static void GenerateCalPoints(ref HorizonType Horizon, int NumCal)
        {
            int I, J, T = 0, Ndelt = 0, K;
            bool Found;
            double Dmin, Dx, X, Y, Z, D, Az, El;
	        int ijk;

		    double[] ElArr = new double[360 + 1];
            // ElArr is replaced by InterpolateHorizon's own 361-element array.
            InterpolateHorizon(ref Horizon, ref ElArr);
            int t0 = NumPoints - 1;
            for (K = 0; K <= t0; ++K)
                {
                    X = PointsOnSphere[K].X;
                    Y = PointsOnSphere[K].Y;
                    Z = PointsOnSphere[K].Z;
                    Dmin = Math.Sqrt(Math.Pow(X, 2) + Math.Pow(Y, 2));
                    Dx = Math.Atan2(Dmin, Z);
                    El = MathLib.RadToDeg(Math.Atan2(Z, Dmin));
                    Az = MathLib.RadToDeg(Math.Atan2(Y, X));
                    if (Az < 0)
                        Az = Az + 360;
                    // Azimuth is rounded to the nearest degree to index the horizon table; 359.6
                    // rounds to 360, which maps to 0.
                    ijk = Conversions.ToInteger(Math.Round(Az));
                    if (ijk == 360)
                        ijk = 0;
                    // Points less than 2° above the local horizon are excluded.
                    if (El < ElArr[ijk] + 2.0d)
                        Removed[K] = true;
                    // Points above 75° elevation are excluded, as are points within 5° of azimuth
                    // 0/360 or 180.
                    if (El > 75)
                        Removed[K] = true;
                    if (Math.Abs(Az) < 5.0d)
                        Removed[K] = true;
                    if (Math.Abs(Az - 180) < 5.0d)
                        Removed[K] = true;
                    if (Math.Abs(Az - 360) < 5.0d)
                        Removed[K] = true;
                }

            t0 = NumPoints - 1;
            for (J = 0; J <= t0; ++J)
                if (!Removed[J])
                    T += 1;

            // This stops once NumCal or fewer points remain or the pair list is used up; T holds
            // the current number of points not removed.
            while (T > NumCal && Ndelt < NumDistArray)
            {
                Found = false;
                while (!Found)
                {
                    // Pairs come shortest first, so each removal breaks the tightest remaining
                    // cluster; Index1 is the higher-numbered point of the pair.
                    I = DistArray[Ndelt].Index1;
                    J = DistArray[Ndelt].Index2;
                    Dmin = DistArray[Ndelt].Dist;
                    // A pair in which either point is already gone is skipped, so each removal
                    // lowers the count by exactly one.
                    if (!Removed[I] && !Removed[J])
                    {
                        Removed[I] = true;
                        Found = true;
                        T -= 1;
                    }

                    Ndelt += 1;
                }
            }

            int t1 = NumPoints - 1;
            for (K = 0; K <= t1; ++K)
                if (!Removed[K])
                {
                    X = PointsOnSphere[K].X;
                    Y = PointsOnSphere[K].Y;
                    Z = PointsOnSphere[K].Z;
                    Dmin = Math.Sqrt(Math.Pow(X, 2) + Math.Pow(Y, 2));
                    Dx = Math.Atan2(Dmin, Z);
                    El = MathLib.RadToDeg(Math.Atan2(Z, Dmin));
                }
            Dmin = 1E+30d;
            int t2 = NumPoints - 1;
            for (J = 0; J <= t2; ++J)
            {
                if (!Removed[J])
                {
                    int t3 = NumPoints - 1;
                    for (K = 0; K <= t3; ++K)
                    {
                        if (!Removed[K])
                        {
                            if (J != K)
                            {
                                D = MathLib.Vect3Dist(PointsOnSphere[J], PointsOnSphere[K]);
                                Dmin = Math.Min(Dmin, D);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Comb sort of DistArray by ascending Dist. The gap starts at (n−1)/2 and shrinks by 1.3
        /// with truncation. For 100 pairs the gaps are 49, 37, 28, 21, 16, 12, 9, 6, 4, 3, 2, 1.
        /// With a single pair the gap starts at 0 and nothing moves.
        /// </summary>
        public static void SortDistArray()
        {
            long I, J;
            DistType Z;
            // Conversion.Int truncates, so the gap reaches 1 and the next step ends the loop at 0.
            for (long N = (NumDistArray - 1) / 2L; N != 0L; N = (long)Conversion.Int(N / 1.3d))
            {
                for (J = N; J <= NumDistArray - 1; ++J)
                {
                    I = J - N;
                    if (DistArray[(int)I].Dist > DistArray[(int)J].Dist)
                    {
                        Z = DistArray[(int)I];
                        DistArray[(int)I] = DistArray[(int)J];
                        DistArray[(int)J] = Z;
                        // At gap 1, after a swap J is set to I−1, and ++J then compares the
                        // swapped element with its new left neighbour, so the element moves back
                        // until it is in place and the last pass leaves the array sorted.
                        if (N == 1L)
                        {
                            if (I > 0L)
                                J = I - 1L;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists every unordered pair of points with its distance, NumPoints·(NumPoints−1)/2
        /// entries. For 4 points the order is (1,0), (2,0), (2,1), (3,0), (3,1), (3,2).
        /// </summary>
        public static void MakeDistanceArray()
        {
            int I, J, K, N;

            // For 500 points this gives 124,750 pairs, and the product grows with the square of
            // the count.
            N = NumPoints * (NumPoints - 1) / 2;
            DistArray = new DistType[N + 1];
            K = 0;
            int t1 = NumPoints - 1;
            // Index1 is always greater than Index2 because the inner loop only runs below I.
            for (I = 1; I <= t1; ++I)
            {
                int t2 = I - 1;
                for (J = 0; J <= t2; ++J)
                {
                    DistArray[K].Dist = (float)MathLib.Vect3Dist(PointsOnSphere[I], PointsOnSphere[J]);
                    DistArray[K].Index1 = I;
                    DistArray[K].Index2 = J;
                    K += 1;
                }
            }

            NumDistArray = K;
        }

        /// <summary>
        /// Keeps, in place and in their original order, only points whose Z is at least
        /// sin(elevation). Elevation is in degrees and the points are treated as unit vectors.
        /// </summary>
        public static void RemovePointsBelowElevation(double Elevation)
        {
            int I, N;
            double ZLim;

            // For example, 10° gives ZLim = sin(0.1745) ≈ 0.1736.
            ZLim = Math.Sin(Elevation / 180d * Math.PI);
            N = 0;
            int t0 = NumPoints - 1;
            // N trails I, so copying down never overwrites a point that has not been checked yet.
            for (I = 0; I <= t0; ++I)
                if (PointsOnSphere[I].Z >= ZLim)
                {
                    PointsOnSphere[N] = PointsOnSphere[I];
                    N += 1;
                }

            NumPoints = N;
        }

        /// <summary>
        /// Loads x,y,z lines into a buffer of 5001 entries. It then resizes PointsOnSphere and
        /// resets Removed to the loaded count, so earlier removal flags are discarded.
        /// </summary>
        public static void ReadPoints(string FullFileName)
        {
            string[] Textline;
            string[] Comma = new[] { "," };
            int Dim;
            Vect3[] C = new Vect3[5001];
            var sr = new StreamReader(FullFileName);
            string S;
            int I = 0;
            do
            {
                // A null line ends the file: the null check skips it and the loop condition stops.
                S = sr.ReadLine();
                {
                    if (!Information.IsNothing(S))
                    {
                        Textline = S.Split(Comma, StringSplitOptions.None);
                        Dim = Textline.GetLength(0);
                        C[I].X = Conversions.ToDouble(Textline[0]);
                        C[I].Y = Conversions.ToDouble(Textline[1]);
                        C[I].Z = Conversions.ToDouble(Textline[2]);
                        I += 1;
                    }
                }
            }
            while (!(S == null));
            NumPoints = I;
            sr.Close();
            // Both arrays get one spare slot beyond NumPoints.
            PointsOnSphere = new Vect3[NumPoints + 1];
            Removed = new bool[NumPoints + 1];

            for (I = 0; I <= NumPoints - 1; ++I)
                PointsOnSphere[I] = C[I];
        }

        /// <summary>
        /// The sequence matters: the distance pairs must be built after the elevation filter, so
        /// that their indices refer to the compacted PointsOnSphere, and sorted before
        /// GenerateCalPoints walks them.
        /// </summary>
        public static void MakeCalPoints(double ElevationLimit, int NumCalPoints)
        {
            string FullFileName;

            // The points file is read from Folder under a fixed name.
            FullFileName = Folder + "\\" + "Points.dat";
            ReadPoints(FullFileName);
            RemovePointsBelowElevation(ElevationLimit);
            MakeDistanceArray();
            SortDistArray();
            GenerateCalPoints(ref Horizon, NumCalPoints);
        }

    }

}
