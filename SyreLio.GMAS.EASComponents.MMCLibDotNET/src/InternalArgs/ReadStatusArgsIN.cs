/*
 * Builds the EVC_READ_STATUS request. The caller sets Hndlr and Enable, and DataOut writes the
 * header (command ID at 0, payload length at 4, axis reference at 6), then the swapped handle at
 * bytes 8-11 and Enable at byte 12.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ReadStatusArgsIN : SwapInParam
    {
        #region Private Fields 
        ReadStatusArgs dataStruct;
        #endregion

        #region SwapInParam Overrides 
        public override UInt16 CommandID
        {
            get { return ((ushort)certainIDs.EVC_READ_STATUS); }
        }

        public Int16 Length
        {
            // Marshal.SizeOf includes the struct's trailing padding, so the 4-byte handle plus the
            // 1-byte flag count as 8 bytes. The payload length field is therefore 8, and the bytes
            // after Enable stay zero.
            get { return (Int16)(Marshal.SizeOf(dataStruct) + ConstSizeForHeadersAndPaddings); }
        }
        #endregion

        #region Public params 
        public UInt32 Hndlr
        {
            get { return dataStruct.Hndlr; }
            set { dataStruct.Hndlr = value; }
        }



        public byte Enable
        {
            get { return dataStruct.Enable; }
            set { dataStruct.Enable = value; }
        }
        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public ReadStatusArgsIN()
        {
            dataStruct = new ReadStatusArgs();
        }


        #region SwapInParam Methods 
        public override byte[] DataOut()
        {
            UInt16 cmdID    = swap(this.CommandID);
            Int16 length   = swap((short)(Length - ConstSizeForHeadersAndPaddings));
            UInt16 axisRef = swap(AxisReference);
            UInt32 handle = swap(Hndlr);

            byte[] data = new byte[Length];
            BitConverter.GetBytes(cmdID).CopyTo(data, 0);
            BitConverter.GetBytes(length).CopyTo(data, 4);
            BitConverter.GetBytes(axisRef).CopyTo(data, 6);
            BitConverter.GetBytes(handle).CopyTo(data, 8);

            data[12] = Enable;
            
            return data;
        }
        #endregion

        #region Private Structs 
        struct ReadStatusArgs
        {
            public UInt32 Hndlr;
            public byte Enable;
        };
        #endregion
    }
}
