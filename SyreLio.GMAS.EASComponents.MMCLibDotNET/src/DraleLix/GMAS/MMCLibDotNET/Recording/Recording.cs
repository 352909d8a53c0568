/*
 * Defines recording step codes, value-type codes, trigger modes and trigger slopes, plus two
 * structs that read the same raw bits either as an unsigned integer or as a floating-point number.
 * Every enum member has an explicit integer value.
 */
namespace DraleLix.GMAS.MMCLibDotNET.Recording
{
    using System.Runtime.InteropServices;

    public enum MaestroRecordStep
    {
        Arming = 0,
        WaitingOppositeTrigger = 1,
        WaitingTrigger = 2,
        TriggerDetected = 3,
        NoTrigger = 4,
        AcceptResult = 5,
        None = 6,
        RecordingProcedureFinished = 7,
        RecordingError = 8,
        AcceptingError = 9,
        RecordingCanceled = 10,
        RecordingStopped = 11
    }

    public enum NC_RV_TYPE
    {
        NC_UCHAR_TYPE = 0,
        NC_CHAR_TYPE = 1,
        NC_USHORT_TYPE = 2,
        NC_SHORT_TYPE = 3,
        NC_UINT_TYPE = 4,
        NC_INT_TYPE = 5,
        NC_ULONG_TYPE = 6,
        NC_LONG_TYPE = 7,
        NC_FLOAT_TYPE = 8,
        NC_DOUBLE_L_TYPE = 9,
        NC_DOUBLE_H_TYPE = 10,
        NC_ULONGLONG_L_TYPE = 11,
        NC_ULONGLONG_H_TYPE = 12,
        NC_LONGLONG_L_TYPE = 13,
        NC_LONGLONG_H_TYPE = 14,
        NC_BOOL_TYPE = 15
    }

    /// <summary>
    /// Both fields start at offset 0 and share the same 8 bytes, so writing one reinterprets the
    /// bits as the other; for example, UData = 0x3FF0000000000000 reads back as DData = 1.0.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct UnEnhancedGmasRec
    {
        [FieldOffset(0)]
        public ulong UData;

        [FieldOffset(0)]
        public double DData;
    }

    /// <summary>
    /// This is the 4-byte counterpart: UData = 0x3F800000 reads back as FData = 1.0f.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct UnGmasRec
    {
        [FieldOffset(0)]
        public uint UData;

        [FieldOffset(0)]
        public float FData;
    }

    public enum RecordingTriggerMode
    {
        Manual = 0,
        Normal = 1,
        Automatic = 2
    }

    public enum TriggerSlope
    {
        /// <summary>
        /// None is -1, which keeps it outside the 0-based range of the real slopes.
        /// </summary>
        None = -1,
        Rising = 0,
        Falling = 1,
        IntoWindow = 2,
        OutsideWindow = 3,
        Bg = 4,
        Lt = 5,
        InsideAWindow = 6,
        OutsideAWindow = 7,
        RisingWithMask = 8,
        FallingWithMask = 9,
        EqWithMask = 10,
        NotEqWithMask = 11
    }
}
