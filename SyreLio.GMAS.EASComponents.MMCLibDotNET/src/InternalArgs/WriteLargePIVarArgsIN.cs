/*
 * Builds the request that writes one large PI variable: the header, the union's value slot, the
 * 2-byte variable index and six zero bytes. DataOut picks the encoding of the value from the type
 * given to the constructor.
 */
using System;
using DraleLix.GMAS.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class WriteLargePIVarArgsIN : SwapInParam
    {
        private PI_LARGE_VAR_UNION unVal;
        private ushort usIndex;
        private LARGE_VAR_TYPE eVarType;

        public PI_LARGE_VAR_UNION VarValue
        {
            get { return unVal; }
            set { unVal = value; }
        }

        public ushort Index
        {
            get { return usIndex; }
            set { usIndex = value; }
        }

        public LARGE_VAR_TYPE VarType
        {
            get { return eVarType; }
            set { eVarType = value; }
        }

        public override ushort CommandID
        {
            get { return (ushort)ClientCmds.HCTL_CC_NC_CMD_WRITE_PI_VAR_LARGE; }
        }

        public short Length
        {
            get
            {
                // With a union size S, the buffer is S + 16 bytes and the header's length field is
                // S + 8.
                return (short)(PI_LARGE_VAR_UNION.Size() + 2 + 6 + 8); //unVal + usIndex + padding + header
            }
        }

        public WriteLargePIVarArgsIN(LARGE_VAR_TYPE varType)
        {
            this.eVarType = varType;
            this.unVal = new PI_LARGE_VAR_UNION();
        }

        public override byte[] DataOut()
        {
            ushort cmdId = swap(this.CommandID);
            short length = swap((short)(Length - 8));
            ushort axisRef = swap(AxisReference);

            byte[] data = new byte[Length];

            BitConverter.GetBytes(cmdId).CopyTo(data, 0);
            BitConverter.GetBytes(length).CopyTo(data, 4);
            BitConverter.GetBytes(axisRef).CopyTo(data, 6);

            int temp = 8;
            switch (this.eVarType)
            {
                // The raw byte form is copied without swapping, while the numeric forms are
                // swapped before conversion.
                case LARGE_VAR_TYPE.BYTE_ARR: this.unVal._rawData.CopyTo(data, temp);
                    break;
                case LARGE_VAR_TYPE.DOUBLE: BitConverter.GetBytes(this.swap(this.unVal._double)).CopyTo(data, temp);
                    break;
                case LARGE_VAR_TYPE.INT64: BitConverter.GetBytes(this.swap(this.unVal._int64)).CopyTo(data, temp);
                    break;
                case LARGE_VAR_TYPE.UINT64: BitConverter.GetBytes(this.swap(this.unVal._uint64)).CopyTo(data, temp);
                    break;
                // An unlisted type yields null instead of a buffer, so callers must check the
                // result.
                default: return null;
            }

            // The index follows a full union-size slot whatever the value's own width, so it sits
            // at offset 8 + S.
            temp += PI_LARGE_VAR_UNION.Size();
            BitConverter.GetBytes(this.swap(this.usIndex)).CopyTo(data, temp);

            return data;
        }
    }
}
