/*
 * Declares the integer codes and value layouts used by a motion-control binding: parameter
 * identifiers, homing and IEC runtime options, axis, arc and circle selectors, bulk-read
 * configuration indices and communication event groups, plus two callback signatures. None of the
 * types has methods or shared state, so each one's meaning lies entirely in its numeric values and
 * field order. The two parameter enums are numbered from one common range, and many numbers
 * skipped in one of them are used by the other. The struct carrying MarshalAs attributes fixes its
 * array lengths so it can be marshaled by value into unmanaged memory.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;

    /// <summary>
    /// A member without an explicit value is one more than the member before it.
    /// MMC_AXIS_MODE_PARAM is 1 and MMC_DRIVE_ID_PARAM is 5, and then the list jumps to 11.
    /// Renumbering or inserting a member shifts every implicit value that follows, up to the next
    /// explicit assignment.
    /// </summary>
    public enum MMC_BOOLEAN_PARAMETER_LIST_ENUM
    {
        MMC_UNKNOWN_PARAM,
        MMC_AXIS_MODE_PARAM,
        MMC_OP_MODE_PARAM,
        MMC_AXIS_STATE_PARAM,
        MMC_GROUP_ID_PARAM,
        MMC_DRIVE_ID_PARAM,
        /// <summary>
        /// Here 10 is skipped, and 13 is skipped between this member's 11, the 12 of
        /// MMC_AIM_POS_PARAM and the 14 of MMC_ACT_VEL_PARAM. MMC_PARAMETER_LIST_ENUM uses 10 for
        /// MMC_SET_POS_PARAM and 13 for MMC_SET_VEL_PARAM.
        /// </summary>
        MMC_ACT_POS_PARAM = 11,
        MMC_AIM_POS_PARAM,
        MMC_ACT_VEL_PARAM = 14,
        MMC_IN_CONST_VEL_PARAM = 0x11,
        MMC_IN_AC_PARAM = 0x15,
        MMC_IN_DC_PARAM = 0x19,
        MMC_SPATIAL_OPTION_PARAM = 0x1c,
        MMC_CYCLE_TIME_PARAM = 0x1d,
        MMC_RES_ID_PARAM = 30,
        MMC_COMM_I_EV_USR_1_PARAM = 0x21,
        MMC_COMM_I_EV_USR_1_AUX_PARAM = 0x22,
        MMC_COMM_I_EV_USR_2_PARAM = 0x25,
        MMC_COMM_I_EV_USR_2_AUX_PARAM = 0x26,
        MMC_COMM_I_EV_USR_3_PARAM = 0x29,
        MMC_COMM_I_EV_USR_3_AUX_PARAM = 0x2a,
        MMC_COMM_I_EV_USR_4_PARAM = 0x2d,
        MMC_COMM_I_EV_USR_4_AUX_PARAM = 0x2e,
        MMC_CONNECTION_TYPE_PARAM = 0x31,
        MMC_MOTOR_ON_CMD_MAX_TIMEOUT_MS_PARAM = 0x34,
        MMC_SUPPORT_BLENDED_FB_PENDING_PARAM = 0x35,
        MMC_FB_CNT_BEFORE_ACTIVE_FB_ON_END_VELOCITIES_RECALCULATION_PARAM = 0x36,
        MMC_ESTIMATED_TIME_TOBE_ACTIVE_FB_ON_END_VELOCITIES_RECALCULATION_PARAM = 0x37,
        MMC_MAX_CURRENT_PARAM_PARAM = 0x38,
        /// <summary>
        /// 0x45 is 69. It falls between MMC_MAX_TRACKING_ERROR_TIME_PARAM at 68 and
        /// MMC_GMAS_TRACKING_ERROR_PARAM at 70 in MMC_PARAMETER_LIST_ENUM.
        /// </summary>
        MMC_DRIVE_TRACKING_ERROR_PARAM = 0x45,
        MMC_END_MOTION_REASON_PARAM = 0x47,
        MMC_AXIS_ERROR_MASK_PARAM = 0x48,
        MMC_LAST_DRIVE_EMERGENCY_PARAM = 0x49,
        MMC_AXIS_ASYNC_ERROR_CODE_PARAM = 0x4a,
        MMC_FB_DEPTH_PARAM = 0x4b,
        MMC_ANALOG_INPUT_PARAM = 0x4c,
        MMC_EMCY_SET_ERR_PARAM = 0x4d,
        MMC_ETHERCAT_DRV_OUTPUT_PARAM = 0x4e,
        MMC_DIGITAL_INPUT_LOGIC_PARAM = 0x4f,
        MMC_IS_FATAL_ERROR_PARAM = 80,
        MMC_LAST_SYSTEM_ERROR_PARAM = 0x51,
        MMC_LAST_NODE_INIT_ERROR_PARAM = 0x52,
        MMC_LAST_SDO_ABORT_RAW_DATA_PARAM = 0x53,
        MMC_FAST_REFERENCE_PARAM = 0x55,
        MMC_DIGITAL_INPUT_PARAM_PARAM = 0x57,
        MMC_CAN_DRV_OUTPUT_PARAM = 0x58,
        MMC_DS402_CONTROL_WORD_PARAM = 0x59,
        MMC_DS402_STATUS_WORD_PARAM = 90,
        MMC_STATUS_REGISTER_PARAM = 0x5b,
        MMC_MCS_LIMIT_REGISTER_PARAM = 0x5c,
        MMC_ERCR_AUTOLOAD_PARAM = 0x5d,
        MMC_MODULO_AXIS_PARAM = 0x66,
        MMC_MODULO_ACTUAL_CYCLE_PARAM = 0x69,
        MMC_MODULO_TARGET_CYCLE_PARAM = 0x6a,
        MMC_AUXILIARY_POSITION_PARAM = 0x6b,
        MMC_UU_ENUM_POS_PARAM = 0x6c,
        MMC_UU_ENUM_VEL_PARAM = 0x6d,
        MMC_FAST_REFERENCE_MODE_PARAM = 110,
        MMC_GMAS_INIT_STATE_PARAM = 0x6f,
        MMC_TOUCH_PROB_POS_PARAM = 0x70,
        MMC_TOUCH_PROB_EVT_CNT_PARAM = 0x71,
        MMC_PI_INPUTS_NUM_PARAM = 0x72,
        MMC_PI_OUTPUTS_NUM_PARAM = 0x73,
        MMC_STATE_TRANSITION_CYCLES_PARAM = 0x76,
        MMC_AL_ERROR_RESET_CYCLES_PARAM = 0x77,
        MMC_POLICY_FAILURE_STATE_PARAM = 120,
        MMC_POLICY_FAIL_CODE_PARAM = 0x79,
        MMC_PHY_ERR_POLICY_PARAM = 0x7a,
        MMC_PHY_ERR_THRESHOLD_PARAM = 0x7b,
        MMC_CYCLIC_ERR_POLICY_PARAM = 0x7c,
        MMC_CYCLIC_ERR_THRESHOLD_PARAM = 0x7d,
        MMC_MISS_FRAME_POLICY_PARAM = 0x7e,
        MMC_MISS_FRAME_THRESHOLD_PARAM = 0x7f,
        MMC_AL_ERR_POLICY_PARAM = 0x80,
        MMC_UNEX_MO_ERR_POLICY_PARAM = 0x81,
        MMC_FAULT_ERR_POLICY_PARAM = 130,
        MMC_QSTOP_ERR_POLICY_PARAM = 0x83,
        MMC_HBT_ERR_POLICY_PARAM = 0x84,
        MMC_EMCY_ERR_POLICY_PARAM = 0x85,
        MMC_FB_ERR_POLICY_PARAM = 0x86,
        MMC_CYCLE_TIME_COUNTER_PARAM = 0x87,
        MMC_IUSER607A_PARAM = 0x88,
        MMC_USER607A_SRC_PARAM = 0x89,
        MMC_IUSER60FF_PARAM = 0x8a,
        MMC_USER60FF_SRC_PARAM = 0x8b,
        MMC_IUSER60B1_PARAM = 140,
        MMC_USER60B1_SRC_PARAM = 0x8d,
        MMC_IUSER6071_PARAM = 0x8e,
        MMC_USER6071_SRC_PARAM = 0x8f,
        MMC_IUSERMB1_PARAM = 0x90,
        MMC_IUSERMB2_PARAM = 0x91,
        MMC_IUSER60B2_PARAM = 0x92,
        MMC_USER60B2_SRC_PARAM = 0x93,
        MMC_IEC_RUN_ON_STARTUP_PARAM = 0x94,
        MMC_TORQUEMATORCRATIO = 0x95,
        MMC_MOTORREATEDCURRENT = 150,
        MMC_USER_CW = 0x97,
        MMC_USER_CW_SRC = 0x98,
        MMC_IEC_RT_TYPE_REQ = 0x99,
        MMC_IEC_RT_TYPE_ACT = 0x9a,
        MMC_LICENSE_ARR = 0x9b,
        MMC_CPLD_BURN_DURING_DF = 0x9c,
        MMC_CPLD_VER = 0x9d,
        MMC_CPLD_ANALOG_OUTPUT_VAL_CH_A = 0xa5,
        MMC_CPLD_ANALOG_OUTPUT_VAL_CH_B = 0xa6,
        MMC_CPLD_EXTENDEDIO1_OUTPUT_CONFIG = 0xa8,
        /// <summary>
        /// Quadrature encoder 1 alternates between the two enums. 172 is here, 173 to 176 and 178
        /// are in MMC_PARAMETER_LIST_ENUM, 177 and 179 are here, 180 and 182 are there, and 181 and
        /// 183 close the block here.
        /// </summary>
        MMC_CPLD_ENCODER_QUAD_1_ACTIVE = 0xac,
        MMC_CPLD_ENCODER_QUAD_1_POS_UU_TYPE = 0xb1,
        MMC_CPLD_ENCODER_QUAD_1_VEL_UU_TYPE = 0xb3,
        MMC_CPLD_ENCODER_QUAD_1_VEL_MODE = 0xb5,
        MMC_CPLD_ENCODER_QUAD_1_QUAD_MODE = 0xb7,
        MMC_CPLD_ENCODER_QUAD_2_ACTIVE = 0xb8,
        MMC_CPLD_ENCODER_QUAD_2_POS_UU_TYPE = 0xbd,
        MMC_CPLD_ENCODER_QUAD_2_VEL_UU_TYPE = 0xbf,
        MMC_CPLD_ENCODER_QUAD_2_VEL_MODE = 0xc1,
        MMC_CPLD_ENCODER_QUAD_2_QUAD_MODE = 0xc3,
        MMC_CPLD_ENCODER_ABS_1_ACTIVE = 0xc4,
        MMC_CPLD_ENCODER_ABS_1_POS_UU_TYPE = 0xc9,
        MMC_CPLD_ENCODER_ABS_1_VEL_UU_TYPE = 0xcb,
        MMC_CPLD_ENCODER_ABS_2_ACTIVE = 0xcc,
        MMC_CPLD_ENCODER_ABS_2_POS_UU_TYPE = 0xd1,
        MMC_CPLD_ENCODER_ABS_2_VEL_UU_TYPE = 0xd3,
        MMC_CPLD_RS485_FUNCTIONALITY = 0xd4,
        MMC_CPLD_RS485_PORT_OUTPUT = 0xd5,
        MMC_CPLD_RS485_PORT_OUT_GPIO = 0xd6,
        MMC_CPLD_RS485_PORT_INPUT = 0xd7,
        MMC_CPLD_TIME_CAPTURE_IO = 0xd8,
        MMC_CPLD_TIME_CAPTURE_MODE = 0xd9,
        MMC_CPLD_TIME_CAPTURE_TIME_LATCH = 0xda,
        MMC_CPLD_TIME_CAPTURE_EVENTS_COUNTER = 0xdb,
        MMC_KIN_TYPE = 220,
        MMC_KIN_PRM_ARR3 = 0xdf,
        MMC_KIN_PRM_ARR4 = 0xe0,
        MMC_KIN_PRM_ARR5 = 0xe1,
        MMC_CPLD_CONFIG = 0xe2,
        MMC_UU_LINEAR_POS = 0xe3,
        MMC_UU_LINEAR_VEL = 0xe4,
        MMC_UU_ROTARY_POS = 0xe5,
        MMC_PROFILER_TYPE = 230,
        MMC_BOARD_ID = 0xe8,
        MMC_SYS_BURN_DURING_DF = 0xe9,
        MMC_LAST_AL_STATUSCODE = 0xea,
        MMC_CPLD_EMULATION1_INT_ARR = 0xeb,
        MMC_CPLD_EMULATION2_INT_ARR = 0xed,
        MMC_SINE_GEN_1_STATUS = 240,
        MMC_SINE_GEN_2_STATUS = 0xf1,
        MMC_CPLD_EXTENDEDIO1_INPUT_VAL_LOGIC = 0xf2,
        MMC_CPLD_RS485_PORT_INPUT_LOGIC = 0xf3,
        MMC_IUSER60B0 = 0xf4,
        MMC_UCUSER60B0_SRC = 0xf5,
        MMC_ERROR_STOP_REASON = 0xf6,
        MMC_TRIGGER_MOTION = 0xf7,
        MMC_SYS_UPDATE = 0xf8,
        MMC_CPLD_OUTPUT_COMPARE_1_SOURCE = 0xf9,
        MMC_CPLD_OUTPUT_COMPARE_1_MODE = 250,
        MMC_CPLD_OUTPUT_COMPARE_1_OUTPUT_POLARITY = 0xfb,
        MMC_CPLD_OUTPUT_COMPARE_1_PULSE_START_DELAY = 0xfc,
        MMC_CPLD_OUTPUT_COMPARE_1_PULSE_WIDTH = 0xfd,
        MMC_CPLD_OUTPUT_COMPARE_1_NUM_REPETITIONS = 0xfe,
        MMC_CPLD_OUTPUT_COMPARE_1_DELAY_BETWEEN_REPETITIONS = 0xff,
        MMC_CPLD_OUTPUT_COMPARE_1_DELTA_POS = 0x100,
        MMC_CPLD_OUTPUT_COMPARE_1_START_POS = 0x101,
        MMC_CPLD_OUTPUT_COMPARE_1_NUMBER_DESIRED_PULSES = 0x102,
        MMC_CPLD_OUTPUT_COMPARE_1_NUM_GENERATED_PULSES = 0x103,
        MMC_CPLD_OUTPUT_COMPARE_1_TABLE_DIRECTION = 260,
        MMC_CPLD_OUTPUT_COMPARE_1_TABLE_INDEX = 0x105,
        MMC_CPLD_OUTPUT_COMPARE_1_INDEX_IN_TABLE = 0x106,
        MMC_CPLD_OUTPUT_COMPARE_1_STATUS = 0x107,
        MMC_CPLD_OUTPUT_COMPARE_2_SOURCE = 0x108,
        MMC_CPLD_OUTPUT_COMPARE_2_MODE = 0x109,
        MMC_CPLD_OUTPUT_COMPARE_2_OUTPUT_POLARITY = 0x10a,
        MMC_CPLD_OUTPUT_COMPARE_2_PULSE_START_DELAY = 0x10b,
        MMC_CPLD_OUTPUT_COMPARE_2_PULSE_WIDTH = 0x10c,
        MMC_CPLD_OUTPUT_COMPARE_2_NUM_REPETITIONS = 0x10d,
        MMC_CPLD_OUTPUT_COMPARE_2_DELAY_BETWEEN_REPETITIONS = 270,
        MMC_CPLD_OUTPUT_COMPARE_2_DELTA_POS = 0x10f,
        MMC_CPLD_OUTPUT_COMPARE_2_START_POS = 0x110,
        MMC_CPLD_OUTPUT_COMPARE_2_NUMBER_DESIRED_PULSES = 0x111,
        MMC_CPLD_OUTPUT_COMPARE_2_NUM_GENERATED_PULSES = 0x112,
        MMC_CPLD_OUTPUT_COMPARE_2_TABLE_DIRECTION = 0x113,
        MMC_CPLD_OUTPUT_COMPARE_2_TABLE_INDEX = 0x114,
        MMC_CPLD_OUTPUT_COMPARE_2_INDEX_IN_TABLE = 0x115,
        MMC_CPLD_OUTPUT_COMPARE_2_STATUS = 0x116,
        MMC_NORMALCY_OP_MODE = 0x117,
        MMC_NORMALCY_COORDS = 280,
        MMC_KIN_AXES_NUM = 0x119,
        MMC_KIN_PRM_ARR6 = 0x11a,
        MMC_PRIMARY_INTERFACE_REQ = 0x11b,
        MMC_LAST_DRIVE_EMERGENCY_GALLEREX_ERR_CODE = 300,
        MMC_LAST_DRIVE_EMERGENCY_DATA = 0x12d,
        /// <summary>
        /// 0x131 is 305. The rotary limit members at 306 to 313 continue this range in
        /// MMC_PARAMETER_LIST_ENUM.
        /// </summary>
        UU_ROTARY_VEL = 0x131,
        MMC_KIN_LINEAR_UNITS_TYPE = 0x156,
        MMC_KIN_ANGLE_UNITS_TYPE = 0x157,
        /// <summary>
        /// 0x158 is 344. It is three more than the member of the same name in
        /// MMC_PARAMETER_LIST_ENUM, which is 341, so the two cannot stand in for each other when
        /// sizing or range-checking.
        /// </summary>
        MMC_MAX_PARAMETERS_NUM = 0x158
    }

    /// <summary>
    /// Values run from 0 for MC_ABS_SWITCH to 4 for MC_BLOCK.
    /// </summary>
    public enum MMC_HOME_MODE_ENUM
    {
        MC_ABS_SWITCH,
        MC_LIMIT_SWITCH,
        MC_REF_PULSE,
        MC_DIRECT,
        MC_BLOCK
    }

    /// <summary>
    /// NONE is 0, and the options run from RUN at 1 to RUN_ON_STARTUP_STATUS at 6.
    /// eMMC_IECCTRL_OPTION_MAX is 7, which equals the number of members before it, so it works as
    /// an exclusive upper bound rather than as an option.
    /// </summary>
    public enum MMC_IECCTRL_ENUM
    {
        eMMC_IECCTRL_OPTION_NONE,
        eMMC_IECCTRL_OPTION_RUN,
        eMMC_IECCTRL_OPTION_STOP,
        eMMC_IECCTRL_OPTION_RUN_STARTUP,
        eMMC_IECCTRL_OPTION_DISABLE_STARTUP,
        eMMC_IECCTRL_OPTION_RUNTIME_STATUS,
        eMMC_IECCTRL_OPTION_RUN_ON_STARTUP_STATUS,
        eMMC_IECCTRL_OPTION_MAX
    }

    /// <summary>
    /// Only two values: 0 for not running and 1 for running.
    /// </summary>
    public enum MMC_IECISRUNNING_ENUM
    {
        eMMC_IEC_NOT_RUNNING,
        eMMC_IEC_RUNNING
    }

    /// <summary>
    /// Default sequential layout: a 4-byte uiNodeType followed by four single bytes, for 8 bytes in
    /// all with no padding. The dummy field fills the last of those bytes.
    /// </summary>
    public struct MMC_NODESINFO
    {
        public uint uiNodeType;
        public byte ucNodeID;
        public byte ucCommType;
        public byte ucNodeState;
        public byte dummy;
    }

    public enum MMC_PARAMETER_LIST_ENUM
    {
        MMC_UNKNOWN_PARAM,
        MMC_SET_POS_PARAM = 10,
        MMC_SET_VEL_PARAM = 13,
        MMC_MAX_VEL_PARAM = 15,
        MMC_SET_AC_PARAM = 0x12,
        /// <summary>
        /// One past 0x12, so it is 19. MMC_MAX_DC_PARAM below is 0x17, which is 23, by the same
        /// rule.
        /// </summary>
        MMC_MAX_AC_PARAM,
        MMC_SET_DC_PARAM = 0x16,
        MMC_MAX_DC_PARAM,
        MMC_MAX_JERK_PARAM = 0x1a,
        MMC_SW_LIM_HIGH_PARAM = 0x1f,
        /// <summary>
        /// Implicit 0x20, which is 32, right after MMC_SW_LIM_HIGH_PARAM at 31.
        /// </summary>
        MMC_SW_LIM_LOW_PARAM,
        MMC_COMM_F_EV_USR_1_PARAM = 0x23,
        MMC_COMM_F_EV_USR_1_AUX_PARAM,
        MMC_COMM_F_EV_USR_2_PARAM = 0x27,
        MMC_COMM_F_EV_USR_2_AUX_PARAM,
        MMC_COMM_F_EV_USR_3_PARAM = 0x2b,
        MMC_COMM_F_EV_USR_3_AUX_PARAM,
        MMC_COMM_F_EV_USR_4_PARAM = 0x2f,
        MMC_COMM_F_EV_USR_4_AUX_PARAM,
        MMC_ERROR_CORRECTION_PARAM_PARAM = 50,
        MMC_S_FACTOR_FOR_POLYNOMIAL_TRANSITION_PARAM,
        /// <summary>
        /// From 0x39, which is 57, each following member adds one.
        /// MMC_MAX_TRACKING_ERROR_TIME_PARAM therefore ends the run at 68. Adding or removing a
        /// member here shifts every value up to the explicit 0x46.
        /// </summary>
        MMC_LIMIT_STOP_DECELERATION_PARAM = 0x39,
        MMC_LIMIT_STOP_JERK_PARAM,
        MMC_SET_VECTOR_VEL_PARAM,
        MMC_MCS_SW_LIMIT_LOW_POS_ARRAY_PARAM,
        MMC_MCS_SW_LIMIT_HIGH_POS_ARRAY_PARAM,
        MMC_MCS_S_DIRECTION_PARAM,
        MMC_TARGET_RADIUS_PARAM,
        MMC_TARGET_TIME_PARAM,
        MMC_PROFILE_TIME_PARAM,
        MMC_OVERALL_MOTION_TIME_PARAM,
        MMC_MAX_TRACKING_ERROR_POSITION_PARAM,
        MMC_MAX_TRACKING_ERROR_TIME_PARAM,
        MMC_GMAS_TRACKING_ERROR_PARAM = 0x46,
        MMC_SPEED_OVERRIDE_PARAM = 0x54,
        MMC_SET_ACDC_PARAM_PARAM = 0x56,
        /// <summary>
        /// 0x5e is 94. The implicit run ends with MMC_ACTUAL_POS_UU_PARAM at 101, just below
        /// MMC_MODULO_AXIS_PARAM at 102 in the other enum.
        /// </summary>
        MMC_MAX_DESIRED_TORQUE_PARAM_PARAM = 0x5e,
        MMC_MAX_TORQUE_VELOCITY_PARAM_PARAM,
        MMC_MAX_TORQUE_ACCELERATION_PARAM_PARAM,
        MMC_USER_UNITS_POSITION_PARAM,
        MMC_USER_UNITS_VELOCITY_PARAM,
        MMC_POSITION_OFFSET_PARAM,
        MMC_TARGET_POS_UU_PARAM,
        MMC_ACTUAL_POS_UU_PARAM,
        MMC_MODULO_LOW_PARAM = 0x67,
        MMC_MODULO_HIGH_PARAM,
        MMC_ERROR_STOP_DECELERATION_PARAM = 0x74,
        MMC_ERROR_STOP_JERK_PARAM = 0x75,
        MMC_CPLD_ANALOG_INPUT_VAL_CH_A = 0x9e,
        MMC_CPLD_ANALOG_INPUT_VAL_CH_B = 0x9f,
        /// <summary>
        /// Analog input offset through filter damping take 160 to 164. The other enum's channel
        /// output values at 165 and 166 fit between this run and 0xa7.
        /// </summary>
        MMC_CPLD_ANALOG_INPUT_OFFSET = 160,
        MMC_CPLD_ANALOG_INPUT_GAIN,
        MMC_CPLD_ANALOG_INPUT_DEAD_BAND,
        MMC_CPLD_ANALOG_INPUT_FILTER_FREQ,
        MMC_CPLD_ANALOG_INPUT_FILTER_DAMP,
        MMC_CPLD_EXTENDEDIO1_INPUT_VAL = 0xa7,
        MMC_CPLD_EXTENDEDIO1_OUTPUT_VAL = 0xa9,
        MMC_CPLD_EXTENDEDIO2_OUTPUT_VAL,
        MMC_CPLD_EXTENDEDIO3_OUTPUT_VAL,
        /// <summary>
        /// 0xad is 173, so POS_DOUBLE, VELOCITY and POS_UU are 174, 175 and 176. 177 is skipped
        /// because the other enum uses it for the position unit type.
        /// </summary>
        MMC_CPLD_ENCODER_QUAD_1_POS_LONGLONG = 0xad,
        MMC_CPLD_ENCODER_QUAD_1_POS_DOUBLE,
        MMC_CPLD_ENCODER_QUAD_1_VELOCITY,
        MMC_CPLD_ENCODER_QUAD_1_POS_UU,
        MMC_CPLD_ENCODER_QUAD_1_VEL_UU = 0xb2,
        MMC_CPLD_ENCODER_QUAD_1_GILTCH_FILTER = 180,
        MMC_CPLD_ENCODER_QUAD_1_VEL_THRESHOLD = 0xb6,
        MMC_CPLD_ENCODER_QUAD_2_POS_LONGLONG = 0xb9,
        MMC_CPLD_ENCODER_QUAD_2_POS_DOUBLE,
        MMC_CPLD_ENCODER_QUAD_2_VELOCITY,
        MMC_CPLD_ENCODER_QUAD_2_POS_UU,
        MMC_CPLD_ENCODER_QUAD_2_VEL_UU = 190,
        MMC_CPLD_ENCODER_QUAD_2_GILTCH_FILTER = 0xc0,
        MMC_CPLD_ENCODER_QUAD_2_VEL_THRESHOLD = 0xc2,
        MMC_CPLD_ENCODER_ABS_1_POS_LONGLONG = 0xc5,
        MMC_CPLD_ENCODER_ABS_1_POS_DOUBLE,
        MMC_CPLD_ENCODER_ABS_1_VELOCITY,
        MMC_CPLD_ENCODER_ABS_1_POS_UU,
        MMC_CPLD_ENCODER_ABS_1_VEL_UU = 0xca,
        MMC_CPLD_ENCODER_ABS_2_POS_LONGLONG = 0xcd,
        MMC_CPLD_ENCODER_ABS_2_POS_DOUBLE,
        MMC_CPLD_ENCODER_ABS_2_VELOCITY,
        MMC_CPLD_ENCODER_ABS_2_POS_UU,
        MMC_CPLD_ENCODER_ABS_2_VEL_UU = 210,
        MMC_KIN_PRM_ARR1 = 0xdd,
        MMC_KIN_PRM_ARR2 = 0xde,
        MMC_GROUP_POSITION = 0xe7,
        MMC_CPLD_EMULATION1_DOUBLE_ARR = 0xec,
        MMC_CPLD_EMULATION2_DOUBLE_ARR = 0xee,
        MMC_CPLD_EMULATION_FEEDBACK = 0xef,
        MMC_SECONDARY_IP = 0x11d,
        MMC_SECONDARY_MASK = 0x11e,
        MMC_SECONDARY_GATEWAY = 0x11f,
        MMC_PRFCND_ARR1 = 0x12e,
        MMC_PRFCND_ARR2 = 0x12f,
        MMC_PRFCND_ARR3 = 0x130,
        /// <summary>
        /// 0x132 to 0x139, which is 306 to 313, continue straight on from UU_ROTARY_VEL at 305 in
        /// the other enum.
        /// </summary>
        MAX_VEL_ROT = 0x132,
        MAX_AC_ROT = 0x133,
        MAX_DC_ROT = 0x134,
        MAX_JERK_ROT = 0x135,
        LIMIT_STOP_DECELERATION_ROT = 310,
        LIMIT_STOP_JERK_ROT = 0x137,
        ERROR_STOP_DECELERATION_ROT = 0x138,
        ERROR_STOP_JERK_ROT = 0x139,
        /// <summary>
        /// 0x14c is 332 and 0x154 is 340. The numbers between them are not used in either enum.
        /// </summary>
        CPLD_INPUT_CAPTURE_1_POS_UU_ARR = 0x14c,
        CPLD_INPUT_CAPTURE_2_POS_UU_ARR = 0x154,
        /// <summary>
        /// 0x155 is 341, which differs from the like-named member of the other enum.
        /// </summary>
        MMC_MAX_PARAMETERS_NUM = 0x155
    }

    /// <summary>
    /// Marshaled by value with fixed inline arrays. Each array field must be allocated with exactly
    /// its SizeConst length before marshaling, because the interop marshaler rejects an embedded
    /// array of any other length. A default-constructed instance has all four arrays null.
    /// </summary>
    [Serializable]
    public struct MMC_PROF_SIM_INIT_ST
    {
        public NC_NODE_TYPE_ENUM e_NodeType;
        public MC_COORD_SYSTEM_ENUM e_CoordSystem;
        public uint uiNumOfFB;
        public uint uiGap;
        /// <summary>
        /// A bool field in a struct marshals by default as a 4-byte Win32 BOOL, not as a single
        /// byte.
        /// </summary>
        public bool bCreateSDV;
        /// <summary>
        /// 0x200 is 512 bytes of raw data, not a string. A path has to be encoded to bytes by the
        /// caller and placed in an array of exactly 512 elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x200)]
        public byte[] OutputDirPath;
        public uint CycleTime;
        /// <summary>
        /// 0x10 is 16 doubles, or 128 bytes inline. The array must have exactly 16 elements even
        /// when fewer axes are in use.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
        public double[] StartPos;
        public double dMaxVel;
        public double dMaxAC;
        public double dMaxDC;
        public double dMaxJerk;
        public double ds_Factor;
        /// <summary>
        /// 0x60 is 96 enum entries stored inline. Each entry is marshaled at the enum's underlying
        /// integer size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x60)]
        public PROF_SIM_RECORDER_VALS_ENUM[] RV;
        public NC_PROFILER_TYPE_ENUM e_ProfilerType;
        public uint uiNumAxesInGroup;
        public NC_MC_COORD_AXES e_CoordAxes;
        public NC_ROTATE_AXES e_RotateAxes;
        public uint uiNumOfNAxes;
        /// <summary>
        /// Exactly 20 elements of 64-bit long, which is 160 bytes inline.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]
        public long[] lSpareBytes;
    }

    /// <summary>
    /// Its only member has the value 0.
    /// </summary>
    public enum MOTION_INFO_ENUM
    {
        MOTION_INFO_DATA
    }

    /// <summary>
    /// Four uints, then two ushorts, a short and two bytes. Each field is already aligned, so the
    /// default sequential layout is 24 bytes with no padding.
    /// </summary>
    public struct MmcCommstatistics
    {
        public uint SendErrors;
        public uint ReceiveErrors;
        public uint WrongWC;
        public uint ParseErrors;
        public ushort NumOfSlaves;
        public ushort Status;
        public short ErrorID;
        public byte MasterState;
        public byte SlaveState;
    }

    /// <summary>
    /// Takes no arguments and returns nothing, so any context a handler needs must be captured by
    /// the delegate's target.
    /// </summary>
    public delegate void ModbusWriteCallback();

    /// <summary>
    /// When several handlers are combined, each one receives the same axisRef and bResult, in
    /// subscription order.
    /// </summary>
    public delegate void MotionEndEvent(ushort axisRef, bool bResult);

    /// <summary>
    /// Four consecutive doubles, for 32 bytes with no padding.
    /// </summary>
    public struct MotionInfoData
    {
        public double FBUserData;
        public double FirstLineToVertexLength;
        public double SecondLineToVertexLength;
        public double TranstionLength;
    }

    /// <summary>
    /// 0 means no choice. MC_SHORT is 1 and MC_LONG is 2.
    /// </summary>
    public enum NC_ARC_SHORT_LONG_ENUM
    {
        MC_NONE_ARC_CHOICE,
        MC_SHORT,
        MC_LONG
    }

    /// <summary>
    /// The axis letters take 0 to 15, and NC_LAST_AXIS_TYPE at 16 equals the count of axis members.
    /// </summary>
    public enum NC_AXIS_IN_GROUP_TYPE_ENUM
    {
        NC_X_AXIS_TYPE,
        NC_Y_AXIS_TYPE,
        NC_Z_AXIS_TYPE,
        NC_U_AXIS_TYPE,
        NC_V_AXIS_TYPE,
        NC_W_AXIS_TYPE,
        NC_N1_AXIS_TYPE,
        NC_N2_AXIS_TYPE,
        NC_N3_AXIS_TYPE,
        NC_N4_AXIS_TYPE,
        NC_N5_AXIS_TYPE,
        NC_N6_AXIS_TYPE,
        NC_N7_AXIS_TYPE,
        NC_N8_AXIS_TYPE,
        NC_N9_AXIS_TYPE,
        NC_S_AXIS_TYPE,
        NC_LAST_AXIS_TYPE
    }

    /// <summary>
    /// The first 16 members follow the order of NC_AXIS_IN_GROUP_TYPE_ENUM, so casting a value such
    /// as 2 gives the matching profiler Z member. MCS axes take 16 to 21, ACS axes take 22 to 27,
    /// and NC_LAST_AXIS_TYPE_EX is 28.
    /// </summary>
    public enum NC_AXIS_IN_GROUP_TYPE_ENUM_EX
    {
        NC_PROFILER_X_AXIS_TYPE,
        NC_PROFILER_Y_AXIS_TYPE,
        NC_PROFILER_Z_AXIS_TYPE,
        NC_PROFILER_U_AXIS_TYPE,
        NC_PROFILER_V_AXIS_TYPE,
        NC_PROFILER_W_AXIS_TYPE,
        NC_PROFILER_N1_AXIS_TYPE,
        NC_PROFILER_N2_AXIS_TYPE,
        NC_PROFILER_N3_AXIS_TYPE,
        NC_PROFILER_N4_AXIS_TYPE,
        NC_PROFILER_N5_AXIS_TYPE,
        NC_PROFILER_N6_AXIS_TYPE,
        NC_PROFILER_N7_AXIS_TYPE,
        NC_PROFILER_N8_AXIS_TYPE,
        NC_PROFILER_N9_AXIS_TYPE,
        NC_PROFILER_S_AXIS_TYPE,
        NC_MCS_X_AXIS_TYPE,
        NC_MCS_Y_AXIS_TYPE,
        NC_MCS_Z_AXIS_TYPE,
        NC_MCS_U_AXIS_TYPE,
        NC_MCS_V_AXIS_TYPE,
        NC_MCS_W_AXIS_TYPE,
        NC_ACS_A1_AXIS_TYPE,
        NC_ACS_A2_AXIS_TYPE,
        NC_ACS_A3_AXIS_TYPE,
        NC_ACS_A4_AXIS_TYPE,
        NC_ACS_A5_AXIS_TYPE,
        NC_ACS_A6_AXIS_TYPE,
        NC_LAST_AXIS_TYPE_EX
    }

    /// <summary>
    /// NONE is -1, below every valid index, so the configurations are 0-based from 0 to 3. MAX at 4
    /// is their count.
    /// </summary>
    public enum NC_BULKREAD_CONFIG_ENUM
    {
        eBULKREAD_CONFIG_NONE = -1,
        eBULKREAD_CONFIG_1 = 0,
        eBULKREAD_CONFIG_2 = 1,
        eBULKREAD_CONFIG_3 = 2,
        eBULKREAD_CONFIG_4 = 3,
        eBULKREAD_CONFIG_MAX = 4
    }

    /// <summary>
    /// Same scheme with six configurations: -1 means none, 0 to 5 are valid, and MAX is 6.
    /// </summary>
    public enum NC_BULKREAD_CONFIG_PI_ENUM
    {
        eBULKREAD_CONFIG_PI_None = -1,
        eBULKREAD_CONFIG_PI_1 = 0,
        eBULKREAD_CONFIG_PI_2 = 1,
        eBULKREAD_CONFIG_PI_3 = 2,
        eBULKREAD_CONFIG_PI_4 = 3,
        eBULKREAD_CONFIG_PI_5 = 4,
        eBULKREAD_CONFIG_PI_6 = 5,
        eBULKREAD_CONFIG_PI_MAX = 6
    }

    /// <summary>
    /// Unlike the two configuration enums, NONE here is 0, so presets are 1-based from 1 to 5. MAX
    /// at 6 is one past the last preset rather than a count of presets.
    /// </summary>
    public enum NC_BULKREAD_PRESET_ENUM
    {
        eNC_BULKREAD_PRESET_NONE,
        eNC_BULKREAD_PRESET_1,
        eNC_BULKREAD_PRESET_2,
        eNC_BULKREAD_PRESET_3,
        eNC_BULKREAD_PRESET_4,
        eNC_BULKREAD_PRESET_5,
        eNC_BULKREAD_PRESET_MAX
    }

    /// <summary>
    /// Every field starts at offset 0, so the union is 4 bytes, the size of its widest field, and
    /// all fields read the same memory. For example, on a little-endian machine, setting iVar to -1
    /// makes uiVar read 4294967295, and ucVar and sVar read 255 and -1.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct NC_BULKREAD_VARIABLE_UNION
    {
        [FieldOffset(0)]
        public sbyte cVar;
        /// <summary>
        /// Writing a narrower field such as ucVar changes only the lowest byte. The upper bytes
        /// keep whatever was stored before, so clear the whole value first when the other fields
        /// will be read.
        /// </summary>
        [FieldOffset(0)]
        public byte ucVar;
        [FieldOffset(0)]
        public short sVar;
        [FieldOffset(0)]
        public ushort usVar;
        [FieldOffset(0)]
        public int iVar;
        [FieldOffset(0)]
        public uint uiVar;
        /// <summary>
        /// lVar and ulVar are 32-bit, just like iVar and uiVar, so each pair overlays exactly the
        /// same four bytes.
        /// </summary>
        [FieldOffset(0)]
        public int lVar;
        [FieldOffset(0)]
        public uint ulVar;
    }

    /// <summary>
    /// MC_NONE_CIRC_MODE is 0. The four ways of defining a circle follow as 1 to 4.
    /// </summary>
    public enum NC_CIRC_MODE_ENUM
    {
        MC_NONE_CIRC_MODE,
        MC_BORDER_CIRC_MODE,
        MC_CENTER_CIRC_MODE,
        MC_RADIUS_CIRC_MODE,
        MC_ANGLE_CIRC_MODE
    }

    /// <summary>
    /// NO_GROUP is 0, so each GROUPn member has the value n, from 1 up to 17.
    /// </summary>
    public enum NC_COMM_EVENT_GROUP
    {
        NC_COMM_EVENT_NO_GROUP,
        NC_COMM_EVENT_GROUP1,
        NC_COMM_EVENT_GROUP2,
        NC_COMM_EVENT_GROUP3,
        NC_COMM_EVENT_GROUP4,
        NC_COMM_EVENT_GROUP5,
        NC_COMM_EVENT_GROUP6,
        NC_COMM_EVENT_GROUP7,
        NC_COMM_EVENT_GROUP8,
        NC_COMM_EVENT_GROUP9,
        NC_COMM_EVENT_GROUP10,
        NC_COMM_EVENT_GROUP11,
        NC_COMM_EVENT_GROUP12,
        NC_COMM_EVENT_GROUP13,
        NC_COMM_EVENT_GROUP14,
        NC_COMM_EVENT_GROUP15,
        NC_COMM_EVENT_GROUP16,
        NC_COMM_EVENT_GROUP17
    }
}
