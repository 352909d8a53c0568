/*
 * Decodes the reply to a PI-variable range request into a fixed array of 50 NC_PI_ENTRY records
 * followed by a status and error code. The constructor allocates every record. DataIn checks the
 * declared and actual lengths against Sizeof and then overwrites all 50 records in wire order. The
 * ref overload copies ErrorID and Status out after a successful parse.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class GetPIVarsRangeInfoArgsOut : SwapOutParam
    {
        #region Public members
        private NC_PI_ENTRY[] _piVarInfo;
        public NC_PI_ENTRY[] PIVarInfo
        {
            get { return _piVarInfo; }
            protected set { _piVarInfo = value; }
        }

        private UInt16 _status;
        public override UInt16 Status
        {
            get { return _status; }
            protected set { _status = value; }
        }

        private Int16 _error;
        public override Int16 ErrorID
        {
            get { return _error; }
            protected set { _error = value; }
        }

        #endregion

        #region Private members
        /// <summary>
        /// Shared by all instances and filled on the first Sizeof call.
        /// </summary>
        private static int _sizeof = 0;
        #endregion

        #region CTor

        public GetPIVarsRangeInfoArgsOut()
        {
            // Each of the 50 slots gets its own NC_PI_ENTRY before DataIn writes into it.
            PIVarInfo = new NC_PI_ENTRY[50];

            for (int i = 0; i < 50; i++)
                PIVarInfo[i] = new NC_PI_ENTRY();
        }

        #endregion



        #region SwapOutParam

        public override Int32 Sizeof
        {
            get
            {
                if (_sizeof == 0)
                {
                    // Fifty entries plus 2 bytes of status and 2 of error.
                    _sizeof = NC_PI_ENTRY.Size() * 50 + sizeof(UInt16) + sizeof(UInt16);
                }
                return _sizeof;
            }
        }

        public override bool DataIn(int length, byte[] data)
        {
            if (length < (int)ExecArgs.headerItemsLength)
                return false;

            int preMsgLength = swap(BitConverter.ToUInt16(data, 2));

            // Only an exact match of the declared length at offset 2 and of the buffer length lets
            // decoding start.
            if ((preMsgLength != Sizeof) || (length != (Sizeof + ExecArgs.headerItemsLength)))
                return false;

            Int16 index = ExecArgs.headerItemsLength;
            // All 50 slots are decoded whatever range was requested; each takes 4 + 4 + 2 + 1 + 1
            // + 16 = 28 bytes as read, so the status starts 1400 bytes into the payload.
            for (int i = 0; i < 50; i++)
            {

                PIVarInfo[i].uiBitSize = swap(BitConverter.ToUInt32(data, index));
                index += sizeof(UInt32);

                PIVarInfo[i].uiBitOffset = swap(BitConverter.ToUInt32(data, index));
                index += sizeof(UInt32);

                PIVarInfo[i].usCanOpenIndex = swap(BitConverter.ToUInt16(data, index));
                index += sizeof(UInt16);

                PIVarInfo[i].ucCanOpenSubIndex = (byte)(data[index]);
                index += sizeof(byte);

                PIVarInfo[i].ucVarType = (PI_VAR_TYPES)(data[index]);
                index += sizeof(byte);

                // pAliasing of every entry must hold at least 16 bytes; they are copied without
                // swap.
                for (int j = 0; j < 16; j++)
                {
                    PIVarInfo[i].pAliasing[j] = (byte)(data[index]);
                    index += sizeof(byte);
                }
            }

            Status = swap(BitConverter.ToUInt16(data, index));

            index += sizeof(UInt16);
            ErrorID = swap(BitConverter.ToInt16(data, index));

            return true;
        }

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // On failure the ref parameters keep the caller's values.
            if (!(DataIn(length, data)))
                return false;

            error = ErrorID;
            status = Status;

            return true;
        }
        #endregion
    }

}
