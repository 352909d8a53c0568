/*
 * Builds the outgoing stop request for one axis. Deceleration, jerk, buffer mode and the execute
 * flag are stored in a sequential struct, and DataOut writes them after an 8-byte header. The
 * struct's marshalled size sets the packet length. Each multi-byte value is put in target byte
 * order by the inherited swap helpers, which follow TargetEndianness; the parameterless base
 * constructor makes that big-endian. ToLog adds the parameter values to the base class's command
 * and axis description.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class StopArgsIN : SwapInParam
    {
#region Constants

        /// <summary>
        /// Sequential layout makes Marshal.SizeOf follow the declared field order. The struct only
        /// feeds Length; DataOut writes the bytes field by field rather than marshalling the
        /// struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct StopArgs
        {
            public float Deceleration;
            public float Jerk;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public byte Execute;
        }

#endregion

#region Data

        private StopArgs dataStruct;
        public override ushort CommandID
        {
            get
            {
                return 0x2022;
            }
        }
        public short Length
        {
            get
            {
                // Header layout used by DataOut: command id at 0, payload length at 4, axis
                // reference at 6.
                return (short)(Marshal.SizeOf(dataStruct) + 8); //8 bytes for CmdID, Length, AxRef 
            }
        }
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

#endregion

#region Initialization

         public StopArgsIN()
         {
             dataStruct = new StopArgs();
         }

#endregion

#region Serialization

        public override byte[] DataOut()
        {
            ushort w = swap(CommandID);
            // The length field holds only the payload size, the full packet Length minus the 8
            // header bytes.
            short l = swap((short)(Length - 8)); 
            ushort r = swap(AxisReference);

            // Each float is taken as its raw bit pattern in a uint, reordered for the target, and
            // written as an integer.
            uint iTmp;
            swap(Deceleration, out iTmp);
            uint jTmp;
            swap(Jerk, out jTmp);
            // Buffer mode is cast to uint and written as four bytes at offset 16.
            uint bufModeTmp = swap((uint)BufferMode);

            // Bytes 2–3 are not written here and stay zero. Any bytes between offset 21 and Length
            // also stay zero.
            byte[] data = new byte[Length];
            System.BitConverter.GetBytes(w).CopyTo(data, 0);
            System.BitConverter.GetBytes(l).CopyTo(data, 4);
            System.BitConverter.GetBytes(r).CopyTo(data, 6);
            System.BitConverter.GetBytes(iTmp).CopyTo(data, 8);
            System.BitConverter.GetBytes(jTmp).CopyTo(data, 12);
            System.BitConverter.GetBytes(bufModeTmp).CopyTo(data, 16);
            data[20] = Execute;
            return data;
        }
#endregion

#region Logging
        public override string ToLog()
        {
            string res = base.ToLog() + " Parameters:" +
                String.Format(" Deseleration={0};", Deceleration) +
                String.Format(" Jerk={0};", Jerk) +
                String.Format(" BufferMode={0};", BufferMode) +
                String.Format(" Execute={0};", Execute);
            return res;
        }
#endregion
    }
}
