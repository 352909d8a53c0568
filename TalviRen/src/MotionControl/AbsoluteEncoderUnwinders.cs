/*
 * Factory methods that build preset unwinder settings, each call returning a new instance with
 * symmetric limits: a wide MinPosDegs/MaxPosDegs span plus narrow windows tied to the two sensor
 * states.
 */
namespace TalviRen.MotionControl {
	public class AbsoluteEncoderUnwinders {
		/// <summary>
		/// Traced through GetConstrainedRange: both sensors low gives -2 to 2, both high gives -6
		/// to 6, and one high with one low gives a 354-degree span, all under the 360 that
		/// ValidateParams requires.
		/// </summary>
		public static AbsoluteEncoderUnwinder PW1000Rotator() {
			return new AbsoluteEncoderUnwinder() {
				MinPosDegs = -352,
				MinPosDegsIfCcwLow = -2,
				MaxPosDegsIfCcwHigh = 6,
				MinPosDegsIfCwHigh = -6,
				MaxPosDegsIfCwLow = 2,
				MaxPosDegs = 352,
				UseCcwSensor = true,
				UseCwSensor = true,
			};
		}
		public static AbsoluteEncoderUnwinder PW1000Azimuth() {
			return new AbsoluteEncoderUnwinder() {
				MinPosDegs = -357.5,
				MinPosDegsIfCcwLow = -0.5,
				MaxPosDegsIfCcwHigh = 4.5,
				MinPosDegsIfCwHigh = -4.5,
				MaxPosDegsIfCwLow = 0.5,
				MaxPosDegs = 357.5,
				UseCcwSensor = true,
				UseCwSensor = true,
			};
		}
		public static AbsoluteEncoderUnwinder PW700Azimuth() {
			return new AbsoluteEncoderUnwinder() {
				MinPosDegs = -356,
				MinPosDegsIfCcwLow = -0.25,
				MaxPosDegsIfCcwHigh = 6,
				MinPosDegsIfCwHigh = -6,
				MaxPosDegsIfCwLow = 0.25,
				MaxPosDegs = 356,
				UseCcwSensor = true,
				UseCwSensor = true,
			};
		}
		/// <summary>
		/// The T600 mount has the PW700 azimuth sensors (the T600 profile sets it up with PW700Azimuth).
		/// </summary>
		public static AbsoluteEncoderUnwinder T600Azimuth() {
			return PW700Azimuth();
		}
		public static AbsoluteEncoderUnwinder CDK700_047_Azimuth() {
			return new AbsoluteEncoderUnwinder() {
				MinPosDegs = -356,
				MinPosDegsIfCcwLow = -1,
				MaxPosDegsIfCcwHigh = 6,
				MinPosDegsIfCwHigh = -6,
				MaxPosDegsIfCwLow = 1,
				MaxPosDegs = 356,
				UseCcwSensor = true,
				UseCwSensor = true,
			};
		}
	}

}
