/*
 * Builds the request that writes one PI variable: the header, a 4-byte value slot encoded
 * according to the VAR_TYPE chosen at construction, and the 2-byte index.
 */
using System;
using DraleLix.GMAS.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class WritePIVarArgsIN : SwapInParam
    {
        private PI_VAR_UNION unVal;
        private ushort usIndex;
        private VAR_TYPE eVarType;

        public PI_VAR_UNION VarValue
        {
            get { return unVal; }
            set { unVal = value; }
        }

        public ushort Index
        {
            get { return usIndex; }
            set { usIndex = value; }
        }

        public VAR_TYPE VarType
        {
            get { return eVarType; }
            set { eVarType = value; }
        }

        public override ushort CommandID
        {
            get { return (ushort)ClientCmds.HCTL_CC_NC_CMD_WRITE_PI_VAR; }
        }

        public short Length
        {
            // 16 bytes: value slot at 8 to 11, index at 12 and 13, and bytes 14 and 15 left zero.
            get { return 8 + 2 * sizeof(uint); }
        }

        public WritePIVarArgsIN(VAR_TYPE varType)
        {
            this.eVarType = varType;
            this.unVal = new PI_VAR_UNION();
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
            switch (eVarType)
            {
                // The byte-array form copies _uint32 in host byte order without swapping.
                case VAR_TYPE.BYTE_ARR: BitConverter.GetBytes(this.unVal._uint32).CopyTo(data, temp);
                    break;
                case VAR_TYPE.BYTE: data[temp] = this.unVal._byte;
                    break;
                // unchecked keeps the bit pattern, so -1 is sent as 0xFF.
                case VAR_TYPE.S_BYTE: data[temp] = unchecked((byte)this.unVal.s_byte);
                    break;
                // Values narrower than the slot start at offset 8 and leave the rest of the slot
                // zero.
                case VAR_TYPE.USHORT: BitConverter.GetBytes(this.swap(this.unVal._uint16)).CopyTo(data, temp);
                    break;
                case VAR_TYPE.SHORT: BitConverter.GetBytes(this.swap(this.unVal._int16)).CopyTo(data, temp);
                    break;
                case VAR_TYPE.INT: BitConverter.GetBytes(this.swap(this.unVal._int32)).CopyTo(data, temp);
                    break;
                case VAR_TYPE.UINT: BitConverter.GetBytes(this.swap(this.unVal._uint32)).CopyTo(data, temp);
                    break;
                case VAR_TYPE.FLOAT: BitConverter.GetBytes(this.swap(this.unVal._single)).CopyTo(data, temp);
                    break;
                // Unlisted types return null instead of a buffer, so callers must check for it.
                default: return null;
            }

            // The index starts after the full 4-byte slot, at offset 12, whatever the value's
            // width.
            temp += sizeof(uint);
            BitConverter.GetBytes(this.swap(this.usIndex)).CopyTo(data, temp);

            return data;
        }
    }
}
