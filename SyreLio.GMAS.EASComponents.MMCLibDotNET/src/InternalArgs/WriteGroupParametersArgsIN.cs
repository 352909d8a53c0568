/*
 * Builds the request that writes up to five group parameters in one command: an 8-byte header and
 * a fixed 128-byte body, filled field by field in DataOut, with each multi-byte value passed
 * through the base class's swap. The constructor fills ParamsArray with five default entries, and
 * DataOut writes exactly five records whatever NumberOfParams holds.
 */
using System;
using DraleLix.GMAS.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class WriteGroupParametersArgsIN : SwapInParam
    {
        private GroupParametersArgs[] paramsArray;
        private MC_EXECUTION_MODE eExecMode;
        private byte numberOfParams;
        private byte mode;
        private byte exec;

        public GroupParametersArgs[] ParamsArray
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
            get { return (ushort)ClientCmds.HCTL_CC_NC_CMD_WRITE_GROUP_PARAM; }
        }

        public short Length
        {
            // 136 bytes: 8 of header plus a 128-byte body made of five 24-byte records (120), a
            // 4-byte execution mode and three single bytes, with the last body byte left zero.
            get { return 8 + 128; }
        }

        public WriteGroupParametersArgsIN()
        {
            this.paramsArray = new GroupParametersArgs[5];
            for (int i = 0; i < 5; i++)
            {
                this.paramsArray[i] = new GroupParametersArgs();
            }
            this.Mode = 0;
            this.Exec = 0;
        }

        /// <summary>
        /// Header layout: command id at offset 0, bytes 2 and 3 left zero, body length 128 at
        /// offset 4 and axis reference at offset 6.
        /// </summary>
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
            // Requires ParamsArray to hold at least five non-null elements; each record is
            // 8+4+4+2+2+2+2 = 24 bytes, so record i starts at 8 + 24*i.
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

                BitConverter.GetBytes(this.swap(this.paramsArray[i].usPadding1)).CopyTo(data, temp);
                temp += 2;

                BitConverter.GetBytes(this.swap(this.paramsArray[i].usPadding2)).CopyTo(data, temp);
                temp += 2;

                BitConverter.GetBytes(this.swap(this.paramsArray[i].usPadding3)).CopyTo(data, temp);
                temp += 2;
            }

            // After the records temp is 128; the execution mode fills 128 to 131, and count, mode
            // and exec land at 132, 133 and 134.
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
