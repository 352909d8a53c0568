/*
 * Converts sky positions between J2000 right ascension and declination, apparent coordinates at an
 * observation Julian date, a local unit vector, and altitude/azimuth, and also estimates rise, set
 * and transit times. Going from J2000 to the date, Precess runs first and then MeanToApparent
 * applies nutation and then aberration. The reverse path undoes these in the opposite order. Local
 * vectors are built from apparent RA/Dec, local sidereal time and latitude, and can pass through
 * XtoThetaPhi, Refract and ThetaPhiToX to add or remove refraction. The static LeapSeconds is read
 * by LongitudeSun and LongitudeOfPerihelion. Angles are in radians, except latitude, altitude and
 * azimuth, which are in degrees.
 */
using System;

namespace ValleRa
{
	// Astronomy, Calendar, and Time (ACT) routines

	public class ACT
	{

        // Difference between terrestrial and coordinate time
        // See http://hpiers.obspm.fr/eop-pc/earthor/TT-TAI/TT-TAI.html

        public static double LeapSeconds = 33.0; // Leap seconds

        //***************************************************************************
        // CONVERT TO/FROM RA,DEC FROM/TO MEAN EQUINOX OF J2000 (J2000.0) TO/FROM
        // EQUINOX OF OBSERVATION JD.  LATENCY CORRECTED FOR OBSERVED RA,DEC POSITION.
        //***************************************************************************

        public static void FromJDToJ2000(double FromJD, double RARadApp, double DecRadApp, ref double RARadJ2000, ref double DecRadJ2000)
		{
			double RARadMean = 0;
			double DecRadMean = 0;

			// Removes aberration and then nutation to get the mean position of date. That position
			// is then precessed from FromJD to J2000, because the precession step works on mean
			// positions.
			ApparentToMean(FromJD, RARadApp, DecRadApp, ref RARadMean, ref DecRadMean);

			// JulianDay(2000.0) evaluates to 2451545.0, the J2000 reference day.
			Precess(FromJD, JulianDay(2000.0), RARadMean, DecRadMean, ref RARadJ2000, ref DecRadJ2000);

			// Folds a declination past the pole back into range. For example, Dec 1.6 rad becomes
			// π − 1.6 ≈ 1.5416, and RA moves by π to the opposite side of the pole, wrapping once
			// past 2π.
			if (DecRadJ2000 > Math.PI / 2.0)
			{
				DecRadJ2000 = (Math.PI) - DecRadJ2000;
				RARadJ2000 = RARadJ2000 + (Math.PI);
				if (RARadJ2000 > 2 * Math.PI) RARadJ2000 = RARadJ2000 - 2 * Math.PI;
			}
			if (-DecRadJ2000 > Math.PI / 2.0)
			{
				DecRadJ2000 = -((Math.PI) + DecRadJ2000);
				RARadJ2000 = RARadJ2000 + (Math.PI);
				if (RARadJ2000 > 2 * Math.PI) RARadJ2000 = RARadJ2000 - 2 * Math.PI;
			}
			// A negative RA is lifted into [0, 2π) by adding one full turn.
			if (RARadJ2000 < 0.0) RARadJ2000 = RARadJ2000 + 2 * Math.PI;

		}

		public static void FromJ2000ToJD(double ToJD, double RARadJ2000, double DecRadJ2000, ref double RARadApp, ref double DecRadApp)
		{
			double RARadMean = 0;
			double DecRadMean = 0;
							
			// This is the reverse of FromJDToJ2000. It precesses from J2000 to the mean equinox of
			// ToJD, then adds nutation and aberration.
			Precess(JulianDay(2000.0), ToJD, RARadJ2000, DecRadJ2000, ref RARadMean, ref DecRadMean);

			MeanToApparent(ToJD, RARadMean, DecRadMean, ref RARadApp, ref DecRadApp);

			// Uses the same pole fold and RA wrap as FromJDToJ2000.
			if (DecRadApp > Math.PI / 2.0)
			{
				DecRadApp = (Math.PI) - DecRadApp;
				RARadApp = RARadApp + (Math.PI);
				if (RARadApp > 2 * Math.PI) RARadApp = RARadApp - 2 * Math.PI;
			}
			if (-DecRadApp > Math.PI / 2.0)
			{
				DecRadApp = -((Math.PI) + DecRadApp);
				RARadApp = RARadApp + (Math.PI);
				if (RARadApp > 2 * Math.PI) RARadApp = RARadApp - 2 * Math.PI;
			}
			if (RARadApp < 0.0) RARadApp = RARadApp + 2 * Math.PI;
		}

		public static double JulianEpoch(double JD)
		{
			// Counts Julian years of 365.25 days from JD 2451545.0. For example, JD 2451910.25
			// gives 2001.0.
			return 2000 + (JD - 2451545.0) / 365.25;
		}
		public static double JulianDay(double JulianEpoch)
		{
			// This is the exact inverse of JulianEpoch, so JulianDay(JulianEpoch(x)) returns x up
			// to rounding.
			return 365.25 * (JulianEpoch - 2000) + 2451545.0;
		}

