using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// IN parameter for GroupReadActualPosition service.
    /// </summary>
    class GroupReadActualPositionArgsIN : SwapInParam
    {
        /// <summary>
        /// Holds all service arguments
        /// </summary>
        private struct GroupReadActualPositionArgs
        {
           /// <summary>
           /// The enum (4 bytes) plus one byte pads to 8 through Marshal.SizeOf, so Length is 16
           /// and bytes 13 to 15 stay zero.
           /// </summary>
           public MC_COORD_SYSTEM_ENUM CoordSystem;
           public byte Enable;
        }

        /// <summary>
        /// Holds the service data.
        /// </summary> 
        GroupReadActualPositionArgs dataStruct;

        /// <summary>
        /// Command ID of GroupReadActualPosition service.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                return 0x2051; //8273
            }
        }

        /// <summary>
        /// Length of GroupReadActualPosition service.
        /// </summary>
        public short Length
        {
            get
            {
                return (short)(Marshal.SizeOf(dataStruct) + 8);
            }
        }

        /// <summary>
        /// CoordSystem.
        /// </summary>
        public MC_COORD_SYSTEM_ENUM CoordSystem
        {
            get
            {
                return dataStruct.CoordSystem;
            }
            set
            {
                dataStruct.CoordSystem = value;
            }
        }

        /// <summary>
        /// Enable.
        /// </summary>
        public byte Enable
        {
            get
            {
                return dataStruct.Enable;
            }
            set
            {
                dataStruct.Enable = value;
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public GroupReadActualPositionArgsIN()
        {
            dataStruct = new GroupReadActualPositionArgs();
        }

        /// <summary>
        /// Get outputdata. Swap bytes if necessary.
        /// </summary>
        /// <returns>Output data byte[]</returns>
        public override byte[] DataOut()
        {                       
            ushort usCmdId = swap(CommandID);
            short Len = swap((short)(Length - 8));          
            ushort axRef = swap(AxisReference);          
            // The coordinate system is sent as a swapped 32-bit integer at offset 8, and the
            // Enable byte follows at 12.
            int CoordSystem = swap((int)this.CoordSystem);
 
            byte[] Data = new byte[Length];

            BitConverter.GetBytes(usCmdId).CopyTo(Data, 0);
            BitConverter.GetBytes(Len).CopyTo(Data, 4);
            BitConverter.GetBytes(axRef).CopyTo(Data, 6);
            BitConverter.GetBytes(CoordSystem).CopyTo(Data, 8);
            Data[12] = Enable;

            return Data;
        }

    }
}
