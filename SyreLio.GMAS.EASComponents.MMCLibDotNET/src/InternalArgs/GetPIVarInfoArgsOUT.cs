/*
 * Decodes the reply describing a single PI variable into the NC_PI_ENTRY held in VariableInfo,
 * followed by a status and error code. DataIn checks the declared and actual lengths against
 * Sizeof, then reads the entry fields in wire order. The ref overload runs it and copies ErrorID
 * and Status out.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GetPIVarInfoArgsOUT : SwapOutParam
    {
        public GetPIVarInfoArgsOUT()
        {
            VarInfo = new NC_PI_ENTRY();
        }

        #region Fields
        private NC_PI_ENTRY VarInfo;

        private UInt16 usStatus;
        private Int16 usErrorID;
        #endregion

        #region Private members
        /// <summary>
        /// Shared by all instances and filled on the first Sizeof call.
        /// </summary>
        private static int ClassSize = 0;
        #endregion
        public NC_PI_ENTRY VariableInfo
        {
            get { return VarInfo; }
            set { VarInfo = value; }
        }
        #region SwapOutParam
        public override UInt16 Status
        {
            get { return usStatus; }
            protected set { usStatus = value; }
        }

        public override Int16 ErrorID
        {
            get { return usErrorID; }
            protected set { usErrorID = value; }
        }

        public override Int32 Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;

                // Entry size plus 2 bytes of status and 2 of error.
                ClassSize = NC_PI_ENTRY.Size() + 4;
                return ClassSize;
            }
        }
        #endregion


        public override bool DataIn(int length, byte[] data)
        {

            if (length < (int)ExecArgs.headerItemsLength)
                return false;

            int preMsgLength = swap(BitConverter.ToUInt16(data, 2));

            if ((preMsgLength != Sizeof) || (length != (Sizeof + ExecArgs.headerItemsLength)))
                return false;

            // Entry fields as read take 4 + 4 + 2 + 1 + 1 + 16 = 28 bytes before the status.
            int index = ExecArgs.headerItemsLength;

            VarInfo.uiBitSize = swap(BitConverter.ToUInt32(data, index));
            index += sizeof(UInt32);

            VarInfo.uiBitOffset = swap(BitConverter.ToUInt32(data, index));
            index += sizeof(UInt32);

            VarInfo.usCanOpenIndex = swap(BitConverter.ToUInt16(data, index));
            index += sizeof(UInt16);

            VarInfo.ucCanOpenSubIndex = data[index];
            index += sizeof(byte);

            // The type byte is cast straight to PI_VAR_TYPES; a value with no named member is kept
            // as its number.
            VarInfo.ucVarType = (PI_VAR_TYPES)data[index];
            index += sizeof(byte);

            // pAliasing must already hold at least 16 bytes; the alias bytes are copied without
            // swap.
            for (int i = 0; i < 16; i++)
            {
                VarInfo.pAliasing[i] = (byte)(data[index]);
                index += sizeof(byte);
            }

            Status = swap(BitConverter.ToUInt16(data, index));

            index += sizeof(UInt16);
            ErrorID = swap(BitConverter.ToInt16(data, index));


            return true;
        }

        /// <summary>
        /// error and status are copied even when DataIn returns false, so they then carry the
        /// values left from the previous call, zero on a fresh instance.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            bool retVal = DataIn(length, data);
            error = ErrorID;
            status = Status;

            return retVal;
        }
    }
}