        //***************************************************************************
        // BASED ON SMITHSONIAN ASTROPHYSICAL OBS. TECH. REPORT N.0, 1971
        // PAGE 48, EQ.(29)
        // JD0   - JD (JD), EPOCH JD TO PRECESS FROM
        // JD1   - JD (JD), EPOCH JD TO PRECESS TO
        // RA0   - RIGHT ASCENSION (RAD) IN THE EPOCH JD0 SYSTEM
        // DEC0! - DECLINATION  (RAD) IN THE EPOCH JD0 SYSTEM
        // RA    - RIGHT ASCENSION (RAD) IN THE EPOCH JD1 SYSTEM
        // DEC!  - DECLINATION  (RAD) IN THE EPOCH JD1 SYSTEM
        //***************************************************************************

        public static void Precess(double JD0, double JD1, double RARad0, double DecRad0, ref double RARad1, ref double DecRad1)
		{
			// Both dates are turned into Julian epochs with the same formula as JulianEpoch.
			double T0 = 2000 + (JD0 - 2451545.0) / 365.25;  // JD TO PRECESS FROM
			double T = 2000 + (JD1 - 2451545.0) / 365.25;	// JD TO PRECESS TO

			// T0J2000 is the number of centuries from J2000 to the starting epoch. TT0 is the
			// number of centuries from the start to the target, and it is negative when precessing
			// backward in time.
			double T0J2000 = (T0 - 2000) / 100;
			double TT0 = (T - T0) / 100;
			double zeta, theta, z;

			// gZeta and gTheta are the linear rates in arcseconds per century, adjusted for the
			// starting epoch. zeta and z share the linear term and differ only in their quadratic
			// coefficients.
			double gZeta = 2306.2181 + 1.39656 * T0J2000 - 0.000139 * Math.Pow(T0J2000, 2);
			double gTheta = 2004.3109 - 0.8533 * T0J2000 - 0.000217 * Math.Pow(T0J2000, 2);

			zeta = gZeta * TT0 + (0.30188 - 0.000345 * T0J2000) * Math.Pow(TT0, 2);
			z = gZeta * TT0 + (1.09468 + 0.000066 * T0J2000) * Math.Pow(TT0, 2);
			theta = gTheta * TT0 + (-0.42665 - 0.000217 * T0J2000) * Math.Pow(TT0, 2);

			// Converts arcseconds to radians, since π/(180·3600) ≈ 4.8481e-6.
			double RadOverArcSecs = 4.8481368110953595E-06;

			zeta = zeta * RadOverArcSecs;
            z = z * RadOverArcSecs;
            theta = theta * RadOverArcSecs;

			double ct = Math.Cos(theta);
			double st = Math.Sin(theta);
			double cz = Math.Cos(z);
			double sz = Math.Sin(z);
			double cZeta = Math.Cos(zeta);
			double sZeta = Math.Sin(zeta);

			// These terms are the rotation matrix built from zeta, z and theta. Each row is
			// applied to the Cartesian unit vector of the starting position.
			double mat11 = cZeta * cz * ct - sZeta * sz;
			double mat12 =-sZeta * cz * ct - cZeta * sz;
			double mat13 =         - st * cz;
			double mat21 = cZeta * ct * sz + sZeta * cz;
			double mat22 =-sZeta * ct * sz + cZeta * cz;
			double mat23 =         - st * sz;
			double mat31 = cZeta * st;
			double mat32 =-sZeta * st;
			double mat33 = ct;

			// Turns RA/Dec into a unit vector on the equatorial frame of the starting epoch.
			double x0 = Math.Cos(RARad0) * Math.Cos(DecRad0);
			double y0 = Math.Sin(RARad0) * Math.Cos(DecRad0);
			double z0 = Math.Sin(DecRad0);

			double x1 = mat11 * x0 + mat12 * y0 + mat13 * z0;
			double y1 = mat21 * x0 + mat22 * y0 + mat23 * z0;
			double z1 = mat31 * x0 + mat32 * y0 + mat33 * z0;

			// Converts back to angles. Atan2 with a non-negative rho keeps Dec within [−π/2, π/2].
			// RA comes out in (−π, π] and is shifted by 2π, so −0.1 becomes about 6.1832.
			double rho = Math.Sqrt(Math.Pow(x1,2) + Math.Pow(y1, 2));

			DecRad1 = Math.Atan2(z1, rho);
            RARad1 = Math.Atan2(y1, x1);
            if (RARad1 < 0)
                RARad1 += 2.0 * Math.PI;
            if (RARad1 > 2.0 * Math.PI)
                RARad1 -= 2.0 * Math.PI;
		}

		public static void XtoThetaPhi(MathLib.Vect3 P, int Tsign, ref double Theta, ref double Phi)
		{
			// Theta is the polar angle from +Z in [0, π] and Phi is the angle around Z. Both come
			// from atan2, so the vector need not be unit length.
			double R = Math.Sqrt(Math.Pow(P.X, 2) + Math.Pow(P.Y, 2));
			Phi = Math.Atan2(P.Y, P.X);
			if (Phi < 0.0) Phi = Phi + 2 * Math.PI;
			Theta = Math.Atan2(R, P.Z);

			// A negative Tsign describes the same direction with a negated Theta and with Phi
			// turned by π.
			if (Tsign < 0)
			{
				Theta = -Theta;
				Phi = Phi + Math.PI;
				MathLib.DeSpin0To2Pi(ref Phi);
			}
		}

