/*
 * Builds the frames for linking and unlinking axes, with command codes 0x20E0 and 0x20E1. Both
 * classes write the same 8-byte header: command at offset 0, payload length at 4 and the inherited
 * AxisReference at 6. The link frame then carries four 32-bit parameters, the slave axis reference
 * and a mode byte. The unlink frame carries one placeholder byte.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class AxisLinkArgsIN : SwapInParam
    {
        /// <summary>
        /// Opaque 32-bit slots written in order at offsets 8, 12, 16 and 20 with no interpretation
        /// in this class.
        /// </summary>
        UInt32 ulInputParameter1;
        UInt32 ulInputParameter2;
        UInt32 ulInputParameter3;
        UInt32 ulInputParameter4;

        UInt16 usSlaveAxisReference;

        Byte ucMode;

        public UInt32 InputParameter1
        {
            get { return ulInputParameter1; }
            set { ulInputParameter1 = value; }
        }

        public UInt32 InputParameter2
        {
            get { return ulInputParameter2; }
            set { ulInputParameter2 = value; }
        }

        public UInt32 InputParameter3
        {
            get { return ulInputParameter3; }
            set { ulInputParameter3 = value; }
        }

        public UInt32 InputParameter4
        {
            get { return ulInputParameter4; }
            set { ulInputParameter4 = value; }
        }

        public UInt16 SlaveReference
        {
            get { return usSlaveAxisReference; }
            set { usSlaveAxisReference = value; }
        }

        public Byte Mode
        {
            get { return ucMode; }
            set { ucMode = value; }
        }
        

        public override UInt16 CommandID
        {
            get { return 0x20E0; }
        }

        public Int16 Length
        {
            // 8 header bytes + 16 for the parameters + 2 for the slave reference + 1 mode byte =
            // 27. The buffer holds 28, so the byte at offset 27 stays zero.
            get { return 28; }
        }

        public override Byte[] DataOut()
        {
            UInt16 command = this.swap(this.CommandID);
            Int16 license = this.swap((Int16)(this.Length - 8));
            UInt16 AxisRef = this.swap(this.AxisReference);

            Byte[] outBuffer = new Byte[this.Length];

            BitConverter.GetBytes(command).CopyTo(outBuffer, 0);
            BitConverter.GetBytes(license).CopyTo(outBuffer, 4);
            BitConverter.GetBytes(AxisRef).CopyTo(outBuffer, 6);

            Int32 index = 8;

            BitConverter.GetBytes(this.swap(InputParameter1)).CopyTo(outBuffer, index);
            index += 4;

            BitConverter.GetBytes(this.swap(InputParameter2)).CopyTo(outBuffer, index);
            index += 4;

            BitConverter.GetBytes(this.swap(InputParameter3)).CopyTo(outBuffer, index);
            index += 4;

            BitConverter.GetBytes(this.swap(InputParameter4)).CopyTo(outBuffer, index);
            index += 4;

            // The slave reference goes at offset 24 after the four parameters.
            BitConverter.GetBytes(this.swap(SlaveReference)).CopyTo(outBuffer, index);
            index += 2;
            // Mode is a single byte and is stored unswapped at offset 26.
            outBuffer[index] = Mode;

            return outBuffer;
        }

    }

    internal class AxisUnLinkArgsIN : SwapInParam
    {
        /// <summary>
        /// Never assigned, so the one payload byte is always zero.
        /// </summary>
        Byte dummy;

        public override UInt16 CommandID
        {
            get { return 0x20E1; }
        }

        public Int16 Length
        {
            // The 8-byte header plus the single placeholder byte.
            get { return 9; }
        }

        public override Byte[] DataOut()
        {
            UInt16 command = this.swap(this.CommandID);
            // The payload length works out as 9 − 8 = 1.
            Int16 license = this.swap((Int16)(this.Length - 8));
            UInt16 AxisRef = this.swap(this.AxisReference);

            Byte[] outBuffer = new Byte[this.Length];

            BitConverter.GetBytes(command).CopyTo(outBuffer, 0);
            BitConverter.GetBytes(license).CopyTo(outBuffer, 4);
            BitConverter.GetBytes(AxisRef).CopyTo(outBuffer, 6);

            outBuffer[8] = dummy;

            return outBuffer;
        }

    }

}
