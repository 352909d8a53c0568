/*
 * Holds the parameters of a table move: sixteen transition values, a coordinate system, a
 * transition mode, a buffer mode, a memory handle and two flag bytes. These are serialized into a
 * 92-byte command frame. The constructor allocates the sixteen-element array that DataOut reads,
 * and the Set and Nill methods fill or clear it before DataOut runs. Length is computed once and
 * cached in a static field shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary> A private structure with args. See "MMCLib.h" for more info.</summary>
    internal class MoveTableArgsIN: SwapInParam
    {
        private struct MoveTableArgs
        {
            /// <summary>
            /// Marshalled inline as sixteen floats. DataOut reads exactly sixteen entries, so the
            /// array must hold at least that many.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public float[] fTransitionParameter;
            public MC_COORD_SYSTEM_ENUM eCoordSystem;
            public NC_TRANSITION_MODE_ENUM eTransitionMode;
            public MC_BUFFERED_MODE_ENUM eBufferMode;
            public UInt32 hMemHandle;
            public byte ucSuperImposed;
            public byte ucExecute;
        }

        private MoveTableArgs datastruct;
   
        #region Public Properties
        /// <summary>
        /// Returns the array itself rather than a copy, so callers can change entries in place and
        /// those values are what DataOut sends.
        /// </summary>
        public float[] TransitionParam { get { return datastruct.fTransitionParameter; } }
        public MC_COORD_SYSTEM_ENUM CoordSystem { get { return datastruct.eCoordSystem; } set { datastruct.eCoordSystem = value; } }
        public NC_TRANSITION_MODE_ENUM TransitionMode { get { return datastruct.eTransitionMode; } set { datastruct.eTransitionMode = value; } }
        public MC_BUFFERED_MODE_ENUM BufferMode { get { return datastruct.eBufferMode; } set { datastruct.eBufferMode = value; } }
        public UInt32 MemHandle { get { return datastruct.hMemHandle; } set { datastruct.hMemHandle = value; } }
        public byte SuperImposed { get { return datastruct.ucSuperImposed; } set { datastruct.ucSuperImposed = value; } }
        public byte Exec { get { return datastruct.ucExecute; } set { datastruct.ucExecute = value; } }
        
        public override UInt16 CommandID { get { return 8409; } }
        
        /// <summary>
        /// Zero marks the length as not yet computed. Once set, the value is shared by every
        /// instance.
        /// </summary>
        private static Int16 _length=0;
        public Int16 Length
        {
            get
            {
                if (_length != 0)
                {
                    return _length;
                }
                // Header 8, sixteen floats 64, four 4-byte values 16, then two and two more: 92 in
                // total. The two flag bytes use 88 and 89, and 90 and 91 stay zero.
                _length = 8;////Header size
                _length += 64;
                _length += 16;
                _length += 2;
                _length += 2;
                return _length;
            }
        }

        /// <summary>
        /// Converts each double to float. A longer array throws IndexOutOfRangeException after
        /// sixteen entries, and a shorter one leaves the rest unchanged.
        /// </summary>
        public void SetTransitionParams(double[] param)
        {
            for (int i = 0; i < param.Length; i++)
                datastruct.fTransitionParameter[i] = (float)param[i];
        }

        /// <summary>
        /// Copies from index 0. Over sixteen elements CopyTo throws, and fewer leaves the tail as
        /// it was.
        /// </summary>
        public void SetTransitionParams (float[] param)
        {
            param.CopyTo(datastruct.fTransitionParameter, 0);
        }

        /// <summary>
        /// Zeroes all sixteen entries.
        /// </summary>
        public void NillTransitionParams()
        {
            for (int i = 0; i < datastruct.fTransitionParameter.Length; i++)
                datastruct.fTransitionParameter [i] = 0;
        }

        #endregion Public Properties


        public MoveTableArgsIN():base()
        {
            datastruct = new MoveTableArgs();
            // Needed because a new struct leaves the array null, and both DataOut and the Set
            // methods index into it.
            datastruct.fTransitionParameter = new float[16];
        }

        public override byte[] DataOut()
        {
            int ptrOffSet = 8;
            UInt16 cmdId = swap(CommandID);

            // The size excludes the header: 84 from the cached 92.
            Int16 cmdSize = swap((Int16)(Length - 8));

            UInt16 ar = swap(AxisReference);

            Int32 coordSys = swap((Int32)CoordSystem);
            Int32 tarnsMode = swap((Int32)TransitionMode);
            Int32 bufferedMode = swap((Int32)BufferMode);
            UInt32 hMemHandle = swap(MemHandle);

            byte[] res = new byte[Length];
            BitConverter.GetBytes(cmdId).CopyTo(res, 0);
            BitConverter.GetBytes(cmdSize).CopyTo(res, 4);
            BitConverter.GetBytes(ar).CopyTo(res, 6);

            // Each float becomes a 32-bit integer through the out overload. Writing sixteen of
            // them moves the offset from 8 to 72.
            for (int i = 0; i < 16; i++)
            {
                UInt32 transparam;
                swap(TransitionParam[i], out transparam);
                BitConverter.GetBytes(transparam).CopyTo(res, ptrOffSet);
                ptrOffSet += 4;
            }

            // The three enums are cast to Int32 here, unlike the UInt32 casts in the move frames.
            // They sit at 72, 76 and 80, with the handle at 84.
            BitConverter.GetBytes(coordSys).CopyTo(res, ptrOffSet); ptrOffSet += 4;
            BitConverter.GetBytes(tarnsMode).CopyTo(res, ptrOffSet); ptrOffSet += 4;
            BitConverter.GetBytes(bufferedMode).CopyTo(res, ptrOffSet); ptrOffSet += 4;
            BitConverter.GetBytes(hMemHandle).CopyTo(res, ptrOffSet); ptrOffSet += 4;
            // SuperImposed goes at 88 and Exec at 89.
            res[ptrOffSet] = SuperImposed; ptrOffSet ++;
            res[ptrOffSet] = Exec;
            return res;
        }
    }//MoveTableArgsIN
}