		public static MathLib.Vect3 ThetaPhiToX(double Theta, double Phi)
		{
			MathLib.Vect3 P = default(MathLib.Vect3);

			// This is the spherical-to-Cartesian inverse of XtoThetaPhi, with Z along Theta = 0.
			P.X = Math.Cos(Phi) * Math.Sin(Theta);
			P.Y = Math.Sin(Phi) * Math.Sin(Theta);
			P.Z = Math.Cos(Theta);

			MathLib.Normalize(ref P);

			return P;
		}


				


        //**************************************************************************** 
        // CALCULATES THE DIRECTION OF AXIS OF ROTATION OF A TELESCOPE AXIS IN INERTIAL
        // SPACE, R, FROM THE POSITION OF THE TELESCOPE AXIS IN RA AND DEC, RAD, DECD
        // RAD = RIGHT ASCENSION OF TELESCOPE AXIS IN RAD
        // DECD = DECLINATION OF TELESCOPE AXIS IN RAD
        // LSTD = LOCAL SIDEREAL TIME IN DEGREES (TIME EAST OF THE POINT WHERE
        //        THE VERNAL EQUINOX CROSSES THE OBSERVER'S MERIDIAN)
        // JD = JULIAN DATE
        // LATD = LATITUDE OF OBSERVER IN DEGREES
        // RRAD = REFRACTION CORRECTION (OUTPUT OF THIS METHOD)
        // TEM = TEMPERATURE IN DEGREES C
        // PRE = PRESSURE IN MB
        //**************************************************************************** 

        public static MathLib.Vect3 ApparentToX(double RARadApp, double DecRadApp, double LSTRad, double JD, double Latitude, bool Refraction = false, double Temperature = 15.0, double Pressure = 1000.0)
		{
			double ZenRad;
			double LatRad;
			double DecRad;
			double RARad;
			MathLib.Vect3 R = default(MathLib.Vect3);

			// DecRad holds the polar distance π/2 − Dec, RARad holds the hour angle LST − RA, and
			// ZenRad turns the hour angle by −(π/2 + H).
			LatRad = MathLib.DegToRad(Latitude);
			DecRad = Math.PI / 2 - DecRadApp;
			RARad = LSTRad - RARadApp;
			ZenRad = -(Math.PI / 2 + RARad);

			// Tilts the equatorial direction by the colatitude so that +Z is the local zenith. For
			// example, with hour angle 0 and Dec equal to the latitude, ZenRad = −π/2 and DecRad =
			// π/2 − lat, which gives X = 0, Y = 0 and Z = cos² + sin² = 1.
			R.Y = -Math.Cos(ZenRad)      *  Math.Sin(DecRad);
			R.X = (Math.Sin(ZenRad)  * Math.Sin(DecRad) * Math.Cos(Math.PI / 2 - LatRad) + Math.Cos(DecRad) * Math.Sin(Math.PI / 2 - LatRad));
			R.Z = (Math.Cos(DecRad)  * Math.Cos(Math.PI / 2 - LatRad) - Math.Sin(ZenRad) * Math.Sin(DecRad) * Math.Sin(Math.PI / 2 - LatRad));

			MathLib.Normalize(ref R);

			double ZD = 0.0, Az = 0.0;
			// Refraction is applied to the zenith distance. Refract with true lifts the object,
			// and the vector is then rebuilt with the same azimuthal angle.
			if (Refraction)
			{
				XtoThetaPhi(R, 1, ref ZD, ref Az);
				Refract(ref ZD, true, Pressure, Temperature);
				return ThetaPhiToX(ZD, Az);
			}
			else
			{
				return R;
			}

        }

        public static MathLib.Vect3 J2000toX(double RARad2000, double DecRad2000, double LSTRad, double JD, double Latitude, bool Refraction = false, double Temperature = 15.0, double Pressure = 1000.0)
		{

			double RARadApp = 0, DecRadApp = 0;

			// The position is first brought to apparent coordinates of JD, then placed in the
			// local frame.
			FromJ2000ToJD(JD, RARad2000, DecRad2000, ref RARadApp, ref DecRadApp);

			return ApparentToX(RARadApp, DecRadApp, LSTRad, JD, Latitude, Refraction, Temperature, Pressure);

		}



		//**************************************************************************** 
		// CALCULATES THE APPARENT RA, DEC COORDINATES OF A UNIT VECTOR, R, FROM THE
		// TELESCOPE ORIENTATION, R(X, Y, Z), IN INERTIAL SPACE
		// RА IS ZERO AT THE POINT AT WHICH THE VERNAL EQUINOX CROSSES 
		// THE OBSERVER'S MERIDIAN, DEC IS ZERO AT THE OBSERVER'S ZENITH.
		// LSTD = LOCAL SIDEREAL TIME IN DEGREES (TIME EAST OF THE POINT WHERE
		//        THE VERNAL EQUINOX CROSSES THE OBSERVER'S MERIDIAN)
		// JD = JULIAN DATE
		// LATD = LATITUDE OF OBSERVER IN DEGREES
		// RRAD = REFRACTION CORRECTION (INPUT TO THIS METHOD)
		// TEM = TEMPERATURE IN DEGREES C
		// PRE = PRESSURE IN MB
		//**************************************************************************** 

