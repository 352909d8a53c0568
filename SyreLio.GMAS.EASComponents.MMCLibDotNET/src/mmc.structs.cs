/*
 * Declares the callback delegate signatures for MMC events, the serializable structs exchanged
 * with the profiler simulator service, and UNPDODAT, a union over PDO data.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.AccessControl;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    #region Events Callback Functions
    /// <summary>
    /// us, l and f all start at offset 0, so they overlay the same bytes and the struct is as large
    /// as its long, 8 bytes. Writing one field and reading another reinterprets the bits rather
    /// than converting the number.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct UNPDODAT
    {
        [FieldOffset(0)]
        public ushort us;
        [FieldOffset(0)]
        public long l;
        [FieldOffset(0)]
        public float f;
    };

    public delegate void cbFunc(object sender, MMC_CAN_REPLY_DATA_OUT args);
    public delegate void SingleAxisCBFunc(MMC_CAN_REPLY_DATA_OUT data);
    public delegate void PdoRcvEventCallback(ushort usAxisRef, ushort usGrpID, UNPDODAT unDat1, UNPDODAT unDat2);
    public delegate void PolicyEndedCallback(PolicyEndData data);
    public delegate void StopOnLimitEventCallback(ushort errorId, uint statusRegister, uint mcsLimitRegister);
    public delegate void TableUnderflowEventCallback(ushort usAxisRef);
    public delegate void TouchProbeEndCallback(ushort usAxisRef, long lPosition);
    public delegate void UDPCallbackDataError(MC_FUNC_IDS funcID, byte[] data);
    public delegate void UserProgramEventCallback(byte[] data);

    /// <summary>
    /// Marked Serializable so the profiler simulator service can pass these structs through its ref
    /// parameters.
    /// </summary>
    [Serializable]
    public struct mmc_prof_sim_run_in_st
    {
        public int RunTo;
    }

    [Serializable]
    public struct mmc_prof_sim_run_out_st
    {
        public uint ActualCycleTime;
        public bool RunFinished;
    }

    [Serializable]
    public struct mmc_prof_sim_data_statistics_in_st
    {
        public UInt32 Enable;
    };

    [Serializable]
    public struct mmc_prof_sim_data_statistics_out_st
    {
        /// <summary>
        /// SizeConst governs only native marshalling; in managed code these arrays stay null until
        /// assigned and are not sized to 6, 8 or 19 by the attribute.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public Double[] ACDistArr;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public Double[] DCDistArr;
        public Double PosSAC;
        public Double PosSDC;
        public Double PosSEnd;
        public Double ACTime;
        public Double DCTime;
        public Double TotalTime;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public Byte[] FalseCurvature;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 19)]
        public Double[] Spare;
    };
    [Serializable]
    public struct mmc_prof_sim_max_acdc_dist_in_st
    {
        public double MaxAC;
        public double MaxDC;
        public double MaxJerk;
        public double MaxVel;
    }
    [Serializable]
    public struct mmc_prof_sim_max_acdc_dist_out_st
    {
        public double DistAC;
        public double DistDC;
    }
    #endregion
}
