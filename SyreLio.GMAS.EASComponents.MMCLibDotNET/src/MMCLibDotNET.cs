using System;
using System.Linq;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Security.Principal;
using System.Net.NetworkInformation;
using System.Diagnostics;
using DraleLix.Common.EASComponents;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
	/// <summary>
	/// Success is zero and every failure is negative. No -1 member exists, so casting a -1 result
	/// gives an unnamed value. The codes are matched as plain integers, so renumbering a member
	/// changes what existing results mean.
	/// </summary>
	public enum LibraryErrors
	{
		NoError = 0,
		MMC_LIB_SEND_ERR = -2,
		MMC_LIB_RCV_TIMEOUT_ERR = -3,
		MMC_LIB_RCV_SELECT_ERR = -4,
		MMC_LIB_RCV_ERR = -5,
		MMC_LIB_RCV_SIZE_ERR = -6,
		MMC_LIB_CAN_RCV_TIMEOUT_ERR = -7,
		MMC_LIB_AXISREF_ERR = -8,
		MMC_LIB_DATA_ERR = -9,
		MMC_USER_ARGUMENT_ERR = -10,
		MMC_LIB_DATA_FORMAT_ERR = -11,
		MMC_LIB_CONNECTION_ERR = -12,
		MMC_USER_ARGUMENT_ERR_FILENAME_PROP_ERRSIZE = -13,
		MMC_USER_ARGUMENT_ERR_SERVER_PROP_ERRSIZE = -14,
		MMC_USER_ARGUMENT_ERR_FILEPATH_PROP_ERRSIZE = -15,
		MMC_USER_ARGUMENT_ERR_VERSIONPATH_PROP_ERRSIZE = -16,
		MMC_USER_ARGUMENT_ERR_IECRuntimeSwitches_PROP_ERRSIZE = -17,
		MMC_USER_ARGUMENT_ERR_PathToTableFile_PROP_ERRSIZE = -18,
		MMC_LIB_TFTP_SOCKET_EXCEPTION = -19,
		MMC_LIB_PIBULKREAD = -20,
		MMC_LIB_FaileToOpenSimulatorServer = -21,
		MMC_LIB_TFTP_BLOCKED_BY_FIREWALL = -22,
		MMC_LIB_HOST_IP_DATA_ERR = -23,
		MMC_LIB_DEST_ADDR_DATA_ERR = -24,
		MMC_LIB_INVALID_DEST_ERR = -25,
		MMC_LIB_PORT_OPEN_ERR = -26,
		MMC_LIB_OK = NoError,
	}

    /// <summary>
    /// The values are not contiguous (gaps at 2, 7 to 19 and 24 to 30) and Firmware is negative.
    /// Iterate with Enum.GetValues, not a numeric range, and never assume a value in a gap is
    /// defined.
    /// </summary>
    public enum LoadType
    {
        Firmware = -1,
        Parameters = 0,
        Resources = 1,
        Config = 3,
        Personality = 4,
        UserFile = 5,
        SnapshotParameters = 6,
        ResourceAndConfig = 20,
        PAL = 21,
        DriveFOEFirmware = 22,
        FOE = DriveFOEFirmware,
        SIL = 23,
        DownloadUserFiles = 31,
        UploadUserFiles = 32
    }
		

	/// <summary>
	/// The members have no explicit values, so their position gives their value, from
	/// MC_NULL_BUF_MODE = 0 to MC_LAST_BUF_MODE = 7. Inserting or reordering a member shifts every
	/// later value, including any already serialized.
	/// </summary>
	[Serializable]
	public enum MC_BUFFERED_MODE_ENUM
	{
		MC_NULL_BUF_MODE,
		MC_ABORTING_MODE,
		MC_BUFFERED_MODE,
		MC_BLENDING_LOW_MODE,
		MC_BLENDING_PREVIOUS_MODE,
		MC_BLENDING_NEXT_MODE,
		MC_BLENDING_HIGH_MODE,
		/// <summary>
		/// This closes the list at 7. Any new mode placed before it moves it up by one.
		/// </summary>
		MC_LAST_BUF_MODE
	}

	/// <summary>
	/// MC_CONDITIONFB_OP_LAST (7) closes the list. Valid comparison operations lie from 1 to 6,
	/// with 0 meaning none.
	/// </summary>
	public enum MC_CONDITIONFB_OPERATION_TYPE
	{
		/**
		No comparison operation.
		*/
		MC_CONDITIONFB_OP_NONE = 0,  
		/**
		Appoint if the FB Value is equal the Reference Value.
		*/
		MC_CONDITIONFB_OP_EQUAL = 1,  
		/**
		Appoint if the FB Value is lower then the Reference Value.
		*/
		MC_CONDITIONFB_OP_LOWER = 2,  
		/**
		Appoint if the FB Value is higher then the Reference Value.
		*/
		MC_CONDITIONFB_OP_HIGHER = 3,  
		/**
		Appoint if the FB Value is lower or Equal to the Reference Value.
		*/
		MC_CONDITIONFB_OP_LOWER_EQUAL = 4,  
		/**
		Appoint if the FB Value is higher or Equal to the Reference Value.
		*/
		MC_CONDITIONFB_OP_HIGHER_EQUAL = 5,  
		/**
		Appoint if All the Masked Bits are Set.
		*/
		MC_CONDITIONFB_OP_MASK_AND = 6,  
		/**
		Operation divaidor if wanting to check value.
		*/
		MC_CONDITIONFB_OP_LAST = 7  
	}

    /// <summary>
    /// The values are explicit, so reordering the members does not change them.
    /// </summary>
    public enum MC_COORD_SYSTEM_ENUM
	{
		MC_NONE_COORD = 0,					/* Unknown coordinate system						*/
		MC_ACS_COORD = 1,					/* Axis coordinate system							*/
		MC_MCS_COORD = 2,					/* Machine coordinate system						*/
		MC_PCS_COORD = 3					/* Product  coordinate system						*/
	}


	/// <summary>
	/// The numbering is not ordered by sense. Shortest way (2) sits between positive (1) and
	/// negative (3), so a sign or range test cannot tell direction.
	/// </summary>
	public enum MC_DIRECTION_ENUM
	{
		MC_NONE_DIRECTION = 0,
		MC_POSITIVE_DIRECTION = 1,
		MC_SHORTEST_WAY = 2,
		MC_NEGATIVE_DIRECTION = 3,
		MC_CURRENT_DIRECTION = 4
	}



	/*!
	\enum MC_ERROR_TYPE
	
	Defines an error type when error occures \n
	For further information look for details in <b>Gallerex_GMAS_PIMCRegisterArMEvents</b>.
	For further information look for details in <b>Gallerex_GMAS_PIMCRegisterNodeErrorEvent</b>.
	For further information look for details in <b>Gallerex_GMAS_PIMCRegisterMotionErrorEvent</b>.
	For further information look for details in <b>Gallerex_SOEM_PIMCRegisterSlaveErrorEvent</b>.
	*/
	public enum MC_ERROR_TYPE
	{
		/// <summary>
		/// The values run 0 to 9 with no gaps. eNODE_ERROR_MAX (10) closes the list and serves as
		/// the count of error types.
		/// </summary>
		eNODE_ERROR_ECAT_PHY_ERROR							= 0,	///<An EtherCAT slave is marked as lost if the host is unable to communicate with it due to for example a connection cable getting disconnected.
		eSYS_ERROR_CYCLIC_ERROR 							= 1, 	///<A cyclic error occurs if a cyclic application task does not complete the calculations for a cycle within the specified time limits.
		eSYS_ERROR_MISSED_FRAMES							= 2, 	///<An EtherCAT real-time error occurs when there are missed EtherCAT frames. This error indicates that some of the software task, the backplane bus technology drivers, the EtherCAT communication driver or the EtherCAT bus failed to work in real-time and resulted in leaving the host EtherCAT port idle.
		eNODE_ERROR_ECAT_AL_ERROR							= 3, 	///<An error has been encountered by the EtherCAT slave. One of diverse reasons for such an error to occur is an EtherCAT state transition error.
		eNODE_ERROR_UNEXPEC_MO_0							= 4, 	///<The most probable cause for a slave to enter a magnet finding state as a consequence of a power up is an unexpected setting of MO=0 (Motor Off).
		eNODE_ERROR_DRIVE_FAULT 							= 5, 	///<A “Drive enable signal” error occurs when the drive receives a MO=1 command but fails to reach a working state within the specified time. This error frequently indicates on some hardware malfunction related to the drive unit.
		eNODE_ERROR_QSTOP									= 6, 	///<A Fast stop error occurs when a digital input, slave position limit input, or STO switch was detected with an active fast stop signal.
		eNODE_ERROR_HBT 									= 7, 	///<A Heartbeat time-out error indicates that the CAN heartbeats coming from the node expired.
		eNODE_ERROR_EMCY									= 8, 	///<An EMCY error indicates that an emergency EtherCAT message from the node was received.
		eNODE_ERROR_FB										= 9, 	///<A fault bit error indicates that a Fault bit was marked in the FB register in the DS402 controlword register.
		/// <summary>
		/// A new error type must go before this member, and this member must be renumbered to stay
		/// one past the last.
		/// </summary>
		eNODE_ERROR_MAX										=10		///<Last Error
	}

	/// <summary>
	/// Immediate is 0 and queued is 1, so a default-initialized field of this type means immediate.
	/// </summary>
	public enum MC_EXECUTION_MODE
	{
		MMC_EXECUTION_MODE_IMMEDIATE = 0,	/* The change function is exectued immediately */
		MMC_EXECUTION_MODE_QUEUED = 1,		/* change function is executed after the last command in the queue */
	}

	/// <summary>
	/// The IDs are sparse, with gaps at 1 to 3, 23 to 99 and 101 to 155. UNKNOWN is 0xFFFF (65535),
	/// far outside the used range. Casting an arbitrary int to this type can yield an unnamed
	/// value, so check it with Enum.IsDefined.
	/// </summary>
	public enum MC_FUNC_IDS
	{
		/// <summary>
		/// ASYNC_REPLY_EVT is 0, so a default-initialized field of this type holds ASYNC_REPLY_EVT,
		/// not UNKNOWN.
		/// </summary>
		UNKNOWN				= 0xFFFF,
		ASYNC_REPLY_EVT     = 0,	//Reply (ACK mechanism) event from Gallerex Drive Works Setup Tool Communication Trace
		DOWNLOAD_FW_EVT		= 4,	//Gallerex firmware has started to update event
		EMCY_EVT			= 5,	//Registered EMCY event on axis
		MOTIONENDED_EVT		= 6,	//Motion Ended event subscribed to
		HBEAT_EVT			= 7,	//Heart Beat event registered
		PDORCV_EVT			= 8,	//New PDO Report event, Registered to an axis
		DRVERROR_EVT		= 9,	//Drive Error event Registered
		EMIT_EVT			= 10,	//User Event Received from CoE EMIT PDO
		HOME_ENDED_EVT		= 11,	//Home ended event, PITRANSITION_VALUE has reached a given value. Registered to an axis
		SYSTEMERROR_EVT		= 12,	//System Error event
		MODBUS_WRITE_EVT	= 13,	//Modbus-TCP Write Event - Internal PC Robot
		TOUCH_PROBE_ENDED	= 14,	//Touch Probe Ended Event
		NODE_ERROR_EVT		= 15,	//Node error event registered
		STOP_ON_LIMIT_EVT	= 16,	//Motion stopped due to Hardware Limit Break/Software Position Limits
		TABLE_UNDERFLOW_EVT	= 17,	//A table underflow error has occurred during Table Motion
		NODE_CONNECTED_EVT	= 18,	//DS402 commutation drive - drive automatically reset to operation mode after loss of communication with axis
		GLOBAL_ASYNC_REPLY_EVT	= 19,	//Global Reply (ACK mechanism) event from Gallerex Drive Works Setup Tool Communication Trace
		NODE_INIT_FINISHED_EVT = 20,	//Node initialization finished (that can take more time and can cause a default link lost timeout)
		FB_NOTIFICATION_EVT = 21,   // A registered FB occueed
		POLICY_ENDED_EVT    = 22, // Register for GEL policy ended notification

		USER_PROG_EVT		= 100,
		MULTIAXES_EVT		= 156
	};

	/// <summary>
	/// One object combines the node, axis and SDO contracts. Code written against only one of those
	/// interfaces still gets the same instance.
	/// </summary>
	public	 interface IMMCSingleAxis : IMMCNode, IMMCAxis, IMMCSendSDO		
	{
		//Move Params
		double		Velocity			{ set; get; }
		double		Acceleration		{ set; get; }
		double      Deceleration        { set; get; }
		double		Jerk				{ set; get; }
		/// <summary>
		/// Execute is a byte, not a bool, and so are the execute arguments of the moves below.
		/// </summary>
		byte		Execute				{ set; get; }

		MC_DIRECTION_ENUM		Direction {set ;get;}

		
		//Torque Params
		double		TorqueVelocity		{ set; get; }
		double		TorqueAcceleration	{ set; get; }

		//Home Params
		double						HomePosition		{get;set;}
		double						HomeAcceleration	{get;set;}
		double						HomeVelocity		{get;set;}
		double						HomeDistanceLimit	{get;set;}
		double						HomeTorqueLimit		{get;set;}
		MMC_HOME_MODE_ENUM			HomingMode			{get;set;}
		MC_BUFFERED_MODE_ENUM		HomeBufferedMode	{get;set;}
		MC_HOME_DIRECTION_ENUM		HomeDirection		{get;set;}
		MC_SWITCH_MODE_ENUM			HomeSwitchMode		{get;set;}
		uint						HomeTimeLimit		{get;set;}
		/// <summary>
		/// This is used only by DS402 homing. The homing methods that take MMC_HOME_MODE_ENUM take
		/// their mode from HomingMode instead.
		/// </summary>
		int							HomingMethod		{get;set;} // for DS402 Homing

		byte						HomeExecute			{get;set;} 

		/// <summary>
		/// The delay is in milliseconds, held in an unsigned integer. It matches the uiExecDelayMs
		/// argument of the repetitive moves.
		/// </summary>
		uint						ExecuteDelayMs		{ get; set; }

		//Basic Methods
		void	GallerexCallAsync				(byte[] cCmd);
		void	GallerexExecute					(byte [] pData, byte ucLength);
		void	GallerexGetAsyncFloatArray		(byte [] cCmd, short iArrayIdx);
		void	GallerexGetAsyncFloatParam		(byte [] cCmd);
		void	GallerexGetAsyncIntArray		(byte [] cCmd, short iArrayIdx);
		void	GallerexGetAsyncIntParam		(byte [] cCmd);
		/// <summary>
		/// Each pair of overloads differs only by a ref float or ref int argument. A ref argument
		/// must be a variable of exactly that type, so the declared type of the caller's variable
		/// picks the overload.
		/// </summary>
		void	GallerexGetSyncArray			(byte [] cCmd, short iArrayIdx, ref float fVal);
		void	GallerexGetSyncArray			(byte [] cCmd, short iArrayIdx, ref int iVal);
		void	GallerexGetSyncParam			(byte [] cCmd, ref float fVal);
		void	GallerexGetSyncParam			(byte [] cCmd, ref int iVal);
		/// <summary>
		/// The Set methods take the value by ref as well. The caller must pass a variable, not a
		/// literal.
		/// </summary>
		void	GallerexSetAsyncArray			(byte [] cCmd, short iArrayIdx, ref float fVal);
		void	GallerexSetAsyncArray			(byte [] cCmd, short iArrayIdx, ref int iVal);
		void	GallerexSetAsyncParam			(byte [] cCmd, ref float fVal);
		void	GallerexSetAsyncParam			(byte [] cCmd, ref int iVal);

		//Axis Methods
		double							GetActualPosition		();
		double							GetActualTorque			();
		double							GetActualVelocity		();
		/// <summary>
		/// The axis error is the return value, and the last emergency code comes back through the
		/// ref argument.
		/// </summary>
		ushort							GetAxisError			(ref ushort usLastEmergencyErrCode);
		byte							GetDigInput				(int inputNumber);
		uint							GetDigInputs			();
		byte							GetDigOutputs			(int outputNumber);
		/// <summary>
		/// GetDigOutputs returns a byte while this variant returns a uint, for outputs that need
		/// more than eight bits.
		/// </summary>
		uint							GetDigOutputs32bit		(int outputNumber);
		uint							GetFbDepth				(uint uiHndl);
		OPM402							GetOpMode				();
		ushort							GetSyncTime				();
		void							Halt					(MC_BUFFERED_MODE_ENUM eBufferMode);
		void							Halt					(float fDeceleration, MC_BUFFERED_MODE_ENUM eBufferMode);
		void							Halt					(float fDeceleration, float fJerk, MC_BUFFERED_MODE_ENUM eBufferMode);
		void							Stop					(MC_BUFFERED_MODE_ENUM eBufferMode);
		void							Stop					(float fDeceleration, MC_BUFFERED_MODE_ENUM eBufferMode);
		void							Stop					(float fDeceleration, float fJerk, MC_BUFFERED_MODE_ENUM eBufferMode);
		void							KillRepetitive			();

		/// <summary>
		/// Old Home Method - Works per used Old Home Params. For new Home Params use HomeDS402 interface
		/// </summary>
		short							Home						(ref short sErrorID, ref uint uiHndl);
		/// <summary>
		/// The sErrorID and uiHndl ref arguments carry results back to the caller. Pass variables
		/// that the caller reads afterwards.
		/// </summary>
		short							Home						(HomeParams stHomeParams, ref short sErrorID, ref uint uiHndl);
		/// <summary>
		/// These arguments mix types: the position is double, the velocities and limits are float,
		/// and the time limit is uint. Passing a double variable for a float argument needs an
		/// explicit cast.
		/// </summary>
		short							Home						(MMC_HOME_MODE_ENUM eHomingMode, double dHomePosition, float fHomeVelocity, float fHomeAcceleration, float fHomeDistanceLimit, float fHomeTorqueLimit, uint nHomeTimeLimit, MC_HOME_DIRECTION_ENUM eHomeDirection, MC_SWITCH_MODE_ENUM eHomeSwitchMode, MC_BUFFERED_MODE_ENUM eHomeBufferedMode, byte homeExecute, ref short sErrorID, ref uint uiHndl);
		/// <summary>
		/// Set default values and execute the new form of homing approach. 
		/// </summary>
		void						HomeDS402					();
		/// <summary>
		/// Set user defined values and execute the new form of homing approach.
		/// </summary>
		void						HomeDS402					(MMC_HOMEDS402Params homeDS402Params);
		/// <summary>
		/// Set user defined values and execute the new form of homing approach. Deprecated- use HomeDS402 insead
		/// </summary>
		void						HomeDS402					(int nHomingMethod, double dHomePosition, float fHomeVelocity, float fHomeAcceleration, float fHomeDistanceLimit,float fHomeTorqueLimit,uint nHomeTimeLimit, MC_BUFFERED_MODE_ENUM eHomeBufferedMode, byte execute);
		/// <summary>
		/// Set user defined values and execute the revised form of homing approach. Deprecated - use HomeDS402 insead
		/// </summary>
		void						HomeDS402Ex				(double position, 
																double detectionVelocityLimit, 
																float accelearation, 
																float velocityHigh, 
																float velocityLow,  
																float distanceLimit, 
																float torqueLimit, 
																MC_BUFFERED_MODE_ENUM bufferedMode, 
																int homengMethod, 
																uint timeLimit, 
																uint detectionTimeLimit, 
																byte execute,
																byte[] spare
															   );


		/// <summary>
		/// The Repetitive overloads add an execute delay in milliseconds. The plain Move overloads
		/// further down have no delay argument.
		/// </summary>
		int							MoveAbsoluteRepetitive		(double dPosition, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAbsoluteRepetitive		(double dPosition, float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAbsoluteRepetitive		(double dPosition, float fVelocity, uint uiExecDelayMs, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAbsoluteRepetitive		(double dPosition, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM direction, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAbsoluteRepetitive		(double dPosition, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM direction, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
		/// <summary>
		/// The Ex variants take double velocity, acceleration, deceleration and jerk, where the
		/// non-Ex ones take float. A float keeps about seven significant digits, so for example
		/// 12345678.9 reaches the call as 12345679.
		/// </summary>
		int							MoveAbsoluteRepetitiveEx	(double dPosition, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAbsoluteRepetitiveEx	(double dPosition, double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAbsoluteRepetitiveEx	(double dPosition, double dVelocity, uint uiExecDelayMs, MC_BUFFERED_MODE_ENUM eBufferMode);
        int                         MoveAbsoluteRepetitiveEx    (double dPosition, double dVelocity, double dAcceleration, double dDeceleration, double dJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM direction, MC_BUFFERED_MODE_ENUM eBufferMode);
		/// <summary>
		/// The longest overload adds an explicit execute byte. The shorter overloads take no
		/// execute argument.
		/// </summary>
		int							MoveAbsoluteRepetitiveEx	(double dPosition, double dVelocity, double dAcceleration, double dDeceleration, double dJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM direction, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
		int							MoveAdditiveRepetitive		(double dDistance, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAdditiveRepetitive		(double dDistance, float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
        int							MoveAdditiveRepetitive		(double dDistance, float fVelocity, uint uiExecDelayMs, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAdditiveRepetitive		(double dDistance, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM direction, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAdditiveRepetitive		(double dDistance, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM direction, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
		int							MoveAdditiveRepetitiveEx	(double dDistance, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAdditiveRepetitiveEx	(double dDistance, double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAdditiveRepetitiveEx	(double dDistance, double dVelocity, uint uiExecDelayMs, MC_BUFFERED_MODE_ENUM eBufferMode);
        int                         MoveAdditiveRepetitiveEx    (double dDistance, double dVelocity, double dAcceleration, double dDeceleration, double dJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM direction, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAdditiveRepetitiveEx	(double dDistance, double dVelocity, double dAcceleration, double dDeceleration, double dJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM direction, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
		int							MoveRelativeRepetitive		(double dDistance, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveRelativeRepetitive		(double dDistance, float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
        int							MoveRelativeRepetitive		(double dDistance, float fVelocity, uint uiExecDelayMs,MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveRelativeRepetitive		(double dDistance, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveRelativeRepetitive		(double dDistance, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
		int							MoveRelativeRepetitiveEx	(double dDistance, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveRelativeRepetitiveEx	(double dDistance, double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveRelativeRepetitiveEx	(double dDistance, double dVelocity, uint uiExecDelayMs, MC_BUFFERED_MODE_ENUM eBufferMode);
        int                         MoveRelativeRepetitiveEx    (double dDistance, double dVelocity, double dAcceleration, double dDeceleration, double dJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveRelativeRepetitiveEx	(double dDistance, double dVelocity, double dAcceleration, double dDeceleration, double dJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
		/// <summary>
		/// The position and distance are always double, in both the float and double families, so
		/// only the kinematic limits lose precision in the float forms.
		/// </summary>
		int							MoveAbsolute				(double dPosition, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAbsolute				(double dPosition, float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
        int							MoveAbsolute				(double dPosition, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAbsolute				(double dPosition, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
		int							MoveAbsoluteEx				(double dPosition, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAbsoluteEx				(double dPosition, double fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAbsoluteEx				(double dPosition, double fVelocity, double fAcceleration, double fDeceleration, double fJerk, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAbsoluteEx				(double dPosition, double fVelocity, double fAcceleration, double fDeceleration, double fJerk, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
		int							MoveAdditive				(double dbDistance, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAdditive				(double dbDistance, float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAdditive				(double dbDistance, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAdditive				(double dbDistance, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
		int							MoveAdditiveEx				(double dbDistance, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAdditiveEx				(double dbDistance, double fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAdditiveEx				(double dbDistance, double fVelocity, double fAcceleration, double fDeceleration, double fJerk, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveAdditiveEx				(double dbDistance, double fVelocity, double fAcceleration, double fDeceleration, double fJerk, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
		int							MoveRelative				(double dDistance, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveRelative				(double dDistance, float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveRelative				(double dDistance, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveRelative				(double dDistance, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
		int							MoveRelativeEx				(double dDistance, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveRelativeEx				(double dDistance, double fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveRelativeEx				(double dDistance, double fVelocity, double fAcceleration, double fDeceleration, double fJerk, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveRelativeEx				(double dDistance, double fVelocity, double fAcceleration, double fDeceleration, double fJerk, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
		/// <summary>
		/// A velocity move has no target position, and its direction comes only from the eDirection
		/// argument of the longer overloads.
		/// </summary>
		int							MoveVelocity				(float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveVelocity				(float fVelocity, float fAcceleration, float fDeceleration, float fJerk, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveVelocity				(float fVelocity, float fAcceleration, float fDeceleration, float fJerk, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
		int							MoveVelocityEx				(double fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveVelocityEx				(double fVelocity, double fAcceleration, double fDeceleration, double fJerk, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode);
		int							MoveVelocityEx				(double fVelocity, double fAcceleration, double fDeceleration, double fJerk, MC_DIRECTION_ENUM eDirection,MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);		
		/// <summary>
		/// The table move takes a memory handle. superImposed is a byte, not a bool.
		/// </summary>
		uint						MoveTable					(MC_BUFFERED_MODE_ENUM eBufferMode, uint hMemHandle, byte superImposed);
		void						MoveTorque					(double dbTargetTorque, double dbTorqeVelocity, double dbTorqueAcceleration, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute);
		void						MoveTorque					(double dbTargetTorque, double dbTorqeVelocity, double dbTorqueAcceleration, MC_BUFFERED_MODE_ENUM eBufferMode);
		void						MoveTorque					(double dbTargetTorque, double dbTorqeVelocity, MC_BUFFERED_MODE_ENUM eBufferMode);
		void						MoveTorque					(double dbTargetTorque, MC_BUFFERED_MODE_ENUM eBufferMode);
		/// <summary>
		/// The parameters are read and written as a block. It starts at firstIndex and is
		/// paramsCount entries long.
		/// </summary>
		double[]					GetDoubleParametersArray	(uint parameterNumber, int firstIndex, int paramsCount);
		/// <summary>
		/// arr carries the values to write, and paramsCount tells how many of them are sent.
		/// </summary>
		void						SetDoubleParametersArray	(uint parameterNumber, int firstIndex, int paramsCount, double[] arr);
		void						SetDefaultHomeDS402Params	(MMC_HOMEDS402Params homeDS402Params);
		void						SetDefaultHomeParams		(HomeParams stSingleParams);
		void						SetDefaultParams			(MMC_MOTIONPARAMS_SINGLE stSingleParams);
		void						SetDefaultParams			(MMC_MOTIONPARAMS_EX_SINGLE stSingleParams);
		void						PowerOff					(MC_BUFFERED_MODE_ENUM eBufferMode);
		void						PowerOn						(MC_BUFFERED_MODE_ENUM eBufferMode);
		int							SetOpMode					(OPM402 eMode);
		void						SetOpMode					(OPM402 eMode, MC_EXECUTION_MODE eExecutionMode);
		void						SetOpMode					(OPM402 eMode, MC_EXECUTION_MODE eExecutionMode, double dbInitModeValue);
		void						SetDigOutputs				(int iOutputNumber, byte ucValue, byte ucEnable);
		void						SetDigOutputs32Bit			(int iOutputNumber, uint ulValue);
		void						SetHeartBeatConsumer		(uint uiHeartbeatTimeFactor);
		void						SetOverride					(float fAccFactor, float fJerkFactor, float fVelFactor, ushort velFactorIdx);
		int							SetSyncTime					(ushort usSync);
		void						PositionProfile				(uint hMemHandle, MC_BUFFERED_MODE_ENUM eBufferMode);
		void						ConfigVirtualEncoder		(double dbLowPos, double dbHighPos, float fFactor, byte ucMode, byte ucGroupID);
		void						CancelVirtualEncoder		();
		void						EnableEndMotionEvent		();
		bool						EnableEndMotionEventEx		();
		void						DisableEndMotionEvent		();
		void						TouchProbeEnable			(byte ucTriggerType);
		void						TouchProbeDisable			();
		void						LinkAxis					(uint inputParam1, uint inputParam2, uint inputParam3, uint inputParam4, ushort slaveReference, byte mode);
		void						UnLinkAxis					();
		/// <summary>
		/// The dwell count goes in as a uint and a uint comes back.
		/// </summary>
		uint						DWell						(uint dwellTimes);
		void						StartBulkUpload				(ushort index, byte subindex);
		/// <summary>
		/// bulkStatus is a ref struct that the call fills in. Pass a variable that the caller reads
		/// afterwards.
		/// </summary>
		void						GetBulkUploadStatus			(ref BulkUploadStatus bulkStatus);
		/// <summary>
		/// dataArray is an out argument, so the call supplies the array. Any prior contents of the
		/// caller's variable are discarded.
		/// </summary>
		void						GetBulkUploadData			(uint startIndex, uint endIndex, out byte[] dataArray);
		
		//Group Parameters
		void						ReadGroupParameters			(ReadGroupParametersArgs[] argsArray, byte numOfParams, ref double[] values, ref byte problematicEntry);
		/// <summary>
		/// The count is a byte, so one call handles at most 255 parameters. The Immediate and
		/// Queued variants below fix the execution mode instead of taking it as an argument.
		/// </summary>
		void						WriteGroupParameters		(GroupParametersArgs[] paramArray, MC_EXECUTION_MODE execMode, byte parametrNumber);
		void						WriteGroupParametersImmediate(GroupParametersArgs[] paramArray, byte parametrNumber);
		void						WriteGroupParametersQueued	(GroupParametersArgs[] paramArray, byte parametrNumber);
		/// <summary>
		/// The Ex form takes GroupParametersExArgs but keeps the same byte count limit of 255.
		/// </summary>
		void						WriteGroupParametersEx		(GroupParametersExArgs[] paramArray, MC_EXECUTION_MODE execMode, byte parametrNumber);
		void						WriteGroupParametersExImmediate(GroupParametersExArgs[] paramArray, byte parametrNumber);
		void						WriteGroupParametersExQueued(GroupParametersExArgs[] paramArray, byte parametrNumber);
		
		//ConditionFB
		uint					WaitUntilConditionFB					(double refernceValue, int paramID, int paramIndex, MC_CONDITIONFB_OPERATION_TYPE condition, ushort sourceAxRef, byte execute);
		/// <summary>
		/// The Ex form adds a PIVarDirection argument. It is otherwise the same as
		/// WaitUntilConditionFB.
		/// </summary>
		uint					WaitUntilConditionFBEx					(double refernceValue, int paramID, int paramIndex, MC_CONDITIONFB_OPERATION_TYPE condition,ushort sourceAxRef, PIVarDirection direction, byte execute);

		// SDO
		int						SendIntCmdViaSDO						(string command, int timeout, DraleLix.Common.EASComponents.Recording.DriveHardwareType driveType = DraleLix.Common.EASComponents.Recording.DriveHardwareType.Unknown);
		float					SendFloatCmdViaSDO						(string command, int timeout, DraleLix.Common.EASComponents.Recording.DriveHardwareType driveType = DraleLix.Common.EASComponents.Recording.DriveHardwareType.Unknown);
		/// <summary>
		/// isIntCommand selects how the reply is read. The two results come back in one I2FUnion.
		/// </summary>
		I2FUnion				SendCmdViaSDO							(string command, bool isIntCommand, int timeout, DraleLix.Common.EASComponents.Recording.DriveHardwareType driveType = DraleLix.Common.EASComponents.Recording.DriveHardwareType.Unknown);
		void					SendVoidCmdViaSDO						(string command, int timeout, DraleLix.Common.EASComponents.Recording.DriveHardwareType driveType = DraleLix.Common.EASComponents.Recording.DriveHardwareType.Unknown);
		/// <summary>
		/// The Ex form returns I2DUnion, a wider reply type than the I2FUnion of the non-Ex form.
		/// </summary>
		I2DUnion				SendCmdViaSdoEx							(string command, bool isIntCommand, int timeout, DraleLix.Common.EASComponents.Recording.DriveHardwareType driveType = DraleLix.Common.EASComponents.Recording.DriveHardwareType.Unknown);
		void					SendVoidCmdViaSdoEx						(string command, int timeout, DraleLix.Common.EASComponents.Recording.DriveHardwareType driveType = DraleLix.Common.EASComponents.Recording.DriveHardwareType.Unknown);
		/// <summary>
		/// This overload differs from the one above only by the dataLength argument. A call with
		/// two arguments binds to the one above.
		/// </summary>
		void					SendVoidCmdViaSdoEx(string command, uint dataLength, int timeout, DraleLix.Common.EASComponents.Recording.DriveHardwareType driveType = DraleLix.Common.EASComponents.Recording.DriveHardwareType.Unknown);
		long					SendLongCmdViaSdoEx						(string command, int timeout, DraleLix.Common.EASComponents.Recording.DriveHardwareType driveType = DraleLix.Common.EASComponents.Recording.DriveHardwareType.Unknown);
		ulong					SendULongCmdViaSdoEx					(string command, int timeout, DraleLix.Common.EASComponents.Recording.DriveHardwareType driveType = DraleLix.Common.EASComponents.Recording.DriveHardwareType.Unknown);
		double					SendDoubleCmdViaSdoEx					(string command, int timeout, DraleLix.Common.EASComponents.Recording.DriveHardwareType driveType = DraleLix.Common.EASComponents.Recording.DriveHardwareType.Unknown);
		/// <summary>
		/// This is the only SDO method with a default timeout (500). All the others require the
		/// caller to pass one. Like driveType, the default is compiled into callers.
		/// </summary>
		SdoCmdUnion				SendCmdViaSdoEx							(string command, uint dataLength, bool isIntData, int timeout = 500, DraleLix.Common.EASComponents.Recording.DriveHardwareType driveType = DraleLix.Common.EASComponents.Recording.DriveHardwareType.Unknown);
		/// <summary>
		/// length is a byte, so one frame carries at most 255 data bytes. The reply comes back
		/// through an out struct.
		/// </summary>
		void					SendAndReceiveCANRawData				(ushort uCOB, byte length, byte[] data, out SendReceiveCANRawData recData);

		// PDO
		void					ConfigPDOEventMode						(PDO_NUMBER_ENUM ePDONum, byte eventMode);
		void					CancelPDO								(PDO_NUMBER_ENUM ePDONum);
		/// <summary>
		/// The byte and enum overloads carry the same settings. The enum form limits callers to the
		/// named values.
		/// </summary>
		void					ChangeDefaultPDOConfig					(byte ucPDONum, byte ucPDODir, byte ucPDOCommParam);
		void					ChangeDefaultPDOConfig					(PDO_NUMBER_ENUM ucPDONum, PDODirection ucPDODir, PDOTrigger ucPDOCommParam);
		void					ConfigPDO								(PDO_NUMBER_ENUM ePDONum, PDO_PARAM_TYPE_ENUM eParamType, uint uiPDOCommParamEvent, PDO_TIMER_EVENT_ENUM usEventTimer, byte ucEventGroup, PDOTrigger ucPDOCommParam, byte ucSubIndex, PDODirection ucPDODir);

		//Profile Conditioning
		void					SetProfileConditioningMode(double[] frequency, double[] dampingFactor, byte[] impulses, byte frequencyNumber, byte enable, byte index);
		void					SetProfileConditioningMode(double frequency1, double dampingFactor1, byte impulses1, byte enable, byte index);
		void					SetProfileConditioningMode(double frequency1, double frequency2, double dampingFactor1, double dampingFactor2, byte impulses1, byte impulses2, byte enable, byte index);
		void					EnableProfileConditioning(byte enable);
		void					EnableProfileConditioning(ProfileConditioningCmd pcCmd);
	}
		
	/// <summary>
	/// These values do not match MC_DIRECTION_ENUM: positive is 0 here but 1 there. Casting between
	/// the two enums mixes up the directions.
	/// </summary>
	public enum MC_HOME_DIRECTION_ENUM
	{
		MC_POSITIVE			= 0,
		MC_NEGATIVE			= 1, 
        MC_SWITCH_POSITIVE  = 2,
		MC_SWITCH_NEGATIVE	= 3
	}
		
	/// <summary>
	/// NOT_SET is -1 and the numbered types jump from 0 to 9. A default-initialized field of this
	/// type reads as BYTE_ARR (0), not NOT_SET.
	/// </summary>
	public enum LARGE_VAR_TYPE
	{
	   		  NOT_SET   = -1,
	   	      BYTE_ARR	= 0,
	   	      DOUBLE    = 9,
	   	      INT64	    = 10,
	   	      UINT64    = 11
	}

	/// <summary>
	/// Most queries come in two forms. One returns a short status and gives the answer through an
	/// out argument, and the other returns the answer directly with no status.
	/// </summary>
	public interface IMMCUserCommand
	{
		/// <summary>
		/// The handle can be both set and read, so the same command object can be pointed at a
		/// different connection.
		/// </summary>
		int ConnectionHandle { set; get; }
		bool IsValid { get; }

		short StartProgram(string program);
		short StopProgram(string program);
		short RemoveFile(string file);
		short ChangeFilePermissions(string file);
		/// <summary>
		/// This overload and the bool one below share a name and differ only by the out argument.
		/// The presence of the out argument picks which one is called.
		/// </summary>
		short IsFileExist(string file, out bool isExist);
		bool IsFileExist(string file);
		short IsProgramRunning(string program, out bool isRunning);
		bool IsProgramRunning(string program);
		/// <summary>
		/// This takes a program name, while IsProgramRunning takes a program. Both return a bool.
		/// </summary>
		bool IsProgramRunningEx(string programName);
		/// <summary>
		/// The running state and the program name both come back through out arguments. The short
		/// return value carries only the call status.
		/// </summary>
		short IsAnyGexeRunning(out string program, out bool isRunning);
		/// <summary>
		/// This overload returns only a string, with no separate running flag.
		/// </summary>
		string IsAnyGexeRunning();
	}
}
