/*
 * Converts between angle units (radians, degrees, hours, arcminutes, arcseconds) and provides
 * small numeric helpers: rounding, clamping, wrapping into a periodic range, planar and
 * great-circle distance and bearing, stepped ranges, GCD/LCM, and polar and time helpers. All
 * members are static and keep no state. The conversions chain the ratio constants through degrees.
 * The cardinal-direction lookup relies on the range wrapping.
 */
using System;
using System.Collections.Generic;

namespace TalviRen.Maths {
	public class MathUtil {
		/// <summary>
		/// Ratio constants are named From2To. A const may refer to one declared below it, so
		/// declaration order does not matter. Hours map to degrees at 15 per hour, so 24 h equals
		/// 360°.
		/// </summary>
		public const double R2D = 1 / D2R;
		public const double D2H = 1 / H2D;
		public const double D2M = 60;
		public const double M2S = 60;
		public const double S2M = 1 / M2S;
		public const double M2D = 1 / D2M;
		public const double H2D = 15;
		public const double D2R = Math.PI / 180;

		#region Conversions

		public static double RadsToHours(double rads) {
			return rads * R2D * D2H;
		}
		public static double RadsToDegs(double rads) {
			return rads * R2D;
		}
		public static double RadsToArcmin(double rads) {
			return rads * R2D * D2M;
		}
		public static double RadsToArcsec(double rads) {
			return rads * R2D * D2M * M2S;
		}

		public static double HoursToRads(double hours) {
			return hours * H2D * D2R;
		}
		public static double HoursToDegs(double hours) {
			return hours * H2D;
		}
		public static double HoursToArcmin(double hours) {
			return hours * H2D * D2M;
		}
		public static double HoursToArcsec(double hours) {
			return hours * H2D * D2M * M2S;
		}

		public static double DegsToRads(double degs) {
			return degs * D2R;
		}
		public static double DegsToHours(double degs) {
			return degs * D2H;
		}
		public static double DegsToArcmin(double degs) {
			return degs * D2M;
		}
		public static double DegsToArcsec(double degs) {
			return degs * D2M * M2S;
		}

		public static double ArcminToRads(double arcmin) {
			return arcmin * M2D * D2R;
		}
		public static double ArcminToHours(double arcmin) {
			return arcmin * M2D * D2H;
		}
		public static double ArcminToDegs(double arcmin) {
			return arcmin * M2D;
		}
		public static double ArcminToArcsec(double arcmin) {
			return arcmin * M2S;
		}

		/// <summary>
		/// Arcseconds reach degrees by dividing by 60 twice, reusing M2D for both steps because
		/// both ratios are 60. For example, 3600″ gives 1°.
		/// </summary>
		public static double ArcsecToRads(double arcsec) {
			return arcsec * M2D * M2D * D2R;
		}
		public static double ArcsecToHours(double arcsec) {
			return arcsec * M2D * M2D * D2H;
		}
		public static double ArcsecToDegs(double arcsec) {
			return arcsec * M2D * M2D;
		}
		public static double ArcsecToArcmin(double arcsec) {
			return arcsec * M2D;
		}

		#endregion

		#region Misc

		/// <summary>
		/// Rounds to the nearest multiple of quantStep: 7.3 with step 0.5 gives 14.6, which rounds
		/// to 15, giving 7.5. A zero step returns value unchanged. Math.Round's default sends exact
		/// halves to the even neighbour.
		/// </summary>
		public static double Quantize(double value, double quantStep) {
			if (quantStep == 0d) { return value; }
			return Math.Round(value / quantStep) * quantStep;
		}

		/// <summary>
		/// Exact halves also go to the even neighbour here, so 2.5 gives 2 and 3.5 gives 4.
		/// </summary>
		public static int RoundInt(double value) {
			return (int)Math.Round(value);
		}

		public static double Clamp(double value, double min, double max) {
			return value < min ? min : value > max ? max : value;
		}

		public static decimal ClampDecimal(decimal value, decimal min, decimal max) {
			return value < min ? min : value > max ? max : value;
		}

		// http://stackoverflow.com/a/18389608/1021144
		public static double Rerange(double value, double min, double max) {
			// Wraps value periodically into [min, max).
			var range = max - min;
			// C#'s % keeps the dividend's sign, so the inner remainder may be negative. Adding
			// range and taking % again lands it in [0, range). For example, -30 in 0..360: -30 %
			// 360 = -30, then 330 % 360 = 330, plus 0 gives 330.
			return ((range + ((value - min) % range)) % range) + min;
		}

		/// <summary>
		/// The result lies in [min, min + 360).
		/// </summary>
		public static double RerangeDegs(double value, double min) {
			return Rerange(value, min, min + 360);
		}

		public static double RerangeRads(double value, double min) {
			return Rerange(value, min, min + 2 * Math.PI);
		}

		#endregion

		#region Distance

		public static double Hypot(double dx, double dy) {
			return Math.Sqrt(dx * dx + dy * dy);
		}

		public static double Distance(double x1, double y1, double x2, double y2) {
			return Hypot(x2 - x1, y2 - y1);
		}