		public static void XtoApparent(MathLib.Vect3 R, double LSTRad, double JD, ref double RARadApp, ref double DecRadApp, double Latitude, bool Refraction = false, double Temperature = 15.0, double Pressure = 1000.0)
		{
			MathLib.Vect3 RAD;
			double LatRad;
			double xxx, yyy, zzz, A, Az;
			// LatRad holds the colatitude in radians, computed from a latitude given in degrees.
			LatRad = (Math.PI / 2 - Latitude * Math.PI / 180);

			RAD = R;
			double ZD = 0, Phi = 0;
			// Refraction is removed before rotating back, which is the mirror order of
			// ApparentToX.
			if (Refraction)
			{
				XtoThetaPhi(R, 1, ref ZD, ref Phi);
				Refract(ref ZD, false, Pressure, Temperature);
				RAD = ThetaPhiToX(ZD, Phi);

			}

			// Rotates about Y by the colatitude, undoing ApparentToX. For the zenith vector (0, 0,
			// 1), xxx = −cos(lat) and zzz = sin(lat), so Dec comes out equal to the latitude.
			xxx = RAD.X * Math.Cos(LatRad) - RAD.Z * Math.Sin(LatRad);
			yyy = RAD.Y;
			zzz = RAD.X * Math.Sin(LatRad) + RAD.Z * Math.Cos(LatRad);

			A = Math.Sqrt(xxx * xxx + yyy * yyy + zzz * zzz);
            // Renormalizes the vector after the rotation. A zero-length vector is left as is
            // instead of being divided by zero.
            if (A > 0.0)
            {
                xxx /= A;
                yyy /= A;
                zzz /= A;
            }

			double BB = Math.Sqrt(xxx * xxx + yyy * yyy);

			DecRadApp = Math.Atan2(zzz, BB);
			// atan2(−y, −x) recovers the hour-angle offset. In the zenith example it gives 0, so
			// RA equals LST.
			Az = Math.Atan2(-yyy, -xxx);
			RARadApp = LSTRad + Az;
			MathLib.DeSpin0To2Pi(ref RARadApp);

		}

		public static void XtoJ2000(MathLib.Vect3 R, double LSTRad, double JD, ref double RARad2000, ref double DecRad2000, double Latitude, bool Refraction = false, double Temperature = 15.0, double Pressure = 1000.0)
		{
			double RARadApp = 0, DecRadApp = 0;

			// The vector is turned into apparent coordinates of JD and then corrected back to
			// J2000.
			XtoApparent(R, LSTRad, JD, ref RARadApp, ref DecRadApp, Latitude, Refraction, Temperature, Pressure);

			FromJDToJ2000(JD, RARadApp, DecRadApp, ref RARad2000, ref DecRad2000);

		}

		public static void AltAztoJ2000(double Alt, double Az, double LSTRad, double JD, ref double RARad2000, ref double DecRad2000, double Latitude, bool Refraction = false, double Temperature = 15.0, double Pressure = 1000.0)
		{
			MathLib.Vect3 R;

			double Zen = 0;
			double Phi = 0 ;
			// Altitude and azimuth are in degrees. The direction is built as a local vector before
			// the J2000 conversion.
			AltAztoThetaPhi(Alt, Az, ref Zen, ref Phi);
			R = ThetaPhiToX(Zen, Phi);
			XtoJ2000(R, LSTRad, JD, ref RARad2000, ref DecRad2000, Latitude, Refraction, Temperature, Pressure);
		}

		public static void J2000toAltAz(double RARad2000, double DecRad2000, double LSTRad, double JD, ref double Alt, ref double Az, double Latitude, bool Refraction = false, double Temperature = 15.0, double Pressure = 1000.0)
		{
			MathLib.Vect3 R;

			// Theta is read with Tsign 1, so it stays in [0, π] and Alt stays within ±90°.
			R = J2000toX(RARad2000, DecRad2000, LSTRad, JD, Latitude, Refraction, Temperature, Pressure);

			double Zen = 0;
			double Phi = 0;
			XtoThetaPhi(R, 1, ref Zen, ref Phi);
			ThetaPhiToAltAz(Zen, Phi, ref Alt, ref Az);
		}


		public static void AltAztoThetaPhi(double Alt, double Az, ref double Theta, ref double Phi)
		{
			// For example, Alt 30° and Az 90° give Theta = π/3 and Phi = −π/2 before the wrap,
			// because Phi runs opposite to azimuth.
			Theta = Math.PI / 2 - MathLib.DegToRad(Alt);
			Phi = - MathLib.DegToRad(Az);
			MathLib.DeSpin0To2Pi(ref Phi);

		}
		public static void ThetaPhiToAltAz(double Theta, double Phi, ref double Alt, ref double Az)
		{
			Alt = MathLib.RadToDeg(Math.PI / 2 - Theta);
			// Negating Phi again restores azimuth, which is then kept in [0, 360). For example,
			// Phi = 3π/2 gives −270, which becomes 90.
			Az  = -MathLib.RadToDeg(Phi);
			if (Az < 0) Az = Az + 360.0;
			if (Az >= 360.0) Az = Az - 360.0;
		}

