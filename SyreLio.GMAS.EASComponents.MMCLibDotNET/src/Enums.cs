using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    //
    // MMCLib - State defines
    //

    ///<summary>
    /// Group State flags
    ///</summary>
    public enum MC_STATE_GROUP
    {
        /// <summary>
        /// A group is in a standby state, ready to accept commands
        /// </summary>
        NC_GROUP_STANDBY = (int)0x00020000,

        /// <summary>
        /// A group is disabled, not ready to accept commands
        /// </summary>
        NC_GROUP_DISABLED = (int)0x00010000,

        /// <summary>
        /// The group is performing a homing operation
        /// </summary>
        NC_GROUP_HOMING = (int)0x00008000, 

        /// <summary>
        /// The group is in an error state
        /// </summary>
        NC_GROUP_ERROR = (int)0x00004000,
        
        /// <summary>
        /// The group is moving
        /// </summary>
        NC_GROUP_MOVING = (int)0x00002000,

        /// <summary>
        /// The group is in the process of stopping
        /// </summary>
        NC_GROUP_STOPPING = (int)0x00001000,

        /// <summary>
        /// Moving in constant velocity
        /// </summary>
        NC_GROUP_CONSTANT_VELOCITY = 0x00000004,
       
         /// <summary>
        /// Accelerating
        /// </summary>                
        NC_GROUP_ACCELERATING = 0x00000002,

         /// <summary>
        /// Decelerating
        /// </summary>                        
        NC_GROUP_DECELERATING = 0x00000001,
    
        /// <summary>
        /// Group in synchronized motion
        /// </summary>  
        NC_GROUP_SYNCHRONIZED_MOTION = 0x00000010,

        /// <summary>
        /// Set by itself with no motion bit, this flag is 0x00040000, one bit above
        /// NC_GROUP_STANDBY, so it never overlaps the other group states and can be tested with a
        /// mask.
        /// </summary>
        NC_GROUP_TRACK_NO_MOTION = (int)0x00040000,
    }

    /// <summary>
    /// Single Axis State flags
    /// </summary>
    public enum MC_STATE_SINGLE : uint
    {
        /// <summary>
        /// Signalizes that the function has been processed successfuly
        /// </summary>
        DONE = 0x80000000,

        /// <summary>
        /// Signalizes that the output is a valid value
        /// </summary>
        VALID = 0x40000000,

        /// <summary>
        /// Function block has aborted due to an error.
        /// </summary>
        ERROR = 0x20000000,

        /// <summary>
        /// Used mostly in SoftMotion. 
        /// Identifies that a function block is running and that 
        /// the block hasn't yet finished its execution
        /// </summary>
        PENDING = 0x10000000,

        /// <summary>
        /// The axis is at BUSY state
        /// </summary>
        BUSY = 0x00000800,
        /// <summary>
        /// The axis has stopped at an error state
        /// </summary>
        ERROR_STOP = 0x00000400,
        /// <summary>
        /// The axis is disabled
        /// </summary>
        DISABLED = 0x00000200,
        /// <summary>
        /// The axis is stopping
        /// </summary>
        STOPPING = 0x00000100,
        /// <summary>
        /// The axis is not moving
        /// </summary>
        STAND_STILL = 0x00000080,
        /// <summary>
        /// The axis is moving discretely
        /// </summary>
        DISCRETE_MOTION = 0x00000040,
        /// <summary>
        /// The axis is moving continuously
        /// </summary>
        CONTINUOUS_MOTION = 0x00000020,

        /// <summary>
        /// The axis is in a synchronized motion
        /// </summary>
        SYNCHRONIZED_MOTION = 0x00000010,

        /// <summary>
        /// The axis is doing homing
        /// </summary>
        HOMING = 0x00000008,
        /// <summary>
        /// The axis is in constant velocity
        /// </summary>
        CONSTANT_VELOCITY = 0x00000004,
        /// <summary>
        /// The axis is acceleratimg
        /// </summary>
        ACCELERATING = 0x00000002,
        /// <summary>
        /// The axis is decelerating
        /// </summary>
        DECELERATING = 0x000000001
    }

    /// <summary>
    /// These are bit flags, so reactions combine with bitwise OR, for example ePOLICY_EVENT |
    /// ePOLICY_STOP gives 0x03. ePOLICY_NO_REACTION is zero and adds nothing to a combination.
    /// </summary>
    public enum MC_POLICY
    {
        ePOLICY_NO_REACTION = 0x00,
        ePOLICY_EVENT = 0x01,
        ePOLICY_STOP = 0x02,
        ePOLICY_POWER_OFF = 0x04,
        ePOLICY_SAFEOP = 0x08,
        /// <summary>
        /// This is the highest bit of the low byte and sits apart from the reaction bits, so it can
        /// be added to any reaction without changing it.
        /// </summary>
        ePOLICY_APP_TO_ALL = 0x80
    }

    /// <summary>
    /// These values are sizes and counts, not flags, and several of them share the same number.
    /// Buffers built from them must keep to these exact lengths.
    /// </summary>
    public enum MC_SIZES
    {
    /// <summary>Maximum number of Axes in a MMCLib Node (Slave)</summary>
      	NC_MAX_NUM_AXES_IN_NODE = 16,
    	/// <summary>
    	/// Buffers holding a node name are limited to this length.
    	/// </summary>
    	NODE_NAME_MAX_LENGTH = 80,

/// <summary>Maximum number of Signals that can be Recorded in MMCLib Recorder</summary>
		NC_MAX_REC_SIGNALS_NUM =32,

/// <summary>Maximum number of Parameters that can be Recorded in MMCLib Recorder</summary>
		NC_MAX_REC_PARAMS_NUM = 8,

/// <summary>Maximum size of a MMCLib Recorder packet</summary>
		NC_MAX_REC_PACKET_SIZE = 1400,

		/// <summary>
		/// Packet definitions are checked against this value, so any packet layout that grows
		/// beyond 350 needs this limit raised with it.
		/// </summary>
		NC_MAX_LONG = 350,       //used in MMC packet size checking (must be bigger than all the packets defs)

/// <summary>Maximum number of single axis in a network with different nodes (see NC_MAX_NUM_AXES_IN_NODE), exceeding the value 32 requires additional task memory</summary>
		NC_NODES_SING_AXIS_NUM  =96,

		/// <summary>
		/// This allows half as many multi-axis groups as the 96 single axes.
		/// </summary>
		NC_NODES_MULT_AXIS_NUM  =48,

		/// <summary>
		/// Values used as EtherCAT IDs must not exceed this limit.
		/// </summary>
		ETHERCAT_ID_MAX = 100,

/// <summary>Buffer size for ASCII commands communication</summary>
		NODE_ASCII_ARRAY_MAX_LENGTH = 80,

/// <summary>Maximum number of UDP header bytes</summary>
		OUTPUT_PACKET_HEADER_SIZE    = 8,

		/// <summary>
		/// Each Modbus IPC read or write holds at most this many values.
		/// </summary>
		MODBUS_IPC_RW_VALUES_COUNT = 250,

/// <summary>Maximum number of characters in file path</summary>
		NC_MAX_ET_FILE_PATH_LENGTH = 100,

		/// <summary>
		/// Each axis in a bulk read carries two references, a parameter index or pointer and its
		/// value, so 100 axes fill 200 entries.
		/// </summary>
		NC_MAX_AXES_PER_BULK_READ = 100, //for each axis i have two references (index or pointer to the parameter and value
		/// <summary>
		/// This matches NC_MAX_LONG, so a bulk read reply stays within the same packet size check.
		/// </summary>
		NC_MAX_BULK_READ_READABLE_PACKET_SIZE = 350,

		/// <summary>
		/// Extended EtherCAT statistics cover at most this many slaves.
		/// </summary>
		ETHERCAT_STATISTICSEX_MAX_SLAVES  = 76,

/// <summary>Maximum linear length of a single dimension of te PVT array</summary>
		NC_PVT_ECAM_MAX_ARRAY_SIZE = 170,

		/// <summary>
		/// This is six entries shorter than NC_PVT_ECAM_MAX_ARRAY_SIZE, so a PVT array size cannot
		/// be used for an ECAM array.
		/// </summary>
		NC_ECAM_MAX_ARRAY_SIZE = 164,

        /// <summary>File path max length of the splines download</summary>
        NC_MAX_SPLINES_FILE_PATH_LENGTH = 100,

        /// <summary>Max number of parameters in one GOP operation</summary>
        GROUP_OF_PARAMETERS_MAXIMUM_SIZE = 5,

/// <summary>Maximum number of characters in MC_GetName() message buffer string</summary>
		MAX_GETVERSION_CHARS =120,

        /// <summary>Maximum number of bytes to read from an EtherCAT node</summary>
        ETHERCAT_MEMORY_READ_MAX_SIZE = 1400,
		/// <summary>Maximum number of bytes to write to an EtherCAT node</summary>
		ETHERCAT_MEMORY_WRITE_MAX_SIZE = 8,

        /// <summary>Maximum number of characters in Parameter Interface - variable alias</summary>
        PI_ALIASING_LENGTH = 16,

        /// <summary>Maximum number of Parameter Interface variables</summary>
        MAX_PI_VARIABLES_NUM = 50,

        /// <summary>Maximum number of different conditions in LVC, QG, and PCC policy register</summary>
        MAX_REG_POLICY = 20,

        /// <summary>Maximum length of RPC path</summary>
        RPC_PATH_MAX_LENGTHS = 170,

        /// <summary>Maximum user file name length</summary>
        USER_FILE_NAME_MAX_LENGTH = 32,

        /// <summary>
        /// These raise the recorder limits of 32 signals and 8 parameters to 96 and 10.
        /// </summary>
        NC_ENHANCED_MAX_REC_SIGNALS_NUM = 96,
        NC_ENHANCED_REC_MAX_PARAMS_NUM = 10,

        /// <summary>
        /// Table file names are limited to this length.
        /// </summary>
        TABLE_FILE_LENGTH = 20,

        /// <summary>
        /// The journal holds at most this many entries.
        /// </summary>
        MAX_JOURNAL_ENTRIES = 20,

        /// <summary>
        /// A single VoE data block holds at most this many bytes.
        /// </summary>
        VOE_DATA_SIZE = 100,

        /// <summary>Maximum number of points in MC_fast_process_internal_recorder.</summary>
        MAX_CENTER_POINTS = 3
    }

    /// <summary>
    /// The values run from 0 to 5 in sequence and are not bit flags, so only one mode can be chosen
    /// at a time.
    /// </summary>
    public enum MC_SWITCH_MODE_ENUM
    {
        MC_ON = 0x00,
        MC_OFF = 0x01,
        MC_EDGE_ON = 0x02,
        MC_EDGE_OFF = 0x03,
        MC_EDGE_SWITCH_POSITIVE = 0x04,
        MC_EDGE_SWITCH_NEGATIVE = 0x05
    }
}
