using System;
using System.Runtime.InteropServices;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    #region Recorder parameters
    /// <summary>
    /// Marshalled header of an enhanced recorder upload. The array sizes given by SizeConst must
    /// match the lengths allocated in the constructor, or marshalling will fail or truncate.
    /// </summary>
    public class UploadEnhancedRecorderHeaderParam
    {
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Dummy;        /* Not used (for alignment) */
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Rg;           /* Recorder global index */
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Rl;           /* Recorder local index */
        /// <summary>
        /// 96 slots, the same count as Type and as the RV block sent by
        /// BeginEnhancedRecordingArgsIN.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = 96)]
        public EnhancedRecordValueParam[] Rv;           /* The recorded variable 32 bit 'pointers' */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 96)]
        public byte[] Type;            /* Variable type, number of recordered variables is defined in Rp 40,41 bits */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public UInt32[] Rp;                /* Recording parameters, note that address of recorder data parameter is !not! mandatory and may be 0 */
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Nrv;              /* For enhanced recorder (Nrv=1): number of recorded source variables */
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Ti;           /* Trigger interval, i.e. n=recorder interations \ sample interval for recording, 0: continuous */
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Ts;           /* Number of samples, should be even */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public UInt32[] Spare;                 /* Spare */
        /// <summary>
        /// Padding that is never read. It keeps Status and ErrorID at the offsets the received
        /// block expects.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 76)]
        public byte[] DummyArr;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 Status;           /* Axis status */
        [MarshalAs(UnmanagedType.I2)]
        public Int16 ErrorID;              /* Axis last error code */

        /// <summary>
        /// Every fixed array is preallocated at its SizeConst length and every Rv element is
        /// created. Marshalling a ByValArray needs an array of exactly that length with no null
        /// struct entries.
        /// </summary>
        public UploadEnhancedRecorderHeaderParam()
        {
            Rv = new EnhancedRecordValueParam[96];
            for (int i = 0; i < 96; ++i)
            {
                Rv[i] = new EnhancedRecordValueParam();
            }
            Type = new byte[96];
            Rp = new UInt32[10];
            Spare = new UInt32[3];
            DummyArr = new byte[76];
        }
    }

    /// <summary>
    /// Marshalled header of a standard recorder upload, with 32 recorded variables and 8 recording
    /// parameters, matching BeginRecordingArgsIN.
    /// </summary>
    public class UploadRecorderHeaderParam
    {
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Dummy;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Rc;           /* Recorder channel */
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Rg;           /* Recorder global index */
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Rl;           /* Recorder local index */
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = 32)]
        public RecordValueParam[] Rv;           /* The recorded variable 32 bit 'pointers' */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public UInt32[] Rp;                /* Recording parameters, note that address of recorder data parameter is !not! mandatory and may be 0 */
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Ti;           /* Trigger interval, i.e. n=recorder interations \ sample interval for recording, 0: continuous */
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Ts;           /* Number of samples, should be even */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public UInt32[] Spare;                 /* Spare */
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 Status;           /* Axis status */
        [MarshalAs(UnmanagedType.I2)]
        public Int16 ErrorID;              /* Axis last error code */
        /// <summary>
        /// Trailing padding of 948 bytes. Its size has to stay in step with the block length the
        /// controller returns.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst= 948)]
        public byte[] DummyArr;
        /// <summary>
        /// The arrays are preallocated to their SizeConst lengths for the same marshalling reason
        /// as the enhanced header.
        /// </summary>
        public UploadRecorderHeaderParam()
        {
            Rv = new RecordValueParam[32];
            for (int i = 0; i < 32; ++i)
            {
                Rv[i] = new RecordValueParam();
            }
            Rp = new UInt32[8];
            Spare = new UInt32[3];
            DummyArr = new byte[948];
        }
    }

    #endregion
}