        //**************************************************************************** 
        // CALCULATES ATMOSPHERIC REFRACTION
        //**************************************************************************** 
        public static void Refract(ref double ZD, bool ToApparentPosition, double Pressure, double Temperature)
		{
			double k;
			double AltDeg;
			double AltDegCorrect;
			double AltDegIn;
			double r;

			// k scales refraction by pressure relative to 1010 mb and by temperature relative to
			// 283 K. With 1010 mb and 10 °C, k = 1.
			k = (Pressure / 1010.0) * (283.0 / (273.0 + Temperature));

			if (ToApparentPosition)
			{
				// True altitude becomes apparent altitude by adding r, in degrees, computed from
				// the true altitude. At 45° with k = 1, tan(45.2055°) ≈ 1.0072, so r ≈ 0.0169°.
				AltDeg = 90.0 - ZD * 180.0 / Math.PI;
				r = k * 0.017 / Math.Tan(MathLib.DegToRad(AltDeg + (10.3 / (AltDeg + 5.11))));
				AltDegIn = AltDeg + r;
				ZD = (90.0 - AltDegIn) * Math.PI / 180.0;
			}
			else
			{
				// Going from apparent to true, a first estimate uses a formula written in apparent
				// altitude. The forward formula is then evaluated twice at the improving true
				// altitude, and each result is subtracted from the input.
				AltDegIn = 90.0 - ZD * 180.0 / Math.PI;
				r = k * 0.016666666666666666 / Math.Tan(MathLib.DegToRad(AltDegIn + (7.31 / (AltDegIn + 4.4))));
				AltDegCorrect = AltDegIn - r;
				// trial solution
				r = k * 0.017 / Math.Tan(MathLib.DegToRad(AltDegCorrect + (10.3 / (AltDegCorrect + 5.11))));
				AltDeg = AltDegIn - r;
				// correction solution
				r = k * 0.017 / Math.Tan(MathLib.DegToRad(AltDeg + (10.3 / (AltDeg + 5.11))));
				AltDeg = AltDegIn - r;
				ZD = (90.0 - AltDeg) * Math.PI / 180.0;
			}
		}


		public static void RiseSetTransit(double RARad2000, double DecRad2000, double JD, double LSTRad, double Latitude, double LTRad, ref bool Circumpolar, ref double LTRiseRad, ref double LTSetRad, ref double LTTransitRad)
		{
			double sf, f;
			double Dec = 0, RA = 0;
			double ArcCosH, H, H1, H2;
			double t;
			// Latitude is in degrees. The J2000 position is first moved to apparent coordinates of
			// JD.
			double LatRad = MathLib.DegToRad(Latitude);
			double RA2000_1 = RARad2000;
			double Dec2000_1 = DecRad2000;


			FromJ2000ToJD(JD, RA2000_1, Dec2000_1, ref RA, ref Dec);

			// sf is the cosine of the hour angle at the geometric horizon. When |sf| ≥ 1 the
			// object never crosses the horizon, so only the transit time is set and the rise and
			// set outputs keep their incoming values.
			sf = (-Math.Tan(LatRad) * Math.Tan(Dec));
			if ((sf >= 1.0) | (sf <= -1.0))
			{
				Circumpolar = true;
			}
			else
			{
				Circumpolar = false;
			}
			if (!Circumpolar)
			{
				f = Math.Sqrt(1.0 - Math.Pow(sf, 2));
				// atan2(sqrt(1 − sf²), sf) equals arccos(sf) in [0, π]. Rise happens when the
				// sidereal time reaches RA minus this angle.
				ArcCosH = Math.Atan2(f, sf);
				H1 = RA - ArcCosH;
				// Divides a sidereal angle by 2π·366.2422/365.2422 to get a fraction of a solar
				// day. A negative result moves to the next day, so the event lies ahead of LTRad.
				t = (H1 - LSTRad) / (2 * Math.PI * 366.2422 / 365.2422);
				if (t < 0)
					t = t + 1;
				LTRiseRad = LTRad + t * (2 * Math.PI);
				if (LTRiseRad > 2 * Math.PI) LTRiseRad = LTRiseRad - 2 * Math.PI;
				H2 = RA + ArcCosH;
				t = (H2 - LSTRad) / (2 * Math.PI * 366.2422 / 365.2422);
				if (t < 0)
					t = t + 1;
				LTSetRad = LTRad + t * (2 * Math.PI);
				if (LTSetRad > 2 * Math.PI) LTSetRad = LTSetRad - 2 * Math.PI;
			}
			// Transit is at sidereal time equal to RA. For example, with RA = LST + π/2, t ≈
			// 0.2493 and the transit falls about 1.5665 rad after LTRad.
			H = RA;
			t = (H - LSTRad) / (2 * Math.PI * 366.2422 / 365.2422);
			if (t < 0) t = t + 1;
			LTTransitRad = LTRad + t * (2 * Math.PI);
			if (LTTransitRad > 2 * Math.PI) LTTransitRad = LTTransitRad - 2 * Math.PI;
		}

		//****************************************************************************
		// LONGITUDE OF PERIHELION, ORBITAL ECCENTRICITY, AND LONGITUDE OF SUN
		//****************************************************************************
		public static double LongitudeOfPerihelion(double JD)
		{
			double Cent;
            // eps converts LeapSeconds + 32.184 seconds into Julian centuries, since 3.15576E9 s =
            // 36525 × 86400. Cent is therefore counted on the terrestrial time scale.
            double eps = (LeapSeconds + 32.184) / (3.15576E9); // difference between terrestial and coordinate time
            Cent = (JD - 2451545.0) / 36525.0 + eps;
			
			double lp = 102.93735 + 0.71953 * Cent + 0.00046 * Cent * Cent;
			lp = lp * Math.PI / 180.0;
			MathLib.DeSpin0To2Pi(ref lp);
			return lp;
		}

