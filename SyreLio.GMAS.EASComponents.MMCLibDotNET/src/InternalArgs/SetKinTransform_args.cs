// File:    SetKinTransform_args.cs
// Created: Sunday, August 24, 2014
// Purpose: Definition of Class SetKinTransform_args

using System;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs {
    /// <summary>
    /// The MMC_SETKINTRANSFORM command definition.
    /// </summary>
    internal class SetKinTransformArgsIN : SwapInParam {
        #region override Members

        public override ushort CommandID { get { return (UInt16)BasicCommandsID.MMC_SETKINTRANSFORM; } }


        /// <summary>
        /// Static, so the frame size computed on the first Length read is shared by every instance;
        /// zero means not yet computed.
        /// </summary>
        static private Int16 _size;
        public Int16 Length 
        {
            get { 
                if (_size != 0) return _size;
                // 384 + 8 + 64 + 64 + 64 + 1 + 7 + 8 gives 600 bytes in total, of which 592 are
                // payload.
                _size += sizeof(Double) * 48; // transform coefficients
                _size += sizeof(Int32) * 2; // axes count, buffer mode
                _size += sizeof(Int32) * 16; // MCS to ACS function ids
                _size += sizeof(UInt32) * 16; // nodes
                _size += sizeof(Int32) * 16; // NC types
                _size += sizeof(byte);
                // The seven zero bytes after Execute take the payload to 592, a multiple of 8.
                _size += 7 * sizeof(byte);
                _size += 8; // header
                return _size;
            }
        }

        #endregion

        #region public Members

        /// <summary>
        /// The properties read and write straight through this value. The constructor that takes a
        /// param stores that value instead of building a new one.
        /// </summary>
        MmcSetkintransformParam dataStruct;

        public Double[] TrCoef { get { return dataStruct.TrCoef; } set { dataStruct.TrCoef = value; } }
        public Int32 NumAxes { get { return dataStruct.NumAxes; } set { dataStruct.NumAxes = value; } }
        public MC_BUFFERED_MODE_ENUM BufferMode { get { return dataStruct.BufferMode; } set { dataStruct.BufferMode = value; } }
        public NC_TR_FUNC_ID_ENUM[] McsToAcsFuncID { get { return dataStruct.McsToAcsFuncID; } set { dataStruct.McsToAcsFuncID = value; } }
        public UInt32[] Node { get { return  dataStruct.Node; } set { dataStruct.Node = value; } }
        public NC_AXIS_IN_GROUP_TYPE_ENUM[] NcType { get { return dataStruct.NcType; } set { dataStruct.NcType = value; } }
        public byte Execute { get { return dataStruct.Execute; } set { dataStruct.Execute = value; } }
        #endregion

        public SetKinTransformArgsIN() {
            dataStruct = new MmcSetkintransformParam();
        }

        public SetKinTransformArgsIN(MmcSetkintransformParam param)
        {
            dataStruct = param;
        }

        /// <summary>
        /// Writes the command id at 0, payload length 592 at 4 and axis reference at 6, then the
        /// payload. TrCoef must hold at least 48 entries and McsToAcsFuncID, Node and NcType at
        /// least 16 each, or indexing throws; extra entries are ignored.
        /// </summary>
        public override byte[] DataOut()
        {
            var commandId = swap(this.CommandID);
            Int16 length = swap((Int16)(Length - 8));
            UInt16 axisref = swap(AxisReference);

            byte[] cmd = new byte[this.Length];
            BitConverter.GetBytes(commandId).CopyTo(cmd, 0);
            BitConverter.GetBytes(length).CopyTo(cmd, 4);
            BitConverter.GetBytes(axisref).CopyTo(cmd, 6);

            // (48 * 8) / 8 = 48 coefficients, each written as 8 bytes from offset 8 through 391.
            int maxLoop = (sizeof(Double) * 48) / 8;

            for (int i = 0; i < maxLoop; i++)
            {
                UInt64 padding; 
                // swap returns the coefficient as a UInt64 through its out argument, and those
                // eight bytes are what gets copied.
                swap(this.TrCoef[i],out padding);
                BitConverter.GetBytes(padding).CopyTo(cmd, 8 + i * 8);
            }

            // 8 + 48 * 8 = 392, so NumAxes goes at 392 and BufferMode at 396.
            int index = 8 + maxLoop * 8;

            BitConverter.GetBytes(swap(this.NumAxes)).CopyTo(cmd, index);
            index += 4;
            BitConverter.GetBytes(swap((int)BufferMode)).CopyTo(cmd, index);
            index += 4;

            // Function ids fill 400–463, nodes 464–527 and NC types 528–591, each as a 4-byte int.
            for (int i = 0; i < 16; i++)
            {

                BitConverter.GetBytes(swap((int)McsToAcsFuncID[i])).CopyTo(cmd, index);
                index += 4;
            }

            for (int i = 0; i < 16; i++)
            {

                BitConverter.GetBytes(swap((int)Node[i])).CopyTo(cmd, index);
                index += 4;
            }

            for (int i = 0; i < 16; i++)
            {

                BitConverter.GetBytes(swap((int)NcType[i])).CopyTo(cmd, index);
                index += 4;
            }

            // Execute lands at offset 592, and bytes 593–599 stay zero.
            cmd[index] = Execute;

            return cmd;
        }

    }

}
