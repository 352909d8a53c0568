namespace TalviRen.Hardware
{
    /// <summary>
    /// Homing parameters for a motor axis; positions and velocities are in encoder counts, and each
    /// preset builds a fresh instance so callers may change the result without touching the others.
    /// </summary>
    public class FindHomeScriptSettings
    {
        public static FindHomeScriptSettings Series5FocuserDefaults {
            get {
                // Counts per millimetre, so each setting is millimetres times this factor, e.g.
                // 150 mm/s becomes 150 * 464.4283 = 69664.245 counts per second.
                const double EncoderResolution = 464.4283;

                // Clone on a freshly built object still hands each caller its own copy; the class
                // has only value-type properties, so MemberwiseClone copies everything.
                return new FindHomeScriptSettings {
                     InitialVelocityUnitsPerSecond = 150 * EncoderResolution, // 150 mm/s
                     FinalApproachVelocityUnitsPerSecond  = 5 * EncoderResolution, //   5 mm/s
                     MaxPositiveInitialSearchDistance = 1500000,
                     MaxNegativeInitialSearchDistance = 6500000,
                     //Encoder Value after Homing:                           2400  mm
                     SetEncoderAfterHoming = true,
                     EncoderValueToSetAfterHoming = 2400 * EncoderResolution, // 2400 mm
                     SetLimitsAfterHoming = true,
                     NegativeLimitToSetAfterHoming = 0,
                     PositiveLimitToSetAfterHoming = 15000 * EncoderResolution, // 15000 mm
                     // Goto Target after Homing
                     GotoTargetAfterHoming = false,
                     TargetPositionAfterHoming = 7500 * EncoderResolution, // 7500 mm
                     //Final:                                                250  mm/s
                     FinalGotoVelocityPerSecond = 250 * EncoderResolution, // 250 mm/s
                }.Clone();
            }
        }

        /// <summary>
        /// Same layout as the Series 5 focuser, but with a different counts-per-millimetre factor
        /// and longer travel.
        /// </summary>
        public static FindHomeScriptSettings RC700SecondaryFocuserDefaults {
            get {
                // 2000 mm after homing becomes 2000 * 851.452 = 1702904 counts.
                const double EncoderResolution = 851.452;

                return new FindHomeScriptSettings {
                     InitialVelocityUnitsPerSecond        = 150 * EncoderResolution, // 150 mm/s
                     FinalApproachVelocityUnitsPerSecond  = 5   * EncoderResolution, //   5 mm/s
                     MaxPositiveInitialSearchDistance     = 7500  * EncoderResolution, //             7500 mm
                     MaxNegativeInitialSearchDistance     = 21000000,
                     //Encoder Value after Homing:                           2000  mm
                     SetEncoderAfterHoming = true,
                     EncoderValueToSetAfterHoming = 2000 * EncoderResolution, // 2000 mm
                     SetLimitsAfterHoming                 = true,
                     NegativeLimitToSetAfterHoming        = 0,
                     PositiveLimitToSetAfterHoming        = 25000  * EncoderResolution, // 25000 mm
                     // Goto Target after Homing
                     GotoTargetAfterHoming                = false,
                     TargetPositionAfterHoming            = 12500 * EncoderResolution, // 12500 mm
                     //Final:                                                200  mm/s
                     FinalGotoVelocityPerSecond           = 200 * EncoderResolution, // 200 mm/s
                }.Clone();
            }
        }

        /// <summary>
        /// Rotator values are written as plain count products with no resolution constant, so they
        /// are not in millimetres.
        /// </summary>
        public static FindHomeScriptSettings Series5RotatorDefaults {
            get {
                return new FindHomeScriptSettings {
                    InitialVelocityUnitsPerSecond        = 100 * 500,
                    FinalApproachVelocityUnitsPerSecond  = 4   * 500,
                    MaxPositiveInitialSearchDistance     = 4000 * 1000,
                    MaxNegativeInitialSearchDistance     = 4000 * 1000,
                    SetEncoderAfterHoming                = true,
                    EncoderValueToSetAfterHoming         = 0,
                    SetLimitsAfterHoming                 = true,
                    NegativeLimitToSetAfterHoming        = -3485696,
                    PositiveLimitToSetAfterHoming        = +3485696,
                    GotoTargetAfterHoming                = false,
                    TargetPositionAfterHoming            = 1000 * 500,
                    FinalGotoVelocityPerSecond           = 100 * 500,
                }.Clone();
            }
        }

        /// <summary>
        /// Define additional actions as a final step of homing
        /// </summary>
        public bool SetEncoderAfterHoming { get; set; }

        /// <summary>
        /// Specifies action. If SetEncoderAfterHoming = false this value is ignored
        /// </summary>
        public double EncoderValueToSetAfterHoming { get; set; }

        /// <summary>
        /// Define additional actions as a final step of homin
        /// </summary>
        public bool SetLimitsAfterHoming { get; set; }

        /// <summary>
        /// Positive limit on drive. If positioner has encoder it should also match encoder value.  
        /// If SetLimitsAfterHoming = false this value is ignored
        /// </summary>
        public double PositiveLimitToSetAfterHoming { get; set; }

        /// <summary>
        /// Negative limit on drive. If positioner has encoder it should also match encoder value.  
        /// If SetLimitsAfterHoming = false this value is ignored
        /// </summary>
        public double NegativeLimitToSetAfterHoming { get; set; }

        /// <summary>
        /// Define additional actions as a final step of homin
        /// </summary>
        public bool GotoTargetAfterHoming { get; set; }

        /// <summary>
        /// Specifies action. If GotoTargetAfterHoming = false this value is ignored
        /// </summary>
        public double TargetPositionAfterHoming { get; set; }

        /// <summary>
        /// Specifies action. If GotoTargetAfterHoming = false or TargetPositionAfterHoming
        /// value is reached as a part of homing this value is ignored
        /// </summary>
        public double FinalGotoVelocityPerSecond { get; set; }

        /// <summary>
        /// Speed of the first search for home, in encoder counts per second.
        /// </summary>
        public double InitialVelocityUnitsPerSecond { get; set; }

        /// <summary>
        /// Maximum move distance in search of Alpha Home in positive direction. 
        /// </summary>
        public double MaxPositiveInitialSearchDistance { get; set; }

        /// <summary>
        /// Maximum move distance in search of Alpha Home in negative direction
        /// </summary>
        public double MaxNegativeInitialSearchDistance { get; set; }

        /// <summary>
        /// Slower speed used for the last approach to home, so the home point is found more
        /// precisely.
        /// </summary>
        public double FinalApproachVelocityUnitsPerSecond { get; set; }

        /// <summary>
        /// A shallow copy is enough because every property is a bool or a double.
        /// </summary>
        public FindHomeScriptSettings Clone()
        {
            return (FindHomeScriptSettings) MemberwiseClone();
        }
    }
}
