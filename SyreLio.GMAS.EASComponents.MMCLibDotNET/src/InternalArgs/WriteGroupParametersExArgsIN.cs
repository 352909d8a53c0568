/*
 * Builds the extended group-parameter write request: an 8-byte header and a fixed 128-byte body
 * holding five 24-byte records, then the execution mode, parameter count, mode and exec bytes.
 * Unlike the plain variant, each record ends with a PI variable offset, a direction byte and three
 * padding bytes instead of three 16-bit padding words. The constructor fills five default entries,
 * and DataOut writes all five whatever NumberOfParams holds.
 */
using System;
using DraleLix.GMAS.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class WriteGroupParametersExArgsIN : SwapInParam
    {
        private GroupParametersExArgs[] paramsArray;
        private MC_EXECUTION_MODE eExecMode;
        private byte numberOfParams;
        private byte mode;
        private byte exec;
        private byte dummy;

        public GroupParametersExArgs[] ParamsArray
        {
            get
            {
                return this.paramsArray;
            }

            set
            {
                this.paramsArray = value;
            }
        }

        public MC_EXECUTION_MODE ExecMode
        {
            get
            {
                return this.eExecMode;
            }

            set
            {
                this.eExecMode = value;
            }
        }

        public byte NumberOfParams
        {
            get
            {
                return this.numberOfParams;
            }

            set
            {
                this.numberOfParams = value;
            }
        }

        public byte Mode
        {
            get
            {
                return this.mode;
            }

            set
            {
                this.mode = value;
            }
        }

        public byte Exec
        {
            get
            {
                return this.exec;
            }

            set
            {
                this.exec = value;
            }
        }

        public override ushort CommandID
        {
            get { return (ushort)ClientCmds.HCTL_CC_NC_CMD_WRITE_GROUP_PARAM_EX; }
        }

        /// <summary>
        /// 136 bytes in total, derived from LengthWithoutHeader so the buffer size and the header's
        /// length field stay consistent.
        /// </summary>
        public short Length
        {
            get
            {
                return (short)(this.LengthWithoutHeader + 8);
            }
        }

        public short LengthWithoutHeader
        {
            get { return 128; }
        }


        public WriteGroupParametersExArgsIN()
        {
            this.paramsArray = new GroupParametersExArgs[5];
            for (int i = 0; i < 5; i++)
            {
                this.paramsArray[i] = new GroupParametersExArgs(0);
            }
            this.Mode = 0;
            this.Exec = 0;
        }

        public override byte[] DataOut()
        {
            ushort cmdId = swap(this.CommandID);
            // The header's length field carries the body size, 128, not the full 136.
            short length = swap(this.LengthWithoutHeader);
            ushort axisRef = swap(AxisReference);

            byte[] data = new byte[Length];

            BitConverter.GetBytes(cmdId).CopyTo(data, 0);
            BitConverter.GetBytes(length).CopyTo(data, 4);
            BitConverter.GetBytes(axisRef).CopyTo(data, 6);

            int temp = 8;
            // Requires at least five non-null elements in ParamsArray, each with a pPadding of at
            // least three bytes; records are 8+4+4+2+2+1+3 = 24 bytes, so record i starts at 8 +
            // 24*i.
            for (int i = 0; i < 5; i++)
            {
                ulong dbValue;
                swap(this.paramsArray[i].dbValue, out dbValue);
                BitConverter.GetBytes(dbValue).CopyTo(data, temp);
                temp += 8;

                BitConverter.GetBytes(this.swap(this.paramsArray[i].iParameterNumber)).CopyTo(data, temp);
                temp += 4;

                BitConverter.GetBytes(this.swap(this.paramsArray[i].iParameterIndex)).CopyTo(data, temp);
                temp += 4;

                BitConverter.GetBytes(this.swap(this.paramsArray[i].usAxisRef)).CopyTo(data, temp);
                temp += 2;

                BitConverter.GetBytes(this.swap(this.paramsArray[i].usPIVarOffset)).CopyTo(data, temp);
                temp += 2;

                // Single bytes are copied as they are, since byte order does not apply to them.
                data[temp] = this.paramsArray[i].ucPiDirection;
                temp += 1;

                data[temp] = this.paramsArray[i].pPadding[0];
                temp += 1;

                data[temp] = this.paramsArray[i].pPadding[1];
                temp += 1;

                data[temp] = this.paramsArray[i].pPadding[2];
                temp += 1;
            }

            // temp is 128 here; the mode fills 128 to 131, then count, mode and exec go to 132,
            // 133 and 134, leaving byte 135 zero.
            BitConverter.GetBytes(this.swap((int)this.eExecMode)).CopyTo(data, temp);
            temp += 4;

            data[temp] = this.numberOfParams;
            temp += 1;

            data[temp] = this.mode;
            temp += 1;

            data[temp] = this.exec;

            return data;
        }
    }
}
