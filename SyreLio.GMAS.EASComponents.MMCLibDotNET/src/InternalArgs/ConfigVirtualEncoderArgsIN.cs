/*
 * Builds the outgoing request for command 8337 from values held in a private struct that the
 * public properties read and write. Callers set LowPos, HighPos, Factor, Mode and GroupID (plus
 * the inherited AxisReference), then call DataOut. DataOut does not marshal the struct; it writes
 * each value by hand at a fixed offset after an eight-byte header. The struct's marshalled size
 * sets the buffer length.
 */
using System;
using System.Runtime.InteropServices;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ConfigVirtualEncoderArgsIN : SwapInParam
    {
        private struct ConfigVirtualEncoderArgs
        {
            public double dbLowPos;
            public double dbHighPos;
            public float fFactor;
            public byte ucMode;
            public byte ucGroupID;
        }
        
        private ConfigVirtualEncoderArgsIN.ConfigVirtualEncoderArgs dataStruct;
        public override ushort CommandID => 8337;

        /// <summary>
        /// Marshal.SizeOf counts alignment padding: the fields take 8 + 8 + 4 + 1 + 1 = 22 bytes,
        /// which round up to 24 because of the doubles. Length is therefore 32, and the two bytes
        /// after GroupID stay zero.
        /// </summary>
        public short Length => (short)(Marshal.SizeOf((object)dataStruct) + 8);


        public double LowPos
        {
            get { return this.dataStruct.dbLowPos; }
            set { this.dataStruct.dbLowPos = value; }
        }
        
        public double HighPos
        {
            get { return this.dataStruct.dbHighPos; }
            set { this.dataStruct.dbHighPos = value; }
        }

        public float Factor
        {
            get { return this.dataStruct.fFactor; }
            set { this.dataStruct.fFactor = value; }
        }

        public byte Mode
        {
            get { return this.dataStruct.ucMode; }
            set { this.dataStruct.ucMode = value; }
        }

        public byte GroupID
        {
            get { return this.dataStruct.ucGroupID; }
            set { this.dataStruct.ucGroupID = value; }
        }

        public ConfigVirtualEncoderArgsIN()
        {
            this.dataStruct = new ConfigVirtualEncoderArgsIN.ConfigVirtualEncoderArgs();
        }

        public override byte[] DataOut()
        {
            ushort num1 = this.swap(this.CommandID);
            // Bytes 4-5 get the payload size, Length minus the header (24 here); bytes 2-3 are
            // never written and stay zero.
            short num2 = this.swap((short)((int)this.Length - 8));
            ushort num3 = this.swap(this.AxisReference);
            byte[] numArray = new byte[(int)this.Length];
            BitConverter.GetBytes(num1).CopyTo((Array)numArray, 0);
            BitConverter.GetBytes(num2).CopyTo((Array)numArray, 4);
            BitConverter.GetBytes(num3).CopyTo((Array)numArray, 6);
            int length = 8;
            ulong swapped1;
            // Each multi-byte value goes through swap before BitConverter writes it, and the
            // offset advances by its size: LowPos at 8, HighPos at 16, Factor at 24, Mode at 28,
            // GroupID at 29.
            this.swap(this.LowPos, out swapped1);
            BitConverter.GetBytes(swapped1).CopyTo((Array)numArray, length);
            int num4 = length + 8;
            ulong swapped2;
            this.swap(this.HighPos, out swapped2);
            BitConverter.GetBytes(swapped2).CopyTo((Array)numArray, num4);
            int startIndex1 = num4 + 8;
            uint swapped3;
            this.swap(this.Factor, out swapped3);
            BitConverter.GetBytes(swapped3).CopyTo((Array)numArray, startIndex1);
            int index1 = startIndex1 + 4;
            int num5 = (int)this.Mode;
            numArray[index1] = (byte)num5;
            int index2 = index1 + 1;
            int num6 = (int)this.GroupID;
            numArray[index2] = (byte)num6;
            return numArray;
        }
    }
}