		public static double Eccentricity(double JD)
		{
			double Cent;

            // The eccentricity is a dimensionless polynomial in Julian centuries from JD
            // 2451545.0.
            Cent = (JD - 2451545.0) / 36525.0;
			return 0.016708617 - 0.000042037 * Cent - 0.000000123600 * Cent * Cent;
		}

		// Longitude of the Sun, Meeus, p152
		//
		public static double LongitudeSun(double JD)
		{
			double Cent;
            double eps = (LeapSeconds + 32.184) / (3.15576E9); // difference between terrestial and coordinate time
            Cent = (JD - 2451545.0) / 36525.0 + eps;

            // L0 and M are in degrees. M is converted to radians for the sine terms, while C stays
            // in degrees and is added to L0 before the final conversion.
            double L0 = 280.46645 + 36000.76983 * Cent + 0.0003032 * Math.Pow(Cent, 2.0);
			double M = 357.5291 + 35999.0503 * Cent - 0.0001559 * Math.Pow(Cent, 2.0) - 0.00000048 * Math.Pow(Cent, 3.0);
			M = M * 0.017453292519943295;
			double C = (1.9146 - 0.004817 * Cent - 0.000014 * Cent * Cent) * Math.Sin(M);
			C = C + (0.019993 - 0.000101 * Cent) * Math.Sin(2.0 * M);
			C = C + 0.000290  * Math.Sin(3.0 * M);

			double lambda;
			lambda = L0 + C;
			lambda = lambda * Math.PI / 180;
			MathLib.DeSpin0To2Pi(ref lambda);
			return lambda;
		}

		public static double NLongitude(double JD)
		{
			double Cent;

			Cent = (JD - 2451545.0) / 36525.0;
			double dPSI, LSun, WNodeLong;
			// W and WNodeLong are degree polynomials converted to radians. The four-term series
			// gives arcseconds, which are then turned into radians. Nutate adds this value to
			// ecliptic longitude.
			double W = 125.04452 - 1934.136261 * Cent + 0.0020708 * Math.Pow(Cent, 2.0) + Math.Pow(Cent, 3.0) / 450000.0;
			W = W * Math.PI / 180;
			WNodeLong = 218.31654591 + 481267.88134236 * Cent - 0.00163 * Math.Pow(Cent, 2.0) + Math.Pow(Cent, 3.0) / 538841.0 - Math.Pow(Cent, 4.0) / 65194000.0;
			WNodeLong = WNodeLong * Math.PI / 180;
			LSun = LongitudeSun(JD);
			dPSI = -17.2 * Math.Sin(W) - 1.32 * Math.Sin(2.0 * LSun) - 0.23 * Math.Sin(2.0 * WNodeLong) + 0.21 * Math.Sin(2.0 * W);
			dPSI = dPSI / 3600.0;
			dPSI = dPSI * Math.PI / 180;
			return dPSI;
		}

		public static double NObliquity(double JD)
		{
			double Cent;

			Cent = (JD - 2451545.0) / 36525.0;
			double dEPS, LSun, WNodeLong;
			double W = 125.04452 - 1934.136261 * Cent + 0.0020708 * Math.Pow(Cent, 2.0) + Math.Pow(Cent, 3.0) / 450000.0;
			W = W * Math.PI / 180;
			WNodeLong = 218.31654591 + 481267.88134236 * Cent - 0.00163 * Math.Pow(Cent, 2.0) + Math.Pow(Cent, 3.0) / 538841.0 - Math.Pow(Cent, 4.0) / 65194000.0;
			WNodeLong = WNodeLong * Math.PI / 180;
			LSun = LongitudeSun(JD);

			// This is the cosine counterpart of NLongitude with the same angles, and TrueObliquity
			// adds it to the mean obliquity.
			dEPS = 9.2 * Math.Cos(W) + 0.57 * Math.Cos(2.0 * LSun) + 0.10 * Math.Cos(2.0 * WNodeLong) - 0.09 * Math.Cos(2.0 * W);
			dEPS = dEPS / 3600.0;
			dEPS = dEPS * Math.PI / 180;
			return dEPS;
		}

		public static double MeanObliquity(double JD)
		{
			double Cent;

            Cent = (JD - 2451545.0) / 36525.0;
			// At JD 2451545.0 the polynomial vanishes, leaving 23.4392911°, or about 0.40909 rad.
			double eps0 = 23.43929111111111;
			eps0 = eps0 + (-46.815 * Cent - 0.00059 * Math.Pow(Cent, 2.0) + 0.001813 * Math.Pow(Cent, 3.0)) / 3600;
			eps0 = eps0 * Math.PI / 180;
			return eps0;
		}

		public static double TrueObliquity(double JD)
		{
			return MeanObliquity(JD) + NObliquity(JD);
		}



        // Convert ecliptic to celestial
        //
        public static void EclipticToCelestialMean(double JD, double LambdaRad, double BetaRad, ref double RARad, ref double DecRad)
        {
            // Rotates about the equinox axis by the mean obliquity. RA comes from atan2 and is not
            // wrapped to [0, 2π), while Dec from Asin lies within ±π/2.
            double eps = MeanObliquity(JD);
            RARad = Math.Atan2(Math.Sin(LambdaRad) * Math.Cos(eps) - Math.Tan(BetaRad) * Math.Sin(eps), Math.Cos(LambdaRad));
            DecRad = Math.Asin(Math.Sin(BetaRad) * Math.Cos(eps) + Math.Cos(BetaRad) * Math.Sin(eps) * Math.Sin(LambdaRad));
        }

