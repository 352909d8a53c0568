/*
 * Builds the request that writes a single parameter value: the header followed by the value,
 * parameter number, array index and enable flag, with the buffer sized from the marshaled layout
 * of a private struct.
 */
using DraleLix.GMAS.MMCLibDotNET;
using System;
using System.Runtime.InteropServices;
using DraleLix.Common.EASComponents;
using System.Collections.Generic;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class WriteParametrArgsIN : SwapInParam
    {
        /// <summary>
        /// Sequential layout with 8-byte alignment gives a marshaled size of 24: 8 + 4 + 4 + 1 =
        /// 17, rounded up to a multiple of 8.
        /// </summary>
        private struct WriteParametrArgs
        {
            public double Value;
            public uint ParameterNumber;
            public int ParameterArrIndex;
            public byte Enable;
        }

        private WriteParametrArgs dataStruct;

        public override ushort CommandID
        {
            get { return (ushort)ClientCmds.HCTL_CC_NC_CMD_WRITE_PARAM; }
        }

        public short Length
        {
            // 32 bytes: 24 for the struct plus the 8-byte header, so the header's length field
            // carries 24.
            get { return (short)(Marshal.SizeOf(dataStruct) + 8); }
        }

        public double Value
        {
            get { return dataStruct.Value; }
            set { dataStruct.Value = value; }
        }

        public uint ParameterNumber
        {
            get { return dataStruct.ParameterNumber; }
            set { dataStruct.ParameterNumber = value; }
        }

        public int ParameterArrIndex
        {
            get { return dataStruct.ParameterArrIndex; }
            set { dataStruct.ParameterArrIndex = value; }
        }

        public byte Enable
        {
            get { return dataStruct.Enable; }
            set { dataStruct.Enable = value; }
        }

        public WriteParametrArgsIN()
        {
            dataStruct = new WriteParametrArgs();
        }

        public override byte[] DataOut()
        {
            ushort cmdId = swap(this.CommandID);
            short length = swap((short)(Length - 8));
            ushort axisRef = swap(AxisReference);
            // The double is swapped into a ulong so its bytes can be written with BitConverter.
            ulong dbValue;
            swap(this.Value, out dbValue);
            uint parameterNumber = swap(this.ParameterNumber);
            int parameterArrIndex = swap(this.ParameterArrIndex);

            byte[] data = new byte[Length];

            BitConverter.GetBytes(cmdId).CopyTo(data, 0);
            BitConverter.GetBytes(length).CopyTo(data, 4);
            BitConverter.GetBytes(axisRef).CopyTo(data, 6);

            short temp = 8;
            // Value at 8 to 15, parameter number at 16 to 19 and array index at 20 to 23, matching
            // the struct's field order.
            BitConverter.GetBytes(dbValue).CopyTo(data, temp);
            temp += 8;

            BitConverter.GetBytes(parameterNumber).CopyTo(data, temp);
            temp += 4;

            BitConverter.GetBytes(parameterArrIndex).CopyTo(data, temp);
            temp += 4;

            // Enable lands at offset 24, and bytes 25 to 31 stay zero as the struct's trailing
            // padding.
            data[temp] = this.Enable;

            return data;
        }
    }
}
