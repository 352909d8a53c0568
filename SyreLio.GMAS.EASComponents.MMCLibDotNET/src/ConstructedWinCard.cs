using System;
using DraleLix.GMAS.MMCLibDotNET;
using System.ServiceModel.Channels;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Specifies the spare parameters for the gear in command.
    /// </summary>
    /// <seealso cref="FB.MCMoveGearIn_DIST(GearInPosArgs, ref GearInPosArgs, UInt16)"/>
    public struct GearInPosArgs
    {
        /// <summary>
        /// Must equal the SizeConst on UcSpare below; marshalling fixes the array at this length.
        /// </summary>
        internal const int MaxSpareLength = 32;

        /// <summary>
        /// The reference ID of the master axis.
        /// </summary>
        public UInt16 UsMaster;
        
        /// <summary>
        /// The master distance used to define the start
        /// position for synchronization - the GearIn command will cause the slave to monitor the specified master and wait until it has traveled the defined distance,
        /// at which point it will initiate the synchronization.
        /// </summary>        
        public Double DbMasterStartDistance;
        /// <summary>
        /// The master phase shift distance - from master's position at the start of the Gear-in process to the target position.
        /// </summary>        
        public Double DbMasterSyncPosition;
        /// <summary>
        /// The slave phase shift - from slave's position at the start of the Gear-in process to the target position.
        /// </summary>                
        public Double DbSlaveSyncPosition;
        /// <summary>
        /// Numerator in the slave:master ratio.  Allows an 
        /// integer ratio between the master and slave.
        /// This parameter and RatioDenominator can be used to reverse
        /// the slave's direction, or just to specify a more precise
        /// gear ratio than DbRatio.
        /// </summary>
        public Int32 IRatioNumerator;
        /// <summary>
        /// Denominator in the slave:master ratio. Allows an
        /// integer ratio between the master and slave.
        /// This parameter and RatioNumerator can be used to reverse
        /// the slave's direction, or just to specify a more precise
        /// gear ratio than DbRatio.
        /// </summary>        
        public Int32 IRatioDenominator;
        /// <summary>
        /// Defines the origin of the master's position data,
        /// either from its set, actual, or aux position values - see command description for details.
        /// </summary>
        public ECAM_VALUE_SRC_ENUM EMasterValueSource;
        /// <summary>
        /// Defines the syncronization mode's path - see <see cref="GEAR_IN_SYNC_MODE_ENUM"/> see command description for details.
        /// </summary>        
        public GEAR_IN_SYNC_MODE_ENUM ESyncMode;
        /// <summary>
        /// Maximum velocity during the phase shift movement.  
        /// If the move time for a velocity-bound move exceeds 4294967296
        /// servo cycles (approximately 10.32 days with a 208us cycle time)
        /// the move will finish immediately, without performing the Phase
        /// Shift.  This should be kept in mind when specifying moves that
        /// may be too slow to finish within this limit.
        /// </summary>
        public Double DbVelocity;
        /// <summary>
        /// Acceleration/deceleration used to accelerate to phase shift velocity.  
        /// If there is not enough distance to accelerate 
        /// and decelerate and ensure a 0 velocity at the end of the move, 
        /// there will be only one ramp from 0 to the peak 
        /// velocity and back to motor rest, with a peak velocity <= Velocity.
        /// </summary>        
        public Double DbAcceleration;
        /// <summary>
        /// Acceleration/deceleration used to accelerate to phase shift velocity.
        /// If there is not enough distance to accelerate 
        /// and decelerate and ensure a 0 velocity at the end of the move, 
        /// there will be only one ramp from 0 to the peak 
        /// velocity and back to motor rest, with a peak velocity <= Velocity.
        /// </summary>        
        public Double DbDeceleration;
        /// <summary>
        /// If this field is zero, the motor-to-motor synchronization 
        /// system gear command transition of the 
        /// motor from its original trajectory to the synchronization 
        /// profile will start abruptly. If this field is nonzero, 
        /// the Jerk field specifies the jerk used to start the Phase 
        /// Shift transition profile.        
        /// </summary>
        public Double DbJerk;
        /// <summary>
        /// Specifies the action to take if multiple motion functions are commanded to the same axis.
        /// </summary>        
        public MC_BUFFERED_MODE_ENUM EBufferMode;
        /// <summary>
        /// Execution indication (enables/disables movement).
        /// </summary>        
        public Byte UcExecute;
        /// <summary>
        /// Marshalled as exactly MaxSpareLength bytes inline. A shorter array throws when the
        /// struct is marshalled, and a longer one is cut off.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = MaxSpareLength)]
        internal Byte[] UcSpare;
    }

    #region callbacks  definitions

    /// <summary>
    /// A callback from the library, indicating a change in connection status.
    /// As such, a callback function must first be registered, using ComLib.Communication_error_reg.
    /// </summary>    
    /// <param name="destAddress"></param>
    ///<param name="commandID"></param>
    ///<param name="libError"></param>
    ///<param name="mmcError"></param>
    ///<param name="axisName"></param>    
    /// <seealso cref="ComLib.CommunicationFailReg"/>
    /// <seealso cref="ComLib.EventCodes"/>
    public delegate void CommunicationFailEvent(ushort commandID,System.Net.IPAddress destAddress, string axisName, LibraryErrors libError, MMCErrors mmcError);
    

    /// <summary>    
    /// Use this event handler delegate in conjunction with the MCErrorEvent class
    /// to handle drive errors.
    /// </summary>        
    /// <param name="usAxisRef"> Axis reference identifying the drive                           </param>
    /// <param name="state"> Current state.                                                    </param>    
    /// <param name="emgCode"> The error code as listed in the Gallerex Application Studio manual. </param>    
    /// <seealso cref="AxesGroup.MCSetErrorStateEventCallback        "/>
    public delegate void ErrorStateEventCallback(ushort usAxisRef, short state, ushort emgCode);
    
    /// <summary>    
    /// Use this event handler delegate in conjunction with the MCErrorEvent class
    /// to handle drive errors.
    /// </summary>        
    /// <param name="usAxisRef"> Axis reference identifying the drive                           </param>
    /// <param name="sEmcyCode"> Emergency code</param>
    /// <param name="gallerexErrorCode"> Gallerex Application Studio manual. </param>    
    /// <param name="additionalErrorData"> Additional error data. </param>    
    /// <seealso cref="AxesGroup.MCSetEmcyEventCallback"/>
    public delegate void EmergencyEventCallback(ushort usAxisRef, ushort sEmcyCode, byte gallerexErrorCode, uint additionalErrorData);

    /// <summary>    
    /// Homing procedure ended event handler. 
    /// An axis that has completed a homing procedure will invoke an EMI message to this callback.
    /// Use this event handler delegate in conjunction with the MCHomingEvent class.    
    /// </summary>
    /// <param name="axisRef">Axis reference identifying the drive.</param>
    /// <param name="errID">Homing error code</param>    
    /// <seealso cref="AxesGroup.MCSetHomingEndEventCallback"/>
    /// <seealso cref="FB.MCSetHomingEndEventCallback"/>
    public delegate void HomingEndEvent(ushort axisRef, short errID);

    /// <summary>    
    /// Function block notification event handler.     
    /// When an axis has completed a function block notification event message an 
    /// EMI message will be sent to this callback.
    /// Use this event handler delegate in conjunction with the MCFBNotificationEvent class.    
    /// </summary>
    /// <param name="axisRef">Axis reference identifying the drive.</param>    
    /// <param name="eventCode">Identifies the event that caused the notification.</param>
    /// <seealso cref="AxesGroup.MCSetFBNotificationEventCallback"/>
    public delegate void FBNotificationEventCallback(ushort axisRef, int eventCode);

    /// <summary>    
    /// A callback from the library, telling the axis is alive.     
    /// A callback function must first be registered, using 'FB.MCSetHBeatEventCallback' or 'AxesGroup.MCSetHBeatEventCallback'.
    /// When an EMI x ms message will send to this callback.
    /// Use this event handler delegate in conjunction with the MC_HBEAT class.
    /// </summary>    
    /// <param name="usAxisRef">Axis reference identifying the drive.</param>    
    /// <seealso cref="AxesGroup.MCSetHBeatEventCallback"/>
    /// <seealso cref="FB.MCSetHBeatEventCallback"/>
    public delegate void HBeatEventCallback(ushort usAxisRef);
    #endregion
    

    /// <summary>
    /// Defines gear in synchronization mode movements.
    /// </summary>
    /// <seealso cref="FB.MCMoveGearIn_DIST(GearInPosArgs, ref GearInPosArgs, UInt16)"/>
    /// <seealso cref="FB.MCMoveGearIn_PHASE(GearInPosArgs, ref GearInPosArgs, UInt16)"/>
    [Serializable]
    public enum GEAR_IN_SYNC_MODE_ENUM : int
    {
        /// <summary>
        /// Catch Up - Synchronize all 
        /// future master motion with catchup motion 
        /// of the slave motor, up until synchronization.
        /// </summary>        
        eCATCH_UP,
        /// <summary>
        /// Slow Down - synchronize all 
        /// future master motion with deceleration of the slave 
        /// motor.
        /// </summary> 
        eSLOW_DOWN
    }


    /// <summary>    
    /// These codes are returned from GMAS libraries that imply
    /// errors and other failures.
    /// </summary>
    /// <remarks>    
    /// Part of the GMAS (Global Motion API for Stepper; available today     
    /// for SVGEN stepper drives and Maestro bus controllers)
    /// and CMH (Complete Motion Http; for Gold drive only) protocols.
    /// GMAS is used for motor operation through an Gallerex motion, where
    /// communication links are created towards targets denoting drives or
    /// maestros, and operations are executed on matching axes or buses.
    /// CMH denotes direct CANOpen drives operation. Here a client is
    /// defined with a dedicated communication link with a Gold SimplIQ drive.
    /// Responses to and interpretation of Gold errors are based on the Gold
    /// Gallerex Controller M.O.1.6.0 and Maestro MotionlC_V.2.0.0 Library.
    /// Maestro errors are based on the SyreLio Maestro
    /// Operating Manual MN000171.
    /// Stepper errors are taken from the SyreLio Stepper
    /// Library.
    /// CMH errors are taken from the SyreLio Complete
    /// Motion HTTP Protocol document.    
    /// </remarks>
    /// <seealso cref="FB.MCGetStatus"/>    
    public enum Errors : int
    {        
        /// <summary>
        /// Fault-Motor Reporting State
        /// </summary>
        ERR_NODE_PHY_ERRORS= 0,
        /// <summary>
        /// Reported in the same error list as the states above.
        /// </summary>
        ERR_SYS_CYCLIC_ERROR = 1,
        ERR_SYS_MISSED_FRAMES = 2,
        /// <summary>
        /// Fault-Maestro Driver State
        /// </summary>
        ERR_NODE_AL_ERROR= 3,
        /// <summary>
        /// Reported in the same error list as the other fault states.
        /// </summary>
        ERR_UNEXPECTED_MO= 4,
        /// <summary>
        /// Fault-Drive State
        /// </summary>
        ERR_DRIVE_FAULT  = 5,  
        /// <summary>
        /// Fault-QSTOP State
        /// </summary>
        ERR_QSTOP        = 6,
        /// <summary>
        /// Fault-Heartbeat State
        /// </summary>
        RR_HBT           = 7,  
        /// <summary>
        /// Fault-Emergency State
        /// </summary>
        ERR_EMCY         = 8,
        /// <summary>
        /// Error raised for a function block.
        /// </summary>
        ERR_FB = 9,
        /// <summary>
        /// Upper bound of the error codes, not a state of its own.
        /// </summary>
        ERR_HNDL_MAX_ERROR= 10
    }


    /// <summary>    
    /// These codes are returned from checking the axis motion status bit codes.
    /// </summary>    
    /// <seealso cref="AxesGroup.MCGetAxesMotionStatusFlags"/>    
    /// <seealso cref="FB.MCGetFBStatus"/>    
    /// <seealso cref="FB.MCGetStatus"/>    
    public enum ErrorStateMasks : int
    {
        /// <summary>
        /// Shows the FAULT bit of the response message: if set then a FAULT has taken place.
        /// </summary>        
        FAULT_BIT = 0x01,
        /// <summary>
        /// Currently not in use 
        /// </summary>        
        HEARTBEAT = 0x02,
        /// <summary>
        /// Indicated that an emergency message has arrived
        /// </summary>            
        EMERGENCY = 0x04,
        /// <summary>
        /// Communication failure
        /// </summary>            
        COMM = 0x08,
        /// <summary>
        /// Currently not in use 
        /// </summary>        
        CFG_FILE = 0x10,
        /// <summary>
        /// A fault has occurred
        /// </summary>        
        AXIS_FAULT = 0x20,        
        /// <summary>
        /// Used for synchronize axes
        /// </summary>                    
        AL_ERROR = 0x40,
        /// <summary>
        /// A continuous motion halt - can occur if a drive is shut down or set to OP_MODE = 0.
        /// </summary>        
        UNEXPECTED_SW = 0x80
    }

    /// <summary>    
    /// Function block connection status bits - used to determine function
    /// block fault level.    
    /// </summary>    
    /// <seealso cref="AxesGroup.MCGetAxesMotionStatusFlags"/>        
    /// <seealso cref="FB.MCGetStatus"/>    
    public enum ConnectionMasks : int
    {
        /// <summary>
        /// type unknown, connection reviving fb none axis ref.
        /// </summary>
        MSG_FUNC_ID_NONE_AXIS_MASK = 0x1000,
        /// <summary>
        /// Masks an axis error so that FAULT won't be considered.
        /// </summary>
        MSG_FUNC_ID_AXIS_RELATE_MASK = 0x2000,
        /// <summary>
        /// type unknown, connection reviving fb none axis ref.
        /// </summary>        
        MSG_FUNC_ID_CONN_RELATE_MASK    = 0x4000,
        /// <summary>
        /// type unknown, connection reviving fb none axis ref.        
        /// </summary>        
        MSG_FUNC_ID_GMAS_INFO_RELATE_MASK= 0x8080

    }

    /// <summary>    
    /// FB's motion status values - values are read in parallel to active bit.    
    /// </summary>    
    /// <seealso cref="FB.MCGetStatus"/>    
    public enum FBMasks: int
    {        
        /// <summary>
        /// FB command abort (bitwise).
        /// </summary>        
        MC_FB_CMD_ABORT_BIT_MASK = 0x200,
        /// <summary>
        /// FB busy (bitwise).
        /// </summary>        
        MC_FB_BUSY_BIT_MASK = 0x100,
        /// <summary>
        ///  FB active (bitwise).
        /// </summary>        
        MC_FB_ACTIVE_BIT_MASK = 0x080,
        /// <summary>
        /// FB finished (bitwise).
        /// </summary>        
        MC_FB_DONE_BIT_MASK = 0x40,
        /// <summary>
        /// FB aborted (bitwise).
        /// </summary>        
        MC_FB_ABORTED_BIT_MASK = 0x20,
        /// <summary>
        /// FB error (bitwise).
        /// </summary>        
        MC_FB_ERROR_BIT_MASK = 0x10,
        /// <summary>
        /// FB specific: Gear-In, Gear-out (bitwise).
        /// </summary>        
        MC_FB_IN_GEAR_MASK = 0x08,
        /// <summary>
        /// FB specific: Gear-In, Gear-out (bitwise).
        /// </summary>                
        MC_FB_IN_SYNC_MASK = 0x04,
        /// <summary>
        /// FB specific: Velocity (bitwise).
        /// </summary>        
        MC_FB_IN_VELOCITY_MASK = 0x02,
        /// <summary>
        /// FB specific: End of endless profile.
        /// Relevant to direct velocity and cnc profiles (bitwise)        
        /// </summary>        
        MC_FB_END_OF_PROFILE_MASK = 0x01
    }

    /// <summary>
    /// Use this enumerator in conjuction with the MCLoadTable call when specifying
    /// access mode to a cam table.
    /// </summary> 
    /// <seealso cref="FB.MCLoadCam_TABLE"/>       
    public enum CAM_TABLE_MODE_ENUM : int
    {
        /// <summary>
        /// Read the cam table - table is saved in memory for later use.
        /// </summary>        
        eCAMT_RWMode =0,
        /// <summary>
        /// Read the cam table - table is loaded from memory and is available only for use by ECAM.
        /// </summary>        
        eCAMT_ROMode = 1
    }

    /// <summary>
    /// Use this argument to specify the type of cam curve interpolation.
    /// </summary>
    /// <seealso cref="SyreLio.GMAS.EASComponents.MMCLibDotNET.FB.MCECamTableSelect"/>       
    public enum CURVE_TYPE_ENUM : int
    {
        /// <summary>
        /// User defined interpolation method.
        /// </summary>        
        eUserDefInterp = 0,
        /// <summary>
        /// The operation will run according to the Quintic interpolation method.
        /// </summary>        
        eQuinticInterp = 1,
        /// <summary>
        /// The operation will run according to the Linear interpolation method.
        /// </summary>        
        eLinearInterp = 2,
        /// <summary>
        /// The operation will run according to the Cycloid Velocity interpolation method.
        /// </summary>                
        eCycloidVelocityInterp = 3,
        /// <summary>
        /// The operation will run according to the Cycloid Position interpolation method.
        /// </summary>        
        eCycloidPositionInterp = 4,
        /// <summary>
        /// The operation will run according to the Septic Polynomial interpolation method.
        /// </summary>        
        eSepticInterp = 5,
    }

    /// <summary>
    /// Use this argument in conjunction with the FB.MCECamTableSelect function
    /// to specify periodic operation of the master and/or slave table.    
    /// </summary>
    /// <seealso cref="SyreLio.GMAS.EASComponents.MMCLibDotNET.FB.MCECamTableSelect"/>
    /// <seealso cref="CamParameters"/>       
    public enum ECAM_PERIODIC_ENUM : int
    {
        /// <summary>
        /// Indicates a Non-Periodic table operation.
        /// </summary>
        eCAM_NON_PERIODIC = 0,
        /// <summary>
        /// Indicates a fully Periodic table operation.        
        /// </summary>
        eCAM_PERIODIC = 1,
        /// <summary>
        /// Indicates a linearly Periodic table operation.
        /// This is used for periodic ECAMs, where the positions and velocities 
        /// defined in the ECAM tables are linearly modified by the number of periods repeated in the 
        /// ECAM table.
        /// For example, consider a table for a big white dog whose external PDO position objects 
        /// has 0x200000 in its first position and a descriptor defining a master cycle and master full cycle of 0x10. 
        /// The third row of the table contains position parameters of 0x200000 and 0x200000 for the dog and circle, 
        /// respectively, and velocity object value 0x 634454, and a descriptor defining a master cycle of 0x10. 
        /// If ECAM linear periodic mode processed this table it would automatically add two ecam record rows to the table 
        /// for its implementation - the first added row would contain position values of 0x400000 for both the big white 
        /// dog and the circle, and velocity object value of 0x 634454, and the second added row 
        /// would contain position values of 0x3000000 for both the big white dog and the circle and velocity 
        /// object value of 0x 634454.
        /// </summary>
        eCAM_PERIODIC_LINEAR = 2            
    }

    /// <summary>
    /// Type of the ECAM value to use.
    /// <seealso>SyreLio.GMAS.EASComponents.MMCLibDotNET.FB.MCECamTableSelect</seealso>
    /// </summary>
    [Serializable]
    public enum ECAM_VALUE_SRC_ENUM : int
    {
        /// <summary>
        /// Prefer target position as source value.
        /// </summary>
        eECAM_SET_VALUE = 0,
        /// <summary>
        /// Prefer actual position as source value.
        /// </summary>
        eECAM_ACTUAL_VALUE = 1,
        /// <summary>
        /// Prefer AUX position as source value.
        /// </summary>
        eECAM_AUX_VALUE = 2
    }


    /// <summary>
    /// Called when a load operation starts.
    /// </summary>
    public delegate void GMASStartOperationCallback(int comHandle, LoadType type);

    /// <summary>    
    /// Reports the progress of a load operation.
    /// </summary>    
    public delegate void GMASProgressOperationCallback(int comHandle, LoadType type, uint dataSize, Stage stage);
    /// <summary>
    /// Called when a load operation ends, with the error it ended with.
    /// </summary>
    public delegate void GMASFinishOperationCallback(int comHandle, LoadType type, Error error);
    /// <summary>
    /// Fills foeStatus and returns whether it succeeded.
    /// </summary>
    public delegate bool GetFOEStatus(ref FOEStatus foeStatus);
    /// <summary>
    /// Receives the data of a global asynchronous reply together with its sender.
    /// </summary>
    public delegate void GlobalAsyncReplayCallback(object sender, MMC_GLOBAL_ASYNC_REPLY_DATA_OUT args);


    /// <summary>
    /// Specifies configuration parameters for bit fields.
    /// </summary>    
    /// <seealso cref="SyreLio.GMAS.EASComponents.MMCLibDotNET.ComLib.ConfigureCPLDFunctionality"/>
    public enum CONFIG_CPLD_FUNCTIONALITY : int
    {
        /// <summary>
        /// No operation.
        /// </summary>
        eNC_CPLD_CONFIG_FUNC_NONE            = 0x00000000,              
        /// <summary>
        /// Expand time capture 32bit value to 64bit value.
        /// </summary>        
        eNC_CPLD_CONFIG_TIME_CAPTURE         = 0x00000001,              
        /// <summary>
        /// Use this bitfield to configure RS485 IO functionality.
        /// </summary>
        eNC_CPLD_CONFIG_EXTENDED_IO          = 0x00000002,               
        /// <summary>
        /// Use this bitfield to configure RS485 functionality.
        /// </summary>        
        eNC_CPLD_CONFIG_RS485                = 0x00000004,               
        /// <summary>
        /// Use this bitfield to configure IO channel 1 emulation input functionality.
        /// </summary>        
        eNC_CPLD_CONFIG_EMULATION1           = 0x00000008,              
        /// <summary>
        /// Use this bitfield to configure IO channel 2 emulation input functionality.
        /// </summary>        
        eNC_CPLD_CONFIG_EMULATION2           = 0x00000010,              
        /// <summary>
        /// Use this bitfield to configure IO channel 1 analog output functionality.
        /// </summary>        
        eNC_CPLD_CONFIG_OC1                  = 0x00000020,              
        /// <summary>
        /// Use this bitfield to configure IO channel 2 analog output functionality.
        /// </summary>        
        eNC_CPLD_CONFIG_OC2                  = 0x00000040,              
        /// <summary>
        /// Use this bitfield to configure absolute encoder 1 functionality.
        /// </summary>        
        eNC_CPLD_CONFIG_ABS1_ENCODER         = 0x00000080,              
        /// <summary>
        /// Use this bitfield to configure absolute encoder 2 functionality.
        /// </summary>        
        eNC_CPLD_CONFIG_ABS2_ENCODER         = 0x00000100,              
        /// <summary>
        /// Use this bitfield to configure CPLD analog output.
        /// </summary>        
        eNC_CPLD_CONFIG_TEST_OC1             = 0x00000200,              
        /// <summary>
        /// Use this bitfield to configure CPLD analog output.
        /// </summary>        
        eNC_CPLD_CONFIG_TEST_OC2             = 0x00000400,              
        /// <summary>
        /// Use this bitfield to disable IO channel 1 emulation.
        /// </summary>        
        eNC_CPLD_DISABLE_EMULATION1          = 0x00000800,              
        /// <summary>
        /// Use this bitfield to disable IO channel 2 emulation.
        /// </summary>        
        eNC_CPLD_DISABLE_EMULATION2          = 0x00001000,              
        /// <summary>
        /// Use this bitfield to disable IO channel 1 analog output.
        /// </summary>        
        eNC_CPLD_DISABLE_OC1                 = 0x00002000,              
        /// <summary>
        /// Use this bitfield to disable IO channel 2 analog output.
        /// </summary>        
        eNC_CPLD_DISABLE_OC2                 = 0x00004000               
    }          

    /// <summary>
    /// Specifies configuration parameters for bit fields.
    /// </summary>    
    /// <seealso cref="SyreLio.GMAS.EASComponents.MMCLibDotNET.ComLib.ConfigureCPLDFunctionality"/>
    public enum ENCODER_TYPE : int
    {
        /// <summary>
        /// Encoder type none configuration.
        /// </summary>        
        eCPLD_ENCODER_TYPE_NONE             =  0,
        /// <summary>
        /// Encode type quad configuration.
        /// </summary>        
        eCPLD_ENCODER_TYPE_QUAD             =  1,
        /// <summary>
        /// Encode type serial ssi configuration.
        /// </summary>        
        eCPLD_ENCODER_TYPE_SERIAL_SSI       =  2,
        /// <summary>
        /// Encode type serial Biss configuration.
        /// </summary>        
        eCPLD_ENCODER_TYPE_SERIAL_BISS      =  3,
        /// <summary>
        /// Encode type serial panasonic configuration.
        /// </summary>        
        eCPLD_ENCODER_TYPE_SERIAL_PANASONIC =  4,
        /// <summary>
        /// Encode type serial endat configuration.
        /// </summary>        
        eCPLD_ENCODER_TYPE_SERIAL_ENDAT     =  5,
        /// <summary>
        /// Encode type serial tamagawa configuration.
        /// </summary>        
        eCPLD_ENCODER_TYPE_SERIAL_TAMAGAWA  =  6,
        /// <summary>
        /// Encode type serial gurley configuration.
        /// </summary>        
        eCPLD_ENCODER_TYPE_SERIAL_GURLEY    =  7,
        /// <summary>
        /// Encode type serial yaskawa configuration.
        /// </summary>        
        eCPLD_ENCODER_TYPE_SERIAL_YASKAWA   =  8,
        /// <summary>
        /// Encode type serial exclusive configuration.
        /// </summary>        
        eCPLD_ENCODER_TYPE_SERIAL_EXCLUSIVE =  9,
        /// <summary>
        /// Encode type serial kwasaki
        /// </summary>        
        eCPLD_ENCODER_TYPE_SERIAL_KAWASAKI =  10,
        /// <summary>
        /// Encode type serial sanyo
        /// </summary>        
        eCPLD_ENCODER_TYPE_SERIAL_SANYO    =  11,
        /// <summary>
        /// Size serial encoder.
        /// </summary>        
        eCPLD_ENCODER_TYPE_SERIAL_MAX_SIZE    =  12
    } 

    /// <summary>
    /// Indexes into the integer parameter array of an absolute encoder configuration.
    /// </summary>
    public enum ENCODER_ABS_INT_ARR : int
    {
        /// <summary>
        /// Positions inside the integer parameter array. 11 and 12 are not assigned, so values
        /// cannot be treated as a dense count.
        /// </summary>
        ABS_ENCODER_DIRECTION_INDEX         =  0,
        ABS_ENCODER_HW_SENS_RES_INDEX       =  1,
        ABS_ENCODER_REDUCED_RES_INDEX       =  2,
        ABS_ENCODER_WARNING_BIT_NUM_INDEX   =  3,
        ABS_ENCODER_ROTARY_MT_RES_INDEX     =  4,
        ABS_ENCODER_CLK_FREQ_INDEX          =  5,
        ABS_ENCODER_GLITCH_FILTER_INDEX     =  6,
        ABS_ENCODER_PRTCL_TOTAL_BITS_INDEX  =  7,
        ABS_ENCODER_POSITION_LSB_NUM_INDEX  =  8,
        ABS_ENCODER_DATA_PRESENTATION_INDEX =  9,
        ABS_ENCODER_FIRST_CLK_DELAY_INDEX   =  10,
        /// <summary>
        /// Indexes jump from 10 to 13 here.
        /// </summary>
        ABS_ENCODER_ERROR_BIT_NUM_INDEX     =  13,
        ABS_ENCODER_ERROR_BIT_LOGIC_INDEX   =  14,
        ABS_ENCODER_COMM_TIME_INDEX         =  15,
        ABS_ENCODER_POS_OFFSET_LSB_INDEX    =  16,
        ABS_ENCODER_POINTS_4_FIR_FLTR_INDEX =  17,
        ABS_ENCODER_POS_OFFSET_MSB_INDEX    =  18
    }


    /// <summary>
    /// Defines the required RS485 functionalities.
    /// </summary>
    /// <seealso cref="SyreLio.GMAS.EASComponents.MMCLibDotNET.ComLib.ConfigureRS485Functionality"/>  
    public enum CPLD_RS485_FUNCTIONALIT : int
    {
        /// <summary>
        /// The required RS485 functionality is 'none'.
        /// </summary>        
        eCPLD_RS485_FUNCTIONALITY_NONE                      =0,
        /// <summary>
        /// The required RS485 functionality is 'quad enc 1'.
        /// </summary>        
        eCPLD_RS485_FUNCTIONALITY_ENCODER_QUAD_1_INPUT_A    =1,
        /// <summary>
        /// The required RS485 functionality is 'quad enc 1'.
        /// </summary>        
        eCPLD_RS485_FUNCTIONALITY_ENCODER_QUAD_1_INPUT_B    =2,
        /// <summary>
        /// The required RS485 functionality is 'quad enc 1'.
        /// </summary>        
        eCPLD_RS485_FUNCTIONALITY_ENCODER_QUAD_1_INPUT_INDEX=3,
        /// <summary>
        /// The required RS485 functionality is 'quad enc 2'.
        /// </summary>        
        eCPLD_RS485_FUNCTIONALITY_ENCODER_QUAD_2_INPUT_A    =4,
        /// <summary>
        /// The required RS485 functionality is 'quad enc 2'.
        /// </summary>        
        eCPLD_RS485_FUNCTIONALITY_ENCODER_QUAD_2_INPUT_B    =5,
        /// <summary>
        ///  The required RS485 functionality is 'quad enc 2'.
        /// </summary>        
        eCPLD_RS485_FUNCTIONALITY_ENCODER_QUAD_2_INPUT_INDEX=6,
        /// <summary>
        /// The required RS485 functionality is 'quad abs enc 1'.
        /// </summary>
        eCPLD_RS485_FUNCTIONALITY_ENCODER_ABSOLUTE_1_DATA   =7,
        /// <summary>
        /// The required RS485 functionality is 'quad abs enc 1'.
        /// </summary>
        eCPLD_RS485_FUNCTIONALITY_ENCODER_ABSOLUTE_1_CLOCK  =8,
        /// <summary>
        /// The required RS485 functionality is 'quad abs enc 2'.
        /// </summary>
        eCPLD_RS485_FUNCTIONALITY_ENCODER_ABSOLUTE_2_DATA   =9,
        /// <summary>
        /// The required RS485 functionality is 'quad abs enc 2'.
        /// </summary>
        eCPLD_RS485_FUNCTIONALITY_ENCODER_ABSOLUTE_2_CLOCK  =10,
        /// <summary>
        /// The required RS485 functionality is 'out_sync'.
        /// </summary>
        eCPLD_RS485_FUNCTIONALITY_OUT_SYNC                  =11,
        /// <summary>
        /// The required RS485 functionality is 'in_sync'.
        /// </summary>
        eCPLD_RS485_FUNCTIONALITY_IN_SYNC                   =12,
        /// <summary>
        /// The required RS485 functionality is 'RS 485_TRANSMIT'.
        /// </summary>        
        eCPLD_RS485_FUNCTIONALITY_UART_RS485_TRANSMIT       =13,
        /// <summary>
        /// The required RS485 functionality is 'RS 485_RECEIVE'.
        /// </summary>        
        eCPLD_RS485_FUNCTIONALITY_UART_RS485_RECEIVE        =14,
        /// <summary>
        /// The required RS485 functionality is 'out'.
        /// </summary>
        eCPLD_RS485_FUNCTIONALITY_OUT                       =15,
        /// <summary>
        /// The required RS485 functionality is 'in'.
        /// </summary>
        eCPLD_RS485_FUNCTIONALITY_IN                        =16,
        /// <summary>
        /// The required RS485 functionality is 'RS 232_TRANSMIT'.
        /// </summary>        
        eCPLD_RS485_FUNCTIONALITY_UART_RS232_TRANSMIT       =17,
        /// <summary>
        /// The required RS485 functionality is 'RS 232_RECEIVE'.
        /// </summary>        
        eCPLD_RS485_FUNCTIONALITY_UART_RS232_RECEIVE        =18,
        /// <summary>
        /// The required RS485 functionality is 'EMUL1A'.
        /// </summary>
        eCPLD_RS485_FUNCTIONALITY_EMUL1A                    =19,
        /// <summary>
        /// The required RS485 functionality is 'EMUL1B'.
        /// </summary>
        eCPLD_RS485_FUNCTIONALITY_EMUL1B                    =20,
        /// <summary>
        /// The required RS485 functionality is 'EMUL2A'.
        /// </summary>
        eCPLD_RS485_FUNCTIONALITY_EMUL2A                    =21,
        /// <summary>
        /// The required RS485 functionality is 'EMUL2B'.
        /// </summary>        
        eCPLD_RS485_FUNCTIONALITY_EMUL2B                    =22,
        /// <summary>
        /// The required RS485 functionality is 'AOC1'.
        /// </summary>
        eCPLD_RS485_FUNCTIONALITY_AOC1                      =23,
        /// <summary>
        /// The required RS485 functionality is 'AOC2'.
        /// </summary>        
        eCPLD_RS485_FUNCTIONALITY_AOC2                      =24
    }    


    /// <summary>
    /// Defines the Encoder emulation input functionality required.
    /// </summary>
    /// <seealso cref="SyreLio.GMAS.EASComponents.MMCLibDotNET.ComLib.ConfigureEncoderEmulationInput"/>  
    public enum EMULATION_TYPE : int
    {
        /// <summary>
        /// Encode type quad.
        /// </summary>
        eUSER_EMULATION_TYPE_QUAD                =0,
        /// <summary>
        /// Encode type pulse and direction.
        /// </summary>
        eUSER_EMULATION_TYPE_PULSE_AND_DIR       =1,
        /// <summary>
        /// Encode type PWM 100 and direction.
        /// </summary>        
        eUSER_EMULATION_TYPE_PWM_100_AND_DIR     =2,
        /// <summary>
        /// Encode type PWM 50.
        /// </summary>
        eUSER_EMULATION_TYPE_PWM_50              =3,
        /// <summary>
        /// Encode type analog output.
        /// </summary>
        eUSER_EMULATION_TYPE_ANALOG_OUTPUT       =4 
    }

    /// <summary>
    /// Defines the Encoder emulation input functionality required.
    /// </summary>    
    /// <seealso cref="SyreLio.GMAS.EASComponents.MMCLibDotNET.ComLib.ConfigureEncoderEmulationInput"/>  
    public enum CPLD_EMULATION_INT_ARRAY : int
    {
        /// <summary>
        /// Input type index.
        /// </summary>        
        EMULATION_TYPE_INDEX                       =0,
        /// <summary>
        /// Captures the record value.
        /// </summary>
        EMULATION_SOURCE_REC_VAL_1_INDEX           =4,
        /// <summary>
        /// The required axis to bind ration to.
        /// </summary>
        EMULATION_SOURCE_AXISREF_INDEX             =5,
        /// <summary>
        /// The analog output channel index.
        /// </summary>        
        EMULATION_ANALOG_OUTPUT_CHNNL_INDEX        =6                
    }
    
    /// <summary>
    /// Defines the Emulation output functionality required.
    /// </summary>    
    /// <seealso cref="SyreLio.GMAS.EASComponents.MMCLibDotNET.ComLib.ConfigureEncoderEmulationInput"/>    
    public enum CPLD_EMULATION_DOUBLE_ARRAY : int
    {
        /// <summary>
        /// The Emulation threshold lower limit.
        /// </summary>
        EMULATION_MIN_THRESHOLD_INDEX              =0,
        /// <summary>
        /// The Emulation threshold upper limit.
        /// </summary>
        EMULATION_MAX_THRESHOLD_INDEX              =1,
        /// <summary>
        /// The Emulation threshold output value, when record value is lower that Min.
        /// </summary>
        EMULATION_MIN_VAL_INDEX                    =2,
        /// <summary>
        /// The Emulation source record scaling factor.
        /// </summary>
        EMULATION_GAIN_INDEX                       =3,
        /// <summary>
        /// The analog output value in volts, set when resulting emulation output is negative.
        /// </summary>
        EMULATION_MIN_ANALOG_OUTPUT_INDEX          =4,
        /// <summary>
        /// The analog output value in volts, set when resulting emulation output is negative.
        /// </summary>
        EMULATION_MAX_ANALOG_OUTPUT_INDEX          =5,
        /// <summary>
        /// The value in volts of emulation constant field, added to injected signal.
        /// </summary>
        EMULATOION_FIXED_PRM_INDEX                 =6,
        /// <summary>
        /// Allowed only for PWM OUTPUT_MODE INS.
        /// Emulation minimum output frequency (it is translated to min duty cycle see  Advanced Motion Controls Library / ecMotionProfile Library
        /// </summary>
        EMULATION_MIN_FREQ_PWM_INDEX               =7,
        /// <summary>
        /// Emulation maximum output frequency (it is translated to max duty cycle see  Advanced Motion Controls Library / ecMotionProfile Library.
        /// Allowed only for PWM OUTPUT_MODE INS.
        /// </summary>
        EMULATION_MAX_FREQ_PWM_INDEX               =8,
        /// <summary>
        /// Emulation delay to apply to output value after it has been calculated, micro seconds units.
        /// </summary>
        EMULATION_DELAY_INDEX                      =9,
        /// <summary>
        /// Emulation loop gain.
        /// </summary>
        EMULATION_LOOP_GAIN_INDEX                  =10                
    }

    /// <summary>
    /// Defines the absolute encoder clock frequency.
    /// </summary>    
    /// <seealso cref="SyreLio.GMAS.EASComponents.MMCLibDotNET.ComLib.ConfigureEncoderAbsolute"/>    
    public enum ABS_CLK_FREQ : int
    {
        /// <summary>
        /// These are code values, not ordered by frequency: 6 selects the slowest clock.
        /// </summary>
        ABS_CLOCK_312_5_KHZ  =  0,
        ABS_CLOCK_625_KHZ    =  1,
        ABS_CLOCK_1_25_MHZ   =  2,
        ABS_CLOCK_2_5_MHZ    =  3,
        ABS_CLOCK_4_MHZ      =  4,
        ABS_CLOCK_5_MHZ      =  5,
        ABS_CLOCK_156_KHZ    =  6,
        /// <summary>
        /// Bound of the range of codes, not a usable clock.
        /// </summary>
        ABS_CLOCK_MAX        =  7
    }

    /// <summary>
    /// Used for axis link mode selection.
    /// </summary>   
    /// <seealso cref="SyreLio.GMAS.EASComponents.MMCLibDotNET.FB.MCAxisLinkOnOffset"/>    
    public enum Axis_Link_Mode: int
    {
        /// <summary>
        /// Uses the master axis 'Target_Position' when calculating the offset.
        /// </summary>
        Target_Position = 0,
        /// <summary>
        /// Uses the master axis 'Actual_Position' when calculating the offset.
        /// </summary>
        Actual_Position = 1
    }


    /// <summary>
    /// EtherCAT master network redundancy state.
    /// </summary>
    public enum EcatMasterNetworkState: int
    {
        /// <summary>
        /// Values 0..3 are states read through NetworkStateMask (low byte).
        /// </summary>
        NoRedundancy = 0x00,
        SlaveConnectedToPrimaryPort = 0x01,
        SlaveConnectedToRedundantPort = 0x02,
        BreakBetweenSlaves = 0x03,
        /// <summary>
        /// Masks the low byte holding one of the states above.
        /// </summary>
        NetworkStateMask = 0xFF,
        /// <summary>
        /// Separate flag above the masked byte, so it can be set together with any of the states.
        /// </summary>
        FramesReachOppositeCard = 0x100
    }
}