        public static void EclipticToCelestialTrue(double JD, double LambdaRad, double BetaRad, ref double RARad, ref double DecRad)
        {
            // Matches EclipticToCelestialMean but uses the true obliquity, which includes
            // nutation.
            double eps = TrueObliquity(JD);
            RARad = Math.Atan2(Math.Sin(LambdaRad) * Math.Cos(eps) - Math.Tan(BetaRad) * Math.Sin(eps), Math.Cos(LambdaRad));
            DecRad = Math.Asin(Math.Sin(BetaRad) * Math.Cos(eps) + Math.Cos(BetaRad) * Math.Sin(eps) * Math.Sin(LambdaRad));
        }

        // Convert celestial to ecliptic
        //
        public static void CelestialToEclipticTrue(double JD, double RARad, double DecRad, ref double LambdaRad, ref double BetaRad)
        {
            double eps = TrueObliquity(JD);

            // This is the inverse rotation by the true obliquity. Lambda is left in (−π, π].
            LambdaRad = Math.Atan2(Math.Sin(RARad) * Math.Cos(eps) + Math.Tan(DecRad) * Math.Sin(eps), Math.Cos(RARad));
            BetaRad = Math.Asin(Math.Sin(DecRad) * Math.Cos(eps) - Math.Cos(DecRad) * Math.Sin(eps) * Math.Sin(RARad));

        }

        public static void CelestialToEclipticMean(double JD, double RARad, double DecRad, ref double LambdaRad, ref double BetaRad)
        {
            double eps;

            // Matches CelestialToEclipticTrue but uses the mean obliquity.
            eps = MeanObliquity(JD);

            LambdaRad = Math.Atan2(Math.Sin(RARad) * Math.Cos(eps) + Math.Tan(DecRad) * Math.Sin(eps), Math.Cos(RARad));
            BetaRad = Math.Asin(Math.Sin(DecRad) * Math.Cos(eps) - Math.Cos(DecRad) * Math.Sin(eps) * Math.Sin(RARad));
        }

        public static void Nutate(bool Forward, double JD, double RARad0, double DecRad0, ref double RARad1, ref double DecRad1)
		{
			double LambdaRad0 = 0, BetaRad0 = 0, dLambdaRad, dEpsRad, Obliquity, NObli, NLong;
			double Sign;

			if (Forward)
				Sign = 1.0;
			else
				Sign = -1.0;

			// Above 86° of declination the tan(Dec) terms below grow large. Instead of using them,
			// the position is moved to ecliptic coordinates, its longitude is shifted, and it is
			// rotated back with the other obliquity.
			if (Math.Abs(DecRad0 * 180.0 / Math.PI) > 86.0)
			{
                if (Forward)
                {
                    CelestialToEclipticMean(JD, RARad0, DecRad0, ref LambdaRad0, ref BetaRad0);
                    EclipticToCelestialTrue(JD, LambdaRad0 + Sign * NLongitude(JD), BetaRad0, ref RARad1, ref DecRad1);
                }
                else
                {
                    CelestialToEclipticTrue(JD, RARad0, DecRad0, ref LambdaRad0, ref BetaRad0);
                    EclipticToCelestialMean(JD, LambdaRad0 + Sign * NLongitude(JD), BetaRad0, ref RARad1, ref DecRad1);
                }

				// Folds a declination past either pole, as in FromJDToJ2000.
				if (DecRad1 > Math.PI / 2.0)
				{
					DecRad1 = (Math.PI) - DecRad1;
					RARad1 = RARad1 + (Math.PI);
					if (RARad1 > 2 * Math.PI) RARad1 = RARad1 - 2 * Math.PI;
				}
				if (-DecRad1 > Math.PI / 2.0)
				{
					DecRad1 = -((Math.PI) + DecRad1);
					RARad1 = RARad1 + (Math.PI);
					if (RARad1 > 2 * Math.PI) RARad1 = RARad1 - 2 * Math.PI;
				}
			}
			else
			{
				NLong = NLongitude(JD);
				Obliquity = TrueObliquity(JD);
				NObli = NObliquity(JD);

				// First-order shifts in RA and Dec from nutation in longitude and in obliquity.
				// Sign −1 subtracts the same shifts. The result is not wrapped here, and the
				// callers FromJ2000ToJD and FromJDToJ2000 wrap it.
				dLambdaRad = (Math.Cos(Obliquity) + Math.Sin(Obliquity) * Math.Sin(RARad0) * Math.Tan(DecRad0)) * NLong;
				dLambdaRad = dLambdaRad - Math.Cos(RARad0) * Math.Tan(DecRad0) * NObli;

				dEpsRad = Math.Sin(Obliquity) * Math.Cos(RARad0) * NLong;
				dEpsRad = dEpsRad + Math.Sin(RARad0) * NObli;

				RARad1 = RARad0 + Sign * dLambdaRad;
				DecRad1 = DecRad0 + Sign * dEpsRad;
			}

		}

