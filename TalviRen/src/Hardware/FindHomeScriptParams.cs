namespace TalviRen.Hardware
{
	/// <summary>
	/// Params for find home script (i.e. AcrFocuserFindHomeScript)
	/// </summary>
	public class FindHomeScriptParams
	{
		/// <summary>
		/// Settings to use with Series-5 controller for find-home on the focuser.
		/// </summary>
		public static FindHomeScriptParams Series5FocuserDefaults {
			get {
				// Focuser distances below are written in microns and multiplied by this scale to
				// get encoder counts, so 150 microns/sec becomes about 69664 counts/sec.
				double encodersCountsPerMicron = 464.4283;
				// Each access builds a new instance, so callers may change the result without
				// altering these defaults.
				return new FindHomeScriptParams {
					InitialVelocityUnitsPerSecond = 150.0 * encodersCountsPerMicron,
					FinalApproachVelocityUnitsPerSecond = 5.0 * encodersCountsPerMicron,
					MaxPositiveInitialSearchDistance = 1.5 * 1000.0 * 1000.0,
					MaxNegativeInitialSearchDistance = 6.5 * 1000.0 * 1000.0,
					SetEncoderAfterHoming = true,
					EncoderValueToSetAfterHoming = 2400.0 * encodersCountsPerMicron,
					SetLimitsAfterHoming = true,
					NegativeLimitToSetAfterHoming = 0,
					PositiveLimitToSetAfterHoming = 15000.0 * encodersCountsPerMicron,
					GotoTargetAfterHoming = false,
					TargetPositionAfterHoming = 7500.0 * encodersCountsPerMicron,
					FinalGotoVelocityPerSecond = 250.0 * encodersCountsPerMicron,
				};
			}
		}

		/// <summary>
		/// Settings to use with Series-5 controller for find-home on the RC700 secondary focuser.
		/// </summary>
		public static FindHomeScriptParams RC700SecondaryFocuserDefaults {
			// The search distances here mix units: the positive one is 7500 microns in counts,
			// about 6.39 million, while the negative one is a raw count of 21 million.
			get {
				double encodersCountsPerMicron = 851.452;
				return new FindHomeScriptParams {
					InitialVelocityUnitsPerSecond = 150.0 * encodersCountsPerMicron,
					FinalApproachVelocityUnitsPerSecond = 5.0 * encodersCountsPerMicron,
					MaxPositiveInitialSearchDistance = 7500.0 * encodersCountsPerMicron,
					MaxNegativeInitialSearchDistance = 21.0 * 1000.0 * 1000.0,
					SetEncoderAfterHoming = true,
					EncoderValueToSetAfterHoming = 2000.0 * encodersCountsPerMicron,
					SetLimitsAfterHoming = true,
					NegativeLimitToSetAfterHoming = 0,
					PositiveLimitToSetAfterHoming = 25000.0 * encodersCountsPerMicron,
					GotoTargetAfterHoming = false,
					TargetPositionAfterHoming = 12500.0 * encodersCountsPerMicron,
					FinalGotoVelocityPerSecond = 200.0 * encodersCountsPerMicron,
				};
			}
		}

		/// <summary>
		/// Settings to use with Series-5 controller for find-home on the RC1000 secondary focuser.
		/// </summary>
		public static FindHomeScriptParams RC1000SecondaryFocuserDefaults {
			// Each access builds a fresh instance, so changes by one caller never reach another.
			get {
				double encodersCountsPerMicron = 662.0;
				return new FindHomeScriptParams {
					InitialVelocityUnitsPerSecond = 200.0 * encodersCountsPerMicron,
					FinalApproachVelocityUnitsPerSecond = 5.0 * encodersCountsPerMicron,
					MaxPositiveInitialSearchDistance = 5000.0 * encodersCountsPerMicron,
					MaxNegativeInitialSearchDistance = 17.0 * 1000.0 * 1000.0,
					SetEncoderAfterHoming = true,
					EncoderValueToSetAfterHoming = 3000.0 * encodersCountsPerMicron,
					SetLimitsAfterHoming = true,
					NegativeLimitToSetAfterHoming = 0,
					PositiveLimitToSetAfterHoming = 26000.0 * encodersCountsPerMicron,
					GotoTargetAfterHoming = false,
					TargetPositionAfterHoming = 12500.0 * encodersCountsPerMicron,
					FinalGotoVelocityPerSecond = 200.0 * encodersCountsPerMicron,
				};
			}
		}

		/// <summary>
		/// Settings to use with Series-5 controller for find-home on the PW 1000 focuser.
		/// </summary>
		public static FindHomeScriptParams PW1000FocuserDefaults {
			// Both search distances here are given in microns and scaled, so the negative search
			// is 30000 microns, about 8.51 million counts.
			get {
				double encodersCountsPerMicron = 283.708;
				return new FindHomeScriptParams {
					InitialVelocityUnitsPerSecond = 150.0 * encodersCountsPerMicron,
					FinalApproachVelocityUnitsPerSecond = 5.0 * encodersCountsPerMicron,
					MaxPositiveInitialSearchDistance = 3 * 1000.0 * encodersCountsPerMicron,
					MaxNegativeInitialSearchDistance = 30000 * encodersCountsPerMicron,
					SetEncoderAfterHoming = true,
					EncoderValueToSetAfterHoming = 2000.0 * encodersCountsPerMicron,
					SetLimitsAfterHoming = true,
					NegativeLimitToSetAfterHoming = 0,
					PositiveLimitToSetAfterHoming = 31000.0 * encodersCountsPerMicron,
					GotoTargetAfterHoming = false,
					TargetPositionAfterHoming = 5000.0 * encodersCountsPerMicron,
					FinalGotoVelocityPerSecond = 250.0 * encodersCountsPerMicron,
				};
			}
		}

		/// <summary>
		/// Settings to use with Series-5 controller for find-home on rotator.
		/// </summary>
		public static FindHomeScriptParams Series5RotatorDefaults {
			// Rotator values are raw encoder counts with no scale factor; the limits are symmetric
			// about the zero that is set at home.
			get {
				return new FindHomeScriptParams {
					InitialVelocityUnitsPerSecond = 50000,
					FinalApproachVelocityUnitsPerSecond = 2000,
					MaxPositiveInitialSearchDistance = 4000000,
					MaxNegativeInitialSearchDistance = 4000000,
					SetEncoderAfterHoming = true,
					EncoderValueToSetAfterHoming = 0,
					SetLimitsAfterHoming = true,
					NegativeLimitToSetAfterHoming = -3485696,
					PositiveLimitToSetAfterHoming = 3485696,
					GotoTargetAfterHoming = false,
					TargetPositionAfterHoming = 500000,
					FinalGotoVelocityPerSecond = 50000,
				}.Clone();
			}
		}

		/// <summary>If true, set encoder value after finding home</summary>
		public bool SetEncoderAfterHoming { get; set; }

		/// <summary>If SetEncoderAfterHoming is true, set encoder position to this value</summary>
		public double EncoderValueToSetAfterHoming { get; set; }

		/// <summary>If true, set position limits after finding home</summary>
		public bool SetLimitsAfterHoming { get; set; }

		/// <summary>If SetLimitsAfterHoming is true, positive position limit is set to this value</summary>
		public double PositiveLimitToSetAfterHoming { get; set; }

		/// <summary>If SetLimitsAfterHoming is true, negative position limit is set to this value</summary>
		public double NegativeLimitToSetAfterHoming { get; set; }

		/// <summary>If true, goto the target position after homing is complete</summary>
		public bool GotoTargetAfterHoming { get; set; }

		/// <summary>
		/// Position we should goto after the homing is complete
		/// </summary>
		public double TargetPositionAfterHoming { get; set; }

		/// <summary>Script should end with a goto to target at this velocity</summary>
		public double FinalGotoVelocityPerSecond { get; set; }

		/// <summary>
		/// Initial velocity of homing operation, in encoder units per second.
		/// </summary>
		public double InitialVelocityUnitsPerSecond { get; set; }

		/// <summary>
		/// Controller will move up to this distance in one direction to search for home sensor before concluding that it must move the other way.
		/// </summary>
		public double MaxPositiveInitialSearchDistance { get; set; }

		/// <summary>
		/// Controller will move up to this distance in one direction to search for home sensor before concluding that it must move the other way.
		/// </summary>
		public double MaxNegativeInitialSearchDistance { get; set; }

		/// <summary>
		/// Final speed in 'units per second' when touching the home sensors. Controller will move in reverse until both sensors are cleared before touching sensor again at final speed.
		/// </summary>
		public double FinalApproachVelocityUnitsPerSecond { get; set; }

		/// <summary>
		/// Clone this object
		/// </summary>
		/// <returns></returns>
		public FindHomeScriptParams Clone ()
		{
			// A shallow copy is enough because every member is a value type.
			return (FindHomeScriptParams) this.MemberwiseClone();
		}
	}
}
