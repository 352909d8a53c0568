namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The failure codes of a file transfer or firmware download, as the loader reports them to
    /// GMASFinishOperationCallback. Zero is success.
    /// </summary>
    public enum Error
    {
        OK = 0,
        Error,
        ConnectionError,
        LossOfConnectionError,
        DataTransferError,
        EmptyFile,
        FileSystemReadAccessError,
        FileSystemWriteAccessError,
        InvalidDrivePersonality,
        TFTPError,
        TFTPStageTimeout,
        LoadingImageTimeout,
        LoadingImageCheckingTimeout,
        LoadingImageFinishTimeout,
        BurningStageTimeout,
        ResetStageTimeout
    }

    /// <summary>
    /// The kind of failure a file-transfer exception reports in place of a command ID.
    /// </summary>
    public enum MMCExceptionClasses
    {
        ConnectionError = 1,
        DataError = 2
    }

    /// <summary>
    /// Register addresses of the EtherCAT slave controller read through EthercatReadMemoryRange.
    /// </summary>
    public static class TypeOfMemory
    {
        public const ushort ETHERCAT_MEM_AL_STATUS = 0x0130;
        public const ushort ETHERCAT_MEM_RX_ERROR_COUNTER = 0x0300;
    }

    /// <summary>
    /// The asynchronous reply the controller sends on the UDP channel: function ID 0, the request's
    /// numerator (0 for an unsolicited reply), the drive's status and error, the axis reference at
    /// offset 12 as in the other events, then up to 8 bytes of CAN/SDO data and up to 80 bytes of
    /// extended data. All 16-bit fields are in the controller's byte order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MMC_CAN_REPLY_DATA_OUT
    {
        public ushort usFunctionID;
        public ushort usNumerator;
        public ushort usStatus;
        public ushort usCOB_ID;
        public ushort usSpare;
        public short usErrorID;
        public ushort usAxisRef;
        public byte btCanDataLength;
        public byte ucSpare;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] data;
        public ushort usSpare2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
        public byte[] dataEx;

        public static int Size() { return Marshal.SizeOf(typeof(MMC_CAN_REPLY_DATA_OUT)); }

        public MMC_CAN_REPLY_DATA_OUT(MMC_CAN_REPLY_DATA_OUT o) : this(o.usFunctionID, o.usNumerator, o.usStatus, o.usCOB_ID, o.usErrorID, o.usAxisRef, o.btCanDataLength, o.data)
        {
            if (o.dataEx != null) o.dataEx.CopyTo(dataEx, 0);
        }

        public MMC_CAN_REPLY_DATA_OUT(MMC_CAN_REPLY_DATA_26_OUT o) : this(o.usFunctionID, o.usNumerator, o.usStatus, o.usCOB_ID, o.usErrorID, o.usAxisRef, o.btCanDataLength, o.data) { }

        public MMC_CAN_REPLY_DATA_OUT(MMC_CAN_REPLY_DATA_25_OUT o) : this(o.usFunctionID, o.usNumerator, o.usStatus, o.usCOB_ID, o.usErrorID, o.usAxisRef, o.btCanDataLength, o.data) { }

        private MMC_CAN_REPLY_DATA_OUT(ushort functionID, ushort numerator, ushort status, ushort cobID, short errorID, ushort axisRef, byte length, byte[] canData)
        {
            usFunctionID = functionID; usNumerator = numerator; usStatus = status; usCOB_ID = cobID;
            usSpare = 0; usErrorID = errorID; usAxisRef = axisRef; btCanDataLength = length; ucSpare = 0; usSpare2 = 0;
            data = new byte[8];
            dataEx = new byte[80];
            if (canData != null) Array.Copy(canData, data, Math.Min(canData.Length, 8));
        }
    }

    /// <summary>
    /// The reply without the extended data: 26 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MMC_CAN_REPLY_DATA_26_OUT
    {
        public ushort usFunctionID;
        public ushort usNumerator;
        public ushort usStatus;
        public ushort usCOB_ID;
        public ushort usSpare;
        public short usErrorID;
        public ushort usAxisRef;
        public byte btCanDataLength;
        public byte ucSpare;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] data;
        public ushort usSpare2;

        public static int Size() { return Marshal.SizeOf(typeof(MMC_CAN_REPLY_DATA_26_OUT)); }
    }

    /// <summary>
    /// The 25-byte reply of older controllers: one trailing spare byte less.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MMC_CAN_REPLY_DATA_25_OUT
    {
        public ushort usFunctionID;
        public ushort usNumerator;
        public ushort usStatus;
        public ushort usCOB_ID;
        public ushort usSpare;
        public short usErrorID;
        public ushort usAxisRef;
        public byte btCanDataLength;
        public byte ucSpare;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] data;
        public byte ucSpare2;

        public static int Size() { return Marshal.SizeOf(typeof(MMC_CAN_REPLY_DATA_25_OUT)); }
    }

    /// <summary>
    /// The global asynchronous reply (function ID 19): not per axis, status and error then the
    /// reply data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MMC_GLOBAL_ASYNC_REPLY_DATA_OUT
    {
        public ushort usFunctionID;
        public ushort usNumerator;
        public ushort usStatus;
        public short usErrorID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] data;

        public static int Size() { return Marshal.SizeOf(typeof(MMC_GLOBAL_ASYNC_REPLY_DATA_OUT)); }

        public MMC_GLOBAL_ASYNC_REPLY_DATA_OUT(MMC_GLOBAL_ASYNC_REPLY_DATA_OUT o)
        {
            usFunctionID = o.usFunctionID; usNumerator = o.usNumerator; usStatus = o.usStatus; usErrorID = o.usErrorID;
            data = (byte[])o.data?.Clone();
        }
    }

    /// <summary>
    /// EtherCAT error counters of one slave, one byte each, as the diagnostics reply lists them.
    /// </summary>
    public struct MMC_ETHERCAT_DIAGNOSTICS_INFO
    {
        public byte RXErrorsPort0, InvalidFramesPort0, LostLinkErrorsPort0;
        public byte RXErrorsPort1, InvalidFramesPort1, LostLinkErrorsPort1;
        public byte RXErrorsPort2, InvalidFramesPort2, LostLinkErrorsPort2;
        public byte RXErrorsPort3, InvalidFramesPort3, LostLinkErrorsPort3;
    }

    /// <summary>
    /// DS402 homing parameters, the DS402 sibling of HomeParams.
    /// </summary>
    public struct MMC_HOMEDS402Params
    {
        public double dbPosition;
        public float fVelocity;
        public float fAcceleration;
        public float fDistanceLimit;
        public float fTorqueLimit;
        public int uiHomingMethod;
        public uint uiTimeLimit;
        public MC_BUFFERED_MODE_ENUM eBufferMode;
        public byte ucExecute;
    }

    /// <summary>
    /// Default motion parameters of a single axis in the double-precision form.
    /// </summary>
    public struct MMC_MOTIONPARAMS_EX_SINGLE
    {
        public double dbVelocity;
        public double dbAcceleration;
        public double dbDeceleration;
        public double dbJerk;
        public MC_DIRECTION_ENUM eDirection;
        public uint uiExecuteDelayMs;
        public byte ucExecute;

        /// <summary>
        /// Widens the basic parameter set; its position, distance and end velocity have no place here.
        /// </summary>
        public static MMC_MOTIONPARAMS_EX_SINGLE CopyInstance(MMC_MOTIONPARAMS_SINGLE inst)
        {
            return new MMC_MOTIONPARAMS_EX_SINGLE
            {
                dbVelocity = inst.fVelocity, dbAcceleration = inst.fAcceleration, dbDeceleration = inst.fDeceleration,
                dbJerk = inst.fJerk, eDirection = inst.eDirection, uiExecuteDelayMs = inst.uiExecuteDelayMs, ucExecute = inst.ucExecute
            };
        }
    }

    /// <summary>
    /// Default motion parameters of a group axis.
    /// </summary>
    public struct MMC_MOTIONPARAMS_GROUP
    {
        public double[] dAuxPoint;
        public double[] dEndPoint;
        public float[] fTransitionParameter;
        public float fVelocity;
        public float fAcceleration;
        public float fDeceleration;
        public float fJerk;
        public MC_COORD_SYSTEM_ENUM eCoordSystem;
        public NC_TRANSITION_MODE_ENUM eTransitionMode;
        public byte bSuperimposed;
        public byte bExecute;
        public uint iExecDelayMs;
    }

    public delegate void NodeConnectedEventCallback(ushort usAxisRef);
    public delegate void NodeInitFinishedEventCallback(ushort usAxisRef, ushort usErrorsCount);

    /// <summary>
    /// NC_ERROR_TABLE_MAX is the count of tables and stands for "all tables" in a status request.
    /// </summary>
    public enum NC_ERROR_TABLE_NUMBER
    {
        NC_ERROR_TABLE_1,
        NC_ERROR_TABLE_2,
        NC_ERROR_TABLE_3,
        NC_ERROR_TABLE_4,
        NC_ERROR_TABLE_MAX
    }

    public enum NC_IDENT_IN_GROUP_ENUM
    {
        NC_X_IDENT,
        NC_Y_IDENT,
        NC_Z_IDENT,
        NC_U_IDENT,
        NC_V_IDENT,
        NC_W_IDENT,
        NC_A_IDENT,
        NC_B_IDENT,
        NC_C_IDENT
    }

    public enum NC_KIN_TYPE
    {
        NC_NONE_TYPE,
        NC_CARTESIAN_TYPE,
        NC_DELTA_ROBOT_TYPE,
        NC_DUAL_HEAD_ROBOT_TYPE,
        NC_HXPD_ROBOT_TYPE,
        NC_SCARA_ROBOT_TYPE,
        NC_THREE_LINK_ROBOT_TYPE,
        NC_LAST_KIN_TYPE
    }

    public enum NC_MC_COORD_AXES
    {
        NC_NONE_AXES,
        NC_XY_AXES,
        NC_XZ_AXES,
        NC_YZ_AXES
    }

    public enum NC_MOTION_TABLE_TYPE_ENUM
    {
        eNC_TABLE_NONE,
        eNC_TABLE_PVT,
        eNC_TABLE_PT,
        eNC_TABLE_SPLINE
    }

    public enum NC_NODE_TYPE_ENUM
    {
        NC_NODE_SINGLE_AXIS_TYPE,
        NC_NODE_MULT_AXIS_TYPE
    }

    public enum NC_ONLINE_SPLINE_MODE_ENUM
    {
        NC_ONLINE_SPLINE_NONE,
        NC_ONLINE_SPLINE_CUBIC,
        NC_ONLINE_SPLINE_QUINTIC
    }

    /// <summary>
    /// The names of the axis parameters a bulk read can ask for, by their parameter number.
    /// </summary>
    public enum NC_PARAM_NAMES_ENUM
    {
        NC_PARAM_NONE
    }

    public enum NC_PATH_CHOICE_ENUM
    {
        MC_NONE_PATH_CHOICE,
        MC_CLOCKWISE,
        MC_COUNTER_CLOCKWISE
    }

    public enum NC_PROFILER_TYPE_ENUM
    {
        NC_PROFILER_TRAPEZOID,
        NC_PROFILER_S_CURVE
    }

    public enum NC_ROTATE_AXES
    {
        NC_ROTATE_NONE,
        NC_ROTATE_XY,
        NC_ROTATE_XZ,
        NC_ROTATE_YZ
    }

    public enum NC_TR_FUNC_ID_ENUM
    {
        NC_TR_NONE_FUNC
    }

    public enum NC_TRANSITION_MODE_ENUM
    {
        MC_TM_NONE_MODE,
        MC_TM_START_VELOCITY,
        MC_TM_CONST_VELOCITY,
        MC_TM_CORNER_DIST,
        MC_TM_MAX_CORNER_DEVIATION
    }

    public enum NormalcyPlane
    {
        XYPlane,
        XZPlane,
        YZPlane
    }

    public enum NormalcyType
    {
        NormalcyNone,
        NormalcyTangent
    }
}

namespace DraleLix.GMAS.MMCLibDotNET.Personality
{
    /// <summary>
    /// Bits of a personality parameter's type field.
    /// </summary>
    [System.Flags]
    public enum PersonalityParameterType
    {
        PARAMETER_GLOBAL = 1,
        PARAMETER_AXIS = 2,
        PARAMETER_VECTOR = 4,
        PARAMETER_DRIVE_GLOBAL = 8
    }

    /// <summary>
    /// Bits of a personality parameter's permissions field.
    /// </summary>
    [System.Flags]
    public enum PersonalityParameterPermissions
    {
        READ_ONLY = 1
    }
}
