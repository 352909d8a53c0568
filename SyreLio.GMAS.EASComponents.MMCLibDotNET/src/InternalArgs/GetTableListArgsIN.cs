using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// IN parameter for GetTableList service.
    /// </summary>
    class GetTableListArgsIN : SwapInParam
    {
        private NC_MOTION_TABLE_TYPE_ENUM eTableType;

        /// <summary>
        /// Table type
        /// </summary>
        public NC_MOTION_TABLE_TYPE_ENUM TableType
        {
            get
            {
                return eTableType;
            }
            set
            {
                eTableType = value;
            }
        }

        /// <summary>
        /// Command ID of GetTableList service.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                return 0x1117; //CMD_GETTABLELIST
            }
        }

        /// <summary>
        /// The static cache is filled lazily but always holds 12: an 8-byte header plus a 4-byte
        /// table type.
        /// </summary>
        private static short length = 0;
        /// <summary>
        /// Length of GetTableList service. The length is not negative value.
        /// </summary>
        public short Length
        {
            get
            {
                if (length == 0)
                {
                    length = 12;
                }
                return length;
            }
        }


        /// <summary>
        /// Ctor
        /// </summary>
        public GetTableListArgsIN()
            : this(NC_MOTION_TABLE_TYPE_ENUM.eNC_TABLE_NONE)
        {
            
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="tableType">Table type</param>
        public GetTableListArgsIN(NC_MOTION_TABLE_TYPE_ENUM tableType)
        {
            TableType = tableType;
        }

        /// <summary>
        /// Get outputdata. Swap bytes if necessary.
        /// </summary>
        /// <returns>Output data byte[]</returns>
        public override byte[] DataOut()
        {
            ushort usCmdId = swap(CommandID);
            short Len = swap((short)(Length - 8));           
            byte[] Data = new byte[Length];

            BitConverter.GetBytes(usCmdId).CopyTo(Data, 0);
            // Bytes 6 and 7, the axis reference, are left zero for this service.
            BitConverter.GetBytes(Len).CopyTo(Data, 4);

            int i = 8; // 8 = size of header CommandID+len+axisRef+status and reserved to be used by the user, we dont use this
            // The enum is sent as a swapped 32-bit unsigned value at offset 8.
            BitConverter.GetBytes(swap((uint)TableType)).CopyTo(Data,i);
          
            return Data;
        }

    }
}
