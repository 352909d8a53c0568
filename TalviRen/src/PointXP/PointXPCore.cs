/*
 * Converts between J2000 or apparent RA/Dec, a horizon-frame unit vector, a mount-frame vector and
 * raw encoder counts, and fits a pointing model to calibration points so these conversions take in
 * the mount's errors. The sky-to-encoder path runs CtoX or AppToX (precession through ValleRa.ACT,
 * then refraction), then XtoT (removing the polar and alignment tilts), then TtoThetaPhiwithErrors
 * (iteratively removing the fitted error terms), then ThetaPhitoEnc. The encoder-to-sky path runs
 * EnctoThetaPhi, EnctoTwithErrors, TtoX, then XtoC or XtoApp. Every conversion reads the shared
 * public fields ErrorNorth, ErrorWest, both encoder offsets, MountErrors and UseError, so
 * Calibrate changes all later results, while the per-point residuals change only when
 * CalPointErrors runs. CalPoints is addressed from 1 with a null at index 0, and every point loop
 * runs to NumCalPoints rather than the list's count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalviRen.PointXP
{
    public class PointXPCore
    {
        public const double DToR = 0.0174532925; // Degrees to radians conversion factor
        /// <summary>
        /// Every wrap, half-turn and degree conversion in this class uses this value rather than
        /// Math.PI, including the 2*Pi wraps of phi and RA.
        /// </summary>
        private const double Pi = 3.141592654;
        /// <summary>
        /// Index 0 always holds null, so real points sit at 1..NumCalPoints; the constructor and
        /// ClearCalPoints both restore that slot.
        /// </summary>
        public List<CalPoint> CalPoints = new List<CalPoint>();
        /// <summary>
        /// Bound of every point loop here, kept apart from CalPoints.Count; RemoveCalPoint and
        /// ClearCalPoints update it, and code that adds a point must raise it too or the point is
        /// never read.
        /// </summary>
        public int NumCalPoints;
        /// <summary>
        /// Written by CalPointErrors as the count of points with Used set, and zeroed by
        /// ClearCalPoints.
        /// </summary>
        public int NumPointsUsed;
        public string DirPath = @"C:\";
        public string FullFileName = "";
        /// <summary>
        /// MaxErrorRad and RMSErrorRad are the largest and root-mean-square DistErrRad over used
        /// points; the two All fields below cover every point. CalPointErrors sets all four.
        /// </summary>
        public double MaxErrorRad;
        public double RMSErrorRad;
        public double MaxErrorAllRad;
        public double RMSErrorAllRad;
        public string Version = "PointXP 6.00";
        /// <summary>
        /// When IsAltAz is false, or a custom polar altitude is on, TtoX and XtoT tilt the first
        /// axis away from the zenith; GetTsignFromRA can return -1 only when IsAltAz is false and
        /// IsGEM is true.
        /// </summary>
        public bool IsAltAz = true;
        public bool IsGEM = false;
        /// <summary>
        /// When true, phi counts run against the phi angle (dirsign -1 in the encoder conversions),
        /// and Calibrate adds the phi correction to PhiEncOffset instead of subtracting it.
        /// </summary>
        public bool PhiPosCW = true;
        /// <summary>
        /// With these defaults and a scale factor of 1, encoder counts equal radians.
        /// </summary>
        public double PhiCountsPerRev = 2 * Pi;
        public double PhiScaleFactor = 1d;
        /// <summary>
        /// When true, the theta encoder reads 90 degrees minus theta (an altitude-like reading);
        /// otherwise it reads theta itself.
        /// </summary>
        public bool ThetaPosUp = true;
        public double ThetaCountsPerRev = 2 * Pi;
        public double ThetaScaleFactor = 1d;
        /// <summary>
        /// Refract scales its correction by Pressure/1010 and 283/(273+Temperature), so the factor
        /// is exactly 1 at 1010 and 10 degrees, and about 1.008 at these defaults.
        /// </summary>
        public double Temperature = 16d;
        public double Pressure = 1018d;
        public bool EnableRefraction = true;
        /// <summary>
        /// Alignment tilts in radians: TtoX turns by ErrorNorth about Y and then by ErrorWest about
        /// X. Calibrate builds them up from MountErrors[3] and MountErrors[4].
        /// </summary>
        public double ErrorNorth = 0d;
        public double ErrorWest = 0d;
        /// <summary>
        /// Both offsets are in encoder counts and are added after the angle has been scaled in
        /// ThetaPhitoEnc.
        /// </summary>
        public double ThetaEncOffset = 0d;
        public double PhiEncOffset = 0d;
        public int Year;
        public int Month;
        public int Day;
        public int Hour;
        public int Minute;
        public double Second;
        /// <summary>
        /// Degrees; it gives the colatitude used in all four sky-frame conversions, and the
        /// first-axis altitude of a tilted mount unless a custom one is set.
        /// </summary>
        public double Latitude = 33.50d;
        public double Longitude = -118d;
        /// <summary>
        /// PartialDerivatives fills columns 1 through 46, one per error term, and every term loop
        /// runs from 1 to this value.
        /// </summary>
        public int MaxErrorTerms = 46;
        /// <summary>
        /// Term switches indexed 1..MaxErrorTerms and rewritten by SetUsed; only terms switched on
        /// enter the fit and the conversions.
        /// </summary>
        public bool[] UseError = new bool[1000];
        /// <summary>
        /// Fitted coefficients by term index. Terms 1-4 are the phi and theta offsets and the two
        /// tilts; during Calibrate's loop they hold increments that are folded into the offset and
        /// tilt fields.
        /// </summary>
        public double[] MountErrors = new double[1000];
        /// <summary>
        /// Largest absolute entry of the inverted normal matrix from the last fit; Calibrate
        /// shrinks the model until it is no more than MaxSensitivity.
        /// </summary>
        public double Instability = 0d;
        public double MaxSensitivity = 300d;
        /// <summary>
        /// Switch i from 3 up to this value gates terms 2i+1 and 2i+2, so 22 reaches terms 45 and
        /// 46, the last that PartialDerivatives fills.
        /// </summary>
        public int MaxEnables = 22;
        /// <summary>
        /// Harmonic switches 1..MaxEnables; switches 1 and 2 each gate one term (5 and 6), the rest
        /// gate pairs.
        /// </summary>
        public bool[] Enable = new bool[1000];
        public bool DST = false;
        public double TimeZone = -8d;
        public string PW = "HQB673278";
        public string PWReceived;
        public long NumAA = 20L;
        public int AAOrder = 0;
        public string HorizonFileName = "";

        public PointXPCore()
        {
            // Reserves index 0 so that the first real point lands at index 1.
            CalPoints.Add(null);
        }

        #region Math Utilities

        public static double Sin(double x) => Math.Sin(x);
        public static double Cos(double x) => Math.Cos(x);
        public static double Tan(double x) => Math.Tan(x);
        public static double Atan2(double y, double x) => Math.Atan2(y, x);
        public static double Sqr(double x) => Math.Sqrt(x);

        #endregion

        /// <summary>
        /// True only when PWReceived holds exactly the same string as PW; while PWReceived is still
        /// null it is false.
        /// </summary>
        public bool Active => PW == PWReceived;

        /// <summary>
        /// An alt-az style mount whose first axis is tilted up to CustomPolarAltitudeDegs (in the
        /// meridian) instead of the zenith or the pole.
        /// </summary>
        public bool UseCustomPolarAltitude;
        /// <summary>
        /// Degrees; read only while UseCustomPolarAltitude is set.
        /// </summary>
        public double CustomPolarAltitudeDegs;

        /// <summary>Altitude of the first axis for a tilted mount: the custom one, else the latitude.</summary>
        private double PolarAltitudeDegs => UseCustomPolarAltitude ? CustomPolarAltitudeDegs : Latitude;

        /// <summary>
        /// The phi encoder offset (radians of phi) that a cleared model and each calibration start
        /// from; a German mount that counts phi from the other side uses pi.
        /// </summary>
        public double PhiEncDefaultOffset;

        /// <summary>
        /// Radians to counts. For example, PhiEncDefaultOffset = pi with 4000 counts per turn and
        /// scale 1 gives 2000 counts; with the default 2*Pi counts it gives pi.
        /// </summary>
        private double PhiEncDefaultOffsetCounts => PhiEncDefaultOffset * PhiCountsPerRev * PhiScaleFactor / (2d * Pi);

        /// <summary>Raised when points are removed, enabled, disabled, cleared or rotated.</summary>
        public event EventHandler ModelChanged;
        /// <summary>
        /// Depth of nested SuspendModelChanged calls.
        /// </summary>
        private int _modelChangedSuspendCount;
        /// <summary>
        /// Set when a change happens while suspended, so that the outermost resume can raise a
        /// single event.
        /// </summary>
        private bool _modelChangedPending;

        /// <summary>
        /// Lazy, so each enumeration reflects the current list and NumCalPoints; Skip(1) drops the
        /// null slot.
        /// </summary>
        public IEnumerable<CalPoint> AllPoints => CalPoints.Skip(1).Take(NumCalPoints);

        /// <summary>Holds ModelChanged back (nested) until ResumeModelChanged.</summary>
        public void SuspendModelChanged()
        {
            _modelChangedSuspendCount++;
        }

        /// <summary>Raises one ModelChanged for the changes made while suspended, unless discardPending.</summary>
        public void ResumeModelChanged(bool discardPending)
        {
            // The guard keeps extra resume calls from driving the count negative.
            if (_modelChangedSuspendCount > 0)
                _modelChangedSuspendCount--;
            // Only the outermost resume acts, and only if a change was recorded; discardPending
            // still clears the flag, so a dropped change is not raised later.
            if (_modelChangedSuspendCount == 0 && _modelChangedPending)
            {
                _modelChangedPending = false;
                if (!discardPending)
                    OnModelChanged();
            }
        }

        private void OnModelChanged()
        {
            // While suspended, the event is recorded instead of raised.
            if (_modelChangedSuspendCount > 0)
                _modelChangedPending = true;
            else
                ModelChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Removes the point at the 1-based index; later points move down by one.</summary>
        public void RemoveCalPoint(int index1Based)
        {
            // Index 0 is the null slot and cannot be removed.
            if (index1Based < 1 || index1Based > NumCalPoints)
                throw new IndexOutOfRangeException("Index must be between 1 and " + NumCalPoints);
            // Because slot 0 stays in place, list positions and 1-based indexes stay aligned after
            // the shift.
            CalPoints.RemoveAt(index1Based);
            NumCalPoints--;
            OnModelChanged();
        }

        /// <summary>Includes the point at the 1-based index in the fit, or leaves it out.</summary>
        public void UseCalPoint(int index1Based, bool used)
        {
            if (index1Based < 1 || index1Based > NumCalPoints)
                throw new IndexOutOfRangeException("Index must be between 1 and " + NumCalPoints);
            // No fit is rerun here; MountErrors and the offsets keep their old values until
            // Calibrate runs.
            CalPoints[index1Based].Used = used;
            OnModelChanged();
        }

        /// <summary>Removes every point and the fitted terms, offsets and tilts.</summary>
        public void ClearCalPoints()
        {
            CalPoints.Clear();
            CalPoints.Add(null);
            NumCalPoints = 0;
            NumPointsUsed = 0;
            // UseError and Enable are kept, so the next Calibrate uses the same term choice.
            Array.Clear(MountErrors, 0, MountErrors.Length);
            ErrorNorth = ErrorWest = ThetaEncOffset = 0d;
            // Set to the default count, not zero, so a cleared model matches the state Calibrate
            // starts from.
            PhiEncOffset = PhiEncDefaultOffsetCounts;
            OnModelChanged();
        }

        /// <summary>Whether harmonic switch i (1..MaxEnables) is on.</summary>
        public bool IsParamEnabled(int i)
        {
            return Enable[i];
        }

        /// <summary>
        /// The polar axis misalignment the fit found, as small rotations (radians): about X (the
        /// north horizon axis, an azimuth error), about Y (an altitude error) and about the polar
        /// axis (the phi offset beyond its default).
        /// </summary>
        public void GetEquatorialPolarAlignmentAdjustments(out double offsetXRadians, out double offsetYRadians, out double offsetZRadians)
        {
            offsetXRadians = ErrorWest;
            offsetYRadians = ErrorNorth;
            // Counts back to radians. For example, PhiEncOffset 2000.5 with a 2000-count default
            // and 4000 counts per turn gives 0.5 * 2pi / 4000, about 0.000785 rad.
            offsetZRadians = (PhiEncOffset - PhiEncDefaultOffsetCounts) * 2d * Pi / (PhiCountsPerRev * PhiScaleFactor);
        }

        /// <summary>
        /// Moves each point's RA/Dec to where it would be seen if the polar axis had no tilt, and
        /// clears the tilts: the model then points as a perfectly aligned mount would, so centring a
        /// star with the alignment knobs removes the misalignment.
        /// </summary>
        public void RotateCalPointRaDecsToPolarAlignEquatorial()
        {
            // The fitted tilts are saved because the loop writes the fields: XtoT must see them,
            // and the following TtoX must see zero.
            double north = ErrorNorth, west = ErrorWest;
            for (int i = 1; i <= NumCalPoints; i++)
            {
                CalPoint cp = CalPoints[i];
                ErrorNorth = north;
                ErrorWest = west;
                // T is where the mount's axes point for this star while the fitted tilts are in
                // place.
                Vect3 T = XtoT(CtoX(cp.RA, cp.Dec, cp.LSTMark, cp.JDMark));
                ErrorNorth = ErrorWest = 0d;
                // TtoX with zero tilts gives the sky direction that an aligned mount would see at
                // the same axis angles; XtoC writes its RA/Dec back into the stored point. Points
                // are rotated whether or not they are used.
                XtoC(TtoX(T), cp.LSTMark, cp.JDMark, out cp.RA, out cp.Dec);
            }
            // Encoder offsets and MountErrors are kept; only the tilts are cleared.
            ErrorNorth = ErrorWest = 0d;
            OnModelChanged();
        }

        /// <summary>
        /// Theta is the angle from +Z (0..pi) and Phi the angle from +X toward +Y in [0, 2pi). A
        /// negative Tsign gives the other axis solution for the same vector: for P = (0,1,0), Tsign
        /// 1 gives Theta pi/2 and Phi pi/2, while Tsign -1 gives Theta -pi/2 and Phi 3pi/2.
        /// </summary>
        public void RecttoSpherical(Vect3 P, int Tsign, out double Theta, out double Phi)
        {
            double R2 = Math.Sqrt(P.X * P.X + P.Y * P.Y);
            Phi = Math.Atan2(P.Y, P.X);
            if (Phi < 0d)
                Phi += 2 * Pi;
            Theta = Math.Atan2(R2, P.Z);
            if (Tsign < 0)
            {
                Theta = -Theta;
                // A negative theta with phi turned by half a turn reaches the same direction,
                // since sin(-t)cos(p+pi) = sin(t)cos(p).
                Phi += Pi;
                if (Phi > 2 * Pi)
                    Phi -= 2 * Pi;
            }
        }

        /// <summary>
        /// The inverse of RecttoSpherical for any sign of Theta; the normalize only removes
        /// rounding drift.
        /// </summary>
        public Vect3 SphericaltoRect(double Theta, double Phi)
        {
            Vect3 result = new Vect3()
            {
                X = Math.Cos(Phi) * Math.Sin(Theta),
                Y = Math.Sin(Phi) * Math.Sin(Theta),
                Z = Math.Cos(Theta)
            };
            result.Normalize();
            return result;
        }

        /// <summary>
        /// The rotation order is ErrorNorth about Y, then ErrorWest about X, then the polar tilt.
        /// XtoT applies the same three with negated angles in reverse order, and the two must stay
        /// mirror images for round trips to close.
        /// </summary>
        public Vect3 TtoX(Vect3 T)
        {
            Vect3 aa = new Vect3(T);
            aa.RotAboutY(ErrorNorth);
            aa.RotAboutX(ErrorWest);
            if (!IsAltAz || UseCustomPolarAltitude)
            {
                // The first axis is tilted from the zenith by 90 degrees minus its altitude; at
                // the default latitude 33.5 that is 56.5 degrees, about 0.986 rad.
                double d = (Pi / 2d) - PolarAltitudeDegs * (Pi / 180d);
                aa.RotAboutY(d);
            }
            return aa;
        }

        public Vect3 XtoT(Vect3 P)
        {
            Vect3 R = new Vect3(P);
            if (!IsAltAz || UseCustomPolarAltitude)
            {
                double d = (Pi / 2d) - PolarAltitudeDegs * (Pi / 180d);
                R.RotAboutY(-d);
            }
            R.RotAboutX(-ErrorWest);
            R.RotAboutY(-ErrorNorth);
            return R;
        }

        /// <summary>
        /// Precesses the J2000 position to the date JDMark, then builds the horizon unit vector
        /// from the hour angle LSTMark - RA and the colatitude. Dec = 90 degrees gives (sin colat,
        /// 0, cos colat), so +X points to the pole's azimuth and the pole sits at zenith distance
        /// 90 - latitude. All angles are radians.
        /// </summary>
        public Vect3 CtoX(double RARad2000, double DecRad2000, double LSTMark, double JDMark)
        {
            double Lat, DecPole, dDec, Tsid;
            double RA = 0, Dec = 0;
            Vect3 Result = new Vect3();
            double JD2000 = ValleRa.ACT.JulianDay(2000d);
            ValleRa.ACT.FromJ2000ToJD(JDMark, RARad2000, DecRad2000, ref RA, ref Dec);
            Lat = Latitude * DToR;
            DecPole = (Pi / 2d) - Lat;
            dDec = (Pi / 2d) - Dec;
            // Hour angle of the star; dRA turns it by a quarter turn so that hour angle zero falls
            // in the +X/+Z plane.
            Tsid = LSTMark - RA;
            double dRA = -(Pi / 2d + Tsid);

            Result.Y = -Cos(dRA) * Sin(dDec);
            Result.X = Sin(dRA) * Sin(dDec) * Cos(DecPole) + Cos(dDec) * Sin(DecPole);
            Result.Z = Cos(dDec) * Cos(DecPole) - Sin(dRA) * Sin(dDec) * Sin(DecPole);
            Result.Normalize();

            // Apply atmospheric refraction
            RecttoSpherical(Result, 1, out double Theta, out double Phi);
            // True zenith distance becomes apparent (raised) zenith distance before the vector is
            // rebuilt with the same phi.
            Refract(ref Theta, true);
            return SphericaltoRect(Theta, Phi);
        }

        /// <summary>
        /// Same construction as CtoX but without precession, for a position already in the equator
        /// of the date.
        /// </summary>
        public Vect3 AppToX(double RARadApp, double DecRadApp, double LSTMark, double JDMark)
        {
            double Lat, DecPole, dDec, Tsid;
            Vect3 Result = new Vect3();
            Lat = Latitude * DToR;
            DecPole = (Pi / 2d) - Lat;
            dDec = (Pi / 2d) - DecRadApp;
            Tsid = LSTMark - RARadApp;
            double dRA = -(Pi / 2d + Tsid);

            Result.Y = -Cos(dRA) * Sin(dDec);
            Result.X = Sin(dRA) * Sin(dDec) * Cos(DecPole) + Cos(dDec) * Sin(DecPole);
            Result.Z = Cos(dDec) * Cos(DecPole) - Sin(dRA) * Sin(dDec) * Sin(DecPole);
            Result.Normalize();

            // Apply atmospheric refraction
            RecttoSpherical(Result, 1, out double Theta, out double Phi);
            Refract(ref Theta, true);
            return SphericaltoRect(Theta, Phi);
        }

        /// <summary>
        /// Reverses CtoX: removes refraction, turns about Y by the colatitude into an equatorial
        /// frame, reads Dec from the height above the equator plane and hour angle from atan2(-y,
        /// -x), then adds LSTMark and precesses back to J2000.
        /// </summary>
        public void XtoC(Vect3 R, double LSTMark, double JDMark, out double RARad2000, out double DecRad2000)
        {
            Vect3 R2;
            double DecPole = (Pi / 2d) - Latitude * (Pi / 180);
            double RARad, TrueRARad;

            // Remove atmospheric refraction
            RecttoSpherical(R, 1, out double Theta, out double Phi);
            // Apparent zenith distance becomes the true one before the frame rotation.
            Refract(ref Theta, false);
            R2 = SphericaltoRect(Theta, Phi);

            double x1 = R2.X;
            double y1 = R2.Y;
            double z1 = R2.Z;
            double x2 = x1 * Cos(DecPole) - z1 * Sin(DecPole);
            double y2 = y1;
            double z2 = x1 * Sin(DecPole) + z1 * Cos(DecPole);

            double length = Sqr(x2 * x2 + y2 * y2 + z2 * z2);
            // A zero vector is left unscaled rather than divided by zero.
            if (length > 0d)
            {
                x2 /= length;
                y2 /= length;
                z2 /= length;
            }

            double LHAParallel = Sqr(x2 * x2 + y2 * y2);
            double DecTrueRad = Atan2(z2, LHAParallel);
            RARad = Atan2(-y2, -x2);
            TrueRARad = LSTMark + RARad;
            // The sum is brought back into range by at most one turn in each direction.
            if (TrueRARad > 2 * Pi)
                TrueRARad -= 2 * Pi;
            if (TrueRARad < 0d)
                TrueRARad += 2 * Pi;

            // The out parameters must be assigned before they can be passed by ref.
            RARad2000 = DecRad2000 = 0;
            ValleRa.ACT.FromJDToJ2000(JDMark, TrueRARad, DecTrueRad, ref RARad2000, ref DecRad2000);
        }

        /// <summary>
        /// Same as XtoC but it stops at date-of-observation coordinates, with no precession.
        /// </summary>
        public void XtoApp(Vect3 R, double LSTMark, double JDMark, out double RARadApp, out double DecRadApp)
        {
            Vect3 R2;
            double DecPole = (Pi / 2d) - Latitude * (Pi / 180);
            double RARad;

            // Remove atmospheric refraction
            RecttoSpherical(R, 1, out double Theta, out double Phi);
            Refract(ref Theta, false);
            R2 = SphericaltoRect(Theta, Phi);

            double x1 = R2.X;
            double y1 = R2.Y;
            double z1 = R2.Z;
            double x2 = x1 * Cos(DecPole) - z1 * Sin(DecPole);
            double y2 = y1;
            double z2 = x1 * Sin(DecPole) + z1 * Cos(DecPole);

            double length = Sqr(x2 * x2 + y2 * y2 + z2 * z2);
            if (length > 0d)
            {
                x2 /= length;
                y2 /= length;
                z2 /= length;
            }

            double LHAParallel = Sqr(x2 * x2 + y2 * y2);
            DecRadApp = Atan2(z2, LHAParallel);
            RARad = Atan2(-y2, -x2);
            RARadApp = LSTMark + RARad;
            if (RARadApp > 2 * Pi)
                RARadApp = RARadApp - 2 * Pi;
            if (RARadApp < 0d)
                RARadApp = RARadApp + 2 * Pi;
        }

        /// <summary>
        /// Full goto path for a catalog star; Tsign chooses which of the two axis solutions is
        /// returned, which matters for a German mount.
        /// </summary>
        public void CtoEnc(double LSTMark, double JDMark, double RARad2000, double DecRad2000, int Tsign, out double ThetaEnc, out double PhiEnc)
        {
            Vect3 R = CtoX(RARad2000, DecRad2000, LSTMark, JDMark);
            R = XtoT(R);
            TtoEncwithErrors(R, Tsign, out ThetaEnc, out PhiEnc);
        }

        public void AppToEnc(double LSTMark, double JDMark, double RARadApp, double DecRadApp, int Tsign, out double ThetaEnc, out double PhiEnc)
        {
            Vect3 R = AppToX(RARadApp, DecRadApp, LSTMark, JDMark);
            R = XtoT(R);
            TtoEncwithErrors(R, Tsign, out ThetaEnc, out PhiEnc);
        }

        public void TtoEncwithErrors(Vect3 R, int Tsign, out double ThetaEnc, out double PhiEnc)
        {
            TtoThetaPhiwithErrors(R, Tsign, out double Theta, out double Phi);
            ThetaPhitoEnc(Theta, Phi, out ThetaEnc, out PhiEnc);
        }

        /// <summary>
        /// Kp and Kt are counts per turn after scaling. For example, with Kp 4000, PhiPosCW and a
        /// zero offset, phi pi/2 gives -1000 counts, which wraps to 3000. Only phi is wrapped into
        /// [0, Kp), by a single turn; theta is not wrapped.
        /// </summary>
        public void ThetaPhitoEnc(double Theta, double Phi, out double ThetaEnc, out double PhiEnc)
        {
            int dirsign;
            double Kp = PhiCountsPerRev * PhiScaleFactor;
            double Kt = ThetaCountsPerRev * ThetaScaleFactor;

            if (PhiPosCW) dirsign = -1;
            else dirsign = 1;
            PhiEnc = Phi * dirsign * Kp / (2d * Pi) + PhiEncOffset;

            if (ThetaPosUp) ThetaEnc = (Pi / 2d) - Theta;
            else ThetaEnc = Theta;
            ThetaEnc = ThetaEnc * Kt / (2d * Pi) + ThetaEncOffset;

            if (PhiEnc < 0d) PhiEnc += Kp;
            if (PhiEnc >= Kp) PhiEnc -= Kp;
        }

        /// <summary>
        /// The exact inverse of ThetaPhitoEnc, except that phi is not wrapped; CalPointErrors
        /// applies DeSpin where it needs normalised angles.
        /// </summary>
        public void EnctoThetaPhi(double ThetaEnc, double PhiEnc, out double Theta, out double Phi)
        {
            int dirsign;
            double Kp = PhiCountsPerRev * PhiScaleFactor;
            double Kt = ThetaCountsPerRev * ThetaScaleFactor;

            if (PhiPosCW) dirsign = -1;
            else dirsign = 1;
            Theta = 2d * Pi * (ThetaEnc - ThetaEncOffset) / Kt;
            if (ThetaPosUp) Theta = (Pi / 2d) - Theta;
            Phi = 2d * Pi * dirsign * (PhiEnc - PhiEncOffset) / Kp;
        }

        public void EnctoC(double LST, double JD, double ThetaEnc, double PhiEnc, out double RARad2000, out double DecRad2000)
        {
            Vect3 R = EnctoTwithErrors(ThetaEnc, PhiEnc);
            R = TtoX(R);
            XtoC(R, LST, JD, out RARad2000, out DecRad2000);
        }

        /// <summary>
        /// Alt is taken from the refracted (apparent) horizon vector, since no refraction is
        /// removed here; Az = -Phi turns phi's sense into azimuth's, then wraps by one turn.
        /// </summary>
        public void EncToAltAz(double ThetaEnc, double PhiEnc, out double Alt, out double Az)
        {
            Vect3 R = EnctoTwithErrors(ThetaEnc, PhiEnc);
            R = TtoX(R);
            RecttoSpherical(R, 1, out double Theta, out double Phi);
            Alt = (Pi / 2d) - Theta;
            Az = -Phi;
            if (Az < 0d) Az += 2 * Pi;
            if (Az > 2 * Pi) Az -= 2 * Pi;
        }

        public void EnctoApp(double LST, double JD, double ThetaEnc, double PhiEnc, out double RARadApp, out double DecRadApp)
        {
            Vect3 R = EnctoTwithErrors(ThetaEnc, PhiEnc);
            R = TtoX(R);
            XtoApp(R, LST, JD, out RARadApp, out DecRadApp);
        }

        /// <summary>
        /// Forward model to first order: the ideal axis vector plus each enabled term's derivative
        /// column times its coefficient, then renormalised. TtoThetaPhiwithErrors is its inverse.
        /// </summary>
        public Vect3 EnctoTwithErrors(double ThetaEnc, double PhiEnc)
        {
            EnctoThetaPhi(ThetaEnc, PhiEnc, out double Theta, out double Phi);
            Vect3 R = SphericaltoRect(Theta, Phi);

            double[,] PD = new double[100, 100];
            PartialDerivatives(Theta, Phi, PD);

            for (int i = 1; i <= MaxErrorTerms; i++)
            {
                if (UseError[i])
                {
                    R.X += PD[1, i] * MountErrors[i];
                    R.Y += PD[2, i] * MountErrors[i];
                    R.Z += PD[3, i] * MountErrors[i];
                }
            }
            R.Normalize();
            return R;
        }

        /// <summary>
        /// Fixed-point inverse of EnctoTwithErrors: guess the angles from R, evaluate the
        /// derivatives there, subtract the modelled displacement from R, renormalise, and read new
        /// angles. It stops after 7 passes or once the squared change in the corrected vector drops
        /// to 1e-12.
        /// </summary>
        public void TtoThetaPhiwithErrors(Vect3 R, int Tsign, out double Theta, out double Phi)
        {
            double[,] PD = new double[100, 100];
            double tr, tp, tz;
            double D2, T2;
            double Cmp;
            int i;
            int iter;

            double X2 = R.X;
            double Y2 = R.Y;
            double Z2 = R.Z;
            Phi = Atan2(Y2, X2);
            T2 = Sqr(X2 * X2 + Y2 * Y2);
            Theta = Atan2(T2, Z2);

            if (Tsign < 0)
            {
                Theta = -Theta;
                Phi += Pi;
                if (Phi > 2 * Pi)
                    Phi -= 2 * Pi;
            }

            Cmp = 1d;
            iter = 0;
            while (iter < 7 && Cmp > 1E-12)
            {
                iter++;
                PartialDerivatives(Theta, Phi, PD);
                // tr/tp/tz keep the previous corrected vector for the convergence test; on the
                // first pass that is R itself.
                tr = X2;
                tp = Y2;
                tz = Z2;

                X2 = R.X;
                Y2 = R.Y;
                Z2 = R.Z;
                for (i = 1; i <= MaxErrorTerms; i++)
                {
                    if (UseError[i])
                    {
                        X2 -= PD[1, i] * MountErrors[i];
                        Y2 -= PD[2, i] * MountErrors[i];
                        Z2 -= PD[3, i] * MountErrors[i];
                    }
                }

                D2 = Sqr(X2 * X2 + Y2 * Y2 + Z2 * Z2);
                X2 /= D2;
                Y2 /= D2;
                Z2 /= D2;
                Phi = Atan2(Y2, X2);
                T2 = Sqr(X2 * X2 + Y2 * Y2);
                Theta = Atan2(T2, Z2);

                if (Tsign < 0)
                {
                    Theta = -Theta;
                    Phi += Pi;
                    if (Phi > 2 * Pi)
                        Phi -= 2 * Pi;
                }

                Cmp = (tr - X2) * (tr - X2) + (tp - Y2) * (tp - Y2) + (tz - Z2) * (tz - Z2);
            }
        }

        /// <summary>
        /// Row 1-3 of column i is the x, y, z shift of the unit axis vector per unit of term i.
        /// Columns 1 and 2 are the derivatives with respect to phi and theta (offset terms), 3 and
        /// 4 are small rotations about Y and X (the tilts), and the rest scale the phi or theta
        /// direction by sine and cosine harmonics of phi and theta. Row 0 and column 0 are unused,
        /// so P needs at least 4 rows and 47 columns.
        /// </summary>
        private void PartialDerivatives(double Theta, double Phi, double[,] P)
        {
            double cT = Cos(Theta);
            double sT = Sin(Theta);
            double cF = Cos(Phi);
            double sF = Sin(Phi);
            double c2T = Cos(2d * Theta);
            double s2T = Sin(2d * Theta);
            double c2F = Cos(2d * Phi);
            double s2F = Sin(2d * Phi);
            double c3T = Cos(3d * Theta);
            double s3T = Sin(3d * Theta);
            double c3F, s3F, c4F, s4F, c5F, s5F, c6F, s6F;
            double c4T = Cos(4d * Theta);
            double s4T = Sin(4d * Theta);
            double c5T = Cos(5d * Theta);
            double s5T = Sin(5d * Theta);
            c3F = Cos(3d * Phi);
            s3F = Sin(3d * Phi);
            c4F = Cos(4d * Phi);
            s4F = Sin(4d * Phi);
            c5F = Cos(5d * Phi);
            s5F = Sin(5d * Phi);
            c6F = Cos(6d * Phi);
            s6F = Sin(6d * Phi);

            double CFST = cF * sT;
            double SFST = sF * sT;
            double CT = cT;
            double CFCT = cF * cT;
            double SFCT = sF * cT;
            double NST = -sT;

            // d/dphi of (cos phi sin theta, sin phi sin theta, cos theta).
            P[1, 1] = -SFST;
            P[2, 1] = CFST;
            P[3, 1] = 0d;

            // d/dtheta of the same unit vector.
            P[1, 2] = cF * cT;
            P[2, 2] = sF * cT;
            P[3, 2] = -sT;

            // Infinitesimal turn about Y: x gains z and z loses x, which gives (cos theta, 0, -cos
            // phi sin theta).
            P[1, 3] = CT;
            P[2, 3] = 0d;
            P[3, 3] = -CFST;

            // Infinitesimal turn about X, with y and z mixed the same way.
            P[1, 4] = 0d;
            P[2, 4] = CT;
            P[3, 4] = -SFST;

            // Phi direction without the sin theta factor, so the shift on the sky does not shrink
            // toward theta = 0.
            P[1, 5] = -sF;
            P[2, 5] = cF;
            P[3, 5] = 0d;

            P[1, 6] = -sF * cT;
            P[2, 6] = cF * cT;
            P[3, 6] = 0d;

            // From here to column 42, the phi derivative times sin and cos of phi, 2phi, 3phi,
            // 4phi and 5phi, with each pair's sine first.
            P[1, 9] = -SFST * sF;
            P[2, 9] = CFST * sF;
            P[3, 9] = 0d;

            P[1, 10] = -SFST * cF;
            P[2, 10] = CFST * cF;
            P[3, 10] = 0d;

            P[1, 21] = -SFST * s2F;
            P[2, 21] = CFST * s2F;
            P[3, 21] = 0d;

            P[1, 22] = -SFST * c2F;
            P[2, 22] = CFST * c2F;
            P[3, 22] = 0d;

            P[1, 29] = -SFST * s3F;
            P[2, 29] = CFST * s3F;
            P[3, 29] = 0d;

            P[1, 30] = -SFST * c3F;
            P[2, 30] = CFST * c3F;
            P[3, 30] = 0d;

            P[1, 39] = -SFST * s4F;
            P[2, 39] = CFST * s4F;
            P[3, 39] = 0d;

            P[1, 40] = -SFST * c4F;
            P[2, 40] = CFST * c4F;
            P[3, 40] = 0d;

            P[1, 41] = -SFST * s5F;
            P[2, 41] = CFST * s5F;
            P[3, 41] = 0d;

            P[1, 42] = -SFST * c5F;
            P[2, 42] = CFST * c5F;
            P[3, 42] = 0d;

            // From here to column 46, the theta derivative times sin and cos of theta through
            // 5theta.
            P[1, 7] = CFCT * sT;
            P[2, 7] = SFCT * sT;
            P[3, 7] = NST * sT;

            P[1, 8] = CFCT * cT;
            P[2, 8] = SFCT * cT;
            P[3, 8] = NST * cT;

            P[1, 19] = CFCT * s2T;
            P[2, 19] = SFCT * s2T;
            P[3, 19] = NST * s2T;

            P[1, 20] = CFCT * c2T;
            P[2, 20] = SFCT * c2T;
            P[3, 20] = NST * c2T;

            P[1, 27] = CFCT * s3T;
            P[2, 27] = SFCT * s3T;
            P[3, 27] = NST * s3T;

            P[1, 28] = CFCT * c3T;
            P[2, 28] = SFCT * c3T;
            P[3, 28] = NST * c3T;

            P[1, 43] = CFCT * s4T;
            P[2, 43] = SFCT * s4T;
            P[3, 43] = NST * s4T;

            P[1, 44] = CFCT * c4T;
            P[2, 44] = SFCT * c4T;
            P[3, 44] = NST * c4T;

            P[1, 45] = CFCT * s5T;
            P[2, 45] = SFCT * s5T;
            P[3, 45] = NST * s5T;

            P[1, 46] = CFCT * c5T;
            P[2, 46] = SFCT * c5T;
            P[3, 46] = NST * c5T;

            // Columns 11-12 and 23-38: the theta derivative times sin and cos of phi through 6phi.
            P[1, 11] = CFCT * sF;
            P[2, 11] = SFCT * sF;
            P[3, 11] = NST * sF;

            P[1, 12] = CFCT * cF;
            P[2, 12] = SFCT * cF;
            P[3, 12] = NST * cF;

            P[1, 23] = CFCT * s2F;
            P[2, 23] = SFCT * s2F;
            P[3, 23] = NST * s2F;

            P[1, 24] = CFCT * c2F;
            P[2, 24] = SFCT * c2F;
            P[3, 24] = NST * c2F;

            P[1, 31] = CFCT * s3F;
            P[2, 31] = SFCT * s3F;
            P[3, 31] = NST * s3F;

            P[1, 32] = CFCT * c3F;
            P[2, 32] = SFCT * c3F;
            P[3, 32] = NST * c3F;

            P[1, 33] = CFCT * s4F;
            P[2, 33] = SFCT * s4F;
            P[3, 33] = NST * s4F;

            P[1, 34] = CFCT * c4F;
            P[2, 34] = SFCT * c4F;
            P[3, 34] = NST * c4F;

            P[1, 35] = CFCT * s5F;
            P[2, 35] = SFCT * s5F;
            P[3, 35] = NST * s5F;

            P[1, 36] = CFCT * c5F;
            P[2, 36] = SFCT * c5F;
            P[3, 36] = NST * c5F;

            P[1, 37] = CFCT * s6F;
            P[2, 37] = SFCT * s6F;
            P[3, 37] = NST * s6F;

            P[1, 38] = CFCT * c6F;
            P[2, 38] = SFCT * c6F;
            P[3, 38] = NST * c6F;

            // Mixed terms: the theta derivative times sin theta or cos theta times cos phi or sin
            // phi.
            P[1, 13] = CFCT * sT * cF;
            P[2, 13] = SFCT * sT * cF;
            P[3, 13] = NST * sT * cF;

            P[1, 14] = CFCT * cT * cF;
            P[2, 14] = SFCT * cT * cF;
            P[3, 14] = NST * cT * cF;

            P[1, 17] = CFCT * sT * sF;
            P[2, 17] = SFCT * sT * sF;
            P[3, 17] = NST * sT * sF;

            P[1, 18] = CFCT * cT * sF;
            P[2, 18] = SFCT * cT * sF;
            P[3, 18] = NST * cT * sF;

            // Mixed terms on the phi derivative, with the same products as columns 13-18.
            P[1, 15] = -SFST * sT * cF;
            P[2, 15] = CFST * sT * cF;
            P[3, 15] = 0d;

            P[1, 16] = -SFST * cT * cF;
            P[2, 16] = CFST * cT * cF;
            P[3, 16] = 0d;

            P[1, 25] = -SFST * sT * sF;
            P[2, 25] = CFST * sT * sF;
            P[3, 25] = 0d;

            P[1, 26] = -SFST * cT * sF;
            P[2, 26] = CFST * cT * sF;
            P[3, 26] = 0d;
        }

        /// <summary>
        /// Hour angle LST - RA in (-pi, 0) or (pi, 2pi), that is east of the meridian, gives 1;
        /// anything else gives -1. For example, LST 1 and RA 2 give tDif -1 and a result of 1,
        /// while LST 2 and RA 1 give -1. Other mount kinds always get 1.
        /// </summary>
        public int GetTsignFromRA(double RA, double LSTRad)
        {
            if (!IsAltAz && IsGEM)
            {
                double tDif = LSTRad - RA;
                if ((tDif < 0d && tDif > -Pi) || (tDif > Pi && tDif < 2 * Pi))
                    return 1;
                else return -1;
            }
            else return 1;
        }

        /// <summary>
        /// Linear least squares over the enabled terms: each used point adds its residual (catalog
        /// vector through CtoX and XtoT minus the bare encoder vector) projected on the derivative
        /// columns to Beta, and the column products to Alpha. The code after MatrixInverse reads
        /// Beta as the coefficients and Alpha as the inverted matrix.
        /// </summary>
        private void FindErrors()
        {
            int i;
            int iAA, j, k;
            int i2, i3, j2, k2;
            int[] IndexE = new int[1000];
            double[,] PD = new double[4, 100];
            double[,] Alpha = new double[100, 100];
            double[] Beta = new double[100];
            double[] TrueR = new double[4];
            double[] ResultR = new double[4];
            double Tpos, Ppos, Theta, Phi;
            double Det;

            double Num2 = 0d;
            for (i = 1; i <= NumCalPoints; i++)
            {
                if (CalPoints[i].Used)
                    Num2 += 1d;
            }

            // Returning here leaves MountErrors and Instability from the previous fit in place.
            if (NumCalPoints == 0 || Num2 == 0d)
                return;

            for (i = 1; i <= MaxErrorTerms; i++)
            {
                MountErrors[i] = 0d;
                // IndexE compacts the enabled term numbers into 1..iAA; the identity fill is
                // overwritten for the first iAA entries.
                IndexE[i] = i;
                Beta[i] = 0d;
                for (j = 1; j <= MaxErrorTerms; j++)
                {
                    Alpha[i, j] = 0d;
                }
            }

            iAA = 0;
            for (i = 1; i <= MaxErrorTerms; i++)
            {
                if (UseError[i])
                {
                    iAA++;
                    IndexE[iAA] = i;
                }
            }

            // No enabled terms: every coefficient has just been zeroed, and Instability is not
            // updated.
            if (iAA == 0)
                return;

            for (i = 1; i <= NumCalPoints; i++)
            {
                if (CalPoints[i].Used)
                {
                    Tpos = CalPoints[i].ThetaEnc;
                    Ppos = CalPoints[i].PhiEnc;
                    double tl = CalPoints[i].LSTMark;
                    double tjd = CalPoints[i].JDMark;
                    double trar = CalPoints[i].RA;
                    double tdec = CalPoints[i].Dec;
                    Vect3 t3 = CtoX(trar, tdec, tl, tjd);
                    // The target is expressed in the mount frame with the current tilts applied,
                    // so tilt corrections from earlier passes are already taken into account.
                    t3 = XtoT(t3);
                    TrueR[1] = t3.X;
                    TrueR[2] = t3.Y;
                    TrueR[3] = t3.Z;

                    // The modelled vector uses no error terms, so each solve yields full
                    // coefficients rather than increments over the current ones.
                    EnctoThetaPhi(Tpos, Ppos, out Theta, out Phi);
                    Vect3 t4 = SphericaltoRect(Theta, Phi);
                    ResultR[1] = t4.X;
                    ResultR[2] = t4.Y;
                    ResultR[3] = t4.Z;

                    PartialDerivatives(Theta, Phi, PD);
                    for (i2 = 1; i2 <= 3; i2++)
                    {
                        for (k2 = 1; k2 <= iAA; k2++)
                        {
                            j2 = IndexE[k2];
                            Beta[k2] += (TrueR[i2] - ResultR[i2]) * PD[i2, j2];
                            for (k = 1; k <= iAA; k++)
                            {
                                i3 = IndexE[k];
                                Alpha[k2, k] += PD[i2, i3] * PD[i2, j2];
                            }
                        }
                    }
                }
            }

            MathCls.MatrixInverse(Alpha, Beta, iAA);

            Det = 0d;
            for (i = 1; i <= iAA; i++)
            {
                for (j = 1; j <= iAA; j++)
                {
                    // Instability is the largest absolute entry of the inverse, not a determinant;
                    // large values mean the enabled terms are nearly indistinguishable at these
                    // points.
                    if (Math.Abs(Alpha[i, j]) > Det)
                        Det = Math.Abs(Alpha[i, j]);
                }
            }

            Instability = Det;

            for (k2 = 1; k2 <= iAA; k2++)
            {
                j2 = IndexE[k2];
                MountErrors[j2] = Beta[k2];
            }
        }

        /// <summary>
        /// Fits only terms 1-4, whatever UseError says, against the vector that already includes
        /// the current higher terms, so it corrects the offsets and tilts with the rest of the
        /// model held fixed; it needs at least two used points.
        /// </summary>
        private void FindOffsetAndPAErrors()
        {
            int i, j;
            int i2;
            double[,] PD = new double[100, 100];
            double[,] Alpha = new double[100, 100];
            double[] Beta = new double[100];
            double[] TrueR = new double[4];
            double[] ResultR = new double[4];
            double Tpos, Ppos, Theta, Phi;
            double Det;
            int i1, Num;

            Num = 0;
            for (i = 1; i <= NumCalPoints; i++)
            {
                if (CalPoints[i].Used)
                    Num++;
            }

            if (Num < 2)
                return;

            for (i1 = 1; i1 <= 4; i1++)
            {
                MountErrors[i1] = 0d;
                Beta[i1] = 0d;
                for (j = 1; j <= 4; j++)
                {
                    Alpha[i1, j] = 0d;
                }
            }

            for (i = 1; i <= NumCalPoints; i++)
            {
                if (CalPoints[i].Used)
                {
                    Tpos = CalPoints[i].ThetaEnc;
                    Ppos = CalPoints[i].PhiEnc;
                    double tl = CalPoints[i].LSTMark;
                    double tjd = CalPoints[i].JDMark;
                    double trar = CalPoints[i].RA;
                    double tdec = CalPoints[i].Dec;
                    Vect3 t3 = CtoX(trar, tdec, tl, tjd);
                    t3 = XtoT(t3);
                    TrueR[1] = t3.X;
                    TrueR[2] = t3.Y;
                    TrueR[3] = t3.Z;

                    // The model vector comes from EnctoTwithErrors, while the derivatives are
                    // evaluated at the bare encoder angles.
                    Vect3 t4 = EnctoTwithErrors(Tpos, Ppos);
                    EnctoThetaPhi(Tpos, Ppos, out Theta, out Phi);
                    ResultR[1] = t4.X;
                    ResultR[2] = t4.Y;
                    ResultR[3] = t4.Z;

                    PartialDerivatives(Theta, Phi, PD);
                    for (i2 = 1; i2 <= 3; i2++)
                    {
                        for (i1 = 1; i1 <= 4; i1++)
                        {
                            Beta[i1] += (TrueR[i2] - ResultR[i2]) * PD[i2, i1];
                            for (j = 1; j <= 4; j++)
                            {
                                Alpha[i1, j] += PD[i2, j] * PD[i2, i1];
                            }
                        }
                    }
                }
            }

            MathCls.MatrixInverse(Alpha, Beta, 4);

            Det = 0d;
            for (i = 1; i <= 4; i++)
            {
                for (j = 1; j <= 4; j++)
                {
                    if (Math.Abs(Alpha[i, j]) > Det)
                        Det = Math.Abs(Alpha[i, j]);
                }
            }

            Instability = Det;

            for (j = 1; j <= 4; j++)
            {
                MountErrors[j] = Beta[j];
            }
        }

        /// <summary>
        /// Two phases. First the model size is chosen: starting from twice the used-point count,
        /// capped at MaxErrorTerms, it shrinks until the fit's Instability is within
        /// MaxSensitivity. Then the offsets and tilts are refined until each changes by less than
        /// 1e-6 or 200 passes have run. Per-point residuals are not refreshed here.
        /// </summary>
        public void Calibrate()
        {
            int it = 0, num;
            bool Converged = false;
            double ChangeInErrors;
            double OldPhiOffset, OldThetaOffset, OldNorth, OldWest;
            int num1 = 0;

            ErrorWest = 0d;
            ErrorNorth = 0d;
            ThetaEncOffset = 0d;
            // Each run starts from the same reset state, so the result depends only on the points
            // and switches.
            PhiEncOffset = PhiEncDefaultOffsetCounts;

            for (num = 1; num <= NumCalPoints; num++)
            {
                if (CalPoints[num].Used)
                    num1++;
            }
            // For example, 3 used points give maxOrder 6: terms 1-4, plus 5 and 6 if Enable[1] and
            // Enable[2] are set.
            int maxOrder = 2 * num1;
            if (maxOrder > MaxErrorTerms)
                maxOrder = MaxErrorTerms;

            SetUsed(maxOrder);

            bool SensitivityBad = false;
            // The loop ends once Instability is within MaxSensitivity, which sets SensitivityBad,
            // or once maxOrder reaches 0, where SetUsed turns every term off.
            while (!SensitivityBad && maxOrder > 0)
            {
                FindErrors();
                if (Instability <= MaxSensitivity)
                    SensitivityBad = true;
                else
                {
                    // The even start steps down 2 at a time to 6, then 6 to 5 to 4 to 2 to 0, so
                    // every size is tried down to none.
                    if (maxOrder == 2) maxOrder = 0;
                    if (maxOrder == 4) maxOrder = 2;
                    if (maxOrder == 5) maxOrder = 4;
                    if (maxOrder == 6) maxOrder = 5;
                    if (maxOrder >= 8) maxOrder -= 2;
                    SetUsed(maxOrder);
                }
            }

            ErrorWest = 0d; ErrorNorth = 0d;
            // The trial fits above changed no offsets or tilts; this reset only restates the start
            // for the refinement loop.
            ThetaEncOffset = 0d; PhiEncOffset = PhiEncDefaultOffsetCounts;

            while (!Converged && it < 200)
            {
                OldPhiOffset = PhiEncOffset;
                OldThetaOffset = ThetaEncOffset;
                OldNorth = ErrorNorth;
                OldWest = ErrorWest;
                it++;
                FindErrors();
                // Terms 1-4 of each solve are folded into the stored offsets and tilts, after
                // which FindErrors sees smaller residuals; the signs follow the encoder direction
                // flags.
                if (PhiPosCW) PhiEncOffset += MountErrors[1];
                else PhiEncOffset -= MountErrors[1];
                if (ThetaPosUp) ThetaEncOffset += MountErrors[2];
                else ThetaEncOffset -= MountErrors[2];
                ErrorNorth += MountErrors[3];
                ErrorWest += MountErrors[4];

                ChangeInErrors = 0d;
                ChangeInErrors = Math.Abs(OldPhiOffset - PhiEncOffset);
                ChangeInErrors = Math.Max(ChangeInErrors, Math.Abs(OldThetaOffset - ThetaEncOffset));
                ChangeInErrors = Math.Max(ChangeInErrors, Math.Abs(OldNorth - ErrorNorth));
                ChangeInErrors = Math.Max(ChangeInErrors, Math.Abs(OldWest - ErrorWest));
                // The largest change among the four quantities is compared, mixing counts and
                // radians.
                Converged = ChangeInErrors < 1E-06;
            }

            // A last fit against the final offsets and tilts, so that MountErrors matches them;
            // terms 1-4 are left as small residual increments that the conversions still apply.
            FindErrors();
        }

        /// <summary>
        /// Terms 1-4 need MaxEnable of at least 1 to 4; term 5 or 6 needs its switch and MaxEnable
        /// of at least 5 or 6; switch i of 3 or more turns on terms 2i+1 and 2i+2 only if MaxEnable
        /// reaches 2i+2. For example, with every switch on, MaxEnable 10 enables terms 1-10.
        /// </summary>
        public void SetUsed(int MaxEnable)
        {
            int i;

            for (i = 1; i <= MaxErrorTerms; i++)
            {
                UseError[i] = false;
            }

            if (MaxEnable >= 1) UseError[1] = true;
            if (MaxEnable >= 2) UseError[2] = true;
            if (MaxEnable >= 3) UseError[3] = true;
            if (MaxEnable >= 4) UseError[4] = true;
            if (Enable[1] && MaxEnable >= 5) UseError[5] = true;
            if (Enable[2] && MaxEnable >= 6) UseError[6] = true;

            for (i = 3; i <= MaxEnables; i++)
            {
                if (Enable[i] && MaxEnable >= 2 * i + 2)
                {
                    UseError[2 * i + 1] = true;
                    UseError[2 * i + 2] = true;
                }
            }
        }

        /// <summary>
        /// For every point, used or not, this stores the mount angles, the catalog zenith distance
        /// and azimuth, and several residual forms (encoder angles, altitude and azimuth, chord
        /// distance, RA and Dec), then sums them into the max and RMS fields. It reads the current
        /// model, so it belongs after Calibrate or any parameter change.
        /// </summary>
        public void CalPointErrors()
        {
            int i;
            double RA, Dec, LSTMark, JDMark;
            double ThetaEnc, PhiEnc;
            double ThetaMarkEnc, PhiMarkEnc;
            double ThetaBase, PhiBase;
            double ThetaBaseError;
            double PhiDif;

            double ThetaMark, PhiMark;
            double TrueRA, TrueDec;

            double Big = 0d;
            double Sum = 0d;
            double MaxSumUsed = 0d;
            double SumUsed = 0d;

            NumPointsUsed = 0;
            for (i = 1; i <= NumCalPoints; i++)
            {
                RA = CalPoints[i].RA;
                Dec = CalPoints[i].Dec;
                LSTMark = CalPoints[i].LSTMark;
                JDMark = CalPoints[i].JDMark;
                ThetaMarkEnc = CalPoints[i].ThetaEnc;
                PhiMarkEnc = CalPoints[i].PhiEnc;
                EnctoThetaPhi(ThetaMarkEnc, PhiMarkEnc, out ThetaBase, out PhiBase);
                DeSpin(ref ThetaBase, ref PhiBase);
                CalPoints[i].Theta = ThetaBase;
                CalPoints[i].Phi = PhiBase;
                Vect3 t = CtoX(RA, Dec, LSTMark, JDMark);
                Vect3 t2;
                RecttoSpherical(t, 1, out CalPoints[i].ZenithDist, out CalPoints[i].Azimuth);
                t2 = XtoT(t);
                Vect3 t3 = EnctoTwithErrors(ThetaMarkEnc, PhiMarkEnc);
                int Tsign;
                // The side of the pier is taken from the sign of the marked theta, so the
                // prediction is computed on the same axis solution as the mark.
                if (CalPoints[i].Theta < 0d)
                    Tsign = -1;
                else
                    Tsign = 1;
                CtoEnc(LSTMark, JDMark, RA, Dec, Tsign, out ThetaEnc, out PhiEnc);
                EnctoThetaPhi(ThetaEnc, PhiEnc, out ThetaMark, out PhiMark);
                // Recomputed because DeSpin has already changed the earlier ThetaBase and PhiBase
                // values.
                EnctoThetaPhi(ThetaMarkEnc, PhiMarkEnc, out ThetaBase, out PhiBase);
                DeSpin(ref ThetaMark, ref PhiMark);
                DeSpin(ref ThetaBase, ref PhiBase);
                PhiDif = PhiMark - PhiBase;
                // Wraps the phi difference into [-pi, pi], so that marks on either side of the
                // zero count give a small difference.
                if (PhiDif > Pi) PhiDif -= 2 * Pi;
                if (PhiDif < -Pi) PhiDif += 2 * Pi;
                ThetaBaseError = ThetaMark - ThetaBase;
                CalPoints[i].ThetaErrRad = ThetaBaseError;
                // Scaled by |sin theta| into an angle on the sky; at theta 30 degrees, a phi error
                // of 0.002 rad becomes 0.001.
                CalPoints[i].PhiErrRad = Math.Abs(Sin(CalPoints[i].Theta)) * PhiDif;
                CalPoints[i].PhiEncErrRad = PhiDif;
                EncToAltAz(ThetaMarkEnc, PhiMarkEnc, out double MarkAlt, out double MarkAz);
                CalPoints[i].AltErr = MarkAlt - (Pi / 2d - CalPoints[i].ZenithDist);
                // Since Az = -Phi, this sum is the catalog phi minus the marked phi, mapped into
                // [-pi, pi]; MarkAz 0.1 plus Azimuth 6.2 gives about 0.0168.
                CalPoints[i].AzmErr = Math.IEEERemainder(MarkAz + CalPoints[i].Azimuth, 2 * Pi);
                // Chord between the catalog vector and the modelled vector in the mount frame; for
                // small errors it equals the angle in radians.
                CalPoints[i].DistErrRad = Sqr(Math.Pow(t2.X - t3.X, 2d) + Math.Pow(t2.Y - t3.Y, 2d) + Math.Pow(t2.Z - t3.Z, 2d));
                EnctoC(LSTMark, JDMark, ThetaMarkEnc, PhiMarkEnc, out TrueRA, out TrueDec);
                // Scaled by cos of the catalog Dec, so that the RA error is an angle on the sky.
                CalPoints[i].RAErrRad = (TrueRA - RA) * Cos(Dec);
                CalPoints[i].DecErrRad = TrueDec - Dec;

                if (CalPoints[i].DistErrRad > Big)
                    Big = CalPoints[i].DistErrRad;
                Sum += Math.Pow(CalPoints[i].DistErrRad, 2d);

                if (CalPoints[i].Used)
                {
                    if (CalPoints[i].DistErrRad > MaxSumUsed)
                        MaxSumUsed = CalPoints[i].DistErrRad;
                    SumUsed += Math.Pow(CalPoints[i].DistErrRad, 2d);
                    NumPointsUsed++;
                }
            }

            if (NumPointsUsed > 0)
            {
                // Both RMS values are left at 0 when there are no points to divide by.
                SumUsed = Sqr(SumUsed / NumPointsUsed);
            }
            if (NumCalPoints > 0)
            {
                Sum = Sqr(Sum / NumCalPoints);
            }
            MaxErrorRad = MaxSumUsed;
            RMSErrorRad = SumUsed;
            MaxErrorAllRad = Big;
            RMSErrorAllRad = Sum;
        }

        /// <summary>
        /// ZD is in radians but the correction is computed in degrees of altitude. The forward step
        /// adds it: at altitude 45 with a factor of 1 the tangent argument is 45.2056 and Corr is
        /// about 0.0169 degrees. The reverse step starts from a separate estimate, then twice
        /// recomputes the forward correction at the current true altitude, so it nearly undoes the
        /// forward step.
        /// </summary>
        public void Refract(ref double ZD, bool ToApparentPosition)
        {
            double Corr, Alt, AppAlt, Factor;
            Factor = Pressure / 1010d * 283d / (273d + Temperature);
            // With refraction off, ZD still passes through the degree conversion but is otherwise
            // unchanged.
            if (!EnableRefraction) Factor = 0d;

            if (ToApparentPosition)
            {
                Alt = 90d - ZD * 180d / Pi;
                Corr = Factor * 0.017 / Tan(MathCls.DegToRad(Alt + 10.3d / (Alt + 5.11d)));
                AppAlt = Alt + Corr;
                ZD = (90d - AppAlt) * Pi / 180d;
            }
            else
            {
                AppAlt = 90d - ZD * 180d / Pi;
                Corr = Factor * (1d / 60d) / Tan(MathCls.DegToRad(AppAlt + 7.31d / (AppAlt + 4.4d)));
                Alt = AppAlt - Corr;
                Corr = Factor * 0.017 / Tan(MathCls.DegToRad(Alt + 10.3d / (Alt + 5.11d)));
                Alt = AppAlt - Corr;
                Corr = Factor * 0.017 / Tan(MathCls.DegToRad(Alt + 10.3d / (Alt + 5.11d)));
                Alt = AppAlt - Corr;
                ZD = (90d - Alt) * Pi / 180d;
            }
        }

        /// <summary>
        /// One-turn wraps only: Phi into [0, 2pi) and Theta into (-pi, pi], which is enough for the
        /// single-turn differences produced here.
        /// </summary>
        public void DeSpin(ref double Theta, ref double Phi)
        {
            if (Phi < 0d)
                Phi += 2 * Pi;
            if (Phi >= 2 * Pi)
                Phi -= 2 * Pi;
            if (Theta <= -Pi)
                Theta += 2 * Pi;
            if (Theta > Pi)
                Theta -= 2 * Pi;
        }
    }
}