		public static void Aberrate(bool Forward, double JD, double RARad0, double DecRad0, ref double RARad1, ref double DecRad1)
		{
			double LambdaRad0 = 0, BetaRad0 = 0;
			double LSun, Ecc, LOPeri, Obliquity;
			double dLambdaRad, dBetaRad;
			double dAlpha, dDeltaRad;
			double Sign;
			// KAppA is in arcseconds, so every shift is divided by 3600 and then turned into
			// radians.
			double KAppA = 20.49552;
			LSun = LongitudeSun(JD);
			Ecc = Eccentricity(JD);
			LOPeri = LongitudeOfPerihelion(JD);
			Obliquity = TrueObliquity(JD);

			if (Forward)
				Sign = 1.0;
			else
				Sign = -1.0;

			// Above 85° the 1/cos(Dec) term would grow large, so the shift is applied in ecliptic
			// longitude and latitude instead. The eccentricity terms use the longitude of
			// perihelion.
			if (Math.Abs(DecRad0 * 180.0 / Math.PI) > 85.0)
			{
                CelestialToEclipticTrue(JD, RARad0, DecRad0, ref LambdaRad0, ref BetaRad0);
                dLambdaRad = KAppA * (-Math.Cos(LSun - LambdaRad0) + Ecc * Math.Cos(LOPeri - LambdaRad0)) / Math.Cos(BetaRad0);
                dLambdaRad /= 3600.0;
                dLambdaRad = dLambdaRad * Math.PI / 180;
                dBetaRad = -KAppA * Math.Sin(BetaRad0) * (Math.Sin(LSun - LambdaRad0) - Ecc * Math.Sin(LOPeri - LambdaRad0));
                dBetaRad /= 3600.0;
                dBetaRad = dBetaRad * Math.PI / 180;
				EclipticToCelestialTrue(JD, LambdaRad0 + Sign * dLambdaRad, BetaRad0 + Sign * dBetaRad, ref RARad1, ref DecRad1);

				if (DecRad1 > Math.PI / 2.0)
				{
					DecRad1 = (Math.PI) - DecRad1;
					RARad1 = RARad1 + (Math.PI);
					if (RARad1 > 2 * Math.PI) RARad1 = RARad1 - 2 * Math.PI;
				}
				if (-DecRad1 > Math.PI / 2.0)
				{
					DecRad1 = -((Math.PI) + DecRad1);
					RARad1 = RARad1 + (Math.PI);
					if (RARad1 > 2 * Math.PI) RARad1 = RARad1 - 2 * Math.PI;
				}
			}
			else
			{
				// Equatorial first-order aberration shifts, built from the Sun's longitude and the
				// eccentricity terms. The RA shift is divided by cos(Dec).
				dAlpha = -Math.Cos(RARad0) * Math.Cos(LSun) * Math.Cos(Obliquity) - Math.Sin(RARad0) * Math.Sin(LSun);
				dAlpha = dAlpha + Ecc * Math.Cos(RARad0) * Math.Cos(LOPeri) * Math.Cos(Obliquity) + Ecc * Math.Sin(RARad0) * Math.Sin(LOPeri);
				dAlpha = dAlpha / Math.Cos(DecRad0);
				dAlpha = KAppA * dAlpha / 3600.0;
				dAlpha = dAlpha * Math.PI / 180;
				dDeltaRad = -Math.Cos(LSun) * Math.Cos(Obliquity) * (Math.Tan(Obliquity) * Math.Cos(DecRad0) - Math.Sin(RARad0) * Math.Sin(DecRad0));
				dDeltaRad = dDeltaRad - Math.Cos(RARad0) * Math.Sin(DecRad0) * Math.Sin(LSun);
				dDeltaRad = dDeltaRad + Ecc * Math.Cos(LOPeri) * Math.Cos(Obliquity) * (Math.Tan(Obliquity) * Math.Cos(DecRad0) - Math.Sin(RARad0) * Math.Sin(DecRad0));
				dDeltaRad = dDeltaRad + Ecc * Math.Cos(RARad0) * Math.Sin(DecRad0) * Math.Sin(LOPeri);
				dDeltaRad = (KAppA * dDeltaRad) / 3600.0;
				dDeltaRad = dDeltaRad * Math.PI / 180;
				RARad1 = RARad0 + Sign * dAlpha;
				DecRad1 = DecRad0 + Sign * dDeltaRad;
			}
		}

		public static void MeanToApparent(double JD, double RARadMean, double DecRadMean, ref double RARadApp, ref double DecRadApp)
		{
			double RARadTrue = 0;
			double DecRadTrue = 0;

			// Nutation runs first and aberration second. ApparentToMean applies them in the
			// reverse order with Sign −1, and each correction is evaluated at the position passed
			// to it.
			Nutate(true, JD, RARadMean, DecRadMean, ref RARadTrue, ref DecRadTrue);
			Aberrate(true, JD, RARadTrue, DecRadTrue, ref RARadApp, ref DecRadApp);

		}

		public static void ApparentToMean(double JD, double RARadApp, double DecRadApp, ref double RARadMean, ref double DecRadMean)
		{
			double RARadTrue = 0;
			double DecRadTrue = 0;

			Aberrate(false, JD, RARadApp, DecRadApp, ref RARadTrue, ref DecRadTrue);
			Nutate(false, JD, RARadTrue, DecRadTrue, ref RARadMean, ref DecRadMean);

		}



	}
}
