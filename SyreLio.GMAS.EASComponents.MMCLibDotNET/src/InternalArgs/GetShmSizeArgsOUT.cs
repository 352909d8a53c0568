/*
 * Decodes a reply holding one 32-bit size value, a status and an error code. DataIn validates the
 * declared and actual lengths against Sizeof and reads the three fields in order. The ref overload
 * copies ErrorID and Status out only when that succeeds.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GetShmSizeArgsOUT : SwapOutParam
    {
        #region private members
        /// <summary>
        /// Shared by all instances and filled on the first Sizeof call.
        /// </summary>
        private static int ClassSize = 0;
        #endregion

        #region Private members
        private uint ulShmSize;

        /// <summary>
        /// Read-only; its value comes only from DataIn and is zero before the first successful
        /// call.
        /// </summary>
        public uint ShmSize
        {
            get { return ulShmSize; }
        }
        private UInt16 usStatus;
        /// <summary>
        /// Command's execution command status 
        /// </summary>
        public override UInt16 Status 
        {
            get { return usStatus; }
            protected set { usStatus = value; }
        }

        private Int16 usErrorID;
        /// <summary>
        /// Command's execution error code
        /// </summary>
        public override Int16 ErrorID
        {
            get { return usErrorID; }
            protected set { usErrorID = value; }
        }
        #endregion

        #region SwapOutParam
        public override Int32 Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;

                ClassSize += sizeof(UInt32);
                ClassSize += sizeof(UInt16);
                ClassSize += sizeof(UInt16);

                // 4 + 2 + 2 = 8 bytes, cached on first use.
                return ClassSize;
            }
        }

        public override bool DataIn(int length, byte[] data)
        {
            if (length < (int)ExecArgs.headerItemsLength)
                return false;

            int preMsgLength = swap(BitConverter.ToUInt16(data, 2));

            // Only an exact match passes: the offset-2 value must read 8 and the buffer must be 8
            // + headerItemsLength long.
            if ((preMsgLength != Sizeof) || (length != (Sizeof + ExecArgs.headerItemsLength)))
                return false;

            // Fields are read at payload offsets 0, 4 and 6.
            int index = ExecArgs.headerItemsLength;

            ulShmSize = swap(BitConverter.ToUInt32(data, index));
            index += sizeof(UInt32);

            usStatus = swap(BitConverter.ToUInt16(data, index));
            index += sizeof(UInt16);

            usErrorID = swap(BitConverter.ToInt16(data, index));
            index += sizeof(Int16);

            return true;
        }

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // On failure the ref parameters keep the caller's values.
            if (!(DataIn(length, data)))
                return false;

            error = usErrorID;
            status = usStatus;

            return true;
        }
        #endregion
    }

}
