/*
 * Decodes the reply to an alias lookup into an NC_PI_INFO_BY_ALIAS record plus a status and error
 * code. DataIn validates the declared and actual lengths against Sizeof and then fills the record
 * created by the constructor field by field. The ref overload copies ErrorID and Status out only
 * when that parse succeeded.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class GetPIVarInfoByAliasArgsOut : SwapOutParam
    {
        #region Public members
        private NC_PI_INFO_BY_ALIAS _piInfoByAlias;

        public NC_PI_INFO_BY_ALIAS PIInfoByAlias
        {
            get { return _piInfoByAlias; }
            protected set { _piInfoByAlias = value; }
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


        #region SwapOutParam
        public override Int32 Sizeof
        {
            get
            {
                if (_sizeof == 0)
                {
                    // Record size plus two 16-bit words for status and error.
                    _sizeof = NC_PI_INFO_BY_ALIAS.Size() + sizeof(UInt16) + sizeof(UInt16);
                }
                return _sizeof;
            }
        }
        #endregion

        #region CTor

        public GetPIVarInfoByAliasArgsOut()
        {
            // DataIn writes into this instance rather than creating a new one.
            PIInfoByAlias = new NC_PI_INFO_BY_ALIAS();
        }

        #endregion

        #region SwapOutParam

        public override bool DataIn(int length, byte[] data)
        {
            if (length < (int)ExecArgs.headerItemsLength)
                return false;

            int preMsgLength = swap(BitConverter.ToUInt16(data, 2));

            // Both the length at offset 2 and the buffer length must match exactly, or nothing is
            // read and false is returned.
            if ((preMsgLength != Sizeof) || (length != (Sizeof + ExecArgs.headerItemsLength)))
                return false;

            // Record fields as read take 4 + 4 + 2 + 2 + four single bytes = 16 bytes before the
            // status.
            Int16 index = ExecArgs.headerItemsLength;

            PIInfoByAlias.uiBitSize = swap(BitConverter.ToUInt32(data, index));
            index += sizeof(UInt32);

            PIInfoByAlias.uiBitOffset = swap(BitConverter.ToUInt32(data, index));
            index += sizeof(UInt32);

            PIInfoByAlias.usCanOpenIndex = swap(BitConverter.ToUInt16(data, index));
            index += sizeof(UInt16);

            PIInfoByAlias.usPIVarOffset = swap(BitConverter.ToUInt16(data, index));
            index += sizeof(UInt16);

            // The four trailing one-byte fields, padding included, are taken raw without swap.
            PIInfoByAlias.ucCanOpenSubIndex = (byte)(data[index]);
            index += sizeof(byte);

            PIInfoByAlias.ucVarType = (byte)(data[index]);
            index += sizeof(byte);

            PIInfoByAlias.ucDirection = (byte)(data[index]);
            index += sizeof(byte);

            PIInfoByAlias.ucPadding = (byte)(data[index]);
            index += sizeof(byte);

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
