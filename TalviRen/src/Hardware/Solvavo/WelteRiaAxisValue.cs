/*
 * Value IDs for the axis command set, split into two numeric blocks: measured and loop-state
 * values 1 to 18, and configuration values 128 to 153. Several members are aliases of IDs in the
 * first block.
 */
namespace TalviRen.Hardware.Solvavo
{
  // Enumerates values on devices accepting the ZENMEFEN Bus axis command set
  public enum WelteRiaAxisValue
  {
    // read-only ZENMEFEN Bus axis values
    CLOCK                   = 1,
    POSITION                = 2,
    MEASURED_VELOCITY       = 3,
    MEASURED_CURRENT        = 4,
    POSITION_SETPOINT       = 5,
    VELOCITY_SETPOINT       = 6,
    TARGET_POSITION         = 7,
    POSITION_ERROR          = 8,
    CORRECTIONAL_VELOCITY   = 9,
    TARGET_VELOCITY         = 10,
    VELOCITY_ERROR          = 11,
    FINAL_OUTPUT_SIGNAL     = 12,
    STATUS_WORD             = 13,
    ERROR_CODE              = 14,
    MOTOR_UTILIZATION       = 15,
    FILTERED_VELOCITY       = 16,
    ACCUMULATED_VELOCITY_INTEGRAL = 17,
    SgAvr                   = 18,
    /// <summary>
    /// These six aliases reuse IDs 2, 13, 12 and 8; Enum.ToString on such a value may return any of
    /// its names, so compare values rather than name strings.
    /// </summary>
    Position                = POSITION,
    ActualPosition          = POSITION,
    StatusWord              = STATUS_WORD,
    StatusWordCode          = STATUS_WORD,
    OutputSignal            = FINAL_OUTPUT_SIGNAL,
    MotorServoFollowingError_TargetMinusActual = POSITION_ERROR,

    // software and hardware configuration values
    PEAK_CURRENT            = 128,
    CONTINUOUS_CURRENT      = 129,
    PEAK_CURRENT_TIME       = 130,
    VEL_P                   = 131,
    VEL_I                   = 132,
    VEL_D                   = 133,
    VEL_I_LIMIT             = 134,
    POS_P                   = 135,
    POS_ERROR_THRESHOLD     = 136,
    POS_ERROR_TIME          = 137,
    MANUAL_OUTPUT_SIGNAL    = 138,
    MANUAL_VELOCITY         = 139,
    MANUAL_POSITION         = 140,
    DEFAULT_ACCELERATION    = 141,
    DEFAULT_VELOCITY        = 142,
    VEL_FILTER_TIME_CONSTANT_SEC    = 143,
    OUTPUT_SIGNAL_LIMIT     = 144,
    /// <summary>
    /// Each software limit has an enable flag followed by its count: 145 and 146 for the positive
    /// limit, 147 and 148 for the negative limit.
    /// </summary>
    POSITIVE_LIMIT_ENABLED  = 145,
    POSITIVE_LIMIT_COUNTS   = 146,
    NEGATIVE_LIMIT_ENABLED  = 147,
    NEGATIVE_LIMIT_COUNTS   = 148,
    USE_CONTROLLER_OUTPUT_SIGNAL = 149,
    USE_CONTROLLER_VELOCITY     = 150,
    USE_CONTROLLER_POSITION     = 151,
    POS_LOOP_DEADBAND           = 152,
    VEL_LOOP_DEADBAND           = 153
  }
}