		// Ported from haversine function
		// https://www.mathworks.com/help/map/ref/distance.html#bvh_wk0
		public static double SphericalDistanceRads(double lon1Rads, double lat1Rads, double lon2Rads, double lat2Rads) {
			// In the haversine terms, a0 is sin² of half the latitude difference and a1 is sin² of
			// half the longitude difference, scaled by both latitude cosines. Arguments take
			// longitude before latitude, unlike the bearing method below.
			var slat = (lat2Rads - lat1Rads) / 2;
			var slon = (lon2Rads - lon1Rads) / 2;
			var a0 = Math.Sin(slat);
			a0 *= a0;
			var a1 = Math.Sin(slon);
			a1 *= a1 * Math.Cos(lat1Rads) * Math.Cos(lat2Rads);
			// The atan2 form gives the central angle in radians, which is the distance on a unit
			// sphere; multiply by a radius to get a length.
			var arclen = 2 * Math.Atan2(Math.Sqrt(a0 + a1), Math.Sqrt(1 - a0 - a1));
			return arclen;
		}

		/// <summary>
		/// Gives the initial great-circle bearing from start to end, in radians in -π..π, clockwise
		/// from north. This method takes latitude before longitude.
		/// </summary>
		public static double BearingBetweenLatLonRads(double startLatRads, double startLonRads, double endLatRads, double endLonRads) {
			var y = Math.Sin(endLonRads - startLonRads) * Math.Cos(endLatRads);
			var x = Math.Cos(startLatRads) * Math.Sin(endLatRads) - Math.Sin(startLatRads)
				* Math.Cos(endLatRads) * Math.Cos(endLonRads - startLonRads);

			return Math.Atan2(y, x);
		}

		public static string AzimuthDegsToCardinalDirection(double azimuthDegs) {
			// Wrapping into [0, 360) keeps the index below non-negative; each name covers 45°.
			azimuthDegs = RerangeDegs(azimuthDegs, 0);
			string[] cardinal = { "N", "NE", "E", "SE", "S", "SW", "W", "NW" };
			// Rounding to the nearest sector and taking % 8 folds angles near 360 back to N:
			// 350/45 = 7.78, which rounds to 8, then 0, giving "N". Exact halfway angles follow
			// Math.Round's even rounding, so 22.5 gives N.
			return cardinal[(int)Math.Round(azimuthDegs / 45) % 8];
		}

		#endregion

		#region Ranges

		// MATLAB's begin:increment:end syntax... begin+inc... but always ends at end
		public static IEnumerable<double> InclusiveRange(double begin, double end, double increment) {
			// Each value is begin + i*increment rather than a running sum, so rounding error does
			// not build up. For example, 0 to 1 by 0.4 yields 0, 0.4, 0.8, 1. If begin is not
			// below end, only end is yielded.
			for (long i = 0; begin + i * increment < end; i++) {
				yield return begin + i * increment;
			}
			yield return end;
		}

		#endregion

		#region LCM & GCD 

		// Euclid's algorithm
		public static int GreatestCommonDivisor(int a, int b) {
			// Signs are dropped. A zero input returns the other value's magnitude, so GCD(0, b) =
			// |b|.
			a = Math.Abs(a);
			b = Math.Abs(b);
			if (a == 0 || b == 0) { return a + b; }
			// Uses the subtraction form: 12, 18 becomes 12, 6, then 6, 6, giving 6.
			while (a != b) {
				if (a > b) {
					a -= b;
				} else {
					b -= a;
				}
			}
			return a;
		}
		/// <summary>
		/// Folds pairwise from left to right and needs at least one value. A single value is
		/// returned unchanged, including its sign.
		/// </summary>
		public static int GreatestCommonDivisor(params int[] values) {
			var result = values[0];
			for (var i = 1; i < values.Length; i++) {
				result = GreatestCommonDivisor(result, values[i]);
			}

			return result;
		}

		// smallest positive integer that both inputs divide evenly into
		public static int LeastCommonMultiple(int a, int b) {
			// Computes |a·b| / gcd: for 4 and 6, 24 / 2 = 12.
			return Math.Abs(a * b) / GreatestCommonDivisor(a, b);
		}
		/// <summary>
		/// Folds pairwise like the GCD overload and needs at least one value.
		/// </summary>
		public static int LeastCommonMultiple(params int[] values) {
			var result = values[0];
			for (var i = 1; i < values.Length; i++) {
				result = LeastCommonMultiple(result, values[i]);
			}

			return result;
		}

		#endregion

		#region Coordinates and time

		/// <summary>(x, y) of the point at radius r and angle thetaRads from the x axis.</summary>
		public static (double, double) PolarToCartesian(double r, double thetaRads) {
			return (r * Math.Cos(thetaRads), r * Math.Sin(thetaRads));
		}

		/// <summary>(r, thetaRads) of the point (x, y); theta in -pi..pi.</summary>
		public static (double, double) CartesianToPolar(double x, double y) {
			return (Hypot(x, y), Math.Atan2(y, x));
		}

		/// <summary>The first time after t that is a whole multiple of the given seconds (counted from DateTime's zero, so a day gives midnight).</summary>
		public static DateTime NextMultipleOfSeconds(DateTime t, int seconds) {
			// An int number of seconds times the long TicksPerSecond gives a long step.
			long step = seconds * TimeSpan.TicksPerSecond;
			// Integer division floors the ticks to the step, and +1 moves strictly past t. A time
			// already on a boundary therefore moves a full step: 10:00:00 with 3600 gives
			// 11:00:00. Kind is kept.
			return new DateTime((t.Ticks / step + 1) * step, t.Kind);
		}

		#endregion
	}
}
