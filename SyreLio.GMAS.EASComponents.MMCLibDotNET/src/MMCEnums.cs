/*
 * Collects the numeric enumerations the MMC .NET layer exchanges with native code and devices,
 * where a member's integer value, not its name, is what gets stored or sent. Many values are
 * explicit, and some sets skip numbers or start above zero, so default(T), which is 0, is not
 * always a named member. Paired enums such as POSITION_UU_TYPE and PositionUnits give the same
 * numbers two naming styles, so a value can be cast between them. eEVENT_MASK and TouchProbeConfig
 * are bit sets built by adding or OR-ing single bits.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// NOT_SET (-1) sits below the 0 to 7 type codes. Because BYTE_ARR is 0, a zero-initialised
    /// value reads as a byte array, not as NOT_SET.
    /// </summary>
    public enum VAR_TYPE
    {
        NOT_SET = -1,
        BYTE_ARR = 0,
        S_BYTE = 1,
        BYTE = 2,
        SHORT = 3,
        USHORT = 4,
        INT = 5,
        UINT = 6,
        FLOAT = 7
    }

    /// <summary>
    /// Should be according to mmc.h :eE_MC_SPEED_SETTINGS
    /// </summary>
    public enum VELOCITY_UU_TYPE
    {
        /// <summary>
        /// Implicit numbering from 0 gives MICROMETERS_PER_SEC 1, ASTERISK 10, MILIRADIANS_PER_SEC
        /// 11, NANOMETERS_PER_SEC 12 and LAST 13, one past the last unit; inserting a member
        /// mid-list shifts every later value.
        /// </summary>
        VELOCITY_UU_TYPE_NO_CONVERSION = 0,
        VELOCITY_UU_TYPE_MICROMETERS_PER_SEC,
        VELOCITY_UU_TYPE_MILIMETERS_PER_SEC,
        VELOCITY_UU_TYPE_INCHES_PER_SEC,
        VELOCITY_UU_TYPE_DEGREES_PER_SEC,
        VELOCITY_UU_TYPE_RADIANS_PER_SEC,
        VELOCITY_UU_TYPE_ROUNDS_PER_MINUTE,
        VELOCITY_UU_TYPE_ROUNDS_PER_SEC,
        VELOCITY_UU_TYPE_OTHER,
        VELOCITY_UU_TYPE_UNDEFINED,
        VELOCITY_UU_TYPE_ASTERISK,
        VELOCITY_UU_TYPE_MILIRADIANS_PER_SEC,
        VELOCITY_UU_TYPE_NANOMETERS_PER_SEC,
        VELOCITY_UU_TYPE_LAST
    }

    /// <summary>
    /// Should be according to mmc.h :eE_MC_POS_SETTINGS
    /// </summary>
    public enum POSITION_UU_TYPE
    {
        /// <summary>
        /// Numbers run 0 to 8 implicitly, with MILIRADIANS at 8; ASTERISK is pinned at 10, leaving
        /// 9 without a member, so NANOMETERS is 11 and LAST 12.
        /// </summary>
        POSITION_UU_TYPE_NO_CONVERSION = 0,
        POSITION_UU_TYPE_MICROMETERS,
        POSITION_UU_TYPE_MILIMETERS,
        POSITION_UU_TYPE_INCHES,
        POSITION_UU_TYPE_DEGREES,
        POSITION_UU_TYPE_RADIANS,
        POSITION_UU_TYPE_OTHER,
        POSITION_UU_TYPE_UNDEFINED,
        POSITION_UU_TYPE_MILIRADIANS,
        POSITION_UU_TYPE_ASTERISK = 10,
        POSITION_UU_TYPE_NANOMETERS,
        POSITION_UU_TYPE_LAST
    }

    /// <summary>
    /// Each member copies its POSITION_UU_TYPE value, so a cast either way keeps the number.
    /// Nanometers is 11 and Milliradians 8 even though they are listed in a different order, and
    /// POSITION_UU_TYPE_LAST has no counterpart.
    /// </summary>
    public enum PositionUnits
    {
        NoConversion = POSITION_UU_TYPE.POSITION_UU_TYPE_NO_CONVERSION,
        Nanometers = POSITION_UU_TYPE.POSITION_UU_TYPE_NANOMETERS,
        Micrometers = POSITION_UU_TYPE.POSITION_UU_TYPE_MICROMETERS,
        Millimeters = POSITION_UU_TYPE.POSITION_UU_TYPE_MILIMETERS,
        Inches = POSITION_UU_TYPE.POSITION_UU_TYPE_INCHES,
        Milliradians = POSITION_UU_TYPE.POSITION_UU_TYPE_MILIRADIANS,
        Degrees = POSITION_UU_TYPE.POSITION_UU_TYPE_DEGREES,
        Radians = POSITION_UU_TYPE.POSITION_UU_TYPE_RADIANS,

        Other = POSITION_UU_TYPE.POSITION_UU_TYPE_OTHER,        
        Undefined = POSITION_UU_TYPE.POSITION_UU_TYPE_UNDEFINED,
        Asterisk = POSITION_UU_TYPE.POSITION_UU_TYPE_ASTERISK,
    }

    /// <summary>
    /// Follows the same scheme over VELOCITY_UU_TYPE, for example NanometersPerSec 12 and
    /// MilliradiansPerSec 11; VELOCITY_UU_TYPE_LAST has no counterpart.
    /// </summary>
    public enum VelocityUnits
    {
        NoConversion = VELOCITY_UU_TYPE.VELOCITY_UU_TYPE_NO_CONVERSION,
        NanometersPerSec = VELOCITY_UU_TYPE.VELOCITY_UU_TYPE_NANOMETERS_PER_SEC,
        MicrometersPerSec = VELOCITY_UU_TYPE.VELOCITY_UU_TYPE_MICROMETERS_PER_SEC,
        MillimetersPerSec = VELOCITY_UU_TYPE.VELOCITY_UU_TYPE_MILIMETERS_PER_SEC,
        InchesPerSec = VELOCITY_UU_TYPE.VELOCITY_UU_TYPE_INCHES_PER_SEC,
        MilliradiansPerSec = VELOCITY_UU_TYPE.VELOCITY_UU_TYPE_MILIRADIANS_PER_SEC,
        DegreesPerSec = VELOCITY_UU_TYPE.VELOCITY_UU_TYPE_DEGREES_PER_SEC,
        RadiansPerSec = VELOCITY_UU_TYPE.VELOCITY_UU_TYPE_RADIANS_PER_SEC,
        RoundsPerMinute = VELOCITY_UU_TYPE.VELOCITY_UU_TYPE_ROUNDS_PER_MINUTE,
        RoundsPerSec = VELOCITY_UU_TYPE.VELOCITY_UU_TYPE_ROUNDS_PER_SEC,
        Other = VELOCITY_UU_TYPE.VELOCITY_UU_TYPE_OTHER,
        Undefined = VELOCITY_UU_TYPE.VELOCITY_UU_TYPE_UNDEFINED,
        Asterisk = VELOCITY_UU_TYPE.VELOCITY_UU_TYPE_ASTERISK,
    }

    /// <summary>
    /// Numbered 0 to 6 in declaration order, so a default value reads as Undefined.
    /// </summary>
    public enum Stage
    {
        Undefined,
        DataTransfer,
        Resetting,
        Burning,
        ImageLoading,
        ImageChecking,
        ImageLoadFinished
    }

    /// <summary>
    /// Apart from eEVENT_TYPE_NONE and eEVENT_TYPE_ALL, each member sets a single bit, so masks
    /// combine with | and test with &amp;, and 0x2, 0x4 and 0x8 have no member. eEVENT_TYPE_ALL
    /// sets every bit except 0x10000000, which still covers every defined bit up to 0x00800000.
    /// </summary>
    [Flags]
    public enum eEVENT_MASK : uint // same as internal MMC library
    {
        // Exchange data of group or instance
        eEVENT_TYPE_NONE = 0X00000000,
        eEVENT_TYPE_COMM_ASYNC_REPLY = 0X00000001,
        eEVENT_TYPE_DOWNLOAD_FW = 0X00000010,
        // Emergency errors
        eEVENT_TYPE_COMM_EMGCY = 0X00000020,
        // Motion ended events
        eEVENT_TYPE_COMM_MOTION_ENDED = 0X00000040,
        // Control heartbeat errors
        eEVENT_TYPE_COMM_HEARTBEAT_ERROR = 0X00000080,
        // PDO commands
        eEVENT_TYPE_COMM_PDO_RECEIVED = 0X00000100,
        eEVENT_TYPE_DRIVE_ERROR = 0X00000200,
        eEVENT_TYPE_EMIT = 0X00000400,
        // At this time whenever a motion ended without an error the home ended
        // event will be sent, since we don't know how to differentiate if
        eEVENT_TYPE_HOME_ENDED = 0X00000800,
        // DLL system errors.
        eEVENT_TYPE_SYSTEM_ERROR = 0X00001000,
        // Motion ended by modbus event, stepper dedicated
        eEVENT_TYPE_MODBUS = 0X00002000,
        // Touch probe position captured
        eEVENT_TYPE_TOUCH_PROBE_ENDED = 0X00004000,
        // Report of error that was forced by the mmc inteernal node fault mechnisem
        eEVENT_TYPE_NODE_ERROR = 0X00008000,
        // Signal stop on limit event
        eEVENT_TYPE_STOP_ON_LIMIT = 0X00010000,
        // Table underflow event
        eEVENT_TYPE_TABLE_UNDERFLOW = 0X00020000,
        // When a node sends an async event.
        eEVENT_TYPE_SEND_ASYNC_EVENT = 0X00040000,
        eEVENT_TYPE_NODE_CONNECTED = 0X00080000,

        eEVENT_TYPE_GLOBAL_ASYNC_REPLY = 0X00100000,
        // Init finished warning
        eEVENT_TYPE_NODE_INIT_FINISHED = 0X00200000,
        eEVENT_TYPE_FB_NOTIFICATION = 0X00400000,
        eEVENT_TYPE_NODE_POLICY = 0X00800000,
        // Event types open to the user.
        eEVENT_TYPE_ALL = 0XEFFFFFFF,
    } // EVENT_MASK;

    /// <summary>
    /// Enabled is 0, so a default-initialised state reads as enabled rather than UNKNOWN (2).
    /// </summary>
    public enum eMMC_NODE_STATE
    {
        eMMC_NODE_STATE_ENABLED,
        eMMC_NODE_STATE_DISABLED,
        eMMC_NODE_STATE_UNKNOWN
    }

    /// <summary>
    /// Implicitly numbered 0 (SET_HEARTBEAT) to 3 (SYS_RESET).
    /// </summary>
    public enum eGLOBAL_ASYNC_EVENT // not in mmc.h
    {
        eGLOBAL_SET_HEARTBEAT,
        eGLOBAL_SET_SYNC,
        eGLOBAL_GMAS_INIT,
        eGLOBAL_SYS_RESET,
    }

    /// <summary>
    /// Async events
    /// Classifies all the events that user can send to node using MMC_SendProfiledRawDataAsync.
    /// except last event that should be filled by user when sending non predefined events.
    /// </summary>
    public enum eASYNC_EVENT : int
    {
        /// <summary>
        /// Codes run contiguously from 0 to 21 on an explicit int base; 0 is the undefined entry
        /// and the named events take 1 to 21.
        /// </summary>
        eASYNC_EVENT_UNDEFINED = 0,
        eASYNC_EVENT_SDO_DOWNLOAD = 1,
        eASYNC_EVENT_SDO_UPLOAD = 2,
        eASYNC_EVENT_CHANGE_MOTION_MODE = 3,
        eASYNC_EVENT_INTERP_CMD_GET = 4,
        eASYNC_EVENT_READ_DI_GROUP = 5,
        eASYNC_EVENT_WRITE_DO_GROUP = 6,
        eASYNC_EVENT_CONFIG_REG_PARAM_EVENT_PDO3 = 7,
        eASYNC_EVENT_CONFIG_REG_PARAM_EVENT_PDO4 = 8,
        eASYNC_EVENT_CONFIG_USER_PARAM_EVENT_PDO3 = 9,
        eASYNC_EVENT_CONFIG_USER_PARAM_EVENT_PDO4 = 10,
        eASYNC_EVENT_CANCEL_PARAM_EVENT_PDO3 = 11,
        eASYNC_EVENT_CANCEL_PARAM_EVENT_PDO4 = 12,
        eASYNC_EVENT_RESET = 13,
        eASYNC_EVENT_INTERP_CMD_SET = 14,
        eASYNC_EVENT_SEND_RAW_DATA = 15,
        eASYNC_EVENT_EXECUTE_LABEL = 16,
        eASYNC_EVENT_CONFIG_PDO_COMM_PARAM = 17,
        eASYNC_EVENT_CONFIG_VIRTUAL_ENC = 18,

        eASYNC_EVENT_BULK_UPLOAD = 19,
        eASYNC_EVENT_SDO_DOWNLOAD_MOTION_PROCESS = 20,
        eASYNC_EVENT_SDO_UPLOAD_MOTION_PROCESS = 21,
    }

    #region Personality Enums

    #endregion
    /// <summary>
    /// Profile Sim
    /// </summary>
    public enum PROF_SIM_RECORDER_VALS_ENUM
    {
        /// <summary>
        /// None is 0 and the seven summary channels take 1 to 7. Four blocks of 16 per-axis
        /// channels (X, Y, Z, U, V, W, N1 to N9, S) follow for position, velocity,
        /// acceleration/deceleration and jerk, starting at 8, 24, 40 and 56. For example,
        /// DESIRED_VEL_Z is 24 + 2 = 26, and PROF_SIM_RECORDER_MAX ends the list at 72.
        /// </summary>
        None,
        PROF_SIM_RECORDER_DESIRED_POS,
        PROF_SIM_RECORDER_DESIRED_VEL,
        PROF_SIM_RECORDER_VECT_VEL,
        PROF_SIM_RECORDER_VECT_ACDC,
        PROF_SIM_RECORDER_VECT_JERK,
        PROF_SIM_RECORDER_DESIRED_JERK,
        PROF_SIM_RECORDER_DESIRED_ACDC,
        PROF_SIM_RECORDER_DESIRED_POS_X,
        PROF_SIM_RECORDER_DESIRED_POS_Y,
        PROF_SIM_RECORDER_DESIRED_POS_Z,
        PROF_SIM_RECORDER_DESIRED_POS_U,
        PROF_SIM_RECORDER_DESIRED_POS_V,
        PROF_SIM_RECORDER_DESIRED_POS_W,
        PROF_SIM_RECORDER_DESIRED_POS_N1, //!< Not supported by MMC
        PROF_SIM_RECORDER_DESIRED_POS_N2, //!< Not supported by MMC
        PROF_SIM_RECORDER_DESIRED_POS_N3, //!< Not supported by MMC
        PROF_SIM_RECORDER_DESIRED_POS_N4, //!< Not supported by MMC
        PROF_SIM_RECORDER_DESIRED_POS_N5, //!< Not supported by MMC
        PROF_SIM_RECORDER_DESIRED_POS_N6, //!< Not supported by MMC
        PROF_SIM_RECORDER_DESIRED_POS_N7, //!< Not supported by MMC
        PROF_SIM_RECORDER_DESIRED_POS_N8, //!< Not supported by MMC
        PROF_SIM_RECORDER_DESIRED_POS_N9, //!< Not supported by MMC
        PROF_SIM_RECORDER_DESIRED_POS_S,
        PROF_SIM_RECORDER_DESIRED_VEL_X,
        PROF_SIM_RECORDER_DESIRED_VEL_Y,
        PROF_SIM_RECORDER_DESIRED_VEL_Z,
        PROF_SIM_RECORDER_DESIRED_VEL_U,
        PROF_SIM_RECORDER_DESIRED_VEL_V,
        PROF_SIM_RECORDER_DESIRED_VEL_W,
        PROF_SIM_RECORDER_DESIRED_VEL_N1,
        PROF_SIM_RECORDER_DESIRED_VEL_N2,
        PROF_SIM_RECORDER_DESIRED_VEL_N3,
        PROF_SIM_RECORDER_DESIRED_VEL_N4,
        PROF_SIM_RECORDER_DESIRED_VEL_N5,
        PROF_SIM_RECORDER_DESIRED_VEL_N6,
        PROF_SIM_RECORDER_DESIRED_VEL_N7,
        PROF_SIM_RECORDER_DESIRED_VEL_N8,
        PROF_SIM_RECORDER_DESIRED_VEL_N9,
        PROF_SIM_RECORDER_DESIRED_VEL_S,
        PROF_SIM_RECORDER_DESIRED_ACDC_X,
        PROF_SIM_RECORDER_DESIRED_ACDC_Y,
        PROF_SIM_RECORDER_DESIRED_ACDC_Z,
        PROF_SIM_RECORDER_DESIRED_ACDC_U,
        PROF_SIM_RECORDER_DESIRED_ACDC_V,
        PROF_SIM_RECORDER_DESIRED_ACDC_W,
        PROF_SIM_RECORDER_DESIRED_ACDC_N1,
        PROF_SIM_RECORDER_DESIRED_ACDC_N2,
        PROF_SIM_RECORDER_DESIRED_ACDC_N3,
        PROF_SIM_RECORDER_DESIRED_ACDC_N4,
        PROF_SIM_RECORDER_DESIRED_ACDC_N5,
        PROF_SIM_RECORDER_DESIRED_ACDC_N6,
        PROF_SIM_RECORDER_DESIRED_ACDC_N7,
        PROF_SIM_RECORDER_DESIRED_ACDC_N8,
        PROF_SIM_RECORDER_DESIRED_ACDC_N9,
        PROF_SIM_RECORDER_DESIRED_ACDC_S,
        PROF_SIM_RECORDER_DESIRED_JERK_X,
        PROF_SIM_RECORDER_DESIRED_JERK_Y,
        PROF_SIM_RECORDER_DESIRED_JERK_Z,
        PROF_SIM_RECORDER_DESIRED_JERK_U,
        PROF_SIM_RECORDER_DESIRED_JERK_V,
        PROF_SIM_RECORDER_DESIRED_JERK_W,
        PROF_SIM_RECORDER_DESIRED_JERK_N1,
        PROF_SIM_RECORDER_DESIRED_JERK_N2,
        PROF_SIM_RECORDER_DESIRED_JERK_N3,
        PROF_SIM_RECORDER_DESIRED_JERK_N4,
        PROF_SIM_RECORDER_DESIRED_JERK_N5,
        PROF_SIM_RECORDER_DESIRED_JERK_N6,
        PROF_SIM_RECORDER_DESIRED_JERK_N7,
        PROF_SIM_RECORDER_DESIRED_JERK_N8,
        PROF_SIM_RECORDER_DESIRED_JERK_N9,
        PROF_SIM_RECORDER_DESIRED_JERK_S,
        PROF_SIM_RECORDER_MAX
    }

    /// <summary>
    /// Each value equals the millisecond count in its name, for example PDO_TIMER_25_MILISEC is 25,
    /// so a cast yields the period directly; 0 is the NON entry, and the largest value, 255, fits
    /// in one byte.
    /// </summary>
    public enum PDO_TIMER_EVENT_ENUM
    {
        PDO_TIMER_NON = 0,
        PDO_TIMER_1_MILISEC = 1,
        PDO_TIMER_2_MILISEC = 2,
        PDO_TIMER_3_MILISEC = 3,
        PDO_TIMER_4_MILISEC = 4,
        PDO_TIMER_5_MILISEC = 5,
        PDO_TIMER_10_MILISEC = 10,
        PDO_TIMER_20_MILISEC = 20,
        PDO_TIMER_25_MILISEC = 25,
        PDO_TIMER_50_MILISEC = 50,
        PDO_TIMER_100_MILISEC = 100,
        PDO_TIMER_150_MILISEC = 150,
        PDO_TIMER_200_MILISEC = 200,
        PDO_TIMER_250_MILISEC = 250,
        PDO_TIMER_255_MILISEC = 255
    }

    /// <summary>
    /// Only 3 and 4 are defined, matching the numbers in the names, so the default value 0 is not a
    /// member.
    /// </summary>
    public enum PDO_NUMBER_ENUM
    {
        PDO_NUM_3 = 3,
        PDO_NUM_4 = 4,
    }

    /// <summary>
    /// Starts at 1, so default(PDO_PARAM_TYPE_ENUM) is 0 and matches neither member.
    /// </summary>
    public enum PDO_PARAM_TYPE_ENUM
    {
        PDO_PARAM_REG=1,
        PDO_PARAM_USE=2,
    }

    /// <summary>
    /// Zero-based, so each value is one less than the number in its name: SIN_GEN_1 is 0 and
    /// SIN_GEN_2 is 1.
    /// </summary>
    public enum SIN_GEN_TYPE_ENUM
    {
        SIN_GEN_1 = 0,
        SIN_GEN_2 = 1,
    }

    /// <summary>
    /// Stop is 0, start 1 and immediate stop 2.
    /// </summary>
    public enum SIN_GEN_CMD_ENUM
    {
        SIN_GEN_STOP=0,
        SIN_GEN_START=1,
        SIN_GEN_STOP_IMM=2,
    }

    /// <summary>
    /// Implicitly 0 target, 1 actual and 2 auxiliary position.
    /// </summary>
    public enum PCS_REF_AXIS_SRC_ENUM
	{
        NC_PCS_TARGET_POS,
        NC_PCS_ACTUAL_POS,
        NC_PCS_AUX_POS
    }

    public enum PCS_ROTATION_ANGLE_UNITS_ENUM
	{
        PCS_DEGREE,
        PCS_RADIAN
    }
    /// <summary>
    /// A single member, so eTRJ_MODE_BASE (0) is also the default value.
    /// </summary>
    public enum TRAJECTORY_MODE_ENUM
    {
        eTRJ_MODE_BASE,
    }


    /// <summary>
    /// Values are explicit and not contiguous: OPM402_NO is -1, 2 and 5 are skipped, and 0 is not a
    /// member.
    /// </summary>
    public enum OPM402
    {
        OPM402_NO = -1,
        OPM402_PROFILE_POSITION_MODE = 1,
        OPM402_PROFILE_VELOCITY_MODE = 3,
        OPM402_TORQUE_PROFILE_MODE = 4,
        OPM402_HOMING_MODE = 6,
        OPM402_INTERPOLATED_POSITION_MODE = 7,
        OPM402_CYCLIC_SYNC_POSITION_MODE = 8,
        OPM402_CYCLIC_SYNC_VELOCITY_MODE = 9,
        OPM402_CYCLIC_SYNC_TORQUE_MODE = 10,
    }
    /// <summary>
    /// Only 0, 2 and 4 to 7 are used. In these values the 0x2 bit separates each INVERT member from
    /// its NON_INVERT twin (0/2, 4/6, 5/7), and the 0x1 bit separates EVERY_EDGE from RISING_A
    /// among the 1/T modes.
    /// </summary>
    public enum QUAD_VELOCITY_MODE
    {
        QUAD_VELOCITY_MODE_INVERT_DIR_POSITION_DERIVATIVE = 0,
        QUAD_VELOCITY_MODE_NON_INVERT_DIR_POSITION_DERIVATIVE = 2,
        QUAD_VELOCITY_MODE_INVERT_DIR_1_OVER_T_RISING_A = 4,
        QUAD_VELOCITY_MODE_INVERT_DIR_1_OVER_T_EVERY_EDGE = 5,
        QUAD_VELOCITY_MODE_NON_INVERT_DIR_1_OVER_T_RISING_A = 6,
        QUAD_VELOCITY_MODE_NON_INVERT_DIR_1_OVER_T_EVERY_EDGE = 7,

    }
    public enum PDOTrigger
    {
        // When Trigger is set as Sync, every Sync PDO will send.
        // When it's set as event, the event will be set by the
        // event enum or count.
        Sync = 0x01,
        /// <summary>
        /// Async (0xFF) and Event (0xFE) sit at the top of a byte's range, far from Sync at 0x01.
        /// </summary>
        Async = 0xFF,
        Event = 0xFE
    }
    public enum PDODirection
    {
        RxPDO = 0x00,
        TxPDO = 0x01
    }
    /// <summary>
    /// Starts at 1, so 0 is not a member.
    /// </summary>
    public enum SEND_SDO_SERVICE
    {
        ///		To send donwload commands.
        Download = 1,

        ///		To send upload commands.
        Upload = 2
    }
    /// <summary>
    /// Disable and Enable take 0 and 1, while Clear is set apart at 255, the largest byte value.
    /// </summary>
    public enum ProfileConditioningCmd
    {
        Disable = 0,
        Enable = 1,
        Clear = 255
    }

    /// <summary>
    /// Each value is a sum of bits, and every member sets bit 0. Bit 1 marks continuous modes, bit
    /// 4 rising edge and bit 5 falling edge, while bits 6 and 7 mark the two encoder quad options.
    /// For example, ContinuousModeRisingAndFallingEdges is 16 + 32 + 2 + 1 = 51 and
    /// SingleModeRisingEdge is 16 + 1 = 17.
    /// </summary>
    public enum TouchProbeConfig
    {
        SingleModeRisingEdge = (1 << 4) + (1 << 0),
        SingleModeFallingEdge = (1 << 5) + (1 << 0),
        SingleModeRisingAndFallingEdges = (1 << 4) + (1 << 5) + (1 << 0),

        ContinuousModeRisingEdge = (1 << 4) + (1 << 1) + (1 << 0),
        ContinuousModeFallingEdge = (1 << 5) + (1 << 1) + (1 << 0),
        ContinuousModeRisingAndFallingEdges = (1 << 4) + (1 << 5) + (1 << 1) + (1 << 0),

        EncoderQuad1 = (1 << 6) + (1 << 0),
        EncoderQuad2 = (1 << 7) + (1 << 0)
    }

    /// <summary>
    /// Explicit 0 to 3; EMPTY (2) and NONE (3) are distinct values, so a check for one does not
    /// match the other.
    /// </summary>
    public enum PIVarDirection
    {
        ePI_INPUT = 0,
        ePI_OUTPUT = 1,
        /// <summary>
        /// Marks an unused entry of a PI bulk read.
        /// </summary>
        ePI_VAR_DIR_EMPTY = 2,
        ePI_NONE = 3
    }

    /// <summary>
    /// Implicitly 0 (ePI_BOOL) to 13 (ePI_INVALID), with ePI_DOUBLE at 10; adding a member before
    /// ePI_INVALID shifts its value.
    /// </summary>
    public enum PI_VAR_TYPES
    {
        ePI_BOOL,
        ePI_SIGNED_CHAR,
        ePI_UNSIGNED_CHAR,
        ePI_SIGNED_SHORT,
        ePI_UNSIGNED_SHORT,
        ePI_SIGNED_INT,
        ePI_UNSIGNED_INT,
        ePI_SIGNED_LONG_LONG,
        ePI_UNSIGNED_LONG_LONG,
        ePI_FLOAT,
        ePI_DOUBLE,
        ePI_BITWISE,
        ePI_8MULTIPLE,
        ePI_INVALID,
    }

    /// <summary>
    /// CPLD is 1 and SYSTEM 2, so 0 is not a member.
    /// </summary>
    public enum SYS_UPDATE_OPTIONS
    {
        CPLD	= 1,
        SYSTEM	= 2,
    };
    /// <summary>
    /// Start through EnablePermission take 0 to 6 implicitly, while StartEx and StopEx are pinned
    /// apart at 98 and 99.
    /// </summary>
    public enum UserCommandOperation
    {
        Start,
        Stop,
        IsRunning,
        IsExist,
        Remove,
        IsAnyGexeRunning,
        EnablePermission,
        StartEx = 98,
        StopEx = 99,
    }
    /// <summary>
    /// Implicitly 0 (Undefined) to 6 (AccessDenied), so a default value reads as Undefined.
    /// </summary>
    public enum UserFileTransferStatus
    {
        Undefined,
        TransferIsNotStarted,
        TransferIsStarted,
        TransferSucceeded,
        TransferFailed,
        FileNotFound,
        AccessDenied
    }
    /// <summary>
    /// Implicitly 0 for both directions, 1 for positive only and 2 for negative only.
    /// </summary>
    public enum OC_TABLE_DIRECTION
    {
        eOC_TABLE_BI_DIR,   // Both+ and -
        eOC_TABLE_POS_DIR,  // Only +
        eOC_TABLE_NEG_DIR,  // Only -
    }
    /// <summary>
    /// Numbered 0 to 7 in the same order as the TFTP protocol's error codes, from not defined to no
    /// such user.
    /// </summary>
    public enum TftpErrorType
    {
        NotDefined,
        FileNotFound,
        AccessViolation,
        DiskFull,
        IllegalOperation,
        UnknownTransferID,
        FileAlreadyExists,
        NoSuchUser
    }
}
