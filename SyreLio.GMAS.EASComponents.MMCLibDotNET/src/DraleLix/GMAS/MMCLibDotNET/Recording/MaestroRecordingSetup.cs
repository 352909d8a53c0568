namespace DraleLix.GMAS.MMCLibDotNET.Recording
{
    using System;
    using System.Collections.Generic;
    using DraleLix.Common.EASComponents.Personality;
    using DraleLix.Common.EASComponents.Recording;

    /// <summary>
    /// What MaestroRecording records: the signals and the trigger, on the sampling of RecordingSetupBase.
    /// </summary>
    public class MaestroRecordingSetup : RecordingSetupBase, ICloneable
    {
        public List<RecordingSignalSetup> SignalData { get; set; } = new List<RecordingSignalSetup>();
        public TriggerSetup TriggerSetup { get; set; } = new TriggerSetup();

        /// <summary>
        /// A copy with its own signal list, so sorting the copy leaves the caller's order alone.
        /// </summary>
        public object Clone()
        {
            var copy = (MaestroRecordingSetup)MemberwiseClone();
            copy.SignalData = new List<RecordingSignalSetup>(SignalData);
            return copy;
        }
    }

    /// <summary>
    /// One recorded signal of an axis: a recorder signal (SignalMetaData) or a PI variable (PIData).
    /// </summary>
    public class RecordingSignalSetup
    {
        public int AxisRef { get; set; }
        public bool IsPI { get { return PIData != null; } }
        public SignalMetaData SignalMetaData { get; set; }
        public RecordingPIData PIData { get; set; }
    }

    /// <summary>
    /// A PI variable as the recorder addresses it; DataType is the PI_VAR_TYPES number as text.
    /// </summary>
    public class RecordingPIData
    {
        public InOutputTypeEnum InOutType { get; set; }
        public uint VarOffset { get; set; }
        public string DataType { get; set; }
        public uint BitOfsset { get; set; }
        public uint BitNumberInByte { get; set; }
    }

    public class TriggerSetup
    {
        public RecordingTriggerMode TriggerMode { get; set; }
        public TriggerSetupType SetupType { get; set; }
        public TriggerSlope SlopeType { get; set; }
        public RecordingSignalSetup TriggerSignal { get; set; }
        public int AxisRef { get; set; }
        public int Delay { get; set; }
        public double Low { get; set; }
        public double High { get; set; }
    }

    public enum TriggerSetupType
    {
        Auto,
        Manual,
        Normal,
        HybridManual
    }

    public class RecordingStatus
    {
        public uint RecordignIndex { get; set; }
        public MaestroRecordStep RecordingPhase { get; set; }
        public uint ReadyBuffers { get; set; }
    }

    /// <summary>
    /// The trigger type word the controller takes (placeholder numbers: the code holds none, so they run in order).
    /// </summary>
    public enum RecordingTriggerTypeOnTarget
    {
        Continuous,
        State,
        RisingEdge,
        FallingEdge,
        EnterWindow,
        ExitWindow,
        BiggerThan,
        SmallerThan,
        EnterAbsoluteWindow,
        ExitAbsoluteWindow,
        RisingEdgeWithMask,
        FallingEdgeWithMask,
        EqWithMask,
        NotEqWithMask
    }

    /// <summary>
    /// The type of a recorded value in the recorder header: the NC_RV_TYPE numbers under their parameter names.
    /// </summary>
    public enum MaestroParamType
    {
        BYTE = NC_RV_TYPE.NC_UCHAR_TYPE,
        SBYTE = NC_RV_TYPE.NC_CHAR_TYPE,
        WORD = NC_RV_TYPE.NC_USHORT_TYPE,
        SWORD = NC_RV_TYPE.NC_SHORT_TYPE,
        DWORD = NC_RV_TYPE.NC_UINT_TYPE,
        SDWORD = NC_RV_TYPE.NC_INT_TYPE,
        TIME = NC_RV_TYPE.NC_ULONG_TYPE,
        TIME_DIFF = NC_RV_TYPE.NC_LONG_TYPE,
        FLOAT = NC_RV_TYPE.NC_FLOAT_TYPE,
        DOUBLE = NC_RV_TYPE.NC_DOUBLE_L_TYPE,
        TIME_LONG = NC_RV_TYPE.NC_DOUBLE_H_TYPE,
        QWORD = NC_RV_TYPE.NC_ULONGLONG_L_TYPE,
        TIME_LONG_DIFF = NC_RV_TYPE.NC_ULONGLONG_H_TYPE,
        LONG = NC_RV_TYPE.NC_LONGLONG_L_TYPE,
        SQWORD = NC_RV_TYPE.NC_LONGLONG_H_TYPE,
        BOOLEAN = NC_RV_TYPE.NC_BOOL_TYPE
    }
}
