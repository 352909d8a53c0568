/*
 * Builds the request frame for the GroupHalt command. The deceleration, jerk, buffer mode and
 * execute flag are held in a private struct, and the property accessors read and write that struct
 * directly. DataOut lays down an 8-byte header (command ID, payload length, axis reference) and
 * then writes the fields at fixed offsets. Each multi-byte value passes through swap before it is
 * copied. Length is derived from the marshalled struct size, so the struct layout and the DataOut
 * offsets must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// IN parameter for GroupHalt service.
    /// </summary>
    class GroupHaltArgsIN : SwapInParam
    {
        /// <summary>
        /// Holds all service arguments
        /// </summary>
        private struct GroupHaltArgs
        {
            /// <summary>
            /// Field order matches the payload offsets 8, 12, 16 and 20 used in DataOut, and the
            /// marshalled size of these fields sets Length, so adding or reordering fields changes
            /// both.
            /// </summary>
            public float Deceleration;
            public float Jerk;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public byte Execute;
        }

        /// <summary>
        /// Holds the service data.
        /// </summary> 
        GroupHaltArgs dataStruct;

        /// <summary>
        /// Command ID of GroupHalt service.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                return 0x2086; //8326
            }
        }

        /// <summary>
        /// Length of GroupHalt service.
        /// </summary>
        public short Length
        {
            get
            {
                // Marshalled size includes trailing padding. For example, if the enum marshals as
                // 4 bytes, then 4+4+4+1 pads to 16, which gives 24, so Data[20] holds Execute and
                // bytes 21–23 stay zero.
                return (short)(Marshal.SizeOf(dataStruct) + 8);
            }
        }

        /// <summary>
        /// Deceleration.
        /// </summary>
        public float Deceleration
        {
            get
            {
                return dataStruct.Deceleration;
            }
            set
            {
                dataStruct.Deceleration = value;
            }
        }

        /// <summary>
        /// Jerk.
        /// </summary>
        public float Jerk
        {
            get
            {
                return dataStruct.Jerk;
            }
            set
            {
                dataStruct.Jerk = value;
            }
        }

        /// <summary>
        /// BufferMode (const*).
        /// </summary>
        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            get
            {
                return dataStruct.BufferMode;
            }
            set
            {
                dataStruct.BufferMode = value;
            }
        }

        /// <summary>
        /// Execute (=1).
        /// </summary>

        public byte Execute
        {
            get
            {
                return dataStruct.Execute;
            }
            set
            {
                dataStruct.Execute = value;
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public GroupHaltArgsIN()
        {
            dataStruct = new GroupHaltArgs();
        }

        /// <summary>
        /// Get outputdata. Swap bytes if necessary.
        /// </summary>
        /// <returns>Output data byte[]</returns>
        public override byte[] DataOut()
        {
            
            ushort usCmdId = swap(CommandID);
            // The length field counts only the payload and not the 8-byte header; bytes 2–3 of the
            // header are never written and stay zero.
            short Len = swap((short)(Length - 8));
            ushort axRef = swap(AxisReference);
            uint Deceleration;
            // The float comes back as a uint in swapped order, so BitConverter writes exactly four
            // bytes.
            swap( this.Deceleration, out Deceleration);
            uint Jerk;
            swap(this.Jerk, out Jerk);             

                         
            // Casting the enum to int fixes the field at four bytes at offset 16, whatever size
            // the enum has.
            int BufferMode = swap((int)this.BufferMode);     

            byte[] Data = new byte[Length];

            BitConverter.GetBytes(usCmdId).CopyTo(Data, 0);
            BitConverter.GetBytes(Len).CopyTo(Data, 4);
            BitConverter.GetBytes(axRef).CopyTo(Data, 6);
            BitConverter.GetBytes(Deceleration).CopyTo(Data, 8);
            BitConverter.GetBytes(Jerk).CopyTo(Data, 12);
            BitConverter.GetBytes(BufferMode).CopyTo(Data, 16);
            // A single byte has no byte order, so it is copied without swapping.
            Data[20] = Execute;
          
            return Data;
        }

        /// <summary>
        /// For Logging
        /// </summary>
        /// <returns>Log text</returns>
        public override string ToLog()
        {            
            // The logged values are read back through the properties, so they show the unswapped
            // values held in the struct.
            return base.ToLog() + 
                " Parameters:" +
                string.Format(" Deseleration={0};", Deceleration) +
                string.Format(" Jerk={0};", Jerk) +
                string.Format(" BufferMode={0};", BufferMode) +
                string.Format(" Execute={0};", Execute);
        }
    }
}
